using System.Collections.Generic;
using RalneVo.ClsSquare;
using Xunit;
using E = NordeLia.Nesting.TYPE_ERROR_NEST;

namespace CyraDor.Tests
{
    public class SquareEngineTests
    {
        /// <summary>
        /// The defaults give a usable 980 x 680 on a 1000 x 700 sheet with 5 between parts;
        /// Engine(0, 0) lets sizes fit exactly.
        /// </summary>
        static ClassSquare Engine(double margin = 10, double inner = 5)
        {
            var sq = new ClassSquare { IsLicenseKey = true, MarginLeft = margin, MarginRight = margin, MarginBottom = margin, MarginTop = margin, MarginInner = inner };
            sq.FileNew(false);
            return sq;
        }

        static void Row(ClassSquare sq, short id, double l, double h, int n, short rotate = 0, short grain = 0)
        {
            var r = new ClassSquare.NEST_ROW();
            // Initialize runs before the fields are set, so it cannot reset them; Sheet keeps the
            // same order.
            r.Initialize();
            r.nID = id; r.L = l; r.H = h; r.N = n; r.rotate = rotate; r.grain = grain;
            sq.AddRow(r);
        }

        /// <summary>
        /// n 0 puts no cap on the sheets: ten 400 x 300 parts fill three of them.
        /// </summary>
        static void Sheet(ClassSquare sq, short id, double l, double h, int n = 0, short grain = 0, short fiber = 0)
        {
            var s = new ClassSquare.NEST_SHEET();
            s.Initialize();
            s.nID = id; s.L = l; s.H = h; s.N = n; s.grain = grain; s.fiber = fiber;
            sq.AddSheet(s);
        }

        // Boxes of every reported layout, with its repetition
        static List<(ClassSquare.NEST_BOX[] boxes, int repeat)> Pallets(ClassSquare sq)
        {
            var list = new List<(ClassSquare.NEST_BOX[], int)>();
            int id = 0, item = 0, nParts = 0, repeat = 0; double area = 0; bool pallet = false;
            // GetPallet returns false past the last layout, which ends the loop; repeat is how
            // many sheets share that layout.
            for (int i = 0; sq.GetPallet(i, ref id, ref item, ref area, ref nParts, ref pallet, ref repeat); i++)
            {
                var boxes = new ClassSquare.NEST_BOX[nParts];
                // This overload reads box k of layout i, and every box must be readable.
                for (int k = 0; k < nParts; k++) Assert.True(sq.GetPallet(i, k, ref boxes[k]));
                list.Add((boxes, repeat));
            }
            return list;
        }

        [Fact]
        public void PlacesAllRowsInsideMarginsApartBySpacing()
        {
            var sq = Engine();
            Row(sq, 1, 300, 200, 4, rotate: 1);
            Row(sq, 2, 150, 100, 9);
            Sheet(sq, 1, 1000, 700);
            Assert.Equal(E.ERR_NONE, sq.Compute());
            var pallets = Pallets(sq);
            // All 13 parts fit one sheet.
            Assert.Single(pallets);
            var b = pallets[0].boxes;
            Assert.Equal(4, System.Array.FindAll(b, x => x.nID == 1).Length);
            Assert.Equal(9, System.Array.FindAll(b, x => x.nID == 2).Length);
            for (int i = 0; i < b.Length; i++)
            {
                var row = new ClassSquare.NEST_ROW();
                Assert.True(sq.GetRow(b[i].nID, ref row));
                // the footprint is the row turned by 90° when rotated
                Assert.Equal(b[i].rotation ? row.H : row.L, b[i].qXu - b[i].qXl, 6);
                Assert.Equal(b[i].rotation ? row.L : row.H, b[i].qYu - b[i].qYl, 6);
                // Inside the margin of 10 on the 1000 x 700 sheet.
                Assert.True(b[i].qXl >= 10 - 1e-6 && b[i].qYl >= 10 - 1e-6 && b[i].qXu <= 990 + 1e-6 && b[i].qYu <= 690 + 1e-6);
                // Any two boxes must be at least the spacing of 5 apart on one axis.
                for (int j = 0; j < i; j++)
                    Assert.True(b[i].qXl >= b[j].qXu + 5 - 1e-6 || b[j].qXl >= b[i].qXu + 5 - 1e-6 ||
                                b[i].qYl >= b[j].qYu + 5 - 1e-6 || b[j].qYl >= b[i].qYu + 5 - 1e-6, $"boxes {i} and {j} closer than the spacing");
            }
        }

        [Fact]
        public void QuantityBeyondOneSheetFillsMoreSheetsAndCollapsesIdenticalOnes()
        {
            // 4 parts fit a sheet (2 x 2): 10 parts take 3 sheets, the first two alike
            var sq = Engine();
            // Usable 980 x 680: 400 + 5 + 400 = 805 across and 300 + 5 + 300 = 605 up, so 4 per
            // sheet, giving 4, 4 and 2.
            Row(sq, 1, 400, 300, 10);
            Sheet(sq, 7, 1000, 700);
            Assert.Equal(E.ERR_NONE, sq.Compute());
            var pallets = Pallets(sq);
            // The two full sheets collapse into one layout with repeat 2.
            Assert.Equal(2, sq.NumPallet);
            Assert.Equal((4, 2), (pallets[0].boxes.Length, pallets[0].repeat));
            Assert.Equal((2, 1), (pallets[1].boxes.Length, pallets[1].repeat));
            sq.ExplodeSheetRepetition = true;
            // Exploded, each sheet counts on its own.
            Assert.Equal(3, sq.NumPallet);

            // a sheet with quantity 2 leaves 2 parts out
            sq = Engine();
            Row(sq, 1, 400, 300, 10);
            // 2 sheets x 4 = 8 placed, yet Compute still answers ERR_NONE.
            Sheet(sq, 7, 1000, 700, n: 2);
            Assert.Equal(E.ERR_NONE, sq.Compute());
            pallets = Pallets(sq);
            Assert.Equal((1, 4, 2), (pallets.Count, pallets[0].boxes.Length, pallets[0].repeat));
        }

        [Fact]
        public void RotatesOnlyWhenTheRowAllows()
        {
            // 800 x 100 fits the 300 x 1000 sheet only turned
            var sq = Engine(0, 0);
            // Without rotate, the 800 side cannot lie along the 300 side.
            Row(sq, 1, 800, 100, 2);
            Sheet(sq, 1, 300, 1000);
            Assert.Equal(E.ERR_NONE_SOLUTION, sq.Compute());
            Assert.False(sq.IsNested);

            sq = Engine(0, 0);
            // Turned, two 100 x 800 boxes stand side by side in 200 of the 300.
            Row(sq, 1, 800, 100, 2, rotate: 1);
            Sheet(sq, 1, 300, 1000);
            Assert.Equal(E.ERR_NONE, sq.Compute());
            var b = Pallets(sq)[0].boxes;
            Assert.Equal(2, b.Length);
            // Exact == holds here because every size is a whole number.
            Assert.All(b, x => Assert.True(x.rotation && x.qXu - x.qXl == 100 && x.qYu - x.qYl == 800));
        }

        [Theory]
        [InlineData(1, 250, 320, false)]
        [InlineData(2, 320, 250, true)]
        public void GrainOfRowFollowsGrainOfSheet(short sheetGrain, double l, double h, bool rotated)
        {
            // grain along L; the other way 4 parts of 150 x 100 would fit one sheet, this way 3
            var sq = Engine(0, 0);
            Row(sq, 1, 150, 100, 4, rotate: 1, grain: 1);
            // Sheet grain 1 on 250 x 320: unturned, 1 across x 3 up = 3, where turned would give 2
            // x 2 = 4. Sheet grain 2 on 320 x 250: turned, 3 across x 1 up = 3, where unturned
            // would give 2 x 2 = 4. The spacing is 0.
            Sheet(sq, 1, l, h, grain: sheetGrain);
            Assert.Equal(E.ERR_NONE, sq.Compute());
            // Every sheet is checked, including the one that takes the fourth part.
            Assert.All(Pallets(sq), p => Assert.All(p.boxes, x => Assert.Equal(rotated, x.rotation)));
        }

        [Fact]
        public void AnswersEmptyMismatchAndLicenceCodes()
        {
            var sq = Engine();
            Sheet(sq, 1, 1000, 700);
            // No rows.
            Assert.Equal(E.ERR_RECT_EMPTY, sq.Compute());
            sq = Engine();
            Row(sq, 1, 100, 100, 1);
            // Rows but no sheet.
            Assert.Equal(E.ERR_SHEET_EMPTY, sq.Compute());
            Sheet(sq, 1, 1000, 700, fiber: 3);
            // A fiber 3 sheet fails the match while MatchType is on; with it off, the same job
            // nests.
            Assert.Equal(E.ERR_SHEET_MATCH, sq.Compute());
            sq.MatchType = false;
            Assert.Equal(E.ERR_NONE, sq.Compute());

            // the licence event answers for the key on every run
            sq.License += (ref bool bIs, ref bool bIsTs) => bIs = false;
            Assert.Equal(E.ERR_LICENSE, sq.Compute());
            // A failed run clears the nested state that the earlier run left.
            Assert.False(sq.IsNested);
            // A fresh engine has no key.
            Assert.Equal(E.ERR_LICENSE, new ClassSquare().Compute());
        }

        // Nesting's square path, from the job ClassData builds to the results it reads back from the
        // pallets. The test starts behind the licence check: it sets the key state the check reads.
        [Fact]
        public void NestingReadsTheSquareResultsFromThePallets()
        {
            var n = new NordeLia.Nesting();
            // Settings go between IniSettings and EndSettings; sheets and parts go between their
            // own Ini and End calls.
            n.IniSettings(0, true, false); n.MarginOuter = 10; n.MarginInner = 4; n.EndSettings();
            n.IniSetSheet(true);
            var s = new NordeLia.NestSheet(); s.Initialize(1); s.L = 1000; s.H = 500; s.N = 3;
            Assert.Equal(NordeLia.NestErrors.ErrorNone, n.AddSheet(s));
            n.EndSetSheet();
            n.IniSetPart(true);
            var p = new NordeLia.NestPart(); p.Initialize(1); p.L = 300; p.H = 200; p.N = 5;
            Assert.Equal(NordeLia.NestErrors.ErrorNone, n.AddPart(p));
            // Initialize(2) clears the values left from part 1 before p is filled again.
            p.Initialize(2); p.L = 100; p.H = 50; p.N = 5; p.ID_parent = 1;   // rides inside part 1's box
            Assert.Equal(NordeLia.NestErrors.ErrorNone, n.AddPart(p));
            n.EndSetPart();
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            object data = typeof(NordeLia.Nesting).GetField("_data", flags).GetValue(n);
            // GetField returns null if either name changes, and this line then throws.
            foreach (var key in new[] { "isKey", "isKeyLoaded" }) data.GetType().GetField(key, flags).SetValue(data, true);

            Assert.Equal(NordeLia.NestErrors.ErrorNone, n.Compute(0, false, false));
            Assert.True(n.IsComputed);
            int idSheet = 0, item = 0, places = 0, repeat = 0; double area = 0;
            var boxes = new List<NordeLia.NestBox>();
            for (int r = 0; n.ReadResult(r, ref idSheet, ref item, ref area, ref places, ref repeat); r++)
            {
                Assert.Equal(1, idSheet);
                var box = new NordeLia.NestBox();
                for (int k = 0; n.ReadPartInResult(r, k, ref box); k++)
                {
                    // Each box counts once per repeated sheet.
                    for (int t = 0; t < repeat; t++) boxes.Add(box);
                    // Each part 1 box carries exactly one part 2.
                    Assert.Equal(1, box.CountSlave);
                    var added = new NordeLia.NestBox();
                    Assert.True(n.ReadAddedPartInResult(0, ref added));
                    Assert.Equal(2, added.ID);
                }
            }
            // All 5 of part 1, counted across repeats.
            Assert.Equal(5, boxes.Count);
            // No box starts inside the outer margin of 10.
            Assert.All(boxes, b => Assert.True(b.ID == 1 && b.X >= 10 && b.Y >= 10));
            Assert.Equal(5, n.ReadNumPartInResult(-1, 1));
            Assert.Equal(10, n.ReadNumPartInResult(-1, 0));    // with the parts riding along
        }
    }
}
