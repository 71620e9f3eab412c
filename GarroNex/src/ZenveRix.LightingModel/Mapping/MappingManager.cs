/*
 * Keeps named string values in one Revit extensible-storage entity on the document's
 * ProjectInformation element, inside a single string-to-string map field. Initialize fetches the
 * schema by its fixed GUID or builds it, and every accessor calls it first if the cached schema is
 * still null. Readers return an empty string or null when nothing is stored or reading throws.
 * Writers always replace the whole map on the entity and store it back with SetEntity, reporting
 * any exception as false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB;

namespace ZenveRix.LightingModel.Mapping
{
    public class MappingManager
    {
        /// <summary>
        /// The schema is found again by this GUID in later sessions, so changing it leaves earlier
        /// stored maps out of reach of Schema.Lookup.
        /// </summary>
        private static Guid s_MappingContainerSchemaGUID = new Guid("BC53F905-B7FB-4739-962E-986D1BE515AD");
        
        /// <summary>
        /// Null until Initialize runs; shared by all documents in the process.
        /// </summary>
        private static Schema s_MappingContainerEntitySchema = null;

        public static void Initialize()
        {
            s_MappingContainerEntitySchema = Schema.Lookup(s_MappingContainerSchemaGUID);
            if (s_MappingContainerEntitySchema == null)
            {
                SchemaBuilder builder = new SchemaBuilder(s_MappingContainerSchemaGUID);

                // set read/write permissions
                builder.SetReadAccessLevel(AccessLevel.Public);
                builder.SetWriteAccessLevel(AccessLevel.Public);

                builder.SetVendorId("ALVIRIA");
                builder.SetSchemaName("MappingData");
                // The field name must match the "Dictionaries" string used by every Get and Set
                // below.
                builder.AddMapField("Dictionaries", typeof(string), typeof(string));

                // Finish registers the schema, so a later Lookup with the same GUID finds it
                // instead of building it again.
                s_MappingContainerEntitySchema = builder.Finish();
            }
        }

        /// <summary>
        /// Empty string covers no stored entity, a missing key and any exception such as a null
        /// dictName, so callers can't tell those apart from a stored empty value.
        /// </summary>
        public static string GetDictionary(Document document, string dictName)
        {
            IDictionary<string, string> dictionaries = null;
            if (s_MappingContainerEntitySchema == null)
            {
                MappingManager.Initialize();
            }

            // GetEntity returns an invalid entity rather than null when nothing is stored, hence
            // the IsValid check.
            Entity entity = document.ProjectInformation.GetEntity(s_MappingContainerEntitySchema);
            try
            {
                if (entity.IsValid())
                {
                    dictionaries = entity.Get<IDictionary<string, string>>("Dictionaries");
                    if (dictionaries.ContainsKey(dictName))
                    {
                        return dictionaries[dictName];
                    }
                }
            }
            catch (System.Exception)
            {
                return string.Empty;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns null both when no entity exists and when reading fails.
        /// </summary>
        public static IDictionary<string, string> GetDictionaries(Document document)
        {
            IDictionary<string, string> dictionaries = null;
            if (s_MappingContainerEntitySchema == null)
            {
                MappingManager.Initialize();
            }

            Entity entity = document.ProjectInformation.GetEntity(s_MappingContainerEntitySchema);
            try
            {
                if (entity.IsValid())
                {
                    dictionaries = entity.Get<IDictionary<string, string>>("Dictionaries");
                }
            }
            catch (System.Exception)
            {
                return null;
            }

            return dictionaries;
        }

        /// <summary>
        /// A null map writes nothing and still returns true; otherwise the stored map is fully
        /// replaced, not merged.
        /// </summary>
        public static bool SetDictionaries(Document document, IDictionary<string, string> dictionaries)
        {
            Entity entity = null;
            if (s_MappingContainerEntitySchema == null)
            {
                MappingManager.Initialize();
            }

            if (dictionaries != null)
            {
                ProjectInfo projectInfo = document.ProjectInformation;
                entity = projectInfo.GetEntity(s_MappingContainerEntitySchema);
                try
                {
                    if (!entity.IsValid())
                    {
                        entity = new Entity(s_MappingContainerEntitySchema);
                    }

                    entity.Set<IDictionary<string, string>>("Dictionaries", dictionaries);

                    // Setting the field only changes the local entity; SetEntity is what writes it
                    // onto the element.
                    projectInfo.SetEntity(entity);
                }
                catch (System.Exception)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Read-modify-write upsert: for a stored {"A":"x"}, adding ("A","y") gives {"A":"y"} and
        /// adding ("B","z") gives {"A":"x","B":"z"}, then the whole map is written back.
        /// </summary>
        public static bool AddDictionary(Document document, string dictName, string dictContent)
        {
            IDictionary<string, string> dictionaries;
            Entity entity = null;
            if (s_MappingContainerEntitySchema == null)
            {
                MappingManager.Initialize();
            }
            ProjectInfo projectInfo = document.ProjectInformation;
            entity = projectInfo.GetEntity(s_MappingContainerEntitySchema);

            try
            {
                if (!entity.IsValid())
                {
                    entity = new Entity(s_MappingContainerEntitySchema);
                    dictionaries = new Dictionary<string, string>();
                    dictionaries.Add(dictName, dictContent);
                }
                else
                {
                    dictionaries = entity.Get<IDictionary<string, string>>("Dictionaries");
                    // Add throws on an existing key, so an existing entry is overwritten through
                    // the indexer instead.
                    if (dictionaries.ContainsKey(dictName))
                    {
                        dictionaries[dictName] = dictContent;
                    }
                    else
                        dictionaries.Add(dictName, dictContent);
                }

                entity.Set<IDictionary<string, string>>("Dictionaries", dictionaries);

                projectInfo.SetEntity(entity);

            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }
    }
}
