using Autodesk.Revit.DB;

namespace ZenveRix.LightingModel
{
    public static class IfcUtils
    {
        //! Экспорт вида в IFC средствами Revit: файл "<имя вида>.ifc" в папке folder
        public static void Export(Document document, View3D view, string folder)
        {
            IFCExportOptions options = new IFCExportOptions();
            // Limits the export to elements visible in this view.
            options.FilterViewId = view.Id;

            // Экспорт IFC в Revit выполняется только внутри транзакции
            using (Transaction transaction = new Transaction(document, "ALVIRIA:IFC Export"))
            {
                transaction.Start();
                document.Export(folder, view.Name + ".ifc", options);
                transaction.Commit();
            }
        }
    }
}
