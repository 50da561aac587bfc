using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using NordeLia;

namespace RalneVo.ClsShape.CadShapeDef
{
    /// <summary>
    /// Valuta un individuo della popolazione: calcola i no-fit polygon che gli servono (con
    /// ThreadNfp), piazza la sequenza con ThreadPlacement e ne scrive fitness e soluzione.
    /// Finisce da solo quando TimeStop viene alzato: KillTheThread serve solo in ultima istanza.
    /// </summary>
    class ThreadWork
    {
        internal Thread ThreadAnalyse { get; private set; }

        internal bool IsActive
        {
            get { return ThreadAnalyse != null && ThreadAnalyse.IsAlive; }
        }

        bool _bModeThreading;
        bool _bSingle;
        bool _stopped;
        int _IDgroup = -1;
        internal int _IDga = -1;
        ProjectData _mainData;
        ThreadPlacement _placement;
        readonly ClassCommon.ClassStartStop _timeWork = new ClassCommon.ClassStartStop();

        /// <summary> Le coppie NFP dell'individuo sono state registrate </summary>
        internal bool ThNFPpre { get; private set; }
        /// <summary> L'individuo è nella fase di calcolo dei no-fit polygon </summary>
        internal bool ThNFP { get; private set; }
        internal bool TimeStop { get; set; }
        /// <summary> Meno di 5 s dal tempo massimo del calcolo: il piazzamento si accontenta del migliore trovato </summary>
        internal bool TimeOut
        {
            get { return _timeWork.LeftTime() < 5d; }
        }
        internal double ComputeTime { get; private set; }
        internal Nesting.TYPE_ERROR_NEST LastError { get; private set; } = Nesting.TYPE_ERROR_NEST.ERR_NONE;
        /// <summary> Lavori del piazzamento ancora in corso nel ThreadPool (l'abort va rifiutato) </summary>
        internal int CanKillThread
        {
            get { return _placement == null ? 0 : _placement.CountKillThread; }
        }

        internal ThreadWork(ref ProjectData mainData)
        {
            _mainData = mainData;
            ThreadAnalyse = new Thread(new ThreadStart(ResolWork));
            ThreadAnalyse.Name = "Orione II Work ";
            ThreadAnalyse.CurrentCulture = Thread.CurrentThread.CurrentCulture;
        }

        /// <summary> bSingle: è l'unico individuo in calcolo, quindi può usare più thread per i NFP </summary>
        internal bool Initialize(bool bModeThreading, int IDgroup, int IDga, bool bSingle)
        {
            if (IDgroup < 0 || IDgroup >= _mainData.m_allGroup.Count || IDga < 0 || IDga >= _mainData.m_allGroup[IDgroup].GA.Count)
                return false;
            _bModeThreading = bModeThreading;
            _IDgroup = IDgroup;
            _IDga = IDga;
            _bSingle = bSingle;
            ThNFPpre = ThNFP = false;
            LastError = Nesting.TYPE_ERROR_NEST.ERR_NONE;
            return true;
        }

        internal void StartThread()
        {
            _timeWork.StartTime(_mainData.m_TimeCompute);
            try
            {
                if (_bModeThreading)
                    ThreadAnalyse.Start();
                else
                    ResolWork();
            }
            catch (Exception)
            {
                LastError = Nesting.TYPE_ERROR_NEST.ERR_MEMORY;
                ThNFPpre = true;
            }
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, ControlThread = true)]
        internal void KillTheThread()
        {
            if (_stopped || !IsActive || CanKillThread > 0)
                return;
            _stopped = true;
            LastError = Nesting.TYPE_ERROR_NEST.ERR_RESET;
            try
            {
                ThreadAnalyse.Abort();
            }
            catch (Exception)
            {
                // runtime senza Thread.Abort: il lavoro finisce comunque con TimeStop
            }
        }

        void ResolWork()
        {
            SingleGroup sg = _mainData.m_allGroup[_IDgroup];
            ONE_POPULATION pop = sg.GA[_IDga];
            try
            {
                // ---- coppie necessarie all'individuo
                List<ONE_KEY> keys = NeededKeys(sg, pop);
                if (sg.GA_nfpLook[_IDga].LockWrite(1000))
                {
                    sg.GA_nfpPairs[_IDga].Clear();
                    sg.GA_nfpPairs[_IDga].AddRange(keys);
                    sg.GA_nfpLook[_IDga].UnLockWrite();
                }
                ThNFP = true;
                ThNFPpre = true;

                // ---- calcolo NFP: più thread se l'individuo è solo
                int nThread = (_bModeThreading && _bSingle) ? Math.Max(sg.numProcessor, 1) : 1;
                List<ThreadNfp> running = new List<ThreadNfp>();
                int next = 0;
                while ((next < keys.Count && !TimeStop) || running.Count > 0)
                {
                    while (!TimeStop && next < keys.Count && running.Count < nThread)
                    {
                        ThreadNfp tn = new ThreadNfp(ref _mainData);
                        tn.Initialize(nThread > 1, sg._group, _IDga, keys[next++], _mainData.IsTrace);
                        tn.StartThread();
                        if (nThread > 1)
                            running.Add(tn);
                        else
                            sg.StoreNfp(tn);
                    }
                    for (int i = running.Count - 1; i >= 0; i--)
                    {
                        if (TimeStop) running[i].TimeStop = true;
                        if (running[i].IsActive) continue;
                        sg.StoreNfp(running[i]);
                        running.RemoveAt(i);
                    }
                    if (running.Count > 0) Thread.Sleep(1);
                }
                sg.GA_thNFP[_IDga] = true;
                ThNFP = false;

                // ---- piazzamento della sequenza
                pop.popFittnes.Initialize();
                pop.solution = null;
                if (!TimeStop)
                {
                    _placement = new ThreadPlacement(this, ref _mainData, _IDgroup, _IDga);
                    _placement.Placement();
                }
                if (TimeStop)
                {
                    pop.popFittnes.Initialize();
                    pop.solution = null;
                    LastError = Nesting.TYPE_ERROR_NEST.ERR_RESET;
                }
                else
                    LastError = pop.popFittnes.fittnes != 0 ? Nesting.TYPE_ERROR_NEST.ERR_NONE : Nesting.TYPE_ERROR_NEST.ERR_NONE_SOLUTION;
            }
            catch (Exception e)
            {
                if (_mainData.IsTrace)
                    Trace.WriteLine("      ThreadWork GA=" + _IDga + " Exception.Message = " + e.Message, LOG_CLASS.Shape_ResolPart + "I");
                pop.popFittnes.Initialize();
                pop.solution = null;
                LastError = (e is ThreadAbortException) ? Nesting.TYPE_ERROR_NEST.ERR_RESET : Nesting.TYPE_ERROR_NEST.ERR_MEMORY;
            }
            finally
            {
                ThNFPpre = true;
                ThNFP = false;
                ComputeTime = _timeWork.StopTime();
            }
        }

        /// <summary>
        /// NFP interni (ogni foglio del gruppo per ogni pezzo/rotazione della sequenza) ed esterni
        /// (ogni pezzo/rotazione con quelli che lo seguono), tolti quelli già in cache o falliti.
        /// </summary>
        List<ONE_KEY> NeededKeys(SingleGroup sg, ONE_POPULATION pop)
        {
            List<int> src = new List<int>(), rot = new List<int>(), first = new List<int>(), last = new List<int>();
            for (int i = 0; i < pop.placement.Count; i++)
            {
                int k = 0;
                while (k < src.Count && (src[k] != pop.placement[i].source || rot[k] != pop.rotation[i])) k++;
                if (k == src.Count)
                {
                    src.Add(pop.placement[i].source);
                    rot.Add(pop.rotation[i]);
                    first.Add(i);
                    last.Add(i);
                }
                else
                    last[k] = i;
            }
            List<ONE_KEY> keys = new List<ONE_KEY>();
            for (int b = 0; b < src.Count; b++)
            {
                foreach (Polygon bin in _mainData.m_binPolygon)
                {
                    if (bin._group != sg._group) continue;
                    ONE_KEY key = new ONE_KEY();
                    key.Initialize(bin.source, src[b], true, 0, rot[b], false, false);
                    keys.Add(key);
                }
                // a piazzato prima di una copia di b
                for (int a = 0; a < src.Count; a++)
                {
                    if (first[a] >= last[b]) continue;
                    ONE_KEY key = new ONE_KEY();
                    key.Initialize(src[a], src[b], false, rot[a], rot[b], false, false);
                    keys.Add(key);
                }
            }
            keys.RemoveAll(k => sg.FindNfp(k) >= 0 || sg.IsNfpFailed(k));
            return keys;
        }
    }
}
