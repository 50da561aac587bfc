/*
 * Runs the nesting search for one group of parts as a generational loop over the group's GA
 * population, either on its own background thread or inline on the caller's thread. The caller
 * builds it, calls Initialize to bind it to a group and size the worker limit, sets TimeNesting,
 * may later raise TimeOut or TimeStop, and then calls StartThread. ResolWorker hands each
 * individual whose fitness is still 0 to a ThreadWork, polls the running workers and stores
 * finished results as candidate bests. After each population it either stops or builds the next
 * generation with more rotations. The outcome is left in LastError, which other threads read as
 * ERR_NOT_END_WORK until the run ends, and KillTheThread can abort the group thread from outside.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using NordeLia;

namespace RalneVo.ClsShape.CadShapeDef
{
    class ThreadGroup
    {
        /// <summary>
        /// Threading mode given to Initialize and passed on to every ThreadWork; it is separate
        /// from the constructor flag that decides whether ThreadAnalyse exists.
        /// </summary>
        bool _bModeThreading = false;
        internal int _IDgroup = -1;
        /// <summary>
        /// Group number read from m_allGroup[_IDgroup]._group in Initialize; it is used in traces
        /// and in the ItemPlacable check.
        /// </summary>
        int _Ngroup = 0;
        bool _bRestart = false;
        ProjectData _mainData = null;

        /// <summary>
        /// Set only by KillTheThread, so any later call to KillTheThread returns at once.
        /// </summary>
        bool _stopped;
        /// <summary>
        /// Upper bound on ThreadWork instances alive at once, from 0 to 2, computed in Initialize.
        /// </summary>
        int maxThreadActive = 0;

        #region ====== managed background thread =============
        /// <summary>
        /// the wrapped Thread object 
        /// </summary>
        internal Thread ThreadAnalyse { get; private set; } = null;

        /// <summary>
        /// Returns true if the thread is alive
        /// </summary>
        internal bool IsActive
        {
            get
            {
                if (ThreadAnalyse != null && ThreadAnalyse.IsAlive)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// used to kill the thread. This method will abort the thread.
        /// Caution: This method can be potentially damaging, since the thread can garbage any resource
        /// (db connections, file streams to name a few).
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, ControlThread = true)]
        internal void KillTheThread()
        {
            // Nothing to do if this object already aborted the thread, or the thread was never
            // created or has ended.
            if (_stopped || !IsActive)
            {
                return;
            }

            if (ThreadAnalyse.ThreadState == System.Threading.ThreadState.Aborted || ThreadAnalyse.ThreadState == System.Threading.ThreadState.AbortRequested)
            {
                return;
            }

            // The list is read once: the worker thread may set the field to null meanwhile.
            List<ThreadWork> workers = lstThreadMulti;
            if (workers != null && workers.Count > 0)
            {
                // A worker with a positive CanKillThread blocks the abort entirely; the call
                // returns without changing any state.
                if (workers.FindIndex(x => x.CanKillThread > 0) >= 0)
                {
                    return;
                }
            }
            
            // StateClosed is forced false so a later Terminate treats the run as unfinished.
            _stopped = true;
            StateClosed = false;

            LastError = Nesting.TYPE_ERROR_NEST.ERR_RESET;
            if (_mainData.IsTrace)
            {
                Trace.WriteLine("      KillTheThread " + _Ngroup.ToString(), LOG_CLASS.Shape_ResolPart + "I");
            }
            this.ThreadAnalyse.Abort();
        }
        #endregion ==========================
        /// <summary>
        /// Workers started by ResolWorker and not yet collected. It is replaced at the start of
        /// every run and set to null by ClearListThreadWork, and KillTheThread reads it from
        /// another thread.
        /// </summary>
        List<ThreadWork> lstThreadMulti = new List<ThreadWork>();
        ThreadWork thrMulti = null;

        /// <summary>
        /// Time budget for one run. It is started with TimeNesting, and LeftTime(0d) is compared
        /// against 5 and against a quarter of the average worker time to decide when to stop.
        /// </summary>
        ClassCommon.ClassStartStop _timeAbs = null;

        /// <summary>
        /// Time limit handed to _timeAbs when ResolWorker starts, so it must be set before
        /// StartThread.
        /// </summary>
        internal double TimeNesting { get; set; } = 0d;
        Nesting.TYPE_ERROR_NEST _lastError = Nesting.TYPE_ERROR_NEST.ERR_NONE;
        /// <summary>
        /// True while a threaded run is in progress. It is set before Start and cleared as the last
        /// step of every ResolWorker exit path, so the value behind LastError is final once other
        /// threads see it false.
        /// </summary>
        volatile bool _working;
        /// <summary>
        /// Letto da fuori mentre il thread del gruppo lavora vale ERR_NOT_END_WORK; alla fine
        /// resta l'esito del lavoro.
        /// </summary>
        internal Nesting.TYPE_ERROR_NEST LastError
        {
            // The group thread itself always sees the real value. Inline runs never set _working,
            // so there the real value is returned to every caller.
            get { return (_working && Thread.CurrentThread != ThreadAnalyse) ? Nesting.TYPE_ERROR_NEST.ERR_NOT_END_WORK : _lastError; }
            private set { _lastError = value; }
        }
        
        bool bOutTime = false;
        bool bStoptime = false;

        /// <summary>
        ///  Set when the maximum time since nesting swaps to the non-blocking mode
        /// </summary>
        internal bool TimeOut { get { return this.bOutTime; } 
                                // The trace is written only on the first change from false to
                                // true. ResolWorker turns this flag into its local bTimeOut, which
                                // stops new workers and winds the running ones down while keeping
                                // results.
                                set {  if (!this.bOutTime && value && _mainData.IsTrace)
                                          {
                                               Trace.WriteLine("      Nest solution  Gruppo = " + _Ngroup.ToString() + "  Tempo massimo impostato trascorso.", LOG_CLASS.Shape_ResolPart + "I");
                                          }
                                          bOutTime = value;
                                        } }

        internal bool TimeStop { get { return bStoptime; } 
                                // Unlike TimeOut, this makes ResolWorker stop every worker and end
                                // with ERR_RESET, unless a solution already exists. The trace is
                                // written only on the change from false to true.
                                set {   if (!this.bStoptime && value && _mainData.IsTrace)
                                        {
                                              Trace.WriteLine("      Nest solution  Gruppo = " + _Ngroup.ToString() + "  Fermo Tempo.", LOG_CLASS.Shape_ResolPart + "I");
                                        }
                                        bStoptime = value;
                                    } }
        /// <summary>
        /// True only after ResolWorker finished without an exception; Terminate uses false to turn
        /// an ERR_NONE into ERR_RESET.
        /// </summary>
        internal bool StateClosed { get; private set; } = false;
        /// <summary>
        /// With bThisThreading false no thread is created, and StartThread runs ResolWorker on the
        /// caller's thread.
        /// </summary>
        internal ThreadGroup(bool bThisThreading, ref ProjectData mainData)
        {
            _mainData = mainData;

            if (bThisThreading)
            {
                this.ThreadAnalyse = new Thread(new ThreadStart(ResolWorker));
            }

            if (this.ThreadAnalyse != null)
            {
                this.ThreadAnalyse.Name = "Orione II Group ";
                // The worker copies the creating thread's culture, so number formatting in traces
                // matches the caller.
                this.ThreadAnalyse.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            }
        }
        ~ThreadGroup()
        {
            ThreadAnalyse = null;
        }
        internal bool Initialize(bool bModeThreading, int IDgroup, bool bRestart)
        {
            this._bModeThreading = bModeThreading;
            this._IDgroup = IDgroup;
            this._Ngroup = _mainData.m_allGroup[this._IDgroup]._group;
            this._bRestart = bRestart;
            // At most 2 workers, and never more than the population size. Example: GA.Count 10, 8
            // processors, one group and 50 placeable items gives 2; with 150 placeable items it
            // drops to 1.
            maxThreadActive = Math.Min(_mainData.m_allGroup[this._IDgroup].GA.Count, 2);
            // With fewer than 3 processors, a single worker is used whenever several groups exist,
            // since those groups may run at once.
            if (_mainData.m_allGroup[this._IDgroup].numProcessor < 3 && _mainData.m_allGroup.Count > 1)
            {
                maxThreadActive = 1;
            }
            if (maxThreadActive > 1)
            {
                if (_mainData.m_parts.ItemPlacable(this._Ngroup) > 100) 
                    maxThreadActive = 1;
            }
            LastError = Nesting.TYPE_ERROR_NEST.ERR_NONE;
            StateClosed = false;
            return true;
        }
        /// <summary>
        /// Only reports the end state. A run that never reached StateClosed with ERR_NONE is marked
        /// ERR_RESET, so an interrupted run never looks successful.
        /// </summary>
        internal void Terminate(bool bStop = false, bool bTime = false)
        {
            if (this.LastError != Nesting.TYPE_ERROR_NEST.ERR_NONE || !StateClosed)
            {
                if (LastError == Nesting.TYPE_ERROR_NEST.ERR_NONE)
                    LastError = Nesting.TYPE_ERROR_NEST.ERR_RESET;

                if (_mainData.IsTrace)
                {
                    if (this.LastError != Nesting.TYPE_ERROR_NEST.ERR_NONE)
                    {
                        Trace.WriteLine("      Terminate " + _Ngroup.ToString() + "  Term with error = " + this.LastError.ToString(), LOG_CLASS.Shape_ResolPart + "I");
                    }
                    else if (bStop || bTime)
                    {
                        Trace.WriteLine("      Terminate " + _Ngroup.ToString() + " WARNING Ouut Time Stop ", LOG_CLASS.Shape_ResolPart + "I");
                    }
                }
            }
        }
        /// <summary>
        /// The error is cleared first, so a previous run's result does not leak into this one.
        /// </summary>
        internal bool StartThread()
        {
            LastError = Nesting.TYPE_ERROR_NEST.ERR_NONE;
            try
            {
                if (this.ThreadAnalyse != null)
                {
                    _working = true;
                    this.ThreadAnalyse.Start();
                }
                else
                {
                    // Inline mode: the whole search runs here before StartThread returns.
                    ResolWorker();
                }
            }
            catch (Exception e)
            {
                if (_mainData.IsTrace)
                {
                    Trace.WriteLine("      Terminate " + _Ngroup.ToString() + " Exception.Message = " + e.Message, LOG_CLASS.Shape_ResolPart + "I");
                }
                _working = false;
                // An abort or interrupt counts as a reset; any other exception thrown while
                // starting is reported as ERR_MEMORY.
                if ((e is ThreadAbortException) || (e is ThreadInterruptedException))
                {
                    LastError = Nesting.TYPE_ERROR_NEST.ERR_RESET;
                }
                else
                {
                    LastError = Nesting.TYPE_ERROR_NEST.ERR_MEMORY;
                }
                return false;
            }
            return LastError == Nesting.TYPE_ERROR_NEST.ERR_NONE;
        }

        /// <summary>
        /// Outer loop: one pass per population. Inner loop: start workers for unevaluated
        /// individuals and poll the running ones. Between populations it stores the best, checks
        /// the stop rules and calls Generation. Every exit path clears _working last.
        /// </summary>
        private void ResolWorker()
        {
            try
            {
                StateClosed = false;
                // A stop requested before the run began ends it at once with ERR_RESET; Terminate
                // keeps that error because StateClosed is false.
                if (TimeStop)
                {
                    LastError = Nesting.TYPE_ERROR_NEST.ERR_RESET;
                    Terminate(true);
                    _working = false;
                    return;
                }

                // Pins the group thread to the configured processor mask only in threading mode;
                // any failure of the native calls is ignored and the run goes on unpinned.
                if (_bModeThreading && _mainData.mask_ThreadAffinity > 0x00)
                {
                    try
                    {
                        IntPtr cur = RalneVo.ClassCommon.NativeMethods.GetCurrentThread();
                        IntPtr mask = new IntPtr(_mainData.mask_ThreadAffinity);
                        RalneVo.ClassCommon.NativeMethods.SetThreadAffinityMask(cur, mask);
                    }
                    catch { }
                }

                // time Limit
                _timeAbs = new RalneVo.ClassCommon.ClassStartStop();
                _timeAbs.StartTime(TimeNesting);

                lstThreadMulti = new List<ThreadWork>();
                
                int i;
                int u;
                int nw;
                int ifirstGA;
                int nidxGA;

                // bTimeOut is the run's own timeout flag; it also turns true when a solution
                // exists and little time is left. It is cleared for each new population.
                bool bTimeOut = false;
                // Running average of finished workers' ComputeTime, used to judge whether enough
                // time is left to start another worker.
                double fComputeTime = 0.0;
                // iConfirme counts finished workers, iWork started ones, iNewBest accepted new
                // bests, and iOkSolution error-free workers with a nonzero fitness.
                int iConfirme = 0;
                int iWork = 0;
                int iNewBest = 0;
                int iOkSolution = 0;
                // Snapshot of the best selection at start. In restart mode with m_retryBest, an
                // unchanged value at the end means no new solution was found.
                int best_selection = _mainData.m_allGroup[_IDgroup].best_selection;
                int countSwhap = 0;

                nidxGA = -1;
                ifirstGA = 0;
                int IDga = 0;

                do
                {
                    // bMultiTry true means all slots are busy: the next pass keeps the same nidxGA
                    // and only polls. nidxRedo holds the lowest GA index that gave a good solution
                    // in this population.
                    bool bMultiTry = false;
                    bool bWaitAll = false;
                    int nidxRedo = -1;
                    // --------- GENERATION working
                    do // MODE standard/Thredig on one thread multi Try pos./rot._part   (e' utilizzato in modo breadth)
                    {
                        // The workers are polled, not waited on: a short pause leaves the CPU to them.
                        if (this.lstThreadMulti.Count > 0) Thread.Sleep(1);
                        // ------- MULTI -----------------------------------------
                        // ------------- find GA
                        if (!bMultiTry)
                        {
                            // Next individual with fitness 0 at or after ifirstGA, or -1 when the
                            // population is exhausted, time is out or a stop was requested.
                            nidxGA = (ifirstGA < _mainData.m_allGroup[_IDgroup].GA.Count && !bTimeOut && !TimeStop)
                                    ? _mainData.m_allGroup[_IDgroup].GA.FindIndex(ifirstGA, x => x.popFittnes.fittnes == 0L)
                                    : -1;
                        }

                        // end all and quit
                        if (this.lstThreadMulti.Count > 0)
                        {
                            // Once no individual is left in threading mode, or in step-by-step
                            // mode, the poll loop keeps cycling until every worker has finished.
                            if ((nidxGA < 0 && this._bModeThreading) || _mainData.m_allGroup[_IDgroup].m_StepByStep)
                            {
                                bWaitAll = true;
                            }
                        }

                        // -------------- multi
                        u = 0;
                        // GA index of the first worker found in this scan that is neither stopped
                        // nor timed out. Under timeout, every other running worker is stopped, so
                        // one keeps working.
                        int minIndex1 = -1; // set index for stop thread major
                        while (this.lstThreadMulti.Count > 0)
                        {
                            if (TimeStop) bWaitAll = true;
                            if (!TimeStop && TimeOut) bTimeOut = true;

                            IDga = this.lstThreadMulti[u]._IDga;
                            if (this.lstThreadMulti[u].IsActive)
                            {
                                if (TimeStop)
                                {
                                    this.lstThreadMulti[u].TimeStop = true;
                                }
                                else if (bTimeOut && iWork > 0)
                                {
                                    if (!this.lstThreadMulti[u].TimeStop)
                                    {
                                        // If a new best already exists, workers on individuals
                                        // after the best good index are stopped, because the loser
                                        // half can be cut short.
                                        if (iNewBest > 0 && nidxRedo >= 0 && IDga > nidxRedo)
                                        {
                                            this.lstThreadMulti[u].TimeStop = true;
                                        }
                                        else if (minIndex1 >= 0 && minIndex1 != IDga)
                                        {   // stop only major
                                            this.lstThreadMulti[u].TimeStop = true;
                                        }
                                    }
                                    bWaitAll = true;
                                }

                                if (!this.lstThreadMulti[u].TimeStop && !this.lstThreadMulti[u].TimeOut)
                                {
                                    if (minIndex1 < 0) minIndex1 = IDga;
                                }
                                else if (minIndex1 == IDga)
                                {
                                    minIndex1 = -1;  // find another minIndex1
                                }

                                // u only advances for a worker still alive. A finished one is
                                // removed at u, so the next worker shifts into that slot.
                                u++;  //continue for
                            }
                            else
                            {
                                // Each finished time is averaged with the previous average.
                                // Example: 10 then 20 gives 15, and a later 30 gives 22.5.
                                fComputeTime = (iConfirme == 0 ? this.lstThreadMulti[u].ComputeTime
                                                                : (this.lstThreadMulti[u].ComputeTime + fComputeTime) * 0.5d);
                                iConfirme++;


                                if (_mainData.IsTrace)
                                {
                                    Trace.WriteLine("      Nest solution  Gruppo = " + _Ngroup.ToString()
                                                + "   End thread for one Process with GA = " + IDga.ToString()
                                                + " Error = " + this.lstThreadMulti[u].LastError.ToString()
                                                + " !!!!!!", LOG_CLASS.Shape_ResolPart + "I");   
                                }
                                // A result is offered as a new best only while individuals remain
                                // to be tried, or in step-by-step mode.
                                if (nidxGA >= 0 || _mainData.m_allGroup[_IDgroup].m_StepByStep)
                                {
                                    if (_mainData.m_allGroup[_IDgroup].StoreBestSolution(ref _mainData, IDga))
                                    {
                                        iNewBest++;
                                    }
                                }
                                if (this.lstThreadMulti[u].LastError == Nesting.TYPE_ERROR_NEST.ERR_NONE
                                    && _mainData.m_allGroup[_IDgroup].GA[IDga].popFittnes.fittnes != 0L)
                                {
                                    iOkSolution++;
                                    if (nidxRedo < 0 || IDga < nidxRedo)
                                        nidxRedo = IDga;
                                }

                                this.lstThreadMulti.RemoveAt(u);

                                if (this.lstThreadMulti.Count == 0)
                                {
                                    break; // while  > exit for all processor wait
                                }
                            }
                            // At the end of the list the scan restarts from 0 while waiting for
                            // all or timing out; otherwise it leaves to start more workers.
                            if (u >= this.lstThreadMulti.Count)
                            {
                                if (bWaitAll | bTimeOut)
                                {
                                    u = 0;
                                    minIndex1 = -1;
                                }
                                else
                                    break;
                            }
                        }

                        if (!TimeStop && TimeOut) bTimeOut = true;

                        // ---------------- SAME IN STANDARD/THREADING ---------------------
                        if ((this.LastError != Nesting.TYPE_ERROR_NEST.ERR_NONE) || TimeStop)
                        {
                            bTimeOut = true; // stop tutti
                        }
                        else
                        {
                            if (_mainData.m_allGroup[_IDgroup].IsSolution)
                            {
                                if (_mainData.m_allGroup[_IDgroup].m_StepByStep || bTimeOut || this._timeAbs.LeftTime(0d) < 5d)
                                {
                                    bTimeOut = true;
                                }
                            }
                        }

                        // The assignment clears bMultiTry and the test always holds, so bMultiTry
                        // is true at the next pass only if set below.
                        if ((bMultiTry = false) == false)
                        {
                            if (iWork > 0)
                            {
                                // After at least one start, a timeout or an exhausted population
                                // means: leave once the list is empty, else poll again.
                                if (bTimeOut || nidxGA < 0)
                                {
                                    if (this.lstThreadMulti.Count == 0) break; // here all terminated ?
                                    // ... si poteva uscire upprimma... ma e' migliorabile se si migliora anche il fittnes, riprova per uscire
                                    continue; // do reloop 
                                }
                            }
                        }

                        // ---------------------- set next individual 
                        if (nidxGA < 0) break;


                        if (this.lstThreadMulti.Count >= this.maxThreadActive)
                        {
                            bMultiTry = true;
                        }
                        else
                        {
                            // Workers whose ThNFP is still false are counted. Two of them, or one
                            // when a solution exists and less than a quarter of the average
                            // compute time is left, hold back new starts. Example: average 40 and
                            // 8 left gives 8 < 10, so it waits.
                            i = this.lstThreadMulti.Count(x => !x.ThNFP); // added 2023-06-04
                            if (i > 1 || (i > 0 && _mainData.m_allGroup[_IDgroup].IsSolution &&
                                                   this._timeAbs.LeftTime(0d) < fComputeTime * 0.25d)) // added 2023-06-07B
                            {
                                bMultiTry = true;
                            }
                            else if (_mainData.m_allGroup[this._IDgroup].GA[nidxGA].popFittnes.fittnes != 0L 
                                    || this.lstThreadMulti.Exists(x => x._IDga == nidxGA))
                            {
                                ifirstGA = nidxGA + 1;
                            }
                            else
                            {
                                if (_mainData.IsTrace)
                                {
                                    Trace.WriteLine("      Nest solution  Gruppo = " + _Ngroup.ToString() +
                                                    "     Thread start for one Process with GA = " + nidxGA.ToString()
                                                    + "   Time = " + this._timeAbs.LeftTime(0d).ToString("### ### ##0.0"), LOG_CLASS.Shape_ResolPart + "I");
                                }

                                try
                                {
                                    this.thrMulti = new ThreadWork(ref _mainData);
                                }
                                catch
                                {
                                    this.thrMulti = null;
                                }
                                if (this.thrMulti == null)
                                {
                                    LastError = Nesting.TYPE_ERROR_NEST.ERR_MEMORY;
                                    break; // uscita while solutions
                                }
                                else if (this.thrMulti.Initialize(this._bModeThreading, this._IDgroup, nidxGA,
                                                                    ((this._bModeThreading && maxThreadActive != 1 && !_mainData.m_allGroup[_IDgroup].m_StepByStep)
                                                                            ? false : true)))
                                {
                                    iWork++;

                                    this.thrMulti.StartThread();
                                    // The new worker is added only after it sets ThNFPpre, while a
                                    // stop request is forwarded to it.
                                    while (this.thrMulti.ThNFPpre == false)
                                    {
                                        if (TimeStop) this.thrMulti.TimeStop = true;
                                        Thread.Sleep(1);
                                    }
                                    this.lstThreadMulti.Add(this.thrMulti);
                                }
                                else
                                {
                                    this.thrMulti = null;
                                }
                                ifirstGA = nidxGA + 1;
                            }
                        }
                    } while (true);

                    // A worker that could not be created ends the whole run.
                    if (LastError == Nesting.TYPE_ERROR_NEST.ERR_MEMORY) break; // uscita while solutions


                    // ----------------------------- restart a new group ----
                    if ((iWork > 0) || (!_mainData.m_allGroup[_IDgroup].IsSolution && (!_bRestart || _mainData.m_retryBest)))
                    {
                        if (_mainData.m_allGroup[_IDgroup].StoreBestSolution(ref _mainData, -1))
                        {
                            iNewBest++;
                        }
                        _mainData.m_allGroup[_IDgroup].best_time = _timeAbs.StopTime();

                        if (_mainData.IsTrace)
                        {
                            Trace.WriteLine("      Nest solution  Gruppo = " + _Ngroup.ToString()
                                            + "  Generation N= " + countSwhap.ToString()
                                            + "  Confirme = " + _mainData.m_allGroup[_IDgroup].best_confirme.ToString()
                                            + "  Fitness = " + _mainData.m_allGroup[_IDgroup].best_fittnes.ToString(), LOG_CLASS.Shape_ResolPart + "I");
                        }
                        if (_mainData.m_allGroup[_IDgroup].best != null && _mainData.m_allGroup[_IDgroup].best.Count > 0)
                        {
                            // Stops the search when individuals were left untried, time ran out,
                            // step-by-step mode is on or enough confirmations were reached. Also
                            // when the try budget is used, e.g. 20 individuals in generation 4
                            // gives 100, which meets a polulationTry of 100. Also on a good enough
                            // sheet use with enough good workers, or when a restart changed the
                            // best selection.
                            if (nidxGA >= 0 | bTimeOut || TimeOut || _mainData.m_allGroup[_IDgroup].m_StepByStep || _mainData.m_allGroup[_IDgroup].best_confirme >= _mainData.m_allGroup[_IDgroup].config.confirmes
                                || ((_mainData.m_allGroup[_IDgroup].GA._numGeneration + 1) * _mainData.m_allGroup[_IDgroup].GA.Count) >= _mainData.config.polulationTry // added 2022-09-12
                                || ((!_bRestart || !_mainData.m_retryBest)
                                        && (_mainData.m_allGroup[_IDgroup].best_fittnes.placeInPerc >= _mainData.m_minSheetUsedPerc && iOkSolution >= _mainData.m_allGroup[_IDgroup].config.confirmes))
                                || (_bRestart && _mainData.m_retryBest && best_selection != _mainData.m_allGroup[_IDgroup].best_selection)) // added 2022-10-17
                            {
                                if (_mainData.IsTrace)
                                {
                                    Trace.WriteLine("      Nest solution  Gruppo = " + _Ngroup.ToString() + "  Break  <<<<<================", LOG_CLASS.Shape_ResolPart + "I");
                                }
                                break; // esci, bOutTime
                            }
                        }
                        // After a run that produced no best at all, nothing more can be gained, so
                        // retries are stopped.
                        if (!_bRestart || iWork > 0) // added 2022-09-12 correzzione add !_bRestart or
                        {   // non posso andare oltre
                            if ((_mainData.m_allGroup[_IDgroup].best == null || _mainData.m_allGroup[_IDgroup].best.Count == 0))
                            {
                                _mainData.m_allGroup[_IDgroup]._stopRetry = true;
                                break;
                            }
                        }

                        // An individual left without a fitness (nothing could be placed) ends the
                        // search, and retrying stops.
                        nw = _mainData.m_allGroup[_IDgroup].GA.FindIndex(x => x.popFittnes.fittnes == 0L);
                        if (nw >= 0)
                        {  // end all GA
                            _mainData.m_allGroup[_IDgroup]._stopRetry = true;
                            break;
                        }
                        else
                        {
                            // Too little time for another population: less than 5 left, or less
                            // than a quarter of the average worker time.
                            if (_timeAbs.LeftTime(0d) < 5d || _timeAbs.LeftTime(0d) < fComputeTime * 0.25d)
                            {
                                bTimeOut = true;
                                break; // esci, bOutTime
                            }
                        }
                        // An external stop discards the outcome with ERR_RESET, while an external
                        // timeout keeps the stored result.
                        if (this.TimeStop || this.TimeOut)
                        {
                            if (this.TimeStop)
                            {
                                LastError = Nesting.TYPE_ERROR_NEST.ERR_RESET;
                                break;
                            }
                            // (do not reset, use result)
                            bTimeOut = true;
                            break;
                        }
                    }
                    if (this.LastError != Nesting.TYPE_ERROR_NEST.ERR_NONE) break;

                    //  ------------ create a new population
                    countSwhap++;
                    ifirstGA = 0;
                    bTimeOut = false;
                    // No new population is built when the current one is smaller than the
                    // configured size or the try budget is used up.
                    if (_mainData.m_allGroup[_IDgroup].GA.Count < _mainData.m_allGroup[_IDgroup].config.populationSize  // ordine
                        || ((_mainData.m_allGroup[_IDgroup].GA._numGeneration + 1) * _mainData.m_allGroup[_IDgroup].GA.Count) >= _mainData.config.polulationTry) // added 2022-09-12
                    {
                        _mainData.m_allGroup[_IDgroup]._stopRetry = true;
                        break;
                    }
                    i = _mainData.m_allGroup[_IDgroup].GA.Count - 1;
                    // Rotations continue from the last individual's value, one step more while
                    // below numStepAng and the parts may rotate. At the limit, a single part or a
                    // single-row adamGA ends the search.
                    _mainData.m_allGroup[_IDgroup].config.use_rotations = _mainData.m_allGroup[_IDgroup].GA[i].use_rotations;
                    if (_mainData.m_allGroup[_IDgroup].config.use_rotations < _mainData.numStepAng && _mainData.m_allGroup[_IDgroup]._partsRotateAny)
                    {
                        _mainData.m_allGroup[_IDgroup].config.use_rotations++;
                    }
                    else if (_mainData.m_allGroup[_IDgroup]._singlePart || _mainData.m_allGroup[_IDgroup].adamGA.GetLength(0) == 1)
                    {
                        _mainData.m_allGroup[_IDgroup]._stopRetry = true;
                        break;
                    }

                    if (_mainData.IsTrace)
                    {
                        Trace.WriteLine("      Nest solution  Gruppo = " + _Ngroup.ToString() + "  Generation" + "  N= " + countSwhap.ToString() + "  use_rotations=" + _mainData.m_allGroup[_IDgroup].config.use_rotations.ToString() + "   <<<<<============================", LOG_CLASS.Shape_ResolPart + "I");
                    }

                    // Locks and per-pair NFP data from the previous population are reset before
                    // Generation builds the new individuals.
                    _mainData.m_allGroup[_IDgroup].UnLockAll();
                    u = 0;
                    while (u < _mainData.m_allGroup[_IDgroup].GA_nfpPairs.GetLength(0))
                        _mainData.m_allGroup[_IDgroup].GA_nfpPairs[u++].Clear();
                    u = 0;
                    while (u < _mainData.m_allGroup[_IDgroup].GA_thNFP.GetLength(0))
                        _mainData.m_allGroup[_IDgroup].GA_thNFP[u++] = false;

                    if (!_mainData.m_allGroup[_IDgroup].GA.Generation())
                    {
                        LastError = Nesting.TYPE_ERROR_NEST.ERR_MEMORY;
                        break;
                    }
                } while (true);

                // Any worker still alive is stopped before the result is judged; this also leaves
                // lstThreadMulti null.
                ClearListThreadWork();

                if (!_mainData.m_allGroup[_IDgroup].IsSolution && _bRestart)
                {   // recupero risultato precedente
                    if (this.LastError == Nesting.TYPE_ERROR_NEST.ERR_RESET || this.LastError == Nesting.TYPE_ERROR_NEST.ERR_NONE)
                    {
                        _mainData.m_allGroup[_IDgroup].WriteSolution(false, true);
                        // best_selection is refreshed so the check below reports ERR_NONE_SOLUTION
                        // for a restored result.
                        best_selection = _mainData.m_allGroup[_IDgroup].best_selection;
                    }
                }

                // With no solution the NFP cache is dropped. A stop gives ERR_RESET and a clean
                // end gives ERR_NONE_SOLUTION, while any other error is kept.
                if (!_mainData.m_allGroup[_IDgroup].IsSolution)
                {
                    _mainData.m_allGroup[_IDgroup].ClearNfpCache();

                    if (TimeStop)
                    {
                        LastError = Nesting.TYPE_ERROR_NEST.ERR_RESET;
                    }
                    else if (LastError == Nesting.TYPE_ERROR_NEST.ERR_NONE)
                    {
                        LastError = Nesting.TYPE_ERROR_NEST.ERR_NONE_SOLUTION;
                    }
                    
                    if (_mainData.IsTrace)
                    {
                        Trace.WriteLine("      Nest solution  Gruppo = " + _Ngroup.ToString() + "  BEST = NONE <<<<<============================", LOG_CLASS.Shape_ResolPart + "I");
                    }
                }
                else if (TimeStop)
                {
                    if (this.LastError == Nesting.TYPE_ERROR_NEST.ERR_RESET || this.LastError == Nesting.TYPE_ERROR_NEST.ERR_NONE)
                    {
                        // A stop that arrives once a solution exists is consumed here, so the
                        // caller gets ERR_NONE with the result and the flag no longer blocks the
                        // next run.
                        TimeStop = false;   // secondo tentativo, il primo e' interrotto, eseguo il successivo
                        this.LastError = Nesting.TYPE_ERROR_NEST.ERR_NONE;
                    }
                }
                if (LastError == Nesting.TYPE_ERROR_NEST.ERR_NONE && bTimeOut && _mainData.IsTrace)
                {
                    Trace.WriteLine("      Nest solution  Gruppo = " + _Ngroup.ToString() + "  Terminate for require interrupt or   - Time out.  <<<<<============================", LOG_CLASS.Shape_ResolPart + "I");
                }
                // In restart mode with m_retryBest, finishing with the same best selection means
                // this run added nothing.
                if (LastError == Nesting.TYPE_ERROR_NEST.ERR_NONE && _bRestart && _mainData.m_retryBest 
                    && best_selection == _mainData.m_allGroup[_IDgroup].best_selection)
                {
                    // no insert new solution
                    LastError = Nesting.TYPE_ERROR_NEST.ERR_NONE_SOLUTION;
                }
                _mainData.m_allGroup[_IDgroup].UnLockAll();
            }
            catch (Exception e)
            {
                if (_mainData.IsTrace)
                {
                    Trace.WriteLine("      ResolWorker " + _Ngroup.ToString() + " Exception.Message = " + e.Message, LOG_CLASS.Shape_ResolPart + "I");
                }
                // After an exception the started workers are stopped and the run ends through
                // Terminate with StateClosed false, so LastError is at least ERR_RESET.
                ClearListThreadWork();
                Terminate();
                _working = false;
                return;
            }
            // StateClosed is set before Terminate, so a clean ERR_NONE is not turned into
            // ERR_RESET.
            StateClosed = true;
            Terminate(false, false);
            _working = false;
        }
        /// <summary>
        /// Called at the end of each run and after an exception; afterwards lstThreadMulti is null,
        /// so a second call returns at once.
        /// </summary>
        private void ClearListThreadWork()
        {
            if (lstThreadMulti == null) return;

            // Each live worker is first asked to stop. If it is still alive 3 s later it is
            // aborted. The list is polled every 1 ms until empty.
            int tmStop = Environment.TickCount;
            while (this.lstThreadMulti.Count > 0)
            {
                if (!this.lstThreadMulti[0].IsActive)
                {
                    this.lstThreadMulti.RemoveAt(0);
                    continue;
                }
                if (!this.lstThreadMulti[0].TimeStop)
                {
                    this.lstThreadMulti[0].TimeStop = true;
                    // The 3000 ms grace period is restarted for each worker as it is asked to
                    // stop, so each worker gets its own wait.
                    tmStop = Environment.TickCount;
                }
                else if (Environment.TickCount - tmStop > 3000)
                {
                    this.lstThreadMulti[0].KillTheThread();
                }
                Thread.Sleep(1);
            }
            this.lstThreadMulti = null;
        }
    }
}
