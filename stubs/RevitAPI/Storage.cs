// Stand-in for Autodesk's RevitAPI.dll: extensible storage (schemas and entities holding plain values,
// DataStorage elements) and the application's shared parameter files and events. Not Autodesk code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    /// <summary>
    /// Imitates Revit extensible storage: schemas live in one static table for the process,
    /// entities hold copied values by field name, and shared parameter files are looked up by full
    /// path.
    /// </summary>
    public enum AccessLevel { Public, Vendor, Application }

    public class Schema
    {
        private static readonly Dictionary<Guid, Schema> s_Schemas = new Dictionary<Guid, Schema>();

        private Schema(Guid guid, string name, HashSet<string> fields) { GUID = guid; SchemaName = name; Fields = fields; }

        public Guid GUID { get; }
        public string SchemaName { get; }
        internal HashSet<string> Fields { get; }

        public static Schema Lookup(Guid guid) => s_Schemas.TryGetValue(guid, out var s) ? s : null;

        internal static Schema Register(Guid guid, string name, HashSet<string> fields)
        {
            if (s_Schemas.ContainsKey(guid))
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("A schema with this GUID exists.");
            return s_Schemas[guid] = new Schema(guid, name, fields);
        }
    }

    public class FieldBuilder
    {
        /// <summary>
        /// The unit type is not recorded, so Get and Set with a DisplayUnitType convert any field,
        /// unlike Revit, which requires the field to carry a matching unit type.
        /// </summary>
        public FieldBuilder SetUnitType(UnitType unitType) => this;
    }

    public class SchemaBuilder
    {
        private readonly Guid m_Guid;
        private readonly HashSet<string> m_Fields = new HashSet<string>();
        private string m_Name;

        public SchemaBuilder(Guid guid) { m_Guid = guid; }

        /// <summary>
        /// Access levels, the vendor id and field types are all ignored, so any caller may read or
        /// write and Set stores a value of any type.
        /// </summary>
        public void SetReadAccessLevel(AccessLevel level) { }
        public void SetWriteAccessLevel(AccessLevel level) { }
        public void SetVendorId(string vendorId) { }
        public void SetSchemaName(string name) { m_Name = name; }

        public FieldBuilder AddSimpleField(string fieldName, Type fieldType) => Add(fieldName);
        public FieldBuilder AddArrayField(string fieldName, Type fieldType) => Add(fieldName);
        public FieldBuilder AddMapField(string fieldName, Type keyType, Type valueType) => Add(fieldName);

        private FieldBuilder Add(string fieldName)
        {
            m_Fields.Add(fieldName);
            return new FieldBuilder();
        }

        public Schema Finish() => Schema.Register(m_Guid, m_Name, m_Fields);
    }

    /// <summary>Field values of one schema; a field never set reads as its type's empty value.</summary>
    public class Entity
    {
        private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public Entity() { }
        public Entity(Schema schema) { Schema = schema; }

        public Schema Schema { get; }
        public bool IsValid() => Schema != null;

        public T Get<T>(string fieldName)
        {
            Check(fieldName);
            if (m_Values.TryGetValue(fieldName, out var value))
                return (T)Copy(value);
            Type type = typeof(T);
            if (type == typeof(string)) return (T)(object)string.Empty;
            if (type == typeof(ElementId)) return (T)(object)ElementId.InvalidElementId;
            if (type.IsInterface && type.IsGenericType)
                return (T)Activator.CreateInstance((type.GetGenericArguments().Length == 2 ? typeof(Dictionary<,>) : typeof(List<>)).MakeGenericType(type.GetGenericArguments()));
            return default(T);
        }

        public T Get<T>(string fieldName, DisplayUnitType unit) =>
            (T)(object)UnitUtils.ConvertFromInternalUnits((double)(object)Get<T>(fieldName), unit);

        public void Set<T>(string fieldName, T value)
        {
            Check(fieldName);
            m_Values[fieldName] = Copy(value);
        }

        public void Set<T>(string fieldName, T value, DisplayUnitType unit) =>
            Set(fieldName, UnitUtils.ConvertToInternalUnits((double)(object)value, unit));

        private void Check(string fieldName)
        {
            if (!IsValid())
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The entity is not valid.");
            if (!Schema.Fields.Contains(fieldName))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The schema has no field " + fieldName + ".");
        }

        private static object Copy(object value) =>
            value is IEnumerable && !(value is string) ? Activator.CreateInstance(value.GetType(), value) : value;

        internal Entity Copy()
        {
            var copy = new Entity(Schema);
            foreach (var pair in m_Values) copy.m_Values[pair.Key] = Copy(pair.Value);
            return copy;
        }
    }

    public class DataStorage : Element
    {
        private DataStorage(Document document) : base(document, BuiltInCategory.INVALID, "Data Storage") { }

        public static DataStorage Create(Document document)
        {
            document.Record(() => { });
            return new DataStorage(document);
        }
    }
}

namespace Autodesk.Revit.DB.Events
{
    public class DocumentOpenedEventArgs : EventArgs
    {
        public DocumentOpenedEventArgs(Document document) { Document = document; }
        public Document Document { get; }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    public class Application
    {
        private static readonly Dictionary<string, DefinitionFile> s_Files = new Dictionary<string, DefinitionFile>();

        public string SharedParametersFilename { get; set; } = string.Empty;

        /// <summary>The shared parameter file named by SharedParametersFilename, or null when that file does not exist.</summary>
        public DefinitionFile OpenSharedParameterFile()
        {
            if (!File.Exists(SharedParametersFilename))
                return null;
            // The file's contents are never read.
            string key = Path.GetFullPath(SharedParametersFilename);
            if (!s_Files.ContainsKey(key))
                s_Files[key] = new DefinitionFile();
            return s_Files[key];
        }
    }

    public class ControlledApplication
    {
        public event EventHandler<Autodesk.Revit.DB.Events.DocumentOpenedEventArgs> DocumentOpened;
    }
}
