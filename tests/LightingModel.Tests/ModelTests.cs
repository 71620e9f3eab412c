/*
 * Tests building, updating, clearing and enabling lighting models on the Scene building. A model
 * is made either by the CreateModelDialog, which fills LAMSettings, followed by a
 * CreateLightingModel request, or directly by CreateWithoutShell. With the shell on, Scene.Trace
 * runs the ray trace before the request. Model maps every analytical object of a view to its
 * parent element and object type; most assertions check this map. LAMSettings is static and is
 * reset with Init before each creation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Xunit;
using View = Autodesk.Revit.DB.View;
using ZenveRix.LightingModel;
using ZenveRix.LightingModel.Commands;
using ZenveRix.LightingModel.Dialogs;
using static ZenveRix.LightingModel.LightingModelTopologyCreator;

namespace LightingModel.Tests
{
    public class ModelTests
    {
        // The objects of a model view: parent element → object type
        internal static Dictionary<ElementId, int> Model(Scene s, View view) =>
            (AnalyticalObjectsDataBase.GetAnalyticalObjects(s.Document) ?? new Dictionary<ElementId, DirectShape>()).Values
                .Where(o => AnalyticalObjectEntityManager.GetTargetView(o) == view.Id)
                .ToDictionary(AnalyticalObjectEntityManager.GetParent, AnalyticalObjectEntityManager.GetObjectType);

        // CreateCommand's dialog, started on the urban planning tab or on the space planning one
        private static void CreateDialog(Scene s, bool urban, Action<Form> fill = null)
        {
            LAMSettings.Init();
            // The dialog must close with OK, which happens only after a valid Start click.
            Dialogs.Answer(() => Assert.Equal(DialogResult.OK, new CreateModelDialog(s.Document).ShowDialog()), form =>
            {
                if (!urban)
                    Dialogs.Control<TabControl>(form, "tabControl").SelectedIndex = 1;
                fill?.Invoke(form);
                Dialogs.Click(form, urban ? "buttonUrbanPlaningStart" : "buttonSpacePlaningStart");
            });
        }

        // A step that is no number is refused at Start: the dialog stays open, then starts with the step put back
        private static Action<Form> RefusingStep(string box, string button, string text) => form =>
        {
            var step = Dialogs.Control<TextBox>(form, box);
            string valid = step.Text;
            step.Text = text;
            Dialogs.Click(form, button);
            // The text is passed as the assertion message to name the input that was not refused.
            // Putting the valid step back lets the later Start click succeed.
            Assert.True(form.Visible && form.DialogResult == DialogResult.None, text);
            step.Text = valid;
        };

        // A space planning model without shell, as CreateLightingModel builds it
        internal static View CreateWithoutShell(Scene s)
        {
            LAMSettings.Init();
            // Without the shell, no ray trace is needed before the request.
            LAMSettings.Shell = false;
            Assert.Empty(s.Request(RequestId.CreateLightingModel));
            return s.ActiveView;
        }

        [Fact]
        public void AnUrbanPlanningModelHoldsTheFormsAndWhatTheRaysHit()
        {
            var s = new Scene();
            CreateDialog(s, true, RefusingStep("textBoxUrbanPlaningStep", "buttonUrbanPlaningStart", ""));
            Assert.Equal(AnalyticalModelType.UrbanPlaning, LAMSettings.ModelType);
            s.Trace();
            Assert.Empty(s.Request(RequestId.CreateLightingModel));

            View model = s.ActiveView;
            var kinds = Model(s, model);
            // Nine objects: the six walls, door, window and mass checked below.
            Assert.Equal(9, kinds.Count);
            Assert.All(s.Walls, wall => Assert.Equal(ObjectType_ReflectionSurface, kinds[wall.Id]));
            Assert.Equal(ObjectType_Door, kinds[s.Door.Id]);
            Assert.Equal(ObjectType_Window, kinds[s.Window.Id]);
            Assert.Equal(ObjectType_Form, kinds[s.Mass.Id]);

            Assert.Equal(s.View.Id, AnalyticalViewEntityManager.GetParentViewId(model));
            Assert.Equal(1, AnalyticalViewEntityManager.GetModelTypeProperty(model));
            // A step of 1 is stored with the view, compared to six decimal places.
            Assert.Equal(1d, AnalyticalViewEntityManager.GetStepProperty(model), 6);
            Assert.NotEmpty(AnalyticalViewEntityManager.GetCreationDateTime(model));
            var groups = AnalyticalGroupManager.GetAnalyticalGroups(s.Document, model.Id);
            Assert.Equal(9, groups.Sum(AnalyticalGroupEntityManager.GetMembersCount));
            // Each of the nine box objects has 6 faces, so 54 in all.
            Assert.Equal(9 * 6, groups.Sum(AnalyticalGroupEntityManager.GetTotalFacesCount));

            // The model shows in its own view alone, and not in the parent view
            Assert.Equal(AnalyticalObjectsDataBase.GetAnalyticalObjects(s.Document).Keys, new FilteredElementCollector(s.Document, model.Id).ToElementIds());
            Assert.Empty(new FilteredElementCollector(s.Document, s.View.Id).OfClass(typeof(DirectShape)));
        }

        [Fact]
        public void ASpacePlanningModelAddsRoomsDoorsWindowsAndStairs()
        {
            var s = new Scene();
            CreateDialog(s, false, RefusingStep("textBoxSpacePlaningStep", "buttonSpacePlaningStart", "abc"));
            Assert.Equal(AnalyticalModelType.SpacePlaning, LAMSettings.ModelType);
            s.Trace();
            Assert.Empty(s.Request(RequestId.CreateLightingModel));

            var kinds = Model(s, s.ActiveView);
            // The nine urban planning objects plus the two rooms and the stairs.
            Assert.Equal(12, kinds.Count);
            Assert.Equal(ObjectType_Space, kinds[s.Hall.Id]);
            Assert.Equal(ObjectType_Space, kinds[s.Office.Id]);
            Assert.Equal(ObjectType_Stairs, kinds[s.Stairs.Id]);
            Assert.Equal(ObjectType_Door, kinds[s.Door.Id]);
            Assert.Equal(2, AnalyticalViewEntityManager.GetModelTypeProperty(s.ActiveView));
        }

        [Fact]
        public void WithoutShellTheModelIsBuiltWithoutATrace()
        {
            var s = new Scene();
            CreateDialog(s, false, form => Dialogs.Control<CheckBox>(form, "checkBoxSpacePlaningShell").Checked = false);
            Assert.False(LAMSettings.Shell);
            Assert.Empty(s.Request(RequestId.CreateLightingModel));

            var kinds = Model(s, s.ActiveView);
            // Without shell the walls are left out: two rooms, door, window, stairs and mass. Both
            // sides are ordered by id because the dictionary's key order is not fixed.
            Assert.Equal(new[] { s.Hall.Id, s.Office.Id, s.Door.Id, s.Window.Id, s.Stairs.Id, s.Mass.Id }.OrderBy(id => id.IntegerValue), kinds.Keys.OrderBy(id => id.IntegerValue));
        }

        [Fact]
        public void TheMiniModelKeepsToItsLimits()
        {
            var s = new Scene();
            // Adds six masses spaced 20 feet apart and six small rooms, giving seven masses and
            // eight rooms in all; the model keeps five of each.
            for (int i = 0; i < 6; i++)
            {
                new FamilyInstance(s.Document, BuiltInCategory.OST_Mass, new XYZ(60 + 20 * i, 0, 0), new XYZ(70 + 20 * i, 10, 20));
                new Room(s.Document, "Склад " + i, new XYZ(0, 40 + i, 0), new XYZ(1, 41 + i, 1));
            }
            var kinds = Model(s, CreateWithoutShell(s));

            Assert.Equal(5, kinds.Values.Count(k => k == ObjectType_Form));
            Assert.Equal(5, kinds.Values.Count(k => k == ObjectType_Space));
        }

        [Fact]
        public void UpdateRebuildsTheSameViewWithItsSettings()
        {
            var s = new Scene();
            View model = CreateWithoutShell(s);
            var before = Model(s, model);
            var oldObjects = AnalyticalObjectsDataBase.GetAnalyticalObjects(s.Document).Keys.ToList();
            // A room added after the model was built must appear once the model is updated.
            var store = new Room(s.Document, "Склад", new XYZ(1, 1, 0), new XYZ(5, 5, 10));

            // LAMSettings as UpdateCommand fills it, then ExternalEventHandler.Update's part
            LAMSettings.Init();
            LAMSettings.Forms = AnalyticalViewEntityManager.GetFormsProperty(model);
            LAMSettings.Shell = AnalyticalViewEntityManager.GetShellProperty(model);
            LAMSettings.ModelType = (AnalyticalModelType)AnalyticalViewEntityManager.GetModelTypeProperty(model);
            LAMSettings.Stairs = AnalyticalViewEntityManager.GetStairsProperty(model);
            LAMSettings.Spaces = AnalyticalViewEntityManager.GetRoomsProperty(model);
            LAMSettings.Topology = AnalyticalViewEntityManager.GetTopologyProperty(model);
            Assert.False(LAMSettings.Shell);
            // ViewToUpdate makes the request rebuild this view rather than create a new one. The
            // parent view is made active first so the request does not start from the model view.
            LAMSettings.ViewToUpdate = model.Id;
            AnalyticalViewManager.ActivateView(s.App, s.View);
            Assert.Empty(s.Request(RequestId.CreateLightingModel));

            Assert.Same(model, s.ActiveView);
            Assert.Equal(ElementId.InvalidElementId, LAMSettings.ViewToUpdate);
            // Only the 3D view and the model view exist, so no new view was created.
            Assert.Equal(2, new FilteredElementCollector(s.Document).OfClass(typeof(View)).Count());
            Assert.Equal(before.Count + 1, Model(s, model).Count);
            Assert.Equal(ObjectType_Space, Model(s, model)[store.Id]);
            // Every object of the first build was deleted and replaced.
            Assert.All(oldObjects, id => Assert.Null(s.Document.GetElement(id)));
        }

        [Fact]
        public void ClearingRemovesOutdatedObjectsOrTheWholeModel()
        {
            var s = new Scene();
            string message = null;
            // Returns the messages the command shows. The ref message and element set are only
            // what Execute's signature requires.
            Func<List<string>> clear = () => Dialogs.Answer(() => new ClearCommand().Execute(new ExternalCommandData(s.App), ref message, new ElementSet()));
            Assert.Equal(new[] { "Очистка завершена. Удалено объектов: 0" }, clear());
            View model = CreateWithoutShell(s);
            // Deleting the model view leaves its six objects behind without a view; ClearCommand
            // counts and deletes them.
            s.Change(() => s.Document.Delete(model.Id));
            Assert.Equal(new[] { "Очистка завершена. Удалено объектов: 6" }, clear());
            Assert.Null(AnalyticalObjectsDataBase.GetAnalyticalObjects(s.Document));

            AnalyticalViewManager.ActivateView(s.App, s.View);
            model = CreateWithoutShell(s);
            // Clear on the active model view deletes the view together with all its objects.
            Assert.Empty(s.Request(RequestId.Clear));
            Assert.Null(AnalyticalObjectsDataBase.GetAnalyticalObjects(s.Document));
            Assert.Null(s.Document.GetElement(model.Id));
        }

        [Fact]
        public void UnhideGroupsShowsTheHiddenMembers()
        {
            var s = new Scene();
            View model = CreateWithoutShell(s);
            var hidden = Model(s, model).Count;
            var ids = AnalyticalObjectsDataBase.GetAnalyticalObjects(s.Document).Keys.Take(2).ToList();
            // The hiding happens in a transaction; the lambda returns 0 only because Change needs
            // a result.
            s.Change(() => { model.HideElements(ids); return 0; });

            Assert.Empty(s.Request(RequestId.UnhideGroups));
            Assert.All(ids, id => Assert.False(s.Document.GetElement(id).IsHidden(model)));
        }

        [Fact]
        public void CommandsAreAvailableWhereTheyApply()
        {
            var s = new Scene();
            var plan = new ViewPlan(s.Document, "Level 1");
            View model = CreateWithoutShell(s);
            // One digit per command in this order: create, update, export, properties, diagram,
            // mapping.
            var availabilities = new IExternalCommandAvailability[]
            {
                new CreateCommandAvail(), new UpdateCommandAvail(), new ExportCommandAvail(),
                new PropertiesCommandAvail(), new DiagramCommandAvail(), new MappingCommandAvail(),
            };
            Func<View, string> available = view =>
            {
                s.App.ActiveUIDocument.ActiveView = view;
                return string.Concat(availabilities.Select(a => a.IsCommandAvailable(s.App, null) ? "1" : "0"));
            };

            // On the 3D view only create and mapping are available. On a model view everything
            // except create is available. On a plan view nothing is.
            Assert.Equal("100001", available(s.View));
            Assert.Equal("011111", available(model));
            Assert.Equal("000000", available(plan));
        }
    }
}
