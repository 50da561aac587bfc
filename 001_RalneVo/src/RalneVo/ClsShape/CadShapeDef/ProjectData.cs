using System.Collections.Generic;

namespace RalneVo.ClsShape.CadShapeDef
{
    /// <summary> Dati di progetto: impostazioni, pezzi, fogli, gruppi e miglior soluzione </summary>
    internal class ProjectData
    {
        internal ST_CONFIG config;
        /// <summary>
        /// Turns on the Trace output, for example in StoreBestSolution.
        /// </summary>
        internal bool IsTrace { get; set; }

        internal List<SingleGroup> m_allGroup;
        internal ListaParts m_parts;
        internal ListaParts m_bin;
        internal List<Polygon> m_partsPolygon;
        internal List<Polygon> m_binPolygon;

        // soluzione finale (somma dei gruppi)
        internal List<ListaPlacement> best;
        internal ONE_FITTNES best_fittnes;
        internal double best_time;
        internal double TimePreCompute;

        // impostazioni
        internal int m_TimeCompute;
        /// <summary>
        /// The defaults pair 4 steps with qAnyAngle 90: 4 × 90 = 360.
        /// </summary>
        internal short numStepAng;
        internal double qAnyAngle;
        internal bool m_StepByStep;
        internal bool m_NestingPlus;
        internal bool m_canRetry;
        internal bool m_retryBest;
        internal bool m_shapeHole;
        internal bool m_shapeHoleMulti;
        internal bool m_shapeHoleBefore;
        internal bool m_exploreConcave;
        internal bool m_automaticPairs;
        internal bool m_automaticGrid;
        internal bool m_placeSmallInner;
        internal bool m_overrunPolygon;
        internal bool m_overrunSheet;
        internal bool m_extraFiller;
        internal double m_overrunBorder;
        internal double m_concaveDimension;
        internal double m_minSheetUsedPerc;
        internal double m_clusterUsedPerc;
        internal double m_clusterAbsolute;
        internal double m_maxScrapPerc;

        // ambiente (non toccati da ClearProject)
        internal string m_stDirTemp;
        internal int mask_ThreadAffinity;

        internal ProjectData()
        {
            // The constructor also resets settings, so a new instance starts from the defaults
            // below.
            ClearProject(true);
        }

        /// <summary>
        /// Libera pezzi, fogli, gruppi e soluzione. Con bInitSettings riporta anche le impostazioni
        /// ai valori di partenza: 600 s, passo angolare 90° (4 rotazioni).
        /// </summary>
        internal void ClearProject(bool bInitSettings)
        {
            m_allGroup = null;
            m_parts = null;
            m_bin = null;
            m_partsPolygon = null;
            m_binPolygon = null;
            best = null;
            best_fittnes.Initialize();
            best_time = 0;
            TimePreCompute = 0;
            // With false, only the project data is freed and all settings keep their values.
            if (!bInitSettings)
                return;
            // config is reset first; the project-level defaults follow.
            config.Initialize(true);
            m_TimeCompute = 600;
            qAnyAngle = 90;
            numStepAng = 4;
            m_StepByStep = false;
            m_NestingPlus = false;
            m_canRetry = false;
            m_retryBest = false;
            m_shapeHole = false;
            m_shapeHoleMulti = false;
            m_shapeHoleBefore = false;
            m_exploreConcave = false;
            m_automaticPairs = false;
            m_automaticGrid = false;
            m_placeSmallInner = false;
            m_overrunPolygon = false;
            // This is the only flag whose default is true.
            m_overrunSheet = true;
            m_extraFiller = false;
            m_overrunBorder = 0;
            m_concaveDimension = 0;
            m_minSheetUsedPerc = 80;
            m_clusterUsedPerc = 80;
            m_clusterAbsolute = 80;
            m_maxScrapPerc = 10;
        }
    }
}
