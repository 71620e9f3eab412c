/*
 * Finds the elements that form the outer shell of a Revit model as seen in a 3D view, by casting
 * rays inward from a padded box around the visible geometry and recording each element the nearest
 * hit lands on. Prepare hides mass family instances in the view, builds the ReferenceIntersector
 * and the full ray list, then shows the masses again. Split cuts the rays into bundles, and each
 * call to Next traces one bundle and adds to the shared result dictionary until it returns false.
 * The static settings RaysCount, Step and DrawRays are shared by every instance and are read while
 * rays are built and traced.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Autodesk.Revit.DB;

namespace ZenveRix
{
    /// <summary>
    /// Класс для поиска внешней оболочки в Revit.
    /// </summary>
    public class ExternalShellCalculator
    {
        /// <summary>
        /// Document searched for elements, and the document that DrawLine writes into when drawing
        /// is on.
        /// </summary>
        private Document m_Document;
        /// <summary>
        /// Set by Prepare; HideShadingObjects and UnhideShadingObjects return early or do nothing
        /// useful until it is set.
        /// </summary>
        private View3D m_View;
        /// <summary>
        /// Built in Prepare from the element ids visible once masses are hidden, so those masses
        /// are never ray targets.
        /// </summary>
        private ReferenceIntersector m_ReferenceIntersector;
        private int m_SceneElementsCount;
        private int m_SceneFacesCount;
        private int m_SceneRaysCount;
        private int m_ProgressStep;
        /// <summary>
        /// List&lt;T&gt;.Enumerator is a struct, so this must stay a non-readonly field for
        /// MoveNext in Next to advance it. Prepare points it at an empty list, so Next returns
        /// false until Split runs.
        /// </summary>
        private List<List<Tuple<XYZ, XYZ>>>.Enumerator m_BundleEnumerator;
        /// <summary>
        /// Maps each hit element id to the set of references its rays struck; created empty in
        /// Prepare and filled by Next.
        /// </summary>
        private Dictionary<ElementId, HashSet<Reference>> m_ExternalShellObjects;
        /// <summary>
        /// Each ray is an (origin, direction) pair.
        /// </summary>
        private List<Tuple<XYZ, XYZ>> m_Rays;
        private List<List<Tuple<XYZ, XYZ>>> m_RayBundles;
        private HashSet<BuiltInCategory> m_ExcludedCategories;

        /// <summary>
        /// Static settings below are shared by all instances and read during Prepare and Next.
        /// </summary>
        private static int m_RayCount = 1;
        /// <summary>
        /// Static, so a bundle size from one instance's Split carries over to any other instance.
        /// </summary>
        private static int m_RayBundleSize = -1;
        /// <summary>
        /// Grid spacing in meters, because GetFaceCutLines divides the edge length in meters by it.
        /// </summary>
        private static double m_Step = 10d;
        private static bool m_DrawRays = false;

        /// <summary>
        /// Получить ID скрываемых объектов (затеняющих объектов).
        /// </summary>
        /// <returns>ID скрываемых объектов.</returns>
        private List<ElementId> HideShadingObjects()
        {
            // Проверяем наличие вида для скрытия
            if (m_View == null)
                return null;

            // Находим все формы в виде и проверяем, можно ли их скрыть
            var shadingObjects = new FilteredElementCollector(m_Document, m_View.Id)
                .WhereElementIsNotElementType()
                .OfClass(typeof(FamilyInstance))
                .OfCategory(BuiltInCategory.OST_Mass)
                .ToElements();

            // Returns null when nothing is hidden, so callers can pass the result straight to
            // UnhideShadingObjects.
            if (shadingObjects.Count > 0)
            {
                var canBeHiddenShadingObjects = new List<ElementId>();
                foreach (var el in shadingObjects)
                {
                    // Masses that cannot be hidden in this view stay visible and remain possible
                    // ray targets.
                    if (el.CanBeHidden(m_View))
                        canBeHiddenShadingObjects.Add(el.Id);
                }

                // Скрываем формы, которые могут быть скрыты
                if (canBeHiddenShadingObjects.Count > 0)
                {
                    // The view change is committed immediately so the following collectors already
                    // see the masses as hidden.
                    using (var t = new Transaction(m_Document, "ВЕКТОР:Скрытие затеняющих объектов"))
                    {
                        t.Start();
                        m_View.HideElements(canBeHiddenShadingObjects);
                        t.Commit();
                    }
                    return canBeHiddenShadingObjects;
                }
            }
            return null;
        }

        /// <summary>
        /// Reverses HideShadingObjects in its own committed transaction; a null or empty list does
        /// nothing.
        /// </summary>
        private void UnhideShadingObjects(List<ElementId> shadingObjects)
        {
            if (shadingObjects != null && shadingObjects.Count > 0)
            {
                using (var t = new Transaction(m_Document, "ВЕКТОР:Показать скрытые затеняющие объекты"))
                {
                    t.Start();
                    m_View.UnhideElements(shadingObjects);
                    t.Commit();
                }
            }
        }

        public ExternalShellCalculator(Document document)
        {
            m_Document = document;
            m_View = null;
            m_ReferenceIntersector = null;
            m_SceneElementsCount = 0;
            m_SceneFacesCount = 0;
            m_SceneRaysCount = 0;
            m_ProgressStep = 1;
            m_ExternalShellObjects = null;
            m_Rays = null;
            m_RayBundles = null;
            m_ExcludedCategories = new HashSet<BuiltInCategory>();
        }

        /// <summary>
        /// Snaps any value to 1, 5 or 9 rays per grid point: for example 0 gives 1, 3 gives 5 and 7
        /// gives 9. GetRayDirections only handles these three values.
        /// </summary>
        public static int RaysCount
        {
            get { return m_RayCount; }
            set
            {
                if (value <= 1)
                    m_RayCount = 1;
                else if (value <= 5)
                    m_RayCount = 5;
                else
                    m_RayCount = 9;
            }
        }

        /// <summary>
        /// Zero or negative values fall back to 10, which keeps the division in GetFaceCutLines
        /// positive.
        /// </summary>
        public static double Step
        {
            get { return m_Step; }
            set
            {
                if (value <= 0d)
                    m_Step = 10d;
                else
                    m_Step = value;
            }
        }

        public static bool DrawRays
        {
            get { return m_DrawRays; }
            set { m_DrawRays = value; }
        }

        /// <summary>
        /// Габариты всех видимых объектов, имеющих геометрию.
        /// </summary>
        private Tuple<XYZ, XYZ> GetRealBoundingBox()
        {
            // Limits start at the int extremes as doubles, so the first corner compared replaces
            // them; found tells whether any element was measured at all.
            double minX = int.MaxValue;
            double minY = int.MaxValue;
            double minZ = int.MaxValue;
            double maxX = int.MinValue;
            double maxY = int.MinValue;
            double maxZ = int.MinValue;
            bool found = false;

            var elements = new FilteredElementCollector(m_Document, m_View.Id)
                .WhereElementIsNotElementType()
                .ToElements();

            var options = new Options();
            foreach (var element in elements)
            {
                GeometryElement geometry = element.get_Geometry(options);
                if (geometry == null)
                    continue;

                bool hasGeometry = false;
                using (var iterator = geometry.GetEnumerator())
                {
                    // Elements whose geometry has no objects are skipped, so empty annotation-like
                    // elements do not widen the box.
                    if (iterator.MoveNext())
                        hasGeometry = true;
                }
                if (!hasGeometry)
                    continue;

                // The box is taken relative to the view, and its two corners are merged into the
                // running per-axis minimum and maximum.
                BoundingBoxXYZ box = element.get_BoundingBox(m_View);
                if (box == null)
                    continue;

                foreach (var point in new[] { box.Min, box.Max })
                {
                    if (point.X < minX) minX = point.X;
                    if (point.X > maxX) maxX = point.X;
                    if (point.Y < minY) minY = point.Y;
                    if (point.Y > maxY) maxY = point.Y;
                    if (point.Z < minZ) minZ = point.Z;
                    if (point.Z > maxZ) maxZ = point.Z;
                }
                found = true;
            }

            if (!found)
                return null;

            return Tuple.Create(new XYZ(minX, minY, minZ), new XYZ(maxX, maxY, maxZ));
        }

        /// <summary>
        /// The first direction is always the inward normal. For each axis the normal is not
        /// parallel to, rotated copies are added: two for 5 rays, four for 9. The box faces are
        /// axis-aligned, so exactly two axes qualify and a face gets 1+2+2=5 or 1+4+4=9 directions.
        /// </summary>
        private List<XYZ> GetRayDirections(XYZ negatedNormal, double lengthX, double lengthY, double lengthZ)
        {
            var directions = new List<XYZ> { negatedNormal };
            if (m_RayCount == 1)
                return directions;

            if (m_RayCount == 5 || m_RayCount == 9)
            {
                if (!negatedNormal.IsAlmostEqualTo(XYZ.BasisX) && !negatedNormal.IsAlmostEqualTo(XYZ.BasisX.Negate()))
                {
                    // The angle shrinks as the box grows along the axis: with Step 10 and lengthX
                    // 200 this gives 10*15/200*120 = 90, passed to RotateAroundX as it stands.
                    double angleX = m_Step * 15d / lengthX * 120d;
                    directions.Add(Module1.RotateAroundX(negatedNormal, angleX));
                    directions.Add(Module1.RotateAroundX(negatedNormal, angleX * -1d));
                    if (m_RayCount == 9)
                    {
                        directions.Add(Module1.RotateAroundX(negatedNormal, angleX * 2d));
                        directions.Add(Module1.RotateAroundX(negatedNormal, angleX * -2d));
                    }
                }
                if (!negatedNormal.IsAlmostEqualTo(XYZ.BasisY) && !negatedNormal.IsAlmostEqualTo(XYZ.BasisY.Negate()))
                {
                    double angleY = m_Step * 15d / lengthY * 120d;
                    directions.Add(Module1.RotateAroundY(negatedNormal, angleY));
                    directions.Add(Module1.RotateAroundY(negatedNormal, angleY * -1d));
                    if (m_RayCount == 9)
                    {
                        directions.Add(Module1.RotateAroundY(negatedNormal, angleY * 2d));
                        directions.Add(Module1.RotateAroundY(negatedNormal, angleY * -2d));
                    }
                }
                if (!negatedNormal.IsAlmostEqualTo(XYZ.BasisZ) && !negatedNormal.IsAlmostEqualTo(XYZ.BasisZ.Negate()))
                {
                    double angleZ = m_Step * 15d / lengthZ * 120d;
                    directions.Add(Module1.RotateAroundZ(negatedNormal, angleZ));
                    directions.Add(Module1.RotateAroundZ(negatedNormal, angleZ * -1d));
                    if (m_RayCount == 9)
                    {
                        directions.Add(Module1.RotateAroundZ(negatedNormal, angleZ * 2d));
                        directions.Add(Module1.RotateAroundZ(negatedNormal, angleZ * -2d));
                    }
                }
            }
            return directions;
        }

        /// <summary>
        /// Точки сетки на грани - пересечения линий разреза между противоположными рёбрами.
        /// </summary>
        private List<XYZ> GetFaceGrid(Face face)
        {
            // Only the first loop with exactly four edges is used; the break after it ends the
            // search, and a face without one gives no points.
            var points = new List<XYZ>();
            foreach (EdgeArray loop in face.EdgeLoops)
            {
                if (loop.Size != 4)
                    continue;

                // Edges 0 and 2 and edges 1 and 3 are treated as opposite sides, so each cut line
                // of the first family can cross each of the second.
                List<Line> firstLines = GetFaceCutLines(face, loop[0], loop[2]);
                List<Line> secondLines = GetFaceCutLines(face, loop[1], loop[3]);
                foreach (var firstLine in firstLines)
                {
                    foreach (var secondLine in secondLines)
                    {
                        IntersectionResultArray results;
                        firstLine.Intersect(secondLine, out results);
                        // Only the first intersection of each pair is kept; pairs that do not meet
                        // add nothing.
                        if (results.Size > 0)
                            points.Add(results[0].XYZPoint);
                    }
                }
                break;
            }
            return points;
        }

        private List<Line> GetFaceCutLines(Face face, Edge edge1, Edge edge2)
        {
            var lines = new List<Line>();
            // count is how many cut lines fit at Step meters along edge1: a 30 m edge with Step 10
            // gives 3 lines at parameters 0, 1/3 and 2/3. Parameter 1 is never reached, so the far
            // edge gets no line.
            double lengthInMeters = UnitUtils.ConvertFromInternalUnits(edge1.ApproximateLength, UnitTypeId.Meters);
            int count = (int)(lengthInMeters / m_Step);

            bool reversed = false;
            UV start1 = edge1.EvaluateOnFace(0d, face);
            UV start2 = edge2.EvaluateOnFace(0d, face);
            // When the two start points share neither U nor V on the face, edge2 runs the other
            // way, so it is evaluated from 1 - parameter to join points at matching positions
            // across the face.
            if (start1.U != start2.U && start1.V != start2.V)
                reversed = true;

            // If the edge is shorter than Step, count is 0 and the loop adds no lines.
            double step = 1d / count;
            for (int i = 0; i < count; i++)
            {
                double parameter = i * step;
                XYZ start = edge1.Evaluate(parameter);
                XYZ end = edge2.Evaluate(parameter);
                if (reversed)
                    end = edge2.Evaluate(1d - parameter);
                lines.Add(Line.CreateBound(start, end));
            }
            return lines;
        }

        /// <summary>
        /// Builds a box solid by extruding the rectangle at min.Z upward by the Z extent; Prepare
        /// reads its planar faces as ray sources.
        /// </summary>
        private Solid CreateSolidFromBoundingBox(XYZ min, XYZ max)
        {
            var p0 = new XYZ(min.X, min.Y, min.Z);
            var p1 = new XYZ(max.X, min.Y, min.Z);
            var p2 = new XYZ(max.X, max.Y, min.Z);
            var p3 = new XYZ(min.X, max.Y, min.Z);

            var curves = new List<Curve>
            {
                Line.CreateBound(p0, p1),
                Line.CreateBound(p1, p2),
                Line.CreateBound(p2, p3),
                Line.CreateBound(p3, p0)
            };
            var loops = new List<CurveLoop> { CurveLoop.Create(curves) };
            double height = Math.Abs(max.Z - min.Z);
            return GeometryCreationUtilities.CreateExtrusionGeometry(loops, XYZ.BasisZ, height);
        }

        /// <summary>
        /// Draws a traced ray as a generic-model DirectShape line. No transaction is started here,
        /// and any exception is swallowed so a failed drawing never stops tracing.
        /// </summary>
        private void DrawLine(XYZ start, XYZ end)
        {
            try
            {
                var categoryId = new ElementId(BuiltInCategory.OST_GenericModel);
                DirectShape shape = DirectShape.CreateElement(m_Document, categoryId);
                var geometry = new List<GeometryObject> { Line.CreateBound(start, end) };
                shape.SetShape(geometry);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Count stored by Prepare for the elements visible in the view.
        /// </summary>
        public int GetSceneFacesCount()
        {
            return m_SceneFacesCount;
        }

        /// <summary>
        /// Counts faces among top-level Face objects, solids and the objects one level inside
        /// geometry instances. Face subclasses such as PlanarFace are matched through their base
        /// type; deeper nested instances are not counted.
        /// </summary>
        private int GetSceneFacesCount(IList<Element> sceneElements)
        {
            int count = 0;
            var options = new Options();
            foreach (var element in sceneElements)
            {
                GeometryElement geometry = element.get_Geometry(options);
                if (geometry == null)
                    continue;

                foreach (GeometryObject obj in geometry)
                {
                    if (obj.GetType().BaseType == typeof(Face))
                    {
                        count++;
                    }
                    else if (obj.GetType() == typeof(Solid))
                    {
                        count += ((Solid)obj).Faces.Size;
                    }
                    else if (obj.GetType() == typeof(GeometryInstance))
                    {
                        foreach (GeometryObject instanceObj in ((GeometryInstance)obj).GetInstanceGeometry())
                        {
                            if (instanceObj.GetType().BaseType == typeof(Face))
                                count++;
                            else if (instanceObj.GetType() == typeof(Solid))
                                count += ((Solid)instanceObj).Faces.Size;
                        }
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Must run before Split and Next. It rejects views that are not exactly View3D, and on
        /// every error path shown it unhides the masses before rethrowing, so the view is left as
        /// it was.
        /// </summary>
        public bool Prepare(View view)
        {
            if (view.GetType() != typeof(View3D))
                throw new Exception("Указанный вид не является объектом типа Autodesk::Revit::DB::View3D");

            m_View = (View3D)view;
            List<ElementId> shadingObjects = HideShadingObjects();

            // Collected after masses are hidden, so this set counts only what remains visible; an
            // empty set means the view has nothing besides masses.
            ICollection<ElementId> sceneElementIds = new FilteredElementCollector(m_Document, m_View.Id)
                .WhereElementIsNotElementType()
                .ToElementIds();
            if (sceneElementIds.Count <= 0)
            {
                UnhideShadingObjects(shadingObjects);
                throw new Exception("В указанном виде нет видимых объектов или все видимые объекты являются затеняющими.");
            }
            m_SceneElementsCount = sceneElementIds.Count;

            m_SceneFacesCount = GetSceneFacesCount(new FilteredElementCollector(m_Document, m_View.Id)
                .WhereElementIsNotElementType()
                .ToElements());

            // FindReferenceTarget.All lets rays hit faces, edges and other reference kinds of the
            // collected elements, seen in this view.
            m_ReferenceIntersector = new ReferenceIntersector(sceneElementIds, FindReferenceTarget.All, m_View);
            if (m_ReferenceIntersector == null)
            {
                UnhideShadingObjects(shadingObjects);
                throw new Exception("Не удалось создать экземпляр класса Autodesk::Revit::DB::ReferenceIntersector");
            }

            m_Rays = new List<Tuple<XYZ, XYZ>>();
            m_SceneRaysCount = 0;
            m_RayBundles = new List<List<Tuple<XYZ, XYZ>>>();
            // Reset here so Next returns false until Split builds the bundles.
            m_BundleEnumerator = m_RayBundles.GetEnumerator();

            Tuple<XYZ, XYZ> box = GetRealBoundingBox();
            if (box == null)
            {
                UnhideShadingObjects(shadingObjects);
                throw new Exception("В указанном виде нет видимых объектов или все видимые объекты являются затеняющими.");
            }

            // Each axis is padded by 10% of its extent on both sides, so ray origins lie outside
            // the geometry: a box 100 wide in X becomes 120 wide.
            double offsetX = Math.Abs(box.Item2.X - box.Item1.X) * 0.1;
            double offsetY = Math.Abs(box.Item2.Y - box.Item1.Y) * 0.1;
            double offsetZ = Math.Abs(box.Item2.Z - box.Item1.Z) * 0.1;
            var min = new XYZ(box.Item1.X - offsetX, box.Item1.Y - offsetY, box.Item1.Z - offsetZ);
            var max = new XYZ(box.Item2.X + offsetX, box.Item2.Y + offsetY, box.Item2.Z + offsetZ);

            Solid boxSolid = null;
            try
            {
                boxSolid = CreateSolidFromBoundingBox(min, max);
            }
            catch (Exception)
            {
                UnhideShadingObjects(shadingObjects);
                throw;
            }

            // Each ray list entry pairs one grid point with one direction, so a face adds grid
            // points times directions rays; a face with 6 points and 5 directions adds 30.
            if (boxSolid != null)
            {
                double lengthX = Math.Abs(max.X - min.X);
                double lengthY = Math.Abs(max.Y - min.Y);
                double lengthZ = Math.Abs(max.Z - min.Z);
                foreach (object faceObj in boxSolid.Faces)
                {
                    if (faceObj.GetType() != typeof(PlanarFace))
                        continue;

                    var face = (PlanarFace)faceObj;
                    // Negating the outward face normal aims the rays into the box, toward the
                    // model.
                    List<XYZ> directions = GetRayDirections(face.FaceNormal.Negate(), lengthX, lengthY, lengthZ);
                    List<XYZ> grid = GetFaceGrid(face);
                    foreach (var direction in directions)
                    {
                        foreach (var origin in grid)
                        {
                            m_Rays.Add(Tuple.Create(origin, direction));
                            m_SceneRaysCount++;
                        }
                    }
                }
            }

            // A fresh result dictionary discards any shell from an earlier Prepare call.
            m_ExternalShellObjects = new Dictionary<ElementId, HashSet<Reference>>();
            UnhideShadingObjects(shadingObjects);
            return true;
        }

        /// <summary>
        /// Sets bundle size to rays divided by partsCount. When that is 100 or less, the size is
        /// chosen by total ray count instead and m_ProgressStep becomes 100, 10 or 1; otherwise
        /// m_ProgressStep keeps its previous value. Example: 2500 rays and 4 parts give four
        /// bundles of 625.
        /// </summary>
        public void Split(int partsCount)
        {
            if (m_Rays == null || m_Rays.Count == 0 || partsCount <= 0)
                return;

            m_RayBundleSize = m_Rays.Count / partsCount;
            // Example: 2500 rays and 50 parts give 50, so the third branch sets size 25 and 100
            // bundles.
            if (m_RayBundleSize <= 100)
            {
                if (m_Rays.Count <= 100)
                {
                    m_ProgressStep = 100;
                    m_RayBundleSize = m_Rays.Count;
                }
                else if (m_Rays.Count < 1000)
                {
                    m_ProgressStep = 10;
                    m_RayBundleSize = m_Rays.Count / 10;
                }
                else
                {
                    m_ProgressStep = 1;
                    m_RayBundleSize = m_Rays.Count / 100;
                }
            }

            m_RayBundles = new List<List<Tuple<XYZ, XYZ>>>();
            // The last bundle also takes the remainder: 2510 rays in bundles of 25 give 100
            // bundles, the last holding 35 rays.
            int bundlesCount = m_Rays.Count / m_RayBundleSize;
            for (int i = 0; i < bundlesCount; i++)
                m_RayBundles.Add(m_Rays.GetRange(m_RayBundleSize * i, i == bundlesCount - 1 ? m_Rays.Count - m_RayBundleSize * i : m_RayBundleSize));

            m_BundleEnumerator = m_RayBundles.GetEnumerator();
        }

        /// <summary>
        /// Traces one bundle per call and returns false once all bundles are done; callers loop
        /// until false. Rays that hit nothing, hit an invalid or unresolvable element, or hit an
        /// excluded category are dropped.
        /// </summary>
        public bool Next()
        {
            if (!m_BundleEnumerator.MoveNext())
                return false;

            foreach (var ray in m_BundleEnumerator.Current)
            {
                // Only the nearest hit counts, so elements behind the first surface a ray reaches
                // are not recorded.
                ReferenceWithContext context = m_ReferenceIntersector.FindNearest(ray.Item1, ray.Item2);
                if (context == null)
                    continue;

                Reference reference = context.GetReference();
                if (reference == null)
                    continue;
                if (reference.ElementId == ElementId.InvalidElementId)
                    continue;

                Element element = m_Document.GetElement(reference);
                if (element == null)
                    continue;

                // Elements without a category are never excluded; the category id is cast to
                // BuiltInCategory to check the exclusion set.
                if (element.Category != null && m_ExcludedCategories.Contains((BuiltInCategory)element.Category.Id.IntegerValue))
                    continue;

                // Drawing adds elements to the document and needs the caller to have a transaction
                // open.
                if (m_DrawRays)
                    DrawLine(ray.Item1, reference.GlobalPoint);

                if (!m_ExternalShellObjects.ContainsKey(reference.ElementId))
                    m_ExternalShellObjects.Add(reference.ElementId, new HashSet<Reference>());
                m_ExternalShellObjects[reference.ElementId].Add(reference);
            }
            return true;
        }

        /// <summary>
        /// Times a single FindNearest call from the origin along (1, 1, 1) and returns whole
        /// milliseconds, often 0 for a fast scene.
        /// </summary>
        public int GetOneRayLaunchTime()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            m_ReferenceIntersector.FindNearest(new XYZ(0d, 0d, 0d), new XYZ(1d, 1d, 1d));
            stopwatch.Stop();
            return (int)stopwatch.ElapsedMilliseconds;
        }

        /// <summary>
        /// Repeats the bundle sizing used by Split with 100 parts, then adds the per-ray time for
        /// all rays and 400 per bundle ray count, and divides by 1000 with integer truncation.
        /// Example: 5000 rays give bundle size 50, and with 2 ms per ray the result is (10000 +
        /// 20000) / 1000 = 30.
        /// </summary>
        public int GetRayTraceDoneExpectedTime()
        {
            int bundleSize = m_Rays.Count / 100;
            if (bundleSize <= 100)
            {
                if (m_Rays.Count <= 100)
                    bundleSize = m_Rays.Count;
                else if (m_Rays.Count < 1000)
                    bundleSize = m_Rays.Count / 10;
                else
                    bundleSize = m_Rays.Count / 100;
            }
            return (m_Rays.Count * GetOneRayLaunchTime() + bundleSize * 400) / 1000;
        }

        public int GetSceneElementsCount()
        {
            return m_SceneElementsCount;
        }

        public int GetSceneRaysCount()
        {
            return m_SceneRaysCount;
        }

        public int GetProgressStep()
        {
            return m_ProgressStep;
        }

        /// <summary>
        /// Adding a category twice has no effect; only calls made before Next affect which hits are
        /// dropped.
        /// </summary>
        public void ExcludeCategory(BuiltInCategory categoryToExclude)
        {
            if (!m_ExcludedCategories.Contains(categoryToExclude))
                m_ExcludedCategories.Add(categoryToExclude);
        }

        /// <summary>
        /// Returns the live dictionary itself, so later Next calls keep changing what callers hold;
        /// it is null before Prepare.
        /// </summary>
        public Dictionary<ElementId, HashSet<Reference>> GetExternalShell()
        {
            return m_ExternalShellObjects;
        }
    }
}
