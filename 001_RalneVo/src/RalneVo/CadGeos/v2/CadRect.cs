namespace RalneVo.CadGeos.v2
{
    internal static class CadRect
    {
        /// <summary>
        /// res becomes the box of rect turned counter-clockwise by angle (in unit) about centre,
        /// that is the box of its four turned corners.
        /// </summary>
        internal static void RectRotate(CAD_ANGLE unit, CAD_RECT2D rect, CAD_PNT2D centre, double angle, ref CAD_RECT2D res)
        {
            CAD_RECT2D box = new CAD_RECT2D();
            CAD_PNT2D pnt = new CAD_PNT2D();
            double old = 0.0;
            for (int i = 0; i < 4; i++)
            {
                pnt.PntSet(i == 0 || i == 3 ? rect.LX : rect.UX, i < 2 ? rect.LY : rect.UY);
                CadPnt.PntRotate(unit, pnt, centre, 1, angle, ref pnt, ref old);
                box.RectAdd(pnt);
            }
            res = box;
        }
    }
}
