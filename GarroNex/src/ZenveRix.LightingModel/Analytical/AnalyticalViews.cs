using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace ZenveRix.LightingModel
{
    public static class AnalyticalViewManager
    {
        public static void Initialize()
        {
            // Touching any schema field runs the whole static initializer, so all three schemas
            // are looked up or created.
            _ = AnalyticalStorage.ViewSchema; // made on first use
        }

        public static void ActivateView(UIApplication uiApplication, View view)
        {
            // Needs an active UI document, and cannot be called while a transaction is open on it.
            uiApplication.ActiveUIDocument.ActiveView = view;
        }
    }

    //Settings of an analytical view: its parent view, creation time, model name and the settings it was made with
    public static class AnalyticalViewEntityManager
    {
        public static ElementId GetParentViewId(View view) { return AnalyticalStorage.Get<ElementId>(view, AnalyticalStorage.ViewSchema, "ParentView"); }
        public static void SetParentViewId(View view, ElementId parentViewId) { AnalyticalStorage.Set(view, AnalyticalStorage.ViewSchema, "ParentView", parentViewId); }
        public static string GetCreationDateTime(View view) { return AnalyticalStorage.Get<string>(view, AnalyticalStorage.ViewSchema, "CreationDateTime"); }
        public static void SetCreationDateTime(View view, string value) { AnalyticalStorage.Set(view, AnalyticalStorage.ViewSchema, "CreationDateTime", value); }
        public static void SetModelName(View view, string value) { AnalyticalStorage.Set(view, AnalyticalStorage.ViewSchema, "ModelName", value); }
        /// <summary>
        /// In meters (AnalyticalStorage.Get converts doubles).
        /// </summary>
        public static double GetStepProperty(View view) { return AnalyticalStorage.Get<double>(view, AnalyticalStorage.ViewSchema, "Step"); }
        public static void SetStepProperty(View view, double value) { AnalyticalStorage.Set(view, AnalyticalStorage.ViewSchema, "Step", value); }
        public static int GetPrecisionProperty(View view) { return AnalyticalStorage.Get<int>(view, AnalyticalStorage.ViewSchema, "Precision"); }
        public static void SetPrecisionProperty(View view, int value) { AnalyticalStorage.Set(view, AnalyticalStorage.ViewSchema, "Precision", value); }
        public static bool GetFormsProperty(View view) { return AnalyticalStorage.Get<bool>(view, AnalyticalStorage.ViewSchema, "Forms"); }
        public static void SetFormsProperty(View view, bool value) { AnalyticalStorage.Set(view, AnalyticalStorage.ViewSchema, "Forms", value); }
        public static bool GetShellProperty(View view) { return AnalyticalStorage.Get<bool>(view, AnalyticalStorage.ViewSchema, "Shell"); }
        public static void SetShellProperty(View view, bool value) { AnalyticalStorage.Set(view, AnalyticalStorage.ViewSchema, "Shell", value); }
        public static bool GetRoomsProperty(View view) { return AnalyticalStorage.Get<bool>(view, AnalyticalStorage.ViewSchema, "Rooms"); }
        public static void SetRoomsProperty(View view, bool value) { AnalyticalStorage.Set(view, AnalyticalStorage.ViewSchema, "Rooms", value); }
        public static bool GetStairsProperty(View view) { return AnalyticalStorage.Get<bool>(view, AnalyticalStorage.ViewSchema, "Stairs"); }
        public static void SetStairsProperty(View view, bool value) { AnalyticalStorage.Set(view, AnalyticalStorage.ViewSchema, "Stairs", value); }
        public static bool GetTopologyProperty(View view) { return AnalyticalStorage.Get<bool>(view, AnalyticalStorage.ViewSchema, "Topology"); }
        public static void SetTopologyProperty(View view, bool value) { AnalyticalStorage.Set(view, AnalyticalStorage.ViewSchema, "Topology", value); }
        public static string GetMappingProperty(View view) { return AnalyticalStorage.Get<string>(view, AnalyticalStorage.ViewSchema, "Mapping"); }
        /// <summary>
        /// Null is stored as an empty string.
        /// </summary>
        public static void SetMappingProperty(View view, string value) { AnalyticalStorage.Set(view, AnalyticalStorage.ViewSchema, "Mapping", value ?? string.Empty); }
        public static int GetModelTypeProperty(View view) { return AnalyticalStorage.Get<int>(view, AnalyticalStorage.ViewSchema, "ModelType"); }
        public static void SetModelTypeProperty(View view, int value) { AnalyticalStorage.Set(view, AnalyticalStorage.ViewSchema, "ModelType", value); }
    }

    public static class AnalyticalViewsDataBase
    {
        //Deletes the analytical views; says whether there were any
        public static bool Clear(Document document)
        {
            List<ElementId> views = new List<ElementId>();
            foreach (Element element in new FilteredElementCollector(document).OfClass(typeof(View)))
            {
                // A view counts as analytical exactly when it has a valid parent view.
                if (AnalyticalViewEntityManager.GetParentViewId((View)element) != ElementId.InvalidElementId)
                    views.Add(element.Id);
            }
            // All views go in one Delete call; their objects and groups are left in place
            // (AnalyticalObjectsDataBase.Clear).
            if (views.Count > 0)
                document.Delete(views);
            // true only when at least one view was deleted.
            return views.Count > 0;
        }
    }
}
