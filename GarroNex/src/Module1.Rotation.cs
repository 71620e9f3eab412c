using System;
using Autodesk.Revit.DB;

internal partial class Module1
{
    internal static bool mAutoActivationEnabled = false;

    // Direction turned about the axis by an angle in degrees
    internal static XYZ RotateAroundX(XYZ direction, double angle)
    {
        // Degrees to radians: 90 becomes π/2.
        double a = angle * Math.PI / 180d;
        return new XYZ(direction.X,
            direction.Y * Math.Cos(a) - direction.Z * Math.Sin(a),
            direction.Y * Math.Sin(a) + direction.Z * Math.Cos(a));
    }

    internal static XYZ RotateAroundY(XYZ direction, double angle)
    {
        double a = angle * Math.PI / 180d;
        return new XYZ(direction.X * Math.Cos(a) + direction.Z * Math.Sin(a),
            direction.Y,
            -direction.X * Math.Sin(a) + direction.Z * Math.Cos(a));
    }

    /// <summary>
    /// Counterclockwise seen from +Z: (1,0,0) turned by 90 gives (0,1,0), up to a rounding error of
    /// about 6e-17 in X.
    /// </summary>
    internal static XYZ RotateAroundZ(XYZ direction, double angle)
    {
        double a = angle * Math.PI / 180d;
        return new XYZ(direction.X * Math.Cos(a) - direction.Y * Math.Sin(a),
            direction.X * Math.Sin(a) + direction.Y * Math.Cos(a),
            direction.Z);
    }
}

// Time box of Module1.CreateTimeTextBox
internal class TextBoxToWPF : System.Windows.Forms.MaskedTextBox
{
}
