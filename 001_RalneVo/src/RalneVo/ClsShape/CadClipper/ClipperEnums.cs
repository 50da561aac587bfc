/*
 * Enumerations for polygon clipping: the boolean operation, edge direction and side, offset end
 * and join styles, fill rules, and whether a polygon is a subject or a clip.
 */
using System.Runtime.CompilerServices;
namespace RalneVo.ClsShape.CadClipper
{
    internal enum ClipType
    {
        ctIntersection,
        ctUnion,
        ctDifference,
        ctXor
    }
    internal enum Direction
    {
        dRightToLeft,
        dLeftToRight
    }
    internal enum EdgeSide
    {
        esLeft,
        esRight
    }
    internal enum EndType
    {
        etClosedPolygon,
        etClosedLine,
        etOpenButt,
        etOpenSquare,
        etOpenRound
    }
    internal enum JoinType
    {
        jtSquare,
        jtRound,
        jtMiter
    }
    /// <summary>
    /// Fill rules decide which regions count as inside, by even-odd crossing or by the sign of the
    /// winding number.
    /// </summary>
    internal enum PolyFillType
    {
        pftEvenOdd,
        pftNonZero,
        pftPositive,
        pftNegative
    }
    internal enum PolyType
    {
        ptSubject,
        ptClip
    }
}
