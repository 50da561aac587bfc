/*
 * Axis-aligned rectangle with y growing upward: (x, y) is the bottom-left corner, so Bottom is y
 * and Top is y + height. AddRect grows the rectangle to the bounding box of itself and another,
 * and LimitRect shrinks it to their overlap. IsNull and INVALID_RECT test for degenerate or
 * all-MaxValue rectangles using a 0.01 tolerance.
 */
namespace RalneVo.ClsShape.GeometryUtil
{
    using System;

    /// <summary>
    /// Because Rect is a struct, passing it copies the value; AddRect and LimitRect change only the
    /// variable they are called on.
    /// </summary>
    internal struct Rect
    {
        internal double x;
        internal double y;
        internal double width;
        internal double height;
        internal double Left
        {
            get
            {
                return this.x;
            }
        }
        internal double Right
        {
            get
            {
                return (this.x + this.width);
            }
        }
        internal double Bottom
        {
            get
            {
                return this.y;
            }
        }
        internal double Top
        {
            get
            {
                return (this.y + this.height);
            }
        }
        internal Rect(double _x, double _y, double _width, double _height)
        {
            this.x = _x;
            this.y = _y;
            this.width = _width;
            this.height = _height;
        }

        internal void Initialize(double _x, double _y, double _width, double _height)
        {
            this.x = _x;
            this.y = _y;
            this.width = _width;
            this.height = _height;
        }

        /// <summary>
        /// Example: (0,0,2,2) merged with (1,-1,3,2) gives left 0, right 4, bottom -1 and top 2, so
        /// the result is (0,-1,4,3).
        /// </summary>
        internal void AddRect(Rect ir)
        {
            double left = this.x;
            double otherLeft = ir.x;
            double right = left + this.width;
            double otherRight = otherLeft + ir.width;
            double bottom = this.y;
            double otherBottom = ir.y;
            double top = bottom + this.height;
            double otherTop = otherBottom + ir.height;
            if (otherLeft < left)
            {
                left = otherLeft;
            }
            if (otherRight > right)
            {
                right = otherRight;
            }
            if (otherBottom < bottom)
            {
                bottom = otherBottom;
            }
            if (otherTop > top)
            {
                top = otherTop;
            }
            this.x = left;
            this.width = right - left;
            this.y = bottom;
            this.height = top - bottom;
        }

        /// <summary>
        /// Example: (0,0,4,4) limited by (1,1,2,5) gives left 1, right 3, bottom 1 and top 4, so
        /// the result is (1,1,2,3). Without overlap a size goes negative: (0,0,1,1) with (2,0,1,1)
        /// gives width -1.
        /// </summary>
        internal void LimitRect(Rect ir)
        {
            double left = this.x;
            double otherLeft = ir.x;
            double right = left + this.width;
            double otherRight = otherLeft + ir.width;
            double bottom = this.y;
            double otherBottom = ir.y;
            double top = bottom + this.height;
            double otherTop = otherBottom + ir.height;
            if (left < otherLeft)
            {
                left = otherLeft;
            }
            if (right > otherRight)
            {
                right = otherRight;
            }
            if (bottom < otherBottom)
            {
                bottom = otherBottom;
            }
            if (top > otherTop)
            {
                top = otherTop;
            }
            this.x = left;
            this.width = right - left;
            this.y = bottom;
            this.height = top - bottom;
        }

        /// <summary>
        /// True only when both sides are under 0.01, so a 0 by 5 strip is not null; negative sizes
        /// from LimitRect also count as under 0.01.
        /// </summary>
        internal bool IsNull
        {
            get
            {
                return ((this.width < 0.01) && (this.height < 0.01));
            }
        }
        /// <summary>
        /// True only when all four fields are within 0.01 of double.MaxValue; a rectangle with just
        /// some fields at that value is not reported.
        /// </summary>
        internal bool INVALID_RECT()
        {
            return (((Math.Abs(this.x - double.MaxValue) < 0.01) && (Math.Abs(this.y - double.MaxValue) < 0.01)) && ((Math.Abs(this.width - double.MaxValue) < 0.01) && (Math.Abs(this.height - double.MaxValue) < 0.01)));
        }
    }
}
