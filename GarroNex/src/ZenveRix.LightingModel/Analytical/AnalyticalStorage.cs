using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace ZenveRix.LightingModel
{
    //Extensible storage of the analytical views, objects and groups
    internal static class AnalyticalStorage
    {
        /// <summary>
        /// The three fields start in this order when the class is first used; GetSchema makes each
        /// on that first use.
        /// </summary>
        public static readonly Schema ViewSchema = GetSchema(new Guid("4E0B6F3A-2C51-4C8E-9A57-1D2F6B8C3E01"), "AnalyticalViewData",
            "ParentView", typeof(ElementId), "CreationDateTime", typeof(string), "ModelName", typeof(string),
            "Step", typeof(double), "Precision", typeof(int), "Forms", typeof(bool), "Shell", typeof(bool),
            "Rooms", typeof(bool), "Stairs", typeof(bool), "Topology", typeof(bool), "Mapping", typeof(string),
            "ModelType", typeof(int));

        public static readonly Schema ObjectSchema = GetSchema(new Guid("4E0B6F3A-2C51-4C8E-9A57-1D2F6B8C3E02"), "AnalyticalObjectData",
            "TargetView", typeof(ElementId), "ObjectType", typeof(int), "Parent", typeof(ElementId));

        public static readonly Schema GroupSchema = GetSchema(new Guid("4E0B6F3A-2C51-4C8E-9A57-1D2F6B8C3E03"), "AnalyticalGroupData",
            "View", typeof(ElementId), "Name", typeof(string), "Members", typeof(IList<ElementId>),
            "FacesCount", typeof(int), "Group", typeof(ElementId));

        //fields: name, type, name, type...
        private static Schema GetSchema(Guid guid, string name, params object[] fields)
        {
            // A schema with a given GUID can only be built once per session, so an existing one is
            // reused as it is. Fields added here under an existing GUID are then missing from it.
            Schema schema = Schema.Lookup(guid);
            if (schema != null)
                return schema;

            SchemaBuilder builder = new SchemaBuilder(guid);
            builder.SetReadAccessLevel(AccessLevel.Public);
            builder.SetWriteAccessLevel(AccessLevel.Public);
            builder.SetVendorId("ALVIRIA");
            builder.SetSchemaName(name);
            // Pairs of name and type, so the array has to have an even length.
            for (int i = 0; i < fields.Length; i += 2)
            {
                Type type = (Type)fields[i + 1];
                if (type == typeof(IList<ElementId>))
                    builder.AddArrayField((string)fields[i], typeof(ElementId));
                else if (type == typeof(double))
                    builder.AddSimpleField((string)fields[i], type).SetUnitType(UnitType.UT_Length);
                else
                    builder.AddSimpleField((string)fields[i], type);
            }
            return builder.Finish();
        }

        public static bool Has(Element element, Schema schema)
        {
            return element.GetEntity(schema).IsValid();
        }

        public static T Get<T>(Element element, Schema schema, string field)
        {
            Entity entity = element.GetEntity(schema);
            // No entity: reads from a fresh, unsaved entity instead.
            if (!entity.IsValid())
                entity = new Entity(schema);
            // Read and written in meters: a Step of 0.5 m is held internally as about 1.64 ft.
            if (typeof(T) == typeof(double))
                return entity.Get<T>(field, DisplayUnitType.DUT_METERS);
            return entity.Get<T>(field);
        }

        public static void Set<T>(Element element, Schema schema, string field, T value)
        {
            Entity entity = element.GetEntity(schema);
            if (!entity.IsValid())
                entity = new Entity(schema);
            if (typeof(T) == typeof(double))
                entity.Set<T>(field, value, DisplayUnitType.DUT_METERS);
            else
                entity.Set<T>(field, value);
            // Writes the whole entity back; needs an open transaction.
            element.SetEntity(entity);
        }
    }
}
