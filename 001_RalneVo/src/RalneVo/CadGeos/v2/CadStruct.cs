using System;

namespace RalneVo.CadGeos.v2
{
    /// <summary> Unità degli angoli: 0 gradi (default), 1 radianti </summary>
    internal enum CAD_ANGLE
    {
        DEGREE = 0,
        RADIANT = 1
    }

    /// <summary> Piano di lavoro: la geometria è nel piano XY </summary>
    internal enum CAD_PLANE
    {
        XY = 0
    }

    internal struct CAD_PNT2D
    {
        internal double x;
        internal double y;

        internal CAD_PNT2D(double x, double y)
        {
            this.x = x;
            this.y = y;
        }
        internal CAD_PNT2D(CAD_PNT2D pnt)
        {
            this.x = pnt.x;
            this.y = pnt.y;
        }
        internal void PntSet(double x, double y)
        {
            this.x = x;
            this.y = y;
        }
    }

    internal struct CAD_PNT3D
    {
        internal double x;
        internal double y;
        internal double z;

        internal CAD_PNT3D(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
        /// <summary> Sets x and y; z keeps its value. </summary>
        internal void PntSet(double x, double y)
        {
            this.x = x;
            this.y = y;
        }
    }

    /// <summary>
    /// Arc in the XY plane from sp to ep about cp. sr is the sense: 0 clockwise, 1 counter-clockwise.
    /// An arc whose end lies on its start is a full circle.
    /// </summary>
    internal struct CAD_ARC3D
    {
        internal CAD_PNT3D sp;
        internal CAD_PNT3D ep;
        internal CAD_PNT2D cp;
        internal short sr;

        internal CAD_ARC3D(CAD_PNT3D sp, CAD_PNT3D ep, CAD_PNT2D cp, short sr)
        {
            this.sp = sp;
            this.ep = ep;
            this.cp = cp;
            this.sr = sr;
        }

        /// <summary> Radius, measured from the centre to the start point. </summary>
        internal double rad
        {
            get { return CadGeo.GeoDistancePntToPnt(cp.x, cp.y, sp.x, sp.y); }
        }

        internal void ArcSet(double x1, double y1, double z1, double x2, double y2, double z2, double xc, double yc, short sr)
        {
            this.sp = new CAD_PNT3D(x1, y1, z1);
            this.ep = new CAD_PNT3D(x2, y2, z2);
            this.cp = new CAD_PNT2D(xc, yc);
            this.sr = sr;
        }

        /// <summary>
        /// True when the radius exceeds tol and the end lies on the circle of the start within tol.
        /// </summary>
        internal bool ArcIsValid(double tol)
        {
            double r = rad;
            return r > tol && Math.Abs(CadGeo.GeoDistancePntToPnt(cp.x, cp.y, ep.x, ep.y) - r) <= tol;
        }
    }

    /// <summary>
    /// Rectangle along the axes: LC is the lower left corner, UC the upper right one.
    /// A new or reset rectangle is empty: the first point added to it becomes both corners, and an
    /// empty rectangle added to another changes nothing. An empty rectangle reads as 0.
    /// </summary>
    internal struct CAD_RECT2D
    {
        private CAD_PNT2D _lc;
        private CAD_PNT2D _uc;
        private bool _set;

        internal CAD_RECT2D(CAD_PNT2D LC, CAD_PNT2D UC) : this()
        {
            RectSet(LC, UC);
        }
        internal CAD_RECT2D(double x1, double y1, double x2, double y2) : this()
        {
            RectSet(x1, y1, x2, y2);
        }

        internal CAD_PNT2D LC { get { return _lc; } }
        internal CAD_PNT2D UC { get { return _uc; } }
        internal CAD_PNT2D MC { get { return new CAD_PNT2D((_lc.x + _uc.x) / 2.0, (_lc.y + _uc.y) / 2.0); } }
        internal double LX { get { return _lc.x; } }
        internal double LY { get { return _lc.y; } }
        internal double UX { get { return _uc.x; } }
        internal double UY { get { return _uc.y; } }
        internal double DIMX { get { return _uc.x - _lc.x; } }
        internal double DIMY { get { return _uc.y - _lc.y; } }

        /// <summary> The two corners may be given in any order. </summary>
        internal void RectSet(double x1, double y1, double x2, double y2)
        {
            _lc.PntSet(Math.Min(x1, x2), Math.Min(y1, y2));
            _uc.PntSet(Math.Max(x1, x2), Math.Max(y1, y2));
            _set = true;
        }
        internal void RectSet(CAD_PNT2D p1, CAD_PNT2D p2)
        {
            RectSet(p1.x, p1.y, p2.x, p2.y);
        }
        /// <summary> The rectangle seen in the plane (XY: x and y of the 3D corners). </summary>
        internal void RectSet(CAD_PLANE plane, CAD_RECT3D rect)
        {
            RectSet(rect.LC.x, rect.LC.y, rect.UC.x, rect.UC.y);
        }

        internal void RectAdd(double x, double y)
        {
            if (!_set)
            {
                RectSet(x, y, x, y);
                return;
            }
            _lc.PntSet(Math.Min(_lc.x, x), Math.Min(_lc.y, y));
            _uc.PntSet(Math.Max(_uc.x, x), Math.Max(_uc.y, y));
        }
        internal void RectAdd(CAD_PNT2D pnt)
        {
            RectAdd(pnt.x, pnt.y);
        }
        internal void RectAdd(CAD_RECT2D rect)
        {
            if (!rect._set)
                return;
            RectAdd(rect._lc.x, rect._lc.y);
            RectAdd(rect._uc.x, rect._uc.y);
        }

        internal void RectReset()
        {
            this = new CAD_RECT2D();
        }
    }

    internal struct CAD_RECT3D
    {
        internal CAD_PNT3D LC;
        internal CAD_PNT3D UC;
    }
}
