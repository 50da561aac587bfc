/*
 * Models a part to be placed, built from its grid-row settings and optional geometry profiles,
 * with a Width by Height rectangle as the fallback outline. The row constructor and Data translate
 * between typed fields and seventeen grid columns, turning the grain, rotation and mirror text
 * into small codes and back. Bounds recomputes and caches _bounds, and GetSpecularProfile reads
 * that cache to find its mirror centre, so Bounds should be read before mirroring. GetDrawPoints
 * flattens the first profile, or the rectangle, into points.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RalneVo.CadGeos.v2;

namespace CyraDor {
    class Part {
        /// <summary>
        /// Holds one entry per grid column, in the order the row constructor reads them.
        /// </summary>
        public static object[] DefData = new object[] { 1, 0, 640, 480, 0, 1, 0, 0, 0,
            "NO", "ANY", "NO", 0, 0, 0, 0, 0 };

        /// <summary>
        /// These are the DefData values with width and height divided by 25.4, so 640 and 480
        /// become 25.1968 and 18.8976.
        /// </summary>
        public static object[] DefDataInch = new object[] { 1, 0, 25.1968, 18.8976, 0, 1, 0, 0, 0,
            "NO", "ANY", "NO", 0, 0, 0, 0, 0 };

        /// <summary>
        /// Set by the Bounds getter and setter, the row constructor and Clone. GetSpecularProfile
        /// reads it without refreshing it.
        /// </summary>
        RectangleF _bounds;

        public List<Geometry> Geometries;
        public ushort Enable;
        public double Width;
        public double Height;
        public double Depth;
        public ushort Types;
        public uint Quantity;
        public uint QuantityMax;
        public uint Material_ID;
        public ushort Grain;
        public ushort Rotation;
        public ushort Specular;
        public uint Priority;
        public ushort PlaceInIsland;
        public ushort PlaceCluster;
        public ushort PlaceGrid;
        public int Parent;
        public Color PenColor;
        // Dati del pezzo inseriti dai campi di frmMain.Entry
        public string PartID;
        public int APriority;
        public int MaxOverMaterialAllowed;
        public int IsRemainderArea;
        public bool IsAllowFeedRotation;
        public bool IsDefaultRotOK;
        public bool IsHorMirrorOK;
        public bool IsVerMirrorOK;

        public Part() {
        }

        public Part(DataGridViewRow row, Color pen)
            : this(row) {
            PenColor = pen;
        }

        /// <summary>
        /// Column 7 is skipped, which matches the constant 0 that Data writes there. A null value
        /// in cells 9 to 11 throws on ToString.
        /// </summary>
        public Part(DataGridViewRow row) {
            Enable = System.Convert.ToUInt16(row.Cells[0].Value);
            Types = System.Convert.ToUInt16(row.Cells[1].Value);
            Width = System.Convert.ToDouble(row.Cells[2].Value);
            Height = System.Convert.ToDouble(row.Cells[3].Value);
            Depth = System.Convert.ToDouble(row.Cells[4].Value);
            Quantity = System.Convert.ToUInt32(row.Cells[5].Value);
            QuantityMax = System.Convert.ToUInt32(row.Cells[6].Value);
            Material_ID = System.Convert.ToUInt32(row.Cells[8].Value);

            Grain = 0;
            // Matching is case-insensitive, so the upper-case text that Data writes reads back.
            // Unrecognised text keeps the code 0.
            switch(row.Cells[9].Value.ToString().ToLowerInvariant()) {
                case "no": Grain = 0; break;
                case "vertical": Grain = 1; break;
                case "horizontal": Grain = 2; break;
            }

            Rotation = 0;
            switch((row.Cells[10].Value.ToString().ToLowerInvariant())) {
                case "no": Rotation = 0; break;
                case "90°": Rotation = 1; break;
                case "any": Rotation = 2; break;
            }

            Specular = 0;
            switch((row.Cells[11].Value.ToString().ToLowerInvariant())) {
                case "no": Specular = 0; break;
                case "x": Specular = 1; break;
                case "y": Specular = 2; break;
                case "xy": Specular = 3; break;
            }

            Priority = System.Convert.ToUInt32(row.Cells[12].Value);
            PlaceInIsland = System.Convert.ToUInt16(row.Cells[13].Value);
            PlaceCluster = System.Convert.ToUInt16(row.Cells[14].Value);
            PlaceGrid = System.Convert.ToUInt16(row.Cells[15].Value);
            Parent = System.Convert.ToInt32(row.Cells[16].Value);
            PenColor = Color.Empty;
            Geometries = null;
            _bounds = RectangleF.Empty;
        }

        public object[] Data {
            get {
                // Codes past the known ones fall into the last text: grain above 1 gives
                // HORIZONTAL, rotation above 1 gives ANY, and mirror above 2 gives XY.
                var grain = (Grain == 0 ? "NO" : (Grain == 1 ? "VERTICAL" : "HORIZONTAL"));
                var rot = (Rotation == 0 ? "NO" : (Rotation == 1 ? "90°" : "ANY"));
                var spec = (Specular == 0 ? "NO" : (Specular == 1 ? "X" : (Specular == 2 ? "Y" : "XY")));
                return new object[] { Enable, Types, Width, Height, Depth, Quantity, QuantityMax, 0, Material_ID, grain, rot, spec, Priority,
                    PlaceInIsland, PlaceCluster, PlaceGrid, Parent
                };
            }
        }

        public RectangleF Bounds {
            get {
                GetSpecularProfile(Specular);
                //Se l'assieme è presente allora ricalcolo il rettangolo
                if (Geometries != null) {
                    var bounds = new CAD_RECT2D();
                    foreach (var geo in Geometries) {
                        // Each profile adds a box anchored at the origin with only its width and
                        // height, so a profile's offset from the origin does not move the result.
                        var rc = new CAD_RECT2D(0.0, 0.0, geo.Bounds.Width, geo.Bounds.Height);
                        bounds.RectAdd(rc);
                    }
                    _bounds = new RectangleF((float)bounds.LX, (float)bounds.LY, (float)bounds.DIMX, (float)bounds.DIMY);
                }
                else {
                    // Without profiles the box is the nominal size: for example, Width 640 and
                    // Height 480 give (0, 0, 640, 480).
                    _bounds = new RectangleF(0, 0, (float)Width, (float)Height);
                }
                return _bounds;
            }
            set {
                _bounds = value;
            }
        }
        /// <summary>
        /// Builds a new closed rectangle on each read from five straight vertices, the last
        /// repeating the first, so GetDrawPoints returns five points that end where they started.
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
            // Only the first profile is drawn; a null or empty list falls back to GetRect.
            return GetDrawPoints((Geometries == null || Geometries.Count == 0) ? GetRect : Geometries[0]);
        }

        public List<PointF> GetDrawPoints(Geometry geometry) {
            var pts = new List<PointF>();
            PointF pt0, pt1;
            pt0 = PointF.Empty;
            // Follows the same walk as Geometry.GetDrawPoints, except that an arc whose
            // linearization does not return 1 adds no point, so the points jump from the arc's
            // start to the next emitted point.
            for (int i = 1; i < geometry.Items.Count; i++) {
                pt0 = new PointF((float)geometry.Items[i - 1].X, (float)geometry.Items[i - 1].Y);
                pt1 = new PointF((float)geometry.Items[i].X, (float)geometry.Items[i].Y);
                if (i - 1 == 0) {
                    pts.Add(pt0);
                }

                if (geometry.Items[i].IsArc == 1) {
                    double[,] p = null;
                    CAD_PNT2D centerPt = new CAD_PNT2D(geometry.Items[i].cX, geometry.Items[i].cY);
                    CAD_ARC3D crv = new CAD_ARC3D(new CAD_PNT3D(geometry.Items[i - 1].X, geometry.Items[i - 1].Y, 0), new CAD_PNT3D(geometry.Items[i].X, geometry.Items[i].Y, 0), centerPt, (short)(geometry.Items[i].IsCCW == 1 ? 1 : 0));
                    if (CadGeo.GeoLinearizeArc(crv, 1, 0.005, 0.001, ref p) == 1) {
                        // Rows from index 2 up to the upper bound are appended; rows 0 and 1 are
                        // not copied.
                        for (int j = 2; j <= p.GetUpperBound(0); j++) {
                            pts.Add(new PointF((float)p[j, 0], (float)p[j, 1]));
                        }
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
            // Width and height here are the cached size minus the cached origin. For example,
            // _bounds (10, 0, 100, 50) gives a width of 90 and a centre X of 10 + 45 = 55, so X 20
            // maps to 90.
            double width = _bounds.Width - _bounds.X;
            double height = _bounds.Height - _bounds.Y;

            // Code 1 mirrors X, 2 mirrors Y and 3 does both, matching the X, Y and XY grid text;
            // any other code returns the points unmirrored.
            if (specular == 1 || specular == 3) {
                for (int i = 0; i < pts.Count; i++) {
                    var point = pts[i];
                    point.X = (float)(2.0 * (_bounds.X + width / 2) - point.X);
                    pts[i] = point;
                }
            }

            if (specular == 2 || specular == 3) {
                for (int i = 0; i < pts.Count; i++) {
                    var point = pts[i];
                    point.Y = (float)(2.0 * (_bounds.Y + height / 2) - point.Y);
                    pts[i] = point;
                }
            }

            return pts;
        }

        /// <summary>
        /// Profiles are deep-copied, but PartID and the fields declared after it are not set here,
        /// so the copy holds their defaults.
        /// </summary>
        public Part Clone() {
            var n = new Part() {
                Enable = Enable,
                Width = Width,
                Height = Height,
                Depth = Depth,
                Types = Types,
                Quantity = Quantity,
                QuantityMax = QuantityMax,
                Material_ID = Material_ID,
                Grain = Grain,
                Rotation = Rotation,
                Specular = Specular,
                Priority = Priority,
                PlaceInIsland = PlaceInIsland,
                PlaceCluster = PlaceCluster,
                PlaceGrid = PlaceGrid,
                Parent = Parent,
                PenColor = PenColor,
                _bounds = _bounds
            };
            if (Geometries != null) {
                n.Geometries = new List<Geometry>();
                Geometries.ForEach(g => n.Geometries.Add(g.Clone()));
            }
            return n;
        }
    }
}
