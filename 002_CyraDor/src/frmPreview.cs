/*
 * Shows a small tool window with no control box that draws a list of outlines scaled to fit. The
 * window closes itself when its timer fires or when the mouse leaves it. The constructor picks one
 * scale from the first geometry's Bounds and resizes the window to match. OnPaint repeats that
 * scale calculation from the current size before mapping every point through ToPlaneXY. With no
 * geometries only the grey background is painted.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace CyraDor
{
    /// <summary>
    /// Class frmPreview UI of NestingDEMO
    /// </summary>
    public partial class frmPreview : Form
    {
        /// <summary>
        /// aspectX and aspectY are extent units per pixel along each axis. aspectXY keeps the
        /// larger of the two and is the divisor that ToPlaneXY uses.
        /// </summary>
        private double aspectX;
        private double aspectY;
        private double aspectXY;

        /// <summary>
        /// Null when the form was built without geometries, in which case OnPaint paints only the
        /// background.
        /// </summary>
        List<Geometry> _geometries;

        public frmPreview()
        {
            InitializeComponent();
        }

        internal frmPreview(List<Geometry> geometries)
            : this()
        {
            // Returns early, leaving _geometries null and the designer size unchanged.
            if (geometries == null || geometries.Count == 0)
            {
                return;
            }

            _geometries = geometries;

            // Only the first geometry's Bounds sets the scale.
            RectangleF rectbf = _geometries[0].Bounds;
            PointF pMin = new PointF(System.Math.Abs(rectbf.X), System.Math.Abs(rectbf.Y));
            // The extent is measured with Abs(X), so X = -10 and X = 10 with Width 100 both give
            // 110.
            double xLen = System.Math.Abs(rectbf.X) + rectbf.Width;
            double yLen = System.Math.Abs(rectbf.Y) + rectbf.Height;

            // picOffset is kept as margin. ToPlaneXY puts half of it before the drawing.
            double sizeX = this.Size.Width - CommonSet.picOffset;
            double sizeY = this.Size.Height - CommonSet.picOffset;

            aspectX = xLen / sizeX;
            aspectY = yLen / sizeY;
            // Taking the larger ratio makes the extent fit in both directions. Ratios 2.0 and 1.5
            // give 2.0, so the Y extent fills 75% of its space.
            aspectXY = aspectX >= aspectY ? aspectX : aspectY;

            // The window is sized to the scaled Width and Height plus the margin, without the Abs
            // part.
            this.Width = (int)(rectbf.Width / aspectXY + CommonSet.picOffset);
            this.Height = (int)(rectbf.Height / aspectXY + CommonSet.picOffset);
        }

        /// <summary>
        /// close the form when MouseLeave
        /// </summary>
        private void frmPreview_MouseLeave(object sender, System.EventArgs e)
        {
            // Leaving the window with the mouse closes the preview before the timer runs out. Mono
            // also reports a leave as the window opens under the pointer, which is not one.
            if (!this.Bounds.Contains(Cursor.Position))
                this.Close();
        }

        /// <summary>
        /// enbale the form Timer
        /// used to close the form
        /// </summary>
        private void frmPreview_Load(object sender, System.EventArgs e)
        {
            // The timer then fires once after the designer's interval, and timer1_Tick closes the
            // form.
            timer1.Enabled = true;
        }

        /// <summary>
        /// close the form when Timer is down
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            timer1.Enabled = false;
            this.Close();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics gfx = e.Graphics;
            gfx.SmoothingMode = SmoothingMode.HighQuality;
            gfx.CompositingQuality = CompositingQuality.HighQuality;
            gfx.InterpolationMode = InterpolationMode.HighQualityBicubic;

            Color bgColor = Color.FromArgb(183, 183, 182);
            gfx.Clear(bgColor);

            if (_geometries == null || _geometries.Count == 0)
            {
                return;
            }

            RectangleF rectbf = _geometries[0].Bounds;
            PointF pMin = new PointF(System.Math.Abs(rectbf.X), System.Math.Abs(rectbf.Y));
            double xLen = System.Math.Abs(rectbf.X) + rectbf.Width;
            double yLen = System.Math.Abs(rectbf.Y) + rectbf.Height;

            double sizeX = this.Size.Width - CommonSet.picOffset;
            double sizeY = this.Size.Height - CommonSet.picOffset;

            // Recomputed from the current size, because the constructor has resized the window
            // since its own calculation.
            aspectX = xLen / sizeX;
            aspectY = yLen / sizeY;
            aspectXY = aspectX >= aspectY ? aspectX : aspectY;

            GraphicsPath graphPath = new GraphicsPath();
            _geometries.ForEach(geometry =>
            {
                GraphicsPath path2d = new GraphicsPath();
                // Each consecutive pair of draw points becomes one straight segment. An empty list
                // adds nothing to the path.
                List<PointF> drawPoints = geometry.GetDrawPoints();

                if (drawPoints.Count != 0)
                {
                    int i = 1;
                    PointF firstPt = new PointF(drawPoints[0].X, drawPoints[0].Y);

                    for (; i < drawPoints.Count; ++i)
                    {
                        firstPt = new PointF(firstPt.X, firstPt.Y);
                        PointF nextPt = new PointF(drawPoints[i].X, drawPoints[i].Y);
                        nextPt = new PointF(nextPt.X, nextPt.Y);

                        firstPt = ToPlaneXY(firstPt.X, firstPt.Y, false);
                        nextPt = ToPlaneXY(nextPt.X, nextPt.Y, false);

                        path2d.AddLine(firstPt.X, firstPt.Y, nextPt.X, nextPt.Y);
                        // firstPt is reset to the raw point because ToPlaneXY is applied to it
                        // again in the next pass. Keeping the mapped value would scale it twice.
                        firstPt = new PointF(drawPoints[i].X, drawPoints[i].Y);
                    }

                    // Passing false keeps each geometry a separate figure, and SetMarkers records
                    // where each one starts.
                    graphPath.AddPath(path2d, false);
                    graphPath.SetMarkers();
                }
                path2d.Dispose();
            });

            // FillPath uses the path's default alternate fill mode, so an outline lying inside
            // another is left unfilled.
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(61, 61, 61)))
                gfx.FillPath(brush, graphPath);
            gfx.DrawPath(Pens.Black, graphPath);
            gfx.DrawPath(Pens.Yellow, graphPath);
            graphPath.Dispose();
        }

        private void DrawCurrentItem(Graphics gfx)
        {

        }

        private PointF ToPlaneXY(double x, double y, bool bAbs = false)
        {
            PointF point = new PointF();

            if (!bAbs)
            {
                // Example: with aspectXY 2 and x 100, the point lands at picOffset/2 + 50 pixels,
                // rounded away from zero.
                point.X = (float)System.Math.Round(CommonSet.picOffset * 0.5 + (x / aspectXY), System.MidpointRounding.AwayFromZero);
                point.Y = (float)System.Math.Round(CommonSet.picOffset * 0.5 + (y / aspectXY), System.MidpointRounding.AwayFromZero);

                // Screen Y grows downward, so Y is flipped against the client height to put larger
                // Y values higher on the screen.
                point.Y = this.ClientRectangle.Height - point.Y;
            }
            else
            {
                // With bAbs the values are only scaled, with no margin and no flip.
                point.X = (float)System.Math.Round(x / aspectXY, System.MidpointRounding.AwayFromZero);
                point.Y = (float)System.Math.Round(y / aspectXY, System.MidpointRounding.AwayFromZero);
            }

            return point;
        }
    }
}
