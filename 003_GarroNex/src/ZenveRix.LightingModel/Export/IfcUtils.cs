using System.IO;

using Autodesk.Revit.DB;

namespace ZenveRix.LightingModel
{
    public static class IfcUtils
    {
        //! Экспорт вида в IFC средствами Revit: файл "<имя вида>.ifc" в папке folder
        public static void Export(Document document, View3D view, string folder)
        {
            string fileName = view.Name;
            foreach (char c in Path.GetInvalidFileNameChars())
                fileName = fileName.Replace(c, '_');

            IFCExportOptions options = new IFCExportOptions();
            options.FilterViewId = view.Id;

            // Экспорт IFC в Revit выполняется только внутри транзакции
            using (Transaction transaction = new Transaction(document, "ALVIRIA:IFC Export"))
            {
                transaction.Start();
                document.Export(folder, fileName + ".ifc", options);
                transaction.Commit();
            }
        }
    }
}
