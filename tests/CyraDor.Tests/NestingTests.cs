using System;
using System.IO;
using System.Linq;
using NordeLia;
using Xunit;

namespace CyraDor.Tests
{
    // The library's own jobs, called as a caller calls them: through Nesting alone.
    public class NestingTests
    {
        // One 100 x 50 part with a half-circle bulge on its right side and a round hole.
        static void AddBracket(Nesting n, int id, string label)
        {
            var p = new NestPart();
            p.Initialize(id);
            p.L = 125; p.H = 50; p.S = 2; p.N = 3; p.Nmax = 5; p.Label = label; p.Fiber = 4; p.Colour = 7;
            p.Order = 2; p.Grain = 1; p.Rotate = 2; p.Mirror = 3; p.UseIsle = true; p.AutoPair = true; p.AutoGrid = true;
            Assert.Equal(NestErrors.ErrorNone, n.AddPart(p));
            Assert.True(n.IniGeometry(id, false, 0, 0));
            Assert.Equal(NestErrors.ErrorNone, n.AddToGeometry_Line(100, 0));
            Assert.Equal(NestErrors.ErrorNone, n.AddToGeometry_Arc(100, 50, 100, 25, true));
            Assert.Equal(NestErrors.ErrorNone, n.AddToGeometry_Line(0, 50));
            Assert.Equal(NestErrors.ErrorNone, n.AddToGeometry_Line(0, 0));
            Assert.True(n.IniGeometry(id, true, 30, 25));
            Assert.Equal(NestErrors.ErrorNone, n.AddToGeometry_Circle(40, 25, false));
            Assert.True(n.EndGeometry());
        }

        static void AddPlate(Nesting n, int id)
        {
            var s = new NestSheet();
            s.Initialize(id);
            s.L = 1000; s.H = 500; s.S = 2; s.N = 4; s.Label = "Plate " + id; s.Fiber = 4; s.Colour = 7; s.Order = 1; s.Grain = 2;
            Assert.Equal(NestErrors.ErrorNone, n.AddSheet(s));
            Assert.True(n.IniGeometry(id, false, 0, 0));
            foreach (var pt in new[] { new[] { 1000.0, 0 }, new[] { 1000.0, 500 }, new[] { 0.0, 500 }, new[] { 0.0, 0 } })
                Assert.Equal(NestErrors.ErrorNone, n.AddToGeometry_Line(pt[0], pt[1]));
            Assert.True(n.EndGeometry());
        }

        // Every contour of an item as "type isle x y xc yc" lines.
        static string[] Geometry(Nesting n, int mode, int id)
        {
            var g = new NestGeometry();
            var lines = new System.Collections.Generic.List<string>();
            for (int c = 0; n.ReadGeometry(mode, id, c, 0, ref g) == NestErrors.ErrorNone; c++)
                for (int e = 0; n.ReadGeometry(mode, id, c, e, ref g) == NestErrors.ErrorNone; e++)
                    lines.Add($"{g.Type} {g.Isle} {g.X} {g.Y} {g.Xc} {g.Yc}");
            return lines.ToArray();
        }

        [Fact]
        public void SettingsReadBackAndConvertBetweenUnits()
        {
            var n = new Nesting();
            Assert.Equal(30, n.TimeNesting);
            Assert.Equal(0.1, n.MinResolution);
            Assert.True(n.IniSettings(0, true, false));
            n.CutterDiameter = 25.4; n.MarginLeft = 10; n.MarginRight = 12; n.MarginBottom = 5; n.MarginTop = 6;
            n.MarginInner = 2; n.Direction = -1; n.Corner = 2; n.PartSortMode = 1; n.SolutionMaxScrap = 3;
            n.SolutionExpected = 80; n.OverrunPolygon = true; n.OverrunSheet = false; n.ExtraFiller = true;
            n.UseOrderPart = false; n.UseOrderSheet = false; n.MatchType = false; n.MatchColor = false;
            n.RctMinimize = false; n.TimeNesting = 45; n.ConcaveDimension = -2; n.OverrunSecurity = 0.5;
            Assert.True(n.EndSettings());
            n.MarginLeft = 99;  // outside the setting phase: ignored
            Assert.Equal(new object[] { 25.4, 10.0, 12.0, 5.0, 6.0, 2.0, (short)1, (short)2, (short)1, 3.0, 80.0, true, false, true, false, false, false, false, false, 45, 2.0, 0.5 },
                new object[] { n.CutterDiameter, n.MarginLeft, n.MarginRight, n.MarginBottom, n.MarginTop, n.MarginInner, n.Direction, n.Corner,
                    n.PartSortMode, n.SolutionMaxScrap, n.SolutionExpected, n.OverrunPolygon, n.OverrunSheet, n.ExtraFiller, n.UseOrderPart,
                    n.UseOrderSheet, n.MatchType, n.MatchColor, n.RctMinimize, n.TimeNesting, n.ConcaveDimension, n.OverrunSecurity });

            // To inches with conversion: lengths scale, the rest stays.
            n.IniSettings(1, false, true); n.EndSettings();
            Assert.Equal(1, n.Unit);
            Assert.Equal(1.0, n.CutterDiameter, 9);
            Assert.Equal(10 / 25.4, n.MarginLeft, 9);
            Assert.Equal(0.1 / 25.4, n.MinResolution, 9);
            Assert.Equal(3.0, n.SolutionMaxScrap);
            // Back without conversion: only the unit changes; Clear restores the defaults of the unit.
            n.IniSettings(0, false, false); n.EndSettings();
            Assert.Equal(1.0, n.CutterDiameter, 9);
            n.IniSettings(1, true, false); n.EndSettings();
            Assert.Equal(new object[] { 0.0, 0.0, true, 30 }, new object[] { n.CutterDiameter, n.MarginLeft, n.UseOrderPart, n.TimeNesting });
            Assert.Equal(0.1 / 25.4, n.MinResolution, 9);
        }

        [Fact]
        public void PartsWithGeometryAreAddedEditedReadAndRemoved()
        {
            var n = new Nesting();
            Assert.True(n.IniSetPart(true));
            AddBracket(n, 1, "Bracket");
            AddBracket(n, 2, "Other");
            var p = new NestPart(); var size = new NestSize();
            Assert.Equal(NestErrors.ErrorNone, n.ReadPart(1, ref p, ref size));
            p.N = 8;
            Assert.Equal(NestErrors.ErrorNone, n.WritePart(p));
            Assert.Equal(NestErrors.ErrorNone, n.RemovePart(2, false));
            Assert.True(n.EndSetPart());

            Assert.Equal(1, n.CountPart);
            Assert.Equal(NestErrors.ErrorNone, n.ReadPartIndex(0, ref p, ref size));
            Assert.Equal(new object[] { 1, "Bracket", 8, 0.0, 0.0, 125.0, 50.0 }, new object[] { p.ID, p.Label, p.N, size.LX, size.LY, size.HX, size.HY });
            Assert.Equal(new[] { "0 False 0 0 0 0", "1 False 100 0 0 0", "3 False 100 50 100 25", "1 False 0 50 0 0", "1 False 0 0 0 0",
                "0 True 30 25 0 0", "2 True 30 25 40 25" }, Geometry(n, 0, 1));

            // Keeping the entry but dropping its contours.
            n.IniSetPart(false);
            Assert.Equal(NestErrors.ErrorNone, n.RemovePart(1, true));
            n.EndSetPart();
            Assert.Empty(Geometry(n, 0, 1));
            Assert.Equal(1, n.CountPart);
        }

        [Fact]
        public void PartAndGeometryMistakesAnswerTheirCodes()
        {
            var n = new Nesting();
            var p = new NestPart();
            p.Initialize(1);
            Assert.Equal(NestErrors.ErrorContext, n.AddPart(p));              // outside IniSetPart
            n.IniSetPart(true);
            Assert.Equal(NestErrors.ErrorNone, n.AddPart(p));
            Assert.Equal(NestErrors.ErrorUnexpected, n.AddPart(p));           // same ID
            p.ID = 2; p.N = 1000;
            Assert.Equal(NestErrors.ErrorPartsTomany, n.AddPart(p));
            Assert.Equal(NestErrors.ErrorContext, n.AddToGeometry_Line(1, 1)); // outside IniGeometry
            Assert.False(n.IniGeometry(9, false, 0, 0));                       // no such part
            Assert.True(n.IniGeometry(1, false, 0, 0));
            Assert.Equal(NestErrors.ErrorInGeometry, n.AddToGeometry_Line(0.05, 0)); // repeated point
            Assert.Equal(NestErrors.ErrorNone, n.AddToGeometry_Line(10, 0));
            Assert.Equal(NestErrors.ErrorInGeometry, n.AddToGeometry_Arc(20, 0, 12, 3, true)); // end off the circle
            Assert.Equal(NestErrors.ErrorUnexpected, n.AddToGeometry(new NestGeometry { Type = 0, X = 10, Y = 10 }));
            Assert.Equal(NestErrors.ErrorNone, n.AddToGeometry(new NestGeometry { Type = 1, X = 10, Y = 10 }));
            Assert.Equal(NestErrors.ErrorNone, n.AddToGeometry_Line(0, 0));
            Assert.True(n.EndGeometry());
            Assert.False(n.IniGeometry(1, false, 0, 0));                       // a second outline
            Assert.True(n.EndSetPart());
            n.IniSetPart(true);
            Assert.False(n.EndSetPart());
            Assert.Equal(NestErrors.ErrorPartsEmpty, n.LastError);
        }

        [Fact]
        public void SheetsAreAddedEditedReadAndRemoved()
        {
            var n = new Nesting();
            Assert.True(n.IniSetSheet(true));
            AddPlate(n, 1);
            AddPlate(n, 2);
            var s = new NestSheet(); var size = new NestSize();
            Assert.Equal(NestErrors.ErrorNone, n.ReadSheet(2, ref s, ref size));
            s.N = 101;
            Assert.Equal(NestErrors.ErrorSheetsTomany, n.WriteSheet(s));
            s.N = 9;
            Assert.Equal(NestErrors.ErrorNone, n.WriteSheet(s));
            Assert.Equal(NestErrors.ErrorNone, n.RemoveSheet(1, false));
            // A sheet contour of one bare point is refused when it ends.
            Assert.True(n.IniGeometry(2, true, 10, 10));
            Assert.False(n.EndGeometry());
            Assert.Equal(NestErrors.ErrorInGeometry, n.LastError);
            Assert.True(n.EndSetSheet());

            Assert.Equal(1, n.CountSheet);
            Assert.Equal(NestErrors.ErrorNone, n.ReadSheetIndex(0, ref s, ref size));
            Assert.Equal(new object[] { 2, 9, "Plate 2", 1000.0, 500.0 }, new object[] { s.ID, s.N, s.Label, size.HX, size.HY });
            Assert.Equal(new[] { "0 False 0 0 0 0", "1 False 1000 0 0 0", "1 False 1000 500 0 0", "1 False 0 500 0 0", "1 False 0 0 0 0" },
                Geometry(n, 1, 2).Take(5));
        }

        [Fact]
        public void ProjectFileGivesBackSettingsPartsSheetsAndGeometry()
        {
            var n = new Nesting();
            n.IniSettings(1, true, false);
            n.CutterDiameter = 0.25; n.MarginLeft = 0.5; n.MarginRight = 0.6; n.MarginBottom = 0.7; n.MarginTop = 0.8; n.MarginInner = 0.1;
            n.MinResolution = 0.002; n.OverrunSecurity = 0.03; n.Direction = 1; n.Corner = 3; n.PartSortMode = 1; n.SolutionMaxScrap = 4;
            n.SolutionExpected = 60; n.OverrunPolygon = true; n.OverrunSheet = false; n.ExtraFiller = true; n.UseOrderPart = false;
            n.UseOrderSheet = false; n.MatchType = false; n.MatchColor = false; n.RctMinimize = false; n.TimeNesting = 50; n.ConcaveDimension = 0.4;
            n.EndSettings();
            n.IniSetSheet(true); AddPlate(n, 3); n.EndSetSheet();
            n.IniSetPart(true); AddBracket(n, 5, "Bracket"); n.EndSetPart();
            string path = Path.GetTempFileName();
            Assert.Equal(NestErrors.ErrorNone, n.SaveProject(path, true));

            var m = new Nesting();
            Assert.Equal(NestErrors.ErrorNone, m.LoadProject(path, true));
            File.Delete(path);
            Func<Nesting, object[]> settings = x => new object[] { x.Unit, x.CutterDiameter, x.MarginLeft, x.MarginRight, x.MarginBottom, x.MarginTop,
                x.MarginInner, x.MinResolution, x.OverrunSecurity, x.Direction, x.Corner, x.PartSortMode, x.SolutionMaxScrap, x.SolutionExpected,
                x.OverrunPolygon, x.OverrunSheet, x.ExtraFiller, x.UseOrderPart, x.UseOrderSheet, x.MatchType, x.MatchColor, x.RctMinimize,
                x.TimeNesting, x.ConcaveDimension };
            Assert.Equal(settings(n), settings(m));

            var p = new NestPart(); var q = new NestPart(); var size = new NestSize();
            n.ReadPart(5, ref p, ref size); m.ReadPart(5, ref q, ref size);
            Assert.Equal(p.ToString(), q.ToString());
            Assert.Equal("Bracket", q.Label);
            var s = new NestSheet(); var t = new NestSheet();
            n.ReadSheet(3, ref s, ref size); m.ReadSheet(3, ref t, ref size);
            Assert.Equal(s.ToString(), t.ToString());
            Assert.Equal("Plate 3", t.Label);
            Assert.Equal(Geometry(n, 0, 5), Geometry(m, 0, 5));
            Assert.Equal(Geometry(n, 1, 3), Geometry(m, 1, 3));
            Assert.Equal(NestErrors.ErrorIOfile, m.LoadProject(path, true));

            // with a hole still open the project is not saved: its reads would all fail
            m.IniSetPart(false); m.IniGeometry(5, true, 10, 10);
            Assert.Equal(NestErrors.ErrorContext, m.SaveProject(path, true));
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void EveryErrorHasItsOwnText()
        {
            var n = new Nesting();
            var texts = Enum.GetValues(typeof(NestErrors)).Cast<NestErrors>().Skip(1).Select(n.ErrorMessage).ToArray();
            Assert.Equal(15, texts.Distinct().Count(t => t.Length > 0));
            Assert.Equal("", n.ErrorMessage(NestErrors.ErrorNone));
        }

        [Fact]
        public void WithoutTheKeyTheLicensedCallsAreRefused()
        {
            var n = new Nesting();
            Assert.False(n.IsSquareEnabled);
            Assert.False(n.IsShapeEnabled);
            n.IniSetSheet(true); AddPlate(n, 1); n.EndSetSheet();
            n.IniSetPart(true); AddBracket(n, 1, "Bracket"); n.EndSetPart();
            string dir = Path.GetTempPath();
            Assert.Equal(NestErrors.ErrorLicense, n.Compute(0, false, false));
            Assert.Equal(NestErrors.ErrorLicense, n.Compute(1, true, false));
            Assert.False(n.IsComputed);
            Assert.False(n.CanRetry);
            Assert.Equal(NestErrors.ErrorUnexpected, n.RetryCompute(false, false));
            Assert.Equal(NestErrors.ErrorLicense, n.SaveSolution(Path.Combine(dir, "nordelia-test.xml")));
            Assert.Equal(NestErrors.ErrorLicense, n.SaveSolutionDXF(Path.Combine(dir, "nordelia-test.dxf"), true, "Segments"));
            // The converter exists only with the licence's nesting level.
            Assert.Equal(NestErrors.ErrorUnexpected, n.ReadShape(Path.Combine(dir, "nordelia-test.dxf")));
            Assert.Equal("", n.ShapeExtension);
        }
    }
}
