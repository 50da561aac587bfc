/*
 * Start turns the loaded project into nesting-ready data and, when every stage succeeds, hands it
 * to LaunchWorkers. After GetParts and GetPoly, part polygons are merged into their cluster
 * masters and normalised: orientation, bounds, mirroring, rotation rules from grain and shape, and
 * simplification. Sheet polygons are then trimmed by their holes, and sheets too small for the
 * group's smallest part are dropped. Per-sheet capacities cap part quantities, auto-clustering
 * runs per part, and group statistics and sort orders are set. All stages share _pjData,
 * m_lastError and the cancel and pause flags, and the later failure paths also call ClearProject
 * before returning false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Threading;

using RalneVo;
using RalneVo.ClsShape;

using RalneVo.ClsShape.GeometryUtil;
using RalneVo.ClsShape.CadClipper;
using RalneVo.ClsShape.CadShapeDef;


using NordeLia;


namespace RalneVo.ClsShape
{
    namespace CadShapeDef
    {
        internal partial class ClassDataShape
        {
            /// <summary>
            /// Returns the result of LaunchWorkers when every stage passes; each earlier exit
            /// returns false.
            /// </summary>
            internal bool Start()
            {
                // Both flags are cleared before any OnProgres call can set them, so a cancel or
                // pause left over from a previous run does not stop this one.
                bComputeCancel = false;
                bComputePause = false;
                // _timeAbs is started from m_TimeCompute and feeds every OnProgres call, while
                // _timeLoc starts at 0, paces how often progress is reported and finally becomes
                // TimePreCompute.
                _timeAbs.StartTime(_pjData.m_TimeCompute);
                _timeLoc.StartTime(0);
                // These two steps run before anything reads the project lists; a false result from
                // either ends Start at once, without calling ClearProject.
                if (!GetParts())
                {
                    return false;
                }
                if (!GetPoly())
                {
                    return false;
                }
                {
                    // These scratch variables are reused across all stages. nItem, nc, np, nb and
                    // IDpart switch between loop counters, counts and list indexes, and qx, r1,
                    // areaToll and outDone change meaning from block to block, so each is
                    // reassigned before it is read in a new block.
                    int nItem = 0, nc = 0, np = 0, nb = 0, IDpart = 0;
                    int idxGroup = 0;
                    // eps_clip is rounded because it is cast to long and compared with integer
                    // IntPoint coordinates when trailing points are trimmed.
                    double _eps = Math.Round(_pjData.config.eps_clip);
                    double areaToll = 0, qx = 0, r1 = 0;
                    bool outDone = false, chDone = false, bAddChild = false, bChildResol = false, bChildError = false;
                    List<IntPoint> ChPath1 = null;
                    Clipper ChClipper0 = null;
                    bool bDone = true;
                    // Half of config.spacing is passed to OffsetTree for the part polygons; later
                    // the sheets get config.border the same way, reusing areamin.
                    double areamin = 0.5 * _pjData.config.spacing;
                    OffsetTree(ref _pjData.m_partsPolygon, areamin);
                    // First pass: each polygon resolves its main cluster on its own. When that
                    // succeeds, the owning part's known-shape state is reset so that its earlier
                    // shape classification is not kept.
                    bChildError = false;
                    nItem = 0;
                    while (nItem < _pjData.m_partsPolygon.Count)
                    {
                        if (_pjData.m_partsPolygon[nItem].ResolMainCluster(false, ref _pjData.config, ref bChildError))
                        {
                            // Polygons refer to parts by id through source, so each lookup matches
                            // source against m_parts[].id to get a list index; every later loop
                            // repeats the same mapping.
                            IDpart = _pjData.m_parts.FindIndex((p) => p.id == _pjData.m_partsPolygon[nItem].source);
                            _pjData.m_parts[IDpart].ResetKnowShape();

                        }
                        _pjData.m_partsPolygon[nItem].DeleteAdded();
                        // A child error stops the pass at the first failing polygon and is
                        // reported as ERR_RECT_CLUSTER.
                        if (bChildError)
                        {
                            m_lastError = Nesting.TYPE_ERROR_NEST.ERR_RECT_CLUSTER;
                            break;
                        }
                        nItem++;
                    }
                    if (m_lastError != Nesting.TYPE_ERROR_NEST.ERR_NONE)
                    {
                        return false;
                    }
                    // Second pass: a master part (id_master <= 0 and a non-zero num_cluster)
                    // absorbs every other polygon whose part names it as id_master. The absorbed
                    // polygon's points are added as a child of the master, and its own children
                    // are copied too when it has any.
                    nItem = 0;
                    while (nItem < _pjData.m_partsPolygon.Count)
                    {
                        if (_pjData.m_partsPolygon[nItem].source != 0)
                        {
                            IDpart = _pjData.m_parts.FindIndex((p) => p.id == _pjData.m_partsPolygon[nItem].source);
                            if (_pjData.m_parts[IDpart].id_master <= 0 && _pjData.m_parts[IDpart].num_cluster != 0)
                            {
                                // nb keeps the master's child count from before merging, so a
                                // failed re-resolve below can cut the children back to exactly
                                // this number.
                                nb = _pjData.m_partsPolygon[nItem].CountChildren;
                                chDone = false;
                                bChildResol = false;
                                nc = 0;
                                while (nc < _pjData.m_partsPolygon.Count)
                                {
                                    // Polygons that were already absorbed have source 0 and are
                                    // skipped, both here and in the outer loop.
                                    if (nc != nItem && _pjData.m_partsPolygon[nc].source != 0)
                                    {
                                        np = _pjData.m_parts.FindIndex((p) => p.id == _pjData.m_partsPolygon[nc].source);
                                        // A polygon belongs to this master when its part's
                                        // id_master equals the master part's id.
                                        if (_pjData.m_parts[np].id_master == _pjData.m_parts[IDpart].id)
                                        {
                                            if (_pjData.m_partsPolygon[nItem].AddChildren(ref _pjData.config, _pjData.m_partsPolygon[nc].points, true))
                                            {
                                                chDone = true;
                                                if (_pjData.m_partsPolygon[nc].CountChildren > 0)
                                                {
                                                    // The children list may still be null on a master
                                                    // that had no children, so it is created before the
                                                    // copied children are appended.
                                                    if (_pjData.m_partsPolygon[nItem].children == null)
                                                    {
                                                        _pjData.m_partsPolygon[nItem].children = new List<List<IntPoint>>();
                                                    }
                                                    _pjData.m_partsPolygon[nItem].children.AddRange(_pjData.m_partsPolygon[nc].children);
                                                    bChildResol = true;
                                                }
                                            }
                                            // The absorbed polygon is marked with source 0 even
                                            // when AddChildren refuses it, so the RemoveAll after
                                            // this pass drops it either way.
                                            _pjData.m_partsPolygon[nc].source = 0;
                                        }
                                    }
                                    nc++;
                                }
                                // The main cluster is resolved again with the children only when
                                // at least one child was accepted. ResolChildren follows only when
                                // children were copied over from an absorbed polygon.
                                if (chDone)
                                {
                                    if (_pjData.m_partsPolygon[nItem].ResolMainCluster(true, ref _pjData.config, ref bChildError))
                                    {
                                        if (bChildResol)
                                        {
                                            _pjData.m_partsPolygon[nItem].ResolChildren();
                                        }
                                    }
                                    else
                                    {
                                        // On a failed re-resolve, the children added by this merge
                                        // are removed. With nb = 2 and 5 children now,
                                        // RemoveRange(2, 3) leaves the original two; with nb = 0,
                                        // ResetChildren clears them all.
                                        if (nb < _pjData.m_partsPolygon[nItem].CountChildren)
                                        {
                                            if (nb == 0)
                                            {
                                                _pjData.m_partsPolygon[nItem].ResetChildren();
                                            }
                                            else
                                            {
                                                _pjData.m_partsPolygon[nItem].children.RemoveRange(nb, _pjData.m_partsPolygon[nItem].CountChildren - nb);
                                            }
                                        }
                                    }
                                    _pjData.m_partsPolygon[nItem].DeleteAdded();
                                    _pjData.m_parts[IDpart].ResetKnowShape();
                                    // A child error ends the whole pass: the inner scan has
                                    // already finished, so this break leaves the outer loop.
                                    if (bChildError)
                                    {
                                        m_lastError = Nesting.TYPE_ERROR_NEST.ERR_RECT_CLUSTER;
                                        break;
                                    }
                                }
                                if (m_lastError != Nesting.TYPE_ERROR_NEST.ERR_NONE)
                                {
                                    break;
                                }
                            }
                        }
                        nItem++;
                    }
                    if (m_lastError != Nesting.TYPE_ERROR_NEST.ERR_NONE)
                    {
                        return false;
                    }
                    // Absorbed polygons are removed here, so from now on the list holds only
                    // polygons that were not merged into a master.
                    _pjData.m_partsPolygon.RemoveAll(r => r.source == 0);
                    // _singlePart marks groups with fewer than two polygons. areaMinPart is set to
                    // -1000 so that the next loop treats it as unset and takes the first part area
                    // it meets.
                    idxGroup = 0;
                    while (idxGroup < _pjData.m_allGroup.Count)
                    {
                        _pjData.m_allGroup[idxGroup]._singlePart = false;
                        if (_pjData.m_partsPolygon.Count(p => p._group == _pjData.m_allGroup[idxGroup]._group) < 2)
                        {
                            _pjData.m_allGroup[idxGroup]._singlePart = true;
                        }
                        _pjData.m_allGroup[idxGroup].areaMinPart = -1000;
                        idxGroup++;
                    }
                    // Main part pass: each polygon is normalised in place, and its part's rotation
                    // mode, shape flags and counts are settled in the order of the blocks below.
                    // Later blocks read the _bounds0, ang0 and flags that earlier blocks set.
                    IntRect bigBox = new IntRect();
                    List<IntPoint> polyGraph = null;
                    nItem = 0;
                    while (nItem < _pjData.m_partsPolygon.Count)
                    {
                        IDpart = _pjData.m_parts.FindIndex((p) => p.id == _pjData.m_partsPolygon[nItem].source);
                        idxGroup = _pjData.m_allGroup.FindIndex((p) => p._group == _pjData.m_parts[IDpart]._group);
                        _pjData.m_partsPolygon[nItem].DataSet(ref _pjData);
                        // Trailing points that match the first point within _eps on both axes are
                        // dropped one by one, so an outline that repeats its start point, even
                        // several times, is left open. An outline whose points all equal the first
                        // point ends up empty.
                        while (_pjData.m_partsPolygon[nItem].points.Count > 0 &&
                            (GeometryUtil.ClassGeometry._almostEqual(_pjData.m_partsPolygon[nItem].points[0].X,
                            _pjData.m_partsPolygon[nItem].points[(_pjData.m_partsPolygon[nItem].points.Count) - 1].X, (long)_eps) &&
                        GeometryUtil.ClassGeometry._almostEqual(_pjData.m_partsPolygon[nItem].points[0].Y,
                        _pjData.m_partsPolygon[nItem].points[_pjData.m_partsPolygon[nItem].points.Count - 1].Y, (long)_eps)))
                        {
                            _pjData.m_partsPolygon[nItem].points.RemoveAt(_pjData.m_partsPolygon[nItem].points.Count - 1);
                        }
                        // _bounds is taken from the trimmed outline. _boundsCh is cleared so that
                        // it is rebuilt below only when children exist.
                        _pjData.m_partsPolygon[nItem]._bounds = ClipperBase.GetBounds(_pjData.m_partsPolygon[nItem].points);
                        _pjData.m_partsPolygon[nItem]._boundsCh = null;
                        // A positive _spec mirrors the outline and every child about the centre of
                        // _bounds, passing _spec - 1 as the mode. Copies replace the lists so that
                        // polyGraph can be cleared and reused.
                        if (_pjData.m_parts[IDpart]._spec > 0)
                        {
                            polyGraph = GeometryUtil.ClassGeometry.MirrorPolygon(_pjData.m_partsPolygon[nItem].points,
                                new IntPoint(_pjData.m_partsPolygon[nItem]._bounds.XC, _pjData.m_partsPolygon[nItem]._bounds.YC),
                                (short)(_pjData.m_parts[IDpart]._spec - 1));
                            _pjData.m_partsPolygon[nItem].points = new List<IntPoint>(polyGraph);
                            polyGraph.Clear();
                            if (_pjData.m_partsPolygon[nItem].AreChildren(true))
                            {
                                nc = 0;
                                while (nc < _pjData.m_partsPolygon[nItem].children.Count)
                                {
                                    polyGraph = GeometryUtil.ClassGeometry.MirrorPolygon(_pjData.m_partsPolygon[nItem].children[nc],
                                        new IntPoint(_pjData.m_partsPolygon[nItem]._bounds.XC, _pjData.m_partsPolygon[nItem]._bounds.YC),
                                        (short)(_pjData.m_parts[IDpart]._spec - 1));
                                    _pjData.m_partsPolygon[nItem].children[nc] = new List<IntPoint>(polyGraph);
                                    polyGraph.Clear();
                                    nc++;
                                }
                            }
                        }
                        // Reverse(1, Count - 1) flips the winding while keeping the first vertex
                        // in place. Afterwards the outline's signed area from Clipper.Area is
                        // never positive, and children get the same sign below. areaPoints still
                        // holds the value measured before the flip, so later code reads it through
                        // Math.Abs.
                        _pjData.m_partsPolygon[nItem].areaPoints = Clipper.Area(_pjData.m_partsPolygon[nItem].points, false);
                        if (_pjData.m_partsPolygon[nItem].areaPoints > 0)
                        {
                            _pjData.m_partsPolygon[nItem].points.Reverse(1, _pjData.m_partsPolygon[nItem].points.Count - 1);
                        }
                        // areaChild sums the absolute child areas and maxAreaChild keeps the
                        // largest one. Each child gets its own IntRect in _boundsCh, in the same
                        // order as children. Example: child areas -40 and 25 give areaChild 65 and
                        // maxAreaChild 40.
                        _pjData.m_partsPolygon[nItem].areaChild = 0;
                        _pjData.m_partsPolygon[nItem].maxAreaChild = 0;
                        if (_pjData.m_partsPolygon[nItem].AreChildren(true))
                        {
                            _pjData.m_partsPolygon[nItem]._boundsCh = new List<IntRect>(_pjData.m_partsPolygon[nItem].children.Count);
                            nc = 0;
                            while (nc < _pjData.m_partsPolygon[nItem].children.Count)
                            {
                                qx = Clipper.Area(_pjData.m_partsPolygon[nItem].children[nc], false);
                                if (qx > 0)
                                {
                                    _pjData.m_partsPolygon[nItem].children[nc].Reverse(1, _pjData.m_partsPolygon[nItem].children[nc].Count - 1);
                                }
                                _pjData.m_partsPolygon[nItem]._boundsCh.Add(new IntRect(ClipperBase.GetBounds(_pjData.m_partsPolygon[nItem].children[nc])));
                                qx = Math.Abs(qx);
                                _pjData.m_partsPolygon[nItem].areaChild += qx;
                                if (qx > _pjData.m_partsPolygon[nItem].maxAreaChild)
                                {
                                    _pjData.m_partsPolygon[nItem].maxAreaChild = qx;
                                }
                                nc++;
                            }
                        }
                        else
                        {
                            // Without children the list is set to null, and the child pass further
                            // down tests for null rather than for an empty list.
                            _pjData.m_partsPolygon[nItem].children = null;
                        }
                        // areaMinPart keeps the smallest absolute outline area in each group, and
                        // the negative start value lets the first part win unconditionally. Sheets
                        // and free regions smaller than this value are dropped later.
                        if (_pjData.m_allGroup[idxGroup].areaMinPart < 0 || Math.Abs(_pjData.m_partsPolygon[nItem].areaPoints) < _pjData.m_allGroup[idxGroup].areaMinPart)
                        {
                            _pjData.m_allGroup[idxGroup].areaMinPart = Math.Abs(_pjData.m_partsPolygon[nItem].areaPoints);
                        }
                        _pjData.m_parts[IDpart]._convex = GeometryUtil.ClassGeometry.PolygonIsConvex(_pjData.m_partsPolygon[nItem].points);

                        // A freely rotating part with a grain, in a group whose current
                        // m_binGrain0 count is zero, is limited to ROT_90.
                        if (_pjData.m_parts[IDpart]._rotate == OnePart_rot.ROT_ANY && _pjData.m_parts[IDpart]._grain > 0 && _pjData.m_allGroup[idxGroup].m_binGrain0 == 0)
                        {
                            _pjData.m_parts[IDpart]._rotate = OnePart_rot.ROT_90;
                        }
                        // Defaults: no base rotation, so ang0 is 0 and area0 and _bounds0 copy the
                        // unrotated bounds. The blocks below overwrite them when another
                        // orientation is chosen.
                        _pjData.m_partsPolygon[nItem].ang0 = 0;
                        _pjData.m_partsPolygon[nItem].ang0first = 0;
                        _pjData.m_partsPolygon[nItem].area0 = _pjData.m_partsPolygon[nItem]._bounds.Area;
                        _pjData.m_partsPolygon[nItem]._bounds0.IntRectSet(_pjData.m_partsPolygon[nItem]._bounds);
                        // Rotation analysis runs when the part has no grain or the group has no X-
                        // or Y-grain sheets. areaToll is _fiTool × 0.5 × 0.414 multiplied by
                        // clipperScale; with _fiTool 10 and clipperScale 1000 it is 2070. Together
                        // with eps_clip it is the tolerance for shape recognition and direction
                        // adaptation.
                        if (_pjData.m_parts[IDpart]._grain == 0 || _pjData.m_allGroup[idxGroup].m_binGrainX + _pjData.m_allGroup[idxGroup].m_binGrainY == 0)
                        {
                            areaToll = _pjData.m_parts[IDpart].points._pointsTec._fiTool * 0.5 * 0.414;
                            areaToll *= _pjData.config.clipperScale;
                            qx = 0;
                            // Only ROT_ANY parts, or ROT_90 parts when bRctMinimize is set, are
                            // measured, and only when their shape is unknown or flagged
                            // _isPolygon; otherwise qx stays 0. RotatePolygonMinbound returns the
                            // angle and receives _bounds0 and _isCircle by reference.
                            if (_pjData.m_parts[IDpart]._rotate == OnePart_rot.ROT_ANY || (_pjData.m_parts[IDpart]._rotate == OnePart_rot.ROT_90 && _pjData.config.bRctMinimize))
                            {
                                if (!_pjData.m_parts[IDpart].IsKnowShape || _pjData.m_parts[IDpart]._isPolygon)
                                {
                                    qx = GeometryUtil.ClassGeometry.RotatePolygonMinbound(_pjData.m_partsPolygon[nItem].points, (_pjData.config.eps_clip * 5),
                                        ref _pjData.m_partsPolygon[nItem]._bounds0, ref _pjData.m_parts[IDpart]._isCircle);
                                    if (!_pjData.m_parts[IDpart]._isCircle && !_pjData.m_parts[IDpart]._isPolygon)
                                    {
                                        // The outline is rotated by the found angle before
                                        // PolygonIsKnow classifies it against _bounds0. The
                                        // rectangle, ellipse, circle and quad flags are passed by
                                        // reference.
                                        List<IntPoint> rectRot0 = GeometryUtil.ClassGeometry.RotatePolygon(_pjData.m_partsPolygon[nItem].points, qx);
                                        GeometryUtil.ClassGeometry.PolygonIsKnow(rectRot0, _pjData.m_partsPolygon[nItem]._bounds0, 0, areaToll + _pjData.config.eps_clip,
                                            ref _pjData.m_parts[IDpart]._isRectangle, ref _pjData.m_parts[IDpart]._isEllipse, ref _pjData.m_parts[IDpart]._isCircle, ref _pjData.m_parts[IDpart]._isQuad);
                                    }
                                }
                            }
                            // ang0 stores qx in the integer angle form from _angDoubleToInt. area0
                            // is the area of _bounds0, which still equals the original bounds when
                            // no measurement ran.
                            _pjData.m_partsPolygon[nItem].ang0 = GeometryUtil.ClassGeometry._angDoubleToInt(qx, true);
                            _pjData.m_partsPolygon[nItem].area0 = _pjData.m_partsPolygon[nItem]._bounds0.Area;
                            // outDone is reused here as a flag that is true only for parts of
                            // unknown shape whose AreaPerc(false) is below 0.9. AdapteToDirection
                            // receives it along with the tolerance cast to long.
                            if (_pjData.m_parts[IDpart]._rotate != OnePart_rot.ROT_NO)
                            {
                                outDone = !_pjData.m_parts[IDpart].IsKnowShape && _pjData.m_partsPolygon[nItem].AreaPerc(false) < 0.9;
                                _pjData.m_partsPolygon[nItem].AdapteToDirection((long)(areaToll + _pjData.config.eps_clip), outDone);
                            }
                        }
                        // With rotation allowed, a part grain and grain sheets in the group, the
                        // orientation is fixed to match the sheets. Grain 1 with no grain-0 or X
                        // sheets, or grain 2 with no grain-0 or Y sheets, turns the part 90° and
                        // records the rotated bounds; the opposite case keeps 0°. Either way the
                        // part becomes ROT_90 with _rotate180 set.
                        if (_pjData.m_parts[IDpart]._rotate != OnePart_rot.ROT_NO && _pjData.m_parts[IDpart]._grain > 0 && _pjData.m_allGroup[idxGroup].m_binGrainX + _pjData.m_allGroup[idxGroup].m_binGrainY > 0)
                        {
                            if (_pjData.m_parts[IDpart]._grain == 1 && _pjData.m_allGroup[idxGroup].m_binGrain0 + _pjData.m_allGroup[idxGroup].m_binGrainX == 0 ||
                                _pjData.m_parts[IDpart]._grain == 2 && _pjData.m_allGroup[idxGroup].m_binGrain0 + _pjData.m_allGroup[idxGroup].m_binGrainY == 0)
                            {
                                qx = 90;
                                _pjData.m_partsPolygon[nItem].ang0 = GeometryUtil.ClassGeometry._angDoubleToInt(qx, true);
                                polyGraph = GeometryUtil.ClassGeometry.RotatePolygon(_pjData.m_partsPolygon[nItem].points, qx);
                                _pjData.m_partsPolygon[nItem].area0 = ClipperBase.GetBounds(polyGraph).Area;
                                _pjData.m_partsPolygon[nItem]._bounds0 = ClipperBase.GetBounds(polyGraph);
                                polyGraph = null;
                                _pjData.m_parts[IDpart]._rotate = OnePart_rot.ROT_90;
                                _pjData.m_parts[IDpart]._rotate180 = true;
                            }
                            else if (_pjData.m_parts[IDpart]._grain == 1 && _pjData.m_allGroup[idxGroup].m_binGrain0 + _pjData.m_allGroup[idxGroup].m_binGrainY == 0 ||
                                _pjData.m_parts[IDpart]._grain == 2 && _pjData.m_allGroup[idxGroup].m_binGrain0 + _pjData.m_allGroup[idxGroup].m_binGrainX == 0)
                            {
                                _pjData.m_partsPolygon[nItem].ang0 = 0;
                                _pjData.m_partsPolygon[nItem].area0 = _pjData.m_partsPolygon[nItem]._bounds.Area;
                                _pjData.m_partsPolygon[nItem]._bounds0.IntRectSet(_pjData.m_partsPolygon[nItem]._bounds);
                                _pjData.m_parts[IDpart]._rotate = OnePart_rot.ROT_90;
                                _pjData.m_parts[IDpart]._rotate180 = true;
                            }
                        }
                        // Final rotation rules. A circle without _rotate180 does not rotate. A
                        // ROT_ANY part that is a known non-polygon shape or a quad is limited to
                        // ROT_90. A rectangle without _rotate180 whose _bounds0 sides differ by
                        // less than areaToll + eps_clip does not rotate: 1000 by 1003 with a
                        // tolerance of 5 differs by 3, so it becomes ROT_NO.
                        if (_pjData.m_parts[IDpart]._rotate != OnePart_rot.ROT_NO)
                        {
                            if (_pjData.m_parts[IDpart]._isCircle && !_pjData.m_parts[IDpart]._rotate180)
                            {
                                _pjData.m_parts[IDpart]._rotate = OnePart_rot.ROT_NO;
                            }
                            if (_pjData.m_parts[IDpart]._rotate == OnePart_rot.ROT_ANY)
                            {
                                if ((_pjData.m_parts[IDpart].IsKnowShape && !_pjData.m_parts[IDpart]._isPolygon) || _pjData.m_parts[IDpart]._isQuad)
                                {
                                    _pjData.m_parts[IDpart]._rotate = OnePart_rot.ROT_90;
                                }
                            }
                            if (_pjData.m_parts[IDpart]._isRectangle && !_pjData.m_parts[IDpart]._rotate180)
                            {
                                if (Math.Abs(_pjData.m_partsPolygon[nItem]._bounds0.Width - _pjData.m_partsPolygon[nItem]._bounds0.Height) < (areaToll + _pjData.config.eps_clip))
                                {
                                    _pjData.m_parts[IDpart]._rotate = OnePart_rot.ROT_NO;
                                }
                            }

                        }
                        // Every known shape except a star is treated as convex, whatever
                        // PolygonIsConvex returned above.
                        if (_pjData.m_parts[IDpart].IsKnowShape && !_pjData.m_parts[IDpart]._isStar)
                        {
                            _pjData.m_parts[IDpart]._convex = true;
                        }
                        // Outlines with more than 50 points and no known shape are simplified. For
                        // concave ones the radius qx is the largest of half min_fiTool, ten times
                        // eps_quote and m_concaveDimension (divided by InchMM when unit > 0). If
                        // minLoaded is larger, qx becomes min(minLoaded, 2·qx); for example, qx 3
                        // and minLoaded 10 give 6. The radius is scaled by clipperScale, and the
                        // area tolerance is π·qx².
                        if (_pjData.m_partsPolygon[nItem].points.Count > 50 && !_pjData.m_parts[IDpart].IsKnowShape)
                        {
                            polyGraph = null;
                            bChildResol = false;
                            if (!_pjData.m_parts[IDpart]._convex)
                            {
                                qx = Math.Max((_pjData.m_allGroup[idxGroup].config.min_fiTool * 0.5), _pjData.config.eps_quote * 10);
                                areaToll = _pjData.m_concaveDimension;
                                if (_pjData.config.unit > 0)
                                {
                                    areaToll /= CadGeos.MyMath.InchMM;
                                }
                                qx = Math.Max(qx, areaToll);
                                if (_pjData.m_parts[IDpart].minLoaded > qx)
                                {
                                    qx = Math.Min(_pjData.m_parts[IDpart].minLoaded, qx * 2);
                                }
                                qx = qx * _pjData.config.clipperScale;
                                areaToll = qx * qx * Math.PI;

                                polyGraph = GeometryUtil.ClassGeometry.PolygonConcaveSemplify(_pjData.m_partsPolygon[nItem].points,
                                    qx, areaToll, !_pjData.m_exploreConcave, false);
                                // A result that still has more than 100 points gets a second pass
                                // at curveTolerance. bChildResol, reused here, records whether
                                // that pass changed the point count and later sets _useEcordal.
                                if (polyGraph.Count > 100)
                                {
                                    qx = _pjData.config.curveTolerance * _pjData.config.clipperScale;
                                    areaToll = qx * qx * Math.PI;
                                    nc = polyGraph.Count;
                                    polyGraph = GeometryUtil.ClassGeometry.PolygonConcaveSemplify(polyGraph,
                                        qx, areaToll, false, true);
                                    if (polyGraph != null && polyGraph.Count != nc)
                                    {
                                        bChildResol = true;
                                    }
                                }
                            }
                            else if (_pjData.m_partsPolygon[nItem].points.Count > 100)
                            {
                                // Convex outlines are simplified only above 100 points, in one
                                // curveTolerance pass. At 51 to 100 points polyGraph stays null
                                // and the outline is kept.
                                qx = _pjData.config.curveTolerance * _pjData.config.clipperScale;
                                areaToll = qx * qx * Math.PI;
                                nc = _pjData.m_partsPolygon[nItem].points.Count;
                                polyGraph = GeometryUtil.ClassGeometry.PolygonConcaveSemplify(_pjData.m_partsPolygon[nItem].points,
                                    qx, areaToll, false, true);
                                if(polyGraph != null && polyGraph.Count != nc)
                                {
                                    bChildResol = true;
                                }
                            }
                            // The outline is replaced only when the point count changed, and its
                            // area and winding are then recomputed as above.
                            if (polyGraph != null && polyGraph.Count != _pjData.m_partsPolygon[nItem].points.Count)
                            {
                                _pjData.m_partsPolygon[nItem].points = new List<IntPoint>(polyGraph);
                                _pjData.m_partsPolygon[nItem].areaPoints = Clipper.Area(_pjData.m_partsPolygon[nItem].points, false);
                                if (_pjData.m_partsPolygon[nItem].areaPoints > 0)
                                {
                                    _pjData.m_partsPolygon[nItem].points.Reverse(1, _pjData.m_partsPolygon[nItem].points.Count - 1);
                                }
                                if (bChildResol)
                                {
                                    _pjData.m_parts[IDpart]._useEcordal = true;
                                }
                                polyGraph = null;
                            }

                        }
                        // _numRes and _numResEx start as copies of _num and _numExtra. A
                        // non-rotating part whose grain has no matching sheet, in a group without
                        // grain-0 sheets, has both set to 0.
                        _pjData.m_parts[IDpart]._numRes = _pjData.m_parts[IDpart]._num;
                        _pjData.m_parts[IDpart]._numResEx = _pjData.m_parts[IDpart]._numExtra;
                        if (_pjData.m_parts[IDpart]._rotate == OnePart_rot.ROT_NO && _pjData.m_allGroup[idxGroup].m_binGrain0 == 0)
                        {
                            //for 90° case, already resetted
                            if (_pjData.m_parts[IDpart]._grain == 1 && _pjData.m_allGroup[idxGroup].m_binGrainX == 0 ||
                                _pjData.m_parts[IDpart]._grain == 2 && _pjData.m_allGroup[idxGroup].m_binGrainY == 0)
                            {
                                _pjData.m_parts[IDpart]._numResEx = _pjData.m_parts[IDpart]._numRes = 0;
                            }
                        }
                        nItem++;
                    }
                    // Child simplification runs for a polygon only when at least one of its
                    // children has fewer than 10 points. Each child with 10 or more points is then
                    // simplified with the outline radius rule, without m_concaveDimension. A
                    // second curveTolerance pass above 100 points sets _useChEcordal when it
                    // changes the count.
                    nItem = 0;
                    while (nItem < _pjData.m_partsPolygon.Count)
                    {
                        if (_pjData.m_partsPolygon[nItem].children != null)
                        {
                            qx = _pjData.m_partsPolygon[nItem].maxAreaChild;
                            nc = _pjData.m_partsPolygon[nItem].source;
                            if (_pjData.m_partsPolygon.Count(r => r.source == nc) == 0)
                            {
                                _pjData.m_partsPolygon[nItem].ResetChildren();
                            }
                            else
                            {
                                if (_pjData.m_partsPolygon[nItem].children.FindIndex(r => r.Count < 10) >= 0)
                                {
                                    IDpart = _pjData.m_parts.FindIndex((p) => p.id == _pjData.m_partsPolygon[nItem].source);
                                    idxGroup = _pjData.m_allGroup.FindIndex((p) => p._group == _pjData.m_parts[IDpart]._group);


                                    nc = 0;
                                    while (nc < _pjData.m_partsPolygon[nItem].children.Count)
                                    {
                                        if (_pjData.m_partsPolygon[nItem].children[nc].Count >= 10)
                                        {
                                            qx = Math.Max((_pjData.m_allGroup[idxGroup].config.min_fiTool * 0.5), _pjData.config.eps_quote * 10);
                                            qx = qx * _pjData.config.clipperScale;
                                            areaToll = qx * qx * Math.PI;
                                            polyGraph = GeometryUtil.ClassGeometry.PolygonConcaveSemplify(_pjData.m_partsPolygon[nItem].children[nc],
                                            qx, areaToll, false, true);
                                            if (polyGraph.Count > 100)
                                            {
                                                qx = _pjData.config.curveTolerance * _pjData.config.clipperScale;
                                                areaToll = qx * qx * Math.PI;
                                                np = polyGraph.Count;
                                                polyGraph = GeometryUtil.ClassGeometry.PolygonConcaveSemplify(polyGraph,
                                                qx, areaToll, false, false);
                                                if (np != polyGraph.Count)
                                                {
                                                    _pjData.m_parts[IDpart]._useChEcordal = true;
                                                }
                                            }
                                            // A child is replaced only when simplification changed
                                            // its point count.
                                            if (polyGraph.Count != _pjData.m_partsPolygon[nItem].children[nc].Count)
                                            {
                                                _pjData.m_partsPolygon[nItem].children[nc] = new List<IntPoint>(polyGraph);
                                            }
                                        }
                                        nc++;
                                    }
                                }
                            }
                        }
                        nItem++;
                    }

                    // Progress is reported once the part stage ends. Cancel and pause are both
                    // treated as ERR_RESET: the project is cleared and Start returns false.
                    OnProgres((int)_timeAbs.StopTime(), ref bComputeCancel, ref bComputePause);
                    if (bComputeCancel || bComputePause)
                    {
                        m_lastError = Nesting.TYPE_ERROR_NEST.ERR_RESET;
                        ClearProject(!KeepSettings);
                        return false;
                    }


                    // The local timer restarts, so the next progress check measures the sheet
                    // stage and the queuing of auto-clustering.
                    _timeLoc.StartTime(0);


                    // Sheet pass: config.border goes to OffsetTree for the sheets. outDone is
                    // reused to record whether any sheet stays usable; if none does, the job ends
                    // with ERR_NONE_SOLUTION.
                    areamin = _pjData.config.border;
                    OffsetTree(ref _pjData.m_binPolygon, areamin);
                    outDone = false;
                    nItem = 0;
                    while (nItem < _pjData.m_binPolygon.Count)
                    {

                        // _boundsBig starts as the outline bounds and is widened below by any
                        // added paths.
                        _pjData.m_binPolygon[nItem]._bounds = ClipperBase.GetBounds(_pjData.m_binPolygon[nItem].points);
                        _pjData.m_binPolygon[nItem]._boundsBig = _pjData.m_binPolygon[nItem]._bounds;

                        _pjData.m_binPolygon[nItem].areaPoints = Clipper.Area(_pjData.m_binPolygon[nItem].points, false);
                        _pjData.m_binPolygon[nItem].areaChild = 0;
                        _pjData.m_binPolygon[nItem].maxAreaChild = 0;
                        idxGroup = _pjData.m_allGroup.FindIndex(r => r._group == _pjData.m_binPolygon[nItem]._group);
                        chDone = false;
                        bDone = true;
                        // Sheet outlines get the same non-positive winding as part outlines. A
                        // sheet whose area is below the group's smallest part area is marked
                        // unusable (bDone false) and is removed further down.
                        if (_pjData.m_binPolygon[nItem].areaPoints > 0)
                        {
                            _pjData.m_binPolygon[nItem].points.Reverse(1, _pjData.m_binPolygon[nItem].points.Count - 1);
                        }
                        if (Math.Abs(_pjData.m_binPolygon[nItem].areaPoints) < _pjData.m_allGroup[idxGroup].areaMinPart)
                        {
                            bDone = false;
                        }
                        _pjData.m_binPolygon[nItem].areaPoints = Math.Abs(_pjData.m_binPolygon[nItem].areaPoints);
                        // The area of each added path is counted into areaPoints, and each path is
                        // turned to non-positive winding first.
                        if (bDone && _pjData.m_binPolygon[nItem].AreAdded)
                        {
                            nc = 0;
                            while (nc < _pjData.m_binPolygon[nItem].pointsAdded.Count)
                            {
                                qx = Clipper.Area(_pjData.m_binPolygon[nItem].pointsAdded[nc], false);
                                if (qx > 0)
                                {
                                    _pjData.m_binPolygon[nItem].pointsAdded[nc].Reverse(1, _pjData.m_binPolygon[nItem].pointsAdded[nc].Count - 1);
                                }
                                _pjData.m_binPolygon[nItem].areaPoints += Math.Abs(qx);
                                nc++;
                            }
                        }
                        // For sheets with holes, the holes are united and then subtracted from the
                        // outline plus any added paths. bDone is cleared first, so a sheet is
                        // removed when a Clipper step fails or no large enough free region comes
                        // out.
                        if (bDone && _pjData.m_binPolygon[nItem].AreChildren(false))
                        {
                            _pjData.m_binPolygon[nItem].chIsOriginal = true;
                            bDone = false;
                            ChClipper0 = new Clipper(0);
                            List<List<IntPoint>> holesUnion = new List<List<IntPoint>>();

                            bAddChild = false;
                            nc = 0;
                            while (nc < _pjData.m_binPolygon[nItem].children.Count)
                            {
                                ChPath1 = new List<IntPoint>(_pjData.m_binPolygon[nItem].children[nc]);
                                if (ChClipper0.AddPath(ChPath1, PolyType.ptSubject, true))
                                {
                                    bAddChild = true;
                                }
                                nc++;
                            }
                            ChPath1.Clear();
                            if (bAddChild)
                            {
                                // Uniting the holes first with pftNonZero merges overlapping
                                // holes, so no area is subtracted twice in the difference.
                                if (ChClipper0.Execute(ClipType.ctUnion, holesUnion, PolyFillType.pftNonZero, PolyFillType.pftNonZero, false))
                                {
                                    List<List<IntPoint>> freeRegions = new List<List<IntPoint>>();
                                    ChClipper0 = new Clipper(0);
                                    bAddChild = ChClipper0.AddPaths(holesUnion, PolyType.ptClip, true);
                                    if (bAddChild)
                                    {
                                        bAddChild = ChClipper0.AddPath(_pjData.m_binPolygon[nItem].points, PolyType.ptSubject, true);
                                    }
                                    if (bAddChild && _pjData.m_binPolygon[nItem].AreAdded)
                                    {
                                        bAddChild = ChClipper0.AddPaths(_pjData.m_binPolygon[nItem].pointsAdded, PolyType.ptSubject, true);
                                    }
                                    if (bAddChild && ChClipper0.Execute(ClipType.ctDifference, freeRegions, PolyFillType.pftNonZero, PolyFillType.pftNonZero, false))
                                    {
                                        // Each free region is classed by its signed area. Positive
                                        // ones subtract from the free total qx. Negative ones of
                                        // at least areaMinPart add to it and make the sheet
                                        // usable, and smaller negative ones are emptied and then
                                        // removed. With areaMinPart 100, areas -5000, 300 and -50
                                        // give qx 4700, and the -50 region is dropped.
                                        if (freeRegions != null && freeRegions.Count > 0)
                                        {
                                            qx = 0;
                                            nc = 0;
                                            while (nc < freeRegions.Count)
                                            {
                                                r1 = Clipper.Area(freeRegions[nc], false);
                                                if (r1 > 0)
                                                {
                                                    qx -= Math.Abs(r1);
                                                }
                                                else if (Math.Abs(r1) >= _pjData.m_allGroup[idxGroup].areaMinPart)
                                                {
                                                    qx += Math.Abs(r1);
                                                    bDone = true;
                                                }
                                                else
                                                {
                                                    freeRegions[nc].Clear();
                                                }
                                                nc++;
                                            }
                                            freeRegions.RemoveAll(p => p.Count == 0);
                                            // A free total below areaMinPart still makes the sheet
                                            // unusable.
                                            if (bDone && qx < _pjData.m_allGroup[idxGroup].areaMinPart)
                                            {
                                                bDone = false;
                                            }
                                            if (bDone)
                                            {
                                                // areaChild becomes the area lost to holes,
                                                // |areaPoints| - qx but not below 0, and areaPoints
                                                // becomes the free total. The old holes and added
                                                // paths are discarded because the free regions
                                                // replace them.
                                                _pjData.m_binPolygon[nItem].areaChild = Math.Max(Math.Abs(_pjData.m_binPolygon[nItem].areaPoints) - qx, 0);
                                                _pjData.m_binPolygon[nItem].areaPoints = qx;
                                                _pjData.m_binPolygon[nItem].children.Clear();
                                                _pjData.m_binPolygon[nItem].DeleteAdded();
                                                // A single region becomes the outline directly,
                                                // turned to non-positive winding if needed.
                                                if (freeRegions.Count == 1)
                                                {
                                                    if (Clipper.Area(freeRegions[0], false) > 0)
                                                    {
                                                        freeRegions[0].Reverse(1, freeRegions[0].Count - 1);
                                                    }
                                                    _pjData.m_binPolygon[nItem].points = new List<IntPoint>(freeRegions[0]);
                                                }
                                                else
                                                {
                                                    // With several regions, the largest negative-area
                                                    // region becomes the outline. Other negative regions
                                                    // of at least areaMinPart become added paths, and
                                                    // positive ones become children.
                                                    qx = 0;
                                                    np = 0;
                                                    nc = 0;
                                                    while (nc < freeRegions.Count)
                                                    {
                                                        r1 = Clipper.Area(freeRegions[nc], false);
                                                        if (r1 < 0 && Math.Abs(r1) > qx)
                                                        {
                                                            qx = Math.Abs(r1);
                                                            np = nc;
                                                        }
                                                        nc++;
                                                    }
                                                    nc = np;
                                                    if (Clipper.Area(freeRegions[nc], false) > 0)
                                                    {
                                                        freeRegions[nc].Reverse(1, freeRegions[nc].Count - 1);
                                                    }
                                                    _pjData.m_binPolygon[nItem].points = new List<IntPoint>(freeRegions[nc]);
                                                    freeRegions.RemoveAt(nc);
                                                    nc = 0;
                                                    while (nc < freeRegions.Count)
                                                    {
                                                        r1 = Clipper.Area(freeRegions[nc], false);
                                                        if (r1 < 0 && Math.Abs(r1) >= _pjData.m_allGroup[idxGroup].areaMinPart)
                                                        {
                                                            _pjData.m_binPolygon[nItem].AssignAdded(false);
                                                            _pjData.m_binPolygon[nItem].pointsAdded.Add(new List<IntPoint>(freeRegions[nc]));
                                                        }
                                                        else if (r1 > 0)
                                                        {
                                                            _pjData.m_binPolygon[nItem].children.Add(new List<IntPoint>(freeRegions[nc]));
                                                        }
                                                        nc++;
                                                    }

                                                }
                                                // _boundsBig grows to the tallest and widest of the
                                                // outline and its added paths, keeping its bottom
                                                // and left edges. An outline 200 high with an added
                                                // path 300 high gets top = bottom + 300.
                                                bigBox = new IntRect();
                                                _pjData.m_binPolygon[nItem]._boundsBig = ClipperBase.GetBounds(_pjData.m_binPolygon[nItem].points);
                                                if (_pjData.m_binPolygon[nItem].AreAdded)
                                                {
                                                    nc = 0;
                                                    while (nc < _pjData.m_binPolygon[nItem].pointsAdded.Count)
                                                    {
                                                        bigBox = ClipperBase.GetBounds(_pjData.m_binPolygon[nItem].pointsAdded[nc]);
                                                        if (bigBox.Height > _pjData.m_binPolygon[nItem]._boundsBig.Height)
                                                        {
                                                            _pjData.m_binPolygon[nItem]._boundsBig.top = _pjData.m_binPolygon[nItem]._boundsBig.bottom + bigBox.Height;
                                                        }
                                                        if (bigBox.Width > _pjData.m_binPolygon[nItem]._boundsBig.Width)
                                                        {
                                                            _pjData.m_binPolygon[nItem]._boundsBig.right = _pjData.m_binPolygon[nItem]._boundsBig.left + bigBox.Width;
                                                        }
                                                        nc++;
                                                    }
                                                }
                                                chDone = true;
                                            }
                                            freeRegions.Clear();
                                        }
                                    }
                                    freeRegions = null;
                                }
                            }
                        }
                        // For sheets not rebuilt from free regions, holes are turned to
                        // non-negative winding, opposite to the outline. Half their total area is
                        // taken as areaChild and subtracted from areaPoints, and the sheet is
                        // dropped when less than areaMinPart remains. Outline 10000 with holes 600
                        // and 400 gives areaChild 500 and areaPoints 9500.
                        if (bDone && !chDone)
                        {
                            if (_pjData.m_binPolygon[nItem].AreChildren(false))
                            {
                                qx = 0;
                                nc = 0;
                                while (nc < _pjData.m_binPolygon[nItem].children.Count)
                                {
                                    r1 = Clipper.Area(_pjData.m_binPolygon[nItem].children[nc], false);
                                    if (r1 < 0)
                                    {
                                        _pjData.m_binPolygon[nItem].children[nc].Reverse(1, _pjData.m_binPolygon[nItem].children[nc].Count - 1);
                                    }
                                    r1 = Math.Abs(r1);
                                    _pjData.m_binPolygon[nItem].maxAreaChild = Math.Max(_pjData.m_binPolygon[nItem].maxAreaChild, r1);
                                    qx = qx + r1;
                                    nc++;
                                }
                                qx = qx * 0.5;
                                if (Math.Abs(_pjData.m_binPolygon[nItem].areaPoints) - qx < _pjData.m_allGroup[idxGroup].areaMinPart)
                                {
                                    bDone = false;
                                }
                                _pjData.m_binPolygon[nItem].areaChild = qx;
                                _pjData.m_binPolygon[nItem].areaPoints = Math.Abs(_pjData.m_binPolygon[nItem].areaPoints) - qx;
                            }
                            // Added paths are turned to non-positive winding, their areas are
                            // added to areaPoints, and their bounds widen _boundsBig as above.
                            if (_pjData.m_binPolygon[nItem].AreAdded)
                            {
                                qx = 0;
                                nc = 0;
                                while (nc < _pjData.m_binPolygon[nItem].pointsAdded.Count)
                                {
                                    r1 = Clipper.Area(_pjData.m_binPolygon[nItem].pointsAdded[nc], false);
                                    if (r1 > 0)
                                    {
                                        _pjData.m_binPolygon[nItem].pointsAdded[nc].Reverse(1, _pjData.m_binPolygon[nItem].pointsAdded[nc].Count - 1);
                                    }
                                    qx = qx + Math.Abs(r1);
                                    nc++;
                                }
                                _pjData.m_binPolygon[nItem].areaPoints = Math.Abs(_pjData.m_binPolygon[nItem].areaPoints) + qx;
                                nc = 0;
                                while (nc < _pjData.m_binPolygon[nItem].pointsAdded.Count)
                                {
                                    bigBox = ClipperBase.GetBounds(_pjData.m_binPolygon[nItem].pointsAdded[nc]);
                                    if (bigBox.Height > _pjData.m_binPolygon[nItem]._boundsBig.Height)
                                    {
                                        _pjData.m_binPolygon[nItem]._boundsBig.top = _pjData.m_binPolygon[nItem]._boundsBig.bottom + bigBox.Height;
                                    }
                                    if (bigBox.Width > _pjData.m_binPolygon[nItem]._boundsBig.Width)
                                    {
                                        _pjData.m_binPolygon[nItem]._boundsBig.right = _pjData.m_binPolygon[nItem]._boundsBig.left + bigBox.Width;
                                    }
                                    nc++;
                                }
                            }
                        }

                        // The sheet polygon is matched to its m_bin entry by id, and an unusable
                        // sheet gets _num 0. The polygon is kept when _numRes is positive or the
                        // sheet is usable, which sets outDone; otherwise it is removed.
                        IDpart = _pjData.m_bin.FindIndex(p => p.id == _pjData.m_binPolygon[nItem].source);
                        if (IDpart >= 0)
                        {
                            if (!bDone)
                            {
                                _pjData.m_bin[IDpart]._num = 0;
                            }
                            _pjData.m_bin[IDpart]._numRes = _pjData.m_bin[IDpart]._num;
                            if (_pjData.m_bin[IDpart]._numRes > 0 || bDone)
                            {
                                outDone = true;
                            }
                            else
                            {
                                IDpart = -1;
                            }
                        }
                        // Removal decrements nItem and then jumps to the increment, so the element
                        // that moved into this slot is checked next. When the removed sheet was
                        // the last one, nItem already equals Count - 1 and the loop ends with
                        // break.
                        if (IDpart < 0)
                        {
                            _pjData.m_binPolygon.RemoveAt(nItem--);
                            if (nItem != _pjData.m_binPolygon.Count - 1)
                            {
                                goto FINE;
                            }
                            break;
                        }
                        // Sheets of unknown shape with more than 10 points are simplified with
                        // radius max(half min_fiTool, curveTolerance). A second pass above 100
                        // points sets _useEcordal when it changes the count.
                        if (!_pjData.m_bin[IDpart].IsKnowShape && _pjData.m_binPolygon[nItem].points.Count > 10)
                        {
                            qx = Math.Max((_pjData.m_allGroup[idxGroup].config.min_fiTool * 0.5), _pjData.config.curveTolerance);
                            qx = qx * _pjData.config.clipperScale;
                            areaToll = qx * qx * Math.PI;
                            polyGraph = GeometryUtil.ClassGeometry.PolygonConcaveSemplify(_pjData.m_binPolygon[nItem].points,
                                                qx, areaToll, false, true);
                            if (polyGraph.Count > 100)
                            {
                                qx = _pjData.config.curveTolerance * _pjData.config.clipperScale;
                                areaToll = qx * qx * Math.PI;
                                nc = polyGraph.Count;
                                polyGraph = GeometryUtil.ClassGeometry.PolygonConcaveSemplify(polyGraph,
                                qx, areaToll, false, false);
                                if (nc != polyGraph.Count)
                                {
                                    _pjData.m_bin[IDpart]._useEcordal = true;
                                }
                            }
                            if (polyGraph.Count != _pjData.m_binPolygon[nItem].points.Count)
                            {
                                _pjData.m_binPolygon[nItem].points = new List<IntPoint>(polyGraph);
                            }
                        }
                        // Known shapes count as convex. Otherwise the outline and every added path
                        // must be convex, and the scan stops at the first concave path.
                        _pjData.m_bin[IDpart]._convex = true;
                        if (!_pjData.m_bin[IDpart].IsKnowShape)
                        {
                            _pjData.m_bin[IDpart]._convex = GeometryUtil.ClassGeometry.PolygonIsConvex(_pjData.m_binPolygon[nItem].points);
                            if (_pjData.m_binPolygon[nItem].AreAdded && _pjData.m_bin[IDpart]._convex)
                            {
                                np = 0;
                                while (np < _pjData.m_binPolygon[nItem].pointsAdded.Count)
                                {
                                    _pjData.m_bin[IDpart]._convex = GeometryUtil.ClassGeometry.PolygonIsConvex(_pjData.m_binPolygon[nItem].pointsAdded[np]);
                                    if (!_pjData.m_bin[IDpart]._convex)
                                    {
                                        break;
                                    }
                                    np++;
                                }
                            }
                        }

                    FINE:
                        nItem++;
                    }
                    // _singleSheet marks groups that have fewer than two sheet polygons left.
                    idxGroup = 0;
                    while (idxGroup < _pjData.m_allGroup.Count)
                    {
                        _pjData.m_allGroup[idxGroup]._singleSheet = false;
                        if (_pjData.m_binPolygon.Count(p => p._group == _pjData.m_allGroup[idxGroup]._group) < 2)
                        {
                            _pjData.m_allGroup[idxGroup]._singleSheet = true;
                        }
                        idxGroup++;
                    }
                    // No usable sheet, or an empty sheet list, ends the job with
                    // ERR_NONE_SOLUTION, and any error here clears the project.
                    if (!outDone && m_lastError == Nesting.TYPE_ERROR_NEST.ERR_NONE)
                    {
                        m_lastError = Nesting.TYPE_ERROR_NEST.ERR_NONE_SOLUTION;
                    }
                    else if (m_lastError == Nesting.TYPE_ERROR_NEST.ERR_NONE && _pjData.m_binPolygon.Count == 0)
                    {
                        m_lastError = Nesting.TYPE_ERROR_NEST.ERR_NONE_SOLUTION;
                    }
                    if (m_lastError != Nesting.TYPE_ERROR_NEST.ERR_NONE)
                    {
                        ClearProject(!KeepSettings);
                        return false;
                    }
                    // Each sheet that still has a polygon gets _numParts with one zeroed slot per
                    // m_parts entry, indexed by the part's position in m_parts. Sheets without a
                    // polygon keep null.
                    int partNum = _pjData.m_parts.Count;
                    nItem = 0;
                    while (nItem < _pjData.m_bin.Count)
                    {
                        _pjData.m_bin[nItem]._numParts = null;
                        IDpart = _pjData.m_binPolygon.FindIndex(p => p.source == _pjData.m_bin[nItem].id);
                        if (IDpart >= 0)
                        {
                            _pjData.m_bin[nItem]._numParts = new int[partNum];
                            nb = 0;
                            while (nb < partNum)
                            {
                                _pjData.m_bin[nItem]._numParts[nb++] = 0;
                            }
                        }
                        nItem++;
                    }
                    // Capacity pass: for each part that is not a cluster child, every sheet of its
                    // group whose area is at least the part's area is tested for size and given a
                    // count of copies that fit by area. The counts cap the part's quantities, and
                    // a part that fits nowhere is removed.
                    int partNum0 = 0, partNumGridded = 0;
                    chDone = false;
                    idxGroup = 0;
                    while (idxGroup < _pjData.m_allGroup.Count)
                    {
                        _pjData.m_allGroup[idxGroup]._partsCluster = false;
                        idxGroup++;
                    }
                    nItem = 0;
                    while (nItem < _pjData.m_partsPolygon.Count)
                    {
                        IDpart = _pjData.m_parts.FindIndex((p) => p.id == _pjData.m_partsPolygon[nItem].source);
                        if (_pjData.m_parts[IDpart].id_master <= 0)
                        {
                            idxGroup = _pjData.m_allGroup.FindIndex((p) => p._group == _pjData.m_parts[IDpart]._group);
                            partNum0 = 0;
                            partNumGridded = -1;
                            _pjData.m_parts[IDpart]._numMaxInBin = 0;
                            _pjData.m_parts[IDpart]._minPercInBin = 100;
                            _pjData.m_parts[IDpart]._minPercInBin_Isle = 0;

                            // outDone records that the part came with _num 0; only then are counts
                            // from further sheets added to _num.
                            outDone = _pjData.m_parts[IDpart]._num == 0;

                            nb = 0;
                            while (nb < _pjData.m_binPolygon.Count)
                            {
                                nc = _pjData.m_bin.FindIndex(p => p.id == _pjData.m_binPolygon[nb].source);
                                if (_pjData.m_parts[IDpart]._group == _pjData.m_bin[nc]._group)
                                {
                                    r1 = _pjData.m_binPolygon[nb].AreaPoly(false);
                                    qx = _pjData.m_partsPolygon[nItem].AreaPoly(false);

                                    if(r1 >= qx)
                                    {
                                        np = 0;
                                        // A part without free rotation, or one locked by
                                        // _rotate180, must fit the sheet bounds with _bounds0 as
                                        // it stands. A ROT_90 part at base angle 0 may fit either
                                        // way round.
                                        if (_pjData.m_parts[IDpart]._rotate == OnePart_rot.ROT_NO ||
                                        (_pjData.m_parts[IDpart]._rotate == OnePart_rot.ROT_90 && _pjData.m_parts[IDpart]._rotate180))
                                        {
                                            if (_pjData.m_binPolygon[nb]._bounds.Width >= _pjData.m_partsPolygon[nItem]._bounds0.Width &&
                                                _pjData.m_binPolygon[nb]._bounds.Height >= _pjData.m_partsPolygon[nItem]._bounds0.Height)
                                            {
                                            }
                                            else
                                            {
                                                goto FINE_NB;
                                            }
                                        }
                                        else if (_pjData.m_parts[IDpart]._rotate == OnePart_rot.ROT_90 && _pjData.m_partsPolygon[nItem].Angle0(false) == 0)
                                        {
                                            // The part is skipped when it fits the sheet in neither orientation.
                                            if (!(_pjData.m_binPolygon[nb]._bounds.Width >= _pjData.m_partsPolygon[nItem]._bounds0.Width && _pjData.m_binPolygon[nb]._bounds.Height >= _pjData.m_partsPolygon[nItem]._bounds0.Height ||
                                                _pjData.m_binPolygon[nb]._bounds.Width >= _pjData.m_partsPolygon[nItem]._bounds0.Height && _pjData.m_binPolygon[nb]._bounds.Height >= _pjData.m_partsPolygon[nItem]._bounds0.Width))
                                            {
                                                goto FINE_NB;
                                            }
                                        }
                                        // np is the area ratio rounded down, or rounded up when
                                        // the fraction exceeds 0.95: 10000 / 3000 = 3.33 gives 3,
                                        // and 10000 / 2520 = 3.97 gives 4. Because the sheet area
                                        // is at least the part area, np is at least 1.
                                        qx = _pjData.m_binPolygon[nb].AreaPoly(false) / qx;
                                        np = (int)qx;
                                        if (Math.Abs(qx - np) > 0.95)
                                        {
                                            np++;
                                        }
                                        _pjData.m_bin[nc]._numParts[IDpart] = np;
                                        // _numMaxInBin keeps the largest per-sheet count. For a
                                        // part with a set _num the candidate is at least _num +
                                        // _numExtra, and np is then restored to this sheet's
                                        // count.
                                        if (_pjData.m_parts[IDpart]._numMaxInBin < np)
                                        {
                                            if (_pjData.m_parts[IDpart]._num == 0)
                                            {
                                                _pjData.m_parts[IDpart]._numMaxInBin = np;
                                            }
                                            else
                                            {
                                                np = Math.Max(_pjData.m_parts[IDpart]._num + _pjData.m_parts[IDpart]._numExtra, np);
                                                if (_pjData.m_parts[IDpart]._numMaxInBin < np)
                                                {
                                                    _pjData.m_parts[IDpart]._numMaxInBin = np;
                                                }
                                                np = _pjData.m_bin[nc]._numParts[IDpart];
                                            }
                                        }
                                        // _minPercInBin keeps the smallest share, in percent and
                                        // capped at 100, that the part takes of a sheet's area; a
                                        // part of 2000 on a 10000 sheet gives 20.
                                        // _minPercInBin_Isle stores the children's share of that
                                        // same sheet.
                                        qx = Math.Min(100 * (_pjData.m_partsPolygon[nItem].AreaPoly(false) / _pjData.m_binPolygon[nb].AreaPoly(false)), 100);
                                        if (qx < _pjData.m_parts[IDpart]._minPercInBin)
                                        {
                                            _pjData.m_parts[IDpart]._minPercInBin = qx;
                                            qx = _pjData.m_partsPolygon[nItem].areaChild;

                                            _pjData.m_parts[IDpart]._minPercInBin_Isle = Math.Min(100 * (qx / _pjData.m_binPolygon[nb].AreaPoly(false)), 100);

                                        }
                                        // When the sheet has a count, its capacity is np ×
                                        // _numRes, and a part with _num 0 takes the first capacity
                                        // and adds later ones. Without a sheet count, a part with
                                        // _num 0 sets the sheet to one copy. Otherwise the sheet
                                        // count becomes 100, or min(_num, 100) when the part is
                                        // alone in its group, and np is scaled by it.
                                        if (_pjData.m_bin[nc]._numRes > 0)
                                        {
                                            np = np * _pjData.m_bin[nc]._numRes;
                                            if (_pjData.m_parts[IDpart]._num == 0)
                                            {
                                                _pjData.m_parts[IDpart]._num = np;
                                            }
                                            else
                                            {
                                                if (outDone)
                                                {
                                                    _pjData.m_parts[IDpart]._num += np;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (_pjData.m_parts[IDpart]._num == 0)
                                            {
                                                _pjData.m_bin[nc]._num = _pjData.m_bin[nc]._numRes = 1;
                                                _pjData.m_parts[IDpart]._num = np;
                                            }
                                            else
                                            {
                                                if (_pjData.m_allGroup[idxGroup]._singlePart)
                                                {
                                                    _pjData.m_bin[nc]._num = _pjData.m_bin[nc]._numRes = Math.Min(_pjData.m_parts[IDpart]._num, 100);
                                                    np = np * _pjData.m_bin[nc]._numRes;
                                                }
                                                else
                                                {
                                                    _pjData.m_bin[nc]._num = _pjData.m_bin[nc]._numRes = 100;
                                                    np = np * _pjData.m_bin[nc]._numRes;
                                                }

                                            }
                                        }
                                        // partNum0 sums the capacities. partNumGridded holds the
                                        // index of the only fitting sheet and is pushed past the
                                        // list (Count + 10) once a second sheet fits, so the
                                        // checks below run only when exactly one sheet accepts the
                                        // part.
                                        partNum0 += np;
                                        if (partNumGridded < 0)
                                        {
                                            partNumGridded = nb;
                                        }
                                        else
                                        {
                                            partNumGridded = _pjData.m_binPolygon.Count + 10;
                                        }
                                    }
                                }
                            FINE_NB:
                                nb++;
                            }
                            // With exactly one fitting sheet, differing part and sheet grains
                            // either drop the part (no rotation) or turn it 90° and lock it.
                            // Matching grains lock a rotating part at ROT_90 with _rotate180.
                            if (partNum0 > 0 && partNumGridded >= 0 && partNumGridded < _pjData.m_binPolygon.Count)
                            {
                                np = partNumGridded;
                                nb = _pjData.m_bin.FindIndex(p => p.id == _pjData.m_binPolygon[np].source);
                                if (_pjData.m_parts[IDpart]._grain > 0 && _pjData.m_bin[nb]._grain > 0 && _pjData.m_parts[IDpart]._grain != _pjData.m_bin[nb]._grain)
                                {
                                    if (_pjData.m_parts[IDpart]._rotate == OnePart_rot.ROT_NO)
                                    {
                                        partNum0 = 0;
                                    }
                                    else
                                    {
                                        qx = 90;
                                        _pjData.m_partsPolygon[nItem].ang0 = GeometryUtil.ClassGeometry._angDoubleToInt(qx, true);
                                        polyGraph = GeometryUtil.ClassGeometry.RotatePolygon(_pjData.m_partsPolygon[nItem].points, qx);
                                        _pjData.m_partsPolygon[nItem].area0 = ClipperBase.GetBounds(polyGraph).Area;
                                        _pjData.m_partsPolygon[nItem]._bounds0 = ClipperBase.GetBounds(polyGraph);
                                        polyGraph = null;
                                        _pjData.m_parts[IDpart]._rotate = OnePart_rot.ROT_90;
                                        _pjData.m_parts[IDpart]._rotate180 = true;
                                    }
                                }
                                else if (_pjData.m_parts[IDpart]._rotate != OnePart_rot.ROT_NO)
                                {
                                    if (_pjData.m_parts[IDpart]._grain > 0 && _pjData.m_bin[nb]._grain > 0 && _pjData.m_parts[IDpart]._grain == _pjData.m_bin[nb]._grain)
                                    {
                                        _pjData.m_parts[IDpart]._rotate = OnePart_rot.ROT_90;
                                        _pjData.m_parts[IDpart]._rotate180 = true;
                                    }
                                }
                                // If _bounds0 still does not fit that sheet, a locked or
                                // non-rotating part is dropped. A free ROT_90 part that is neither
                                // a circle nor a polygon is turned another 90° from ang0 through
                                // _reduceAngle and then locked.
                                if (_pjData.m_binPolygon[np]._bounds.Width < _pjData.m_partsPolygon[nItem]._bounds0.Width || _pjData.m_binPolygon[np]._bounds.Height < _pjData.m_partsPolygon[nItem]._bounds0.Height)
                                {
                                    if (_pjData.m_parts[IDpart]._rotate == OnePart_rot.ROT_NO ||
                                    (_pjData.m_parts[IDpart]._rotate180))
                                    {
                                        partNum0 = 0;

                                    }
                                    else if (_pjData.m_parts[IDpart]._rotate == OnePart_rot.ROT_90 && !_pjData.m_parts[IDpart]._rotate180 && !_pjData.m_parts[IDpart]._isCircle && !_pjData.m_parts[IDpart]._isPolygon)
                                    {
                                        qx = GeometryUtil.ClassGeometry._angIntToDouble(_pjData.m_partsPolygon[nItem].ang0);
                                        qx = GeometryUtil.ClassGeometry._reduceAngle(qx + 90, false);
                                        _pjData.m_partsPolygon[nItem].ang0 = GeometryUtil.ClassGeometry._angDoubleToInt(qx, true);
                                        polyGraph = GeometryUtil.ClassGeometry.RotatePolygon(_pjData.m_partsPolygon[nItem].points, qx);
                                        _pjData.m_partsPolygon[nItem].area0 = ClipperBase.GetBounds(polyGraph).Area;
                                        _pjData.m_partsPolygon[nItem]._bounds0 = ClipperBase.GetBounds(polyGraph);
                                        polyGraph = null;
                                        _pjData.m_parts[IDpart]._rotate = OnePart_rot.ROT_90;
                                        _pjData.m_parts[IDpart]._rotate180 = true;
                                    }
                                }
                            }
                            // A part that fits nowhere is zeroed and its polygon removed, with the
                            // same decrement-and-jump step as for sheets. Otherwise _num is capped
                            // at the total capacity, or the extras are trimmed: _num 5, _numExtra
                            // 10 and capacity 8 give _numExtra 3.
                            np = partNum0;
                            if (np == 0)
                            {
                                _pjData.m_parts[IDpart]._num = 0;
                                _pjData.m_parts[IDpart]._numRes = 0;
                                _pjData.m_parts[IDpart]._numExtra = 0;
                                _pjData.m_parts[IDpart]._numResEx = 0;
                                _pjData.m_parts[IDpart]._numMaxInBin = 0;
                                _pjData.m_partsPolygon.RemoveAt(nItem--);
                                if (nItem != _pjData.m_partsPolygon.Count - 1)
                                {
                                    goto FINE_NITEM;
                                }
                                break;
                            }
                            else if (_pjData.m_parts[IDpart]._num >= np)
                            {
                                _pjData.m_parts[IDpart]._num = np;
                                _pjData.m_parts[IDpart]._numRes = np;
                                _pjData.m_parts[IDpart]._numExtra = 0;
                                _pjData.m_parts[IDpart]._numResEx = 0;
                            }
                            else if (_pjData.m_parts[IDpart]._num + _pjData.m_parts[IDpart]._numExtra > np)
                            {
                                _pjData.m_parts[IDpart]._numExtra = np - _pjData.m_parts[IDpart]._num;
                                _pjData.m_parts[IDpart]._numResEx = np - _pjData.m_parts[IDpart]._num;
                            }
                        }
                    FINE_NITEM:
                        nItem++;
                    }
                    // Auto-clustering: when more than one polygon remains, each eligible part runs
                    // ResolAutoClusterPool on the thread pool with inThread set; with a single
                    // polygon it runs ResolAutoCluster on this thread. Parts wanted exactly once
                    // skip it and have _onPairs and _onGrid cleared.
                    chDone = _pjData.m_partsPolygon.Count > 1;
                    nItem = 0;
                    while (nItem < _pjData.m_partsPolygon.Count)
                    {
                        IDpart = _pjData.m_parts.FindIndex((p) => p.id == _pjData.m_partsPolygon[nItem].source);
                        if (_pjData.m_parts[IDpart].id_master <= 0)
                        {

                            idxGroup = _pjData.m_allGroup.FindIndex((p) => p._group == _pjData.m_parts[IDpart]._group);
                            if (idxGroup < 0)
                            {
                                idxGroup = 0;
                            }

                            // ang0first saves the base angle reached so far, before
                            // auto-clustering runs.
                            _pjData.m_partsPolygon[nItem].ang0first = _pjData.m_partsPolygon[nItem].ang0;

                            if (_pjData.m_parts[IDpart]._num != 1)
                            {
                                // This counts polygons in this part's own group.
                                nc = _pjData.m_partsPolygon.Count(r => r._group == _pjData.m_parts[IDpart]._group);
                                // infoThread is 0 when other polygons share the group and 1 when
                                // this polygon is alone in it.
                                _pjData.m_partsPolygon[nItem].DataSet(ref _pjData);
                                if (nc > 1)
                                {
                                    _pjData.m_partsPolygon[nItem].infoThread = 0;
                                }
                                else
                                {
                                    _pjData.m_partsPolygon[nItem].infoThread = 1;
                                }
                                _pjData.m_partsPolygon[nItem].inThread = chDone;
                                if (chDone)
                                {
                                    ThreadPool.QueueUserWorkItem(_pjData.m_partsPolygon[nItem].ResolAutoClusterPool);
                                }
                                else
                                {
                                    _pjData.m_partsPolygon[nItem].ResolAutoCluster();
                                }
                            }
                            else
                            {
                                _pjData.m_parts[IDpart]._onPairs = _pjData.m_parts[IDpart]._onGrid = false;
                            }

                            // While queuing, progress is reported each time the local timer passes
                            // 5. On cancel or pause the loop jumps to the wait, so work already
                            // queued finishes before Start goes on.
                            if (_timeLoc.StopTime() > 5)
                            {
                                OnProgres((int)_timeAbs.StopTime(), ref bComputeCancel, ref bComputePause);
                                _timeLoc.StartTime(0);
                                if (bComputeCancel || bComputePause)
                                {
                                    m_lastError = Nesting.TYPE_ERROR_NEST.ERR_RESET;
                                    goto EXIT_WAIT;
                                }
                            }
                        }
                        nItem++;
                    }
                // Start polls every 50 ms until no polygon has inThread set, so each queued work
                // item must clear its polygon's flag for this loop to end.
                EXIT_WAIT:
                    while (_pjData.m_partsPolygon.FindIndex(r => r.inThread) >= 0)
                    {
                        Thread.Sleep(50);
                    }

                    // Centroids are computed only after all clustering has finished, for every
                    // part that is not a cluster child.
                    nItem = 0;
                    while (nItem < _pjData.m_partsPolygon.Count)
                    {
                        IDpart = _pjData.m_parts.FindIndex((p) => p.id == _pjData.m_partsPolygon[nItem].source);
                        if (_pjData.m_parts[IDpart].id_master <= 0)
                        {
                            idxGroup = _pjData.m_allGroup.FindIndex((p) => p._group == _pjData.m_parts[IDpart]._group);
                            if (idxGroup < 0)
                            {
                                idxGroup = 0;
                            }
                            _pjData.m_partsPolygon[nItem].ComputeCentroids();
                        }
                        nItem++;
                    }
                    // A last progress check can still turn the run into ERR_RESET.
                    if (m_lastError == Nesting.TYPE_ERROR_NEST.ERR_NONE && _timeLoc.StopTime() > 5)
                    {
                        OnProgres((int)_timeAbs.StopTime(), ref bComputeCancel, ref bComputePause);
                        _timeLoc.StartTime(0);
                        if (bComputeCancel || bComputePause)
                        {
                            m_lastError = Nesting.TYPE_ERROR_NEST.ERR_RESET;
                        }
                    }

                    // No polygons left, or a reset, ends the job; an empty list with no other
                    // error is reported as ERR_NONE_SOLUTION.
                    if (_pjData.m_partsPolygon.Count == 0 || m_lastError != Nesting.TYPE_ERROR_NEST.ERR_NONE)
                    {
                        if (m_lastError == Nesting.TYPE_ERROR_NEST.ERR_NONE)
                        {
                            m_lastError = Nesting.TYPE_ERROR_NEST.ERR_NONE_SOLUTION;
                        }
                        ClearProject(!KeepSettings);
                        return false;
                    }
                    // Groups without polygons or without sheets are marked -1 and removed after
                    // this loop. The others get counts of parts and sheets for each grain value
                    // (0, 1, 2), plus flags for all-known shapes, clusters, _spec above 1 and
                    // grained polygons.
                    idxGroup = 0;
                    while (idxGroup < _pjData.m_allGroup.Count)
                    {
                        if (_pjData.m_partsPolygon.FindIndex(p => p._group == _pjData.m_allGroup[idxGroup]._group) < 0 ||
                            _pjData.m_binPolygon.FindIndex(r => r._group == _pjData.m_allGroup[idxGroup]._group) < 0)
                        {
                            _pjData.m_allGroup[idxGroup]._group = -1;
                        }
                        else
                        {
                            np = _pjData.m_allGroup[idxGroup]._group;
                            _pjData.m_allGroup[idxGroup].m_partGrain0 = (short)_pjData.m_parts.Count(r => r._group == np && r._grain == 0);
                            _pjData.m_allGroup[idxGroup].m_partGrainX = (short)_pjData.m_parts.Count(r => r._group == np && r._grain == 1);
                            _pjData.m_allGroup[idxGroup].m_partGrainY = (short)_pjData.m_parts.Count(r => r._group == np && r._grain == 2);

                            _pjData.m_allGroup[idxGroup].m_binGrain0 = (short)_pjData.m_bin.Count(r => r._group == np && r._grain == 0);
                            _pjData.m_allGroup[idxGroup].m_binGrainX = (short)_pjData.m_bin.Count(r => r._group == np && r._grain == 1);
                            _pjData.m_allGroup[idxGroup].m_binGrainY = (short)_pjData.m_bin.Count(r => r._group == np && r._grain == 2);

                            _pjData.m_allGroup[idxGroup]._allPartKnow = _pjData.m_parts.FindIndex(r => r._group == np && !r.IsKnowShape) < 0;
                            if (_pjData.m_parts.FindIndex(r => r._group == np && r.num_cluster > 0) >= 0)
                            {
                                _pjData.m_allGroup[idxGroup]._partsCluster = true;
                            }
                            if (_pjData.m_parts.FindIndex(r => r._group == np && r._spec > 1) >= 0)
                            {
                                _pjData.m_allGroup[idxGroup]._partsGrid = true;
                            }
                            if (_pjData.m_partsPolygon.FindIndex(r => r._group == np && r._grain != 0) >= 0)
                            {
                                _pjData.m_allGroup[idxGroup]._partsLinear = true;
                            }
                            _pjData.m_allGroup[idxGroup]._singlePart = false;
                            _pjData.m_allGroup[idxGroup].m_areaMiddle = 0;
                            nc = _pjData.m_partsPolygon.Count(r => r._group == np);
                            _pjData.m_allGroup[idxGroup]._partsPoints = 0;
                            // In a group with one polygon, a ROT_ANY part is limited to ROT_90
                            // when only one copy is wanted or AreaPerc(false) is at least 0.9, and
                            // that part's pointsLoaded becomes _partsPoints.
                            if (nc < 2)
                            {
                                _pjData.m_allGroup[idxGroup]._singlePart = true;
                                nItem = _pjData.m_partsPolygon.FindIndex(p => p._group == np);
                                IDpart = _pjData.m_parts.FindIndex(p => p.id == _pjData.m_partsPolygon[nItem].source);
                                if (_pjData.m_parts[IDpart]._rotate == OnePart_rot.ROT_ANY)
                                {
                                    if (_pjData.m_parts[IDpart]._num + _pjData.m_parts[IDpart]._numExtra == 1 || _pjData.m_partsPolygon[nItem].AreaPerc(false) >= 0.9)
                                    {
                                        _pjData.m_parts[IDpart]._rotate = OnePart_rot.ROT_90;
                                    }
                                }
                                _pjData.m_allGroup[idxGroup]._partsPoints = _pjData.m_parts[IDpart].pointsLoaded;
                            }
                            else
                            {
                                if (_pjData.m_partsPolygon.Count(p => p._group == np && p._grain != 0) > 0)
                                {
                                    _pjData.m_allGroup[idxGroup]._islePart = true;
                                }

                                // _partsPoints becomes the mean pointsLoaded over the group's
                                // polygons. partArea collects their areas divided by clipperScale,
                                // sorted largest first.
                                List<double> partArea = new List<double>();
                                foreach (Polygon pg in _pjData.m_partsPolygon)
                                {
                                    if (pg._group == _pjData.m_allGroup[idxGroup]._group)
                                    {
                                        IDpart = _pjData.m_parts.FindIndex(p => p.id == pg.source);
                                        _pjData.m_allGroup[idxGroup]._partsPoints += _pjData.m_parts[IDpart].pointsLoaded;
                                        qx = pg.AreaPoly(false) / _pjData.config.clipperScale;
                                        partArea.Add(qx);
                                    }
                                }
                                _pjData.m_allGroup[idxGroup]._partsPoints /= nc;
                                partArea.Sort((a1, a2) => a2.CompareTo(a1));
                                // With more than two polygons, a largest area at least twice the
                                // next is dropped. r1 = max(0.3·(largest + smallest),
                                // 0.1·smallest), and with four or more areas left it is averaged
                                // with a running mean that halves toward each next area. Example:
                                // 100, 40, 30, 20, 10 drops 100, r1 = 15, the mean goes 35, 27.5,
                                // 18.75, and r1 = 16.875.
                                if (nc > 2 && partArea[0] >= partArea[1] * 2)
                                {
                                    partArea.RemoveAt(0);
                                }
                                nb = partArea.Count - 1;
                                r1 = Math.Max((partArea[0] + partArea[nb]) * 0.3, partArea[nb] * 0.1);
                                if (nb > 2)
                                {
                                    areamin = (partArea[0] + partArea[1]) * 0.5;
                                    partArea.RemoveAt(0);
                                    partArea.RemoveAt(0);
                                    while (partArea.Count > 0)
                                    {
                                        areamin = (areamin + partArea[0]) * 0.5;
                                        partArea.RemoveAt(0);
                                    }
                                    r1 = (r1 + areamin) * 0.5;
                                }
                                // m_areaMiddle is converted back to clipperScale units. An
                                // unknown-shape ROT_ANY part with AreaPerc of at least 0.9 and an
                                // area above it is limited to ROT_90.
                                _pjData.m_allGroup[idxGroup].m_areaMiddle = r1 * _pjData.config.clipperScale;
                                foreach (Polygon pg in _pjData.m_partsPolygon)
                                {
                                    if (pg._group == _pjData.m_allGroup[idxGroup]._group)
                                    {
                                        IDpart = _pjData.m_parts.FindIndex(p => p.id == pg.source);
                                        if (!_pjData.m_parts[IDpart].IsKnowShape && _pjData.m_parts[IDpart]._rotate == OnePart_rot.ROT_ANY && pg.AreaPerc(false) >= 0.9 &&
                                            Math.Abs(pg.areaPoints) > _pjData.m_allGroup[idxGroup].m_areaMiddle)
                                        {
                                            _pjData.m_parts[IDpart]._rotate = OnePart_rot.ROT_90;
                                        }
                                    }

                                }
                            }
                        }
                        idxGroup++;
                    }
                    // Groups marked -1 are removed here; with none left the job ends with
                    // ERR_NONE_SOLUTION.
                    _pjData.m_allGroup.RemoveAll(r => r._group < 0);
                    if (_pjData.m_allGroup.Count == 0)
                    {
                        m_lastError = Nesting.TYPE_ERROR_NEST.ERR_NONE_SOLUTION;
                        ClearProject(!KeepSettings);
                        return false;
                    }
                    // TimePreCompute takes the local timer, which counts only since its last
                    // restart.
                    _pjData.TimePreCompute = _timeLoc.StopTime();




                    // Groups are ordered by areaMinPart, largest first.
                    if (_pjData.m_allGroup.Count > 1)
                    {
                        _pjData.m_allGroup.Sort((p1, p2) => p2.areaMinPart.CompareTo(p1.areaMinPart));
                    }
                    // Unless bNestMix is set, sheets are ordered by group number, highest first,
                    // and sheets whose group is not in m_allGroup go last.
                    if (!_pjData.config.bNestMix && _pjData.m_binPolygon.Count > 1)
                    {
                        _pjData.m_binPolygon.Sort((p1, p2) =>
                            {
                                int out1 = _pjData.m_allGroup.FindIndex(r => r._group == p1._group);
                                int out2 = _pjData.m_allGroup.FindIndex(r => r._group == p2._group);
                                if (out1 < 0 && out2 < 0)
                                {
                                    return 0;
                                }
                                if (out1 < 0)
                                {
                                    return 1;
                                }
                                if (out2 < 0)
                                {
                                    return -1;
                                }
                                return -_pjData.m_allGroup[out1]._group.CompareTo(_pjData.m_allGroup[out2]._group);
                            });
                    }
                    if (_pjData.m_partsPolygon.Count > 1)
                    {
                        // Part polygons of unknown groups go last. The comparator uses nItem as
                        // its sign: the steps leave it at -1 whenever either group has clusters
                        // and at 1 only when neither has, so group numbers compare descending or
                        // ascending accordingly. nItem is reset before its next use as a loop
                        // index.
                        _pjData.m_partsPolygon.Sort((p1, p2) =>
                            {
                                int out1 = _pjData.m_allGroup.FindIndex(r => r._group == p1._group);
                                int out2 = _pjData.m_allGroup.FindIndex(r => r._group == p2._group);
                                if (out1 < 0 && out2 < 0)
                                {
                                    return 0;
                                }
                                if (out1 < 0)
                                {
                                    return 1;
                                }
                                nItem = _pjData.m_allGroup[out1]._partsCluster ? -1 : 1;
                                if (out2 < 0)
                                {
                                    return -1;
                                }
                                if (nItem == 1 && _pjData.m_allGroup[out2]._partsCluster)
                                {
                                    nItem = -1;
                                }
                                if (nItem == -1 && !_pjData.m_allGroup[out1]._partsCluster && _pjData.m_allGroup[out2]._partsCluster)
                                {
                                    nItem = 1;
                                }
                                if (nItem == 1 && _pjData.m_allGroup[out2]._partsCluster)
                                {
                                    nItem = -1;
                                }
                                if (nItem == -1 || !_pjData.m_allGroup[out1]._partsCluster || !_pjData.m_allGroup[out2]._partsCluster)
                                {
                                    return nItem * _pjData.m_allGroup[out1]._group.CompareTo(_pjData.m_allGroup[out2]._group);

                                }
                                //both clustered
                                return nItem * _pjData.m_allGroup[out1]._group.CompareTo(_pjData.m_allGroup[out2]._group);
                            });
                    }


                    // With tracing on, each part that is not a cluster child writes its part and
                    // polygon text after DataSet.
                    if (_pjData.IsTrace)
                    {
                        nItem = 0;
                        while (nItem < _pjData.m_partsPolygon.Count)
                        {
                            IDpart = _pjData.m_parts.FindIndex((p) => p.id == _pjData.m_partsPolygon[nItem].source);
                            if (_pjData.m_parts[IDpart].id_master <= 0)
                            {
                                _pjData.m_partsPolygon[nItem].DataSet(ref _pjData);
                                Trace.WriteLine(_pjData.m_parts[IDpart].ToString() + _pjData.m_partsPolygon[nItem].ToString());
                            }
                            nItem++;
                        }
                    }




                    // LaunchWorkers receives the prepared lists; on failure the project is
                    // cleared, as on every other late exit.
                    outDone = LaunchWorkers();
                    if (!outDone)
                    {
                        ClearProject(!KeepSettings);
                        return false;
                    }
                    return outDone;
                }

            }
        }
    }
}
