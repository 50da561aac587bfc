/*
 * Converts the loaded part and bin outlines into integer polygons scaled by clipperScale, with
 * their holes, and sorts them into groups for nesting. Parts are handled first. Parts whose group
 * has no bin are skipped. Degenerate outlines are dropped, or replaced by a padded bounding box.
 * Parts also get shape flags and their shortest edge. Bins are then converted the same way and
 * fill m_allGroup with per-group rectangle, hole and grain data. Groups lacking either parts or
 * bins are removed, and each surviving group gets tool settings. On any error the project is
 * cleared through ClearProject, and false is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Xsl;

using RalneVo.ClsShape.GeometryUtil;
using RalneVo.ClsShape.CadClipper;
using static NordeLia.Nesting;


namespace RalneVo.ClsShape.CadShapeDef
{
    internal partial class ClassDataShape
    {
        // da Polilinee a Polygon
        // ----------------------------------------
        private bool GetPoly()
        {
            // n is the main loop index; n0 and n1 are reused as scratch indices with a different
            // meaning in each block below.
            int i,
                n = 0;
            int n0 = 0;
            int n1 = 0;
            IntPoint ip;

            int n_rectangls = 0;

            // Rounded because it is cast to long and used as the tolerance when comparing integer
            // coordinates.
            double eps_clip = Math.Round(_pjData.config.eps_clip);
            // Curve tolerance in scaled units; for example curveTolerance 0.1 and clipperScale
            // 1000 give 100, so an outline with area up to 100 * 100 = 10000 counts as degenerate.
            double len_eps_clip = _pjData.config.curveTolerance * _pjData.config.clipperScale;
            double minLoaded = 0.0;
            List<IntPoint> pts;
            Polygon plPart = null;
            IntRect crect = new IntRect();
            string res_reso = "";

            // Reset first so the checks at the end reflect only this run.
            m_lastError = TYPE_ERROR_NEST.ERR_NONE;

            // Starts with one placeholder group 0, whose group id is overwritten by the first
            // accepted bin further down.
            _pjData.m_allGroup = new List<SingleGroup>();
            if (_pjData.m_allGroup == null)
            {
                m_lastError = TYPE_ERROR_NEST.ERR_MEMORY;
                return false;
            }
            _pjData.m_allGroup.Add(new SingleGroup(0));

            _pjData.m_partsPolygon = new List<Polygon>();
            if (_pjData.m_partsPolygon == null)
            {
                m_lastError = TYPE_ERROR_NEST.ERR_MEMORY;
                return false;
            }

            // parts
            for (n = 0; n < _pjData.m_parts.Count; n++)
            {
                // Copied to a local so the delegate below compares against this part's value.
                int nmgr = _pjData.m_parts[n].id_master;

                // For each part pointing to another part by id_master, the target's num_cluster is
                // incremented, but only if the target itself has id_master <= 0; a missing target
                // is ignored.
                if (_pjData.m_parts[n].id_master > 0)
                {
                    n1 = _pjData.m_parts.FindIndex(delegate(OnePart tt) 
                    { return tt.id == nmgr; });
                    if (n1 >= 0)
                    {
                        if (_pjData.m_parts[n1].id_master <= 0)
                            _pjData.m_parts[n1].num_cluster++;
                    }
                }

                // Only parts with id_master exactly 0 are counted; negative values are not.
                if (_pjData.m_parts[n].id_master == 0)
                    n_rectangls++;

            }


            if (n_rectangls == 0)
            {
                m_lastError = TYPE_ERROR_NEST.ERR_RECT_EMPTY;
                return false;
            }

            // With a single id_master 0 part and m_shapeHole set, ResetChildren(true) runs on
            // every part before any hole is read below.
            if (n_rectangls == 1 && _pjData.m_shapeHole)
            {
                for (n = 0; n < _pjData.m_parts.Count; n++)
                    _pjData.m_parts[n].ResetChildren(true);
            }

            int n_group;
            for (n = 0; n < _pjData.m_parts.Count; n++)
            {
                n_group = _pjData.m_parts[n]._group;
                // Parts whose group has no bin are never converted, so they end up in no polygon
                // list.
                if (_pjData.m_bin.FindIndex(delegate(OnePart tt)
                { return tt._group == n_group; }) < 0)
                    continue;

                // When more than one id_master 0 part exists, one with _num 0 is skipped if its
                // group holds more than one part; e.g. a group of three drops its _num 0 member,
                // while a group of one keeps it.
                if (n_rectangls > 1)
                {
                    if (_pjData.m_parts[n].id_master == 0)
                    {
                        if (_pjData.m_parts[n]._num == 0)
                        {
                            int n_num_0 = _pjData.m_parts.Count(delegate(OnePart tt)
                                    { return tt._group == n_group; });
                            if (n_num_0 > 1) continue;
                        }
                    }
                }

                // Bounds are taken from the unscaled points before they are converted.
                _pjData.m_parts[n]._bounds = 
                        ClassGeometry.GetBounds(_pjData.m_parts[n].points);

                // elementi principali
                plPart = new Polygon(ref _pjData.m_parts[n].points, _pjData.config.clipperScale);
                if (plPart == null)
                {
                    m_lastError = TYPE_ERROR_NEST.ERR_MEMORY;
                    break;
                }
                // source links the polygon back to the part id; the tool-diameter pass below finds
                // the part again through it.
                plPart.source = _pjData.m_parts[n].id;
                plPart._group = _pjData.m_parts[n]._group;

                // Trailing points that repeat the first vertex within eps_clip are stripped, so
                // the ring is stored open; the loop repeats while several copies remain.
                while (plPart.points.Count > 0 &&
                        ClassGeometry._almostEqual(plPart.points[0].X, plPart.points[plPart.points.Count - 1].X, (long)eps_clip) &&
                        ClassGeometry._almostEqual(plPart.points[0].Y, plPart.points[plPart.points.Count - 1].Y, (long)eps_clip))
                {
                    plPart.points.RemoveAt(plPart.points.Count - 1);
                }

                // poygon
                if (!plPart.CleanPolygon(ref _pjData.config, true) ||
                    plPart.points.Count <= 2 ||
                    plPart.AreaPoly(false) <= len_eps_clip * len_eps_clip)
                {
                    // A degenerate part loses its holes through ResetChildren(true).
                    _pjData.m_parts[n].ResetChildren(true);

                    // A degenerate id_master 0 part is dropped entirely and never reaches
                    // m_partsPolygon.
                    if (_pjData.m_parts[n].id_master == 0) continue;

                    plPart.areaChild = 0.0;
                    plPart.maxAreaChild = 0.0;


                    // Other degenerate parts are replaced by their integer bounding box, passed to
                    // RectExpande with half the tolerance on each axis (50 when the tolerance is
                    // 100).
                    crect = ClipperBase.GetBounds(plPart.points);
                    crect.RectExpande((long)(len_eps_clip * 0.5), (long)(len_eps_clip * 0.5));
                    plPart.points = ClassGeometry.PathFromBound(crect, false);
                    // The box area is stored negated as areaPoints.
                    plPart.areaPoints = -crect.Area;

                    plPart.DeleteAdded();
                }

                // holes
                if (_pjData.m_parts[n].AreChildren)
                {
                    // Holes are converted only when more than one part has a positive id;
                    // otherwise the part's polygon gets no holes.
                    if (_pjData.m_parts.Count(delegate (OnePart tt)
                                { return tt.id > 0; }) > 1)
                    { 
                        for (n1 = 0; n1 < _pjData.m_parts[n].children.Count; n1++)
                        {
                            pts = new List<IntPoint>();
                            for (n0 = 0; n0 < _pjData.m_parts[n].children[n1].Count; n0++)
                            {
                                // Hole coordinates are scaled and rounded exactly like the outline
                                // so both share one integer grid.
                                ip = new IntPoint((long)Math.Round(
                                    _pjData.m_parts[n].children[n1][n0].X * 
                                        _pjData.config.clipperScale),
                                                (long)Math.Round(
                                    _pjData.m_parts[n].children[n1][n0].Y * 
                                        _pjData.config.clipperScale));
                                pts.Add(ip);
                            }

                            while (pts.Count > 0 &&
                                    ClassGeometry._almostEqual(pts[0].X, 
                                            pts[pts.Count - 1].X, 
                                            (long)eps_clip) &&
                                    ClassGeometry._almostEqual(pts[0].Y, 
                                            pts[pts.Count - 1].Y, 
                                            (long)eps_clip))
                            {
                                pts.RemoveAt(pts.Count - 1);
                            }

                            // A rejected hole is emptied rather than removed, so n1 keeps pointing
                            // at the same list entries during the loop.
                            if (!plPart.AddChildren(ref _pjData.config, pts, false, true))
                            {
                                pts = null;
                                _pjData.m_parts[n].children[n1].Clear();
                            }
                        }

                        // Emptied holes are removed only after the loop, for the index reason
                        // above.
                        _pjData.m_parts[n].children.RemoveAll(
                            delegate(OneListDoublePoint tt) { return tt.Count == 0; });

                        // ResolChildren returns one character per hole, and '0' marks a hole to
                        // drop from the part's list.
                        res_reso = plPart.ResolChildren();
                        if(!string.IsNullOrEmpty(res_reso))
                        {
                            // Walked from the end so each removal leaves lower, unvisited indices
                            // in place; e.g. "101" over three holes removes only index 1, and
                            // characters past the list's end are skipped.
                            for (n1 = (res_reso.Length - 1); n1 >= 0; n1--)
                            {
                                if (_pjData.m_parts[n].children.Count <= n1) continue;
                                if(res_reso[n1]=='0')
                                    _pjData.m_parts[n].children.RemoveAt(n1);
                            }
                        }

                    }
                }

                // Stops the part loop once an error is set, such as a failed allocation.
                if (m_lastError != TYPE_ERROR_NEST.ERR_NONE) break;

                // Shape classification runs only for id_master 0 parts.
                if (_pjData.m_parts[n].id_master == 0)
                {
                    crect.IntRectSet(0, 0, 0, 0);

                    // Unless the part is already a known shape, PolygonIsKnow sets the rectangle,
                    // ellipse, circle and quad flags with tolerance 10 * eps_clip; only if it
                    // finds none does PolygonIsRegular set _isPolygon, the side count and _isStar.
                    if (!_pjData.m_parts[n].IsKnowShape &&
                        !ClassGeometry.PolygonIsKnow(
                            plPart.points, crect, 0.0, 10.0 * _pjData.config.eps_clip,
                            ref _pjData.m_parts[n]._isRectangle,
                            ref _pjData.m_parts[n]._isEllipse,
                            ref _pjData.m_parts[n]._isCircle,
                            ref _pjData.m_parts[n]._isQuad))
                    {
                        _pjData.m_parts[n]._isPolygon = ClassGeometry.PolygonIsRegular(plPart.points, crect,
                                0.0, 10.0 * _pjData.config.eps_clip, 
                                ref _pjData.m_parts[n]._nPolygonSide,
                                ref _pjData.m_parts[n]._isStar);
                    }

                    // Regular even-sided parts get _joinType set on their technical point data.
                    if (_pjData.m_parts[n].IsRegularEven)
                        _pjData.m_parts[n].points._pointsTec._joinType = true;
                }

                // Added in part order, including a box that replaced a degenerate outline.
                _pjData.m_partsPolygon.Add(plPart);

                // Vertex count after cleaning, not as loaded.
                _pjData.m_parts[n].pointsLoaded = plPart.points.Count;
                // The closing edge from the last vertex back to the first seeds the minimum, then
                // each consecutive edge is compared, using squared distances.
                n1 = plPart.points.Count - 1;
                _pjData.m_parts[n].minLoaded = Clipper.DistanceSqrd(plPart.points[0], plPart.points[n1]);
                for (n1 = 1; n1 < plPart.points.Count; n1++)
                {
                    minLoaded = Clipper.DistanceSqrd(plPart.points[n1 - 1], plPart.points[n1]);
                    if (minLoaded < _pjData.m_parts[n].minLoaded)
                        _pjData.m_parts[n].minLoaded = minLoaded;
                }
                // Converted back to unscaled length; e.g. a shortest squared distance of 250000 at
                // scale 1000 gives 500 / 1000 = 0.5.
                _pjData.m_parts[n].minLoaded = Math.Sqrt(_pjData.m_parts[n].minLoaded) / _pjData.config.clipperScale;
            }

            // No part survived conversion.
            if (_pjData.m_partsPolygon.Count == 0)
            {
                m_lastError = TYPE_ERROR_NEST.ERR_RECT_EMPTY;
                return false;
            }
            // Every part's points are cleared and ResetChildren(false) is called, since the
            // polygons now carry the geometry.
            for (n = 0; n < _pjData.m_parts.Count; n++)
            {
                _pjData.m_parts[n].points.Clear();
                _pjData.m_parts[n].ResetChildren(false);
            }

            // bins
            _pjData.m_binPolygon = new List<Polygon>();
            if (_pjData.m_binPolygon == null)
            {
                m_lastError = TYPE_ERROR_NEST.ERR_MEMORY;
                return false;
            }

            int n_bins = _pjData.m_bin.Count;

            for (n = 0; n < _pjData.m_bin.Count; n++)
            {
                Polygon pltmp;
                int id_group;
                n_group = _pjData.m_bin[n]._group;

                // Bins whose group has no part polygon are skipped, the mirror of the part check
                // above.
                if (_pjData.m_partsPolygon.FindIndex(
                 delegate(Polygon tt) { return tt._group == n_group; }) < 0) 
                    continue;

                // Same rule as for parts: with more than one bin, a _num 0 bin is skipped if its
                // group has more than one bin.
                if (n_bins > 1)
                {
                    if (_pjData.m_bin[n]._num == 0)
                    {
                        int n_num_0 = _pjData.m_bin.Count(delegate(OnePart tt)
                                        { return tt._group == n_group; });
                        if (n_num_0 > 1) continue;
                    }
                }

                _pjData.m_bin[n]._bounds =
                    ClassGeometry.GetBounds(_pjData.m_bin[n].points);

                // Hole bounds start as a zero-size rect at the bin's Left and Bottom, and are
                // replaced when the first hole is accepted.
                _pjData.m_bin[n]._boundsChildren =
                    new Rect(_pjData.m_bin[n]._bounds.Left,
                             _pjData.m_bin[n]._bounds.Bottom,
                             0.0, 0.0);

                pltmp = new Polygon(ref _pjData.m_bin[n].points, _pjData.config.clipperScale);

                if (pltmp == null)
                {
                    m_lastError = TYPE_ERROR_NEST.ERR_MEMORY;
                    break;
                }
                while (pltmp.points.Count > 0 &&
                       ClassGeometry._almostEqual(pltmp.points[0].X, pltmp.points[pltmp.points.Count - 1].X, (long)eps_clip) &&
                       ClassGeometry._almostEqual(pltmp.points[0].Y, pltmp.points[pltmp.points.Count - 1].Y, (long)eps_clip))
                {
                    pltmp.points.RemoveAt(pltmp.points.Count - 1);
                }

                // Unlike parts, a degenerate bin is discarded outright and gets no bounding-box
                // replacement.
                if (!pltmp.CleanPolygon(ref _pjData.config, true) ||
                    pltmp.points.Count <= 2 ||
                    pltmp.AreaPoly(false) <= len_eps_clip * len_eps_clip)
                {
                    pltmp.RemoveAll();
                    pltmp = null;
                    continue;
                }

                pltmp.source = _pjData.m_bin[n].id;
                pltmp._group = _pjData.m_bin[n]._group;

                #region holes

                if (_pjData.m_bin[n].AreChildren)
                {
                    // n1 counts accepted holes: the first sets _boundsChildren, later ones are
                    // merged with AddRect; a rejected hole skips the increment through continue.
                    n1 = 0;
                    for (n0 = 0; n0 < _pjData.m_bin[n].children.Count; n0++)
                    {
                        pts = new List<IntPoint>();
                        for (int n2 = 0; n2 < _pjData.m_bin[n].children[n0].Count; n2++)
                        {
                            ip = new IntPoint((long)Math.Round(_pjData.m_bin[n].children[n0][n2].X * _pjData.config.clipperScale),
                                            (long)Math.Round(_pjData.m_bin[n].children[n0][n2].Y * _pjData.config.clipperScale));
                            pts.Add(ip);
                        }

                        while (pts.Count > 0 &&
                                ClassGeometry._almostEqual(pts[0].X, pts[pts.Count - 1].X, (long)eps_clip) &&
                                ClassGeometry._almostEqual(pts[0].Y, pts[pts.Count - 1].Y, (long)eps_clip))
                        {
                            pts.RemoveAt(pts.Count - 1);
                        }

                        // Bins always convert their holes, passing false as the last argument
                        // where parts pass true.
                        if (!pltmp.AddChildren(ref _pjData.config, pts, false, false))
                        {
                            pts = null;
                            _pjData.m_bin[n].children[n0].Clear();
                            continue;
                        }
                        else
                        {
                            if (n1 == 0)
                                _pjData.m_bin[n]._boundsChildren = 
                                    ClassGeometry.GetBounds(_pjData.m_bin[n].children[n0]);
                            else
                                _pjData.m_bin[n]._boundsChildren.AddRect(
                                    ClassGeometry.GetBounds(_pjData.m_bin[n].children[n0]));
                        }
                        n1++;
                    }

                    _pjData.m_bin[n].children.RemoveAll(
                        delegate(OneListDoublePoint tt) { return tt.Count == 0; });

                    // The merged hole bounds are clipped with LimitRect to the bin's own bounds,
                    // only when at least one hole was accepted.
                    if (n1 > 0)
                        _pjData.m_bin[n]._boundsChildren.LimitRect(_pjData.m_bin[n]._bounds);
                }

                #endregion

                // The first accepted bin claims the placeholder group; each later, unseen group id
                // is appended, so groups follow the order of first appearance.
                if (_pjData.m_binPolygon.Count == 0)
                {
                    _pjData.m_allGroup[0]._group = pltmp._group;
                }
                else if (_pjData.m_allGroup.FindIndex(
                        delegate(SingleGroup tt) { return tt._group == pltmp._group; }) < 0)
                {
                    _pjData.m_allGroup.Add(new SingleGroup(pltmp._group));
                }

                id_group = _pjData.m_allGroup.FindIndex(
                        delegate(SingleGroup tt) { return tt._group == pltmp._group; });

                _pjData.m_binPolygon.Add(pltmp);

                // The rectangle test runs only on bins with at least four vertices.
                _pjData.m_bin[n]._isRectangle =
                    (pltmp.points.Count >= 4 ?
                        ClassGeometry.PolygonIsRectangle(
                        pltmp.points, new IntRect(0, 0, 0, 0), _pjData.config.eps_clip) : false);
                // One non-rectangular bin clears both rectangle flags for its group; any bin with
                // holes clears the simple flag.
                if (!_pjData.m_bin[n]._isRectangle)
                {
                    _pjData.m_allGroup[id_group].b_binAllRct = false;
                    _pjData.m_allGroup[id_group].b_binAllRctSimple = false;
                }

                if (_pjData.m_bin[n].AreChildren)
                    _pjData.m_allGroup[id_group].b_binAllRctSimple = false;

                // Grain 1 counts toward X, 2 toward Y, and any other value toward m_binGrain0.
                if(_pjData.m_bin[n]._grain==1)
                    _pjData.m_allGroup[id_group].m_binGrainX++;
                else if(_pjData.m_bin[n]._grain==2)
                    _pjData.m_allGroup[id_group].m_binGrainY++;
                else
                    _pjData.m_allGroup[id_group].m_binGrain0++;

                _pjData.m_bin[n].points.Clear();
                _pjData.m_bin[n].ResetChildren(false);
            }

            // A group with no parts loses its bins, and one with no bins loses its parts; both
            // cases are marked -1 and removed after the loop.
            for (n = 0; n < _pjData.m_allGroup.Count; n++)
            {
                int cnt1, cnt2;
                cnt1 = _pjData.m_partsPolygon.Count(
                            delegate(Polygon tt) { return (tt._group == _pjData.m_allGroup[n]._group); });
                cnt2 = _pjData.m_binPolygon.Count(
                            delegate(Polygon tt) { return (tt._group == _pjData.m_allGroup[n]._group); });

                if (cnt1 == 0)
                    _pjData.m_binPolygon.RemoveAll(delegate(Polygon tt) { return tt._group == _pjData.m_allGroup[n]._group; });
                else if (cnt2 == 0)
                {
                    _pjData.m_partsPolygon.RemoveAll(delegate (Polygon tt) { return tt._group == _pjData.m_allGroup[n]._group; });
                }

                if (cnt1 == 0 || cnt2 == 0)
                {
                    _pjData.m_allGroup[n]._group = -1;
                    continue;
                }

                _pjData.m_allGroup[n].config.isPartTool = _pjData.config.isPartTool;
                _pjData.m_allGroup[n].config.min_fiTool = _pjData.config.min_fiTool;
            }

            _pjData.m_allGroup.RemoveAll(
                    delegate(SingleGroup tt) { return tt._group < 0; });
            
            double min_fiTool;
            // For each remaining group, the smallest _fiTool over its parts' outlines and holes is
            // found, starting from the -1 sentinel, while minLoaded is reused to track the
            // largest.
            for (n = 0; n < _pjData.m_allGroup.Count; n++)
            {
                min_fiTool = -1;
                minLoaded = 0;

                for (n1 = 0; n1 < _pjData.m_partsPolygon.Count; n1++)
                {
                    if (_pjData.m_partsPolygon[n1]._group != _pjData.m_allGroup[n]._group) continue;

                    // Parts are found by the id stored in source; a polygon with no matching part
                    // is skipped.
                    n0 = _pjData.m_parts.FindIndex(
                            delegate(OnePart tt) { return tt.id == _pjData.m_partsPolygon[n1].source; });
                    if (n0 < 0) continue; 

                    if (min_fiTool < 0.0 ||
                        min_fiTool > _pjData.m_parts[n0].points._pointsTec._fiTool)
                        min_fiTool = _pjData.m_parts[n0].points._pointsTec._fiTool;

                    if (minLoaded < (_pjData.m_parts[n0].points._pointsTec._fiTool))
                        minLoaded = (_pjData.m_parts[n0].points._pointsTec._fiTool);

                    if (!_pjData.m_parts[n0].AreChildren) continue;

                    for (i = 0; i < _pjData.m_parts[n0].children.Count; i++ )
                    {
                        if (min_fiTool < 0 ||
                            min_fiTool > _pjData.m_parts[n0].children[i]._pointsTec._fiTool)
                            min_fiTool = _pjData.m_parts[n0].children[i]._pointsTec._fiTool;

                        if (minLoaded < (_pjData.m_parts[n0].children[i]._pointsTec._fiTool))
                            minLoaded = (_pjData.m_parts[n0].children[i]._pointsTec._fiTool);
                    }
                }

                // With no matching part the sentinel stays -1 and becomes 0; isPartTool is true
                // only if some tool value exceeds 0.000001.
                _pjData.m_allGroup[n].config.min_fiTool = ((min_fiTool < 0.0) ? 0.0 : min_fiTool);
                _pjData.m_allGroup[n].config.isPartTool = (minLoaded > 0.000001);
            }

            // A missing bin list takes precedence and is reported as ERR_SHEET_EMPTY before an
            // empty part list.
            if (m_lastError == TYPE_ERROR_NEST.ERR_NONE)
            {
                if (_pjData.m_binPolygon == null || _pjData.m_binPolygon.Count == 0)
                    m_lastError = TYPE_ERROR_NEST.ERR_SHEET_EMPTY;
                else
                if (_pjData.m_partsPolygon == null || _pjData.m_partsPolygon.Count == 0)
                    m_lastError = TYPE_ERROR_NEST.ERR_RECT_EMPTY;
            }

            // Any failure clears the project, passing !KeepSettings to ClearProject.
            if (m_lastError != TYPE_ERROR_NEST.ERR_NONE)
                ClearProject(!KeepSettings);

            return (m_lastError == TYPE_ERROR_NEST.ERR_NONE);
        }
    }
}
