/*
 * Builds the test building and drives the add-in the way Revit would. The constructor makes a
 * document with its 3D view active and fills it with boxes. Request hands a RequestId to the
 * Scene's ExternalEventHandler, runs it at once, and collects the messages shown through
 * Dialogs.Answer. Trace installs a prepared shell calculator in that same handler and repeats
 * ProceedBundle requests until the trace is done, so the next CreateLightingModel request can use
 * the result. Change wraps an edit in a committed transaction.
 */
using System.Collections.Generic;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using ZenveRix;
using ZenveRix.LightingModel;

namespace LightingModel.Tests
{
    /// <summary>
    /// A building of boxes (feet): a ring of walls with floor and roof around an inner box and the stairs,
    /// a door in the south wall and a window in the north one between two rooms, a mass outside.
    /// </summary>
    internal class Scene
    {
        public readonly Document Document;
        public readonly View3D View;
        public readonly UIApplication App;
        public readonly List<Element> Walls = new List<Element>();
        public readonly Element InnerBox, Door, Window, Mass, Stairs;
        public readonly Room Hall, Office;
        /// <summary>
        /// One handler per Scene, so state set by Trace persists into later requests.
        /// </summary>
        public readonly ExternalEventHandler Handler = new ExternalEventHandler();

        public Scene(string path = "")
        {
            Document = new Document(path);
            View = new View3D(Document, "{3D}");
            App = new UIApplication(Document);
            App.ActiveUIDocument.ActiveView = View;
            // The four walls form a 30 × 30 ring one foot thick and 10 high; the two below are the
            // floor (z -1..0) and the roof (z 10..11).
            Walls.Add(new Wall(Document, new XYZ(0, 0, 0), new XYZ(30, 1, 10)));
            Walls.Add(new Wall(Document, new XYZ(0, 29, 0), new XYZ(30, 30, 10)));
            Walls.Add(new Wall(Document, new XYZ(0, 1, 0), new XYZ(1, 29, 10)));
            Walls.Add(new Wall(Document, new XYZ(29, 1, 0), new XYZ(30, 29, 10)));
            Walls.Add(new Wall(Document, new XYZ(0, 0, -1), new XYZ(30, 30, 0)));
            Walls.Add(new Wall(Document, new XYZ(0, 0, 10), new XYZ(30, 30, 11)));
            InnerBox = new FamilyInstance(Document, BuiltInCategory.OST_GenericModel, new XYZ(10, 10, 0), new XYZ(20, 20, 5));
            Stairs = new Stairs(Document, new XYZ(2, 2, 0), new XYZ(5, 8, 10));
            // The rooms fill the inside of the ring and meet at y = 15: Hall to the south, Office
            // to the north.
            Hall = new Room(Document, "Холл", new XYZ(1, 1, 0), new XYZ(29, 15, 10));
            Office = new Room(Document, "Кабинет", new XYZ(1, 15, 0), new XYZ(29, 29, 10));
            // The door crosses the south wall (y 0..1) and the window the north wall (y 29..30).
            Door = new FamilyInstance(Document, BuiltInCategory.OST_Doors, new XYZ(12, -0.5, 0), new XYZ(16, 1.5, 7), null, Hall);
            Window = new FamilyInstance(Document, BuiltInCategory.OST_Windows, new XYZ(12, 28.5, 3), new XYZ(16, 30.5, 6), Office, null);
            Mass = new FamilyInstance(Document, BuiltInCategory.OST_Mass, new XYZ(40, 0, 0), new XYZ(50, 10, 20));
        }

        public View ActiveView => Document.ActiveView;

        /// <summary>Hands the handler a request and runs it, as Plugin_LightingModel.MakeRequest does; gives the messages shown.</summary>
        public List<string> Request(RequestId id)
        {
            return Dialogs.Answer(() =>
            {
                Handler.Request.Make(id);
                Handler.Execute(App);
            });
        }

        /// <summary>The shell trace of ExternalEventHandler.Calculation, its bundles stepped through ProceedBundle requests.</summary>
        public void Trace()
        {
            // The calculator's step and ray count are static, so they are set before it is built.
            ExternalShellCalculator.Step = LAMSettings.Step;
            ExternalShellCalculator.RaysCount = LAMSettings.Precision;
            var calculator = new ExternalShellCalculator(Document);
            // Stairs are left out of the trace.
            calculator.ExcludeCategory(BuiltInCategory.OST_Stairs);
            calculator.Prepare(Document.ActiveView);
            calculator.Split(100);
            // Puts the calculator into the handler's private field by reflection, where
            // ProceedBundle requests find it.
            typeof(ExternalEventHandler).GetField("m_ShellCalculator", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Handler, calculator);
            // Runs at least one bundle, then repeats until the handler reports the trace done.
            do
                Request(RequestId.ProceedBundle);
            while (!Handler.RayTraceIsDone);
        }

        public T Change<T>(System.Func<T> change)
        {
            // Disposing the transaction ends it even when change throws and Commit is never
            // reached.
            using (var t = new Transaction(Document, "test"))
            {
                t.Start();
                T result = change();
                t.Commit();
                return result;
            }
        }
    }
}
