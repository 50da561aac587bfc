/*
 * Writes the best nesting solution to an XML file, resets project and solution state, stops worker
 * threads, converts an angle step into a rotation count, and builds the first genetic-algorithm
 * population for one group. StoreResult reads the sheet layouts in _pjData.best together with the
 * configuration and the sheet polygons, and emits one Project document with NEST_Param,
 * NEST_Result and nested NEST_Bin/NEST_Part elements. ClearProject resets the cancel flag, clears
 * the project data and then drops the solution through ClearSolution. GeneticAlgorithm needs the
 * group list, the sheet and part polygons and the group's adamGA to be filled in _pjData; it seeds
 * GA with a first member and then adds variants derived from earlier members. Errors are reported
 * through the shared m_lastError field. The TRACE symbol keeps the Trace.WriteLine calls in this
 * file compiled in.
 */
#define TRACE

using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.IO;
using System.Threading;
using System.Xml;

using RalneVo.ClassCommon;
using RalneVo.ClsShape.CadClipper;
using RalneVo.ClsShape.GeometryUtil;
using NordeLia;
using RalneVo.CadLibrary;

using IntPoint = RalneVo.ClsShape.CadClipper.IntPoint;
using IntRect = RalneVo.ClsShape.CadClipper.IntRect;
using Path = System.Collections.Generic.List<RalneVo.ClsShape.CadClipper.IntPoint>;
using Paths = System.Collections.Generic.List<System.Collections.Generic.List<RalneVo.ClsShape.CadClipper.IntPoint>>;

namespace RalneVo.ClsShape.CadShapeDef
{
    internal partial class ClassDataShape
    {
        /// <summary>
        /// Returns whether pathSTORE exists after the write. m_lastError is preset before each
        /// early exit: an empty path gives ERR_XMLOUT_IOERROR and a missing or empty best list
        /// gives ERR_NONE_SOLUTION. Otherwise it is ERR_NONE unless writing throws. With
        /// _explodeSheetRepetition false, each sheet layout is written once and carries a numItem
        /// attribute when it repeats; with true, it is written numItem times without that
        /// attribute.
        /// </summary>
        internal bool StoreResult(string pathSTORE, bool _explodeSheetRepetition)
        {
            double dX;
            double dY;
            int idBinSource;
            int i;
            int idx;
            int ns;
            int idPartSource;
            int idxPart;
            double dRot;

            m_lastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_XMLOUT_IOERROR;
            if (String.IsNullOrEmpty(pathSTORE))
            {
                return false;
            }
            // pathResult is updated before the solution check, so a call that fails for lack of a
            // solution still records the path.
            pathResult = pathSTORE;

            m_lastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE_SOLUTION;
            if (_pjData.best == null || _pjData.best.Count == 0)
            {
                return false;
            }

            dX = 0; dY = 0;
            i = 0;
            idBinSource = 0;
            idPartSource = 0;
            idx = 0;
            m_lastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE;
            if (_pjData.IsTrace)
            {
                Trace.WriteLine(CADPalette.MSG_EXPORT_START, myGlobal.CST_MSGTYPE_INFO);
            }

            // The "F4" format gives four decimals. ToString without a culture argument follows the
            // current thread culture, including its decimal separator.
            String fmt = "F4";
            // Indent puts each nested element on its own indented line.
            XmlWriterSettings settings = new XmlWriterSettings
            {
                Indent = true
            };
            XmlWriter writer = null;
            try
            {
                // XmlWriter.Create opens the target path for writing and replaces any existing
                // content; a failure here or in any later write goes to the catch block.
                writer = XmlWriter.Create(pathResult, settings);
                writer.WriteStartDocument();
                writer.WriteStartElement("Project");
                // NEST_Param echoes the settings the nesting ran with. numStepAng comes from
                // _pjData itself rather than from config.
                writer.WriteStartElement("NEST_Param");
                writer.WriteElementString("NEST_unit_mm", _pjData.config.unit.ToString());
                writer.WriteElementString("NEST_eps_quote", _pjData.config.eps_quote.ToString(fmt));
                writer.WriteElementString("NEST_curveTollerance", _pjData.config.curveTolerance.ToString(fmt));
                writer.WriteElementString("NEST_border", _pjData.config.border.ToString(fmt));
                writer.WriteElementString("NEST_spacing", _pjData.config.spacing.ToString(fmt));
                writer.WriteElementString("NEST_numStepAng", _pjData.numStepAng.ToString());
                writer.WriteElementString("NEST_direction", _pjData.config.direction.ToString());
                writer.WriteElementString("NEST_corner", _pjData.config.corner.ToString());
                writer.WriteElementString("NEST_rctMinimize", _pjData.config.bRctMinimize ? "true" : "false");
                writer.WriteElementString("NEST_time", _pjData.m_TimeCompute.ToString());
                writer.WriteEndElement();
                // NEST_Result holds the totals for the whole solution, taken from best_fittnes,
                // with best_time at two decimals.
                writer.WriteStartElement("NEST_Result");
                writer.WriteElementString("NEST_time", _pjData.best_time.ToString("F2"));
                writer.WriteElementString("NEST_Bin", _pjData.best_fittnes.items_bin.ToString());
                writer.WriteElementString("NEST_numPartsPlaced", _pjData.best_fittnes.items_placed.ToString());
                writer.WriteElementString("NEST_fittnes", _pjData.best_fittnes.fittnes.ToString(fmt));
                writer.WriteElementString("NEST_areaPlacement", _pjData.best_fittnes.areaPlacement.ToString(fmt));
                writer.WriteElementString("NEST_areaNetPlacement", _pjData.best_fittnes.areaNetPlacement.ToString(fmt));
                writer.WriteElementString("NEST_scrupInPerc", _pjData.best_fittnes.scrupInPerc.ToString("F4"));
                writer.WriteEndElement();
                // Each entry of best is one sheet layout; its indexed items are the parts placed
                // on it.
                for (ns = 0; ns < _pjData.best.Count; ns++)
                {
                    // Sheet sources are stored negative; the absolute value is written out as the
                    // "source" attribute.
                    idBinSource = Math.Abs(_pjData.best[ns].source);
                    // The lookup uses the negated absolute value. For example, a layout source of
                    // -3 gives idBinSource 3 and matches the m_binPolygon entry whose source is
                    // -3.
                    idx = _pjData.m_binPolygon.FindIndex(o => o.source == -idBinSource);
                    var scruInPercent = Math.Abs(_pjData.m_binPolygon[idx].areaPoints) / _pjData.config.ClipScaleArea; // In Percent

                    // numItem is the number of identical sheets that share this layout. Each pass
                    // of this loop emits one NEST_Bin element.
                    for (int numItem = 0; numItem < _pjData.best[ns].numItem; numItem++)
                    {
                        writer.WriteStartElement("NEST_Bin");
                        writer.WriteAttributeString("source", idBinSource.ToString());
                        if (!_explodeSheetRepetition && _pjData.best[ns].numItem > 1)
                        {
                            writer.WriteAttributeString("numItem", _pjData.best[ns].numItem.ToString());
                        }
                        // The part count is per sheet copy, not multiplied by numItem.
                        writer.WriteAttributeString("NEST_numPartsPlaced", _pjData.best[ns].Count.ToString());
                        // These two attributes are written from the X and Y of rctPlaced as
                        // stored, without the clipperScale division that is applied to the part
                        // coordinates below.
                        writer.WriteAttributeString("NEST_areaRequired", _pjData.best[ns].rctPlaced.X.ToString(fmt));
                        writer.WriteAttributeString("NEST_maxWidth", _pjData.best[ns].rctPlaced.Y.ToString(fmt));
                        // scruInPercent is computed once per layout, so every copy of the sheet
                        // gets the same value.
                        writer.WriteAttributeString("NEST_scruInPerc", scruInPercent.ToString(fmt));
                        writer.WriteAttributeString("NEST_areaApproxPlaced", _pjData.best[ns].areaPlaced.ToString(fmt));
                        writer.WriteAttributeString("NEST_areaNetPlaced", _pjData.best[ns].areaNetPlaced.ToString(fmt));
                        writer.WriteAttributeString("NEST_scrupInPerc", _pjData.best[ns].scrupInPerc.ToString("F4"));

                        // One NEST_Part is written for each placement, in list order.
                        for (i = 0; i < _pjData.best[ns].Count; i++)
                        {
                            idPartSource = _pjData.best[ns][i].source;
                            idxPart = _pjData.m_parts.FindIndex(o => o.id == idPartSource);
                            idx = _pjData.m_partsPolygon.FindIndex(o => o.source == idPartSource);
                            // Positions are kept in clipper integer units and divided by
                            // clipperScale for output. For example, an X of 12500 with a
                            // clipperScale of 1000 is written as 12.5000.
                            dX = _pjData.best[ns][i].X;
                            dY = _pjData.best[ns][i].Y;
                            dX /= _pjData.config.clipperScale;
                            dY /= _pjData.config.clipperScale;
                            // The stored rotation is an integer code that is converted to degrees
                            // by _angIntToDouble and written with two decimals.
                            dRot = ClassGeometry._angIntToDouble(_pjData.best[ns][i].rotation);
                            writer.WriteStartElement("NEST_Part");
                            writer.WriteAttributeString("source", idPartSource.ToString());
                            writer.WriteAttributeString("X", dX.ToString(fmt));
                            writer.WriteAttributeString("Y", dY.ToString(fmt));
                            writer.WriteAttributeString("Rot", dRot.ToString("F2"));
                            // The placed bounds are scaled the same way: left and bottom become
                            // xmin and ymin, and right and top become xmax and ymax.
                            dX = _pjData.best[ns][i].bounds.left;
                            dY = _pjData.best[ns][i].bounds.bottom;
                            dX /= _pjData.config.clipperScale;
                            dY /= _pjData.config.clipperScale;
                            writer.WriteAttributeString("xmin", dX.ToString(fmt));
                            writer.WriteAttributeString("ymin", dY.ToString(fmt));
                            dX = _pjData.best[ns][i].bounds.right;
                            dY = _pjData.best[ns][i].bounds.top;
                            dX /= _pjData.config.clipperScale;
                            dY /= _pjData.config.clipperScale;
                            writer.WriteAttributeString("xmax", dX.ToString(fmt));
                            writer.WriteAttributeString("ymax", dY.ToString(fmt));
                            // checkIsle is written only for parts flagged inIsle; when it is
                            // absent, readers should treat it as false.
                            if (_pjData.best[ns][i].inIsle)
                            {
                                writer.WriteAttributeString("checkIsle", "true");
                            }
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                        // Without explosion, the loop stops after the first copy, and the numItem
                        // attribute written above stands in for the remaining copies.
                        if (!_explodeSheetRepetition)
                        {
                            break; // Export only one foglio a scelta
                        }
                    } // numItem
                }

                // WriteEndDocument closes any elements still open, including Project. Flush and
                // Close then release the file before File.Exists is checked.
                writer.WriteEndDocument();
                writer.Flush();
                writer.Close();
            }
            catch (Exception)
            {
                // The writer is closed first so that its file handle is released before the partly
                // written file is deleted.
                if (writer != null)
                {
                    writer.Close();
                }
                // Removing the incomplete file makes the File.Exists result at the end reflect the
                // failure. m_lastError is then reset to the I/O error.
                ClassUtily.EliminaFile(pathSTORE, true);
                m_lastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_XMLOUT_IOERROR;
            }

            if (_pjData.IsTrace)
            {
                Trace.WriteLine("Export end" + m_lastError.ToString(), myGlobal.CST_MSGTYPE_INFO);
            }
            // Success is judged by the file being present on disk, not by m_lastError.
            return File.Exists(pathSTORE);
        }

        /// <summary>
        /// bInitSettings is passed unchanged to the project data's own ClearProject. The solution
        /// is dropped afterwards, so best, best_fittnes and best_time are always reset by this
        /// call.
        /// </summary>
        internal void ClearProject(bool bInitSettings = true)
        {
            bComputeCancel = false;
            _pjData.ClearProject(bInitSettings);

            ClearSolution();
        }

        /// <summary>
        /// Turns an angle step in degrees into the number of steps in a full turn. The bound value
        /// is truncated to int. Examples: 90 gives 4, 45 gives 8, 7 gives 51 by integer division,
        /// and 1 gives 360.
        /// </summary>
        private short ValidateRotations(double dAngle)
        {
            var iVal = (int)ClassUtily.MinMax(dAngle, 1, 90);

            short ValRot = 360;  // scansione a 360 gradi quindi ruoto di 1 angolo per volta
            if (iVal == 90)
            {
                ValRot = 4;
            }
            else if (iVal > 1)
            {
                ValRot = (short)(360 / iVal);
            }

            return ValRot;
        }

        /// <summary>
        /// Setting best to null is what makes StoreResult report ERR_NONE_SOLUTION until a new
        /// solution is stored.
        /// </summary>
        private void ClearSolution()
        {
            if (_pjData.best != null)
            {
                _pjData.best.Clear();
                _pjData.best = null;
            }
            _pjData.best_fittnes.Initialize();
            _pjData.best_time = 0;
        }

        /// <summary>
        /// Blocks until every worker in lstThreadMulti has finished or been killed. Only the head
        /// of the list is handled at a time.
        /// </summary>
        private void ClearListThreadWork()
        {
            if (lstThreadMulti == null)
                return;
            // Kill thread attivi
            int tmStop = Environment.TickCount;
            while (lstThreadMulti != null && lstThreadMulti.Count > 0)
            {
                // Finished workers are dropped from the head of the list. A live worker is first
                // asked to stop through TimeStop and is killed only if it is still active 5 s
                // later.
                if (!lstThreadMulti[0].IsActive)
                {
                    lstThreadMulti.RemoveAt(0);
                    continue;
                }
                if (!lstThreadMulti[0].TimeStop)
                {
                    lstThreadMulti[0].TimeStop = true;
                    // The 5 s grace period is measured from the moment TimeStop is set on the
                    // current head worker, so each worker gets its own wait.
                    tmStop = Environment.TickCount;
                }
                else if (Environment.TickCount - tmStop > 5000)
                    lstThreadMulti[0].KillTheThread();
                // The 1 ms sleep keeps the polling loop from spinning while workers shut down. A
                // killed worker is removed only once its IsActive reads false.
                Thread.Sleep(1);
            }

            // Setting the list to null makes later calls return at once.
            lstThreadMulti = null;
        }

        // Start the algorithm
        private bool GeneticAlgorithm(int idGroup)
        {
            int ix, iGroup;
            bool bOk, bBin, bBinOne, bPartsGrid, bPartsRotatePrior, bPartsMultiRotAny, bPartsCluster, bAdd, bPlus;
            double dAngle, dArea;
            int i, j, k, ang, jStart;
            IntRect rctBin;

            if (_pjData.m_allGroup == null || idGroup < 0 || idGroup >= _pjData.m_allGroup.Count) return false;
            if (_pjData.m_allGroup[idGroup].adamGA == null) return false;

            // Start is ok, caso particolari
            ix = 0;
            iGroup = _pjData.m_allGroup[idGroup]._group;
            // iB is the first sheet of this group and serves as the starting point for rctBin.
            var iB = _pjData.m_binPolygon.FindIndex(o => o._group == iGroup);
            if (iB < 0)
                return false;

            // Fisso la prima popolazione
            _pjData.m_allGroup[idGroup].GA = new ListaPopulation(_pjData.m_allGroup[idGroup].config.populationSize, iGroup);
            if (_pjData.m_allGroup[idGroup].GA == null)
            {
                m_lastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_MEMORY;
                return false;
            }

            // bBin holds only when the group's sheets are all flagged both rectangular and simple.
            // In mixed nesting, any sheet that belongs to another group clears it.
            bBin = _pjData.m_allGroup[idGroup].b_binAllRct && _pjData.m_allGroup[idGroup].b_binAllRctSimple;
            if (_pjData.config.bNestMix && bBin)
            {
                if (_pjData.m_binPolygon.FindIndex(o => o._group != iGroup) >= 0)
                {
                    bBin = false;	// Ci sono fogli con forma irregolare
                }
            }
            bBinOne = false;
            // rctBin starts as the group's first sheet and grows to the largest width and height among
            // the group's sheets. It is used below as the limit when checking a 90-degree turn.
            rctBin = new IntRect(_pjData.m_binPolygon[iB]._boundsBig);
            if (_pjData.m_binPolygon.Count > 1 && !_pjData.m_allGroup[idGroup]._singleSheet)
            {
                for (ix = iB + 1; ix < _pjData.m_binPolygon.Count; ix++)
                {
                    if (_pjData.m_binPolygon[ix]._group != iGroup)
                        continue;
                    // Width and height grow independently. For example, group sheets of 100x50 and
                    // 80x70 give a rctBin of 100x70.
                    if (_pjData.m_binPolygon[ix]._boundsBig.Width > rctBin.Width)
                    {
                        rctBin.right = rctBin.left + _pjData.m_binPolygon[ix]._boundsBig.Width;
                    }
                    if (_pjData.m_binPolygon[ix]._boundsBig.Height > rctBin.Height)
                    {
                        rctBin.top = rctBin.bottom + _pjData.m_binPolygon[ix]._boundsBig.Height;
                    }
                }
            }
            else if (_pjData.m_allGroup[idGroup]._singleSheet && bBin)
            {
                // foglio rettangolare unico con sole geometri rettangolari
                if (rctBin.IsSquare((long)_pjData.config.eps_clip))
                {
                    // bBinOne marks a single square sheet within eps_clip. It suppresses the
                    // "_GenSus" fallback members further down.
                    bBinOne = true;
                }
            }

            if (!_pjData.m_allGroup[idGroup]._partsRotate90)
                bPartsRotatePrior = _pjData.m_allGroup[idGroup]._partsRotateAny;
            else
                bPartsRotatePrior = true;			// priorità alla rotazione a 90 gradi
            bPartsGrid = _pjData.m_allGroup[idGroup]._partsGrid;
            bPartsCluster = _pjData.m_allGroup[idGroup]._partsCluster;
            // bPartsMultiRotAny is true when the group allows any rotation or 90-degree rotation,
            // and it selects the rotation-variant branches below.
            bPartsMultiRotAny = _pjData.m_allGroup[idGroup]._partsRotateAny || _pjData.m_allGroup[idGroup]._partsRotate90;

            bOk = true;
            i = 0;
            j = 0;
            dAngle = 0;
            dArea = 0;
            ang = 0;
            bAdd = false;
            // iMax is the first dimension of adamGA. The loops index firstPop.placement from 0 to
            // iMax-1, so placement must hold at least that many entries.
            int iMax = _pjData.m_allGroup[idGroup].adamGA.GetLength(0);
            bPlus = _pjData.m_allGroup[idGroup]._partsRotateAny || _pjData.m_allGroup[idGroup]._partsRotate90;
            // dArea starts as the group's middle area and is the threshold for iPartFirst. It is
            // reused later to hold an angle offset.
            dArea = _pjData.m_allGroup[idGroup].m_areaMiddle;
            // iPartFirst ends as the index of the last placement whose polygon area exceeds the
            // threshold. It is ignored for single-part groups.
            int iPartFirst = -1;

            ONE_POPULATION firstPop;

            // Fisso la prima generazione dal file xml e l'A180
            firstPop = new ONE_POPULATION(iGroup, ref _pjData);
            if (firstPop == null)
            {
                m_lastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_MEMORY;
                bOk = false;
            }
            else
            {
                firstPop.Clone();
                firstPop.stName = "FromXml";
                // iB is reused here to hold the polygon index of an unpaired A180 placement.
                iB = -1;
                for (i = 0; i < iMax; i++)
                {
                    j = _pjData.m_parts.FindIndex(o => o.id == firstPop.placement[i].source);
                    k = _pjData.m_partsPolygon.FindIndex(o => o.source == firstPop.placement[i].source);
                    ang = _pjData.m_partsPolygon[k].ang0;

                    if (!_pjData.m_allGroup[idGroup]._singlePart && _pjData.m_partsPolygon[k].AreaPoly(false) > dArea)
                    {
                        iPartFirst = i;
                    }

                    // Consecutive placements of the same rotatable A180 part that is not on the
                    // grid alternate between ang0 and ang0+180. For example, three such placements
                    // with ang0 0 get 0, 180 and 0. Any other placement breaks the pairing.
                    if (!_pjData.m_parts[j]._onGrid && (_pjData.m_parts[j]._autoPairs & OnePart_pack.PACK_A180) != 0 &&
                         _pjData.m_parts[j]._rotate != OnePart_rot.ROT_NO)
                    {
                        if (k != iB)
                        {
                            iB = k;
                        }
                        else
                        {
                            ang = ClassGeometry._angDoubleToInt(ClassGeometry._angIntToDouble(ang) + 180);
                            iB = -1;    // Forzo la pendenza per ogni part a 180
                        }
                    }
                    else
                    {
                        iB = -1;
                    }
                    firstPop.rotation.Add(ang);
                }

                // GA[0] is the reference member that the later variants copy from.
                _pjData.m_allGroup[idGroup].GA.Add(firstPop);		// First item from xml

                if (!bPartsMultiRotAny)
                    iPartFirst = -1;

                // iPartFirst is kept only when rotation is allowed and it lies between 1 and
                // iMax-3. For example, with iMax 10 the accepted indices are 1 to 7.
                if (iPartFirst < 1 || iPartFirst >= iMax - 2)
                    iPartFirst = -1;
                // bAdd means only the first member is kept. This happens for a single placement,
                // for a single-part group whose _numRes plus _numResEx is 1 (j is still the last
                // part looked up in the loop above), or for plusNesting.
                if (iMax == 1 || (_pjData.m_allGroup[idGroup]._singlePart && _pjData.m_parts[j]._numRes + _pjData.m_parts[j]._numResEx == 1))
                {
                    bAdd = true;
                }
                if (_pjData.m_allGroup[idGroup].plusNesting)
                    bAdd = true;
            }

            if (!bAdd)
            {
                bOk = true;
                // susP and pacP count the "_GenSus" and packed "_GenIni" members still to build,
                // and susB and pacB are the GA indices they copy from. pacP starts at 0 for a
                // non-rotating single part or when all parts are known.
                short susP, susB, pacP, pacB;
                susP = 1;
                susB = 0;
                pacP = 1;
                pacB = 0;
                if (!bPartsMultiRotAny && _pjData.m_allGroup[idGroup]._singlePart || _pjData.m_allGroup[idGroup]._allPartKnow)
                {
                    pacP = 0;
                }
                // Later members start from GA[0]'s use_OptiPlace, which is set only when rotation
                // is allowed and the group has more than one part.
                _pjData.m_allGroup[idGroup].GA[0].use_OptiPlace = (bPartsMultiRotAny && !_pjData.m_allGroup[idGroup]._singlePart);
                for (i = 1; i < _pjData.m_allGroup[idGroup].config.populationSize; i++)
                {
                    firstPop = new ONE_POPULATION(iGroup, ref _pjData);
                    if (firstPop == null)
                    {
                        m_lastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_MEMORY;
                        bOk = false;
                        break;
                    }
                    firstPop.Clone();
                    firstPop.stName = "_GenIni";
                    firstPop.use_OptiPlace = _pjData.m_allGroup[idGroup].GA[0].use_OptiPlace;
                    bAdd = false;
                    bPlus = false;
                    // bRecoveryAdam decides whether the member is added. It starts true and is
                    // cleared only in the i==1 branch until an angle actually changes.
                    bool bRecoveryAdam = true;
                    if (!_pjData.m_allGroup[idGroup].plusNesting)
                    {
                        if (bPartsMultiRotAny)
                        {
                            bPlus = true;
                            if (i == 1) // Due parti 0 e 180 solo messi in colonna e mix con precedente
                            {
                                // Member 1 copies GA[0]'s angles and changes only rotatable parts
                                // whose 0-degree bounds, turned a quarter, still fit within
                                // rctBin.
                                firstPop.rotation.AddRange(_pjData.m_allGroup[idGroup].GA[0].rotation);
                                bRecoveryAdam = false;
                                for (jStart = 0; jStart < iMax; jStart++)
                                {
                                    j = _pjData.m_parts.FindIndex(o => o.id == firstPop.placement[jStart].source);
                                    k = _pjData.m_partsPolygon.FindIndex(o => o.source == firstPop.placement[jStart].source);
                                    if (_pjData.m_parts[j]._rotate == OnePart_rot.ROT_NO)
                                        continue;
                                    if (_pjData.m_partsPolygon[k]._bounds0.Height <= rctBin.Width && _pjData.m_partsPolygon[k]._bounds0.Width <= rctBin.Height)
                                    {
                                        dAngle = ClassGeometry._angIntToDouble(firstPop.rotation[jStart]);
                                        // Here dArea holds the angle offset returned by
                                        // RotateToDirection, not an area.
                                        dArea = _pjData.m_partsPolygon[k].RotateToDirection(firstPop.direction, firstPop.corner);

                                        // An A180 pair of consecutive placements gets the same
                                        // offset on both parts, so they keep their 180-degree
                                        // relation. jStart++ skips the partner.
                                        if (!_pjData.m_parts[j]._onGrid && (_pjData.m_parts[j]._autoPairs & OnePart_pack.PACK_A180) != 0 &&
                                             (jStart + 1) < iMax && firstPop.placement[jStart].source == firstPop.placement[jStart + 1].source)
                                        {
                                            firstPop.rotation[jStart] = ClassGeometry._angDoubleToInt(ClassGeometry._angIntToDouble(firstPop.rotation[jStart]) + dArea);
                                            firstPop.rotation[jStart + 1] = ClassGeometry._angDoubleToInt(ClassGeometry._angIntToDouble(firstPop.rotation[jStart + 1]) + dArea);
                                            jStart++;
                                            bRecoveryAdam = true;
                                            continue;
                                        }
                                        // A 180-rotatable part that is not symmetric, and is
                                        // either not a known shape or an odd polygon, is flipped
                                        // by 180. Other 180-rotatable parts and regular even
                                        // squares keep their angle, and the rest receive the
                                        // offset.
                                        if (_pjData.m_parts[j]._rotate180 && !_pjData.m_parts[j]._isSimmetric &&
                                            (!_pjData.m_parts[j].IsKnowShape || _pjData.m_parts[j].IsPolygonOdd))
                                        {
                                            dAngle = 180 + dAngle;
                                        }
                                        else
                                        {
                                            if (_pjData.m_parts[j]._rotate180 || _pjData.m_parts[j].IsRegularEvenSquare)
                                                continue;

                                            dAngle = dAngle + dArea;
                                        }
                                        bRecoveryAdam = true;
                                        firstPop.rotation[jStart] = _pjData.m_parts[j].AdjustForKnow(ClassGeometry._angDoubleToInt(dAngle));
                                    }
                                }
                                // If member 1 changed some angle, one more "_GenSus" member is
                                // allowed. If not, it is discarded and iPartFirst is cleared so
                                // the crossover branch below is not taken.
                                if (bRecoveryAdam)
                                    susP++;
                                else
                                    iPartFirst = -1;
                            }
                            else if ((i == 2 || i == 3) && iPartFirst >= 0)
                            {
                                // 2 Sottraggo a 360
                                firstPop.stName = (i == 2) ? "_GenCiclo" : "_GenCicloC";
                                // This is a crossover at iPartFirst: member 2 keeps GA[0] up to
                                // and including iPartFirst and takes GA[1] after it, while member
                                // 3 keeps GA[1] and takes GA[0]. GA[1] exists because iPartFirst
                                // survives only when member 1 was added.
                                firstPop.rotation.AddRange(_pjData.m_allGroup[idGroup].GA[i - 2].rotation);
                                for (jStart = iPartFirst + 1; jStart < iMax; jStart++)
                                {
                                    firstPop.rotation[jStart] = _pjData.m_allGroup[idGroup].GA[(i == 2) ? 1 : 0].rotation[jStart];
                                }
                            }
                            else if ((i == 2 || i == 3) && (!firstPop.use_OptiPlace || (_pjData.m_allGroup[idGroup]._singlePart && bPartsCluster)))
                            {
                                // 2 Dispari e 3 pari
                                firstPop.stName = (i == 2) ? "FromXml" : "_GenIni";
                                // When GA is shorter than i, GA[0] is copied and i is set to 3, so
                                // the loop continues at 4.
                                if (_pjData.m_allGroup[idGroup].GA.Count >= i)
                                    jStart = i - 2;
                                else
                                {
                                    jStart = 0;
                                    i = 3;
                                }
                                firstPop.rotation.AddRange(_pjData.m_allGroup[idGroup].GA[jStart].rotation);
                                if (_pjData.m_allGroup[idGroup]._singlePart && bPartsCluster)
                                {
                                    firstPop.use_Cluster = false;
                                    // For a clustered single part, every odd placement is set to
                                    // its predecessor's angle plus 180.
                                    for (jStart = 1; jStart < iMax; jStart += 2)
                                    {
                                        firstPop.rotation[jStart] = ClassGeometry._angDoubleToInt(ClassGeometry._angIntToDouble(firstPop.rotation[jStart - 1]) + 180);
                                    }
                                }
                                else
                                    firstPop.use_OptiPlace = true;
                            }
                            else
                                bPlus = false;
                        }
                    }

                    // The fallback order is first "_GenSus" members, which copy GA[susB] and
                    // toggle direction between front and back, and then packed "_GenIni" members
                    // with use_BestCenter. For example, a group without rotation and with several
                    // parts gets GA[0], _GenSusF and _GenIni, and then stops at 3 members.
                    if (!bPlus)
                    {
                        if (susP > 0 && !bBinOne)
                        {
                            firstPop.stName = "_GenSus" + ((susB == 0) ? "F" : "C");
                            firstPop.use_OptiPlace = bPartsMultiRotAny;
                            firstPop.rotation.AddRange(_pjData.m_allGroup[idGroup].GA[susB++].rotation);
                            firstPop.direction = (firstPop.direction == (short)Nesting.DIRECTION_TYPE.DIP_FRONT) ? (short)Nesting.DIRECTION_TYPE.DIP_BACK : (short)Nesting.DIRECTION_TYPE.DIP_FRONT;
                            susP--;
                        }
                        else if (pacP > 0 && !_pjData.m_allGroup[idGroup].plusNesting)
                        {
                            firstPop.stName = "_GenIni";
                            firstPop.use_OptiPlace = bPartsMultiRotAny;
                            firstPop.use_BestCenter = true;
                            firstPop.rotation.AddRange(_pjData.m_allGroup[idGroup].GA[pacB++].rotation);
                            pacP--;
                        }
                        else
                            firstPop = null;
                    }

                    // A null member ends construction, so the population can be smaller than the
                    // configured populationSize.
                    if (firstPop == null)
                        break;
                    if (bRecoveryAdam)
                        _pjData.m_allGroup[idGroup].GA.Add(firstPop);
                    if (bAdd)
                        break;
                }
            }

            bAdd = false;
            // GA is dropped when a member allocation failed or nothing was added. Otherwise
            // populationSize is shortened to the real member count.
            if (!bOk || _pjData.m_allGroup[idGroup].GA.Count == 0)
                _pjData.m_allGroup[idGroup].GA = null;
            else
                bAdd = true;
            if (bAdd)
                _pjData.m_allGroup[idGroup].config.populationSize = (short)_pjData.m_allGroup[idGroup].GA.Count;

            return (_pjData.m_allGroup[idGroup].GA != null);
        }
    }

}
