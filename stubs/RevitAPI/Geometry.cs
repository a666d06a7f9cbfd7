// A stand-in of the host program's API (not the host): points, vectors, transforms, boxes and
// curves, computed for real. Lengths are in feet, as the host's internal units.
using System;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        public XYZ() : this(0, 0, 0) { }
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public static XYZ Zero => new XYZ(0, 0, 0);
        public static XYZ BasisX => new XYZ(1, 0, 0);
        public static XYZ BasisY => new XYZ(0, 1, 0);
        public static XYZ BasisZ => new XYZ(0, 0, 1);

        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static XYZ operator -(XYZ a) => a.Negate();
        public static XYZ operator *(XYZ a, double d) => new XYZ(a.X * d, a.Y * d, a.Z * d);
        public static XYZ operator *(double d, XYZ a) => a * d;
        public static XYZ operator /(XYZ a, double d) => new XYZ(a.X / d, a.Y / d, a.Z / d);

        public double DotProduct(XYZ p) => X * p.X + Y * p.Y + Z * p.Z;
        public XYZ CrossProduct(XYZ p) => new XYZ(Y * p.Z - Z * p.Y, Z * p.X - X * p.Z, X * p.Y - Y * p.X);
        public double GetLength() => Math.Sqrt(DotProduct(this));
        public double DistanceTo(XYZ p) => (this - p).GetLength();
        public XYZ Negate() => new XYZ(-X, -Y, -Z);
        public bool IsZeroLength() => GetLength() < 1e-9;
        public bool IsAlmostEqualTo(XYZ p) => DistanceTo(p) < 1e-9;

        /// <summary>A zero vector stays zero.</summary>
        public XYZ Normalize() => IsZeroLength() ? Zero : this / GetLength();

        /// <summary>The angle between the two vectors, 0 to pi.</summary>
        public double AngleTo(XYZ p) => Math.Atan2(CrossProduct(p).GetLength(), DotProduct(p));

        public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.######}, {1:0.######}, {2:0.######})", X, Y, Z);
    }

    /// <summary>
    /// Maps p to Origin + BasisX * p.X + BasisY * p.Y + BasisZ * p.Z.
    /// </summary>
    public class Transform
    {
        private Transform(XYZ origin, XYZ x, XYZ y, XYZ z) { Origin = origin; BasisX = x; BasisY = y; BasisZ = z; }

        public XYZ Origin { get; set; }
        public XYZ BasisX { get; set; }
        public XYZ BasisY { get; set; }
        public XYZ BasisZ { get; set; }

        public static Transform Identity => new Transform(XYZ.Zero, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);

        public static Transform CreateTranslation(XYZ vector) => new Transform(vector, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);

        public static Transform CreateRotation(XYZ axis, double angle) => CreateRotationAtPoint(axis, angle, XYZ.Zero);

        /// <summary>Right-handed rotation by angle (radians) about axis through origin.</summary>
        public static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ origin)
        {
            XYZ k = axis.Normalize();
            Func<XYZ, XYZ> r = v => v * Math.Cos(angle) + k.CrossProduct(v) * Math.Sin(angle) + k * (k.DotProduct(v) * (1 - Math.Cos(angle)));
            Transform t = new Transform(XYZ.Zero, r(XYZ.BasisX), r(XYZ.BasisY), r(XYZ.BasisZ));
            t.Origin = origin - t.OfVector(origin);
            return t;
        }

        public XYZ OfVector(XYZ v) => BasisX * v.X + BasisY * v.Y + BasisZ * v.Z;
        public XYZ OfPoint(XYZ p) => Origin + OfVector(p);

        /// <summary>this * right: right is applied first.</summary>
        public Transform Multiply(Transform right) => new Transform(OfPoint(right.Origin), OfVector(right.BasisX), OfVector(right.BasisY), OfVector(right.BasisZ));

        public Transform Inverse
        {
            get
            {
                XYZ r0 = BasisY.CrossProduct(BasisZ), r1 = BasisZ.CrossProduct(BasisX), r2 = BasisX.CrossProduct(BasisY);
                double det = BasisX.DotProduct(r0);
                Func<XYZ, XYZ> inv = v => new XYZ(r0.DotProduct(v), r1.DotProduct(v), r2.DotProduct(v)) / det;
                Transform t = new Transform(XYZ.Zero, inv(XYZ.BasisX), inv(XYZ.BasisY), inv(XYZ.BasisZ));
                t.Origin = inv(Origin).Negate();
                return t;
            }
        }

        internal bool IsIdentity => Origin.IsZeroLength() && BasisX.IsAlmostEqualTo(XYZ.BasisX) && BasisY.IsAlmostEqualTo(XYZ.BasisY) && BasisZ.IsAlmostEqualTo(XYZ.BasisZ);
        internal Transform Copy() => new Transform(Origin, BasisX, BasisY, BasisZ);
    }

    public class BoundingBoxXYZ
    {
        public XYZ Min { get; set; }
        public XYZ Max { get; set; }
        public Transform Transform { get; set; } = Transform.Identity;

        internal BoundingBoxXYZ Copy() => new BoundingBoxXYZ { Min = Min, Max = Max, Transform = Transform.Copy() };
    }

    public class Outline
    {
        internal readonly XYZ Min, Max;
        public Outline(XYZ minimumPoint, XYZ maximumPoint) { Min = minimumPoint; Max = maximumPoint; }
    }

    /// <summary>A straight segment between two end points; never changed once made.</summary>
    public class Curve
    {
        private readonly XYZ[] ends;
        internal Curve(XYZ end0, XYZ end1) { ends = new[] { end0, end1 }; }

        public XYZ GetEndPoint(int index) => ends[index];

        internal double Length => ends[0].DistanceTo(ends[1]);
        internal XYZ Middle => (ends[0] + ends[1]) / 2;
    }

    public abstract class Location { }

    public class LocationCurve : Location
    {
        public Curve Curve { get; internal set; }
    }

    public class LocationPoint : Location
    {
        public XYZ Point { get; internal set; }
    }

    public class GeometryObject { }

    public class Face : GeometryObject { }

    public class PlanarFace : Face
    {
        internal PlanarFace(XYZ normal) { FaceNormal = normal; }
        public XYZ FaceNormal { get; }
    }

    public enum DisplayUnitType
    {
        DUT_MILLIMETERS
    }

    public static class UnitUtils
    {
        /// <summary>
        /// The unit argument is ignored in both methods, which always convert between feet and
        /// millimetres; the host converts by the unit given.
        /// </summary>
        public static double ConvertFromInternalUnits(double value, DisplayUnitType displayUnit) => value * 304.8;
        public static double ConvertToInternalUnits(double value, DisplayUnitType displayUnit) => value / 304.8;
    }
}
