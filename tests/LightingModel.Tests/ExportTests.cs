/*
 * Tests exporting a lighting model view. Each test builds a Scene, creates a space planning model
 * without shell through ModelTests.CreateWithoutShell, and points LAMSettings.ExportPath at a
 * temporary folder. It then sends export requests through Scene.Request and reads back the files
 * written there. The dialog tests drive ExportDialog through Dialogs.Answer, whose respondent
 * actions tick boxes and click buttons. xUnit creates a new instance for each test and disposes it
 * afterwards, so every test gets its own folder, made in the constructor and removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;
using ZenveRix;
using ZenveRix.LightingModel;
using ZenveRix.LightingModel.Dialogs;
using View = Autodesk.Revit.DB.View;

namespace LightingModel.Tests
{
    public class ExportTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives the GUID as bare hex digits, so each test instance gets a distinct
        /// folder name and no test sees another's exported files.
        /// </summary>
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "ExportTests-" + Guid.NewGuid().ToString("N"));

        public ExportTests() { Directory.CreateDirectory(m_Folder); }
        /// <summary>
        /// The recursive delete also removes every file the test exported.
        /// </summary>
        public void Dispose() { Directory.Delete(m_Folder, true); }

        /// <summary>
        /// Bare file names, sorted, so tests can compare them with a fixed expected array, e.g.
        /// ".ifc" before ".xml" for the same view name.
        /// </summary>
        private string[] Written => Directory.GetFiles(m_Folder).Select(Path.GetFileName).OrderBy(n => n).ToArray();

        // A space planning model of the scene, its view active, LAMSettings.ExportPath the test's folder
        private Scene Model()
        {
            var s = new Scene();
            ModelTests.CreateWithoutShell(s);
            // Set after the model is built; every export in the test writes into m_Folder from
            // here on.
            LAMSettings.ExportPath = m_Folder;
            return s;
        }

        /// <summary>
        /// Sums the faces of every Solid in the element's geometry. The Scene's objects are boxes,
        /// so each gives 6, and the export tests expect one Face element per face and two triangles
        /// per face.
        /// </summary>
        private static int FacesCount(Element e) => e.get_Geometry(new Options()).OfType<Solid>().Sum(solid => solid.Faces.Size);

        // ExportCommand's dialog: the respondent's clicks, the dialog's result
        private static DialogResult Dialog(ExportDialog dialog, params Action<Form>[] respondents)
        {
            DialogResult result = DialogResult.None;
            // The lambda assigns ShowDialog's result to the local, which is how the result gets
            // out of Dialogs.Answer; it stays None if the assignment never runs.
            Dialogs.Answer(() => result = dialog.ShowDialog(), respondents);
            return result;
        }

        [Fact]
        public void TheDialogKeepsTheTickedFormatsAndCancelChangesNothing()
        {
            // Init resets the static settings, so both formats start ticked, as the next assertion
            // relies on.
            LAMSettings.Init();
            Assert.Equal(DialogResult.Cancel, Dialog(new ExportDialog(), form =>
            {
                Dialogs.Control<CheckBox>(form, "checkBoxIFC").Checked = false;
                Dialogs.Click(form, "buttonCancel");
            }));
            // Cancel after unticking IFC must leave both stored settings untouched.
            Assert.True(LAMSettings.ExportIfc && LAMSettings.ExportBimML);

            var dialog = new ExportDialog();
            Assert.Equal(DialogResult.OK, Dialog(dialog, form =>
            {
                Dialogs.Control<CheckBox>(form, "checkBoxBimML").Checked = false;
                Dialogs.Click(form, "buttonExport");
            }));
            // Plain Export picks no folder, so SelectedPath stays empty; only Export As fills it.
            Assert.Equal(string.Empty, dialog.SelectedPath);
            Assert.False(LAMSettings.ExportBimML);
            Assert.True(LAMSettings.ExportIfc);
            // A fresh dialog reads the stored setting, so the unticked BimML box carries over.
            Assert.False(Dialogs.Control<CheckBox>(new ExportDialog(), "checkBoxBimML").Checked);
        }

        [Fact]
        public void ExportAsKeepsTheFolderPickedInTheFolderBrowser()
        {
            LAMSettings.Init();
            var dialog = new ExportDialog();
            // BeginInvoke queues the Export As click on the form's message loop so it runs after
            // this respondent returns; the folder browser it opens is answered by the second
            // respondent.
            Assert.Equal(DialogResult.OK, Dialog(dialog,
                form => form.BeginInvoke((Action)(() => Dialogs.Click(form, "buttonExportAs"))),
                browser =>
                {
                    // Reads the browser form's nonpublic "owner" field by reflection to reach the
                    // FolderBrowserDialog, whose SelectedPath the export dialog then takes.
                    var owner = (FolderBrowserDialog)browser.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(browser);
                    owner.SelectedPath = m_Folder;
                    browser.DialogResult = DialogResult.OK;
                }));
            Assert.Equal(m_Folder, dialog.SelectedPath);
        }

        /// <summary>
        /// An empty message list means the export succeeded. ExportModel writes both files; the
        /// other two requests write one format each. The extensions are listed in the order Written
        /// sorts them.
        /// </summary>
        [Theory]
        [InlineData(RequestId.ExportModel, ".ifc", ".xml")]
        [InlineData(RequestId.ExportBimML, ".xml")]
        [InlineData(RequestId.ExportIFC, ".ifc")]
        public void EachRequestWritesItsFormatsNamedAfterTheView(RequestId request, params string[] extensions)
        {
            var s = Model();
            Assert.Empty(s.Request(request));
            Assert.Equal(extensions.Select(e => s.ActiveView.Name + e), Written);
        }

        [Fact]
        public void BimMLHoldsEachObjectOfTheViewAndNeverOverwrites()
        {
            var s = Model();
            View view = s.ActiveView;
            // Single finds the one analytical object whose parent is the Hall room; it throws if
            // there are none or several.
            DirectShape hall = AnalyticalObjectsDataBase.GetAnalyticalObjects(s.Document).Values.Single(o => AnalyticalObjectEntityManager.GetParent(o) == s.Hall.Id);
            // The parameter write happens inside Scene.Change's transaction, so the export reads a
            // committed 0.25.
            s.Change(() => hall.LookupParameter(Constants.Parameter_DiffuseReflection).Set(0.25));

            Assert.Empty(s.Request(RequestId.ExportBimML));
            Assert.Empty(s.Request(RequestId.ExportBimML));
            // The second export does not replace the first file but writes "(1)" after the view
            // name. The sort puts that name first.
            Assert.Equal(new[] { view.Name + "(1).xml", view.Name + ".xml" }, Written);

            XElement root = XDocument.Load(Path.Combine(m_Folder, view.Name + ".xml")).Root;
            Assert.Equal(view.Name, (string)root.Attribute("view"));
            var objects = root.Elements("Object").ToList();
            // Each Object's parent must map to the same object type as in the model; ToDictionary
            // also fails if two objects share a parent.
            Assert.Equal(ModelTests.Model(s, view), objects.ToDictionary(o => new ElementId((int)o.Attribute("parent")), o => (int)o.Attribute("type")));
            Assert.All(objects, o => Assert.Equal(0d, (double)o.Attribute("directReflection")));

            XElement room = objects.Single(o => (int)o.Attribute("id") == hall.Id.IntegerValue);
            Assert.Equal(0.25, (double)room.Attribute("diffuseReflection"));
            Assert.Equal(FacesCount(hall), room.Elements("Face").Count());
            var vertices = room.Descendants("Vertex").Select(v => new XYZ((double)v.Attribute("x"), (double)v.Attribute("y"), (double)v.Attribute("z"))).ToList();
            // The hall is a box: 6 faces × 2 triangles × 3 vertices = 36 vertices.
            Assert.Equal(6 * 2 * 3, vertices.Count);
            // The vertex extents must equal the Hall room's box in Scene, from (1, 1, 0) to (29,
            // 15, 10).
            Assert.Equal(new[] { 1d, 1d, 0d, 29d, 15d, 10d }, new[] { vertices.Min(v => v.X), vertices.Min(v => v.Y), vertices.Min(v => v.Z), vertices.Max(v => v.X), vertices.Max(v => v.Y), vertices.Max(v => v.Z) });
        }

        [Fact]
        public void IfcGetsTheTrianglesOfTheViewsObjectsWhoseShapesAreRestored()
        {
            var s = Model();
            var shapes = AnalyticalObjectsDataBase.GetAnalyticalObjects(s.Document).Values.ToList();
            var faces = shapes.Select(FacesCount).ToList();

            Assert.Empty(s.Request(RequestId.ExportIFC));

            var lines = File.ReadAllLines(Path.Combine(m_Folder, s.ActiveView.Name + ".ifc"));
            // One ELEMENT line per analytical object, in the same order as the database lists
            // them, the id in the second field.
            Assert.Equal(shapes.Select(o => o.Id.ToString()), lines.Where(l => l.StartsWith("ELEMENT;")).Select(l => l.Split(';')[1]));
            // Each box face is written as two triangles.
            Assert.Equal(faces.Sum() * 2, lines.Count(l => l.StartsWith("TRIANGLE;")));
            // After the export, every shape must have the same face count as before.
            Assert.Equal(faces, shapes.Select(FacesCount));
            s.Change(() => 0);  // no transaction is left open
        }

        [Fact]
        public void AFamilyDocumentOrAnOrdinaryViewIsRefusedAndNothingIsWritten()
        {
            var s = Model();
            // Built with the second argument true, this document is refused as a family document
            // before any export is tried.
            var family = new UIApplication(new Document("", true));
            var handler = new ExternalEventHandler();
            handler.Request.Make(RequestId.ExportBimML);
            Assert.Equal(new[] { "Активный документ является документом семейства. Экспорт недоступен." }, Dialogs.Answer(() => handler.Execute(family)));

            // With the plain 3D view active instead of the model view, the export is refused with
            // a message.
            AnalyticalViewManager.ActivateView(s.App, s.View);
            Assert.Equal(new[] { "Активный вид не является светотехнической моделью." }, s.Request(RequestId.ExportBimML));
            Assert.Empty(Written);
        }
    }
}
