using System;
using System.Collections.Generic;

namespace RalneVo.ClsShape.CadShapeDef
{
    /// <summary>
    /// Un gruppo di nesting (pezzi e fogli con lo stesso Group): popolazione genetica, cache dei
    /// no-fit polygon e miglior soluzione trovata.
    /// </summary>
    internal class SingleGroup
    {
        internal int _group;
        internal bool _singlePart;
        internal bool _singleSheet;
        internal bool _partsCluster;
        internal bool _partsGrid;
        internal bool _partsLinear;
        internal bool _allPartKnow;
        internal bool _islePart;
        internal bool b_binAllRct;
        internal bool b_binAllRctSimple;
        internal bool _stopRetry;
        internal bool m_StepByStep;
        internal bool _partsRotateAny;
        internal bool _partsRotate90;
        internal bool plusNesting;
        internal double areaMinPart;
        internal double m_areaMiddle;
        internal short m_binGrain0, m_binGrainX, m_binGrainY;
        internal short m_partGrain0, m_partGrainX, m_partGrainY;
        internal int _partsPoints;
        internal int numProcessor = 1;

        internal GROUP_CONFIG config;
        internal ListaPopulation GA;
        internal int[] adamGA;

        // no-fit polygon: coppie per individuo, stato, lock, cache comune e coppie fallite
        internal List<ONE_KEY>[] GA_nfpPairs;
        internal bool[] GA_thNFP;
        internal LookData[] GA_nfpLook;
        internal List<ONE_NFPCACHE> nfpCache;
        internal List<ONE_KEY> GA_nfpFailed;

        // miglior soluzione del gruppo e sua copia salvata per il retry
        internal List<ListaPlacement> best;
        internal ONE_FITTNES best_fittnes;
        internal double best_time;
        internal int best_confirme;
        internal int best_selection;
        List<ListaPlacement> saved_best;
        ONE_FITTNES saved_fittnes;
        double saved_time;
        int saved_selection;

        internal SingleGroup(int group)
        {
            _group = group;
            b_binAllRct = b_binAllRctSimple = true;
            config.Initialize();
        }

        internal bool IsSolution
        {
            get { return best != null && best.Count > 0; }
        }

        /// <summary>
        /// Confronta l'individuo idGA (o, con -1, il migliore della popolazione) con la miglior
        /// soluzione: se è migliore la sostituisce (true); se la eguaglia, la conferma.
        /// </summary>
        internal bool StoreBestSolution(ref ProjectData data, int idGA)
        {
            if (GA == null) return false;
            bool bFinal = idGA < 0;
            if (bFinal)
            {
                for (int i = 0; i < GA.Count; i++)
                    if (GA[i].popFittnes.fittnes > 0 && (idGA < 0 || GA[i].popFittnes.fittnes < GA[idGA].popFittnes.fittnes))
                        idGA = i;
                if (idGA < 0) return false;
            }
            ONE_POPULATION pop = GA[idGA];
            if (pop.popFittnes.fittnes <= 0 || pop.solution == null || pop.solution.Count == 0)
                return false;
            if (IsSolution)
            {
                double diff = pop.popFittnes.fittnes - best_fittnes.fittnes;
                if (diff > -1e-6 * Math.Max(1.0, best_fittnes.fittnes))
                {
                    if (!bFinal && diff < 1e-6 * Math.Max(1.0, best_fittnes.fittnes))
                        best_confirme++;
                    return false;
                }
            }
            best = pop.solution.ConvertAll(l => new ListaPlacement(l, 0));
            best_fittnes.Initialize(pop.popFittnes);
            best_confirme = 0;
            best_selection++;
            if (data.IsTrace)
                System.Diagnostics.Trace.WriteLine("      Group " + _group + " new best GA[" + idGA + "] " + pop.stName + " " + best_fittnes.ToString(), LOG_CLASS.Shape_ResolPart + "I");
            return true;
        }

        /// <summary>
        /// bSave copia la miglior soluzione nella copia salvata; bRestore la riprende da lì
        /// (con la sua selezione), se esiste.
        /// </summary>
        internal void WriteSolution(bool bSave = true, bool bRestore = false)
        {
            if (bSave && IsSolution)
            {
                saved_best = best.ConvertAll(l => new ListaPlacement(l, 0));
                saved_fittnes = best_fittnes;
                saved_time = best_time;
                saved_selection = best_selection;
            }
            if (bRestore && saved_best != null)
            {
                best = saved_best.ConvertAll(l => new ListaPlacement(l, 0));
                best_fittnes = saved_fittnes;
                best_time = saved_time;
                best_selection = saved_selection;
            }
        }

        /// <summary> Toglie la miglior soluzione; con bSaved anche la copia salvata </summary>
        internal void ClearSolution(bool bSaved)
        {
            best = null;
            best_fittnes.Initialize();
            best_time = 0;
            best_confirme = 0;
            if (bSaved)
                saved_best = null;
        }

        internal void UnLockAll()
        {
            if (GA_nfpLook == null) return;
            foreach (LookData look in GA_nfpLook)
                if (look != null) look.UnLock(Lock_state.LOCK_RW);
        }

        /// <summary> Posizione del no-fit polygon della chiave nella cache, -1 se non c'è </summary>
        internal int FindNfp(ONE_KEY key)
        {
            lock (nfpCache)
                return nfpCache.FindIndex(c => c.key.IsSame(key));
        }

        internal List<List<CadClipper.IntPoint>> GetNfp(int idx)
        {
            lock (nfpCache)
                return idx >= 0 && idx < nfpCache.Count ? nfpCache[idx].nfp : null;
        }

        internal bool IsNfpFailed(ONE_KEY key)
        {
            lock (GA_nfpFailed)
                return GA_nfpFailed.Exists(k => k.IsSame(key));
        }

        /// <summary>
        /// Registra il risultato di un ThreadNfp finito: la soluzione va in cache (true), una
        /// coppia chiusa senza soluzione va tra le fallite; un calcolo interrotto non lascia nulla.
        /// </summary>
        internal bool StoreNfp(ThreadNfp tn)
        {
            if (tn.IsActive || tn.LastError != NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE || !tn.StateClosed)
                return false;
            if (!tn.IsSolution)
            {
                lock (GA_nfpFailed)
                    if (!GA_nfpFailed.Exists(k => k.IsSame(tn._key))) GA_nfpFailed.Add(tn._key);
                return false;
            }
            lock (nfpCache)
                if (nfpCache.FindIndex(c => c.key.IsSame(tn._key)) < 0)
                    nfpCache.Add(new ONE_NFPCACHE { key = tn._key, nfp = tn._NFPsolution });
            return true;
        }

        internal void ClearNfpCache()
        {
            if (nfpCache != null)
                lock (nfpCache) nfpCache.Clear();
            if (GA_nfpFailed != null)
                lock (GA_nfpFailed) GA_nfpFailed.Clear();
        }
    }
}
