using System;
using System.Collections.Generic;

namespace RalneVo.CadGeos.v2
{
    internal static class CadGeo
    {
        /// <summary> Below this two points are the same point (an arc ending on its start is a circle). </summary>
        internal const double EPS = 1e-7;

        internal static double GeoDistancePntToPnt(double x1, double y1, double x2, double y2)
        {
            double dx = x2 - x1;
            double dy = y2 - y1;
            return Math.Sqrt(dx * dx + dy * dy);
        }
        /// <summary> Distance of the two points seen in the plane (XY: z is left out). </summary>
        internal static double GeoDistancePntToPnt(CAD_PLANE plane, CAD_PNT3D p1, CAD_PNT3D p2)
        {
            return GeoDistancePntToPnt(p1.x, p1.y, p2.x, p2.y);
        }

        /// <summary> Converte l'angolo value dall'unità from all'unità to. </summary>
        internal static double GeoAngle(CAD_ANGLE from, CAD_ANGLE to, double value)
        {
            if (from == to)
                return value;
            return to == CAD_ANGLE.RADIANT ? value * Math.PI / 180.0 : value * 180.0 / Math.PI;
        }

        /// <summary>
        /// Brings the angle within one turn: with bSigned into (-180, 180] (or (-PI, PI]),
        /// otherwise into [0, 360) (or [0, 2PI)).
        /// </summary>
        internal static double GeoRiduceAngle(CAD_ANGLE unit, double angle, bool bSigned)
        {
            double full = unit == CAD_ANGLE.RADIANT ? 2.0 * Math.PI : 360.0;
            double a = angle % full;
            if (a < 0.0)
                a += full;
            if (bSigned && a > full / 2.0)
                a -= full;
            return a;
        }

        /// <summary>
        /// The sweep of the arc in radians, in (0, 2PI], going from sp to ep in the sense sr; an
        /// end within eps of the start makes a full circle.
        /// </summary>
        internal static double ArcSweep(CAD_ARC3D arc, double eps)
        {
            if (GeoDistancePntToPnt(CAD_PLANE.XY, arc.sp, arc.ep) <= eps)
                return 2.0 * Math.PI;
            double a0 = Math.Atan2(arc.sp.y - arc.cp.y, arc.sp.x - arc.cp.x);
            double a1 = Math.Atan2(arc.ep.y - arc.cp.y, arc.ep.x - arc.cp.x);
            double sweep = GeoRiduceAngle(CAD_ANGLE.RADIANT, arc.sr == 0 ? a0 - a1 : a1 - a0, false);
            return sweep > 0.0 ? sweep : 2.0 * Math.PI;
        }

        /// <summary>
        /// The angle the arc spans, always positive (a full circle gives 360 degrees). Returns 0
        /// when the arc has no radius, otherwise 1.
        /// </summary>
        internal static int GeoAngleArc(CAD_ANGLE unit, CAD_ARC3D arc, ref double angle)
        {
            if (arc.rad <= EPS)
                return 0;
            angle = GeoAngle(CAD_ANGLE.RADIANT, unit, ArcSweep(arc, EPS));
            return 1;
        }

        /// <summary>
        /// The longest chord of a circle of radius rad that stays within ecordal of its arc.
        /// </summary>
        internal static double GeoLengthCordal(double ecordal, double rad)
        {
            if (ecordal <= 0.0 || rad <= 0.0)
                return 0.0;
            if (ecordal >= rad)
                return 2.0 * rad;
            return 2.0 * Math.Sqrt(ecordal * (2.0 * rad - ecordal));
        }

        /// <summary>
        /// Turns the arc into chords. Mode 1: step is the largest distance allowed between the arc
        /// and its chords (no chord spans more than 90 degrees). The array gets one row per point
        /// with x in column 0 and y in column 1: row 0 holds the number of chords and the radius,
        /// row 1 the start point, rows 2 up to the upper bound the following points, the last being
        /// ep. Returns 1, or 0 (pnts untouched) for another mode, a step not above 0 or a radius
        /// not above eps. An end within eps of the start gives the full circle.
        /// </summary>
        internal static int GeoLinearizeArc(CAD_ARC3D arc, short mode, double step, double eps, ref double[,] pnts)
        {
            double r = arc.rad;
            if (mode != 1 || step <= 0.0 || r <= eps)
                return 0;
            double sweep = ArcSweep(arc, eps);
            double maxStep = step >= r ? Math.PI : 2.0 * Math.Acos(1.0 - step / r);
            maxStep = Math.Min(maxStep, Math.PI / 2.0);
            int n = Math.Max(1, (int)Math.Ceiling(sweep / maxStep - 1e-9));
            double a0 = Math.Atan2(arc.sp.y - arc.cp.y, arc.sp.x - arc.cp.x);
            double da = (arc.sr == 0 ? -sweep : sweep) / n;
            pnts = new double[n + 2, 2];
            pnts[0, 0] = n;
            pnts[0, 1] = r;
            pnts[1, 0] = arc.sp.x;
            pnts[1, 1] = arc.sp.y;
            for (int k = 1; k < n; k++)
            {
                pnts[k + 1, 0] = arc.cp.x + r * Math.Cos(a0 + k * da);
                pnts[k + 1, 1] = arc.cp.y + r * Math.Sin(a0 + k * da);
            }
            pnts[n + 1, 0] = arc.ep.x;
            pnts[n + 1, 1] = arc.ep.y;
            return 1;
        }

        /// <summary>
        /// Smallest box. geo has one row per entity: column 0 is 10 for a point, 11 for a
        /// clockwise and 12 for a counter-clockwise arc from the previous entity, columns 1-2 the
        /// end point and columns 3-4 the arc centre. Finds the turn (in degrees, counter-clockwise,
        /// within (-45, 45]) about origin, the lower corner of the outline's own box, that gives
        /// the smallest box, and sets rect to that box of the turned outline. A turn is kept only
        /// when it makes the box smaller. Returns 1, or 0 when geo has fewer than two entities.
        /// </summary>
        internal static int GeometryToRect(double[,] geo, ref CAD_RECT3D rect, ref double angle, ref CAD_PNT2D origin)
        {
            if (geo == null || geo.GetLength(0) < 2 || geo.GetLength(1) < 5)
                return 0;
            CAD_PNT2D centre = BoxOfGeometry(geo, new CAD_PNT2D(0.0, 0.0), 0.0).LC;

            // Candidate turns come from the edges of the convex hull of the outline, whose arcs
            // are followed by chords within a thousandth of their radius.
            List<CAD_PNT2D> pts = new List<CAD_PNT2D>();
            for (int i = 0; i < geo.GetLength(0); i++)
            {
                if (i > 0 && (geo[i, 0] == 11.0 || geo[i, 0] == 12.0))
                {
                    CAD_ARC3D arc = ArcOfGeometry(geo, i);
                    double[,] arr = null;
                    if (GeoLinearizeArc(arc, 1, 0.001 * arc.rad, EPS, ref arr) == 1)
                        for (int k = 2; k < arr.GetLength(0); k++)
                            pts.Add(new CAD_PNT2D(arr[k, 0], arr[k, 1]));
                }
                pts.Add(new CAD_PNT2D(geo[i, 1], geo[i, 2]));
            }
            List<CAD_PNT2D> hull = ConvexHull(pts);

            double best = 0.0;
            CAD_RECT2D bestRect = BoxOfGeometry(geo, centre, 0.0);
            double bestArea = bestRect.DIMX * bestRect.DIMY;
            for (int i = 0; i < hull.Count; i++)
            {
                CAD_PNT2D p = hull[i];
                CAD_PNT2D q = hull[(i + 1) % hull.Count];
                // The edge is turned onto the x axis, or onto the y axis when that is a smaller turn.
                double turn = -GeoAngle(CAD_ANGLE.RADIANT, CAD_ANGLE.DEGREE, Math.Atan2(q.y - p.y, q.x - p.x));
                turn = GeoRiduceAngle(CAD_ANGLE.DEGREE, turn, false) % 90.0;
                if (turn > 45.0)
                    turn -= 90.0;
                CAD_RECT2D r = BoxOfGeometry(geo, centre, turn);
                double area = r.DIMX * r.DIMY;
                if (area < bestArea * (1.0 - 1e-9) || (area <= bestArea * (1.0 + 1e-9) && best != 0.0 && Math.Abs(turn) < Math.Abs(best)))
                {
                    best = turn;
                    bestRect = r;
                    bestArea = area;
                }
            }
            angle = best;
            origin = centre;
            rect.LC = new CAD_PNT3D(bestRect.LX, bestRect.LY, 0.0);
            rect.UC = new CAD_PNT3D(bestRect.UX, bestRect.UY, 0.0);
            return 1;
        }

        private static CAD_ARC3D ArcOfGeometry(double[,] geo, int i)
        {
            CAD_ARC3D arc = new CAD_ARC3D();
            arc.ArcSet(geo[i - 1, 1], geo[i - 1, 2], 0.0, geo[i, 1], geo[i, 2], 0.0, geo[i, 3], geo[i, 4], (short)(geo[i, 0] == 12.0 ? 1 : 0));
            return arc;
        }

        /// <summary> Box of the outline of GeometryToRect turned by turn degrees about centre. </summary>
        private static CAD_RECT2D BoxOfGeometry(double[,] geo, CAD_PNT2D centre, double turn)
        {
            CAD_RECT2D box = new CAD_RECT2D();
            CAD_RECT2D arcBox = new CAD_RECT2D();
            CAD_PNT2D pnt = new CAD_PNT2D();
            double old = 0.0;
            for (int i = 0; i < geo.GetLength(0); i++)
            {
                CadPnt.PntRotate(CAD_ANGLE.DEGREE, new CAD_PNT2D(geo[i, 1], geo[i, 2]), centre, 1, turn, ref pnt, ref old);
                box.RectAdd(pnt);
                if (i > 0 && (geo[i, 0] == 11.0 || geo[i, 0] == 12.0))
                {
                    CAD_ARC3D arc = ArcOfGeometry(geo, i);
                    CadArc.Arc3dRotate(CAD_ANGLE.DEGREE, arc, centre, turn, ref arc);
                    CadArc.ArcToRect(arc, ref arcBox);
                    box.RectAdd(arcBox);
                }
            }
            return box;
        }

        /// <summary> Convex hull, counter-clockwise (monotone chain). </summary>
        private static List<CAD_PNT2D> ConvexHull(List<CAD_PNT2D> pts)
        {
            pts.Sort((a, b) => a.x != b.x ? a.x.CompareTo(b.x) : a.y.CompareTo(b.y));
            CAD_PNT2D[] hull = new CAD_PNT2D[2 * pts.Count];
            int k = 0;
            // Lower chain left to right, then upper chain right to left.
            for (int j = 0; j < pts.Count; j++)
            {
                while (k >= 2 && Cross(hull[k - 2], hull[k - 1], pts[j]) <= 0.0)
                    k--;
                hull[k++] = pts[j];
            }
            for (int j = pts.Count - 2, t = k + 1; j >= 0; j--)
            {
                while (k >= t && Cross(hull[k - 2], hull[k - 1], pts[j]) <= 0.0)
                    k--;
                hull[k++] = pts[j];
            }
            List<CAD_PNT2D> res = new List<CAD_PNT2D>();
            for (int j = 0; j < k - 1; j++)
                res.Add(hull[j]);
            return res;
        }

        private static double Cross(CAD_PNT2D o, CAD_PNT2D a, CAD_PNT2D b)
        {
            return (a.x - o.x) * (b.y - o.y) - (a.y - o.y) * (b.x - o.x);
        }
    }
}
