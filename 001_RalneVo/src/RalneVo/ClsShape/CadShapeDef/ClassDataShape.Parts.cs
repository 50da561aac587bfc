/*
 * Loads a nesting job from the XML held in docXml into _pjData. General options go into config,
 * sheets go into m_bin, and parts, each with an outer contour and optional holes, go into m_parts.
 * The children of NESTING are scanned twice. The first pass reads only the unit and the combined
 * extent of the sheets, which are used to choose conv_fat. The second pass reads everything. Path
 * elements are turned into points by LeggiPathElement. On any failure a code is left in
 * m_lastError and the project is cleared; after every run docXml is emptied and released.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using RalneVo.CadGeos;
using RalneVo.CadGeos.v2;
using RalneVo.ClassCommon;
using RalneVo.ClsShape.CadShapeDef;
using RalneVo.ClsShape.GeometryUtil;


#pragma warning disable 1591  // commento mancanti in pubblico
#pragma warning disable 219   // variabile assegnata e mai usata


namespace RalneVo.ClsShape.CadShapeDef
{
    #region class ClassDataShape

    internal partial class ClassDataShape
    {
        #region  Public methods


        /// <summary>
        /// Returns true only when at least one sheet and at least one part were read and the piece
        /// total is within range. The caller reads m_lastError for the reason when it returns
        /// false.
        /// </summary>
        private bool GetParts ()
        {
            // Passes the inverse of KeepSettings, so the same call is repeated at the end when an
            // error is found.
            ClearProject (KeepSettings ? false : true);

            // Config starts from its initial values, so any option missing from the XML keeps that
            // value.
            _pjData.config.Initialize (false);

            if (docXml == null)  return false;

            // Preset so that every failure that sets no more specific code reports invalid XML.
            m_lastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_XMLINVALID;

            XmlNode node_nest = docXml.SelectSingleNode("/MAKETUBE/NESTING");
            // Requires a /MAKETUBE/NESTING node that has a non-empty version attribute.
            if (node_nest == null || String.IsNullOrEmpty (ClassUtily.LeggiAttributo(node_nest,"version")))  return false;

            Rect            boundsSheet     = new Rect (0.0, 0.0, 0.0, 0.0);
            XmlNode		    node_list, node_item, node;
            double          fiTemp_min, dx, dy, width, height;
            double          fiTool_min, fiToolHole_min;

            // -10 marks "no tool diameter seen yet". The checks at the end test against -1 to
            // detect it.
            fiTool_min = fiToolHole_min = -10.0;
            double fiTool_max = 0.0;

            int num_total = 0;
            int num_pieces = 0;
            bool fOk = true;

            int     nPass;

            for (nPass = 0; nPass < 2; ++nPass) {     // primo ciclo si leggono gli ingombri dei fogli, secondo ciclo si leggono fogli e parts

                // The id counters and contour flags are declared inside the pass loop, so each
                // pass checks ids from scratch.
                short id = 0;
                short id_max = 0;
                bool fRect;
                bool fPolyContour = false;
                bool fRectContour = false;
                bool fOtherContour = false;
                bool fEcordal = false;
                int num_arc = 0;

                // Only element children named OPTIONS, PART or SHEETS are handled, and in document
                // order.
                for (node_list = node_nest.FirstChild;  node_list !=  null;  node_list = node_list.NextSibling) {
                    if (node_list.NodeType != XmlNodeType.Element || node_list.Attributes == null)  continue;
                    if (node_list.Name != "OPTIONS" && node_list.Name != "PART" && node_list.Name != "SHEETS") continue;

                    // Sheets must all come before the first part; a SHEETS element after a part
                    // has been stored fails the load.
                    if (node_list.Name == "SHEETS" && _pjData.m_parts != null && _pjData.m_parts.Count > 0) {
                        fOk = false;
                        break;
                    }

                    if (nPass == 0 && node_list.Name == "PART") break;    // primo ciclo del for

                    // In the second pass a part needs at least one sheet already stored in m_bin,
                    // which again forces sheets to come first.
                    if (node_list.Name == "PART" && (_pjData.m_bin == null || _pjData.m_bin.Count == 0)) {
                        fOk = false;
                        break;
                    }

                    if (node_list.Name == "OPTIONS")      // lettura delle options generali
                    {
                        for (node = node_list.FirstChild;  node !=  null;  node = node.NextSibling) {
                            if (node.NodeType != XmlNodeType.Element || String.IsNullOrEmpty (node.InnerText)) continue;

                            // Each option value is parsed twice, as an absolute double and as an
                            // int. The int is kept in width and used for flags and enums; a flag
                            // is on when the int is above zero.
                            fiTemp_min = Math.Abs (CadType.CastToDbl (node.InnerText, 0.0));

                            width = CadType.CastToInt (node.InnerText, 0);

                            // Pass 0 needs only Unit, because the scale thresholds after the loop
                            // depend on it.
                            if (nPass == 0) {
                                switch (node.Name) {
                                    case "Unit": _pjData.config.unit = (short)((width > 0) ? 1 : 0); break;
                                    default: break;
                                }
                            }
                            else {
                                switch (node.Name) {
                                    case "Unit":    _pjData.config.unit             = (short)((width > 0) ? 1 : 0); break;
                                    case "Mix":     _pjData.config.bNestMix         = (width > 0); break;
                                    case "Distance": _pjData.config.spacing         = ClassGeometry.RangeValue(fiTemp_min,           0.0);   break;
                                    // Margine sets all four borders at once. A later
                                    // MargineL/R/B/T then overrides one side, but a Margine that
                                    // comes after them overwrites all four again, so element order
                                    // matters.
                                    case "Margine": _pjData.config.border           = _pjData.config.borderL = _pjData.config.borderR = _pjData.config.borderB = _pjData.config.borderT = ClassGeometry.RangeValue(fiTemp_min, 0.0);  break;
                                    case "MargineL": _pjData.config.borderL        = ClassGeometry.RangeValue (fiTemp_min, 0.0);   break;
                                    case "MargineR": _pjData.config.borderR        = ClassGeometry.RangeValue (fiTemp_min, 0.0);   break;
                                    case "MargineB": _pjData.config.borderB        = ClassGeometry.RangeValue (fiTemp_min, 0.0);   break;
                                    case "MargineT": _pjData.config.borderT        = ClassGeometry.RangeValue (fiTemp_min, 0.0);   break;
                                    case "NestDirection": _pjData.config.direction  = (short)((width > 0) ? 1 : 0); break;
                                    // The start corner is clamped to 0..3.
                                    case "NestStart": _pjData.config.corner        = (short)ClassGeometry.RangeValue ((int)width, 0, 3);  break;
                                    case "RectMin" : _pjData.config.bRctMinimize   = width > 0; break;
                                    default: break;
                                }
                            }
                        }
                        // Runs after each OPTIONS element in both passes.
                        _pjData.config.Validate();
                    }
                    else  {
                        OnePart         part;
                        part = new OnePart ();

                        if (part == null) {
                            m_lastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_MEMORY;
                            fOk = false;
                            break;
                        }
                        
                        // One path reads both a sheet and a part. isSheet selects the id rules,
                        // count limits and the list that receives the result.
                        bool isSheet = node_list.Name == "SHEETS";

                        part.id  = (short)(isSheet ? -1 : 0);

                        num_total = CadType.CastToInt (ClassUtily.LeggiAttributo (node_list, "Id"), 0);

                        if (!isSheet) {
                            // Part ids must lie in 1..300 and be strictly greater than the
                            // previous part id. For example, ids 3 then 5 pass, but 5 then 5
                            // fails.
                            if (num_total <= 0 || num_total > 300 || num_total <= id) {
                                fOk = false;
                                break;
                            }
                            
                            part.id = id = (short)num_total;

                            num_total   = CadType.CastToInt (ClassUtily.LeggiAttributo (node_list, "MasterId"), 0);
                            // A master id is kept only when it is in 1..300 and differs from the
                            // part's own id; otherwise id_master keeps the value OnePart was
                            // created with.
                            if (num_total > 0 && num_total <= 300 && num_total != part.id) {
                                part.id_master = (short)num_total;
                            }

                            fRectContour    = false;
                        }
                        else {
                            // Sheet ids must strictly increase and stay at or below 300. A missing
                            // or zero id is allowed only for the first sheet, which then becomes
                            // id 1.
                            if ((num_total <= 0 && id_max > 0) || (num_total > 0 && id_max > 0 && num_total <= id_max) || num_total > 300) {
                                fOk = false;
                                break;
                            }
                            if (num_total <= 0) num_total = 1;
                            part.id = id_max = (short)num_total;
                            // Sheets are stored with negated ids. Sheets with Id 1 and 3 become -1
                            // and -3, which keeps them apart from the positive part ids.
                            part.id = (short)-part.id;
                            fPolyContour = false;
                        }

                        part._order     = (short)CadType.CastToInt (ClassUtily.LeggiAttributo (node_list, "Order"), 0, 0, 100);

                        // The count limit is 999 for parts and 100 for sheets.
                        num_total = part.id > 0 ? 999 : 100;

                        part._num       = (short)ClassGeometry.RangeValue (CadType.CastToInt (ClassUtily.LeggiAttributo (node_list, "Num"), 0), 0, num_total);

                        if (!isSheet) {
                            part._numExtra  = (short)ClassGeometry.RangeValue (CadType.CastToInt (ClassUtily.LeggiAttributo (node_list, "NumExtra"), 0), 0, 999);
                            // NumExtra is read as a total and turned into the number beyond Num.
                            // With Num=5 and NumExtra=8 it becomes 3; with NumExtra=4, or with
                            // Num=0, it becomes 0.
                            if (part._num == 0 || part._numExtra <= part._num) part._numExtra = 0; else part._numExtra -= part._num;

                            part._spec      = (short)ClassGeometry.RangeValue (CadType.CastToInt (ClassUtily.LeggiAttributo (node_list, "Spec"), 0), 0, 3);

                            // The rotation is clamped to 0..2 and also kept as the original value.
                            part._rotate = part._rotate_original = (OnePart_rot)ClassGeometry.RangeValue (CadType.CastToInt (ClassUtily.LeggiAttributo (node_list, "Rotation"), 0), 0, 2);

                            // plugin automatic pairs and grids
                            if (_pjData.m_automaticPairs) {
                                // IsPair and IsOnGrid are read only when the matching automatic
                                // feature is enabled on the project.
                                part._onPairs = CadType.CastToBool(ClassUtily.LeggiAttributo(node_list, "IsPair"), false);
                            }

                            if (_pjData.m_automaticGrid) {
                                part._onGrid = part._onGridOriginal = CadType.CastToBool(ClassUtily.LeggiAttributo(node_list, "IsOnGrid"), false);
                            }
                        }

                        part._grain     = (short)ClassGeometry.RangeValue (CadType.CastToInt (ClassUtily.LeggiAttributo (node_list, "Grain"), 0), 0, 2);  // get Grain

                        part._group     = (short)ClassGeometry.RangeValue (CadType.CastToInt (ClassUtily.LeggiAttributo (node_list, "Group"), 0), 0, -100000000); // si può dare un gruppo

                        part.points._pointsTec._fiTec   = CadType.CastToDbl (ClassUtily.LeggiAttributo (node_list, "Depth"), 0.0, 0.0);    // get Depth
                        // ToolDia defaults to the Depth value just read when the attribute is
                        // missing.
                        part.points._pointsTec._fiTool  = CadType.CastToDbl (ClassUtily.LeggiAttributo (node_list, "ToolDia"), part.points._pointsTec._fiTec, 0.0);

                        part.points._pointsTec._joinType = CadType.CastToBool(ClassUtily.LeggiAttributo(node_list, "cJoinType"), false);
                        
                        if (!isSheet) {
                            // The smallest and largest tool diameters are tracked over parts only.
                            // Sheets never count toward them.
                            if (fiTool_min < 0.0 || fiTool_min > part.points._pointsTec._fiTool) fiTool_min = part.points._pointsTec._fiTool;
                            if (fiTool_max < part.points._pointsTec._fiTool) fiTool_max = part.points._pointsTec._fiTool;
                        }
                        
                        // Rect only calc mode
                        if (isSheet && !String.IsNullOrEmpty (ClassUtily.LeggiAttributo (node_list, "Width")) && !String.IsNullOrEmpty (ClassUtily.LeggiAttributo (node_list, "Height"))) {
                            width   = CadType.CastToDbl (ClassUtily.LeggiAttributo (node_list, "Width"), 0.0, 0.0);
                            height  = CadType.CastToDbl (ClassUtily.LeggiAttributo (node_list, "Height"), 0.0, 0.0);

                            // A sheet side below ten times eps_quote stops the load with
                            // ERR_SHEET_EMPTY.
                            if (width < _pjData.config.eps_quote * 10.0 || height < _pjData.config.eps_quote * 10.0) {
                                m_lastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_SHEET_EMPTY;
                                fOk = false;
                                break;
                            }

                            dx = CadType.CastToDbl (ClassUtily.LeggiAttributo (node_list, "XOrigin"), 0.0);
                            dy = CadType.CastToDbl (ClassUtily.LeggiAttributo (node_list, "YOrigin"), 0.0);

                            part.points.Add (new CadClipper.DoublePoint (dx,         dy));
                            part.points.Add (new CadClipper.DoublePoint (dx,         dy + height));
                            part.points.Add (new CadClipper.DoublePoint (dx + width, dy + height));
                            part.points.Add (new CadClipper.DoublePoint (dx + width, dy));

                            // Marks that this sheet already has its contour, so a shapeRectContour
                            // child of the sheet fails at the check below.
                            fPolyContour = true;

                            part._isRectangle = true;
                        }

                        //  Points

                        dx = dy = 0.0;

                        // These contour-building values are reset for each part or sheet before
                        // its children are read.
                        fOtherContour = false;

                        fRect   = false;

                        fEcordal = false;

                        num_arc = 0;

                        // punti del pezzo
                        for (node = node_list.FirstChild;  node !=  null;  node = node.NextSibling) {
                            if (node.NodeType != XmlNodeType.Element)  continue;
                            // Only shapeRectContour, the outer contour, and shapeOtherContour, a
                            // hole, are read; other children are ignored.
                            if (node.Name != "shapeRectContour" && node.Name != "shapeOtherContour") continue;

                            if (!isSheet) {
                                // A part whose outer contour was given as a Width/Height rectangle
                                // may not have a further shapeRectContour.
                                if (node.Name == "shapeRectContour" && fRectContour) {
                                    fOk = false;
                                    break;
                                }

                                // When holes are disabled, the first hole ends the child scan of a
                                // part, so any outer-contour element after it is ignored. Sheets
                                // always read their holes.
                                if (!_pjData.m_shapeHole && node.Name == "shapeOtherContour") break;
                            }
                            else { 
                                if (node.Name == "shapeRectContour" && fPolyContour) {
                                    fOk = false;
                                    break;
                                }
                            }

                            if (node.Name == "shapeRectContour") {
                                // The outer contour must come before any hole; an outer element
                                // after a hole fails the load.
                                if (fOtherContour) {
                                    fOk = false;
                                    break;
                                }

                                if (node.Attributes != null) {
                                    // Width and Height are used only while no rectangle has been
                                    // set (fRect false). Otherwise the node is read as a path
                                    // element even if it has these attributes.
                                    if (!fRect && !String.IsNullOrEmpty (ClassUtily.LeggiAttributo (node, "Width")) && !String.IsNullOrEmpty (ClassUtily.LeggiAttributo (node, "Height")))  {
                                        // se sono settati width e height, non si guardano le coordinate e si assume come contorno quella shapeRectContour
                                        width   = CadType.CastToDbl (ClassUtily.LeggiAttributo (node, "Width"), 0.0, 0.0);
                                        // The absolute value is taken, so a negative size still
                                        // gives a rectangle in the same point order.
                                        width = Math.Abs (width);

                                        height  = CadType.CastToDbl (ClassUtily.LeggiAttributo (node, "Height"), 0.0, 0.0);
                                        height = Math.Abs (height);

                                        dx  = CadType.CastToDbl (ClassUtily.LeggiAttributo (node, "XOrigin"), 0.0);
                                        dy  = CadType.CastToDbl (ClassUtily.LeggiAttributo (node, "YOrigin"), 0.0);

                                        part.points.Add (new CadClipper.DoublePoint (dx,         dy));
                                        part.points.Add (new CadClipper.DoublePoint (dx,         dy + height));
                                        part.points.Add (new CadClipper.DoublePoint (dx + width, dy + height));
                                        part.points.Add (new CadClipper.DoublePoint (dx + width, dy));

                                        fRect    = true;
                                        fRectContour = true;

                                        part._isRectangle = true;
                                    }
                                    else {
                                        num_total = part.points.Count;
                                        // dx, dy, fRect, the point list and num_arc are passed by
                                        // ref, so successive path elements carry on from the state
                                        // the previous one left.
                                        LeggiPathElement (node, part.points._pointsTec._fiTool, ref fRect, ref dx, ref dy, ref part.points, ref num_arc);
                                        fEcordal = num_total == 1 && num_arc == 2;  // si testa il caso di una polilinea iniziale con un arco che lo deve seguire in bulge
                                        // Any arc in the outer contour marks the part as using
                                        // _useEcordal.
                                        if (num_arc > 0) part._useEcordal = true;
                                    }
                                }
                            }
                            else {
                                // The state is reset so the hole path does not start from the
                                // outer contour's last position or arc count.
                                fOtherContour = true;
                                fRect = false;
                                dx = dy = 0.0;
                                fEcordal = false;
                                num_arc = 0;

                                OneListDoublePoint buco;
                                buco = new OneListDoublePoint ();

                                if (buco == null) {
                                    m_lastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_MEMORY;
                                    fOk = false;
                                    break;
                                }

                                buco._pointsTec._fiTec   = CadType.CastToDbl (ClassUtily.LeggiAttributo (node, "Depth"), 0.0, 0.0);    // get Depth
                                // A hole's ToolDia defaults to the part's Depth, not to the hole's
                                // own Depth.
                                buco._pointsTec._fiTool  = CadType.CastToDbl (ClassUtily.LeggiAttributo (node, "ToolDia"), part.points._pointsTec._fiTec, 0.0);

                                if (!isSheet) {
                                    // Hole tool diameters go into a separate minimum, but share
                                    // the same maximum as the parts.
                                    if (fiToolHole_min < 0.0 || fiToolHole_min > buco._pointsTec._fiTool) fiToolHole_min = buco._pointsTec._fiTool;
                                    if (fiTool_max < buco._pointsTec._fiTool) fiTool_max = buco._pointsTec._fiTool;
                                }
                                // When the hole has no cJoinType, it inherits the part's join
                                // type.
                                buco._pointsTec._joinType = CadType.CastToBool(ClassUtily.LeggiAttributo(node, "cJoinType"), part.points._pointsTec._joinType); // join type usato

                                if (!String.IsNullOrEmpty (ClassUtily.LeggiAttributo (node, "Width")) && !String.IsNullOrEmpty (ClassUtily.LeggiAttributo (node, "Height")))  {
                                    width   = CadType.CastToDbl (ClassUtily.LeggiAttributo (node, "Width"), 0.0, 0.0);
                                    width = Math.Abs (width);

                                    height  = CadType.CastToDbl (ClassUtily.LeggiAttributo (node, "Height"), 0.0, 0.0);
                                    height = Math.Abs (height);

                                    dx  = CadType.CastToDbl (ClassUtily.LeggiAttributo (node, "XOrigin"), 0.0);
                                    dy  = CadType.CastToDbl (ClassUtily.LeggiAttributo (node, "YOrigin"), 0.0);

                                    // A rectangular hole's points go right first and then up, the
                                    // reverse of the order used for outer rectangles.
                                    buco.Add (new CadClipper.DoublePoint (dx,         dy));
                                    buco.Add (new CadClipper.DoublePoint (dx + width, dy));
                                    buco.Add (new CadClipper.DoublePoint (dx + width, dy + height));
                                    buco.Add (new CadClipper.DoublePoint (dx,         dy + height));
                                }
                                else {
                                    for (node_item = node.FirstChild;  node_item !=  null;  node_item = node_item.NextSibling) {
                                        if (node_item.NodeType != XmlNodeType.Element && node_item.Attributes == null)  continue;

                                        if (node_item.Name == "shapeRectContour") {
                                            LeggiPathElement (node_item, buco._pointsTec._fiTool, ref fRect, ref dx, ref dy, ref buco, ref num_arc);
                                            // Arcs in a hole set _useChEcordal, not the part's
                                            // _useEcordal.
                                            if (num_arc > 0) part._useChEcordal = true;
                                        }
                                    }
                                }

                                // Holes with fewer than three points are dropped. The children
                                // list is created only when the first valid hole arrives.
                                if (buco.Count > 2) {
                                    if (part.children == null) part.children = new List<OneListDoublePoint> ();
                                    part.children.Add (buco);
                                }
                                else buco = null;

                                fRect = false;
                            }
                        }

                        // Errors inside the child loop break only that loop; this line carries
                        // them out of the element loop.
                        if (!fOk) break;

                        // A part or sheet with fewer than three outer points is skipped silently
                        // and does not fail the load.
                        if (part.points.Count > 2) {
                            part._isCircle = fEcordal;

                            if (!isSheet) {
                                if (_pjData.m_parts == null) _pjData.m_parts = new ListaParts (1);

                                // A copy of the part is stored, not the working instance.
                                _pjData.m_parts.Add (new OnePart (part));

                                // Adds _num to the piece total, or _numExtra when that is larger.
                                // With Num=2 and NumExtra=8, _numExtra is 6, so 6 is added.
                                if (part._num == 0 || part._numExtra <= part._num) num_pieces += part._num;
                                else                                               num_pieces += part._numExtra;
                            }
                            else if (nPass == 0) {
                                // In pass 0 sheets are not stored. Their bounds are merged,
                                // starting from the first sheet's bounds while boundsSheet is
                                // still null.
                                if (boundsSheet.IsNull)  boundsSheet = ClassGeometry.GetBounds(part.points);
                                boundsSheet.AddRect(ClassGeometry.GetBounds(part.points));
                                part  = null;
                            }
                            else {
                                if (_pjData.m_bin == null) _pjData.m_bin = new ListaParts (1);

                                _pjData.m_bin.Add (new OnePart (part));
                            }
                        }
                        else {
                            part = null;
                        }
                    }
                }

                // Pass 1, or any failure, ends the loop; only after pass 0 does control go on to
                // the scale choice below.
                if (nPass != 0 || !fOk) break;

                // adjust conv_fat adesso
                _pjData.config.conv_fat = 1.0;           // multiplier conv_fat of point // default conv_fat 
                // The thresholds 50, 100 and 500 are multiplied by dx, which is 1 for unit 0 and
                // otherwise 1/InchMM.
                dx = _pjData.config.unit == 0 ? 1.0 : 1.0 / MyMath.InchMM;        // sono in inches

                // Smaller sheets get a larger multiplier. With unit 0, bounds of 80x40 fall to the
                // second test and give 50, while 3000x1500 keeps 1.0.
                if (boundsSheet.width <= 50.0 * dx && boundsSheet.height <= 50.0 * dx) {
                    _pjData.config.conv_fat = 100.0;
                }
                else if (boundsSheet.width <= 100.0 * dx && boundsSheet.height <= 100.0 * dx) {
                    _pjData.config.conv_fat = 50.0;
                }
                else if (boundsSheet.width <= 500.0 * dx && boundsSheet.height <= 500.0 * dx) {
                    _pjData.config.conv_fat = 10.0;
                }

                // The tool trackers restart from their markers so that pass 1 fills them cleanly.
                fiTool_min = -10.0;

                fiTool_max = 0.0;
                fiToolHole_min = -10.0;
            }

            // Checks are made in order: no sheets gives ERR_SHEET_EMPTY, no parts gives
            // ERR_RECT_EMPTY, more than 10000 pieces gives ERR_RECT_TOOMANY. When fOk is false,
            // the code set earlier stays.
            if (fOk) {             // controlli dopo aver riempito l'oggetto
                if (_pjData.m_bin == null || _pjData.m_bin.Count == 0) {
                    m_lastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_SHEET_EMPTY;
                }
                else if (_pjData.m_parts == null || _pjData.m_parts.Count == 0) {
                    m_lastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_RECT_EMPTY;
                }
                else if (num_pieces > 10000) {
                    m_lastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_RECT_TOOMANY;
                }
                else {
                    m_lastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE;
                }
            }

            // The document is emptied and released whatever the outcome, so reading again needs a
            // new document.
            if (docXml != null) docXml.RemoveAll ();

            docXml = null;

            // A load that ends with an error code leaves no partial project behind.
            if (m_lastError != NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE) {
                ClearProject (KeepSettings ? false : true);
                return false;
            }

            if (_pjData.m_shapeHole) {
                // With holes enabled the result is the smaller of the part and hole minimums,
                // ignoring whichever is still at its marker, or 0 if both are. Parts at 6 and
                // holes at 4 give 4.
                if (fiTool_min < -1.0 && fiToolHole_min < -1.0)                fiTool_min = 0.0;
                else if (fiTool_min < -1.0)                                    fiTool_min = fiToolHole_min;
                else if (fiToolHole_min > -1.0 && fiToolHole_min < fiTool_min) fiTool_min = fiToolHole_min;
            }
            else {
                // Without holes, only the part minimum counts, and it becomes 0 when no part set
                // one.
                if (fiTool_min < -1.0)  fiTool_min = 0.0;
            }

            _pjData.config.min_fiTool = fiTool_min;
            // isPartTool is set when any part or hole tool diameter is above 0.000001.
            _pjData.config.isPartTool = fiTool_max > 0.000001;//eps

            return fOk;
        }
        #endregion  // Public methods
    }

    #endregion // class ClassDataShape
}
