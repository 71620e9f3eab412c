// Stand-in for Autodesk's RevitAPI.dll (the Revit host's API, which no registry serves): ids, attributes,
// exceptions, units and the small value types. Written from the plug-in's calls; not Autodesk code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("RevitAPIUI")]

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Automatic, Manual, ReadOnly }
    public enum RegenerationOption { Automatic, Manual }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode) { Mode = mode; }
        public TransactionMode Mode { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute : Attribute
    {
        public RegenerationAttribute(RegenerationOption option) { Option = option; }
        public RegenerationOption Option { get; }
    }
}

namespace Autodesk.Revit.Exceptions
{
    public class ApplicationException : System.Exception
    {
        public ApplicationException(string message) : base(message) { }
    }

    public class ArgumentException : ApplicationException
    {
        public ArgumentException(string message) : base(message) { }
    }

    public class InvalidOperationException : ApplicationException
    {
        public InvalidOperationException(string message) : base(message) { }
    }
}

namespace Autodesk.Revit.DB
{
    public enum BuiltInCategory
    {
        INVALID = -1,
        OST_Walls = -2000011,
        OST_Windows = -2000014,
        OST_Doors = -2000023,
        OST_Stairs = -2000120,
        OST_GenericModel = -2000151,
        OST_Rooms = -2000160,
        OST_Mass = -2003400,
    }

    public class ElementId : IEquatable<ElementId>
    {
        public ElementId(int id) { IntegerValue = id; }
        public ElementId(BuiltInCategory category) : this((int)category) { }

        public static ElementId InvalidElementId { get; } = new ElementId(-1);
        public int IntegerValue { get; }

        public bool Equals(ElementId other) => !ReferenceEquals(other, null) && other.IntegerValue == IntegerValue;
        public override bool Equals(object obj) => Equals(obj as ElementId);
        public override int GetHashCode() => IntegerValue;
        public override string ToString() => IntegerValue.ToString();
        public static bool operator ==(ElementId a, ElementId b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    public class Category
    {
        /// <summary>
        /// The name is the enum member's text, such as OST_Walls, whereas Revit gives the
        /// category's display name, such as Walls.
        /// </summary>
        internal Category(BuiltInCategory category) { Id = new ElementId(category); Name = category.ToString(); }
        public ElementId Id { get; }
        public string Name { get; }

        /// <summary>
        /// The document is ignored and a new Category is built on every call, whereas Revit looks
        /// the category up in the given document.
        /// </summary>
        public static Category GetCategory(Document document, BuiltInCategory category) => new Category(category);
    }

    public class CategorySet : IEnumerable
    {
        private readonly List<Category> m_Items = new List<Category>();
        public bool Insert(Category category)
        {
            if (Contains(category)) return false;
            m_Items.Add(category);
            return true;
        }
        public bool Contains(Category category) => category != null && m_Items.Exists(c => c.Id == category.Id);
        public IEnumerator GetEnumerator() => m_Items.GetEnumerator();
    }

    public class ElementSet : IEnumerable
    {
        private readonly List<Element> m_Items = new List<Element>();
        public void Insert(Element element) => m_Items.Add(element);
        public IEnumerator GetEnumerator() => m_Items.GetEnumerator();
    }

    public class Color
    {
        public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; }
        public byte Red { get; }
        public byte Green { get; }
        public byte Blue { get; }
    }

    public enum DisplayUnitType { DUT_GENERAL, DUT_DECIMAL_FEET, DUT_METERS, DUT_MILLIMETERS, DUT_SQUARE_METERS }
    public enum UnitType { UT_Undefined, UT_Number, UT_Length }

    public class ForgeTypeId
    {
        public ForgeTypeId(string typeId) { TypeId = typeId; }
        public string TypeId { get; }
    }

    public static class UnitTypeId
    {
        public static ForgeTypeId Meters { get; } = new ForgeTypeId("autodesk.unit.unit:meters-1.0.1");
    }

    /// <summary>Revit keeps lengths in feet, areas in square feet.</summary>
    public static class UnitUtils
    {
        private const double FootInMeters = 0.3048;

        private static double Factor(DisplayUnitType unit)
        {
            switch (unit)
            {
                case DisplayUnitType.DUT_METERS: return FootInMeters;
                case DisplayUnitType.DUT_MILLIMETERS: return FootInMeters * 1000d;
                case DisplayUnitType.DUT_SQUARE_METERS: return FootInMeters * FootInMeters;
                default: return 1d;
            }
        }

        public static double ConvertFromInternalUnits(double value, DisplayUnitType unit) => value * Factor(unit);
        public static double ConvertToInternalUnits(double value, DisplayUnitType unit) => value / Factor(unit);

        public static double ConvertFromInternalUnits(double value, ForgeTypeId unit)
        {
            // Only the meters unit is converted in this stub, and any other ForgeTypeId throws,
            // whereas Revit converts the other units it defines as well.
            if (unit.TypeId != UnitTypeId.Meters.TypeId)
                throw new Autodesk.Revit.Exceptions.ArgumentException("Unsupported unit " + unit.TypeId);
            return ConvertFromInternalUnits(value, DisplayUnitType.DUT_METERS);
        }
    }

    public class XYZ
    {
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public static XYZ Zero { get; } = new XYZ(0, 0, 0);
        public static XYZ BasisX { get; } = new XYZ(1, 0, 0);
        public static XYZ BasisY { get; } = new XYZ(0, 1, 0);
        public static XYZ BasisZ { get; } = new XYZ(0, 0, 1);

        public XYZ Add(XYZ p) => new XYZ(X + p.X, Y + p.Y, Z + p.Z);
        public XYZ Subtract(XYZ p) => new XYZ(X - p.X, Y - p.Y, Z - p.Z);
        public XYZ Multiply(double k) => new XYZ(X * k, Y * k, Z * k);
        public XYZ Negate() => Multiply(-1d);
        public double DotProduct(XYZ p) => X * p.X + Y * p.Y + Z * p.Z;
        public XYZ CrossProduct(XYZ p) => new XYZ(Y * p.Z - Z * p.Y, Z * p.X - X * p.Z, X * p.Y - Y * p.X);
        public double GetLength() => Math.Sqrt(DotProduct(this));
        public XYZ Normalize() => Multiply(1d / GetLength());
        public double DistanceTo(XYZ p) => Subtract(p).GetLength();
        public bool IsAlmostEqualTo(XYZ p) => DistanceTo(p) < 1e-9;

        public static XYZ operator +(XYZ a, XYZ b) => a.Add(b);
        public static XYZ operator -(XYZ a, XYZ b) => a.Subtract(b);
        public static XYZ operator *(XYZ a, double k) => a.Multiply(k);
        public override string ToString() => $"({X}, {Y}, {Z})";
    }

    public class UV
    {
        public UV(double u, double v) { U = u; V = v; }
        public double U { get; }
        public double V { get; }
    }

    public class BoundingBoxXYZ
    {
        public XYZ Min { get; set; }
        public XYZ Max { get; set; }
    }
}

namespace Autodesk.Revit.DB.Analysis
{
    // Only imported by the plug-in (Plugin_LightingModel, UpdateCommand): nothing of it is called.
    internal static class NamespaceMarker { }
}

namespace Autodesk.Revit.DB.IFC
{
    // Only imported by the plug-in (UpdateCommand): nothing of it is called.
    internal static class NamespaceMarker { }
}
