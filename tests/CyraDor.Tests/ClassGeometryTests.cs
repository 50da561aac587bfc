using System.Collections.Generic;
using System.Linq;
using RalneVo.ClsShape.CadClipper;
using RalneVo.ClsShape.GeometryUtil;
using Xunit;
using C2 = Clipper2Lib;

namespace CyraDor.Tests
{
    public class ClassGeometryTests
    {
        /// <summary>
        /// Takes coordinates in x, y pairs; an odd last value is dropped.
        /// </summary>
        static List<IntPoint> Path(params long[] xy)
        {
            return Enumerable.Range(0, xy.Length / 2).Select(i => new IntPoint(xy[2 * i], xy[2 * i + 1])).ToList();
        }

        /// <summary>
        /// Shifts the path so that its point reference lands on to.
        /// </summary>
        static List<IntPoint> Move(List<IntPoint> path, IntPoint to, IntPoint reference)
        {
            return path.ConvertAll(p => new IntPoint(p.X + to.X - reference.X, p.Y + to.Y - reference.Y));
        }

        /// <summary>
        /// Clipper2 sums signed areas, so holes subtract before the sign is dropped.
        /// </summary>
        static double Area(C2.Paths64 paths)
        {
            return System.Math.Abs(C2.Clipper.Area(paths));
        }

        static C2.Paths64 Paths(params List<IntPoint>[] paths)
        {
            return new C2.Paths64(paths.Select(ClipperBase.ToPath64));
        }

        // An L-shaped part: concave, so the no-fit polygon comes from the Minkowski sweep.
        static readonly List<IntPoint> L = Path(0, 0, 10000, 0, 10000, 3000, 3000, 3000, 3000, 10000, 0, 10000);
        /// <summary>
        /// Its first vertex, the reference, is the bottom-right corner (3000, 1000).
        /// </summary>
        static readonly List<IntPoint> Square = Path(3000, 1000, 3000, 3000, 1000, 3000, 1000, 1000);

        [Fact]
        public void PartOnAnyNoFitVertexTouchesWithoutOverlap()
        {
            List<List<IntPoint>> nfp = ClassGeometry.MinkowskiDifference(L, Square, false, true, 2);
            Assert.Single(nfp);
            foreach (IntPoint v in nfp[0])
            {
                List<IntPoint> placed = Move(Square, v, Square[0]);
                // A zero intersection area means the placed part does not overlap L.
                Assert.Equal(0, Area(C2.Clipper.Intersect(Paths(L), Paths(placed), C2.FillRule.NonZero)));
                // Grown by 2, it overlaps, so at each vertex the part actually touches L.
                Assert.NotEqual(0, Area(C2.Clipper.Intersect(Paths(L), C2.Clipper.InflatePaths(Paths(placed), 2, C2.JoinType.Miter, C2.EndType.Polygon), C2.FillRule.NonZero)));
            }
            // the reference is the part's first vertex: its no-fit bounds are A's grown by B's size, shifted by B[0] - B's corner
            IntRect b = ClipperBase.GetBounds(nfp[0]);
            // The square spans 2000 left and 2000 up of its reference, so x runs 0..10000+2000 and
            // y 0-2000..10000.
            Assert.Equal(new long[] { 0, -2000, 12000, 10000 }, new[] { b.left, b.bottom, b.right, b.top });
        }

        [Fact]
        public void InnerFitKeepsPartInsideSheetAndOpensHoles()
        {
            List<List<IntPoint>> ifp = ClassGeometry.MinkowskiDifference(L, Square, true, false, 0);
            Assert.Single(ifp);
            // The inner fit comes out positive, the sign of a hole.
            Assert.True(Clipper.Area(ifp[0], false) > 0);
            foreach (IntPoint v in ifp[0])
                Assert.Equal(0, Area(C2.Clipper.Difference(Paths(Move(Square, v, Square[0])), Paths(L), C2.FillRule.NonZero)));
            // a rectangular sheet gives the same region through the rectangle formula
            List<IntPoint> sheet = Path(0, 0, 0, 10000, 10000, 10000, 10000, 0);
            List<IntPoint> rect = ClassGeometry.NoFitPolygonRectangle(sheet, Square, ClipperBase.GetBounds(sheet), ClipperBase.GetBounds(Square))[0];
            Assert.Equal(Clipper.Area(ClassGeometry.MinkowskiDifference(sheet, Square, true, false, 0)[0], false), Clipper.Area(rect, false));
            // a frame: the inner fit of its hole (4000 x 4000) added to its outer no-fit polygon
            // (12000 x 12000) frees that place under the non-zero rule
            List<List<IntPoint>> nfp = ClassGeometry.MinkowskiDifference(sheet, Square, false, false, 2);
            nfp.AddRange(ClassGeometry.MinkowskiDifference(Path(2000, 2000, 8000, 2000, 8000, 8000, 2000, 8000), Square, true, false, 0));
            // 144e6 of outer no-fit less the 16e6 the opposite-wound inner fit cancels to zero
            // winding.
            Assert.Equal(128e6, Area(C2.Clipper.Union(new C2.Paths64(nfp.Select(ClipperBase.ToPath64)), C2.FillRule.NonZero)));
        }

        [Fact]
        public void ConcaveSemplifyNeverShrinksThePart()
        {
            List<IntPoint> part = Path(0, 0, 10000, 0, 10000, 10000, 5000, 10000, 5000, 9900, 4900, 9900, 4900, 10000, 0, 10000);
            List<IntPoint> simple = ClassGeometry.PolygonConcaveSemplify(part, 200, 200 * 200 * 3.14, false, false);
            // The 100 x 100 notch in the top edge is filled, leaving the square's 4 corners.
            Assert.Equal(4, simple.Count);
            Assert.Equal(0, Area(C2.Clipper.Difference(Paths(part), Paths(simple), C2.FillRule.NonZero)));
        }

        [Fact]
        public void AngleRoundTripAtFullTurn()
        {
            // 359.999 rounds to 36000 hundredths, which wraps to 0 here.
            Assert.Equal(0, ClassGeometry._angDoubleToInt(359.999));
            Assert.Equal(36000, ClassGeometry._angDoubleToInt(360, false, false));
            // 18000 is 180 degrees; adding 90 gives 27000 hundredths.
            Assert.Equal(27000, ClassGeometry._angDoubleToInt(ClassGeometry._angIntToDouble(18000) + 90));
            Assert.Equal(4550, ClassGeometry._angDoubleToInt(ClassGeometry._angIntToDouble(4550), true, false));
        }
    }
}
