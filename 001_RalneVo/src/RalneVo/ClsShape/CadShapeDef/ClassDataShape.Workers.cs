/*
 * Runs the nesting search for each part group on worker threads and merges the groups' best
 * placements into one result. On a first run, LaunchWorkers prepares each group: it builds the
 * part-id sequence adamGA, sets the rotation flags, calls GeneticAlgorithm to build the population
 * and sets up per-individual NFP state. On a retry it resets the existing population's generation
 * count and fitness instead. It then starts ThreadGroup jobs up to a worker limit and polls them
 * every 10 ms, handling progress callbacks, cancel, pause and time-out, before mapping job errors
 * onto m_lastError and the groups' _stopRetry flags. Retry checks that a solution exists and that
 * some group can still be retried, restarts the absolute timer and calls LaunchWorkers again.
 * LaunchWorkers takes the retry path when the first group already holds a population.
 */
#region AlgNest.ClassDataShape CadShape

using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using System.Diagnostics; // Debug, Trace
using RalneVo.CadGeos;
using RalneVo.ClassCommon;
using static NordeLia.Nesting;

namespace RalneVo.ClsShape.CadShapeDef
{
    partial class ClassDataShape
    {
        /// <summary>
        /// Returns true only when m_lastError ends as ERR_NONE, with _pjData.best holding the
        /// placements of every group that found one. It also uses the shared timers _timeAbs and
        /// _timeLoc, the bComputeCancel and bComputePause flags, and the job list lstThreadMulti.
        /// </summary>
        private bool LaunchWorkers()
        {
            int ip;

            bool stepRetry;

            int i, iGroup;
            ThreadGroup oneJob;
            bool bTimeAbort, bCanRetry;

            // The step flag is saved here and written back to _pjData at the end, whatever the
            // outcome.
            stepRetry = _pjData.m_StepByStep;
            // The retry path is chosen only by whether the first group already has a population.
            // Each later group is still skipped individually when it has none.
            bCanRetry = _pjData.m_allGroup[0].GA!=null;

            bool bThreading = true;
            iGroup = _pjData.m_allGroup.Count;
            // In a retry with several groups, only groups holding a population are counted.
            // plusNesting below is allowed only when this count is exactly 1.
            if (bCanRetry && iGroup > 1)
            {
                iGroup = _pjData.m_allGroup.Count(r => r.GA != null);
            }

            // разделитель потоков для каждой группы
            int numWorkers = !bCanRetry? _pjData.m_allGroup.Count : _pjData.m_allGroup.Count(r => r.GA != null && !r._stopRetry);
            if (!bThreading)
			{
                numWorkers = 1;
            }
            else if (this.NumProcessor > 1 && numWorkers > this.NumProcessor)
			{
				// When there are more workers than processors, the count is capped at the
				// processor count; for example, 12 groups on 8 processors gives 8. The cap of 5
				// below then brings this to 5.
				numWorkers = this.NumProcessor;
			}
			if (numWorkers > 5)
			{
				numWorkers = 5;
			}
            // Processors left over for each group's own search, with at least 2. For example, 8
            // processors with numWorkers = 3 gives 5, and 2 processors with numWorkers = 2 gives 2.
            int procCGA = this.NumProcessor - numWorkers;
            if (procCGA < 2)
			{
                procCGA = 2;
			}

            for (int imGroup = 0; imGroup < _pjData.m_allGroup.Count; imGroup++)
            {
                int ng = _pjData.m_allGroup[imGroup]._group;
                // Groups with no population, or marked to stop retrying, keep their previous data
                // untouched.
                if (bCanRetry && (_pjData.m_allGroup[imGroup].GA==null || _pjData.m_allGroup[imGroup]._stopRetry))
                {
                    continue;
                }
                _pjData.m_allGroup[imGroup].m_StepByStep = stepRetry;
                _pjData.m_allGroup[imGroup].numProcessor = procCGA;

                if (!bCanRetry)
                {
                    // The first count is the group's normal placeable parts and the second its
                    // extra ones. Both are used to size the sequence.
                    int itnNum = this._pjData.m_parts.CountPlacable(ng);
                    int itnNumEx = this._pjData.m_parts.CountPlacable(ng, -1, true);

                    // A group with nothing to place makes the whole launch return false, even when
                    // earlier groups have already been prepared.
                    if (itnNum + itnNumEx == 0)

                    {
                        return false;
                    }

                    // подготовка к работе

                    int iol = 0;
                    if (!_pjData.m_allGroup[imGroup]._singlePart)
                    {
                        // Each part id is written once per placeable copy, in the order of
                        // m_partsPolygon. All extra copies are appended after all normal copies.
                        // For example, polygons A (2 copies) and B (1), plus 1 extra A, give [A,
                        // A, B, A].
                        _pjData.m_allGroup[imGroup].adamGA = new int[itnNum + itnNumEx];

                        if (_pjData.m_allGroup[imGroup].adamGA == null)
                        {
                            m_lastError = TYPE_ERROR_NEST.ERR_MEMORY;
                            return false;
                        }

                        for (ip = 0; ip < _pjData.m_partsPolygon.Count; ip++)
                        {
                            if (_pjData.m_partsPolygon[ip]._group != ng)
                                continue;
                            int ism = _pjData.m_parts.FindIndex(r => r.id == _pjData.m_partsPolygon[ip].source);
                            int imc = this._pjData.m_parts.CountPlacable(ng, ism);
                            if (imc == 0)
                            {
                                continue;
                            }
                            // Pre-decrement writes exactly imc entries, so a count of 2 writes two
                            // ids.
                            while (--imc >= 0)
                            {
                                _pjData.m_allGroup[imGroup].adamGA[iol++] = _pjData.m_parts[ism].id;
                            }
                        }

                        if (itnNumEx > 0)
                        {
                            for (ip = 0; ip < _pjData.m_partsPolygon.Count; ip++)
                            {
                                if (_pjData.m_partsPolygon[ip]._group != ng)
                                    continue;
                                int ism = _pjData.m_parts.FindIndex(r => r.id == _pjData.m_partsPolygon[ip].source);
                                int imc = this._pjData.m_parts.CountPlacable(ng, ism, true);
                                if (imc == 0)
                                {
                                    continue;
                                }
                                while (--imc >= 0)
                                {
                                    _pjData.m_allGroup[imGroup].adamGA[iol++] = _pjData.m_parts[ism].id;
                                }
                            }
                        }
                    }
                    else
                    {
                        // For a single-part group every slot holds the same id, namely the source
                        // of the group's first polygon.
                        _pjData.m_allGroup[imGroup].adamGA = new int[itnNum + itnNumEx];

                        if (_pjData.m_allGroup[imGroup].adamGA == null)
                        {
                            m_lastError = TYPE_ERROR_NEST.ERR_MEMORY;
                            return false;
                        }

                        int isource = _pjData.m_partsPolygon.FindIndex(r => r._group == ng);
                        iol = 0;
                        for (; iol < itnNum + itnNumEx; iol++)
                        {
                            _pjData.m_allGroup[imGroup].adamGA[iol] = _pjData.m_partsPolygon[isource].source;
                        }
                    }

                    // из деревьев - предварительные почти окончательные данные
                    _pjData.m_allGroup[imGroup]._partsRotateAny = false;
                    _pjData.m_allGroup[imGroup]._partsRotate90 = false;
                    for (int il = 0; il < _pjData.m_parts.Count; il++)
                    {
                        // Only parts without a master that belong to this group are considered.
                        // Their result counters are reset to the requested counts before the
                        // rotation check.
                        if (_pjData.m_parts[il].id_master > 0 || _pjData.m_parts[il]._group != ng) continue;
                        _pjData.m_parts[il]._numRes = _pjData.m_parts[il]._num;
                        _pjData.m_parts[il]._numResEx = _pjData.m_parts[il]._numExtra;
                        // A part with no requested copies still gets its counters copied but
                        // cannot turn on a rotation flag.
                        if (_pjData.m_parts[il]._num <= 0)
						{
							continue;
						}
						// ROT_ANY sets free rotation. Any other mode except ROT_NO counts as
						// 90-degree rotation.
						if (_pjData.m_parts[il]._rotate == OnePart_rot.ROT_ANY)
						{
							_pjData.m_allGroup[imGroup]._partsRotateAny = true;
						}
						else if (_pjData.m_parts[il]._rotate != OnePart_rot.ROT_NO)
						{
							_pjData.m_allGroup[imGroup]._partsRotate90 = true;
						}
					}
					// plusNesting needs the global setting, exactly one group and at least one
					// rotatable part.
					_pjData.m_allGroup[imGroup].plusNesting = _pjData.m_NestingPlus &&
						iGroup==1 && // это только в случае одного решения принимается
						(_pjData.m_allGroup[imGroup]._partsRotateAny || _pjData.m_allGroup[imGroup]._partsRotate90);
					// The rotation count is the angle step count capped at 6. It becomes 0 when
					// nothing may rotate. It is capped again at 4 unless the group is single-part
					// with free rotation. For example, numStepAng 8 gives 6 for a free-rotating
					// single part and 4 otherwise.
					_pjData.m_allGroup[imGroup].config.use_rotations = Math.Min(_pjData.numStepAng, (short)6);
					if (!_pjData.m_allGroup[imGroup]._partsRotateAny && !_pjData.m_allGroup[imGroup]._partsRotate90)
					{
						_pjData.m_allGroup[imGroup].config.use_rotations = 0;
					}
					else if (_pjData.m_allGroup[imGroup].config.use_rotations > 4)
					{
						if (!_pjData.m_allGroup[imGroup]._partsRotateAny || !_pjData.m_allGroup[imGroup]._singlePart)
						{
							_pjData.m_allGroup[imGroup].config.use_rotations = 4;
						}
					}
					// GeneticAlgorithm fills the group's GA. If it leaves GA null, the launch
					// stops with false.
					GeneticAlgorithm(imGroup);
					if (_pjData.m_allGroup[imGroup].GA == null)
                    {
                        return false;
                    }
					// These three arrays are indexed in step with GA: one NFP key list, one busy
					// flag and one LookData per individual.
					_pjData.m_allGroup[imGroup].GA_nfpPairs = new List<ONE_KEY>[_pjData.m_allGroup[imGroup].GA.Count];
					_pjData.m_allGroup[imGroup].GA_thNFP = new bool[_pjData.m_allGroup[imGroup].GA.Count];
					_pjData.m_allGroup[imGroup].GA_nfpLook = new LookData[_pjData.m_allGroup[imGroup].GA.Count];
					for (int il = 0; il < _pjData.m_allGroup[imGroup].GA.Count; il++)
					{
						_pjData.m_allGroup[imGroup].GA_nfpPairs[il] = new List<ONE_KEY>();
						_pjData.m_allGroup[imGroup].GA_thNFP[il] = false;
						_pjData.m_allGroup[imGroup].GA_nfpLook[il] = new LookData(100);
					}
					_pjData.m_allGroup[imGroup].nfpCache = new List<ONE_NFPCACHE>();
					_pjData.m_allGroup[imGroup].GA_nfpFailed = new List<ONE_KEY>();
					// set confirmations
					_pjData.m_allGroup[imGroup].config.confirmes = (short)Math.Max(_pjData.m_allGroup[imGroup].GA.Count / 2, 3);
					if (_pjData.IsTrace)
					{
						for (int il = 0; il < _pjData.m_allGroup[imGroup].GA.Count; il++)
						{
							Trace.WriteLine("GA[" + il.ToString() + "]. " + _pjData.m_allGroup[imGroup].GA[il].ToString());
						}
					}
				}
				else
				{
					// A retry gets a new try budget (polulationTry) for its generations.
					_pjData.m_allGroup[imGroup].GA._numGeneration = 0;
					for (int io = 0; io < _pjData.m_allGroup[imGroup].GA.Count; io++)
					{
						// Each positive fitness is turned negative. Zero and negative values stay
						// as they are.
						if (_pjData.m_allGroup[imGroup].GA[io].popFittnes.fittnes > 0)
						{
							_pjData.m_allGroup[imGroup].GA[io].popFittnes.fittnes = -_pjData.m_allGroup[imGroup].GA[io].popFittnes.fittnes;
						}
						if (_pjData.IsTrace)
						{
							Trace.WriteLine("Retry{" + ng + "} GA[" + io.ToString() + "]. " + _pjData.m_allGroup[imGroup].GA[io].popFittnes.ToString());
						}
					}
					if (_pjData.IsTrace)
					{
						Trace.WriteLine("Retry{" + ng + "} NFPCache: " + _pjData.m_allGroup[imGroup].nfpCache.Count);
					}
					// The group's current solution is written out first. It is then cleared unless
					// m_retryBest asks to keep the best one.
					_pjData.m_allGroup[imGroup].WriteSolution();
					if (!_pjData.m_retryBest)
					{
						_pjData.m_allGroup[imGroup].ClearSolution(false);
					}
				}

				// место для каждого потока свое
				_pjData.m_allGroup[imGroup].best_confirme = 0;
                if (_pjData.IsTrace)
                {
                    Trace.WriteLine("======================================================================");
				    Trace.WriteLine((bCanRetry?"Retry":"")+(_pjData.m_allGroup[imGroup].m_StepByStep ? "_1Step_"	: "") + (_pjData.m_allGroup[imGroup].plusNesting ? "_Word_" : "") + "Group = " + ng + ", Population = " + _pjData.m_allGroup[imGroup].GA.Count + ", Processor = " + this.NumProcessor + ", TimeCompute = " + _pjData.m_TimeCompute + "conf = " + _pjData.m_allGroup[imGroup].config.confirmes + ", minFi = " + _pjData.m_allGroup[imGroup].config.min_fiTool + ", center = " + (_pjData.m_allGroup[imGroup].m_areaMiddle / _pjData.config.clipperScale).ToString("00.#0"));
				}
			}
            // усиление всей группы solution - можно без фоновым и основным, просто после их окончания

            if (_pjData.m_allGroup[0].plusNesting)
            {
                _timeAbs.StartTime(300);
            }

            // _timeLoc measures the interval between progress callbacks. It is restarted after
            // each callback.
            _timeLoc.StartTime(0);
            bTimeAbort = false;
            bComputeCancel = false;
            bComputePause = false;
            m_lastError = TYPE_ERROR_NEST.ERR_NONE;

            lstThreadMulti = new List<ThreadGroup>();
            oneJob = null;


            #region сделать multijob : Thread + ThreadGroupStruct
            iGroup = 0;
            // The outer loop alternates two phases. First it starts jobs while free slots and
            // unassigned groups remain. Then it polls running jobs until none is running or a slot
            // frees up for the next group.
            do
            {
                // Keeps starting group workers until the number still running reaches numWorkers. A
                // finished worker no longer counts, so its slot can be reused. iGroup of -1 means
                // every group has been handed out.
                while (!bComputeCancel && iGroup >= 0 &&
                    (lstThreadMulti.Count < numWorkers
                        || lstThreadMulti.Count(r => r.LastError == TYPE_ERROR_NEST.ERR_NOT_END_WORK) < numWorkers))
                {
                    // A skipped retry group still advances iGroup below, so it uses no worker
                    // slot.
                    if (bCanRetry && (_pjData.m_allGroup[iGroup].GA == null || _pjData.m_allGroup[iGroup]._stopRetry))
                    {
                        oneJob = null;
                    }
                    else
                    {
                        try
                        {
                            // Failing to construct a job counts as a memory error and leaves the
                            // start phase.
                            oneJob = new ThreadGroup(bThreading, ref _pjData);
                        }
                        catch
                        {
                            oneJob = null;
                        }
                        if (oneJob == null)
                        {
                            m_lastError = TYPE_ERROR_NEST.ERR_MEMORY;
                            break;
                        }
                        // Only a job that initializes is timed, started and tracked. Its time
                        // budget is whatever remains on the absolute timer.
                        if (oneJob.Initialize(true, iGroup, bCanRetry))
                        {
                            oneJob.TimeNesting = _timeAbs.LeftTime();
                            oneJob.StartThread();
                            lstThreadMulti.Add(oneJob);
                        }
                        else
                        {
                            oneJob = null;
                        }
                    }

                    // next group with best (++) population
                    if (++iGroup >= _pjData.m_allGroup.Count)
                    {
                        iGroup = -1;
                    }
                    if (!bComputeCancel && !bComputePause)
                    {
                        // OnProgres may set the cancel or pause flag through its ref arguments.
                        // Cancel ends the handing-out of groups, and pause is turned into a
                        // time-out request for the jobs.
                        if (TimerProgres > 0 && _timeLoc.StopTime() > TimerProgres)
                        {
                            OnProgres((int)_timeAbs.StopTime(), ref bComputeCancel, ref bComputePause);
                            _timeLoc.StartTime(0);
                        }
                    }
                    if (bComputeCancel)
                    {
                        m_lastError = TYPE_ERROR_NEST.ERR_RESET;
                    }
                    else if (bComputePause)
                    {
                        bTimeAbort = true;
                    }

                    if (bComputeCancel)
                    {
                        iGroup = -1;
                    }
                }

                for (i = 0; lstThreadMulti.Count > 0; i++)
                {
                    int itest;
                    // Finds the first job still reporting ERR_NOT_END_WORK. If none is left,
                    // polling ends.
                    for (itest = 0; itest < lstThreadMulti.Count; itest++)
                    {
                        if (lstThreadMulti[itest].LastError == TYPE_ERROR_NEST.ERR_NOT_END_WORK)
                        {
                            break;
                        }
                    }
                    if (itest >= lstThreadMulti.Count)
                    {
                        break;
                    }
                    // Any error already recorded, such as a failed job creation, is escalated to a
                    // cancel of all jobs.
                    if (m_lastError != TYPE_ERROR_NEST.ERR_NONE)
                    {
                        bComputeCancel = true;
                    }
                    else if (!bComputeCancel && !bComputePause)
                    {
                        if (TimerProgres > 0 && _timeLoc.StopTime() > TimerProgres)
                        {
                            OnProgres((int)_timeAbs.StopTime(), ref bComputeCancel, ref bComputePause);
                            _timeLoc.StartTime(0);
                        }
                    }

                    if (bComputeCancel)
                    {
                        iGroup = -1;
                        m_lastError = TYPE_ERROR_NEST.ERR_RESET;
                    }
                    else if (bComputePause)
                    {
                        bTimeAbort = true;
                    }
                    else if (!bTimeAbort && _timeAbs.LeftTime() < 5)
                    {
                        bTimeAbort = bOutTime = true;
                    }

                    if (bComputeCancel)
                    {
                        iGroup = -1;
                    }

                    // After a full pass over the jobs, polling yields back to the start phase when
                    // groups remain and a slot is free.
                    if (i >= lstThreadMulti.Count && iGroup >= 0 && lstThreadMulti.Count(r => r.LastError == TYPE_ERROR_NEST.ERR_NOT_END_WORK) < numWorkers)
                    {
                        break;
                    }
                    // i walks the list round-robin, one job per 10 ms sleep, and wraps to 0 after
                    // the last job.
                    if (i < 0 || i >= lstThreadMulti.Count)
                    {
                        i = 0;
                    }
                    // A cancel sets TimeStop on the job, while a pause or time-out sets TimeOut.
                    if (bComputeCancel)
                        lstThreadMulti[i].TimeStop = true;
                    else if (bComputePause || bTimeAbort)
                        lstThreadMulti[i].TimeOut = true;

                    // ждать
                    if (lstThreadMulti[i].IsActive == false)
                    {
                        oneJob = lstThreadMulti[i];
                        if (bComputeCancel)
                        {
                            lstThreadMulti.RemoveAt(i--);
                            oneJob = null;
                            continue;
                        }
                    }
                    Thread.Sleep(10);
                }
            }
            while (iGroup >= 0 || lstThreadMulti.Count != 0 && lstThreadMulti.Count(r => r.LastError == TYPE_ERROR_NEST.ERR_NOT_END_WORK) != 0);
            #endregion // сделать multijob : Thread + ThreadGroupStruct

            // A memory error or any cancelled job stops all future retries and is reported as
            // ERR_MEMORY.
            if (m_lastError == TYPE_ERROR_NEST.ERR_MEMORY || lstThreadMulti.FindIndex(r => r.LastError == TYPE_ERROR_NEST.ERR_CANCEL) >= 0)
            {
                for (i = 0; i < _pjData.m_allGroup.Count; i++)
                {
                    _pjData.m_allGroup[i]._stopRetry = true;
                }
                m_lastError = TYPE_ERROR_NEST.ERR_MEMORY;
            }
            else if (m_lastError == TYPE_ERROR_NEST.ERR_RESET)
            {
                // A reset stands only when some job itself ended with ERR_RESET, which also stops
                // all retries. Otherwise the error is cleared so the results below are still
                // collected.
                if (lstThreadMulti.FindIndex(r => r.LastError == TYPE_ERROR_NEST.ERR_RESET) >= 0)
                {
                    for (i = 0; i < _pjData.m_allGroup.Count; i++)
                    {
                        _pjData.m_allGroup[i]._stopRetry = true;
                    }
                }
                else
                {
                    m_lastError = TYPE_ERROR_NEST.ERR_NONE;
                }
            }

            // With no jobs in the list both counts are 0, so an empty list is also reported as no
            // solution.
            if (m_lastError == TYPE_ERROR_NEST.ERR_NONE &&
                lstThreadMulti.Count(r => r.LastError == TYPE_ERROR_NEST.ERR_NONE_SOLUTION) == lstThreadMulti.Count)
            {
				if (bCanRetry && !_pjData.m_retryBest)
				{
					for (i = 0; i < _pjData.m_allGroup.Count; i++)
					{
						_pjData.m_allGroup[i]._stopRetry = true;
					}
				}
				m_lastError = TYPE_ERROR_NEST.ERR_NONE_SOLUTION;
            }

            if (m_lastError == TYPE_ERROR_NEST.ERR_NONE)
            {
                while (lstThreadMulti.Count > 0)
                {
                    oneJob = lstThreadMulti[0];
                    iGroup = oneJob._IDgroup;
                    // A job that ended with an error clears its group's solution on a first run.
                    // On a retry without m_retryBest, that group is marked to stop retrying.
                    if (oneJob.LastError != TYPE_ERROR_NEST.ERR_NONE)
                    {
                        if (!bCanRetry)
                        {
                            _pjData.m_allGroup[iGroup].ClearSolution(false);
                        }
                        if (bCanRetry && !_pjData.m_retryBest)
                        {
                            _pjData.m_allGroup[iGroup]._stopRetry = true;
                        }
                    }
                    lstThreadMulti.RemoveAt(0);
                    oneJob = null;
                }

                // можно чистить память
                // лучший - первый
                ClearSolution();

                // конечный результат
                for (iGroup = 0; iGroup < _pjData.m_allGroup.Count; iGroup++)
                {
                    if (_pjData.m_allGroup[iGroup].best == null || 
                        _pjData.m_allGroup[iGroup].best.Count == 0)
                    {
                        continue;
                    }

                    // решение всех групп = сумма всех
                    if (_pjData.best == null || _pjData.best.Count == 0)
                    {
                        _pjData.best_time = _pjData.m_allGroup[iGroup].best_time;
                        _pjData.best_fittnes.Initialize(_pjData.m_allGroup[iGroup].best_fittnes);
                    }
                    else
                    {
                        _pjData.best_time = Math.Max(_pjData.best_time, _pjData.m_allGroup[iGroup].best_time);
                        _pjData.best_fittnes.AddFittnes(_pjData.m_allGroup[iGroup].best_fittnes);
                    }
                    if (_pjData.best == null)
                    {
                        _pjData.best = new List<ListaPlacement>();
                    }
                    ip = 0;
                    while (ip < _pjData.m_allGroup[iGroup].best.Count)
                    {
                        // Every placement of the group is appended as a new ListaPlacement built
                        // from it with 0 as the second argument.
                        _pjData.best.Add(new ListaPlacement(_pjData.m_allGroup[iGroup].best[ip], 0));
                        ip++;
                    }
                }

                // When the merged data does not count as a solution, the run still fails with
                // ERR_NONE_SOLUTION.
                if (!IsSolution)
                {
                    m_lastError = TYPE_ERROR_NEST.ERR_NONE_SOLUTION;
                }
            }
            
            ClearListThreadWork();

            // After the run, the cancel flag stays set only when the outcome was a reset.
            bComputeCancel = m_lastError == TYPE_ERROR_NEST.ERR_RESET;

            _pjData.m_StepByStep = stepRetry;
			
			return m_lastError == TYPE_ERROR_NEST.ERR_NONE;
        }

        // повтор решения без второй фазы (сразу поиск на оптимизацию)
        internal bool Retry(bool bTest = false)
        {
            bool bres;

            if (!_pjData.m_canRetry || !IsSolution)
            {
                return false;
            }
            if (_pjData.m_allGroup == null || _pjData.m_allGroup.Count == 0)
            {
                return false;
            }
            // Only a group with a population that may still be retried is launched again.
            if (_pjData.m_allGroup.FindIndex(r => r.GA != null && !r._stopRetry) < 0)
            {
                m_lastError = TYPE_ERROR_NEST.ERR_NONE_SOLUTION;
                return false;
            }
            if (bTest)
            {
                return true;
            }

            // Each retry gets a fresh absolute time budget of m_TimeCompute, and LaunchWorkers
            // hands whatever remains of it to each job.
            _timeAbs.StartTime(_pjData.m_TimeCompute);

            // LaunchWorkers takes its retry path because the groups keep their populations from
            // the previous run.
            bres = LaunchWorkers();

            if (!bres)
            {
                return false;
            }

            return bres;
        }
    }
}
#endregion // AlgNest.ClassDataShape CadShape
