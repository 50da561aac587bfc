/*
 * Grows or shrinks closed polygon outlines in Clipper integer space by tool and border allowances,
 * and reads XML path vertices into double-precision point lists, splitting long arcs into
 * segments. OffsetTree walks each polygon, looks up its part (source zero or above) or bin
 * (negative source) and its group in _pjData, computes a distance, then offsets the outline, its
 * pointsAdded paths and its children. It also sets the _useEcordal and _useChEcordal flags on the
 * part or bin it offset, and a later call reads these flags to raise small distances to
 * curveTolerance, so results depend on call order. LeggiPathElement is called once per vertex node
 * and carries the previous point in qx0/qy0 and isPre between calls.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using RalneVo.CadGeos;
using RalneVo.CadGeos.v2;
using RalneVo.DxfLibrary.v2;
using RalneVo.ClassCommon;
using RalneVo.ClsShape.CadClipper;
using System.Linq;
using RalneVo.CadLibrary.v2;
using NordeLia;

namespace RalneVo.ClsShape.CadShapeDef
{
    /// <summary>
    /// Riferimenti ai dati necessari al nesting.
    /// </summary>
    partial class ClassDataShape
    {
        /// <summary>
        /// Offsets every polygon of the list in place, using only the magnitude of dist as the base
        /// distance. A null or empty list returns at once, and a polygon whose part or bin id is
        /// not found is left unchanged.
        /// </summary>
        private void OffsetTree(ref List<Polygon> list, Double dist)
        {
            int j = 0;
            Double absDist = Math.Abs(dist);

            if (list == null || list.Count == 0)
                return;

            // One ClipperOffset is reused for every path, so each Execute is followed by Clear;
            // its arc tolerance is curveTolerance times clipperScale, the same factor applied to
            // every distance below.
            ClipperOffset co = new ClipperOffset(_pjData.config.miterLimit, _pjData.config.curveTolerance * _pjData.config.clipperScale);
            List<List<IntPoint>> res = null;
            IntRect rCl = new IntRect();

            Double offset = 0;
            Double offsetChildren = 0;
            Double offsetLeft = 0;
            Double offsetRight = 0;
            Double offsetBottom = 0;
            Double offsetTop = 0;
            int indPart = 0;
            // Half the overrun border, divided by InchMM when unit is above zero.
            Double borderUt = _pjData.m_overrunBorder * .5;
            
            if (_pjData.config.unit > 0)
                borderUt = borderUt / MyMath.InchMM;

            // ecordal is the larger of curveTolerance and that half border; it is subtracted from
            // part allowances and added to bin allowances. Example: curveTolerance 0.05 and
            // m_overrunBorder 0.4 give borderUt 0.2 and ecordal 0.2.
            Double ecordal = Math.Max(_pjData.config.curveTolerance, borderUt);

            for (int i = 0; i < list.Count; i++)
            {
                int thisSource = list[i].source;
                int thisGroup = list[i]._group;
                // nGr indexes the polygon's group in m_allGroup; every group setting below is read
                // through it.
                int nGr = _pjData.m_allGroup.FindIndex(x => x._group == thisGroup);
                Boolean isPartOverrunPolygon = _pjData.m_overrunPolygon;
                Boolean isBinOverrunPolygon = _pjData.m_overrunSheet;

                // Overrun handling is turned off for both parts and bins when the group does not
                // use the part tool.
                if (!_pjData.m_allGroup[nGr].config.isPartTool)
                {
                    isPartOverrunPolygon = false; isBinOverrunPolygon = false;
                }

                // Both distances start from the magnitude of dist with round joins; the branches
                // below adjust them.
                offset = absDist;
                offsetChildren = absDist;
                JoinType jType = JoinType.jtRound;
                JoinType jTypeChildren = JoinType.jtRound;
                Boolean isRectangle = false;
                Double diamElement = 0;
                Double diamOffserElement = 0;

                // Part branch: the distance grows by half the part's _fiTec and, with part
                // overrun, shrinks by the usable part of min_fiTool.
                if (thisSource >= 0)
                {
                    indPart = _pjData.m_parts.FindIndex(x => x.id == thisSource);
                    
                    if (indPart < 0)
                        continue;
                    if (isPartOverrunPolygon)
                    {
                        // With part overrun, diamElement is half min_fiTool less ecordal, floored
                        // at zero. Example: min_fiTool 6 and ecordal 0.5 give 2.5.
                        diamElement = _pjData.m_allGroup[nGr].config.min_fiTool * 0.5 - ecordal;
                       
                        if (diamElement <= 0)
                            diamElement = 0;

                        diamOffserElement = _pjData.m_allGroup[nGr].config.min_fiTool * 0.5;
                    }
                    jType = _pjData.m_parts[indPart].points._pointsTec._joinType ? JoinType.jtMiter : JoinType.jtRound;
                    
                    if (_pjData.m_allGroup[nGr].config.isPartTool)
                    {
                        // Example: absDist 1, _fiTec 4 and diamElement 2.5 give 1 + 2 - 2.5 = 0.5.
                        // A result between eps_quote and curveTolerance is raised to
                        // curveTolerance only once _useEcordal is set, and a result of zero or
                        // less becomes 0, which skips the offset below.
                        offset += 0.5 * _pjData.m_parts[indPart].points._pointsTec._fiTec - diamElement;

                        if (offset > _pjData.config.eps_quote && offset < _pjData.config.curveTolerance && _pjData.m_parts[indPart]._useEcordal)
                            offset = _pjData.config.curveTolerance;
                        else if (offset <= 0)
                            offset = 0;
                    }
                    else if (offset < _pjData.config.curveTolerance && _pjData.m_parts[indPart]._useEcordal)
                        offset = _pjData.config.curveTolerance;
                }
                else
                {
                    // Bin branch: the bin is offset inward, and its single distance is never less
                    // than absDist.
                    indPart = _pjData.m_bin.FindIndex(x => x.id == thisSource);
                    
                    if (indPart < 0)
                        continue;
                    
                    // When the two overrun flags differ, min_fiTool enters the bin allowance.
                    // Example: part overrun on, bin overrun off, min_fiTool 6, borderUt 0.2 and
                    // ecordal 0.5 give diamOffserElement 3.2 and diamElement 3.5; with bin overrun
                    // on instead they are -2.8 and -2.5. When the flags match, ecordal and
                    // borderUt are used directly.
                    if (isPartOverrunPolygon != isBinOverrunPolygon)
                    {
                        diamElement = _pjData.m_allGroup[nGr].config.min_fiTool * 0.5;
                        
                        if (isBinOverrunPolygon)
                            diamElement = -diamElement;
                        
                        diamOffserElement = diamElement + borderUt;
                        diamElement += ecordal;
                    }
                    else
                    {
                        diamElement = ecordal;
                        diamOffserElement = borderUt;
                    }
                    
                    // A rectangular bin gets one inset per side: the larger of that side's
                    // configured border and half the bin's _fiTec plus diamOffserElement. These
                    // four values replace the Clipper offset below.
                    if (_pjData.m_bin[indPart]._isRectangle)
                    {
                        isRectangle = true;
                        offsetLeft = Math.Max(_pjData.config.borderL, 0.5 * _pjData.m_bin[indPart].points._pointsTec._fiTec + diamOffserElement);
                        offsetRight = Math.Max(_pjData.config.borderR, 0.5 * _pjData.m_bin[indPart].points._pointsTec._fiTec + diamOffserElement);
                        offsetBottom = Math.Max(_pjData.config.borderB, 0.5 * _pjData.m_bin[indPart].points._pointsTec._fiTec + diamOffserElement);
                        offsetTop = Math.Max(_pjData.config.borderT, 0.5 * _pjData.m_bin[indPart].points._pointsTec._fiTec + diamOffserElement);
                    }
                    // The distance uses diamElement once _useEcordal is set and diamOffserElement
                    // before that. Example with _fiTec 2 and the values above: 1 + 3.5 = 4.5 or 1
                    // + 3.2 = 4.2, then at least absDist.
                    offset = Math.Max(absDist, 0.5 * _pjData.m_bin[indPart].points._pointsTec._fiTec + (_pjData.m_bin[indPart]._useEcordal ? diamElement : diamOffserElement));
                }

                res = new List<List<IntPoint>>();
                
                // A distance at or below eps_quote leaves a non-rectangular outline unchanged; a
                // rectangular bin takes the separate branch whatever its single distance.
                if (!isRectangle && Math.Abs(offset) > _pjData.config.eps_quote)
                {
                    co.AddPath(list[i].points, jType, EndType.etClosedPolygon);

                    // The delta is positive, growing the outline, only when source is above zero;
                    // otherwise the outline is shrunk by the same amount.
                    if (thisSource > 0)
                        co.Execute(ref res, offset * _pjData.config.clipperScale);
                    else
                        co.Execute(ref res, -offset * _pjData.config.clipperScale);
                    
                    co.Clear();
                }
                else if (isRectangle)
                {
                    // The rectangle is rebuilt from the outline's bounding box with each side
                    // moved by its own scaled inset, so this branch yields four corners and
                    // ignores the original shape beyond its bounds.
                    if (Math.Abs(offsetLeft) > _pjData.config.eps_quote || Math.Abs(offsetRight) > _pjData.config.eps_quote ||
                        Math.Abs(offsetBottom) > _pjData.config.eps_quote || Math.Abs(offsetTop) > _pjData.config.eps_quote)
                    {
                        res.Add(new List<IntPoint>());
                        
                        rCl = ClipperBase.GetBounds(list[i].points);
                        offsetLeft *= _pjData.config.clipperScale;
                        offsetRight *= _pjData.config.clipperScale;
                        offsetBottom *= _pjData.config.clipperScale;
                        offsetTop *= _pjData.config.clipperScale;
                        
                        res[0].Add(new IntPoint(rCl.left + offsetLeft, rCl.bottom + offsetBottom));
                        res[0].Add(new IntPoint(rCl.right - offsetRight, rCl.bottom + offsetBottom));
                        res[0].Add(new IntPoint(rCl.right - offsetRight, rCl.top - offsetTop));
                        res[0].Add(new IntPoint(rCl.left + offsetLeft, rCl.top - offsetTop));
                    }
                }

                // Clipper may return several paths; the first becomes the new outline and the rest
                // stay in res to be stored as added paths further down.
                if (res != null && res.Count > 0)
                {
                    // Il poligono è stato offsettato.
                    list[i].points = new List<IntPoint>(res[0]);
                    
                    if (res.Count == 1)
                        res.Clear();
                    else
                        res.RemoveAt(0);
                    
                    // Setting the flag makes a later call on the same part or bin raise small
                    // distances to curveTolerance.
                    if (thisSource >= 0)
                        _pjData.m_parts[indPart]._useEcordal = true;
                    else
                        _pjData.m_bin[indPart]._useEcordal = true;
                }
                else
                    // Il poligono non è stato offsettato.
                    res = new List<List<IntPoint>>();

                // Existing added paths are offset one at a time with the same distance and sign as
                // the outline, and their results are appended to res after any leftover outline
                // paths.
                if (Math.Abs(offset) > _pjData.config.eps_quote && list[i].AreAdded)
                {
                    List<List<IntPoint>> tmpList = new List<List<IntPoint>>();
                    
                    // Offset Polygon added
                    for (j = 0; j < list[i].pointsAdded.Count; j++)
                    {
                        co.AddPath(list[i].pointsAdded[j], jType, EndType.etClosedPolygon);
                        
                        if (jType == JoinType.jtRound)
                        {
                            if (thisSource > 0)
                                co.Execute(ref tmpList, offset * _pjData.config.clipperScale);
                            else
                                co.Execute(ref tmpList, -offset * _pjData.config.clipperScale);
                        }
                        else
                        {
                            // A miter join is done as two half steps, the second one round, so the
                            // total distance equals offset while corners are partly rounded. The
                            // sign follows the source as in the round join.
                            // Example: offset 2 gives two steps of 1.
                            co.Execute(ref tmpList, (thisSource > 0 ? offset : -offset) * 0.5 * _pjData.config.clipperScale);
                            
                            // The second half step runs only when the first produced paths; if the
                            // first step removed the path, nothing is added for it.
                            if (tmpList != null && tmpList.Count > 0)
                            {
                                co.Clear();
                                co.AddPaths(tmpList, JoinType.jtRound, EndType.etClosedPolygon);
                                tmpList = new List<List<IntPoint>>();
                                co.Execute(ref tmpList, (thisSource > 0 ? offset : -offset) * 0.5 * _pjData.config.clipperScale);
                            }
                        }
                        
                        co.Clear();
                        
                        if (tmpList != null && tmpList.Count > 0)
                            // add new offseted polygon
                            res.AddRange(tmpList);
                        
                        tmpList.Clear();
                    }
                    // The old added paths are replaced by what was collected in res. When the
                    // distance is small this block is skipped, so the old added paths stay and
                    // outline leftovers are appended to them.
                    list[i].pointsAdded.Clear();
                }

                // si aggiungono i poligoni
                if (res != null && res.Count > 0)
                {
                    // Added paths are stored only when res holds at least one; the flag update
                    // repeats the one made for the outline.
                    list[i].AssignAdded(true);
                    list[i].pointsAdded.AddRange(res);
                    res.Clear();

                    if (thisSource >= 0)
                        _pjData.m_parts[indPart]._useEcordal = true;
                    else
                        _pjData.m_bin[indPart]._useEcordal = true;
                }
                res = null;
                
                // Children are offset with the sign opposite to the outline's: negative when
                // source is above zero, positive otherwise.
                if (list[i].AreChildren(false))
                {
                    // Offset Children
                    for (j = 0; j < list[i].children.Count; j++)
                    {
                        // Each child starts from the parent's join type and absDist, then takes
                        // its own _joinType and _fiTec when the part or bin has a child entry at
                        // index j.
                        jTypeChildren = jType;
                        offsetChildren = absDist;
                        
                        if (thisSource >= 0)
                        {
                            if (_pjData.m_parts[indPart].children != null && _pjData.m_parts[indPart].children.Count > j)
                            {
                                jTypeChildren = _pjData.m_parts[indPart].children[j]._pointsTec._joinType ? JoinType.jtMiter : JoinType.jtRound;

                                if (_pjData.m_allGroup[nGr].config.isPartTool)
                                {
                                    // Same rule as for the outline, with the child's _fiTec and
                                    // the _useChEcordal flag, except that any value below
                                    // curveTolerance is raised once the flag is set. A part
                                    // without a matching child entry reuses the outline's final
                                    // offset.
                                    offsetChildren += 0.5 * _pjData.m_parts[indPart].children[j]._pointsTec._fiTec - diamElement;
                                    
                                    if (offsetChildren < _pjData.config.curveTolerance && _pjData.m_parts[indPart]._useChEcordal)
                                        offsetChildren = _pjData.config.curveTolerance;
                                    else if (offsetChildren <= 0)
                                        offsetChildren = 0;
                                }
                                else if (offsetChildren < _pjData.config.curveTolerance && _pjData.m_parts[indPart]._useChEcordal)
                                    offsetChildren = _pjData.config.curveTolerance;
                            }
                            else
                                offsetChildren = offset;
                        }
                        else
                        {
                            // A bin child's distance is half the child's _fiTec, or the bin's own
                            // when no child entry exists, plus diamElement only when that is
                            // positive; absDist is not used. Example: _fiTec 2 with diamElement
                            // 3.5 gives 4.5; with -2.5 it stays 1.
                            if (_pjData.m_bin[indPart].children != null && _pjData.m_bin[indPart].children.Count > j)
                                offsetChildren = 0.5 * _pjData.m_bin[indPart].children[j]._pointsTec._fiTec;
                            else
                                offsetChildren = 0.5 * _pjData.m_bin[indPart].points._pointsTec._fiTec;
                            if (diamElement > 0)
                                offsetChildren += Math.Abs(diamElement);
                        }
                       
                        res = new List<List<IntPoint>>();
                        
                        if (Math.Abs(offsetChildren) > _pjData.config.eps_quote)
                        {
                            co.AddPath(list[i].children[j], jTypeChildren, EndType.etClosedPolygon);

                            // Miter children are offset in two half steps, the second one round,
                            // as for added paths.
                            if (jTypeChildren == JoinType.jtRound)
                            {
                                if (thisSource > 0)
                                    co.Execute(ref res, -offsetChildren * _pjData.config.clipperScale);
                                else
                                    co.Execute(ref res, offsetChildren * _pjData.config.clipperScale);
                            }
                            else
                            {
                                if (thisSource > 0)
                                    co.Execute(ref res, -offsetChildren * 0.5 * _pjData.config.clipperScale);
                                else
                                    co.Execute(ref res, offsetChildren * 0.5 * _pjData.config.clipperScale);
                                
                                if (res != null && res.Count > 0)
                                {
                                    co.Clear();
                                    co.AddPaths(res, JoinType.jtRound, EndType.etClosedPolygon);
                                    res = new List<List<IntPoint>>();
                                    
                                    if (thisSource > 0)
                                        co.Execute(ref res, -offsetChildren * 0.5 * _pjData.config.clipperScale);
                                    else
                                        co.Execute(ref res, offsetChildren * 0.5 * _pjData.config.clipperScale);
                                }
                            }
                            co.Clear();
                        }
                        // Only the first resulting path replaces the child and any further paths
                        // are dropped. A child whose distance is at or below eps_quote, or whose
                        // offset returned nothing, stays unchanged.
                        if (res != null && res.Count > 0)
                        {
                            // Il poligono è stato offsettato.
                            list[i].children[j] = new List<IntPoint>(res[0]);

                            if (thisSource >= 0)
                                _pjData.m_parts[indPart]._useChEcordal = true;
                            else
                                _pjData.m_bin[indPart]._useChEcordal = true;
                        }
                        res.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Reads one vertex node into points and returns true when it holds an x or y. qx0/qy0 hold
        /// the previous vertex, isPre tells whether one exists, and infoElement is set to 1 for an
        /// accepted arc, 2 for a full circle, 0 otherwise.
        /// </summary>
        private bool LeggiPathElement(XmlNode curPoint, Double fiTool,
            ref Boolean isPre, ref Double qx0, ref Double qy0, ref OneListDoublePoint points, ref int infoElement)
        {
            Double[,] arr = null;
            Double qbulge = 0;
            Double X1 = 0;
            Double Y1 = 0;
            Double raggio = 0;
            Double lung = 0;
            Double ecordale = _pjData.config.curveTolerance;
            
            // ecordale is the chord tolerance for arcs; it is divided by conv_fat when that is
            // above 1.5. Example: 0.1 with conv_fat 10 gives 0.01.
            if (_pjData.config.conv_fat > 1.5)
                ecordale /= _pjData.config.conv_fat;

            infoElement = 0;
            
            if (curPoint == null)
                return false;

            // A node with neither x nor y is rejected; when only one is present, the previous
            // vertex's coordinate is passed to CastToDbl for the other.
            if (ClassUtily.LeggiAttributo(curPoint, DxfParsing.code_x) == string.Empty &&
                ClassUtily.LeggiAttributo(curPoint, DxfParsing.code_y) == string.Empty)
                return false;

            Double X0 = CadType.CastToDbl(ClassUtily.LeggiAttributo(curPoint, DxfParsing.code_x), qx0);
            Double Y0 = CadType.CastToDbl(ClassUtily.LeggiAttributo(curPoint, DxfParsing.code_y), qy0);

            // The first vertex only sets the start point; no segment or arc is built from it.
            if (!isPre)
            {
                points.Add(new DoublePoint(X0, Y0));
                qx0 = X0;
                qy0 = Y0;
                isPre = true;
                return true;
            }
            
            int isBulge = 0;
            int isArch = 0;
            int verso = 0;

            // isBulge becomes 1 with only bulge, 2 with only arch, and 3 with both.
            if (ClassUtily.LeggiAttributo(curPoint, "bulge") != string.Empty)
                isBulge++;
            if (ClassUtily.LeggiAttributo(curPoint, "arch") != string.Empty)
                isBulge += 2;

            if (isBulge > 0)
            {
                qbulge = CadType.CastToDbl(ClassUtily.LeggiAttributo(curPoint, "bulge"), qx0);
                raggio = CadType.CastToDbl(ClassUtily.LeggiAttributo(curPoint, "arch"), qy0);
                verso = CadType.CastToInt(ClassUtily.LeggiAttributo(curPoint, "ccw"), 0, 0, 1);

                CAD_ARC3D arc = new CAD_ARC3D();
                
                arc.ArcSet(qx0, qy0, 0, X0, Y0, 0, qbulge, raggio, (short)verso);
                Boolean isCircle = false;

                // With both attributes, bulge and arch are used as a centre point: the arc is
                // rejected (verso -1) when that point lies on the start or end, or when the two
                // radii differ by more than eps_quote and ArcAdjust fails. Example: start (0,0),
                // end (2,0), centre (1,0) give radii 1 and 1.
                if (isBulge == 3)
                {
                    lung = CadGeo.GeoDistancePntToPnt(qx0, qy0, qbulge, raggio);
                    X1 = CadGeo.GeoDistancePntToPnt(X0, Y0, qbulge, raggio);
                    
                    if (lung <= _pjData.config.eps_quote || X1 <= _pjData.config.eps_quote)
                        verso = -1;
                    else if (Math.Abs(lung - X1) > _pjData.config.eps_quote && !CadArc.ArcAdjust(ref arc, ref isCircle))
                        verso = -1;
                    else
                        CadArc.ArcAdjust(ref arc, ref isCircle);
                }
                else if (isBulge > 0)
                {
                    CAD_PNT3D sp = new CAD_PNT3D(qx0, qy0, 0);
                    CAD_PNT3D ep = new CAD_PNT3D(X0, Y0, 0);
                    
                    isBulge = isBulge == 1 ? 
                        // Bulge is angular
                        CadArc.ArcTwoPtiAscCentreWise(sp, ep, qbulge, (short)verso, ref arc) :
                        // Bulge is height
                        CadArc.ArcTwoPtiOrdCentreWise(sp, ep, raggio, (short)verso, ref arc);
                    
                    // A failed construction rejects the arc; an arc whose start and end coincide
                    // is treated as a full circle.
                    if (isBulge == 0)
                        verso = -1;
                    else if (CadGeo.GeoDistancePntToPnt(CAD_PLANE.XY, arc.sp, arc.ep) <= _pjData.config.eps_quote)
                        isCircle = true; // full circle
                }

                // A rejected arc falls through to a straight segment to the end point.
                if (verso >= 0)
                {
                    lung = CadGeo.GeoLengthCordal(ecordale, arc.rad);

                    CadGeo.GeoAngleArc(CAD_ANGLE.RADIANT, arc, ref X1);
                    // Y1 is the arc length, from the sweep in radians times the radius, and X1
                    // then becomes the sweep in degrees.
                    Y1 = X1 * arc.rad;
                    X1 = CadGeo.GeoAngle(CAD_ANGLE.RADIANT, CAD_ANGLE.DEGREE, X1);
                    infoElement = isCircle ? 2 : 1;

                    // An arc of at most 45 degrees whose length does not exceed lung is not split
                    // and becomes one straight segment below.
                    if (X1 > 45.0 || Y1 > lung)
                    {
                        // Devo comunque approssimare l'arco.
                        verso = 1;
                        
                        // devo sfruttare la precisione doppia dell'arco, direttamente
                        // quadratura dell'arco							
                        lung = ecordale;
                        // The four extreme points of the full circle, left, right, bottom and top
                        // of the centre, are inserted where the arc passes them, so the polyline
                        // reaches the arc's extreme coordinates.
                        CAD_PNT2D[] limit = new CAD_PNT2D[4];
                        
                        limit[0].PntSet(arc.cp.x - arc.rad, arc.cp.y);
                        limit[1].PntSet(arc.cp.x + arc.rad, arc.cp.y);
                        limit[2].PntSet(arc.cp.x, arc.cp.y - arc.rad);
                        limit[3].PntSet(arc.cp.x, arc.cp.y + arc.rad);
                        
                        // The linearized result is used only with more than three rows; otherwise
                        // the arc falls through to a straight segment.
                        if (CadGeo.GeoLinearizeArc(arc, (short)verso, lung, _pjData.config.eps_quote, ref arr) > 0 &&
                            arr != null && arr.GetLength(0) > 3)
                        {
                            // The end vertex is saved before the loop, which reuses X0 and Y0 for
                            // each generated point.
                            qx0 = X0;
                            qy0 = Y0;
                            isPre = true;
                            isBulge = arr.GetLength(0);

                            // Rows from index 2 on are appended, each compared with the row before
                            // it; verso, isBulge and isArch are reused as loop counter, row count
                            // and extreme index.
                            for (verso = 2; verso < isBulge; verso++)
                            {
                                // approx arco sp
                                X0 = arr[verso, 0];
                                Y0 = arr[verso, 1];

                                for (isArch = 0; isArch < 4; isArch++)
                                {
                                    // A sign change of the x differences from the centre means the
                                    // step crossed the vertical through the centre, and the nearer
                                    // of bottom and top is chosen; a y sign change picks the
                                    // nearer of left and right. Example: centre (0,0), radius 1, a
                                    // step from (0.7,0.7) to (-0.7,0.7) picks top (0,1), added
                                    // before (-0.7,0.7).
                                    if (isArch >= 2 && (X0 - limit[isArch].x) * (arr[verso - 1, 0] - limit[isArch].x) < 0)
                                    {
                                        isArch = Math.Abs(limit[2].y - Y0) < Math.Abs(limit[3].y - Y0) ? 2 : 3;
                                    }
                                    else if (isArch < 2 && (Y0 - limit[isArch].y) * (arr[verso - 1, 1] - limit[isArch].y) < 0)
                                    {
                                        isArch = Math.Abs(limit[0].x - X0) < Math.Abs(limit[1].x - X0) ? 0 : 1;
                                    }
                                    else
                                        continue;

                                    // If the previous point lies within twice eps_quote of the
                                    // extreme, it is removed and the current point becomes the
                                    // extreme; if the current point is that close, it is snapped
                                    // instead; otherwise the extreme is added between them.
                                    if (CadGeo.GeoDistancePntToPnt(arr[verso - 1, 0], arr[verso - 1, 1], limit[isArch].x, limit[isArch].y) 
                                        <= _pjData.config.eps_quote * 2)
                                    {
                                        // Tolgo il punto precedente di approssimazione e setto il valore di quadratura dell'arco.
                                        points.RemoveAt(points.Count - 1);
                                        X0 = limit[isArch].x;
                                        Y0 = limit[isArch].y;
                                    }
                                    else if (CadGeo.GeoDistancePntToPnt(X0, Y0, limit[isArch].x, limit[isArch].y) <= _pjData.config.eps_quote * 2)
                                    {
                                        X0 = limit[isArch].x;
                                        Y0 = limit[isArch].y;
                                    }
                                    else
                                        points.Add(new DoublePoint(limit[isArch].x, limit[isArch].y));

                                    // The used extreme is moved ten radii away from the centre in
                                    // x and y, so no later step crosses it and each extreme is
                                    // inserted at most once. Only the first crossing found per
                                    // step is handled.
                                    limit[isArch].PntSet(arc.cp.x - arc.rad * 10, arc.cp.y - arc.rad * 10);
                                    break;
                                }
                                points.Add(new DoublePoint(X0, Y0));
                            }
                            arr = null;
                            return true;
                        }
                    }
                }
            }

            // Straight segment: the squared length is compared with eps_quote, so a vertex that
            // nearly repeats the previous one replaces it. Example: a step of 0.01 gives 0.0001,
            // below an eps_quote of 0.001.
            X1 = X0 - qx0;
            Y1 = Y0 - qy0;
            lung = X1 * X1 + Y1 * Y1;
            raggio = lung > 0 ? Math.Sqrt(lung) : 0;

            if (lung <= _pjData.config.eps_quote)
                // Tolgo il punto precedente di approssimazione.
                points.RemoveAt(points.Count - 1);
            points.Add(new DoublePoint(X0, Y0));
            qx0 = X0;
            qy0 = Y0;
            isPre = true;
            
            return true;
        }
    }
}
