/*
 * Holds one profile vertex and the segment that ends at it: IsArc 1 makes that segment an arc
 * around (cX, cY), turning counter-clockwise when IsCCW is 1. The row constructor and Data share
 * one six-column order, so a vertex round-trips through a grid row.
 */
using System;
using System.Windows.Forms;

namespace CyraDor {
    class GeometryItem {
        public static object[] DefData = new object[] { 0, 0, 0, 0, 0, 0 };

        public double X;
        public double Y;
        public ushort IsArc;
        public ushort IsCCW;
        public double cX;
        public double cY;

        public GeometryItem() {
        }

        /// <summary>
        /// A null cell converts to 0, and Convert.ToUInt16 throws for values outside 0 to 65535.
        /// </summary>
        public GeometryItem(DataGridViewRow row) {
            X = System.Convert.ToDouble(row.Cells[0].Value);
            Y = System.Convert.ToDouble(row.Cells[1].Value);
            IsArc = System.Convert.ToUInt16(row.Cells[2].Value);
            IsCCW = System.Convert.ToUInt16(row.Cells[3].Value);
            cX = System.Convert.ToDouble(row.Cells[4].Value);
            cY = System.Convert.ToDouble(row.Cells[5].Value);
        }

        public object[] Data {
            get {
                return new object[] { X, Y, IsArc, IsCCW, cX, cY };
            }
        }

        public GeometryItem Clone() {
            return new GeometryItem() {
                X = X,
                Y = Y,
                IsArc = IsArc,
                IsCCW = IsCCW,
                cX = cX,
                cY = cY
            };
        }
    }
}
