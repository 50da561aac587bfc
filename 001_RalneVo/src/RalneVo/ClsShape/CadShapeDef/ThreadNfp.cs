/*
 * Computes a set of integer-point polygons for one pair of shapes named by a key, using Minkowski
 * differences or rectangle routines, either on its own worker thread or on the calling thread. The
 * caller calls Initialize with a key and then StartThread. The work itself runs in ResolNfpPair,
 * which reads the part and bin polygons from the shared ProjectData, rotates them, builds the
 * result in _NFPsolution and ends in Terminate. Other threads can follow the run through IsActive,
 * IsComputing, StateClosed, LastError and IsSolution, and can halt it by setting TimeStop, which
 * is polled between steps, or by calling KillTheThread, which aborts the worker.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Diagnostics;
using System.Threading;
using RalneVo.ClsShape.CadClipper;

namespace RalneVo.ClsShape.CadShapeDef
{
    /// <summary>
    /// Holds the state of one pair computation. One instance can be reused for many keys because
    /// Initialize resets it each time.
    /// </summary>
    class ThreadNfp
    {
        /// <summary>
        /// The constructor creates this thread, and Initialize replaces it once it has left the
        /// Unstarted state. In synchronous mode it is never started.
        /// </summary>
        internal Thread ThreadAnalyse
        {
            get;
            private set;
        }

        /// <summary>
        /// True only while the worker thread has been started and has not yet ended. A synchronous
        /// run never makes it true.
        /// </summary>
        internal bool IsActive
        {
            get
            {
                if (ThreadAnalyse != null && ThreadAnalyse.IsAlive)
                    return true;
                else
                    return false;
            }
        }
        
        /// <summary>
        /// Returns without acting when a stop was already requested, when the thread is not alive,
        /// or when an abort is already pending or done. Otherwise it marks the run as stopped and
        /// records ERR_RESET, then aborts the worker, whose catch block ends the run through
        /// Terminate(false).
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, ControlThread=true)]
        internal void KillTheThread()
        {
            if (_stopped || !IsActive)
                return;
            if (ThreadAnalyse.ThreadState == System.Threading.ThreadState.Aborted || ThreadAnalyse.ThreadState == System.Threading.ThreadState.AbortRequested)
                return;
            // Set before Abort so that a second call returns at the first check instead of
            // aborting twice.
            _stopped = true;
            StateClosed = false;
            LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_RESET;
            if (_mainData.IsTrace)
                Trace.WriteLine("KillTheThread() : _Ngroup= " + _Ngroup.ToString() + " idGa= " + _IDga.ToString() + " key= " + _IDkey.ToString(), "ERROR");
            ThreadAnalyse.Abort();
        }

        /// <summary>
        /// Chooses whether StartThread runs ResolNfpPair on ThreadAnalyse or directly on the
        /// caller's thread. Initialize forces it to false when no thread object exists.
        /// </summary>
        bool _bModeThreading;
        /// <summary>
        /// Trace output from StartThread and ResolNfpPair needs both this flag and
        /// _mainData.IsTrace. KillTheThread checks only IsTrace.
        /// </summary>
        bool enTrace;
        bool _stopped;
        /// <summary>
        /// Shared project data. The part and bin polygons, the matching part and bin records, and
        /// the configuration values used below are all read from it.
        /// </summary>
        ProjectData _mainData;
        /// <summary>
        /// _IDga and _Ngroup appear only in trace messages.
        /// </summary>
        int _IDga;
        int _Ngroup;
        /// <summary>
        /// The absolute value of the key's _uKey. For example, -42 becomes 42. It is used in trace
        /// messages.
        /// </summary>
        internal int _IDkey;
        internal ONE_KEY _key;
        /// <summary>
        /// The result paths. It is null before a run and after any failed, stopped or empty run.
        /// </summary>
        internal List<List<IntPoint>> _NFPsolution;

        /// <summary>
        /// True only while one geometry call is running, so that another thread can see the run is
        /// inside a long computation.
        /// </summary>
        internal bool IsComputing { get; private set; }
        internal bool IsSolution
        {
            get { return _NFPsolution != null && _NFPsolution.Count > 0; }
        }
        /// <summary>
        /// ERR_NONE after Initialize. It becomes ERR_RESET when TimeStop is seen, when the thread
        /// is killed, or when Terminate closes a run that did not end normally.
        /// </summary>
        internal NordeLia.Nesting.TYPE_ERROR_NEST LastError { get; private set; }
        /// <summary>
        /// Set from outside and polled between steps. It does not interrupt a geometry call that is
        /// already running. When it is seen, the run records ERR_RESET, and Terminate then drops
        /// any partial solution.
        /// </summary>
        internal bool TimeStop { get; set; }
        /// <summary>
        /// True when ResolNfpPair reached Terminate(true). This includes early exits where the pair
        /// gives no solution at all. It is false after an exception or a kill.
        /// </summary>
        internal bool StateClosed { get; private set; }

        /// <summary>
        /// Indices start at -1, meaning no pair has been looked up yet. The worker thread takes the
        /// caller's culture so that it formats and parses the same way.
        /// </summary>
        internal ThreadNfp(ref ProjectData mainData)
        {
            _IDga = -1;
            _Ngroup = -1;
            _IDkey = -1;
            _key = new ONE_KEY();
            iA = -1;
            iB = -1;
            pA = -1;
            pB = -1;
            _mainData = mainData;
            ThreadAnalyse = new Thread(ResolNfpPair);
            if (ThreadAnalyse != null)
            {
                ThreadAnalyse.Name = "ThreadNfpOEM";
                ThreadAnalyse.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            }
        }
        ~ThreadNfp()
        {
            ThreadAnalyse = null;
            _NFPsolution = null;
        }

        /// <summary>
        /// Prepares the object for a new pair. Threading mode is forced off when no thread object
        /// exists. A thread that has already been started is replaced, since a thread starts only
        /// once. The key is copied so later changes by the caller do not affect this run, and the
        /// outcome of an earlier run is cleared.
        /// </summary>
        internal bool Initialize(bool bModeThreading, int Ngroup, int IDga, ONE_KEY key, bool bTrace = false)
        {
            if (ThreadAnalyse != null && ThreadAnalyse.ThreadState != System.Threading.ThreadState.Unstarted)
                ThreadAnalyse = new Thread(ResolNfpPair) { Name = "ThreadNfpOEM", CurrentCulture = Thread.CurrentThread.CurrentCulture };
            _bModeThreading = (ThreadAnalyse != null) ? bModeThreading : false;
            enTrace = bTrace;
            _Ngroup = Ngroup;
            _IDga = IDga;
            _key = new ONE_KEY(key);
            _IDkey = Math.Abs(_key._uKey);
            _NFPsolution = null;
            IsComputing = false;
            StateClosed = false;
            LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE;
            _stopped = false;

            return true;
        }

        /// <summary>
        /// Releases the rotated copies A and B and records whether the run closed normally. When
        /// any error is set, or the run did not close, the solution is cleared and LastError is
        /// made non-zero. For example, when TimeStop set ERR_RESET before Terminate(true) runs,
        /// StateClosed is true but _NFPsolution ends up null.
        /// </summary>
        void Terminate(bool _ok)
        {
            A = null;
            B = null;
            StateClosed = _ok;
            if (LastError != NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE || !StateClosed)
            {
                if (_NFPsolution != null)
                {
                    _NFPsolution.Clear();
                    _NFPsolution = null;
                }
                if (LastError == NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE)
                    LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_RESET;
            }
        }

        /// <summary>
        /// In threaded mode this returns as soon as the thread has started, so a true result only
        /// means no error had been recorded yet. The caller must then poll IsActive or StateClosed.
        /// In synchronous mode the whole computation has run by the return, and true means it ended
        /// with ERR_NONE. An exception from Start or from the run gives false.
        /// </summary>
        internal bool StartThread()
        {
            try
            {
                if (_bModeThreading)
                    ThreadAnalyse.Start();
                else
                    ResolNfpPair();
            }
            catch(Exception ex)
            {
                if (enTrace && _mainData.IsTrace)
                    Trace.WriteLine("StartThread() : _Ngroup= " + _Ngroup.ToString() + " idGa= " + _IDga.ToString() + " key= " + _IDkey.ToString()
                        + "\r\n" +  ex.Message, "ERROR");
                return false;
            }
            return (LastError == NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE);
        }

        /// <summary>
        /// Rotated copies of the two shapes, kept for the current run and released by Terminate.
        /// </summary>
        Polygon A;
        Polygon B;

        /// <summary>
        /// pA and pB index the polygon lists. iA and iB index the matching records in m_parts or
        /// m_bin. Each is -1 when no match is found.
        /// </summary>
        int iA;
        int iB;
        int pA;
        int pB;

        void ResolNfpPair()
        {
            try
            {
                // On a worker thread with a positive mask, the thread is pinned to the processors
                // in that mask. Any failure is ignored, so the run continues with its default
                // affinity.
                if (_bModeThreading && _mainData.mask_ThreadAffinity > 0)
                {
                    try
                    {
                        IntPtr handle = RalneVo.ClassCommon.NativeMethods.GetCurrentThread();
                        IntPtr mask = new IntPtr(_mainData.mask_ThreadAffinity);
                        RalneVo.ClassCommon.NativeMethods.SetThreadAffinityMask(handle, mask);
                    }
                    catch(Exception)
                    { }
                }

                StateClosed = false;
                IsComputing = false;
                _NFPsolution = null;
                // With no polygon lists the run closes with ERR_NONE and no solution. The caller
                // sees a finished pair that has no result, not an error.
                if (_mainData.m_partsPolygon == null || _mainData.m_binPolygon == null)
                {
                    if (enTrace && _mainData.IsTrace)
                        Trace.WriteLine("ResolNfpPair() : _Ngroup= " + _Ngroup.ToString() + " idGa= " + _IDga.ToString() + " key= " + _IDkey.ToString()
                            + " - ERROR NotExistParts()", "ERROR");
                    Terminate(true);
                    return;
                }
                // The sign of _key.A chooses the list. A positive value is looked up among the
                // part polygons, and any other value among the bin polygons, by matching source. B
                // is always a part.
                pA = (_key.A > 0) ? _mainData.m_partsPolygon.FindIndex(x => x.source == _key.A) : _mainData.m_binPolygon.FindIndex(x => x.source == _key.A);
                pB = _mainData.m_partsPolygon.FindIndex(x => x.source == _key.B);
                // Stops without a solution if either polygon is missing, or if a pair flag is set
                // while that part has no userCluster, because userCluster[0] is used as its
                // outline below.
                if (pA < 0 || pB < 0 || (_key.A > 0 && _key.Apair &&
                    (_mainData.m_partsPolygon[pA].userCluster == null || _mainData.m_partsPolygon[pA].userCluster.Count == 0)) ||
                    (_key.Bpair && (_mainData.m_partsPolygon[pB].userCluster == null || _mainData.m_partsPolygon[pB].userCluster.Count == 0)))
                {
                    Terminate(true);
                    return;
                }

                iB = _mainData.m_parts.FindIndex(x => x.id == _mainData.m_partsPolygon[pB].source);
                if (_key.A < 0)
                    iA = _mainData.m_bin.FindIndex(x => x.id == _mainData.m_binPolygon[pA].source);
                else
                {
                    iA = _mainData.m_parts.FindIndex(x => x.id == _mainData.m_partsPolygon[pA].source);
                    // Applies when the two parts' _minPercInBin values add up to more than 100,
                    // with B counted twice when Bpair is set. For example, 60 + 30 * 2 = 120.
                    if (iA >= 0 && iB >= 0 && (_mainData.m_parts[iA]._minPercInBin + _mainData.m_parts[iB]._minPercInBin * (_key.Bpair ? 2 : 1)) > 100)
                    {
                        Polygon polyA = _mainData.m_partsPolygon[pA];
                        Polygon polyB = _mainData.m_partsPolygon[pB];
                        // In that case the pair goes on only if A and B differ, A has children,
                        // and A's largest child area is at least B's area. Otherwise it closes
                        // without a solution.
                        if ((_key.A == _key.B || !polyA.AreChildren()) || Math.Abs(polyA.maxAreaChild) < polyB.AreaPoly(_key.Bpair))
                        {
                            Terminate(true);
                            return;
                        }
                    }
                }
                bool exploreConcave = _mainData.m_exploreConcave;
                bool shapeHole = _mainData.m_shapeHole;
                int i, j;

                bool bArect = false;
                bool bBrect = false;

                // The key stores rotations as integers, which _angIntToDouble converts to the
                // angles used by RotatePolygon.
                double IDrotationA = RalneVo.ClsShape.GeometryUtil.ClassGeometry._angIntToDouble(_key.Arotation);
                double IDrotationB = RalneVo.ClsShape.GeometryUtil.ClassGeometry._angIntToDouble(_key.Brotation);

                A = (_key.A > 0) ? RalneVo.ClsShape.GeometryUtil.ClassGeometry.RotatePolygon(_mainData.m_partsPolygon[pA], IDrotationA) :
                     RalneVo.ClsShape.GeometryUtil.ClassGeometry.RotatePolygon(_mainData.m_binPolygon[pA], IDrotationA);
                // A bin, or a part without its pair flag, uses its rotated outline. A paired part
                // uses its first userCluster.
                List<IntPoint> Apoint = (_key.A < 0 || !_key.Apair) ? A.points : A.userCluster[0];
                // A bin counts as concave when its record is not _convex or when chIsOriginal is
                // set. A part counts as concave when its record is not _convex. If no record was
                // found, this stays false. It only matters when exploreConcave is also on.
                bool isAconcave = false;
                if (_key.A < 0)
                {
                    if (iA >= 0 && (!_mainData.m_bin[iA]._convex || _mainData.m_binPolygon[pA].chIsOriginal))
                        isAconcave = true;
                }
                else
                {
                    if (iA >= 0 && !_mainData.m_parts[iA]._convex)
                        isAconcave = true;
                }

                List<IntPoint> Bpoint;
                B = RalneVo.ClsShape.GeometryUtil.ClassGeometry.RotatePolygon(_mainData.m_partsPolygon[pB], IDrotationB);
                // B follows the same rule: its own points, or its first userCluster when Bpair is
                // set.
                Bpoint = (!_key.Bpair) ? B.points : B.userCluster[0];

                int rectBounds = (_key.A != _key.B && !_key.inside) ? 2 : 0;

                bool clean = false;
                bool reorient = true;

                _NFPsolution = null;
                Clipper clipper = null;

                #region Nfp DEFAULT
                IntRect polyBoundB = ClipperBase.GetBounds(Bpoint);
                IntRect polyBoundA = ClipperBase.GetBounds(Apoint);
                // Checked once before any geometry is done, so a stop that is already pending
                // costs no work.
                if (TimeStop)
                {
                    LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_RESET;
                }
                else if (_key.inside)
                {
                    if (polyBoundA.Width > polyBoundB.Width && polyBoundA.Height > polyBoundB.Height)
                    {
                        IsComputing = true;
                        // Outlines with fewer than 6 points that PolygonIsRectangle accepts within
                        // eps_clip use the rectangle routine. Every other outline uses the
                        // Minkowski difference.
                        _NFPsolution =
                            (Apoint.Count < 6 && RalneVo.ClsShape.GeometryUtil.ClassGeometry.PolygonIsRectangle(Apoint, polyBoundA, _mainData.config.eps_clip)) ?
                            RalneVo.ClsShape.GeometryUtil.ClassGeometry.NoFitPolygonRectangle(Apoint, Bpoint, polyBoundA, polyBoundB) :
                            RalneVo.ClsShape.GeometryUtil.ClassGeometry.MinkowskiDifference(Apoint, Bpoint, reorient, (exploreConcave && isAconcave), 0);
                        IsComputing = false;
                    }
                    if (TimeStop)
                        LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_RESET;
                    else
                    {
                        if (_NFPsolution != null)
                            _NFPsolution.RemoveAll(x => (x == null));
                        // An empty result ends the run for a part, or for a bin that has no added
                        // areas. A bin with added areas goes on, because those areas can still
                        // give a solution.
                        bool bExit = !IsSolution && (_key.A > 0 || (_key.A < 0 && !A.AreAdded));

                        bool bChildren = false;
                        if (!bExit && IsSolution)
                        {
                            bChildren = (_key.A < 0 && A.AreChildren());
                            if (!bChildren && clean)
                            {
                                for (i = 0; i < _NFPsolution.Count; i++)
                                {
                                    _NFPsolution[i] = Clipper.CleanPolygon(_NFPsolution[i], _mainData.config.distance_clean, reorient);
                                }
                            }

                            _NFPsolution.RemoveAll(x => (x == null || x.Count == 0));

                            bExit = !IsSolution && (_key.A > 0 || (_key.A < 0 && !A.AreAdded));
                        }

                        if (!bExit)
                        {
                            #region Nfp polygon AREA
                            if (TimeStop)
                                LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_RESET;
                            else if (_key.A < 0 && (A.AreChildren() || A.AreAdded))
                            {
                                List<List<IntPoint>> result = new List<List<IntPoint>>();

                                if (A.AreAdded)
                                {
                                    for (i = 0; i < A.pointsAdded.Count && !TimeStop; i++)
                                    {
                                        polyBoundA = ClipperBase.GetBounds(A.pointsAdded[i]);
                                        if (polyBoundA.Width > polyBoundB.Width && polyBoundA.Height > polyBoundB.Height)
                                        {
                                            IsComputing = true;
                                            result =
                                            (A.pointsAdded[i].Count < 6 && RalneVo.ClsShape.GeometryUtil.ClassGeometry.PolygonIsRectangle(A.pointsAdded[i], polyBoundA, _mainData.config.eps_clip)) ?
                                                RalneVo.ClsShape.GeometryUtil.ClassGeometry.NoFitPolygonRectangle(A.pointsAdded[i], Bpoint, polyBoundA, polyBoundB) :
                                                RalneVo.ClsShape.GeometryUtil.ClassGeometry.MinkowskiDifference(A.pointsAdded[i], Bpoint, reorient, exploreConcave, 0);
                                        }

                                        IsComputing = false;
                                        if (TimeStop)
                                        {
                                            LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_RESET;
                                            break;
                                        }
                                        else if (result != null && result.Count > 0)
                                        {
                                            for (j = 0; j < result.Count; j++)
                                            {
                                                if (clean)
                                                {
                                                    result[j] = Clipper.CleanPolygon(result[j], _mainData.config.distance_clean, reorient);
                                                }
                                            }
                                            if (result != null)
                                                result.RemoveAll(x => (x == null || x.Count == 0));

                                            if (result != null && result.Count > 0)
                                            {
                                                if (_NFPsolution == null)
                                                    _NFPsolution = new List<List<IntPoint>>();
                                                for (j = 0; j < result.Count; j++)
                                                {
                                                    _NFPsolution.Add(new List<IntPoint>(result[j]));
                                                }
                                                // Clearing result here means that a later added area
                                                // which fails the bounds test does not append the
                                                // same paths again.
                                                result.Clear();
                                            }
                                        }
                                    }
                                }
                                if (TimeStop)
                                    LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_RESET;
                                else if (IsSolution && A.AreChildren())
                                {
                                    clipper = new Clipper(0);
                                    bChildren = false;
                                    for (i = 0; i < A.children.Count && !TimeStop; i++)
                                    {
                                        IsComputing = true;
                                        polyBoundA = ClipperBase.GetBounds(A.children[i]);
                                        rectBounds = (polyBoundA.Width >= polyBoundB.Width && polyBoundA.Height >= polyBoundB.Height) ? 2 : 0;
                                        List<List<IntPoint>> resultChild = RalneVo.ClsShape.GeometryUtil.ClassGeometry.MinkowskiDifference(A.children[i], Bpoint, false, exploreConcave, rectBounds);
                                        IsComputing = false;
                                        if (TimeStop)
                                        {
                                            LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_RESET;
                                            break;
                                        }
                                        else if (resultChild == null || resultChild.Count == 0)
                                        {
                                            bChildren = false;
                                            break;
                                        }
                                        else
                                        {
                                            // bChildren turns true once the clipper accepts any
                                            // child paths.
                                            if (clipper.AddPaths(resultChild, PolyType.ptClip, true))
                                                bChildren = true;
                                        }
                                    }

                                    if (TimeStop)
                                        LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_RESET;
                                    else if (bChildren)
                                    {
                                        result = new List<List<IntPoint>>();
                                        // Subtracts the union of the children's paths from the
                                        // current solution, using the non-zero fill rule. It then
                                        // rebuilds _NFPsolution from the non-empty pieces that
                                        // remain.
                                        if (clipper.AddPaths(_NFPsolution, PolyType.ptSubject, true)
                                            && clipper.Execute(ClipType.ctDifference, result, PolyFillType.pftNonZero, PolyFillType.pftNonZero))
                                        {
                                            _NFPsolution = new List<List<IntPoint>>();
                                            result.RemoveAll(x => (x == null || x.Count == 0));
                                            for (i = 0; i < result.Count; i++)
                                            {
                                                if (clean)
                                                {
                                                    result[i] = Clipper.CleanPolygon(result[i], _mainData.config.distance_clean, reorient);
                                                }
                                                if (result[i] != null && result[i].Count > 0)
                                                    _NFPsolution.Add(new List<IntPoint>(result[i]));
                                            }
                                        }
                                        else
                                        {
                                            // If the clipper rejects the subject paths or the
                                            // difference fails, the solution is discarded.
                                            _NFPsolution.Clear();
                                            _NFPsolution = null;
                                        }
                                    }
                                    else
                                    {
                                        _NFPsolution.Clear();
                                        _NFPsolution = null;
                                    }
                                }
                            }
                            #endregion
                        }
                    }
                }
                else
                {
                    // Outside case. When both shapes are treated as rectangles, the rectangle-pair
                    // routine is used. Otherwise the Minkowski difference is used.
                    if (bArect && bBrect)
                    {
                        _NFPsolution = RalneVo.ClsShape.GeometryUtil.ClassGeometry.NoFitRectangleRectangle(Apoint, Bpoint, polyBoundA, polyBoundB);
                    }
                    else
                    {
                        IsComputing = true;
                        // rectBounds is 2 only for two different shapes where A's bounds are at
                        // least B's in both directions, and 0 otherwise.
                        rectBounds = (_key.A != _key.B && polyBoundA.Width >= polyBoundB.Width && polyBoundA.Height >= polyBoundB.Height) ? 2 : 0;
                        _NFPsolution = RalneVo.ClsShape.GeometryUtil.ClassGeometry.MinkowskiDifference(Apoint, Bpoint, false, (exploreConcave && isAconcave), rectBounds);
                    }
                    IsComputing = false;

                    if (IsSolution)
                    {
                        if (TimeStop)
                            LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_RESET;
                        else
                        {
                            for (i = 0; i < _NFPsolution.Count; i++)
                            {
                                if (clean)
                                {
                                    _NFPsolution[i] = Clipper.CleanPolygon(_NFPsolution[i], _mainData.config.distance_clean, reorient);
                                }
                            }
                            _NFPsolution.RemoveAll(x => (x == null || x.Count == 0));

                            #region Nfp polygon for PART INSIDE at BIN with HOLEAREA
                            // When shapeHole is on, the shapes differ, A has children, and its
                            // largest child area is greater than B's area, results inside each
                            // child are appended. For example, a child with bounds 100 x 50 and B
                            // with bounds 40 x 20 is computed, while a child with bounds 30 x 50
                            // is skipped.
                            if (shapeHole && _key.A != _key.B && A.AreChildren() && Math.Abs(A.maxAreaChild) > B.AreaPoly(_key.Bpair))
                            {
                                polyBoundB = ClipperBase.GetBounds(Bpoint);

                                for (i = 0; i < A.children.Count && !TimeStop; i++)
                                {
                                    polyBoundA = ClipperBase.GetBounds(A.children[i]);
                                    if (polyBoundA.Width > polyBoundB.Width && polyBoundA.Height > polyBoundB.Height)
                                    {
                                        IsComputing = true;
                                        List<List<IntPoint>> result =
                                            (A.children[i].Count < 6 && RalneVo.ClsShape.GeometryUtil.ClassGeometry.PolygonIsRectangle(A.children[i], polyBoundA, _mainData.config.eps_clip)) ?
                                            RalneVo.ClsShape.GeometryUtil.ClassGeometry.NoFitPolygonRectangle(A.children[i], Bpoint, polyBoundA, polyBoundB) :
                                            RalneVo.ClsShape.GeometryUtil.ClassGeometry.MinkowskiDifference(A.children[i], Bpoint, true, exploreConcave, 0);

                                        IsComputing = false;
                                        if (result != null && result.Count > 0)
                                        {
                                            result.RemoveAll(x => (x == null || x.Count == 0));
                                            if (clean)
                                            {
                                                for (j = 0; j < result.Count; j++)
                                                {
                                                    result[j] = Clipper.CleanPolygon(result[j], _mainData.config.distance_clean, reorient);
                                                }
                                                result.RemoveAll(x => (x == null || x.Count == 0));
                                            }
                                            for (j = 0; j < result.Count; j++)
                                            {
                                                _NFPsolution.Add(new List<IntPoint>(result[j]));
                                            }
                                        }
                                    }
                                    if (TimeStop)
                                    {
                                        LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_RESET;
                                        break;
                                    }
                                }
                            }
                            #endregion
                            // A stop that arrives during the last steps still marks the run as
                            // reset, so Terminate drops the solution.
                            if (TimeStop)
                                LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_RESET;
                        }
                    }
                }
                #endregion

                // Every normal path ends here. Terminate keeps the solution only when LastError is
                // still ERR_NONE.
                Terminate(true);
            }
            catch(Exception ex)
            {
                // Exceptions, including the abort from KillTheThread, end the run here through
                // Terminate as not closed: a partial solution is dropped and LastError is at least
                // ERR_RESET.
                if (enTrace && _mainData.IsTrace)
                    Trace.WriteLine("ResolNfpPair() : _Ngroup= " + _Ngroup.ToString() + " idGa= " + _IDga.ToString() + " key= " + _IDkey.ToString()
                        + "\r\n" + ex.Message, "ERROR");
                // Passing false makes Terminate clear any partial result and leave StateClosed
                // false.
                Terminate(false);
            }
        }
    }

}
