using System;

namespace NordeLia
{
    /// <summary>
    /// One entry of a profile: the point that the previous entry's point is joined to, by a
    /// straight line (EntityPOINT) or by an arc (EntityARC).
    /// </summary>
    internal abstract class Entity
    {
        internal double X { get; private set; }
        internal double Y { get; private set; }

        protected Entity(double x, double y)
        {
            this.X = x;
            this.Y = y;
        }

        internal virtual void Move(double dx, double dy)
        {
            this.X += dx;
            this.Y += dy;
        }

        /// <summary>
        /// Mirrors about the point xc,yc: mode 0 flips x, 1 flips y, 2 flips both.
        /// </summary>
        internal virtual void Mirror(short mode, double xc, double yc)
        {
            if (mode == 0 || mode == 2)
                this.X = 2.0 * xc - this.X;
            if (mode == 1 || mode == 2)
                this.Y = 2.0 * yc - this.Y;
        }

        /// <summary>
        /// Turns about the point px,py by the angle a in degrees, counter-clockwise (the unit of
        /// NestBox.A).
        /// </summary>
        internal virtual void Rotate(double px, double py, double a)
        {
            double rad = a * Math.PI / 180.0;
            double dx = this.X - px;
            double dy = this.Y - py;
            this.X = px + dx * Math.Cos(rad) - dy * Math.Sin(rad);
            this.Y = py + dx * Math.Sin(rad) + dy * Math.Cos(rad);
        }
    }

    internal class EntityPOINT : Entity
    {
        internal EntityPOINT(double x, double y) : base(x, y)
        {
        }
    }

    /// <summary>
    /// Arc from the previous entry's point to X,Y around the centre Xc,Yc; CCW tells the sense.
    /// Its Move, Mirror and Rotate also carry the centre, and a mirror about one axis turns the
    /// sense over.
    /// </summary>
    internal class EntityARC : Entity
    {
        private readonly EntityPOINT _centre;

        internal bool CCW { get; private set; }
        internal double Xc { get { return _centre.X; } }
        internal double Yc { get { return _centre.Y; } }

        internal EntityARC(double x, double y, double xc, double yc, bool ccw) : base(x, y)
        {
            _centre = new EntityPOINT(xc, yc);
            this.CCW = ccw;
        }

        internal override void Move(double dx, double dy)
        {
            base.Move(dx, dy);
            _centre.Move(dx, dy);
        }

        internal override void Mirror(short mode, double xc, double yc)
        {
            base.Mirror(mode, xc, yc);
            _centre.Mirror(mode, xc, yc);
            if (mode == 0 || mode == 1)
                this.CCW = !this.CCW;
        }

        internal override void Rotate(double px, double py, double a)
        {
            base.Rotate(px, py, a);
            _centre.Rotate(px, py, a);
        }
    }
}
