using System;

namespace RalneVo.CadGeos.v2
{
    internal static class CadArc
    {
        /// <summary>
        /// rect becomes the box of the arc: its two ends and each of its left, right, bottom and
        /// top points of the circle that the arc passes through.
        /// </summary>
        internal static void ArcToRect(CAD_ARC3D arc, ref CAD_RECT2D rect)
        {
            CAD_RECT2D box = new CAD_RECT2D(arc.sp.x, arc.sp.y, arc.ep.x, arc.ep.y);
            double r = arc.rad;
            if (r > CadGeo.EPS)
            {
                double sweep = CadGeo.ArcSweep(arc, CadGeo.EPS);
                double a0 = Math.Atan2(arc.sp.y - arc.cp.y, arc.sp.x - arc.cp.x);
                for (int k = 0; k < 4; k++)
                {
                    double a = k * Math.PI / 2.0;
                    // How far the point lies from the start, going the way the arc goes.
                    double along = CadGeo.GeoRiduceAngle(CAD_ANGLE.RADIANT, arc.sr == 0 ? a0 - a : a - a0, false);
                    if (along <= sweep)
                        box.RectAdd(arc.cp.x + r * Math.Cos(a), arc.cp.y + r * Math.Sin(a));
                }
            }
            rect = box;
        }

        /// <summary>
        /// res becomes arc turned counter-clockwise by angle (in unit) about centre; z and the
        /// sense are kept. arc and res may be the same variable.
        /// </summary>
        internal static void Arc3dRotate(CAD_ANGLE unit, CAD_ARC3D arc, CAD_PNT2D centre, double angle, ref CAD_ARC3D res)
        {
            CAD_PNT2D sp = new CAD_PNT2D(arc.sp.x, arc.sp.y);
            CAD_PNT2D ep = new CAD_PNT2D(arc.ep.x, arc.ep.y);
            CAD_PNT2D cp = arc.cp;
            double old = 0.0;
            CadPnt.PntRotate(unit, sp, centre, 1, angle, ref sp, ref old);
            CadPnt.PntRotate(unit, ep, centre, 1, angle, ref ep, ref old);
            CadPnt.PntRotate(unit, cp, centre, 1, angle, ref cp, ref old);
            res.ArcSet(sp.x, sp.y, arc.sp.z, ep.x, ep.y, arc.ep.z, cp.x, cp.y, arc.sr);
        }

        /// <summary>
        /// Adjusts the centre: it moves to the nearest point that is as far from the end as from
        /// the start (on the same side of the chord), so both ends lie on one circle. isCircle
        /// tells whether the end lies on the start (a full circle; the centre then stays). Returns
        /// false, leaving the arc as it was, when the radius would be zero.
        /// </summary>
        internal static bool ArcAdjust(ref CAD_ARC3D arc, ref bool isCircle)
        {
            double dx = arc.ep.x - arc.sp.x;
            double dy = arc.ep.y - arc.sp.y;
            double chord = Math.Sqrt(dx * dx + dy * dy);
            isCircle = chord <= CadGeo.EPS;
            if (isCircle)
                return arc.rad > CadGeo.EPS;
            // Unit normal to the chord; the centre keeps its distance from the chord along it.
            double nx = -dy / chord;
            double ny = dx / chord;
            double mx = (arc.sp.x + arc.ep.x) / 2.0;
            double my = (arc.sp.y + arc.ep.y) / 2.0;
            double d = (arc.cp.x - mx) * nx + (arc.cp.y - my) * ny;
            arc.cp.PntSet(mx + d * nx, my + d * ny);
            return true;
        }

        /// <summary>
        /// Arc through two points and a bulge: bulge is angular, tan of a quarter of the angle
        /// that the arc spans (1 is a half circle); its size is used, the sense comes from sr. The
        /// arc from sp to ep goes into arc. Returns 1, or 0 (arc untouched) when the two points
        /// coincide or the bulge is zero.
        /// </summary>
        internal static int ArcTwoPtiAscCentreWise(CAD_PNT3D sp, CAD_PNT3D ep, double bulge, short sr, ref CAD_ARC3D arc)
        {
            double half = CadGeo.GeoDistancePntToPnt(CAD_PLANE.XY, sp, ep) / 2.0;
            return ArcTwoPtiOrdCentreWise(sp, ep, Math.Abs(bulge) * half, sr, ref arc);
        }

        /// <summary>
        /// Arc through two points and a rise: height is the distance of the middle of the arc
        /// from its chord (above half the chord the arc is more than a half circle); the sense
        /// comes from sr. The arc from sp to ep goes into arc. Returns 1, or 0 (arc untouched)
        /// when the two points coincide or the height is not above zero.
        /// </summary>
        internal static int ArcTwoPtiOrdCentreWise(CAD_PNT3D sp, CAD_PNT3D ep, double height, short sr, ref CAD_ARC3D arc)
        {
            double dx = ep.x - sp.x;
            double dy = ep.y - sp.y;
            double chord = Math.Sqrt(dx * dx + dy * dy);
            if (chord <= CadGeo.EPS || height <= CadGeo.EPS)
                return 0;
            double half = chord / 2.0;
            // Signed distance of the centre from the middle of the chord, towards the left of
            // sp→ep for a counter-clockwise arc and towards the right for a clockwise one.
            double d = (half * half - height * height) / (2.0 * height);
            if (sr == 0)
                d = -d;
            double cx = (sp.x + ep.x) / 2.0 - d * dy / chord;
            double cy = (sp.y + ep.y) / 2.0 + d * dx / chord;
            arc.ArcSet(sp.x, sp.y, sp.z, ep.x, ep.y, ep.z, cx, cy, sr);
            return 1;
        }
    }
}
