// Stands in for the classes of the Clipper polygon library (version 6 API) that the true-shape
// engine calls, with the product's changes: ClipperBase.GetBounds of one path, Clipper (boolean
// operations, Area with a second argument, DistanceSqrd, CleanPolygon with a third argument, an
// Execute with a fifth argument) and ClipperOffset. They are thin adapters: the work is done by
// the NuGet package Clipper2 (namespace Clipper2Lib).
using System;
using System.Collections.Generic;
using System.Linq;
using C2 = Clipper2Lib;

namespace RalneVo.ClsShape.CadClipper
{
    internal class ClipperBase
    {
        // Bounds in the product's convention (bottom = smallest Y, top = largest Y); an empty
        // path gives an empty rectangle, as in Clipper 6.
        internal static IntRect GetBounds(List<IntPoint> path)
        {
            if (path.Count == 0) return new IntRect();
            C2.Rect64 r = C2.Clipper.GetBounds(ToPath64(path));
            return new IntRect(r.left, r.bottom, r.right, r.top);
        }

        internal static C2.Path64 ToPath64(List<IntPoint> path)
        {
            return new C2.Path64(path.Select(p => new C2.Point64(p.X, p.Y)));
        }

        internal static List<IntPoint> FromPath64(C2.Path64 path)
        {
            return path.Select(p => new IntPoint(p.X, p.Y)).ToList();
        }

        // Clipper 6 clears the solution list it is given and fills it.
        internal static void Store(C2.Paths64 paths, List<List<IntPoint>> solution)
        {
            solution.Clear();
            solution.AddRange(paths.Select(FromPath64));
        }
    }

    internal class Clipper : ClipperBase
    {
        readonly C2.Clipper64 _clipper = new C2.Clipper64();

        // The options of Clipper 6: 1 reverses the solution, 4 keeps collinear vertices (2,
        // strictly simple, has no counterpart in Clipper2).
        internal Clipper(int initOptions)
        {
            _clipper.ReverseSolution = (initOptions & 1) != 0;
            _clipper.PreserveCollinear = (initOptions & 4) != 0;
        }

        // As in Clipper 6, a closed path with fewer than 3 vertices that are neither repeated nor
        // collinear is refused; open paths, which Clipper 6 clips only into a PolyTree, are
        // refused too.
        internal bool AddPath(List<IntPoint> path, PolyType polyType, bool closed)
        {
            C2.Path64 p = ToPath64(path);
            if (!closed || C2.Clipper.TrimCollinear(p).Count < 3) return false;
            if (polyType == PolyType.ptSubject) _clipper.AddSubject(p);
            else _clipper.AddClip(p);
            return true;
        }

        internal bool AddPaths(List<List<IntPoint>> paths, PolyType polyType, bool closed)
        {
            bool result = false;
            foreach (List<IntPoint> path in paths)
                if (AddPath(path, polyType, closed)) result = true;
            return result;
        }

        // Clipper2 has one fill rule for both operands: the subject's is used (every caller gives
        // both the same). The enums follow Clipper2's order, whose ClipType starts with NoClip.
        internal bool Execute(ClipType clipType, List<List<IntPoint>> solution, PolyFillType subjFillType, PolyFillType clipFillType)
        {
            C2.Paths64 result = new C2.Paths64();
            bool ok = _clipper.Execute((C2.ClipType)((int)clipType + 1), (C2.FillRule)subjFillType, result);
            Store(result, solution);
            return ok;
        }

        // The fifth argument reverses the orientation of the solution; false gives Execute's own.
        internal bool Execute(ClipType clipType, List<List<IntPoint>> solution, PolyFillType subjFillType, PolyFillType clipFillType, bool reverseSolution)
        {
            _clipper.ReverseSolution = reverseSolution;
            return Execute(clipType, solution, subjFillType, clipFillType);
        }

        // The product's sign is the opposite of Clipper's: a clockwise path (Y up) is positive, so
        // the outer rings of a solution are negative and its holes positive. absolute drops the
        // sign.
        internal static double Area(List<IntPoint> poly, bool absolute)
        {
            double area = -C2.Clipper.Area(ToPath64(poly));
            return absolute ? Math.Abs(area) : area;
        }

        internal static double DistanceSqrd(IntPoint pt1, IntPoint pt2)
        {
            return C2.Clipper.DistanceSqr(new C2.Point64(pt1.X, pt1.Y), new C2.Point64(pt2.X, pt2.Y));
        }

        // Drops the vertices that lie within distance of the line through their neighbours
        // (Clipper2's SimplifyPath leaves a triangle as it is); a path left with fewer than 3
        // vertices becomes empty. With reorient the path is turned, as the callers turn outlines,
        // so that its Area is not positive.
        internal static List<IntPoint> CleanPolygon(List<IntPoint> path, double distance, bool reorient)
        {
            List<IntPoint> result = FromPath64(C2.Clipper.SimplifyPath(ToPath64(path), distance, true));
            if (result.Count < 3) result.Clear();
            else if (reorient && Area(result, false) > 0) result.Reverse(1, result.Count - 1);
            return result;
        }
    }

    internal class ClipperOffset
    {
        readonly C2.ClipperOffset _offset;

        internal ClipperOffset(double miterLimit, double arcTolerance)
        {
            _offset = new C2.ClipperOffset(miterLimit, arcTolerance);
        }

        internal void AddPath(List<IntPoint> path, JoinType joinType, EndType endType)
        {
            _offset.AddPath(ClipperBase.ToPath64(path), Join(joinType), (C2.EndType)endType);
        }

        internal void AddPaths(List<List<IntPoint>> paths, JoinType joinType, EndType endType)
        {
            _offset.AddPaths(new C2.Paths64(paths.Select(ClipperBase.ToPath64)), Join(joinType), (C2.EndType)endType);
        }

        internal void Clear()
        {
            _offset.Clear();
        }

        // Clipper 6's order of arguments; the solution list is cleared and filled.
        internal void Execute(ref List<List<IntPoint>> solution, double delta)
        {
            C2.Paths64 result = new C2.Paths64();
            _offset.Execute(delta, result);
            ClipperBase.Store(result, solution);
        }

        static C2.JoinType Join(JoinType joinType)
        {
            switch (joinType)
            {
                case JoinType.jtRound: return C2.JoinType.Round;
                case JoinType.jtMiter: return C2.JoinType.Miter;
                default: return C2.JoinType.Square;
            }
        }
    }
}
