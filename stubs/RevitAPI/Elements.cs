// Stand-in for Autodesk's RevitAPI.dll: elements (views, direct shapes, materials, the building elements
// that a test builds as its input), parameters and their bindings. Not Autodesk code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public class Element
    {
        private string m_Name;
        private readonly Dictionary<Guid, Entity> m_Entities = new Dictionary<Guid, Entity>();
        private readonly Dictionary<string, double> m_Values = new Dictionary<string, double>();
        internal List<GeometryObject> Shape = new List<GeometryObject>();

        internal Element(Document document, BuiltInCategory category, string name)
        {
            Document = document;
            m_Name = name;
            Category = category == BuiltInCategory.INVALID ? null : new Category(category);
            Id = document.Add(this);
        }

        public ElementId Id { get; }
        public Document Document { get; }
        public Category Category { get; }

        public virtual string Name
        {
            get => m_Name;
            set { var old = m_Name; Document.Record(() => m_Name = old); m_Name = value; }
        }

        internal IEnumerable<PlanarFace> Faces() => Shape.OfType<Solid>().SelectMany(s => s.Faces.Cast<PlanarFace>());

        /// <summary>
        /// The options are ignored and the stored shape is returned as it is, whereas Revit's
        /// result depends on the options, such as detail level and view.
        /// </summary>
        public GeometryElement get_Geometry(Options options) => Shape.Count == 0 ? null : new GeometryElement(Shape);

        public BoundingBoxXYZ get_BoundingBox(View view)
        {
            // The view is ignored, and the box comes only from the vertices of the element's solid
            // faces, so an element without a solid, such as a Room here, gives null. Revit's box
            // can depend on the view that is passed in.
            var points = Faces().SelectMany(f => f.Vertices).ToList();
            if (points.Count == 0)
                return null;
            return new BoundingBoxXYZ
            {
                Min = new XYZ(points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z)),
                Max = new XYZ(points.Max(p => p.X), points.Max(p => p.Y), points.Max(p => p.Z)),
            };
        }

        public bool CanBeHidden(View view) => Shape.Count > 0;
        public bool IsHidden(View view) => view.m_Hidden.Contains(Id);
        public GeometryObject GetGeometryObjectFromReference(Reference reference) => reference.Face;

        public Parameter LookupParameter(string name)
        {
            // Only parameters bound through the document's BindingMap to the element's category
            // are found, whereas Revit also returns built-in and family parameters by name.
            Definition definition = Document.ParameterBindings.Find(name, Category);
            return definition == null ? null : new Parameter(this, definition);
        }

        internal double GetValue(string name) => m_Values.TryGetValue(name, out var v) ? v : 0d;

        internal void SetValue(string name, double value)
        {
            bool had = m_Values.TryGetValue(name, out var old);
            Document.Record(() => { if (had) m_Values[name] = old; else m_Values.Remove(name); });
            m_Values[name] = value;
        }

        public Entity GetEntity(Schema schema) => m_Entities.TryGetValue(schema.GUID, out var e) ? e.Copy() : new Entity();

        public void SetEntity(Entity entity)
        {
            Guid key = entity.Schema.GUID;
            bool had = m_Entities.TryGetValue(key, out var old);
            Document.Record(() => { if (had) m_Entities[key] = old; else m_Entities.Remove(key); });
            m_Entities[key] = entity.Copy();
        }
    }

    public class ProjectInfo : Element
    {
        /// <summary>
        /// The category is null here, whereas Revit gives project information its own category.
        /// Because the category is null, LookupParameter never finds a bound parameter on this
        /// element, since CategorySet.Contains rejects null.
        /// </summary>
        internal ProjectInfo(Document document) : base(document, BuiltInCategory.INVALID, "Project Information") { }
    }

    public enum ViewDuplicateOption { Duplicate, WithDetailing, AsDependent }

    public abstract class View : Element
    {
        internal readonly HashSet<ElementId> m_Hidden = new HashSet<ElementId>();
        private readonly Dictionary<ElementId, OverrideGraphicSettings> m_Overrides = new Dictionary<ElementId, OverrideGraphicSettings>();

        internal View(Document document, string name) : base(document, BuiltInCategory.INVALID, name)
        {
            CheckName(name);
        }

        /// <summary>View names are unique in a document.</summary>
        public override string Name
        {
            get => base.Name;
            set { CheckName(value); base.Name = value; }
        }

        private void CheckName(string name)
        {
            if (Document.Elements.OfType<View>().Any(v => v != this && v.Name == name))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The name \"" + name + "\" is already in use.");
        }

        internal abstract View Copy(string name);

        public ElementId Duplicate(ViewDuplicateOption duplicateOption)
        {
            Document.Record(() => { });
            int n = 1;
            while (Document.Elements.OfType<View>().Any(v => v.Name == Name + " Copy " + n)) n++;
            View copy = Copy(Name + " Copy " + n);
            copy.m_Hidden.UnionWith(m_Hidden);
            return copy.Id;
        }

        public void HideElements(ICollection<ElementId> elementIds)
        {
            var ids = elementIds.ToList();
            if (ids.Any(id => !Document.GetElement(id).CanBeHidden(this)))
                throw new Autodesk.Revit.Exceptions.ArgumentException("One of the elements cannot be hidden.");
            Document.Record(() => m_Hidden.ExceptWith(ids));
            m_Hidden.UnionWith(ids);
        }

        public void UnhideElements(ICollection<ElementId> elementIds)
        {
            var ids = elementIds.Where(m_Hidden.Contains).ToList();
            Document.Record(() => m_Hidden.UnionWith(ids));
            m_Hidden.ExceptWith(ids);
        }

        public void SetElementOverrides(ElementId elementId, OverrideGraphicSettings overrideGraphicSettings)
        {
            bool had = m_Overrides.TryGetValue(elementId, out var old);
            Document.Record(() => { if (had) m_Overrides[elementId] = old; else m_Overrides.Remove(elementId); });
            m_Overrides[elementId] = overrideGraphicSettings;
        }

        public OverrideGraphicSettings GetElementOverrides(ElementId elementId) =>
            m_Overrides.TryGetValue(elementId, out var o) ? o : new OverrideGraphicSettings();
    }

    public class View3D : View
    {
        public View3D(Document document, string name) : base(document, name) { }
        internal override View Copy(string name) => new View3D(Document, name);
    }

    public class ViewPlan : View
    {
        public ViewPlan(Document document, string name) : base(document, name) { }
        internal override View Copy(string name) => new ViewPlan(Document, name);
    }

    public class OverrideGraphicSettings
    {
        public Color SurfaceForegroundPatternColor { get; private set; }
        public int Transparency { get; private set; }
        public ElementId SurfaceForegroundPatternId { get; private set; } = ElementId.InvalidElementId;

        public OverrideGraphicSettings SetSurfaceForegroundPatternColor(Color color) { SurfaceForegroundPatternColor = color; return this; }
        /// <summary>
        /// This setter and the others below that only return this drop their argument, so nothing
        /// reads that value back, whereas Revit keeps each of these settings.
        /// </summary>
        public OverrideGraphicSettings SetSurfaceBackgroundPatternColor(Color color) => this;
        public OverrideGraphicSettings SetSurfaceTransparency(int transparency) { Transparency = transparency; return this; }
        public OverrideGraphicSettings SetSurfaceForegroundPatternId(ElementId id) { SurfaceForegroundPatternId = id; return this; }
        public OverrideGraphicSettings SetSurfaceBackgroundPatternId(ElementId id) => this;
        public OverrideGraphicSettings SetCutForegroundPatternId(ElementId id) => this;
        public OverrideGraphicSettings SetCutBackgroundPatternId(ElementId id) => this;
        public OverrideGraphicSettings SetProjectionLineColor(Color color) => this;
        public OverrideGraphicSettings SetCutLineColor(Color color) => this;
        public OverrideGraphicSettings SetCutLineWeight(int weight) => this;
    }

    public class FillPattern
    {
        internal FillPattern(bool isSolidFill) { IsSolidFill = isSolidFill; }
        public bool IsSolidFill { get; }
    }

    public class FillPatternElement : Element
    {
        private readonly FillPattern m_Pattern;
        internal FillPatternElement(Document document, string name, bool solid) : base(document, BuiltInCategory.INVALID, name)
        {
            m_Pattern = new FillPattern(solid);
        }
        public FillPattern GetFillPattern() => m_Pattern;
    }

    public class Material : Element
    {
        private Color m_Color = new Color(127, 127, 127);
        private int m_Transparency;

        private Material(Document document, string name) : base(document, BuiltInCategory.INVALID, name) { }

        public static ElementId Create(Document document, string name)
        {
            document.Record(() => { });
            if (document.Elements.OfType<Material>().Any(m => m.Name == name))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The name \"" + name + "\" is already in use.");
            return new Material(document, name).Id;
        }

        public Color Color
        {
            get => m_Color;
            set { var old = m_Color; Document.Record(() => m_Color = old); m_Color = value; }
        }

        public int Transparency
        {
            get => m_Transparency;
            set { var old = m_Transparency; Document.Record(() => m_Transparency = old); m_Transparency = value; }
        }
    }

    public class DirectShape : Element
    {
        private DirectShape(Document document, ElementId categoryId)
            : base(document, (BuiltInCategory)categoryId.IntegerValue, "Direct Shape") { }

        public static DirectShape CreateElement(Document document, ElementId categoryId)
        {
            document.Record(() => { });
            return new DirectShape(document, categoryId);
        }

        public void SetShape(IList<GeometryObject> shape) =>
            Replace(shape.Select(g => g is Solid solid ? solid.Clone() : g).ToList());

        public void SetShape(TessellatedShapeBuilder builder) => Replace(new List<GeometryObject> { builder.Result });

        private void Replace(List<GeometryObject> shape)
        {
            var old = Shape;
            Document.Record(() => Shape = old);
            Shape = shape;
        }
    }

    /// <summary>A building element of the given category: a box from min to max (a door or window knows its rooms).</summary>
    public class FamilyInstance : Element
    {
        public FamilyInstance(Document document, BuiltInCategory category, XYZ min, XYZ max, Room fromRoom = null, Room toRoom = null)
            : base(document, category, category.ToString())
        {
            Shape.Add(Solid.Box(min, max));
            FromRoom = fromRoom;
            ToRoom = toRoom;
        }

        public Room FromRoom { get; }
        public Room ToRoom { get; }
    }

    public class Wall : Element
    {
        public Wall(Document document, XYZ min, XYZ max) : base(document, BuiltInCategory.OST_Walls, "Wall")
        {
            Shape.Add(Solid.Box(min, max));
        }
    }

    public class SpatialElement : Element
    {
        internal SpatialElement(Document document, BuiltInCategory category, string name) : base(document, category, name) { }
    }

    public enum ParameterType { Invalid, Text, Integer, Number }

    public class Parameter
    {
        private readonly Element m_Element;
        internal Parameter(Element element, Definition definition) { m_Element = element; Definition = definition; }

        public Definition Definition { get; }
        public double AsDouble() => m_Element.GetValue(Definition.Name);
        public int AsInteger() => (int)m_Element.GetValue(Definition.Name);
        public bool Set(double value) { m_Element.SetValue(Definition.Name, value); return true; }
        public bool Set(int value) { m_Element.SetValue(Definition.Name, value); return true; }
    }

    public class Definition
    {
        internal Definition(string name, ParameterType type) { Name = name; ParameterType = type; }
        public string Name { get; }
        public ParameterType ParameterType { get; }
    }

    public class ExternalDefinitionCreationOptions
    {
        public ExternalDefinitionCreationOptions(string name, ParameterType type) { Name = name; Type = type; }
        public string Name { get; }
        public ParameterType Type { get; }
    }

    public class Definitions : IEnumerable
    {
        private readonly List<Definition> m_Items = new List<Definition>();
        public Definition get_Item(string name) => m_Items.FirstOrDefault(d => d.Name == name);

        public Definition Create(ExternalDefinitionCreationOptions options)
        {
            if (get_Item(options.Name) != null)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The definition " + options.Name + " exists.");
            var definition = new Definition(options.Name, options.Type);
            m_Items.Add(definition);
            return definition;
        }

        public IEnumerator GetEnumerator() => m_Items.GetEnumerator();
    }

    public class DefinitionGroup
    {
        internal DefinitionGroup(string name) { Name = name; }
        public string Name { get; }
        public Definitions Definitions { get; } = new Definitions();
    }

    public class DefinitionGroups
    {
        private readonly List<DefinitionGroup> m_Items = new List<DefinitionGroup>();
        public DefinitionGroup get_Item(string name) => m_Items.FirstOrDefault(g => g.Name == name);

        public DefinitionGroup Create(string name)
        {
            var group = new DefinitionGroup(name);
            m_Items.Add(group);
            return group;
        }
    }

    /// <summary>A shared parameter file, kept in memory by its path for the session.</summary>
    public class DefinitionFile
    {
        public DefinitionGroups Groups { get; } = new DefinitionGroups();
    }

    public abstract class Binding { }

    public abstract class ElementBinding : Binding
    {
        internal ElementBinding(CategorySet categories) { Categories = categories; }
        public CategorySet Categories { get; }
    }

    public class InstanceBinding : ElementBinding
    {
        public InstanceBinding(CategorySet categories) : base(categories) { }
    }

    /// <summary>The document's parameter bindings: a bound definition gives each element of its categories a parameter.</summary>
    public class BindingMap
    {
        private readonly Dictionary<Definition, ElementBinding> m_Bindings = new Dictionary<Definition, ElementBinding>();
        internal Document Document { get; set; }

        public bool Contains(Definition definition) => m_Bindings.ContainsKey(definition);

        public bool Insert(Definition definition, Binding binding)
        {
            if (Contains(definition))
                return false;
            Document.Record(() => m_Bindings.Remove(definition));
            m_Bindings.Add(definition, (ElementBinding)binding);
            return true;
        }

        internal Definition Find(string name, Category category) =>
            m_Bindings.FirstOrDefault(b => b.Key.Name == name && b.Value.Categories.Contains(category)).Key;
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    /// <summary>A room: a box whose shell is its ClosedShell; rooms draw nothing in a 3D view.</summary>
    public class Room : SpatialElement
    {
        public Room(Document document, string name, XYZ min, XYZ max) : base(document, BuiltInCategory.OST_Rooms, name)
        {
            ClosedShell = new GeometryElement(new GeometryObject[] { Solid.Box(min, max) });
        }

        public GeometryElement ClosedShell { get; }
    }

    public class Stairs : Element
    {
        public Stairs(Document document, XYZ min, XYZ max) : base(document, BuiltInCategory.OST_Stairs, "Stairs")
        {
            Shape.Add(Solid.Box(min, max));
        }
    }
}
