/*
 * Draws the nesting view onto a Graphics: the sheet, each placed part or its number label, a
 * background grid and the two rulers. It also feeds engine progress to the splash screen and
 * starts a right-button drag. Geometry is read from CommonSet.mNestingEOM one contour at a time.
 * The first entity of a contour gives the start point, and each later entity gives an end point
 * and a type, either line (1) or arc (2 and 3). Arcs are split into short lines by
 * CadGeo.GeoLinearizeArc, and every drawn coordinate passes through ToPlaneXY. RenderSheet sets
 * CommonSet.aspectXY, which the grid, ruler and cursor readout then read with scale, deltaX and
 * deltaY.
 */
namespace CyraDor
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Windows.Forms;
    using NordeLia;
    using RalneVo.CadGeos;
    using RalneVo.CadGeos.v2;

    /// <summary>
    /// Summary description for Nesting Exercise.
    /// </summary>
    public partial class frmMain : System.Windows.Forms.Form
    {
        #region WinForm.CAD.AUTO
        // Nesting render function
        private void RenderSheet(Graphics gfx, int sheetID)
        {
            // nesSheet and nesSize are filled by ReadSheet; only nesSize (low corner LX/LY and
            // extents HX/HY) is used below.
            NestSheet nesSheet = new NestSheet();
            NestSize nesSize = new NestSize();
            bool sheetGeoAvailable = false;
            // Nothing is drawn and no aspect values change when the engine reports any error for
            // this sheet ID.
            if (CommonSet.mNestingEOM.ReadSheet(sheetID, ref nesSheet, ref nesSize) == NestErrors.ErrorNone)
            {
                // The absolute value of the low corner is added to the extent, so a sheet whose
                // origin lies below zero still gets its full span counted.
                PointF sheeStart = new PointF((float)Math.Abs(nesSize.LX), (float)Math.Abs(nesSize.LY));
                double sheetWidth = sheeStart.X + (float)nesSize.HX;
                double sheetHeight = sheeStart.Y + (float)nesSize.HY;
                // The drawable area is the picture minus the ruler band (sizeRule) and the margin
                // (picOffset), matching the offsets DrawGrid and DrawRule add back.
                double displayWidth = picNesting.Width - (CommonSet.picOffset + CommonSet.sizeRule);
                double displayHeigth = picNesting.Height - (CommonSet.picOffset + CommonSet.sizeRule);
                // aspectX and aspectY are drawing units per pixel; aspectXY keeps the larger so
                // the sheet fits both ways. Example: sheet 3000 x 1500 on a 1000 x 600 area gives
                // 3.0 and 2.5, so aspectXY is 3.0.
                CommonSet.aspectX = sheetWidth / displayWidth;
                CommonSet.aspectY = sheetHeight / displayHeigth;
                CommonSet.aspectXY = (CommonSet.aspectX >= CommonSet.aspectY) ? CommonSet.aspectX : CommonSet.aspectY;

                PointF pOne = PointF.Empty;
                PointF pTwo = PointF.Empty;
                int contourID = 0;
                int entityID = 0;
                NestGeometry nestGeo = new NestGeometry();
                GraphicsPath sheetPath = new GraphicsPath();
                // Entity 0 of each contour is read here (entityID++ leaves it at 1 for the inner
                // loop). The outer loop stops at the first contour whose entity 0 cannot be read.
                // Geometry kind 1 is passed for every read.
                while (CommonSet.mNestingEOM.ReadGeometry(1, sheetID, contourID, entityID++, ref nestGeo) == NestErrors.ErrorNone)
                {
                    // Set once any contour exists, so the plain rectangle fallback below is
                    // skipped.
                    sheetGeoAvailable = true;
                    GraphicsPath path = new GraphicsPath();
                    // The first entity holds only the contour's start point; its type is not
                    // drawn.
                    pOne = new PointF((float)nestGeo.X, (float)nestGeo.Y);
                    NestGeometry nestGeoInR = new NestGeometry();
                    // Reads entities 1, 2, 3 … until a read fails; each supplies the end point of
                    // a segment starting at pOne.
                    while (CommonSet.mNestingEOM.ReadGeometry(1, sheetID, contourID, entityID++, ref nestGeoInR) == NestErrors.ErrorNone)
                    {
                        pTwo = new PointF((float)nestGeoInR.X, (float)nestGeoInR.Y);
                        // Types other than 1, 2 and 3 add nothing, but pOne still moves to their
                        // end point at the bottom of the loop.
                        switch (nestGeoInR.Type)
                        {
                            case 1: // linea
                                // ToPlaneXY overwrites pOne with screen coordinates, which is why
                                // pOne is reset to raw model coordinates after the switch.
                                pOne = ToPlaneXY(pOne.X, pOne.Y, false);
                                pTwo = ToPlaneXY(pTwo.X, pTwo.Y, false);
                                path.AddLine(pOne, pTwo);
                                break;
                            // Type 3 is passed to the arc constructor as direction flag 1 and type
                            // 2 as 0.
                            case 2: // arco CW
                            case 3: // arco CCW
                                PointF pCenter = new PointF((float)nestGeoInR.Xc, (float)nestGeoInR.Yc);
                                double[,] pArray = null;
                                // On success pArray holds the arc as a row-per-point table of X
                                // and Y. The line loop below starts at row 2 and connects each row
                                // to the previous point, beginning from pOne.
                                if (CadGeo.GeoLinearizeArc(new CAD_ARC3D(new CAD_PNT3D(pOne.X, pOne.Y, 0), new CAD_PNT3D(pTwo.X, pTwo.Y, 0),
                                        new CAD_PNT2D(pCenter.X, pCenter.Y), (short)(nestGeoInR.Type == 3 ? 1 : 0)),
                                        1, 0.005, 0.001, ref pArray) == 1)
                                {
                                    // Rows 2 through GetUpperBound(0) are used; each pass adds one
                                    // chord from the previous point to row ptID.
                                    for (int ptID = 2; ptID <= pArray.GetUpperBound(0); ptID++)
                                    {
                                        pTwo = new PointF((float)pArray[ptID, 0], (float)pArray[ptID, 1]);
                                        // pOne is converted here, then replaced with the raw row
                                        // point on the last line of the body, so the next chord
                                        // starts from model coordinates again.
                                        pOne = ToPlaneXY(pOne.X, pOne.Y, false);
                                        pTwo = ToPlaneXY((float)pArray[ptID, 0], (float)pArray[ptID, 1], false);
                                        path.AddLine(pOne, pTwo);
                                        pOne = new PointF((float)pArray[ptID, 0], (float)pArray[ptID, 1]);
                                    }
                                }
                                else
                                {
                                    // If linearization does not return 1, the arc is drawn as a
                                    // straight chord between its end points rather than being
                                    // dropped.
                                    pOne = ToPlaneXY(pOne.X, pOne.Y, false);
                                    pTwo = ToPlaneXY(pTwo.X, pTwo.Y, false);
                                    path.AddLine(pOne, pTwo);
                                }
                                break;
                        }
                        // Resets pOne to the raw end of this entity, undoing the ToPlaneXY
                        // conversion so the next segment starts in model coordinates.
                        pOne = new PointF((float)nestGeoInR.X, (float)nestGeoInR.Y);
                    }
                    // Each contour is appended as its own figure (connect is false), so holes and
                    // outer edges stay separate for filling.
                    sheetPath.AddPath(path, false);
                    path.Dispose();
                    // When the inner read fails, entityID has already moved past the failing
                    // index; it is reset here so the next contour starts at entity 0.
                    contourID++;
                    entityID = 0;
                }
                // With no stored outline, the sheet is drawn as the box LX..LX+HX by LY..LY+HY.
                if (!sheetGeoAvailable)
                {
                    // Only three edges are added; CloseAllFigures below supplies the fourth, left
                    // edge back to the start.
                    pOne = ToPlaneXY((float)(nesSize.LX), (float)(nesSize.LY), false);
                    pTwo = ToPlaneXY((float)(nesSize.LX + nesSize.HX), (float)(nesSize.LY), false);
                    sheetPath.AddLine(pOne, pTwo);
                    pOne = ToPlaneXY((float)(nesSize.LX + nesSize.HX), (float)(nesSize.LY), false);
                    pTwo = ToPlaneXY((float)(nesSize.LX + nesSize.HX), (float)(nesSize.LY + nesSize.HY), false);
                    sheetPath.AddLine(pOne, pTwo);
                    pOne = ToPlaneXY((float)(nesSize.LX + nesSize.HX), (float)(nesSize.LY + nesSize.HY), false);
                    pTwo = ToPlaneXY((float)(nesSize.LX), (float)(nesSize.LY + nesSize.HY), false);
                    sheetPath.AddLine(pOne, pTwo);
                }
                // Closes every contour figure so FillPath and DrawPath treat them as closed
                // outlines.
                sheetPath.CloseAllFigures();
                Brush sheetBrush = new SolidBrush(Color.FromArgb(130, 131, 131));
                // Filled first and outlined second, so the black edge stays visible on top of the
                // gray fill.
                gfx.FillPath(sheetBrush, sheetPath);
                gfx.DrawPath(Pens.Black, sheetPath);
                sheetBrush.Dispose();
                sheetPath.Dispose();
            }
        }

        /// <summary>
        /// Draws one part (indexP is zero-based) either filled or as its number label. x, y and a
        /// are the placement origin and angle, and are only read when shownumber is not -1.
        /// </summary>
        private void RenderPart(Graphics gfx, int indexP, int shownumber = -1, double x = double.NaN, double y = double.NaN, double a = double.NaN)
        {
            int contourID = 0;
            int entityID = 0;
            NestGeometry nestGeo = new NestGeometry();
            // Bounds start at the extreme float values so the first point read replaces them. They
            // collect raw model coordinates, before ToPlaneXY.
            PointF minPoint = new PointF(float.MaxValue, float.MaxValue);
            PointF maxPoint = new PointF(float.MinValue, float.MinValue);
            PointF pOne = PointF.Empty;
            PointF pTwo = PointF.Empty;
            NestPart nestPart = new NestPart();
            NestSize size = new NestSize();

            // The engine's part index is one-based, hence indexP + 1; size supplies the part
            // extents used for label placement.
            if (CommonSet.mNestingEOM.ReadPart(indexP + 1, ref nestPart, ref size) == NestErrors.ErrorNone)
            {
                GraphicsPath path = new GraphicsPath();
                // The assignment entityID = 0 inside the call resets the entity counter before
                // each contour. The loop ends at the first contour whose entity 0 is missing.
                while (CommonSet.mNestingEOM.ReadGeoInResult(contourID, entityID = 0, ref nestGeo))
                {
                    GraphicsPath pathInR = new GraphicsPath();
                    pOne = new PointF((float)nestGeo.X, (float)nestGeo.Y);
                    NestGeometry nestGeoInR = new NestGeometry();
                    // Pre-increment makes the first read entity 1 and walks on until
                    // ReadGeoInResult returns false.
                    while (CommonSet.mNestingEOM.ReadGeoInResult(contourID, ++entityID, ref nestGeoInR))
                    {
                        pTwo = new PointF((float)nestGeoInR.X, (float)nestGeoInR.Y);
                        // Both ends of a line update the bounds in model units before being
                        // converted for drawing.
                        if (nestGeoInR.Type == 1)
                        {
                            minPoint.X = Math.Min(minPoint.X, pOne.X);
                            minPoint.Y = Math.Min(minPoint.Y, pOne.Y);
                            maxPoint.X = Math.Max(maxPoint.X, pOne.X);
                            maxPoint.Y = Math.Max(maxPoint.Y, pOne.Y);
                            minPoint.X = Math.Min(minPoint.X, pTwo.X);
                            minPoint.Y = Math.Min(minPoint.Y, pTwo.Y);
                            maxPoint.X = Math.Max(maxPoint.X, pTwo.X);
                            maxPoint.Y = Math.Max(maxPoint.Y, pTwo.Y);
                            pOne = ToPlaneXY(pOne.X, pOne.Y, false);
                            pTwo = ToPlaneXY(pTwo.X, pTwo.Y, false);
                            pathInR.AddLine(pOne, pTwo);
                        }
                        else if (nestGeoInR.Type == 2 || nestGeoInR.Type == 3)
                        {
                            // Same arc handling as RenderSheet: linearize, and fall back to a
                            // single chord if that fails.
                            PointF pCenter = new PointF((float)nestGeoInR.Xc, (float)nestGeoInR.Yc);
                            double[,] pArray = null;
                            if (CadGeo.GeoLinearizeArc(new CAD_ARC3D(new CAD_PNT3D(pOne.X, pOne.Y, 0), new CAD_PNT3D(pTwo.X, pTwo.Y, 0),
                                    new CAD_PNT2D(pCenter.X, pCenter.Y), (short)(nestGeoInR.Type == 3 ? 1 : 0)),
                                    1, 0.005, 0.001, ref pArray) == 1)
                            {
                                // Only the row end points feed the bounds, because each chord
                                // starts where the previous one ended.
                                for (int ptID = 2; ptID <= pArray.GetUpperBound(0); ptID++)
                                {
                                    pTwo = new PointF((float)pArray[ptID, 0], (float)pArray[ptID, 1]);
                                    pOne = ToPlaneXY(pOne.X, pOne.Y, false);
                                    minPoint.X = Math.Min(minPoint.X, pTwo.X);
                                    minPoint.Y = Math.Min(minPoint.Y, pTwo.Y);
                                    maxPoint.X = Math.Max(maxPoint.X, pTwo.X);
                                    maxPoint.Y = Math.Max(maxPoint.Y, pTwo.Y);
                                    pTwo = ToPlaneXY((float)pArray[ptID, 0], (float)pArray[ptID, 1], false);
                                    pathInR.AddLine(pOne, pTwo);
                                    pOne = new PointF((float)pArray[ptID, 0], (float)pArray[ptID, 1]);
                                }
                            }
                            else
                            {
                                // Chord fallback records both end points, as for lines.
                                minPoint.X = Math.Min(minPoint.X, pOne.X);
                                minPoint.Y = Math.Min(minPoint.Y, pOne.Y);
                                maxPoint.X = Math.Max(maxPoint.X, pOne.X);
                                maxPoint.Y = Math.Max(maxPoint.Y, pOne.Y);
                                minPoint.X = Math.Min(minPoint.X, pTwo.X);
                                minPoint.Y = Math.Min(minPoint.Y, pTwo.Y);
                                maxPoint.X = Math.Max(maxPoint.X, pTwo.X);
                                maxPoint.Y = Math.Max(maxPoint.Y, pTwo.Y);
                                pOne = ToPlaneXY(pOne.X, pOne.Y, false);
                                pTwo = ToPlaneXY(pTwo.X, pTwo.Y, false);
                                pathInR.AddLine(pOne, pTwo);
                            }
                        }
                        // Restores raw model coordinates for the next entity's start point, since
                        // ToPlaneXY replaced pOne.
                        pOne = new PointF((float)nestGeoInR.X, (float)nestGeoInR.Y);
                    }
                    // Contours are kept as separate figures so inner contours form holes under the
                    // default alternate fill.
                    path.AddPath(pathInR, false);
                    pathInR.Dispose();
                    // No entityID reset is needed here because the outer loop condition resets it.
                    contourID++;

                }
                // Closes every figure so that IsVisible tests and filling treat the outline as
                // closed.
                path.CloseAllFigures();
                RectangleF contourBoundsF = new RectangleF((float)size.LX, (float)size.LY, (float)size.HX, (float)size.HY);
                RectangleF orgRect = new RectangleF(minPoint.X, minPoint.Y, maxPoint.X - minPoint.X, maxPoint.Y - minPoint.Y);

                // A label pass draws only the number and never fills the part; DrawPart decides
                // which pass is used.
                if (shownumber != -1)
                {
                    StringFormat sf = new StringFormat();
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;
                    int length = shownumber.ToString().Length;
                    // Converts the form font to pixels at 120 percent. Example: 8.25 pt at 96 dpi
                    // gives 8.25 * 1.2 * 96 / 72 = 13.2 px.
                    float efFontSize = this.Font.SizeInPoints * 120 * 1 / 100 * gfx.DpiX / 72;
                    ToPlaneXY(efFontSize, efFontSize, true);
                    //getCenterPoint
                    float x_m = (float)(size.HX / 2);
                    float y_m = (float)(size.HY / 2);
                    // The label anchor is the middle of the part box measured from its low corner,
                    // using absolute LX/LY as RenderSheet does for the sheet.
                    x_m = (float)((Math.Abs(size.LX) + size.HX) / 2);
                    y_m = (float)((Math.Abs(size.LY) + size.HY) / 2);
                    // The anchor is placed relative to the part origin (x, y), then rotated around
                    // that origin by the placement angle a, so it follows the nested position.
                    PointF origin = new PointF((float)x, (float)y);
                    PointF source = new PointF((float)x + x_m, (float)y + y_m);
                    double ad = 0.0;
                    CAD_PNT2D en = new CAD_PNT2D();
                    // en receives the rotated point and ad a second output that is not used here.
                    CadPnt.PntRotate(0, new CAD_PNT2D(source.X, source.Y), new CAD_PNT2D(origin.X, origin.Y), 1, a, ref en, ref ad);
                    PointF rotateP = ToPlaneXY((float)en.x, (float)en.y, false);
                    // If the centre lies outside the filled area (for example in a hole or a
                    // notch), the candidates below are tried in order and the first one inside
                    // wins.
                    if (!path.IsVisible(rotateP))
                    {
                        // Each candidate offsets the anchor by a quarter of the extent: case 0 is
                        // (3/4 HX, 1/2 HY), then cases 1 to 7 step around the centre through (3/4,
                        // 3/4), (1/2, 3/4), (1/4, 3/4), (1/4, 1/2), (1/4, 1/4), (1/2, 1/4) and
                        // (3/4, 1/4).
                        for (int i = 0; i < 8; i++)
                        {
                            PointF irotateP = PointF.Empty;
                            switch (i)
                            {
                                // Every case rotates its candidate around the placement origin by
                                // a, exactly as for the centre point.
                                case 0: // C
                                    x_m = (float)(size.HX / 2 + size.HX / 4);
                                    y_m = (float)(size.HY / 2);
                                    origin = new PointF((float)x, (float)y);
                                    source = new PointF((float)x + x_m, (float)y + y_m);
                                    ad = 0.0;
                                    en = new CAD_PNT2D();
                                    CadPnt.PntRotate(0, new CAD_PNT2D(source.X, source.Y), new CAD_PNT2D(origin.X, origin.Y), 1, a, ref en, ref ad);
                                    irotateP = ToPlaneXY((float)en.x, (float)en.y, false);
                                    break;
                                case 1: // Q1
                                    x_m = (float)(size.HX / 2 + size.HX / 4);
                                    y_m = (float)(size.HY / 2 + size.HY / 4);
                                    origin = new PointF((float)x, (float)y);
                                    source = new PointF((float)x + x_m, (float)y + y_m);
                                    ad = 0.0;
                                    en = new CAD_PNT2D();
                                    CadPnt.PntRotate(0, new CAD_PNT2D(source.X, source.Y), new CAD_PNT2D(origin.X, origin.Y), 1, a, ref en, ref ad);
                                    irotateP = ToPlaneXY((float)en.x, (float)en.y, false);
                                    break;
                                case 2: // Q2
                                    x_m = (float)(size.HX / 2);
                                    y_m = (float)(size.HY / 2 + size.HY / 4);
                                    origin = new PointF((float)x, (float)y);
                                    source = new PointF((float)x + x_m, (float)y + y_m);
                                    ad = 0.0;
                                    en = new CAD_PNT2D();
                                    CadPnt.PntRotate(0, new CAD_PNT2D(source.X, source.Y), new CAD_PNT2D(origin.X, origin.Y), 1, a, ref en, ref ad);
                                    irotateP = ToPlaneXY((float)en.x, (float)en.y, false);
                                    break;
                                case 3: // Q3
                                    x_m = (float)(size.HX / 2 - size.HX / 4);
                                    y_m = (float)(size.HY / 2 + size.HY / 4);
                                    origin = new PointF((float)x, (float)y);
                                    source = new PointF((float)x + x_m, (float)y + y_m);
                                    ad = 0.0;
                                    en = new CAD_PNT2D();
                                    CadPnt.PntRotate(0, new CAD_PNT2D(source.X, source.Y), new CAD_PNT2D(origin.X, origin.Y), 1, a, ref en, ref ad);
                                    irotateP = ToPlaneXY((float)en.x, (float)en.y, false);
                                    break;
                                case 4: // Q4
                                    x_m = (float)(size.HX / 2 - size.HX / 4);
                                    y_m = (float)(size.HY / 2);
                                    origin = new PointF((float)x, (float)y);
                                    source = new PointF((float)x + x_m, (float)y + y_m);
                                    ad = 0.0;
                                    en = new CAD_PNT2D();
                                    CadPnt.PntRotate(0, new CAD_PNT2D(source.X, source.Y), new CAD_PNT2D(origin.X, origin.Y), 1, a, ref en, ref ad);
                                    irotateP = ToPlaneXY((float)en.x, (float)en.y, false);
                                    break;
                                case 5: // Q5
                                    x_m = (float)(size.HX / 2 - size.HX / 4);
                                    y_m = (float)(size.HY / 2 - size.HY / 4);
                                    origin = new PointF((float)x, (float)y);
                                    source = new PointF((float)x + x_m, (float)y + y_m);
                                    ad = 0.0;
                                    en = new CAD_PNT2D();
                                    CadPnt.PntRotate(0, new CAD_PNT2D(source.X, source.Y), new CAD_PNT2D(origin.X, origin.Y), 1, a, ref en, ref ad);
                                    irotateP = ToPlaneXY((float)en.x, (float)en.y, false);
                                    break;
                                case 6: // Q6
                                    x_m = (float)(size.HX / 2);
                                    y_m = (float)(size.HY / 2 - size.HY / 4);
                                    origin = new PointF((float)x, (float)y);
                                    source = new PointF((float)x + x_m, (float)y + y_m);
                                    ad = 0.0;
                                    en = new CAD_PNT2D();
                                    CadPnt.PntRotate(0, new CAD_PNT2D(source.X, source.Y), new CAD_PNT2D(origin.X, origin.Y), 1, a, ref en, ref ad);
                                    irotateP = ToPlaneXY((float)en.x, (float)en.y, false);
                                    break;
                                case 7: // Q7
                                    x_m = (float)(size.HX / 2 + size.HX / 4);
                                    y_m = (float)(size.HY / 2 - size.HY / 4);
                                    origin = new PointF((float)x, (float)y);
                                    source = new PointF((float)x + x_m, (float)y + y_m);
                                    ad = 0.0;
                                    en = new CAD_PNT2D();
                                    CadPnt.PntRotate(0, new CAD_PNT2D(source.X, source.Y), new CAD_PNT2D(origin.X, origin.Y), 1, a, ref en, ref ad);
                                    irotateP = ToPlaneXY((float)en.x, (float)en.y, false);
                                    break;
                            }
                            // If no candidate falls inside, rotateP keeps the rotated centre and
                            // the number is drawn there anyway.
                            if (path.IsVisible(irotateP))
                            {
                                rotateP = irotateP;
                                break;
                            }
                        }
                    }
                    Brush sb = new SolidBrush(Color.Black);
                    // The font grows with zoom only up to a factor of 2, so labels stop enlarging
                    // past that scale.
                    using (Font f = new Font(this.Font.FontFamily, efFontSize * Math.Min(scale, 2), GraphicsUnit.Pixel))
                    {
                        gfx.DrawString(shownumber.ToString(), f, sb, rotateP, sf);
                    }
                    sb.Dispose();
                    sf.Dispose();
                }
                else
                {
                    // With btnColors checked each part index gets its own colour from
                    // CommonSet.GetColor; otherwise every part uses one dark gray.
                    Brush b = btnColors.Checked ? new SolidBrush(CommonSet.GetColor(indexP)) : new SolidBrush(Color.FromArgb(61, 61, 61));
                    // The tool band appears only when a positive diameter is set and btnTool is
                    // checked.
                    if (diameter > 0 && btnTool.Checked)
                    {
                        // The pen width is twice the diameter because a GDI+ pen is centred on the
                        // outline, so the band reaches one diameter beyond the edge on each side.
                        PointF efSizeF = ToPlaneXY(diameter * 2, diameter * 2, true);
                        using (Pen p = new Pen(Color.FromArgb(78, 79, 79), efSizeF.X))
                        {
                            p.LineJoin = LineJoin.Round;
                            gfx.DrawPath(p, path);
                        }
                    }

                    // The fill is painted after the thick pen, covering its inner half and leaving
                    // only the outer band visible around the part.
                    gfx.FillPath(b, path);
                    gfx.DrawPath(Pens.Black, path);
                    b.Dispose();
                }
                path.Dispose();
            }
        }

        /// <summary>
        /// Draws one result part and then its child parts. CommonSet.bInChildLoop chooses which
        /// engine call reads the placement box.
        /// </summary>
        private void DrawPart(Graphics grf, int indexS, int indexP, int shownumber = -1)
        {
            NestBox nestBox = new NestBox();
            bool ret = false;
            // In normal mode the box comes from sheet indexS and part indexP. In child mode only
            // indexP is read, as the child index of the part being drawn.
            if (!CommonSet.bInChildLoop) // Get result part bounds
            {
                ret = CommonSet.mNestingEOM.ReadPartInResult(indexS, indexP, ref nestBox);
            }
            else // Get result child part bounds
            {
                ret = CommonSet.mNestingEOM.ReadAddedPartInResult(indexP, ref nestBox);
            }

            // Nothing is drawn when the box read fails, and child parts are then not visited.
            if (ret)
            {
                // nestBox.ID is one-based and RenderPart adds 1 back, so ID - 1 is passed; the box
                // supplies the placement X, Y and angle A.
                RenderPart(grf, nestBox.ID - 1, shownumber, nestBox.X, nestBox.Y, nestBox.A);
                if (!CommonSet.bInChildLoop)
                {
                    // Only top-level parts look for children, so recursion never goes deeper than
                    // one level.
                    if (nestBox.CountSlave > 0)
                    {
                        // The shared flag must be set before the recursive calls so they take the
                        // child branch, and cleared after so the next top-level part reads
                        // normally.
                        CommonSet.bInChildLoop = true;
                        for (int s = 0; s < nestBox.CountSlave; s++)
                        {
                            // Children are drawn with the default shownumber of -1, so they are
                            // always filled, even during a label pass.
                            DrawPart(grf, indexP, s);
                        }
                        CommonSet.bInChildLoop = false;
                    }
                }
            }
        }
        private void DrawGrid(Graphics grf, PointF offset, float width, float height)
        {
            // Both spacings are 50 units; in inch mode they and unit are divided by MyMath.InchMM.
            float space_mm = 50.0f;
            float space_inch = 50.0f;
            float unit = 1.0f;
            PointF origin = PointF.Empty;
            // Current position
            PointF src = PointF.Empty;
            Pen penDarkGray = new Pen(Color.DarkGray, 1.0f);
            Pen penCurrX = new Pen(Color.Red, 2.0f);
            Pen penCurrY = new Pen(Color.Green, 2.0f);
            if (CommonSet.Unit == 1) //inch
            {
                space_mm = space_mm / (float)MyMath.InchMM;
                space_inch = space_inch / (float)MyMath.InchMM;
                unit = unit / (float)MyMath.InchMM;
            }
            // unit becomes pixels per drawing unit before zoom. Example: aspectXY 3 gives 1/3, so
            // a 50-unit step at scale 1 is about 16.7 px.
            unit = unit / (float)CommonSet.aspectXY;
            // VERTICAL
            float verStart = (float)(0 / CommonSet.aspectXY) * this.scale + this.deltaX;
            // The first term is 0 for any nonzero aspectXY, so the start is the pan offset deltaX.
            // Stepping back past 0 keeps the lines aligned to the origin while covering the left
            // edge.
            while (verStart > 0)
            {
                verStart -= space_inch * unit * this.scale;
            }
            // Each pass steps first and then draws, so the first line is one step past the rewound
            // start and the last may lie just beyond the form width.
            while (verStart < this.Width)
            {
                verStart += space_inch * unit * this.scale;
                grf.DrawLine(penDarkGray,
                new PointF(verStart + (float)(CommonSet.picOffset * 0.5 + CommonSet.sizeRule),
                            CommonSet.sizeRule),
                new PointF(verStart + (float)(CommonSet.picOffset * 0.5 + CommonSet.sizeRule),
                           height));
            }

            // HORIZONTAL
            float horStart = (float)(0 / CommonSet.aspectXY);
            // Screen Y grows downward, so the origin row is height minus the scaled model Y, then
            // shifted by the pan offset deltaY.
            horStart *= this.scale;
            horStart = height - horStart;
            // offset
            horStart += this.deltaY;
            // Rewinds upward past the top edge in whole steps, then draws downward until the
            // bottom.
            float horvar = horStart;
            while (horvar > 0)
            {
                horvar -= space_mm * unit * this.scale;
            }
            // Horizontal lines start at the ruler edge (sizeRule) and are shifted up by half of
            // picOffset, matching the vertical margin used in RenderSheet.
            while (horvar < height)
            {
                horvar += space_mm * unit * this.scale;
                grf.DrawLine(penDarkGray,
                new PointF(CommonSet.sizeRule,
                           horvar - (float)(CommonSet.picOffset * 0.5)),
                new PointF(width,
                           horvar - (float)(CommonSet.picOffset * 0.5)));
            }
            penDarkGray.Dispose();
            penCurrX.Dispose();
            penCurrY.Dispose();
        }

        /// <summary>
        /// Paints the top and left rulers, with labelled major ticks and ten minor ticks per step,
        /// then the crosshair at pCurr and the model coordinate readout.
        /// </summary>
        private void DrawRule(Graphics grf, PointF offset, float width, float height)
        {
            PointF sourceH = new PointF(0, 0);
            PointF sourceV = new PointF(width, CommonSet.sizeRule);
            PointF sourceQ = new PointF(CommonSet.sizeRule, height);
            // The top band is width by sizeRule, shaded vertically; the left band that follows is
            // sizeRule by height, shaded horizontally.
            Rectangle sourceHRect = new Rectangle((int)sourceH.X, (int)sourceH.Y, (int)sourceV.X, (int)sourceV.Y);
            using (LinearGradientBrush brush = new LinearGradientBrush(sourceHRect, Color.WhiteSmoke, Color.LightGray, LinearGradientMode.Vertical))
                grf.FillRectangle(brush, sourceHRect);
            sourceHRect = new Rectangle((int)sourceH.X, (int)sourceH.Y, (int)sourceQ.X, (int)sourceQ.Y);
            using (LinearGradientBrush brush = new LinearGradientBrush(sourceHRect, Color.WhiteSmoke, Color.LightGray, LinearGradientMode.Horizontal))
                grf.FillRectangle(brush, sourceHRect);
            // These two black lines mark the inner edges of the rulers.
            grf.DrawLine(Pens.Black, CommonSet.sizeRule, CommonSet.sizeRule, width, sourceV.Y);
            grf.DrawLine(Pens.Black, CommonSet.sizeRule, CommonSet.sizeRule, CommonSet.sizeRule, sourceQ.Y);
            float space_mm = 1.0f;
            float space_inch = 50.0f;
            if (CommonSet.Unit == 1) //inch
            {
                space_inch = space_inch / (float)MyMath.InchMM;
                space_mm = space_mm / (float)MyMath.InchMM;
            }
            // space_mm becomes pixels per drawing unit before zoom, the same value as unit in
            // DrawGrid.
            space_mm = space_mm / (float)CommonSet.aspectXY;
            // Factor
            float realFactor = 100 / (space_mm * scale);
            // realFactor is how many drawing units 100 pixels cover. Example: aspectXY 3 at scale
            // 1 gives 100 / (1/3) = 300, which falls in the last tier. Each tier passes a coarser
            // step to MROUND to get the label interval factor.
            if (realFactor < 2.5)
            {
                // At least one unit a step, or the tick loops below would never end.
                factor = Math.Max((int)CommonSet.MROUND(realFactor, 0.5), 1);
            }
            else if (realFactor < 5)
            {
                factor = (int)CommonSet.MROUND(realFactor, 1);
            }
            else if (realFactor < 10)
            {
                factor = (int)CommonSet.MROUND(realFactor, 5);
            }
            else if (realFactor < 25)
            {
                factor = (int)CommonSet.MROUND(realFactor, 10);
            }
            else if (realFactor < 50)
            {
                factor = (int)CommonSet.MROUND(realFactor, 50);
            }
            else
            {
                factor = (int)CommonSet.MROUND(realFactor, 100);
            }

            // space_inch is reused as the major step in drawing units, so one major step spans
            // factor * space_mm * scale pixels.
            space_inch = factor;
            // Starts at the pan offset, as in DrawGrid. nub counts the steps rewound so the labels
            // stay tied to model zero.
            float verStart = (float)(0 / CommonSet.aspectXY) * this.scale + this.deltaX;
            int nub = 0;
            // Example: deltaX 25 and a 30 px step rewind once to -5 with nub -1; the first label
            // drawn after stepping back to 25 is then 0.
            while (verStart > 0)
            {
                verStart -= space_inch * space_mm * this.scale;
                nub--;
            }
            // Each step draws its ten minor ticks first, then advances and draws the labelled
            // major tick.
            while (verStart < width)
            {
                for (int i = 0; i < 10; i++)
                {
                    float rang = space_inch * space_mm * this.scale / 10;
                    // Minor ticks run from the ruler edge to 0.9 of sizeRule; the fifth one
                    // reaches 0.7 to mark the half step.
                    grf.DrawLine(Pens.Black, new PointF(verStart + (float)(CommonSet.picOffset * 0.5 + CommonSet.sizeRule) + i * rang, CommonSet.sizeRule), new PointF(verStart + (float)(CommonSet.picOffset * 0.5 + CommonSet.sizeRule) + i * rang, CommonSet.sizeRule * (i == 5 ? 0.7f : 0.9f)));
                }
                // The major tick is longest, reaching 0.6 of sizeRule, and sits at the end of the
                // step just filled with minor ticks.
                verStart += space_inch * space_mm * this.scale;
                grf.DrawLine(Pens.Black, new PointF(verStart + (float)(CommonSet.picOffset * 0.5 + CommonSet.sizeRule), CommonSet.sizeRule),
                new PointF(verStart + (float)(CommonSet.picOffset * 0.5 + CommonSet.sizeRule),
                           CommonSet.sizeRule * 0.6f));
                // The label is the signed step count times factor, so values read as drawing units
                // from the origin.
                grf.DrawString(((++nub) * factor).ToString(), this.Font,
                              Brushes.Black,
                new PointF(verStart + (float)(CommonSet.picOffset * 0.5 + CommonSet.sizeRule),
                          CommonSet.sizeRule * 0.1f));
            }

            // HORIZONTAL
            float horStart = (float)(0 / CommonSet.aspectXY);
            horStart *= this.scale;
            horStart = height - horStart;
            // offset
            horStart += this.deltaY;
            float horvar = horStart;
            int numb = 0;
            // numb falls with each upward rewind step, mirroring nub, so the origin row is
            // labelled 0.
            while (horvar > 0)
            {
                horvar -= space_inch * space_mm * this.scale;
                numb--;
            }
            // Minor ticks are drawn downward from the current row over the next step, before the
            // row advances.
            while (horvar < height)
            {
                for (int i = 0; i < 10; i++)
                {
                    float rang = space_inch * space_mm * this.scale / 10;
                    grf.DrawLine(Pens.Black,
                        new PointF(CommonSet.sizeRule,
                                   horvar - (float)(CommonSet.picOffset * 0.5) + i * rang),
                        new PointF(CommonSet.sizeRule * (i == 5 ? 0.7f : 0.9f),
                                   horvar - (float)(CommonSet.picOffset * 0.5) + i * rang));
                }

                // Moving down the screen is negative Y, so the labels below use -factor, giving
                // positive values above the origin and negative ones below.
                horvar += space_inch * space_mm * this.scale;
                grf.DrawLine(Pens.Black, new PointF(CommonSet.sizeRule, horvar - (float)(CommonSet.picOffset * 0.5)),
                             new PointF(CommonSet.sizeRule * 0.6f, horvar - (float)(CommonSet.picOffset * 0.5)));
                // The container isolates the translate and -90 degree rotation used for the
                // upright vertical label, and EndContainer restores the earlier transform.
                GraphicsContainer c = grf.BeginContainer();
                grf.TranslateTransform(CommonSet.sizeRule * 0.1f, horvar - (float)(CommonSet.picOffset * 0.5));
                grf.RotateTransform(-90);
                grf.DrawString(((++numb) * -factor).ToString(), this.Font,
                               Brushes.Black,
                               new PointF(0, 0));
                grf.TranslateTransform(-CommonSet.sizeRule * 0.1f, -(horvar - (float)(CommonSet.picOffset * 0.5)));
                grf.EndContainer(c);
            }
            // The corner square is painted last so it covers tick marks that ran into the corner
            // where the two bands meet.
            sourceHRect = new Rectangle((int)sourceH.X, (int)sourceH.Y, (int)CommonSet.sizeRule, (int)CommonSet.sizeRule);
            using (LinearGradientBrush brush = new LinearGradientBrush(sourceHRect, Color.WhiteSmoke, Color.LightGray, 45f))
                grf.FillRectangle(brush, sourceHRect);

            // Display current
            Pen navy = new Pen(SystemColors.WindowFrame);
            // Crosshair lines are drawn only when the pointer lies past the ruler band on that
            // axis.
            if (pCurr.X > CommonSet.sizeRule)
            {
                grf.DrawLine(navy, pCurr.X, 0, pCurr.X, height);
            }

            if (pCurr.Y > CommonSet.sizeRule)
            {
                grf.DrawLine(navy, 0, pCurr.Y, width, pCurr.Y);
            }

            // The coordinate text updates only when the pointer is inside the drawing area on both
            // axes.
            if ((pCurr.X > CommonSet.sizeRule) && (pCurr.Y > CommonSet.sizeRule))
            {
                // Reverses the screen mapping: remove the pan, convert pixels to units with
                // aspectXY / scale, then remove the ruler and half-margin offset. Example: X 130,
                // deltaX 0, sizeRule 20, picOffset 20, aspect 3, scale 1 gives 390 - 90 = 300.
                double curX = (pCurr.X - deltaX) * CommonSet.aspectXY / scale;
                curX -= (CommonSet.sizeRule + CommonSet.picOffset * 0.5) * CommonSet.aspectXY / scale;
                // Y is measured up from the bottom, so the row is flipped against height before
                // scaling; only the half margin is removed, as the top ruler does not shift Y.
                double curY = (height - (pCurr.Y - deltaY)) * CommonSet.aspectXY / scale;
                curY -= CommonSet.picOffset * 0.5 * CommonSet.aspectXY / scale;

                // Values are shown with two decimals in drawing units.
                this.tCoordinate.Text = "X:" + curX.ToString("0.00") + "  Y:" + curY.ToString("0.00");
            }
            navy.Dispose();
        }

        /// <summary>
        /// Engine progress callback: it moves the splash screen bar and passes the splash screen's
        /// pause and cancel state back to the engine.
        /// </summary>
        private void MNestingEOM_Progres(int nValue, ref bool bCancel, ref bool bPause)
        {
            // Values up to and including 100 are shown directly.
            if (nValue < 100 || nValue == 100)
            {
                CadSplashScreen.Progress = nValue;
            }
            else
            {
                // Above 100 only the remainder after 100 is used, and only when it is nonzero and
                // larger than the current bar. Example: 250 shows 50 unless the bar is already
                // past it, while 300 changes nothing.
                if (nValue % 100 != 0)
                {
                    if (nValue % 100 > CadSplashScreen.Progress)
                    {
                        CadSplashScreen.Progress = nValue % 100;
                    }
                }
            }
            // Both flags are copied back on every call, so the engine sees a pause or cancel at
            // its next progress report.
            bPause = CadSplashScreen.Pause;
            bCancel = CadSplashScreen.Cancel;
        }
        #endregion
        #region WinForm.CanvasMove.CAD
        /// <summary>
        /// A right-button press records pFrom as the drag anchor and sets bDown.
        /// </summary>
        private void picNesting_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                // A second right press while bDown is still set is ignored, so the first anchor is
                // kept.
                if (bDown)
                {
                    return;
                }
                pFrom = new PointF(e.X, e.Y);
                bDown = true;
            }
        }
        #endregion
    }
}
