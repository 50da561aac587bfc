namespace RalneVo.ClsShape.GeometryUtil
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using RalneVo.ClsShape.CadClipper;
    using RalneVo.ClsShape.CadShapeDef;
    using C2 = Clipper2Lib;

    /// <summary>
    /// Polygon toolbox of the true-shape engine.
    /// Angles travel as integers in hundredths of a degree (36000 = a full turn). Polygons rotate about
    /// the origin, counter-clockwise for positive degrees.
    /// No-fit polygons take B's first vertex as reference point: B moved by (v - B[0]), v a point of the
    /// result boundary, touches A. Each result is a region under the non-zero rule on its own, oriented
    /// as a Clipper solution: outer no-fit paths are outer rings (Clipper.Area &lt; 0), free cavities and
    /// inner-fit paths are holes (Area &gt; 0), so the inner-fit polygon of a hole of A appended to A's
    /// outer no-fit polygon opens a place in it.
    /// </summary>
    internal static class ClassGeometry
    {
        #region angles
        /// <summary> Degrees to internal units; reduce brings the value into one turn, [0, 36000) or (-18000, 18000] when signed. </summary>
        internal static int _angDoubleToInt(double ang, bool reduce = true, bool signed = false)
        {
            int value = (int)Math.Round(ang * 100.0);
            if (reduce)
            {
                value %= 36000;
                if (value < 0)
                    value += 36000;
                if (signed && value > 18000)
                    value -= 36000;
            }
            return value;
        }

        internal static double _angIntToDouble(int ang)
        {
            return ang / 100.0;
        }

        /// <summary> Brings degrees into [0, 360), or (-180, 180] when signed. </summary>
        internal static double _reduceAngle(double ang, bool signed)
        {
            ang %= 360.0;
            if (ang < 0)
                ang += 360.0;
            if (ang >= 360.0)
                ang = 0;
            if (signed && ang > 180.0)
                ang -= 360.0;
            return ang;
        }
        #endregion

        #region values
        internal static bool _almostEqual(long a, long b, long eps)
        {
            return Math.Abs(a - b) <= eps;
        }

        internal static double RangeValue(double value, double min)
        {
            return (value < min) ? min : value;
        }

        /// <summary> Clamps value to min..max; a max below min leaves the top open (e.g. Group). </summary>
        internal static int RangeValue(int value, int min, int max)
        {
            if (value < min)
                return min;
            if (max >= min && value > max)
                return max;
            return value;
        }
        #endregion

        #region bounds and transforms
        internal static Rect GetBounds(List<DoublePoint> points)
        {
            double left = double.MaxValue, bottom = double.MaxValue, right = double.MinValue, top = double.MinValue;
            foreach (DoublePoint p in points)
            {
                left = Math.Min(left, p.X);
                right = Math.Max(right, p.X);
                bottom = Math.Min(bottom, p.Y);
                top = Math.Max(top, p.Y);
            }
            return new Rect(left, bottom, right - left, top - bottom);
        }

        /// <summary> The four corners of the rectangle, with negative Clipper.Area as the parts' outlines unless positive. </summary>
        internal static List<IntPoint> PathFromBound(IntRect bound, bool positive)
        {
            List<IntPoint> path = new List<IntPoint>
            {
                new IntPoint(bound.left, bound.bottom), new IntPoint(bound.right, bound.bottom),
                new IntPoint(bound.right, bound.top), new IntPoint(bound.left, bound.top)
            };
            if (positive)
                path.Reverse(1, 3);
            return path;
        }

        /// <summary> Mirror about centre: mode 0 flips X, 1 flips Y, 2 both. The order of the points is kept. </summary>
        internal static List<IntPoint> MirrorPolygon(List<IntPoint> path, IntPoint centre, short mode)
        {
            List<IntPoint> res = new List<IntPoint>(path.Count);
            foreach (IntPoint p in path)
                res.Add(new IntPoint(mode != 1 ? 2 * centre.X - p.X : p.X, mode != 0 ? 2 * centre.Y - p.Y : p.Y));
            return res;
        }

        internal static List<IntPoint> RotatePolygon(List<IntPoint> path, double ang)
        {
            double rad = ang * Math.PI / 180.0, cos = Math.Cos(rad), sin = Math.Sin(rad);
            List<IntPoint> res = new List<IntPoint>(path.Count);
            foreach (IntPoint p in path)
                res.Add(new IntPoint((long)Math.Round(p.X * cos - p.Y * sin), (long)Math.Round(p.X * sin + p.Y * cos)));
            return res;
        }

        /// <summary> Rotated copy of a part or sheet: outline, holes, added areas and clusters turned, the other data kept. </summary>
        internal static Polygon RotatePolygon(Polygon poly, double ang)
        {
            Func<List<List<IntPoint>>, List<List<IntPoint>>> turn = paths => (paths == null) ? null : paths.ConvertAll(p => RotatePolygon(p, ang));
            OneListDoublePoint none = new OneListDoublePoint();
            Polygon res = new Polygon(ref none, 1)
            {
                points = RotatePolygon(poly.points, ang),
                children = turn(poly.children),
                pointsAdded = turn(poly.pointsAdded),
                userCluster = turn(poly.userCluster),
                source = poly.source,
                _group = poly._group,
                _grain = poly._grain,
                _bounds0 = poly._bounds0,
                areaPoints = poly.areaPoints,
                areaChild = poly.areaChild,
                maxAreaChild = poly.maxAreaChild,
                area0 = poly.area0,
                ang0 = poly.ang0,
                ang0first = poly.ang0first,
                chIsOriginal = poly.chIsOriginal
            };
            res._bounds = ClipperBase.GetBounds(res.points);
            return res;
        }

        /// <summary>
        /// Angle (degrees, within ±45) that turns the polygon to its smallest bounding box, 0 when that
        /// saves nothing beyond eps or the outline is a circle; bounds0 gets the box at that angle.
        /// </summary>
        internal static double RotatePolygonMinbound(List<IntPoint> path, double eps, ref IntRect bounds0, ref bool isCircle)
        {
            List<IntPoint> hull = ConvexHull(path);
            IntRect box = ClipperBase.GetBounds(path);
            double cx = (box.left + box.right) * 0.5, cy = (box.bottom + box.top) * 0.5, radius = (box.Width + box.Height) * 0.25;
            isCircle = hull.Count >= 8 && Math.Abs(box.Width - box.Height) <= eps &&
                hull.All(p => Math.Abs(Math.Sqrt((p.X - cx) * (p.X - cx) + (p.Y - cy) * (p.Y - cy)) - radius) <= eps);
            double best = 0, bestArea = (double)box.Width * box.Height - eps * (box.Width + box.Height);
            for (int i = 0; i < hull.Count && !isCircle; i++)
            {
                IntPoint p = hull[i], n = hull[(i + 1) % hull.Count];
                double a = -Math.Atan2(n.Y - p.Y, n.X - p.X), cos = Math.Cos(a), sin = Math.Sin(a);
                double minX = double.MaxValue, maxX = double.MinValue, minY = double.MaxValue, maxY = double.MinValue;
                foreach (IntPoint h in hull)
                {
                    double x = h.X * cos - h.Y * sin, y = h.X * sin + h.Y * cos;
                    minX = Math.Min(minX, x); maxX = Math.Max(maxX, x);
                    minY = Math.Min(minY, y); maxY = Math.Max(maxY, y);
                }
                if ((maxX - minX) * (maxY - minY) < bestArea)
                {
                    bestArea = (maxX - minX) * (maxY - minY);
                    // a quarter turn gives the same box: keep the smallest turn
                    best = _reduceAngle(a * 180.0 / Math.PI + 45.0, false) % 90.0 - 45.0;
                }
            }
            bounds0 = (best == 0) ? box : ClipperBase.GetBounds(RotatePolygon(path, best));
            return best;
        }

        static List<IntPoint> ConvexHull(List<IntPoint> path)
        {
            List<IntPoint> pts = path.OrderBy(p => p.X).ThenBy(p => p.Y).ToList();
            if (pts.Count < 3)
                return pts;
            IntPoint[] hull = new IntPoint[2 * pts.Count];
            int k = 0;
            for (int i = 0; i < pts.Count; i++)
            {
                while (k >= 2 && Cross(hull[k - 2], hull[k - 1], pts[i]) <= 0) k--;
                hull[k++] = pts[i];
            }
            for (int i = pts.Count - 2, t = k + 1; i >= 0; i--)
            {
                while (k >= t && Cross(hull[k - 2], hull[k - 1], pts[i]) <= 0) k--;
                hull[k++] = pts[i];
            }
            return hull.Take(k - 1).ToList();
        }
        #endregion

        #region shape tests
        /// <summary> (b - a) x (c - b): positive when a, b, c turn left. </summary>
        static double Cross(IntPoint a, IntPoint b, IntPoint c)
        {
            return (double)(b.X - a.X) * (c.Y - b.Y) - (double)(b.Y - a.Y) * (c.X - b.X);
        }

        static double SegmentDistance(double px, double py, IntPoint a, IntPoint b)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y, len = dx * dx + dy * dy;
            double t = (len > 0) ? Math.Max(0, Math.Min(1, ((px - a.X) * dx + (py - a.Y) * dy) / len)) : 0;
            dx = a.X + t * dx - px;
            dy = a.Y + t * dy - py;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        internal static bool PolygonIsConvex(List<IntPoint> path)
        {
            int sign = 0;
            for (int i = 0; i < path.Count; i++)
            {
                int s = Math.Sign(Cross(path[i], path[(i + 1) % path.Count], path[(i + 2) % path.Count]));
                if (s != 0 && sign != 0 && s != sign)
                    return false;
                if (s != 0)
                    sign = s;
            }
            return true;
        }

        /// <summary>
        /// An axis-parallel rectangle within eps: every vertex on the border of the bounds and every
        /// corner of the bounds on the outline (a rounded or cut corner counts while it stays within
        /// eps). Empty bounds are taken from the points.
        /// </summary>
        internal static bool PolygonIsRectangle(List<IntPoint> path, IntRect bounds, double eps)
        {
            if (path.Count < 4)
                return false;
            if (bounds.Width == 0 && bounds.Height == 0)
                bounds = ClipperBase.GetBounds(path);
            if (path.Any(p => Math.Min(Math.Min(p.X - bounds.left, bounds.right - p.X), Math.Min(p.Y - bounds.bottom, bounds.top - p.Y)) > eps))
                return false;
            foreach (IntPoint c in PathFromBound(bounds, false))
            {
                double dist = double.MaxValue;
                for (int i = 0; i < path.Count; i++)
                    dist = Math.Min(dist, SegmentDistance(c.X, c.Y, path[i], path[(i + 1) % path.Count]));
                if (dist > eps)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Rectangle, circle, ellipse (vertices on the ellipse of the bounds) or quadrilateral, each
        /// within tol; area is the outline's area when known, 0 to compute it here.
        /// </summary>
        internal static bool PolygonIsKnow(List<IntPoint> path, IntRect bounds, double area, double tol,
            ref bool isRectangle, ref bool isEllipse, ref bool isCircle, ref bool isQuad)
        {
            if (bounds.Width == 0 && bounds.Height == 0)
                bounds = ClipperBase.GetBounds(path);
            if (area == 0)
                area = Clipper.Area(path, true);
            isRectangle = Math.Abs(area) >= (double)bounds.Width * bounds.Height - 2 * tol * (bounds.Width + bounds.Height) &&
                PolygonIsRectangle(path, bounds, tol);
            double cx = (bounds.left + bounds.right) * 0.5, cy = (bounds.bottom + bounds.top) * 0.5;
            double a = bounds.Width * 0.5, b = bounds.Height * 0.5;
            bool isRound = !isRectangle && path.Count >= 8 && a > 0 && b > 0 && path.All(p =>
                Math.Abs(Math.Sqrt((p.X - cx) * (p.X - cx) / (a * a) + (p.Y - cy) * (p.Y - cy) / (b * b)) - 1) * Math.Min(a, b) <= tol);
            isCircle = isRound && Math.Abs(a - b) <= tol;
            isEllipse = isRound && !isCircle;
            isQuad = !isRectangle && path.Count == 4 && PolygonIsConvex(path);
            return isRectangle || isCircle || isEllipse || isQuad;
        }

        /// <summary>
        /// Regular polygon (vertices at one distance from their centre, sides of one length, within
        /// tol; nSide = vertices) or regular star (distances alternating between two radii, nSide =
        /// points). Bounds and area are not needed here.
        /// </summary>
        internal static bool PolygonIsRegular(List<IntPoint> path, IntRect bounds, double area, double tol, ref int nSide, ref bool isStar)
        {
            int n = path.Count;
            isStar = false;
            if (n < 3)
                return false;
            double cx = path.Average(p => (double)p.X), cy = path.Average(p => (double)p.Y);
            double[] radius = path.Select(p => Math.Sqrt((p.X - cx) * (p.X - cx) + (p.Y - cy) * (p.Y - cy))).ToArray();
            double[] side = path.Select((p, i) => Clipper.DistanceSqrd(p, path[(i + 1) % n])).Select(Math.Sqrt).ToArray();
            if (side.Max() - side.Min() > tol)
                return false;
            if (radius.Max() - radius.Min() <= tol && PolygonIsConvex(path))
            {
                nSide = n;
                return true;
            }
            if (n < 10 || n % 2 != 0)
                return false;
            double[] even = radius.Where((r, i) => i % 2 == 0).ToArray(), odd = radius.Where((r, i) => i % 2 == 1).ToArray();
            if (even.Max() - even.Min() > tol || odd.Max() - odd.Min() > tol)
                return false;
            nSide = n / 2;
            isStar = true;
            return true;
        }
        #endregion

        /// <summary>
        /// Drops vertices while the outline moves less than radius from every dropped point and the
        /// area taken or given stays within areaTol (any area with anyArea): concavities are filled
        /// (the outline grows), bulges are cut as well with convex. The outline stays simple.
        /// </summary>
        internal static List<IntPoint> PolygonConcaveSemplify(List<IntPoint> path, double radius, double areaTol, bool anyArea, bool convex)
        {
            List<IntPoint> res = new List<IntPoint>(path);
            List<int> org = Enumerable.Range(0, path.Count).ToList();
            int n = path.Count, sign = Math.Sign(C2.Clipper.Area(ClipperBase.ToPath64(path)));
            bool changed = true;
            while (changed && res.Count > 3)
            {
                changed = false;
                for (int i = 0; i < res.Count && res.Count > 3; i++)
                {
                    int ip = (i + res.Count - 1) % res.Count, iN = (i + 1) % res.Count;
                    IntPoint p = res[ip], c = res[i], q = res[iN];
                    bool ok = true;
                    double chain = 0;
                    // every original point between p and q must stay within radius of the new side
                    for (int k = org[ip]; ok && k != org[iN]; k = (k + 1) % n)
                    {
                        IntPoint a = path[k], b = path[(k + 1) % n];
                        chain += (double)a.X * b.Y - (double)b.X * a.Y;
                        ok = SegmentDistance(b.X, b.Y, p, q) <= radius && (convex || Cross(p, q, b) * sign >= 0);
                    }
                    chain += (double)q.X * p.Y - (double)p.X * q.Y;
                    if (!ok || (!anyArea && Math.Abs(chain) * 0.5 > areaTol))
                        continue;
                    // no other vertex inside the triangle p, c, q: the new side crosses no side
                    double turn = Math.Sign(Cross(p, c, q));
                    for (int j = 0; ok && j < res.Count; j++)
                        if (j != ip && j != i && j != iN && !(res[j].X == p.X && res[j].Y == p.Y) && !(res[j].X == q.X && res[j].Y == q.Y))
                            ok = turn == 0 || !(Cross(p, c, res[j]) * turn >= 0 && Cross(c, q, res[j]) * turn >= 0 && Cross(q, p, res[j]) * turn >= 0);
                    if (!ok)
                        continue;
                    res.RemoveAt(i);
                    org.RemoveAt(i);
                    i--;
                    changed = true;
                }
            }
            return res;
        }

        #region no-fit polygons
        /// <summary>
        /// No-fit polygon of B moving around the fixed A, built from the sweep of B's outline along A's
        /// outline (Minkowski difference). With reorient it is the inner-fit polygon instead (B inside
        /// A): the parts of A the sweep leaves free, turned into holes; only the largest unless
        /// exploreConcave. Outside, the positions that put B inside A or A inside B are filled; the
        /// cavities of A where B lies free are kept as holes with exploreConcave when
        /// rectBounds (2) says A's bounds can hold B's.
        /// </summary>
        internal static List<List<IntPoint>> MinkowskiDifference(List<IntPoint> A, List<IntPoint> B, bool reorient, bool exploreConcave, int rectBounds)
        {
            // two convex outlines: the hull of the differences of their vertices
            if (!reorient && PolygonIsConvex(A) && PolygonIsConvex(B))
                return new List<List<IntPoint>> { ConvexHull(A.SelectMany(p => B.Select(q => new IntPoint(p.X - q.X + B[0].X, p.Y - q.Y + B[0].Y))).ToList()) };
            C2.Path64 a = ClipperBase.ToPath64(A), b = ClipperBase.ToPath64(B);
            if (!C2.Clipper.IsPositive(a))
                a.Reverse();
            if (!C2.Clipper.IsPositive(b))
                b.Reverse();
            C2.Paths64 sweep = C2.Clipper.TranslatePaths(C2.Minkowski.Diff(b, a, true), B[0].X, B[0].Y);
            C2.Paths64 nfp;
            if (reorient)
            {
                nfp = C2.Clipper.Difference(new C2.Paths64 { a }, sweep, C2.FillRule.NonZero);
                if (!exploreConcave && nfp.Count > 1)
                    nfp = new C2.Paths64 { nfp.OrderByDescending(p => Math.Abs(C2.Clipper.Area(p))).First() };
                nfp = C2.Clipper.ReversePaths(nfp);
            }
            else
            {
                // B inside A is A itself; A inside B: B's reference around A's first vertex
                sweep.Add(a);
                sweep.Add(new C2.Path64(b.Select(p => new C2.Point64(A[0].X - p.X + B[0].X, A[0].Y - p.Y + B[0].Y))));
                nfp = C2.Clipper.Union(sweep, C2.FillRule.NonZero);
                if (!exploreConcave || rectBounds <= 0)
                    nfp.RemoveAll(p => !C2.Clipper.IsPositive(p));
            }
            return nfp.Select(ClipperBase.FromPath64).ToList();
        }

        /// <summary> Inner-fit polygon of B inside the rectangle A (a hole, as MinkowskiDifference's); empty when B does not fit. </summary>
        internal static List<List<IntPoint>> NoFitPolygonRectangle(List<IntPoint> A, List<IntPoint> B, IntRect boundA, IntRect boundB)
        {
            IntRect fit = new IntRect(boundA.left - boundB.left + B[0].X, boundA.top - boundB.top + B[0].Y,
                boundA.right - boundB.right + B[0].X, boundA.bottom - boundB.bottom + B[0].Y);
            List<List<IntPoint>> res = new List<List<IntPoint>>();
            if (fit.left <= fit.right && fit.bottom <= fit.top)
                res.Add(PathFromBound(fit, true));
            return res;
        }

        /// <summary> No-fit polygon of the rectangle B around the rectangle A (an outer ring). </summary>
        internal static List<List<IntPoint>> NoFitRectangleRectangle(List<IntPoint> A, List<IntPoint> B, IntRect boundA, IntRect boundB)
        {
            return new List<List<IntPoint>> { PathFromBound(new IntRect(boundA.left - boundB.right + B[0].X, boundA.top - boundB.bottom + B[0].Y,
                boundA.right - boundB.left + B[0].X, boundA.bottom - boundB.top + B[0].Y), false) };
        }
        #endregion
    }
}
