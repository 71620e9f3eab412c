/*
 * xUnit tests of ExternalShellCalculator on a built scene: which elements the rays hit from
 * outside, excluded categories, the snapping of RaysCount and Step, the counts of elements, faces
 * and rays, bundling, and the errors for bad views. Step and RaysCount are static, so each test
 * sets them before it constructs a calculator.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Xunit;
using ZenveRix;

namespace LightingModel.Tests
{
    public class CalculatorTests
    {
        /// <summary>
        /// Runs a whole trace: statics first, then categories to leave out, Prepare, Split into
        /// bundles, and Next until it returns false.
        /// </summary>
        private static ExternalShellCalculator Trace(Scene scene, int raysCount, params BuiltInCategory[] excluded)
        {
            ExternalShellCalculator.Step = 1d;
            ExternalShellCalculator.RaysCount = raysCount;
            var calculator = new ExternalShellCalculator(scene.Document);
            foreach (var category in excluded)
                calculator.ExcludeCategory(category);
            Assert.True(calculator.Prepare(scene.View));
            calculator.Split(100);
            while (calculator.Next()) { }
            return calculator;
        }

        [Fact]
        public void TheShellHoldsWhatTheRaysHitFromOutside()
        {
            var scene = new Scene();
            var shell = Trace(scene, 5).GetExternalShell();

            Assert.All(scene.Walls, wall => Assert.Contains(wall.Id, shell.Keys));
            Assert.Contains(scene.Door.Id, shell.Keys);
            Assert.Contains(scene.Window.Id, shell.Keys);
            // The inner box lies inside the walls, so no ray reaches it; the mass is hidden while
            // the scene is taken, and the next assert checks that it is shown again afterwards.
            Assert.DoesNotContain(scene.InnerBox.Id, shell.Keys);
            Assert.DoesNotContain(scene.Mass.Id, shell.Keys);
            Assert.False(scene.Mass.IsHidden(scene.View));
            // Each hit is filed under the element it belongs to.
            Assert.All(shell, pair => Assert.All(pair.Value, r => Assert.Equal(pair.Key, r.ElementId)));
        }

        [Fact]
        public void AnExcludedCategoryIsLeftOut()
        {
            var scene = new Scene();
            var shell = Trace(scene, 1, BuiltInCategory.OST_Doors).GetExternalShell();

            Assert.DoesNotContain(scene.Door.Id, shell.Keys);
            Assert.Contains(scene.Walls[0].Id, shell.Keys);
        }

        [Fact]
        public void RaysCountAndStepKeepToTheirValues()
        {
            ExternalShellCalculator.RaysCount = 0;
            // RaysCount snaps to 1, 5 or 9: 0 gives 1, 3 gives 5, 6 gives 9; a negative Step
            // becomes 10, while 0.5 is kept.
            Assert.Equal(1, ExternalShellCalculator.RaysCount);
            ExternalShellCalculator.RaysCount = 3;
            Assert.Equal(5, ExternalShellCalculator.RaysCount);
            ExternalShellCalculator.RaysCount = 6;
            Assert.Equal(9, ExternalShellCalculator.RaysCount);
            ExternalShellCalculator.Step = -2d;
            Assert.Equal(10d, ExternalShellCalculator.Step);
            ExternalShellCalculator.Step = 0.5d;
            Assert.Equal(0.5d, ExternalShellCalculator.Step);
        }

        [Fact]
        public void TheSceneIsCountedAndSplitIntoBundles()
        {
            var scene = new Scene();
            ExternalShellCalculator.Step = 1d;
            ExternalShellCalculator.RaysCount = 1;
            var calculator = new ExternalShellCalculator(scene.Document);
            calculator.Prepare(scene.View);

            // 6 walls, the inner box, the stairs, the door and the window: the mass is hidden while the scene is taken
            Assert.Equal(10, calculator.GetSceneElementsCount());
            Assert.Equal(60, calculator.GetSceneFacesCount());
            // The scene's box grown by a tenth on each side: 36 x 37.2 x 14.4 ft, so 10, 11 and 4 one-metre steps
            Assert.Equal(2 * (10 * 11 + 10 * 4 + 11 * 4), calculator.GetSceneRaysCount());

            calculator.Split(100);
            Assert.Equal(10, calculator.GetProgressStep());
            // Next returns true ten times, once per bundle; the range of 20 ends the loop if Next
            // never returns false.
            Assert.Equal(10, Enumerable.Range(0, 20).TakeWhile(i => calculator.Next()).Count());
        }

        [Fact]
        public void FiveRaysAPointAreTheNormalAndItTurnedBothWaysAboutTheOtherAxes()
        {
            // Each rotation by 90 degrees turns one basis axis onto the next, counter-clockwise
            // about the axis of rotation.
            Assert.True(Module1.RotateAroundZ(XYZ.BasisX, 90d).IsAlmostEqualTo(XYZ.BasisY));
            Assert.True(Module1.RotateAroundX(XYZ.BasisY, 90d).IsAlmostEqualTo(XYZ.BasisZ));
            Assert.True(Module1.RotateAroundY(XYZ.BasisZ, 90d).IsAlmostEqualTo(XYZ.BasisX));

            var scene = new Scene();
            ExternalShellCalculator.Step = 1d;
            ExternalShellCalculator.RaysCount = 5;
            var calculator = new ExternalShellCalculator(scene.Document);
            calculator.Prepare(scene.View);
            // Five rays a point gives five times the one-ray count: 1940.
            Assert.Equal(5 * 2 * (10 * 11 + 10 * 4 + 11 * 4), calculator.GetSceneRaysCount());
        }

        [Fact]
        public void AViewThatIsNot3DOrEmptyGivesTheCalculatorsMessages()
        {
            var document = new Document();
            var plan = new ViewPlan(document, "Level 1");
            var empty = new View3D(document, "{3D}");
            var calculator = new ExternalShellCalculator(document);

            // Both failures come out of Prepare as a plain Exception carrying the message shown.
            Assert.Equal("Указанный вид не является объектом типа Autodesk::Revit::DB::View3D",
                Assert.Throws<Exception>(() => calculator.Prepare(plan)).Message);
            Assert.Equal("В указанном виде нет видимых объектов или все видимые объекты являются затеняющими.",
                Assert.Throws<Exception>(() => calculator.Prepare(empty)).Message);
        }
    }
}
