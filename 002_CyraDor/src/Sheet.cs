/*
 * Models a stock sheet, built from its grid-row settings and optional geometry profiles, with a
 * Width by Height rectangle as the fallback outline. The row constructor and Data map between
 * typed fields and ten grid columns. Both Bounds and GetDrawPoints(Geometry) overwrite the cached
 * _bounds. Bounds stores a size box anchored at the origin, and GetDrawPoints stores the min/max
 * box of the points it emits, so whichever ran last decides the cached value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RalneVo.CadGeos.v2;

namespace CyraDor {
    class Sheet {
        public static object[] DefData = new object[] { 1, 0, 2000, 2000, 0, 10, 0, 0, "NO", 0 };
        /// <summary>
        /// These are the DefData values with width and height divided by 25.4, so 2000 becomes
        /// 78.7401.
        /// </summary>
        public static object[] DefDataInch = new object[] { 1, 0, 78.7401, 78.7401, 0, 10, 0, 0, "NO", 0 };

        RectangleF _bounds;

        public List<Geometry> Geometries;
        public ushort Enable;
        public double Width;
        public double Height;
        public double Depth;
        public ushort Types;
        public uint Quantity;
        public uint Material_ID;
        public ushort Grain;
        public uint Priority;
        // Dati del foglio inseriti dai campi di frmMain.Entry
        public bool IsFirst;
        public bool IsLast;
        public bool TextureFeedDenied;
        public bool TextureRotateDenied;
        public bool IsReverse;
        public short Material;
        public short Thickness;
        public short GrainComType;
        public short GrainValue;
        public short GrainXGap;
        public short GrainYGap;
        public short Process;
        public short ProcessPriority;

        public Sheet() {
        }

        /// <summary>
        /// Column 6 is not read, and Data writes 0 there. Grain text is compared
        /// case-insensitively, and unknown text leaves the code 0; a null value in cell 8 throws on
        /// ToString.
        /// </summary>
        public Sheet(DataGridViewRow row) {
            Enable = System.Convert.ToUInt16(row.Cells[0].Value);
            Types = System.Convert.ToUInt16(row.Cells[1].Value);
            Width = System.Convert.ToDouble(row.Cells[2].Value);
            Height = System.Convert.ToDouble(row.Cells[3].Value);
            Depth = System.Convert.ToDouble(row.Cells[4].Value);
            Quantity = System.Convert.ToUInt32(row.Cells[5].Value);
            Material_ID = System.Convert.ToUInt32(row.Cells[7].Value);

            Grain = 0;
            switch(row.Cells[8].Value.ToString().ToLowerInvariant()) {
                case "no": Grain = 0; break;
                case "vertical": Grain = 1; break;
                case "horizontal": Grain = 2; break;
            }

            Priority = System.Convert.ToUInt32(row.Cells[9].Value);
            Geometries = null;
            _bounds = RectangleF.Empty;
        }

        public object[] Data {
            get {
                var grain = (Grain == 0 ? "NO" : (Grain == 1 ? "VERTICAL" : "HORIZONTAL"));
                // Column 6, the count used in the solution, is written as 0.
                return new object[] { Enable, Types, Width, Height, Depth, Quantity, 0, Material_ID, grain, Priority };
            }
        }

        public RectangleF Bounds {
            get {
                //Se l'assieme è presente allora ricalcolo il rettangolo
                if (Geometries != null) {
                    var bounds = new CAD_RECT2D();
                    foreach (var geo in Geometries) {
                        // Only each profile's width and height are used, in a box anchored at the
                        // origin, so a profile's offset does not move the result.
                        var rc = new CAD_RECT2D(0.0, 0.0, geo.Bounds.Width, geo.Bounds.Height);
                        bounds.RectAdd(rc);
                    }
                    _bounds = new RectangleF((float)bounds.LX, (float)bounds.LY, (float)bounds.DIMX, (float)bounds.DIMY);
                }
                else {
                    // Without profiles the box is (0, 0, Width, Height); for example, the DefData
                    // sizes give (0, 0, 2000, 2000).
                    _bounds = new RectangleF(0, 0, (float)Width, (float)Height);
                }
                return _bounds;
            }
            set {
                _bounds = value;
            }
        }

        /// <summary>
        /// Builds a new five-vertex closed rectangle whose last vertex repeats the first.
        /// GetDrawPoints falls back to it when no profile exists.
        /// </summary>
        public Geometry GetRect {
            get {
                Geometry geometry = new Geometry() { Items = new List<GeometryItem>() };
                geometry.Items.Add(new GeometryItem() { X = 0.0, Y = 0.0 });
                geometry.Items.Add(new GeometryItem() { X = Width, Y = 0.0 });
                geometry.Items.Add(new GeometryItem() { X = Width, Y = Height });
                geometry.Items.Add(new GeometryItem() { X = 0.0, Y = Height });
                geometry.Items.Add(new GeometryItem() { X = 0.0, Y = 0.0 });
                return geometry;
            }
        }

        public List<PointF> GetDrawPoints() {
            return GetDrawPoints((Geometries == null || Geometries.Count == 0) ? GetRect : Geometries[0]);
        }

        public List<PointF> GetDrawPoints(Geometry geometry) {
            var pts = new List<PointF>();
            PointF pt0, pt1;
            pt0 = PointF.Empty;
            // These are seeded with extreme values so the first compared point replaces them. The
            // start vertex added on the first pass is not compared, but in a closed outline such
            // as GetRect it returns as the last vertex and is counted then.
            PointF min = new PointF(Single.MaxValue, Single.MaxValue);
            PointF max = new PointF(Single.MinValue, Single.MinValue);

            for (int i = 1; i < geometry.Items.Count; i++) {
                pt0 = new PointF((float)geometry.Items[i - 1].X, (float)geometry.Items[i - 1].Y);
                pt1 = new PointF((float)geometry.Items[i].X, (float)geometry.Items[i].Y);
                if (i - 1 == 0) {
                    pts.Add(pt0);
                }

                if (geometry.Items[i].IsArc == 1) {
                    double[,] p = null;
                    CAD_PNT2D centerPt = new CAD_PNT2D(geometry.Items[i].cX, geometry.Items[i].cY);
                    CAD_ARC3D arc = new CAD_ARC3D(new CAD_PNT3D(geometry.Items[i - 1].X, geometry.Items[i - 1].Y, 0), new CAD_PNT3D(geometry.Items[i].X, geometry.Items[i].Y, 0), centerPt, (short)(geometry.Items[i].IsCCW == 1 ? 1 : 0));
                    // An arc that fails ArcIsValid with tolerance 0.001, or whose linearization
                    // does not return 1, adds no points and leaves min and max unchanged.
                    if (arc.ArcIsValid(0.001)) {
                        if (CadGeo.GeoLinearizeArc(arc, 1, 0.005, 0.001, ref p) == 1) {
                            // Rows 0 and 1 are skipped, and each copied row also widens the
                            // min/max box.
                            for (int j = 2; j <= p.GetUpperBound(0); j++) {
                                pts.Add(new PointF((float)p[j, 0], (float)p[j, 1]));
                                min.X = (float)Math.Min(min.X, p[j, 0]);
                                min.Y = (float)Math.Min(min.Y, p[j, 1]);
                                max.X = (float)Math.Max(max.X, p[j, 0]);
                                max.Y = (float)Math.Max(max.Y, p[j, 1]);
                            }
                        }
                    }
                }
                else {
                    pts.Add(pt1);
                    min.X = Math.Min(min.X, (float)geometry.Items[i].X);
                    min.Y = Math.Min(min.Y, (float)geometry.Items[i].Y);
                    max.X = Math.Max(max.X, (float)geometry.Items[i].X);
                    max.Y = Math.Max(max.Y, (float)geometry.Items[i].Y);
                }
            }

            // For example, GetRect for a 2000 by 1000 sheet gives min (0, 0) and max (2000, 1000),
            // so the cache becomes (0, 0, 2000, 1000). With fewer than two items nothing is
            // compared, and max minus min overflows to negative infinity.
            _bounds = new RectangleF(min.X, min.Y, max.X - min.X, max.Y - min.Y);

            return pts;
        }

        /// <summary>
        /// _bounds is taken through the Bounds getter, so the copy gets a freshly computed size
        /// box, not a box cached by GetDrawPoints. IsFirst and the fields declared after it are not
        /// copied and keep their defaults.
        /// </summary>
        public Sheet Clone() {
            var n = new Sheet() {
                Enable = Enable,
                Width = Width,
                Height = Height,
                Depth = Depth,
                Types = Types,
                Quantity = Quantity,
                Material_ID = Material_ID,
                Grain = Grain,
                Priority = Priority,
                _bounds = Bounds
            };
            if (Geometries != null) {
                n.Geometries = new List<Geometry>();
                Geometries.ForEach(g => n.Geometries.Add(g.Clone()));
            }
            return n;
        }
    }
}
