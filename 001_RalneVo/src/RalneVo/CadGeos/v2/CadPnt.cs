using System;

namespace RalneVo.CadGeos.v2
{
    internal static class CadPnt
    {
        /// <summary>
        /// Turns the point pnt about centre by angle (in unit): sr 1 turns it
        /// counter-clockwise, 0 clockwise. oldAngle receives the direction of pnt seen from centre
        /// before the turn, in the same unit. pnt and res may be the same variable.
        /// </summary>
        internal static void PntRotate(CAD_ANGLE unit, CAD_PNT2D pnt, CAD_PNT2D centre, short sr, double angle, ref CAD_PNT2D res, ref double oldAngle)
        {
            double a = CadGeo.GeoAngle(unit, CAD_ANGLE.RADIANT, angle);
            if (sr == 0)
                a = -a;
            double dx = pnt.x - centre.x;
            double dy = pnt.y - centre.y;
            double cos = Math.Cos(a);
            double sin = Math.Sin(a);
            oldAngle = CadGeo.GeoAngle(CAD_ANGLE.RADIANT, unit, Math.Atan2(dy, dx));
            res.PntSet(centre.x + dx * cos - dy * sin, centre.y + dx * sin + dy * cos);
        }
    }
}
