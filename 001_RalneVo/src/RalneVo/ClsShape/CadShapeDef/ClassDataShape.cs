/*
 * Holds one nesting job's state and settings, and loads its XML input. Most settings properties
 * read and write fields of a shared ProjectData instance, which the constructor creates first, so
 * every property that reaches through _pjData depends on it. Some setters pass values through
 * ClassUtily.MinMax with fixed bounds. OnProgres forwards progress to subscribers, then lets the
 * time flags force cancel or pause. Load must succeed before the loaded document and pathSource
 * are usable; on failure m_lastError holds the reason.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using System.Xml.XPath;
using RalneVo.CadGeos;
using RalneVo.CadLibrary;
using RalneVo.DxfLibrary;
using RalneVo.ClassCommon;

using NordeLia;


namespace RalneVo.ClsShape.CadShapeDef
{
    /// <summary> А class of operation with one shape </summary>
    internal partial class ClassDataShape {
        private string pathSource; // pathname origine 
        private string pathResult; // pathname xml di destinazione 
        private XmlDocument docXml; // documento xml caricato

        private List<ThreadGroup> lstThreadMulti; // runner threads on multicpu

        /// <summary>
        /// Reset to ERR_NONE at the start of each Load, then set to the reason the load failed, if
        /// it did.
        /// </summary>
        internal Nesting.TYPE_ERROR_NEST m_lastError; // errore rilevato

        // aperto per posssibile intervento esterno ...
        #region Gestione tempo

        internal bool bComputeCancel;		// the computation have to be aborted
        internal bool bComputePause;		// the computation have to be suspended
        internal bool bOutTime;             // tempo scaduto
        /// <summary>
        /// Read by OnProgres after subscribers run, so a set flag forces bCancel to true whatever a
        /// listener returned.
        /// </summary>
        internal bool bStopTime;		// tempo scaduto

        ClassStartStop _timeAbs = new ClassStartStop();
        ClassStartStop _timeLoc = new ClassStartStop();

        #endregion
        internal ProjectData _pjData;

        #region delegate progresso  ...
        /// <summary>
        /// definition of passive event 
        /// </summary>
        public delegate void ProgresDelegate(int nValue, ref bool bCancel,ref bool bPause);

        internal event ProgresDelegate Progres;

        /// <summary>
        /// Subscribers run first, then bStopTime and bOutTime are applied, so a listener can never
        /// clear a cancel or pause caused by the time limits. With no subscribers the time flags
        /// still take effect.
        /// </summary>
        private void OnProgres(int nValue, ref bool bCancel, ref bool bPause)
        {
            if (Progres != null)
                Progres(nValue, ref bCancel, ref bPause);
            
            if (bStopTime)
                bCancel = true;
            if (bOutTime)
                bPause = true;
        }
        #endregion

        #region risultati

        internal Boolean IsSolution {
            // True only when a best solution list exists and holds at least one entry; a null or
            // empty list both give false.
            get { return _pjData.best != null && _pjData.best.Count > 0; }
        }

        #endregion

        #region setup (accesso global settings)
        
        internal int NumProcessor {
            get { return nCPU; }
            set { nCPU = value; }
        }

        internal bool KeepSettings {
            get { return bKeepSettings; }
            set { bKeepSettings = value; }
        }

        internal string DirectoryTemp
        {
            get { return _pjData.m_stDirTemp; }
            set { _pjData.m_stDirTemp = value; }
        }

        internal bool IsTrace
        {
            get { return _pjData.IsTrace; }
            set { _pjData.IsTrace = value; }
        }

        #endregion

        #region gestione parametri di progetto  (accesso projectSettings)

        private int nCPU = 1;

        private Boolean bKeepSettings = false;

        private double timerProgr = 8.0;
        internal double TimerProgres
        {
            get { return timerProgr; }
            set { timerProgr = value; }
        }

        internal bool CanRetry
        {
            get { return _pjData.m_canRetry; }
            set { _pjData.m_canRetry = value; }
        }

        internal int TimeNesting
        {
            get { return _pjData.m_TimeCompute; }
            set { 
                // Zero, negative and values of 600 or more all store 600. For example, 0 and 700
                // both become 600, while 10 is passed to MinMax with bounds 30 and 600.
                if (value <= 0 || value >= 600)
                    _pjData.m_TimeCompute = 600;
                else
                    _pjData.m_TimeCompute = ClassUtily.MinMax(value, 30 , 600); 
            }
        }
        internal Double StepAngle
        {
            get { return _pjData.qAnyAngle; }
            set
            {
                // The angle is bounded to 1–90 before numStepAng is derived, so the rotation count
                // is always computed from the stored value, not the raw input.
                _pjData.qAnyAngle = ClassUtily.MinMax(value, 1.0, 90.0);
                _pjData.numStepAng = ValidateRotations(_pjData.qAnyAngle);
            }
        }
        internal Boolean StepByStep
        {
            get { return _pjData.m_StepByStep; }
            set { _pjData.m_StepByStep = value; }
        }
        internal Boolean RetryBest
        {
            get { return _pjData.m_retryBest; }
            set { _pjData.m_retryBest = value; }
        }
        internal Boolean ComputeEvo
        {
            get { return _pjData.m_NestingPlus; }
            set { _pjData.m_NestingPlus = value; }
        }

        internal Boolean ShapeHole
        {
            get { return _pjData.m_shapeHole; }
            set { _pjData.m_shapeHole = value; }
        }
        internal Boolean ShapeHoleMulti
        {
            get { return _pjData.m_shapeHoleMulti; }
            set { _pjData.m_shapeHoleMulti = value; }
        }
        internal Boolean ShapeHoleBefore
        {
            get { return _pjData.m_shapeHoleBefore; }
            set { _pjData.m_shapeHoleBefore = value; }
        }

        internal Boolean AutomaticClusters
        {
            get { return _pjData.m_automaticPairs; }
            set { _pjData.m_automaticPairs = value; }
        }

        internal Boolean PlaceSmallInner
        {
            get { return _pjData.m_placeSmallInner; }
            set { _pjData.m_placeSmallInner = value; }
        }

        internal Boolean OverrunPolygon
        {
            get { return _pjData.m_overrunPolygon; }
            set { _pjData.m_overrunPolygon = value; }
        }
        internal Boolean OverrunSheet
        {
            get { return _pjData.m_overrunSheet; }
            set { _pjData.m_overrunSheet = value; }
        }

        internal Double OverrunBorder
        {
            get { return _pjData.m_overrunBorder; }
            // Bounded to 0–10; other bounded settings below use 50–95, 50–100, 0.5–50 and 25–95.
            set { _pjData.m_overrunBorder = ClassUtily.MinMax(value,0.0 , 10.0); }
        }

        internal Double ClustersExpected
        {
            get { return _pjData.m_clusterUsedPerc; }
            set { _pjData.m_clusterUsedPerc = ClassUtily.MinMax(value, 50.0, 95.0); }
        }
        internal Double ClustersAbsolute
        {
            get { return _pjData.m_clusterAbsolute; }
            set { _pjData.m_clusterAbsolute = ClassUtily.MinMax(value, 50.0, 100.0); }
        }

        internal Boolean ExtraFiller
        {
            get { return _pjData.m_extraFiller; }
            set { _pjData.m_extraFiller = value; }
        }
        internal Boolean AutomaticGrid
        {
            get { return _pjData.m_automaticGrid; }
            set { _pjData.m_automaticGrid = value; }
        }
        internal Double SolutionMaxScrap
        {
            get { return _pjData.m_maxScrapPerc; }
            set { _pjData.m_maxScrapPerc = ClassUtily.MinMax(value, 0.5, 50.0); }
        }
        internal Double SolutionExpected
        {
            get { return _pjData.m_minSheetUsedPerc; }
            set { _pjData.m_minSheetUsedPerc = ClassUtily.MinMax(value, 25.0, 95.0); }
        }

        internal Boolean ExploreConcave
        {
            get { return _pjData.m_exploreConcave; }
            set { _pjData.m_exploreConcave = value; }
        }

        internal Double ConcaveDimension
        {
            get { return _pjData.m_concaveDimension; }
            // Stored as given, with no bounds, unlike the percentage settings above.
            set { _pjData.m_concaveDimension = value; }
        }

        #endregion gestione parametri di progetto

        #region constructor - destructor
        /// <summary>
        /// constructor
        /// </summary>
        internal ClassDataShape()
        {
            // parametri di progetto default ...
            _pjData = new ProjectData();


            this.pathSource = String.Empty;
            this.pathResult = String.Empty;

            // CPU/thread support
            // quali cpu/core utilizzabili ..

            // valore massimo da taskmanager
            NumProcessor = Math.Max(Environment.ProcessorCount - 1, 1);

            // The cast to int keeps only the low 32 bits of the affinity mask.
            int appAffinity = (int) Process.GetCurrentProcess().ProcessorAffinity.ToInt64();

            // esclude la cpu0 che viene usata da system  
            if ((appAffinity & 0x01) != 0)
                appAffinity--;

            _pjData.mask_ThreadAffinity = appAffinity;
        }
        /// <summary>
        /// destructor
        /// </summary>
        ~ClassDataShape()
        {
            // Runs on the finalizer thread when the object is collected, releasing project data
            // and the loaded document.
            ClearProject(true);

            if (docXml != null)
                docXml.RemoveAll();
            docXml = null;

            _timeAbs = null;
            _timeLoc = null;
        }
        #endregion

        #region Load 


        /// <summary>
        /// verifica path xml di input e xml di output
        /// carica il file xml in input
        /// </summary>        
        internal Boolean Load(string pathXML)
        {
            // Cleared first so an error left by an earlier call cannot leak into this result.
            m_lastError = Nesting.TYPE_ERROR_NEST.ERR_NONE;

            // verifica che ci sia un pathfile valido 
            if (!System.IO.File.Exists(pathXML))
            {
                m_lastError = Nesting.TYPE_ERROR_NEST.ERR_XMLIN_IOERROR;
                return false;
            }

            // carica pathname del file Xml
            if (docXml != null)
                docXml.RemoveAll();

            docXml = new XmlDocument();
            // With no resolver, external entities and DTDs referenced by the file are not fetched.
            docXml.XmlResolver = null;
            FileStream fs = null;

            try
            {
                fs = new FileStream(pathXML, System.IO.FileMode.Open,System.IO.FileAccess.Read,System.IO.FileShare.Read);
                docXml.Load(fs);
                fs.Close();
            }
            catch (Exception)
            {
                // A non-null stream means the file opened and parsing failed, so the content is
                // reported invalid; a null stream means opening itself failed, reported as an I/O
                // error. After a parse failure docXml stays as an emptied document, not null.
                if (fs != null) {
                    fs.Close();
                    docXml.RemoveAll();
                    m_lastError = Nesting.TYPE_ERROR_NEST.ERR_XMLINVALID;
                }
                else
                    m_lastError = Nesting.TYPE_ERROR_NEST.ERR_XMLIN_IOERROR;
            }

            // apertura non ok ...
            if (m_lastError != Nesting.TYPE_ERROR_NEST.ERR_NONE)
                return false;

            // check documento Esco xml valido (se no exception , nullPointer Exception ...)
            XmlNode xNode;
            // Requires the space node with a non-empty size attribute, plus the materials and
            // items nodes. If any one is missing, the document is dropped to null and the XML is
            // reported invalid.
            xNode = docXml.SelectSingleNode(Nesting.GetTagXmlName(Nesting.SPACE_TAG));
            if (xNode == null || String.IsNullOrEmpty(ClassUtily.LeggiAttributo(xNode, Nesting.GetTagXmlName(Nesting.SIZE_ATTRIB))) || 
                docXml.SelectSingleNode(Nesting.GetTagXmlName(Nesting.MATERIALS_TAG)) == null ||
                docXml.SelectSingleNode(Nesting.GetTagXmlName(Nesting.ITEMS_TAG)) == null)
            {
                docXml.RemoveAll();
                docXml = null;
                m_lastError = Nesting.TYPE_ERROR_NEST.ERR_XMLINVALID;
            }

            // se tutto ok ... 
            if (docXml != null)
            {
                // The source path is recorded only after the structure check passes, and any
                // previous result path is cleared.
                pathSource = pathXML;
                pathResult = String.Empty;
            }

            return m_lastError == Nesting.TYPE_ERROR_NEST.ERR_NONE;
        }
        #endregion
    } // EOC
} // eons 
