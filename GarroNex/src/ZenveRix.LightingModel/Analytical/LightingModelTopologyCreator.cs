using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace ZenveRix.LightingModel
{
    //Builds the analytical lighting model: a 3D view of DirectShapes made from the rooms, doors, windows,
    //stairs, forms and external shell objects that were set
    public class LightingModelTopologyCreator
    {
        /// <summary>
        /// Stored on each shape in its entity and in its ObjectType parameter; changing a value
        /// leaves models already built with the old one.
        /// </summary>
        public const int ObjectType_Space = 1;
        public const int ObjectType_Door = 3;
        public const int ObjectType_Window = 5;
        public const int ObjectType_Stairs = 7;
        public const int ObjectType_ReflectionSurface = 9;
        public const int ObjectType_Form = 11;

        private readonly Document m_Document;
        private List<SpatialElement> m_Rooms = new List<SpatialElement>();
        private List<FamilyInstance> m_Doors = new List<FamilyInstance>();
        private List<FamilyInstance> m_Windows = new List<FamilyInstance>();
        private List<Stairs> m_Stairs = new List<Stairs>();
        private Dictionary<ElementId, HashSet<Reference>> m_ShellObjects = new Dictionary<ElementId, HashSet<Reference>>();

        public LightingModelTopologyCreator(Document document)
        {
            m_Document = document;
        }

        public AnalyticalModelType Type { get; set; }
        //true: a shell object is copied whole; false: only its faces that the rays hit
        public bool OpenShellAsSolid { get; set; }
        //No more than that many of each kind go into a model; negative: all do
        public int MaxRoomsCount { get; set; } = -1;
        public int MaxDoorsCount { get; set; } = -1;
        public int MaxWindowsCount { get; set; } = -1;
        public int MaxShellObjectsCount { get; set; } = -1;
        public int MaxFormsCount { get; set; } = -1;

        public void SetRooms(List<SpatialElement> rooms) { m_Rooms = rooms; }
        public void SetDoors(List<FamilyInstance> doors) { m_Doors = doors; }
        public void SetWindows(List<FamilyInstance> windows) { m_Windows = windows; }
        public void SetStairs(List<Stairs> stairs) { m_Stairs = stairs; }
        //Forms come with no references
        public void SetExternalShellObjects(Dictionary<ElementId, HashSet<Reference>> shellObjects) { m_ShellObjects = shellObjects; }

        //A new 3D view made from the given one, holding the model
        public View Create(View view, string prefix)
        {
            // Disposing the transaction without Commit rolls it back, so an exception in Build
            // leaves no half-made view.
            using (Transaction transaction = new Transaction(m_Document, "ALVIRIA:Создание светотехнической модели"))
            {
                transaction.Start();

                View analyticalView = (View)m_Document.GetElement(view.Duplicate(ViewDuplicateOption.Duplicate));
                string name = prefix;
                var names = new HashSet<string>(new FilteredElementCollector(m_Document).OfClass(typeof(View)).Select(v => v.Name));
                // First free name: with "X" and "X 1" taken, the view is named "X 2".
                for (int i = 1; names.Contains(name); i++)
                    name = string.Format("{0} {1}", prefix, i);
                analyticalView.Name = name;

                AnalyticalViewEntityManager.SetParentViewId(analyticalView, view.Id);
                AnalyticalViewEntityManager.SetCreationDateTime(analyticalView, DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"));
                Build(view, analyticalView);

                transaction.Commit();
                return analyticalView;
            }
        }

        //The view's objects are rebuilt in that same view
        public void Update(View view)
        {
            using (Transaction transaction = new Transaction(m_Document, "ALVIRIA:Обновление светотехнической модели"))
            {
                transaction.Start();

                // Only the objects and groups of this view are deleted; other analytical views
                // keep theirs.
                List<ElementId> old = new List<ElementId>();
                var objects = AnalyticalObjectsDataBase.GetAnalyticalObjects(m_Document);
                if (objects != null)
                    old.AddRange(objects.Where(o => AnalyticalObjectEntityManager.GetTargetView(o.Value) == view.Id).Select(o => o.Key));
                old.AddRange(AnalyticalGroupManager.GetAnalyticalGroups(m_Document, view.Id).Select(g => g.Id));
                if (old.Count > 0)
                    m_Document.Delete(old);

                // With no valid parent view, GetElement gives null and the model is just not
                // hidden there.
                Build((View)m_Document.GetElement(AnalyticalViewEntityManager.GetParentViewId(view)), view);

                transaction.Commit();
            }
        }

        //The object takes back its default look
        public void ApplyMaterial(DirectShape shape)
        {
            foreach (Face face in Solids(shape.get_Geometry(new Options())).Cast<Solid>().SelectMany(s => s.Faces.Cast<Face>()))
            {
                // Only painted faces are touched, so calling this on an unpainted shape does
                // nothing.
                if (m_Document.IsPainted(shape.Id, face))
                    m_Document.RemovePaint(shape.Id, face);
            }
        }

        private void Build(View parentView, View analyticalView)
        {
            // The shared parameters have to be bound before LookupParameter can find them on the
            // new shapes.
            BindParameters();

            // ToList in Kind runs each source query once, before any shape is created.
            var kinds = new List<Tuple<string, int, List<Tuple<Element, List<GeometryObject>>>>>
            {
                Kind("Помещения", ObjectType_Space, Limit(m_Rooms, MaxRoomsCount).Select(r => Tuple.Create((Element)r, Solids((r as Room)?.ClosedShell)))),
                Kind("Двери", ObjectType_Door, Limit(m_Doors, MaxDoorsCount).Select(WholeShape)),
                Kind("Окна", ObjectType_Window, Limit(m_Windows, MaxWindowsCount).Select(WholeShape)),
                Kind("Лестницы", ObjectType_Stairs, m_Stairs.Select(WholeShape)),
                Kind("Формы", ObjectType_Form, Limit(m_ShellObjects.Where(o => o.Value == null), MaxFormsCount)
                    .Select(o => WholeShape(m_Document.GetElement(o.Key)))),
                Kind("Оболочка", ObjectType_ReflectionSurface, Limit(m_ShellObjects.Where(o => o.Value != null), MaxShellObjectsCount)
                    .Select(o => OpenShellAsSolid ? WholeShape(m_Document.GetElement(o.Key)) : HitFaces(m_Document.GetElement(o.Key), o.Value))),
            };

            List<ElementId> modelIds = new List<ElementId>();
            foreach (var kind in kinds)
            {
                List<ElementId> members = new List<ElementId>();
                int facesCount = 0;
                // Sources with no solids get no DirectShape.
                foreach (var source in kind.Item3.Where(s => s.Item2.Count > 0))
                {
                    DirectShape shape = DirectShape.CreateElement(m_Document, new ElementId(BuiltInCategory.OST_GenericModel));
                    shape.SetShape(source.Item2);
                    AnalyticalObjectEntityManager.Set(shape, analyticalView.Id, kind.Item2, source.Item1.Id);
                    shape.LookupParameter(Constants.Parameter_ObjectType).Set(kind.Item2);
                    shape.LookupParameter(Constants.Parameter_DiffuseReflection).Set(0d);
                    shape.LookupParameter(Constants.Parameter_DirectReflection).Set(0d);
                    members.Add(shape.Id);
                    // Counts the faces of the shape as built, which can differ from the source.
                    facesCount += Solids(shape.get_Geometry(new Options())).Cast<Solid>().Sum(s => s.Faces.Size);
                }
                // A kind with no shapes gets no group.
                if (members.Count > 0)
                    AnalyticalGroupManager.CreateGroup(m_Document, analyticalView.Id, kind.Item1, members, facesCount);
                modelIds.AddRange(members);
            }

            // The model does not show in its parent view, and its view shows the model alone
            if (modelIds.Count > 0 && parentView != null)
                parentView.HideElements(modelIds);
            // Everything else that can be hidden in the analytical view is hidden there.
            List<ElementId> others = new FilteredElementCollector(m_Document, analyticalView.Id)
                .Where(e => !modelIds.Contains(e.Id) && e.CanBeHidden(analyticalView)).Select(e => e.Id).ToList();
            if (others.Count > 0)
                analyticalView.HideElements(others);
        }

        private static Tuple<string, int, List<Tuple<Element, List<GeometryObject>>>> Kind(string name, int type, IEnumerable<Tuple<Element, List<GeometryObject>>> sources)
        {
            return Tuple.Create(name, type, sources.ToList());
        }

        private static IEnumerable<T> Limit<T>(IEnumerable<T> items, int max)
        {
            // A negative max means no limit; 0 takes nothing.
            return max < 0 ? items : items.Take(max);
        }

        private static Tuple<Element, List<GeometryObject>> WholeShape(Element element)
        {
            return Tuple.Create(element, Solids(element.get_Geometry(new Options())));
        }

        //The faces that the rays hit, as one open shell
        private Tuple<Element, List<GeometryObject>> HitFaces(Element element, HashSet<Reference> references)
        {
            TessellatedShapeBuilder builder = new TessellatedShapeBuilder();
            // false: the faces form an open shell, not a closed solid.
            builder.OpenConnectedFaceSet(false);
            // A face hit by several rays is triangulated only once.
            foreach (Face face in references.Select(r => element.GetGeometryObjectFromReference(r)).OfType<Face>().Distinct())
            {
                Mesh mesh = face.Triangulate();
                for (int i = 0; i < mesh.NumTriangles; i++)
                {
                    MeshTriangle triangle = mesh.get_Triangle(i);
                    // Each triangle becomes its own face; no material is assigned.
                    builder.AddFace(new TessellatedFace(new List<XYZ> { triangle.get_Vertex(0), triangle.get_Vertex(1), triangle.get_Vertex(2) }, ElementId.InvalidElementId));
                }
            }
            builder.CloseConnectedFaceSet();
            builder.Target = TessellatedShapeBuilderTarget.AnyGeometry;
            builder.Fallback = TessellatedShapeBuilderFallback.Mesh;
            builder.Build();
            return Tuple.Create(element, builder.GetBuildResult().GetGeometricalObjects()
                .OfType<Solid>().Where(s => s.Faces.Size > 0).Cast<GeometryObject>().ToList());
        }

        private static List<GeometryObject> Solids(GeometryElement geometry)
        {
            List<GeometryObject> solids = new List<GeometryObject>();
            // Null geometry gives an empty list.
            if (geometry == null)
                return solids;
            foreach (GeometryObject item in geometry)
            {
                // Solids without faces are dropped; instance geometry is followed down through
                // nested instances.
                if (item is Solid && ((Solid)item).Faces.Size > 0)
                    solids.Add(item);
                else if (item is GeometryInstance)
                    solids.AddRange(Solids(((GeometryInstance)item).GetInstanceGeometry()));
            }
            return solids;
        }

        //The object type and the reflections, bound to the model's DirectShapes as shared parameters
        private void BindParameters()
        {
            Application application = m_Document.Application;
            string sharedParametersFilename = application.SharedParametersFilename;
            string filename = Path.Combine(Path.GetTempPath(), "LightingModel.SharedParameters.txt");
            // An empty file is made on first use.
            if (!File.Exists(filename))
                File.WriteAllText(filename, string.Empty);
            application.SharedParametersFilename = filename;
            DefinitionFile file = application.OpenSharedParameterFile();
            // The user's shared parameter file setting is put back at once; the opened file stays
            // usable.
            application.SharedParametersFilename = sharedParametersFilename;

            // get_Item gives null when the group or definition is missing, so they are made only
            // once per file.
            DefinitionGroup group = file.Groups.get_Item("LightingModel") ?? file.Groups.Create("LightingModel");
            CategorySet categories = new CategorySet();
            categories.Insert(Category.GetCategory(m_Document, BuiltInCategory.OST_GenericModel));
            var parameters = new[]
            {
                Tuple.Create(Constants.Parameter_ObjectType, ParameterType.Integer),
                Tuple.Create(Constants.Parameter_DiffuseReflection, ParameterType.Number),
                Tuple.Create(Constants.Parameter_DirectReflection, ParameterType.Number),
            };
            foreach (var parameter in parameters)
            {
                Definition definition = group.Definitions.get_Item(parameter.Item1) ??
                    group.Definitions.Create(new ExternalDefinitionCreationOptions(parameter.Item1, parameter.Item2));
                // Instance parameters on Generic Models, the category the DirectShapes are made
                // in.
                m_Document.ParameterBindings.Insert(definition, new InstanceBinding(categories));
            }
        }
    }
}
