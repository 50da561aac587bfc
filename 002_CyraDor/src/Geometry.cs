/*
 * Stores a profile as an ordered list of GeometryItem vertices. Each vertex after the first ends
 * either a straight segment or an arc from the previous vertex. Bounds asks CalculateBounds for a
 * CAD rectangle and converts it to a RectangleF. GetDrawPoints flattens arcs into points, and
 * GetSpecularProfile mirrors those points about the centre of Bounds. Items must be assigned
 * before any of these run.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RalneVo.CadGeos.v2;

namespace CyraDor {
    class Geometry {
        public bool IsHole;
        public List<GeometryItem> Items;

        public Geometry() {
        }

        /// <summary>
        /// Reads nothing from the row: IsHole is false and Items stays null, so Items must be
        /// filled before Bounds or GetDrawPoints are used.
        /// </summary>
        public Geometry(DataGridViewRow row) {
            IsHole = false;
            Items = null;
        }

        public RectangleF Bounds {
            get {
                var rect = CalculateBounds();
                return new RectangleF((float)rect.LX, (float)rect.LY, (float)rect.DIMX, (float)rect.DIMY);
            }
        }

        /// <summary>
        /// The flag is false only for the first vertex, which always goes in as a plain point,
        /// because an arc needs a previous vertex as its start. Arc extents come from
        /// CadArc.ArcToRect, so a bulging arc can widen the box past its endpoints.
        /// </summary>
        private CAD_RECT2D CalculateBounds() {
            var bounds = new CAD_RECT2D();
            bool first = false;
            GeometryItem prev = new GeometryItem();
            foreach (GeometryItem gi in Items) {
                if (first && gi.IsArc == 1) {
                    var arc3D = new CAD_ARC3D(new CAD_PNT3D(prev.X, prev.Y, 0), new CAD_PNT3D(gi.X, gi.Y, 0), new CAD_PNT2D(gi.cX, gi.cY), (short)(gi.IsCCW == 1 ? 1 : 0));
                    var rect = new CAD_RECT2D();
                    CadArc.ArcToRect(arc3D, ref rect);
                    bounds.RectAdd(rect);
                } else {
                    bounds.RectAdd(gi.X, gi.Y);
                    first = true;
                }
                prev = gi;
            }
            return bounds;
        }

        public List<PointF> GetDrawPoints() {
            var pts = new List<PointF>();
            PointF pt0, pt1;
            pt0 = PointF.Empty;
            // Each pass handles the segment from Items[i - 1] to Items[i], and the start vertex is
            // emitted once, on the first pass. For example, straight vertices A, B, C give A and B
            // on the first pass and C on the second. With fewer than two items the list is empty.
            for (int i = 1; i < Items.Count; i++) {
                pt0 = new PointF((float)Items[i - 1].X, (float)Items[i - 1].Y);
                pt1 = new PointF((float)Items[i].X, (float)Items[i].Y);
                if (i - 1 == 0) {
                    pts.Add(pt0);
                }

                if (Items[i].IsArc == 1) {
                    double[,] p = null;
                    CAD_PNT2D centerPt = new CAD_PNT2D(Items[i].cX, Items[i].cY);
                    CAD_ARC3D crv = new CAD_ARC3D(new CAD_PNT3D(Items[i - 1].X, Items[i - 1].Y, 0), new CAD_PNT3D(Items[i].X, Items[i].Y, 0), centerPt, (short)(Items[i].IsCCW == 1 ? 1 : 0));
                    if (CadGeo.GeoLinearizeArc(crv, 1, 0.005, 0.001, ref p) == 1) {
                        // Rows from index 2 up to the upper bound are appended; rows 0 and 1 are
                        // not copied. If linearization does not return 1, a straight chord to the
                        // endpoint is used instead.
                        for (int j = 2; j <= p.GetUpperBound(0); j++) {
                            pts.Add(new PointF((float)p[j, 0], (float)p[j, 1]));
                        }
                    } else {
                        pts.Add(pt1);
                    }
                }
                else {
                    pts.Add(pt1);
                }
            }

            return pts;
        }

        public List<PointF> GetSpecularProfile(int specular) {
            var pts = GetDrawPoints();
            // Bounds may have a non-zero origin here; the mirror centre is its X and Y plus half
            // its width and height.
            var bounds = Bounds;
            double width = bounds.Width;
            double height = bounds.Height;

            if (specular == 1 || specular == 3) {
                for (int i = 0; i < pts.Count; i++) {
                    var point = pts[i];
                    // For example, bounds X 10 and width 20 give a centre of 20, so a point at X
                    // 12 moves to 28.
                    point.X = (float)(2.0 * (bounds.X + width / 2) - point.X);
                    pts[i] = point;
                }
            }

            // Code 3 runs both passes; codes other than 1, 2 and 3 return the points unchanged.
            if (specular == 2 || specular == 3) {
                for (int i = 0; i < pts.Count; i++) {
                    var point = pts[i];
                    point.Y = (float)(2.0 * (bounds.Y + height / 2) - point.Y);
                    pts[i] = point;
                }
            }

            return pts;
        }

        public static Geometry _Copy(Geometry geometry) {
            return geometry.Clone();
        }

        /// <summary>
        /// Every GeometryItem is copied, so editing the copy leaves this geometry untouched; a null
        /// Items stays null.
        /// </summary>
        public Geometry Clone() {
            var n = new Geometry() {
                IsHole = IsHole
            };
            if (Items != null) {
                n.Items = new List<GeometryItem>();
                Items.ForEach(gi => n.Items.Add(gi.Clone()));
            }
            return n;
        }
    }
}
