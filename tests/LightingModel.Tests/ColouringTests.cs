/*
 * xUnit tests of the colouring, check and dictionary requests, run against a scene through its
 * request handler. Helpers find an element's analytical DirectShape in the active view, read the
 * materials painted on its faces, and set its two reflection parameters; Answer runs a request
 * while Dialogs answers any form the request opens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Xunit;
using ZenveRix;
using ZenveRix.LightingModel;
using ZenveRix.LightingModel.Mapping;

namespace LightingModel.Tests
{
    public class ColouringTests
    {
        private const string Diffuse = "Alviria.Abstract.Diffuse.", Direct = "Alviria.Abstract.Direct.";
        private const string OutOfRange = "Суммарное отражение одного из элементов не лежит в пределах от 0.0 до 1.0.";

        /// <summary>
        /// Single throws unless exactly one analytical object has this parent and the active view
        /// as its target view.
        /// </summary>
        private static DirectShape Shape(Scene s, Element parent) =>
            AnalyticalObjectsDataBase.GetAnalyticalObjects(s.Document).Values.Single(o =>
                AnalyticalObjectEntityManager.GetParent(o) == parent.Id && AnalyticalObjectEntityManager.GetTargetView(o) == s.ActiveView.Id);

        // The materials painted on the faces of an element's object, "" where a face is unpainted
        private static string Paint(Scene s, Element parent)
        {
            DirectShape shape = Shape(s, parent);
            // Distinct collapses the faces to their materials, so an object painted in one colour
            // gives one name.
            return string.Join("|", shape.get_Geometry(new Options()).OfType<Solid>().SelectMany(x => x.Faces.Cast<Face>())
                .Select(f => s.Document.GetElement(s.Document.GetPaintedMaterial(shape.Id, f))?.Name ?? "").Distinct());
        }

        /// <summary>
        /// The non-short-circuit &amp; makes both Set calls run even when the first returns false.
        /// </summary>
        private static void Reflect(Scene s, Element parent, double diffuse, double direct) => s.Change(() =>
            Shape(s, parent).LookupParameter(Constants.Parameter_DiffuseReflection).Set(diffuse) &
            Shape(s, parent).LookupParameter(Constants.Parameter_DirectReflection).Set(direct));

        /// <summary>
        /// Runs the handler directly, on the test's thread, so that Dialogs' timer can answer the
        /// forms it opens.
        /// </summary>
        private static List<string> Answer(Scene s, RequestId id, Action<Form> respondent) =>
            Dialogs.Answer(() => { s.Handler.Request.Make(id); s.Handler.Execute(s.App); }, respondent);

        [Fact]
        public void ApplyDictionaryMarksTheSpacesByTheViewsDictionary_AndApplySpaceColoringClearsThem()
        {
            var s = new Scene();
            // The dictionary is stored on the document; LAMSettings.Mapping then picks it by name
            // for the model being created.
            s.Change(() => { MappingManager.SetDictionaries(s.Document, new Dictionary<string, string> { { "Офис", "Холл;HALL" } }); return 0; });
            LAMSettings.Init();
            LAMSettings.Shell = false;
            LAMSettings.Mapping = "Офис";
            Assert.Empty(s.Request(RequestId.CreateLightingModel));
            Assert.True(Dictionary.Parse("Кабинет;OFFICE")); // the dictionary in use is not the view's

            Assert.Empty(s.Request(RequestId.ApplyDictionary));
            Assert.Equal("Alviria.Abstract.Space.Valid", Paint(s, s.Hall));
            Assert.Equal("Alviria.Abstract.Space.Invalid", Paint(s, s.Office));
            // The door is no space, so ApplyDictionary leaves it unpainted.
            Assert.Equal("", Paint(s, s.Door));

            Assert.Empty(s.Request(RequestId.ApplySpaceColoring));
            Assert.Equal("", Paint(s, s.Hall) + Paint(s, s.Office));
        }

        [Fact]
        public void DiffuseAndDirectColourByTheirBands_TotalBySum()
        {
            var s = new Scene();
            ModelTests.CreateWithoutShell(s);
            Reflect(s, s.Hall, 0.5, 0.3);
            Reflect(s, s.Office, 0.2, 0.75); // on the lower edges of their bands
            Func<string> paints = () => string.Join(" ", Paint(s, s.Hall), Paint(s, s.Office), Paint(s, s.Door));

            Assert.Empty(s.Request(RequestId.DiffuseReflection));
            // Diffuse 0.5 falls in the 0.4 band and 0.2 in the 0.2 band; the interpolated numbers
            // carry the current culture's decimal separator.
            Assert.Equal($"{Diffuse}{0.4} {Diffuse}{0.2} {Diffuse}0", paints());
            Assert.Empty(s.Request(RequestId.DirectReflection));
            // Direct 0.3 falls in the 0.25 band and 0.75 in the 0.75 band; the door has zero in
            // both.
            Assert.Equal($"{Direct}{0.25} {Direct}{0.75} {Direct}0", paints());

            Reflect(s, s.Office, 0.9, 0.2);
            Assert.Empty(s.Request(RequestId.TotalReflection));
            // The office's sum, 0.9 + 0.2 = 1.1, is out of range; the hall's 0.5 + 0.3 = 0.8 and
            // the door's 0 are valid.
            Assert.Equal("Alviria.Abstract.Total.Valid Alviria.Abstract.Total.Invalid Alviria.Abstract.Total.Valid", paints());
        }

        [Fact]
        public void ASumOutsideZeroToOneStopsDiffuseAndDirectColouring()
        {
            var s = new Scene();
            ModelTests.CreateWithoutShell(s);
            Reflect(s, s.Mass, 0.6, 0.5); // the form is the model's last object: the others were painted before it
            // 0.6 + 0.5 = 1.1 lies above 1, so the request ends with the range message.
            Assert.Equal(new[] { OutOfRange }, s.Request(RequestId.DiffuseReflection));
            Reflect(s, s.Mass, -0.3, 0.2);
            // -0.3 + 0.2 = -0.1 lies below 0.
            Assert.Equal(new[] { OutOfRange }, s.Request(RequestId.DirectReflection));

            // Every object ends unpainted, so neither refused request leaves paint even on objects
            // it reached before the mass.
            Assert.All(new Element[] { s.Hall, s.Office, s.Door, s.Window, s.Stairs, s.Mass }, e => Assert.Equal("", Paint(s, e)));
        }

        [Fact]
        public void ApplySpaceColoringClearsOnlyTheSpaces_ApplyShellColoringEveryObject()
        {
            var s = new Scene();
            ModelTests.CreateWithoutShell(s);
            var objects = new Element[] { s.Hall, s.Office, s.Door, s.Window, s.Stairs, s.Mass };
            Assert.Empty(s.Request(RequestId.TotalReflection));

            Assert.Empty(s.Request(RequestId.ApplySpaceColoring));
            // The hall and the office are spaces and lose their paint; the other four keep
            // Total.Valid.
            Assert.Equal(new[] { "", "" }.Concat(Enumerable.Repeat("Alviria.Abstract.Total.Valid", 4)), objects.Select(e => Paint(s, e)));
            Assert.Empty(s.Request(RequestId.ApplyShellColoring));
            Assert.All(objects, e => Assert.Equal("", Paint(s, e)));
        }

        [Fact]
        public void ModelCheckBoundsTheSumOfEachReflectionSurface()
        {
            var s = new Scene();
            // The check fails on a document with no analytical objects.
            Assert.Equal(new[] { Constants.Message_ModelFormalCheckFailed }, s.Request(RequestId.ModelCheck)); // no analytical objects
            LAMSettings.Init();
            // A traced shell is needed before CreateLightingModel here, unlike the tests built
            // with CreateWithoutShell.
            s.Trace();
            Assert.Empty(s.Request(RequestId.CreateLightingModel));

            Reflect(s, s.Mass, 0.9, 0.9);     // a form, not a reflection surface
            Reflect(s, s.Walls[0], 0.5, 0.5); // on the bound
            Assert.Equal(new[] { Constants.Message_ModelFormalCheckSucceed }, s.Request(RequestId.ModelCheck));
            Reflect(s, s.Walls[1], 0.7, 0.4);
            // 0.7 + 0.4 = 1.1 on a wall exceeds the bound, so the check fails.
            Assert.Equal(new[] { Constants.Message_ModelFormalCheckFailed }, s.Request(RequestId.ModelCheck));
        }

        [Fact]
        public void DictionaryEditReadsBackWhatWasWritten()
        {
            var s = new Scene();
            Assert.True(Dictionary.Parse("Холл;HALL"));
            string shown = null;
            Assert.Empty(Answer(s, RequestId.DictionaryEdit, form =>
            {
                // The edit form shows the current dictionary as text; the respondent reads it,
                // writes a new one and presses OK.
                var box = Dialogs.Control<TextBox>(form, "textBoxContent");
                shown = box.Text;
                box.Text = "Склад;STORE";
                Dialogs.Click(form, "buttonOK");
            }));

            Assert.Equal("Холл;HALL", shown);
            Assert.Equal("STORE", Dictionary.GetCode("Склад"));
            // The saved text replaces the whole dictionary, so the earlier name now has no code.
            Assert.Equal("", Dictionary.GetCode("Холл"));
        }

        [Fact]
        public void DictionaryImportReadsThePickedFile_AndRefusesOneThatIsNoDictionary()
        {
            var s = new Scene();
            // Mono's OpenFileDialog: a form with a file name box (the editable plain ComboBox) and an Open button
            Func<string, List<string>> import = text =>
            {
                string path = Path.GetTempFileName();
                File.WriteAllText(path, text);
                var messages = Answer(s, RequestId.DictionaryImport, form =>
                {
                    form.Controls.OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                    form.Controls.OfType<Button>().Single(b => b.Text == "Open").PerformClick();
                });
                File.Delete(path);
                return messages;
            };

            Assert.Empty(import("Кухня;KITCHEN"));
            Assert.Equal("KITCHEN", Dictionary.GetCode("Кухня"));
            Assert.Equal(new[] { Constants.Message_MappingDictLoadError }, import("просто текст"));
            // A file that does not parse leaves the loaded dictionary as it was.
            Assert.Equal("KITCHEN", Dictionary.GetCode("Кухня"));
        }
    }
}
