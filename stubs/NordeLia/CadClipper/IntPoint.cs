// Stands in for the points of the Clipper polygon library (version 6 API) that the true-shape
// engine was written against: IntPoint (integer coordinates, with the product's Set) and
// DoublePoint. The clipping itself is handed to the NuGet package Clipper2 (see Clipper.cs).
namespace RalneVo.ClsShape.CadClipper
{
    internal struct IntPoint
    {
        internal long X;
        internal long Y;

        internal IntPoint(long X, long Y)
        {
            this.X = X;
            this.Y = Y;
        }

        // As in Clipper 6, the coordinates are truncated, not rounded.
        internal IntPoint(double x, double y)
        {
            X = (long)x;
            Y = (long)y;
        }

        internal IntPoint(IntPoint pt)
        {
            X = pt.X;
            Y = pt.Y;
        }

        internal void Set(long x, long y)
        {
            X = x;
            Y = y;
        }
    }

    internal struct DoublePoint
    {
        internal double X;
        internal double Y;

        internal DoublePoint(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}
