// Stand-in for Autodesk's RevitAPI.dll: geometry of planar, box-like solids (faces are planar convex
// polygons), curves, triangulation, tessellated shapes and ray casting. Not Autodesk code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Imitates the Revit geometry API for solids whose faces are planar convex polygons.
    /// Solid.Prism and TessellatedShapeBuilder build those solids from polygons, and
    /// ReferenceIntersector casts rays against the faces of visible elements through
    /// PlanarFace.Cast.
    /// </summary>
    public abstract class GeometryObject { }

    public class Options { }

    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        private readonly List<GeometryObject> m_Objects;
        internal GeometryElement(IEnumerable<GeometryObject> objects) { m_Objects = objects.ToList(); }
        public IEnumerator<GeometryObject> GetEnumerator() => m_Objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class GeometryInstance : GeometryObject
    {
        private readonly GeometryElement m_Geometry;
        internal GeometryInstance(GeometryElement geometry) { m_Geometry = geometry; }
        public GeometryElement GetInstanceGeometry() => m_Geometry;
    }

    public abstract class Curve : GeometryObject { }

    public enum SetComparisonResult { Disjoint = 4, Overlap = 8, Subset = 16, Superset = 32, Equal = 64 }

    public class IntersectionResult
    {
        internal IntersectionResult(XYZ point) { XYZPoint = point; }
        public XYZ XYZPoint { get; }
    }

    public class IntersectionResultArray
    {
        private readonly List<IntersectionResult> m_Items = new List<IntersectionResult>();
        internal void Append(IntersectionResult result) => m_Items.Add(result);
        public int Size => m_Items.Count;
        public IntersectionResult this[int index] => m_Items[index];
    }

    public class Line : Curve
    {
        private readonly XYZ m_Start;
        private readonly XYZ m_End;
        private Line(XYZ start, XYZ end) { m_Start = start; m_End = end; }

        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            if (endpoint1.DistanceTo(endpoint2) < Geometry.Tolerance)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The curve is too short.");
            return new Line(endpoint1, endpoint2);
        }

        public XYZ GetEndPoint(int index) => index == 0 ? m_Start : m_End;

        /// <summary>Closest points of the two segments; they intersect where those coincide.</summary>
        public SetComparisonResult Intersect(Curve curve, out IntersectionResultArray resultArray)
        {
            resultArray = new IntersectionResultArray();
            // A curve that is not a Line fails this cast with an InvalidCastException, whereas
            // Revit also intersects arcs and other curve kinds.
            var other = (Line)curve;
            XYZ d1 = m_End - m_Start, d2 = other.m_End - other.m_Start, r = m_Start - other.m_Start;
            double a = d1.DotProduct(d1), e = d2.DotProduct(d2), f = d2.DotProduct(r);
            double c = d1.DotProduct(r), b = d1.DotProduct(d2), denom = a * e - b * b;
            // Parallel segments give Disjoint here even when they are collinear and share a
            // stretch, unlike Revit, which does not report overlapping collinear lines as
            // disjoint.
            if (Math.Abs(denom) < 1e-12)
                return SetComparisonResult.Disjoint;
            double s = Clamp((b * f - c * e) / denom);
            double t = (b * s + f) / e;
            if (t < 0) { t = 0; s = Clamp(-c / a); }
            else if (t > 1) { t = 1; s = Clamp((b - c) / a); }
            XYZ p1 = m_Start + d1 * s, p2 = other.m_Start + d2 * t;
            if (p1.DistanceTo(p2) > Geometry.Tolerance)
                return SetComparisonResult.Disjoint;
            resultArray.Append(new IntersectionResult(p1));
            return SetComparisonResult.Overlap;
        }

        private static double Clamp(double v) => Math.Max(0d, Math.Min(1d, v));
    }

    public class CurveLoop : IEnumerable<Curve>
    {
        private readonly List<Curve> m_Curves;
        private CurveLoop(IEnumerable<Curve> curves) { m_Curves = curves.ToList(); }
        public static CurveLoop Create(IList<Curve> curves) => new CurveLoop(curves);
        public IEnumerator<Curve> GetEnumerator() => m_Curves.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Edge
    {
        private readonly XYZ m_Start;
        private readonly XYZ m_End;
        internal Edge(XYZ start, XYZ end) { m_Start = start; m_End = end; }

        public double ApproximateLength => m_Start.DistanceTo(m_End);
        public XYZ Evaluate(double parameter) => m_Start + (m_End - m_Start) * parameter;
        public UV EvaluateOnFace(double parameter, Face face) => ((PlanarFace)face).Project(Evaluate(parameter));
    }

    public class EdgeArray : IEnumerable
    {
        private readonly List<Edge> m_Edges;
        internal EdgeArray(List<Edge> edges) { m_Edges = edges; }
        public int Size => m_Edges.Count;
        public Edge this[int index] => m_Edges[index];
        public IEnumerator GetEnumerator() => m_Edges.GetEnumerator();
    }

    public class EdgeArrayArray : IEnumerable
    {
        private readonly List<EdgeArray> m_Loops;
        internal EdgeArrayArray(List<EdgeArray> loops) { m_Loops = loops; }
        public int Size => m_Loops.Count;
        public IEnumerator GetEnumerator() => m_Loops.GetEnumerator();
    }

    public abstract class Face : GeometryObject
    {
        public abstract EdgeArrayArray EdgeLoops { get; }
        public abstract Mesh Triangulate();
        public ElementId MaterialElementId { get; internal set; } = ElementId.InvalidElementId;
    }

    /// <summary>A planar convex polygon; its vertices run counter-clockwise about the outward normal.</summary>
    public class PlanarFace : Face
    {
        internal PlanarFace(XYZ[] vertices)
        {
            Vertices = vertices;
            Origin = vertices[0];
            FaceNormal = Geometry.Normal(vertices);
            XVector = (vertices[1] - vertices[0]).Normalize();
            YVector = FaceNormal.CrossProduct(XVector);
        }

        internal XYZ[] Vertices { get; }
        public XYZ Origin { get; }
        public XYZ FaceNormal { get; }
        public XYZ XVector { get; }
        public XYZ YVector { get; }

        public override EdgeArrayArray EdgeLoops => new EdgeArrayArray(new List<EdgeArray>
        {
            new EdgeArray(Vertices.Select((v, i) => new Edge(v, Vertices[(i + 1) % Vertices.Length])).ToList())
        });

        public override Mesh Triangulate() =>
            new Mesh(Enumerable.Range(1, Vertices.Length - 2).Select(i => new MeshTriangle(Vertices[0], Vertices[i], Vertices[i + 1])));

        internal UV Project(XYZ point) => new UV((point - Origin).DotProduct(XVector), (point - Origin).DotProduct(YVector));

        /// <summary>Distance along the ray to this face, or null when the ray misses it.</summary>
        internal double? Cast(XYZ origin, XYZ direction)
        {
            double denom = FaceNormal.DotProduct(direction);
            if (Math.Abs(denom) < 1e-12)
                return null;
            double t = FaceNormal.DotProduct(Origin - origin) / denom;
            if (t < Geometry.Tolerance)
                return null;
            XYZ p = origin + direction * t;
            for (int i = 0; i < Vertices.Length; i++)
            {
                XYZ a = Vertices[i], b = Vertices[(i + 1) % Vertices.Length];
                if ((b - a).CrossProduct(p - a).DotProduct(FaceNormal) < -Geometry.Tolerance)
                    return null;
            }
            return t;
        }
    }

    public class FaceArray : IEnumerable
    {
        private readonly List<Face> m_Faces;
        internal FaceArray(List<Face> faces) { m_Faces = faces; }
        public int Size => m_Faces.Count;
        public Face this[int index] => m_Faces[index];
        public IEnumerator GetEnumerator() => m_Faces.GetEnumerator();
    }

    public class Solid : GeometryObject
    {
        private readonly List<Face> m_Faces;
        internal Solid(IEnumerable<XYZ[]> polygons) { m_Faces = polygons.Select(p => (Face)new PlanarFace(p)).ToList(); }
        public FaceArray Faces => new FaceArray(m_Faces);

        internal IEnumerable<XYZ[]> Polygons => m_Faces.Cast<PlanarFace>().Select(f => f.Vertices);
        internal Solid Clone() => new Solid(Polygons);

        /// <summary>A closed prism: the base polygon, the same moved by the extrusion, and the sides between.</summary>
        internal static Solid Prism(IList<XYZ> basePolygon, XYZ extrusion)
        {
            var top = basePolygon.Select(p => p + extrusion).ToArray();
            var faces = new List<XYZ[]> { basePolygon.ToArray(), top };
            for (int i = 0; i < basePolygon.Count; i++)
            {
                int j = (i + 1) % basePolygon.Count;
                faces.Add(new[] { basePolygon[i], basePolygon[j], top[j], top[i] });
            }
            XYZ centre = Geometry.Centre(faces.SelectMany(f => f));
            return new Solid(faces.Select(f => Geometry.Normal(f).DotProduct(Geometry.Centre(f) - centre) < 0 ? f.Reverse().ToArray() : f));
        }

        internal static Solid Box(XYZ min, XYZ max) => Prism(
            new[] { min, new XYZ(max.X, min.Y, min.Z), new XYZ(max.X, max.Y, min.Z), new XYZ(min.X, max.Y, min.Z) },
            new XYZ(0, 0, max.Z - min.Z));
    }

    public class MeshTriangle
    {
        private readonly XYZ[] m_Vertices;
        internal MeshTriangle(params XYZ[] vertices) { m_Vertices = vertices; }
        public XYZ get_Vertex(int index) => m_Vertices[index];
    }

    public class Mesh : GeometryObject
    {
        private readonly List<MeshTriangle> m_Triangles;
        internal Mesh(IEnumerable<MeshTriangle> triangles) { m_Triangles = triangles.ToList(); }
        public int NumTriangles => m_Triangles.Count;
        public MeshTriangle get_Triangle(int index) => m_Triangles[index];
    }

    public static class GeometryCreationUtilities
    {
        public static Solid CreateExtrusionGeometry(IList<CurveLoop> profileLoops, XYZ extrusionDir, double extrusionDist)
        {
            // Only the start points of the first loop's lines are used, so inner loops make no
            // holes here as they would in Revit.
            var basePolygon = profileLoops[0].Select(c => ((Line)c).GetEndPoint(0)).ToList();
            return Solid.Prism(basePolygon, extrusionDir.Normalize() * extrusionDist);
        }
    }

    public enum TessellatedShapeBuilderTarget { AnyGeometry, Solid, Mesh }
    public enum TessellatedShapeBuilderFallback { Mesh, Abort, Salvage }

    public class TessellatedFace
    {
        public TessellatedFace(IList<XYZ> outerLoopVertices, ElementId materialId)
        {
            Vertices = outerLoopVertices.ToArray();
            MaterialId = materialId;
        }
        internal XYZ[] Vertices { get; }
        internal ElementId MaterialId { get; }
    }

    /// <summary>Collects faces between Open and CloseConnectedFaceSet; Build makes them one solid of those faces.</summary>
    public class TessellatedShapeBuilder
    {
        private List<TessellatedFace> m_Faces;
        private readonly List<TessellatedFace> m_Closed = new List<TessellatedFace>();
        internal Solid Result { get; private set; }

        public TessellatedShapeBuilderTarget Target { get; set; }
        public TessellatedShapeBuilderFallback Fallback { get; set; }

        public void OpenConnectedFaceSet(bool isSolid) => m_Faces = new List<TessellatedFace>();

        public bool AddFace(TessellatedFace face)
        {
            if (m_Faces == null)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("No face set is open.");
            m_Faces.Add(face);
            return true;
        }

        public void CloseConnectedFaceSet()
        {
            m_Closed.AddRange(m_Faces);
            m_Faces = null;
        }

        public TessellatedShapeBuilderResult GetBuildResult() => new TessellatedShapeBuilderResult(Result);

        /// <summary>
        /// Target and Fallback are ignored. Build always makes one Solid from every closed face,
        /// with no check that the faces enclose a volume, where Revit would fall back to a mesh or
        /// fail according to those settings.
        /// </summary>
        public void Build()
        {
            Result = new Solid(m_Closed.Select(f => f.Vertices));
            var faces = Result.Faces;
            for (int i = 0; i < faces.Size; i++)
                faces[i].MaterialElementId = m_Closed[i].MaterialId;
        }
    }

    public class TessellatedShapeBuilderResult
    {
        private readonly Solid m_Solid;
        internal TessellatedShapeBuilderResult(Solid solid) { m_Solid = solid; }
        public IList<GeometryObject> GetGeometricalObjects() => new List<GeometryObject> { m_Solid };
    }

    public enum FindReferenceTarget { Element, Mesh, Edge, Curve, Face, All }

    public class Reference
    {
        internal Reference(ElementId elementId, Face face, XYZ point) { ElementId = elementId; Face = face; GlobalPoint = point; }
        public ElementId ElementId { get; }
        public XYZ GlobalPoint { get; }
        internal Face Face { get; }
    }

    public class ReferenceWithContext
    {
        private readonly Reference m_Reference;
        internal ReferenceWithContext(Reference reference, double proximity) { m_Reference = reference; Proximity = proximity; }
        public double Proximity { get; }
        public Reference GetReference() => m_Reference;
    }

    /// <summary>Casts rays against the planar faces of the given elements that the view shows.</summary>
    public class ReferenceIntersector
    {
        private readonly List<ElementId> m_Ids;
        private readonly View3D m_View;

        /// <summary>
        /// targetType is ignored, so any face of the listed elements can be hit whatever target is
        /// asked for, unlike Revit, which returns only references of that kind.
        /// </summary>
        public ReferenceIntersector(ICollection<ElementId> elementIds, FindReferenceTarget targetType, View3D view)
        {
            m_Ids = elementIds.ToList();
            m_View = view;
        }

        public ReferenceWithContext FindNearest(XYZ origin, XYZ direction)
        {
            Reference nearest = null;
            double best = double.MaxValue;
            foreach (var id in m_Ids)
            {
                Element element = m_View.Document.GetElement(id);
                if (element == null || element.IsHidden(m_View))
                    continue;
                foreach (var face in element.Faces())
                {
                    double? t = face.Cast(origin, direction);
                    if (t.HasValue && t.Value < best)
                    {
                        best = t.Value;
                        nearest = new Reference(id, face, origin + direction * t.Value);
                    }
                }
            }
            return nearest == null ? null : new ReferenceWithContext(nearest, best * direction.GetLength());
        }
    }

    internal static class Geometry
    {
        internal const double Tolerance = 1e-6;

        /// <summary>Newell's normal of a polygon, unit length.</summary>
        internal static XYZ Normal(IList<XYZ> polygon)
        {
            double x = 0, y = 0, z = 0;
            for (int i = 0; i < polygon.Count; i++)
            {
                XYZ a = polygon[i], b = polygon[(i + 1) % polygon.Count];
                x += (a.Y - b.Y) * (a.Z + b.Z);
                y += (a.Z - b.Z) * (a.X + b.X);
                z += (a.X - b.X) * (a.Y + b.Y);
            }
            return new XYZ(x, y, z).Normalize();
        }

        internal static XYZ Centre(IEnumerable<XYZ> points)
        {
            var list = points.ToList();
            return new XYZ(list.Average(p => p.X), list.Average(p => p.Y), list.Average(p => p.Z));
        }
    }
}
