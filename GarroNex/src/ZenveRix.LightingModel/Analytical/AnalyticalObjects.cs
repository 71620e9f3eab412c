using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace ZenveRix.LightingModel
{
    //An analytical object's target view, type and parent element
    public static class AnalyticalObjectEntityManager
    {
        public static ElementId GetTargetView(Element element) { return AnalyticalStorage.Get<ElementId>(element, AnalyticalStorage.ObjectSchema, "TargetView"); }
        public static int GetObjectType(Element element) { return AnalyticalStorage.Get<int>(element, AnalyticalStorage.ObjectSchema, "ObjectType"); }
        public static ElementId GetParent(Element element) { return AnalyticalStorage.Get<ElementId>(element, AnalyticalStorage.ObjectSchema, "Parent"); }

        public static void Set(DirectShape shape, ElementId targetView, int objectType, ElementId parent)
        {
            Entity entity = new Entity(AnalyticalStorage.ObjectSchema);
            entity.Set("TargetView", targetView);
            entity.Set("ObjectType", objectType);
            entity.Set("Parent", parent);
            shape.SetEntity(entity);
        }
    }

    public static class AnalyticalObjectsDataBase
    {
        public static void Initialize(Document document)
        {
            // Touching any schema field runs the whole static initializer, so all three schemas
            // are looked up or created.
            _ = AnalyticalStorage.ObjectSchema; // made on first use
        }

        //The document's analytical objects, null when it has none
        public static Dictionary<ElementId, DirectShape> GetAnalyticalObjects(Document document)
        {
            Dictionary<ElementId, DirectShape> objects = new Dictionary<ElementId, DirectShape>();
            foreach (Element element in new FilteredElementCollector(document).OfClass(typeof(DirectShape)))
            {
                if (AnalyticalStorage.Has(element, AnalyticalStorage.ObjectSchema))
                    objects.Add(element.Id, (DirectShape)element);
            }
            // Callers have to check for null rather than for an empty dictionary.
            return objects.Count > 0 ? objects : null;
        }

        public static void Remove(Document document, ElementId id)
        {
            // Needs an open transaction.
            document.Delete(id);
        }

        //Deletes all analytical objects and their groups
        public static void Clear(Document document)
        {
            // Objects and groups go in one Delete call; views are not touched
            // (AnalyticalViewsDataBase.Clear).
            List<ElementId> ids = new List<ElementId>();
            var objects = GetAnalyticalObjects(document);
            if (objects != null)
                ids.AddRange(objects.Keys);
            foreach (Element element in new FilteredElementCollector(document).OfClass(typeof(DataStorage)))
            {
                if (AnalyticalStorage.Has(element, AnalyticalStorage.GroupSchema))
                    ids.Add(element.Id);
            }
            // Nothing is deleted when neither objects nor groups exist.
            if (ids.Count > 0)
                document.Delete(ids);
        }
    }
}

namespace ZenveRix.LightingModel.Visualization
{
    public static class AnalyticalObjectManager
    {
        public static void Initialize()
        {
            _ = AnalyticalStorage.ObjectSchema; // made on first use
        }
    }
}
