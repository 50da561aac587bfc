// Stands in for the maker's DXF/DWG converter library (RalneVo.DxfLibrary.v2.dll), which this
// project does not have. It holds only what ClassData calls: it reads the LINE, ARC, CIRCLE and
// LWPOLYLINE entities of a DXF file, joins them into closed contours and writes them as text lines
// "code;x;y[;xc;yc]" (0 opens a contour, 1 is a point, 2 and 3 are clockwise and counter-clockwise
// arcs to that point around xc, yc), the outline (the contour with the largest area) first and the
// holes after it. It reads no DWG, and the licence key and the options unlock nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace RalneVo.DxfLibrary.v2
{
    internal class Converte {

        // Two end points closer than this are joined.
        const double Tolerance = 0.001;

        // One line or arc of a contour, from (x1,y1) to (x2,y2). An arc turns around (xc,yc);
        // an arc that ends where it starts is a full circle.
        class Segment {
            internal double x1, y1, x2, y2, xc, yc;
            internal bool arc, ccw;

            internal Segment Reversed() {
                return new Segment { x1 = x2, y1 = y2, x2 = x1, y2 = y1, xc = xc, yc = yc, arc = arc, ccw = !ccw };
            }
        }

        internal string LicenseKey { set { } }

        internal bool DWG_Key { get { return false; } }

        // The options tune the maker's converter; this one reads every file the same way.
        internal void InitMode(string mode1, string mode2, string mode3) { }

        internal bool DxfToTxt(string dxfPath, string txtPath, ref string report) {
            List<Segment> segments = new List<Segment>();
            try {
                string[] lines = File.ReadAllLines(dxfPath);
                string section = "", type = "";
                var groups = new List<KeyValuePair<int, string>>();
                // The file is a list of pairs: a group code line, then its value line. Code 0
                // starts the next entity, so the one collected so far is complete.
                for (int i = 0; i + 1 < lines.Length; i += 2) {
                    int code = int.Parse(lines[i].Trim(), CultureInfo.InvariantCulture);
                    string value = lines[i + 1].Trim();
                    if (code == 0) {
                        if (section == "ENTITIES") AddEntity(type, groups, segments);
                        type = value;
                        groups.Clear();
                        if (type == "ENDSEC") section = "";
                    } else if (code == 2 && type == "SECTION") section = value;
                    else groups.Add(new KeyValuePair<int, string>(code, value));
                }
            } catch (Exception ex) {
                report = "DXF file not read: " + ex.Message;
                return false;
            }
            List<List<Segment>> contours = JoinContours(segments);
            if (contours.Count == 0) {
                report = "DXF file holds no closed contour";
                return false;
            }
            int outline = 0;
            for (int i = 1; i < contours.Count; ++i)
                if (Math.Abs(Area(contours[i])) > Math.Abs(Area(contours[outline]))) outline = i;
            contours.Insert(0, contours[outline]);
            contours.RemoveAt(outline + 1);
            try {
                using (StreamWriter sw = new StreamWriter(txtPath)) {
                    foreach (List<Segment> contour in contours) {
                        string start = Num(contour[0].x1) + ";" + Num(contour[0].y1);
                        sw.WriteLine("0;" + start);
                        sw.WriteLine("1;" + start);
                        // The last segment ends on the start point itself, which closes the contour.
                        for (int i = 0; i < contour.Count; ++i) {
                            Segment s = contour[i];
                            string end = i == contour.Count - 1 ? start : Num(s.x2) + ";" + Num(s.y2);
                            if (s.arc) sw.WriteLine((s.ccw ? "3;" : "2;") + end + ";" + Num(s.xc) + ";" + Num(s.yc));
                            else sw.WriteLine("1;" + end);
                        }
                    }
                }
            } catch (Exception ex) {
                report = "Text file not written: " + ex.Message;
                return false;
            }
            return true;
        }

        static string Num(double v) {
            return v.ToString("0.##########", CultureInfo.InvariantCulture);
        }

        static double Value(List<KeyValuePair<int, string>> groups, int code) {
            foreach (var g in groups)
                if (g.Key == code) return double.Parse(g.Value, CultureInfo.InvariantCulture);
            return 0.0;
        }

        // Adds the segments of one entity. ARC angles are degrees, counter-clockwise from start
        // to end; an LWPOLYLINE bulge (code 42) is tan(θ/4) of the arc from its vertex to the next,
        // positive counter-clockwise.
        static void AddEntity(string type, List<KeyValuePair<int, string>> groups, List<Segment> segments) {
            switch (type) {
                case "LINE":
                    AddSegment(segments, new Segment { x1 = Value(groups, 10), y1 = Value(groups, 20), x2 = Value(groups, 11), y2 = Value(groups, 21) });
                    break;
                case "ARC":
                case "CIRCLE": {
                    double xc = Value(groups, 10), yc = Value(groups, 20), r = Value(groups, 40);
                    double a1 = Value(groups, 50) * Math.PI / 180.0;
                    double a2 = type == "ARC" ? Value(groups, 51) * Math.PI / 180.0 : a1;
                    if (r <= Tolerance) break;
                    segments.Add(new Segment { x1 = xc + r * Math.Cos(a1), y1 = yc + r * Math.Sin(a1), x2 = xc + r * Math.Cos(a2), y2 = yc + r * Math.Sin(a2), xc = xc, yc = yc, arc = true, ccw = true });
                    break;
                }
                case "LWPOLYLINE": {
                    var vertices = new List<double[]>();
                    bool closed = false;
                    foreach (var g in groups) {
                        if (g.Key == 10) vertices.Add(new double[] { double.Parse(g.Value, CultureInfo.InvariantCulture), 0.0, 0.0 });
                        else if ((g.Key == 20 || g.Key == 42) && vertices.Count > 0)
                            vertices[vertices.Count - 1][g.Key == 20 ? 1 : 2] = double.Parse(g.Value, CultureInfo.InvariantCulture);
                        else if (g.Key == 70) closed = (int.Parse(g.Value, CultureInfo.InvariantCulture) & 1) != 0;
                    }
                    int n = closed ? vertices.Count : vertices.Count - 1;
                    for (int i = 0; i < n; ++i) {
                        double[] p = vertices[i], q = vertices[(i + 1) % vertices.Count];
                        Segment s = new Segment { x1 = p[0], y1 = p[1], x2 = q[0], y2 = q[1] };
                        // The centre lies off the chord's midpoint, along its left normal, by
                        // (1 - b²) / 4b of the chord.
                        if (Math.Abs(p[2]) > 1e-9) {
                            double k = (1.0 - p[2] * p[2]) / (4.0 * p[2]);
                            s.arc = true;
                            s.ccw = p[2] > 0.0;
                            s.xc = (p[0] + q[0]) / 2.0 - k * (q[1] - p[1]);
                            s.yc = (p[1] + q[1]) / 2.0 + k * (q[0] - p[0]);
                        }
                        AddSegment(segments, s);
                    }
                    break;
                }
            }
        }

        // A segment with no length is dropped.
        static void AddSegment(List<Segment> segments, Segment s) {
            if (Distance(s.x1, s.y1, s.x2, s.y2) > Tolerance) segments.Add(s);
        }

        static double Distance(double xa, double ya, double xb, double yb) {
            return Math.Sqrt((xb - xa) * (xb - xa) + (yb - ya) * (yb - ya));
        }

        // Each chain grows from its last end point by the nearest free segment end (turned round
        // when it is the segment's end) until it comes back to its start. A chain that stops
        // open is dropped.
        static List<List<Segment>> JoinContours(List<Segment> segments) {
            var contours = new List<List<Segment>>();
            bool[] used = new bool[segments.Count];
            for (int i = 0; i < segments.Count; ++i) {
                if (used[i]) continue;
                used[i] = true;
                var chain = new List<Segment> { segments[i] };
                while (true) {
                    Segment last = chain[chain.Count - 1];
                    if (Distance(last.x2, last.y2, chain[0].x1, chain[0].y1) <= Tolerance) { contours.Add(chain); break; }
                    int best = -1;
                    bool reverse = false;
                    double dBest = Tolerance;
                    for (int j = 0; j < segments.Count; ++j) {
                        if (used[j]) continue;
                        double d1 = Distance(last.x2, last.y2, segments[j].x1, segments[j].y1);
                        double d2 = Distance(last.x2, last.y2, segments[j].x2, segments[j].y2);
                        if (d1 <= dBest) { best = j; dBest = d1; reverse = false; }
                        if (d2 < dBest) { best = j; dBest = d2; reverse = true; }
                    }
                    if (best < 0) break;
                    used[best] = true;
                    chain.Add(reverse ? segments[best].Reversed() : segments[best]);
                }
            }
            return contours;
        }

        // Signed area (counter-clockwise positive): the polygon of the end points plus, for each
        // arc, the circular segment between its chord and the arc, r²/2 (φ - sin φ).
        static double Area(List<Segment> contour) {
            double area = 0.0;
            foreach (Segment s in contour) {
                area += (s.x1 * s.y2 - s.x2 * s.y1) / 2.0;
                if (!s.arc) continue;
                double phi = Math.Atan2(s.y2 - s.yc, s.x2 - s.xc) - Math.Atan2(s.y1 - s.yc, s.x1 - s.xc);
                if (s.ccw) { while (phi <= 1e-12) phi += 2.0 * Math.PI; }
                else { while (phi >= -1e-12) phi -= 2.0 * Math.PI; }
                double r2 = (s.x1 - s.xc) * (s.x1 - s.xc) + (s.y1 - s.yc) * (s.y1 - s.yc);
                area += r2 / 2.0 * (phi - Math.Sin(phi));
            }
            return area;
        }
    }
}
