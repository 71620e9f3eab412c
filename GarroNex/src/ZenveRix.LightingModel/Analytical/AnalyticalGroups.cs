using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace ZenveRix.LightingModel
{
    public static class AnalyticalGroupManager
    {
        //The view's groups
        public static List<DataStorage> GetAnalyticalGroups(Document document, ElementId viewId)
        {
            List<DataStorage> groups = new List<DataStorage>();
            foreach (Element element in new FilteredElementCollector(document).OfClass(typeof(DataStorage)))
            {
                // ElementId's == compares ids by value, so groups of other views are left out.
                if (AnalyticalStorage.Has(element, AnalyticalStorage.GroupSchema) &&
                    AnalyticalStorage.Get<ElementId>(element, AnalyticalStorage.GroupSchema, "View") == viewId)
                    groups.Add((DataStorage)element);
            }
            return groups;
        }

        public static DataStorage CreateGroup(Document document, ElementId viewId, string name, List<ElementId> members, int facesCount)
        {
            // DataStorage.Create needs an open transaction.
            DataStorage group = DataStorage.Create(document);
            Entity entity = new Entity(AnalyticalStorage.GroupSchema);
            entity.Set("View", viewId);
            entity.Set("Name", name);
            entity.Set<IList<ElementId>>("Members", members);
            entity.Set("FacesCount", facesCount);
            // InvalidElementId here means the group has no parent group.
            entity.Set("Group", ElementId.InvalidElementId);
            group.SetEntity(entity);
            return group;
        }
    }

    //A group's name, members, member count, total face count and parent group
    public static class AnalyticalGroupEntityManager
    {
        public static string GetName(DataStorage group) { return AnalyticalStorage.Get<string>(group, AnalyticalStorage.GroupSchema, "Name"); }
        /// <summary>
        /// A copy: changing the list does not change what is stored.
        /// </summary>
        public static List<ElementId> GetMembers(DataStorage group) { return new List<ElementId>(AnalyticalStorage.Get<IList<ElementId>>(group, AnalyticalStorage.GroupSchema, "Members")); }
        public static int GetMembersCount(DataStorage group) { return GetMembers(group).Count; }
        public static int GetTotalFacesCount(DataStorage group) { return AnalyticalStorage.Get<int>(group, AnalyticalStorage.GroupSchema, "FacesCount"); }
        public static ElementId GetGroupId(DataStorage group) { return AnalyticalStorage.Get<ElementId>(group, AnalyticalStorage.GroupSchema, "Group"); }
    }

    public static class AnalyticalGroupsDataBase
    {
        public static void Initialize(Document document)
        {
            // Touching any schema field runs the whole static initializer, so all three schemas
            // are looked up or created.
            _ = AnalyticalStorage.GroupSchema; // made on first use
        }
    }
}
