using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using RalneVo.ClsShape;
using Xunit;
using E = NordeLia.Nesting.TYPE_ERROR_NEST;

namespace CyraDor.Tests
{
    public class ShapeEngineTests
    {
        /// <summary>
        /// Must match the Job options (Distance 2, Margine 5) and the default sheet, so vertices
        /// have to lie in [5, 395] x [5, 295].
        /// </summary>
        const double Margin = 5, Spacing = 2, W = 400, H = 300;

        /// <summary>
        /// InvariantCulture keeps the decimal point a dot whatever the machine's culture, so the
        /// engine reads the numbers meant here.
        /// </summary>
        static string Pt(double x, double y, string arc = "") =>
            string.Format(CultureInfo.InvariantCulture, "<shapeRectContour X=\"{0}\" Y=\"{1}\"{2}/>", x, y, arc);

        /// <summary>
        /// The L is 164 x 134 with arms 40 wide, which leaves a 124 x 94 notch; the 120 x 90 frame
        /// fits it with 2 to spare on each side.
        /// </summary>
        static readonly string L = "<PART Id=\"1\" Num=\"1\" Rotation=\"1\">" + Pt(0, 0) + Pt(164, 0) + Pt(164, 40) + Pt(40, 40) + Pt(40, 134) + Pt(0, 134) + "</PART>";
        /// <summary>
        /// {0} is the frame's quantity: 2 in the default job, 1 on the tight sheet. The 80 x 50
        /// hole holds the four 30 x 20 rectangles: 2 + 30 + 2 + 30 + 2 = 66 across, 2 + 20 + 2 + 20
        /// + 2 = 46 up.
        /// </summary>
        const string Frame = "<PART Id=\"5\" Num=\"{0}\" Rotation=\"1\"><shapeRectContour Width=\"120\" Height=\"90\"/>" +
            "<shapeOtherContour Width=\"80\" Height=\"50\" XOrigin=\"20\" YOrigin=\"20\"/></PART>";
        const string Small = "<PART Id=\"6\" Num=\"4\" Rotation=\"1\"><shapeRectContour Width=\"30\" Height=\"20\"/></PART>";

        // sheet 400 x 300 with margin 5, spacing 2: an L, rectangles, a triangle, a circle of two arcs, a frame with a hole
        static string Job(string sheet = "<SHEETS Id=\"1\" Num=\"1\" Width=\"400\" Height=\"300\"/>", string parts = null, string options = "") =>
            "<MAKETUBE><NESTING version=\"1\"><OPTIONS><Unit>0</Unit><Distance>2</Distance><Margine>5</Margine>" + options + "</OPTIONS>" + sheet + (parts ?? L +
            "<PART Id=\"2\" Num=\"3\" Rotation=\"1\"><shapeRectContour Width=\"100\" Height=\"50\"/></PART>" +
            "<PART Id=\"3\" Num=\"2\" Rotation=\"2\">" + Pt(0, 0) + Pt(80, 0) + Pt(40, 60) + "</PART>" +
            "<PART Id=\"4\" Num=\"2\" Rotation=\"2\">" + Pt(0, 30) + Pt(60, 30, " bulge=\"30\" arch=\"30\" ccw=\"1\"") + Pt(0, 30, " bulge=\"30\" arch=\"30\" ccw=\"1\"") + "</PART>" +
            string.Format(Frame, 2) + Small) + "</NESTING></MAKETUBE>";

        /// <summary>
        /// Corners run counter-clockwise from (x, y); Box(0, 0, 100, 50) gives (0, 0), (100, 0),
        /// (100, 50), (0, 50).
        /// </summary>
        static double[][] Box(double x, double y, double w, double h) =>
            new[] { new[] { x, y }, new[] { x + w, y }, new[] { x + w, y + h }, new[] { x, y + h } };

        // the parts as the test knows them: rings (a hole is one more ring)
        static readonly Dictionary<int, double[][][]> Parts = new Dictionary<int, double[][][]>
        {
            [1] = new[] { new[] { new[] { 0.0, 0 }, new[] { 164.0, 0 }, new[] { 164.0, 40 }, new[] { 40.0, 40 }, new[] { 40.0, 134 }, new[] { 0.0, 134 } } },
            [2] = new[] { Box(0, 0, 100, 50) },
            [3] = new[] { new[] { new[] { 0.0, 0 }, new[] { 80.0, 0 }, new[] { 40.0, 60 } } },
            [4] = new[] { Enumerable.Range(0, 90).Select(i => new[] { 30 + 30 * Math.Cos(i * Math.PI / 45), 30 + 30 * Math.Sin(i * Math.PI / 45) }).ToArray() },
            [5] = new[] { Box(0, 0, 120, 90), Box(20, 20, 80, 50) },
            [6] = new[] { Box(0, 0, 30, 20) },
        };
        /// <summary>
        /// Indexed by part id, so entry 0 is never checked; the other entries equal each PART's Num
        /// in the default job.
        /// </summary>
        static readonly int[] Count = { 0, 1, 3, 2, 2, 2, 4 };

        /// <summary>
        /// licence only switches IsLicenseKey, so a failure test can run an otherwise good job
        /// without a key.
        /// </summary>
        static ClassShape Engine(bool licence = true) =>
            new ClassShape { KeepSettings = true, TimeNesting = 30, StepAngle = 90, ShapeHole = true, CanRetry = true, IsLicenseKey = licence };

        static string Write(string text)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            return path;
        }

        // the placed parts of the result: the outline turned by Rot about the origin, then moved by X, Y; and the in-hole flag
        static List<(int id, double[][][] rings, bool isle)> Placed(string result)
        {
            var doc = new XmlDocument();
            doc.Load(result);
            var list = new List<(int, double[][][], bool)>();
            foreach (XmlNode n in doc.SelectNodes("/Project/NEST_Bin/NEST_Part"))
            {
                // A missing attribute gives a null node, and reading Value then throws.
                Func<string, double> v = a => double.Parse(n.Attributes[a].Value, CultureInfo.InvariantCulture);
                // source is the key into Parts; an id the test does not know throws.
                int id = (int)v("source");
                // Rot is in degrees.
                double a0 = v("Rot") * Math.PI / 180, c = Math.Cos(a0), s = Math.Sin(a0);
                list.Add((id, Parts[id].Select(r => r.Select(p => new[] { p[0] * c - p[1] * s + v("X"), p[0] * s + p[1] * c + v("Y") }).ToArray()).ToArray(),
                    n.Attributes["checkIsle"]?.Value == "true"));
            }
            return list;
        }

        /// <summary>
        /// Even-odd ray cast over all rings. A point in a hole crosses both the outer ring and the
        /// hole, so it counts as outside the material. The division only runs when the edge
        /// straddles p's y, so its divisor is never zero.
        /// </summary>
        static bool Inside(double[][][] rings, double[] p)
        {
            bool inside = false;
            foreach (var r in rings)
                for (int i = 0, j = r.Length - 1; i < r.Length; j = i++)
                    if ((r[i][1] > p[1]) != (r[j][1] > p[1]) && p[0] < (r[j][0] - r[i][0]) * (p[1] - r[i][1]) / (r[j][1] - r[i][1]) + r[i][0])
                        inside = !inside;
            return inside;
        }

        /// <summary>
        /// Distance from p to segment ab with the projection clamped to the segment: p (5, 5), a
        /// (0, 0), b (10, 0) gives t 0.5 and a distance of 5.
        /// </summary>
        static double PointSegment(double[] p, double[] a, double[] b)
        {
            double dx = b[0] - a[0], dy = b[1] - a[1];
            double t = Math.Max(0, Math.Min(1, ((p[0] - a[0]) * dx + (p[1] - a[1]) * dy) / (dx * dx + dy * dy)));
            return Math.Sqrt(Math.Pow(a[0] + t * dx - p[0], 2) + Math.Pow(a[1] + t * dy - p[1], 2));
        }

        /// <summary>
        /// Positive when c lies left of a→b, zero when the three are collinear.
        /// </summary>
        static double Cross(double[] a, double[] b, double[] c) => (b[0] - a[0]) * (c[1] - a[1]) - (b[1] - a[1]) * (c[0] - a[0]);

        // distance between two placed parts, 0 when their outlines cross or one lies in the other's material
        static double Distance(double[][][] p, double[][][] q)
        {
            // Catches one part lying wholly in the other's material, where no edges cross. A part
            // in a hole toggles twice, so it goes on to the edge distances.
            if (p[0].Any(v => Inside(q, v)) || q[0].Any(v => Inside(p, v)))
                return 0;
            double d = double.MaxValue;
            foreach (var r in p)
                foreach (var t in q)
                    for (int i = 0; i < r.Length; i++)
                        for (int j = 0; j < t.Length; j++)
                        {
                            double[] a = r[i], b = r[(i + 1) % r.Length], c = t[j], e = t[(j + 1) % t.Length];
                            // Both products are negative only for a proper crossing; touching
                            // edges give 0 here and then a distance of 0 below.
                            if (Cross(a, b, c) * Cross(a, b, e) < 0 && Cross(c, e, a) * Cross(c, e, b) < 0)
                                return 0;
                            // Segments that do not cross are nearest at one of their four
                            // endpoints.
                            d = Math.Min(d, Math.Min(Math.Min(PointSegment(a, c, e), PointSegment(b, c, e)), Math.Min(PointSegment(c, a, b), PointSegment(e, a, b))));
                        }
            return d;
        }

        static void AssertLayout(string result)
        {
            var placed = Placed(result);
            for (int id = 1; id < Count.Length; id++)
                Assert.Equal(Count[id], placed.Count(p => p.id == id));
            foreach (var p in placed)
                Assert.All(p.rings.SelectMany(r => r), v => Assert.True(v[0] >= Margin && v[0] <= W - Margin && v[1] >= Margin && v[1] <= H - Margin, "part " + p.id + " outside the margin"));
            // the spacing, less the chords of the circle's arcs
            for (int i = 0; i < placed.Count; i++)
                for (int j = 0; j < i; j++)
                    Assert.True(Distance(placed[i].rings, placed[j].rings) >= Spacing - 0.7, "parts " + placed[i].id + " and " + placed[j].id + " overlap");
            // flagged in a hole: exactly the parts whose outline lies in the hole of another placed part
            foreach (var p in placed)
                Assert.True(p.isle == placed.Any(q => q.rings.Length > 1 && p.rings[0].All(v => Inside(new[] { q.rings[1] }, v))), "part " + p.id + " in-hole flag");
        }

        [Fact]
        public void StartPlacesEveryPartInsideTheMarginApartAndRetryGivesALayoutAgain()
        {
            string job = Write(Job()), result = job + ".res";
            var shape = Engine();
            int calls = 0;
            // The handler leaves cancel and pause as they are, so the run goes on; calls shows
            // that progress was reported.
            shape.Progres += (int v, ref bool cancel, ref bool pause) => calls++;
            Assert.Equal(E.ERR_NONE, shape.Start(job, result));
            Assert.True(calls > 0);
            AssertLayout(result);
            // Deleted so that the next check reads what Retry writes, not the file Start left.
            File.Delete(result);
            Assert.Equal(E.ERR_NONE, shape.Retry(result, false));
            AssertLayout(result);

            // a sheet the L just fills: the frame fits only in the L's notch, the small rectangles only in the frame's hole
            job = Write(Job("<SHEETS Id=\"1\" Num=\"1\" Width=\"178\" Height=\"148\"/>", L + string.Format(Frame, 1) + Small));
            Assert.Equal(E.ERR_NONE, Engine().Start(job, result));
            var placed = Placed(result);
            // 1 L, 1 frame and 4 small rectangles.
            Assert.Equal(6, placed.Count);
            // Only the small rectangles sit in a hole; the frame in the L's notch is not flagged.
            Assert.All(placed, p => Assert.Equal(p.id == 6, p.isle));

            // the side margins left zero: the uniform margin holds on every side
            job = Write(Job(options: "<MargineL>0</MargineL><MargineR>0</MargineR><MargineB>0</MargineB><MargineT>0</MargineT>"));
            Assert.Equal(E.ERR_NONE, Engine().Start(job, result));
            AssertLayout(result);
        }

        [Fact]
        public void CancelFromProgresEndsWithReset()
        {
            string job = Write(Job()), result = job + ".res";
            var shape = Engine();
            shape.Progres += (int v, ref bool cancel, ref bool pause) => cancel = true;
            // Cancel is set on the first report.
            Assert.Equal(E.ERR_RESET, shape.Start(job, result));
            Assert.False(File.Exists(result));
        }

        [Theory]
        [InlineData("sheet", (int)E.ERR_SHEET_EMPTY)]
        [InlineData("unreadable", (int)E.ERR_XMLINVALID)]
        [InlineData("licence", (int)E.ERR_LICENSE)]
        public void FailingJobsGiveTheirErrorCode(string fault, int expected)
        {
            // A 0 x 0 sheet, XML cut off mid tag, or a good job with the key off.
            string job = Write(fault == "sheet" ? Job("<SHEETS Id=\"1\" Num=\"1\" Width=\"0\" Height=\"0\"/>") : fault == "unreadable" ? "<MAKETUBE><NESTING" : Job());
            string result = job + ".res";
            Assert.Equal((E)expected, Engine(fault != "licence").Start(job, result));
            // No failure leaves a result file.
            Assert.False(File.Exists(result));
        }
    }
}
