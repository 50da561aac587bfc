// Stands in for IntRect of the Clipper polygon library (version 6 API) with the product's extra
// members. The product keeps Y growing toward top: bottom is the smallest Y and top the largest,
// so Height is top - bottom (Clipper2's Rect64 has top as the smallest Y).
namespace RalneVo.ClsShape.CadClipper
{
    internal struct IntRect
    {
        internal long left;
        internal long top;
        internal long right;
        internal long bottom;

        internal IntRect(long l, long t, long r, long b)
        {
            left = l;
            top = t;
            right = r;
            bottom = b;
        }

        internal IntRect(IntRect ir)
        {
            left = ir.left;
            top = ir.top;
            right = ir.right;
            bottom = ir.bottom;
        }

        internal long Width { get { return right - left; } }

        internal long Height { get { return top - bottom; } }

        internal double Area { get { return (double)Width * Height; } }

        internal long XC { get { return (left + right) / 2; } }

        internal long YC { get { return (bottom + top) / 2; } }

        internal void IntRectSet(IntRect ir)
        {
            this = ir;
        }

        internal void IntRectSet(long l, long t, long r, long b)
        {
            this = new IntRect(l, t, r, b);
        }

        // Grows the rectangle by dx on the left and on the right, and by dy below and above.
        internal void RectExpande(long dx, long dy)
        {
            left -= dx;
            right += dx;
            bottom -= dy;
            top += dy;
        }

        // True when width and height differ by no more than eps.
        internal bool IsSquare(long eps)
        {
            return System.Math.Abs(Width - Height) <= eps;
        }
    }
}
