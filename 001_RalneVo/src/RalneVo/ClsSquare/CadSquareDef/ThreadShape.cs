using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using RalneVo.ClassCommon;
using RalneVo.ClsShape;

namespace RalneVo.ClsSquare.CadSquareDef {
  internal class ThreadShape {
    ClassDataSquare _mainData;              // Dati di comando per la costruzione delle sagome

    bool bInit;                             // Flag inizializzazione attiva
    ClassStartStop _timeLoc;                // Temporizzatore di analisi

    bool _bModeThreading;                   // Flag modalita Threading
    int nTimeCompute;                       // 0=illimitato >0 tempo limite di analisi
    bool bComputeMix;                       // true = esite conteggio parziale
    bool bComputeRetry;                     // true = Forza il retry di analisi
    bool bRecoverSolution;                  // true = Solo recupero soluzioni
    short nModeRecover;                     // -2=VERY FIRST, 1=NEXT, -1=PREVIOUS
    double epsQuote;                        // tolleranza quote
    double dimTool;                         // Dimensioni Fresa + offset distaza min. pezzi interno
    double _borderOverrun;                  // Bordo sporgenza pezzi x qualita disegno antincollante
    ClassSquare.ListaRow listRect;          // Elenco pezzi dell'analisi
    ClassSquare.ListaSheet listSheet;       // Elenco fogli dell'analisi
    string _stTsMemoBin;                    // per memorizzare l'area di lavoro e posizione delle TS
    internal ClassSquare.ListaPallet listPallet; // Soluzioni con sagome vere
    XmlDocument docXml;

    // Campi esterni
    internal string m_strError;
    internal string[] _TrueShapeSolutions;  // percorso " sol xx"
    internal int _idxTsSolution;            // idx soluzione corrente

    // Campi di lavoro di Nesting_s()
    ClassSquare.NEST_ROW strRow;
    ClassSquare.NEST_SHEET strSheet;

    /// <summary>
    /// Torna un flag se il thread ha superato il tempo massimo
    /// di inizializzazione
    /// </summary>
    /// <returns>True se timeout</returns>
    internal bool TimeOut { get; set; } = false;

    /// <summary>
    /// Torna un flag che indica se il comando STOP ha fatto terminare il thread
    /// </summary>
    /// <returns>True se STOP</returns>
    internal bool TimeStop { get; set; } = false;

    /// <summary>
    /// Definisce il tempo massimo di attesa dal lancio del comando:
    /// </summary>
    internal int TimeNesting {
      get => nTimeCompute;
      set {
        // The time limit is never below 20.
        if (value <= 20) nTimeCompute = 20;
        else nTimeCompute = value;
      }
    }

    /// <summary>
    /// Azzera tutti i campi di lavoro
    /// </summary>
    /// <param name="mainData"></param>
    internal ThreadShape(ref ClassDataSquare mainData) {
      _mainData = mainData;

      // Inizializzazione
      nTimeCompute = 20;                    // Tempo massimo attesa
      _timeLoc = new ClassStartStop();
      epsQuote = 0.01;                      // impongo una toll minima
      _borderOverrun = 0.1;                 // Impongo una sporgenza antincollante
      _stTsMemoBin = String.Empty;
      m_strError = String.Empty;
      _idxTsSolution = -1;                  // nessuna soluzione
      Group = -1;

      // The thread is created once here; a retry needs a fresh thread because a finished thread
      // cannot be started again.
      ThreadAnalyse = new Thread(Nesting);
      if (ThreadAnalyse != null) {
        ThreadAnalyse.Name = "TS Nest_";
        ThreadAnalyse.CurrentCulture = Thread.CurrentThread.CurrentCulture;
      }
    }

    /// <summary>
    /// Thread di analisi
    /// </summary>
    internal Thread ThreadAnalyse { get; private set; } = null;

    /// <summary>
    /// Check if the thread is running
    /// </summary>
    internal bool IsActive => (ThreadAnalyse != null && ThreadAnalyse.IsAlive);

    /// <summary>
    /// Torna l'ultimo errore rilevato nell'esecuzione del Thread
    /// </summary>
    /// <returns>Errore o ERR_NONE (default)</returns>
    internal NordeLia.Nesting.TYPE_ERROR_NEST LastError { get; private set; } = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE;

    /// <summary>
    /// Indica se il Thread è stato chiuso completamente (in funzione delle impostazioni)
    /// </summary>
    internal bool StateClosed { get; private set; } = false;

    /// <summary>
    /// Torna il gruppo elaborazione
    /// </summary>
    internal short Group { get; private set; } = -1;

    #region Manage SolutionsShape

    /// <summary>
    /// Distruttore della classe
    /// </summary>
    ~ThreadShape() {
      // Drops references and deletes the stored solution files from disk.
      ThreadAnalyse = null;

      if (listRect != null) {
        listRect.Clear();
        listRect = null;
      }
      if(listSheet != null) {
        listSheet.Clear();
        listSheet = null;
      }
      if (listPallet != null) {
        listPallet.Clear();
        listPallet = null;
      }
      ClearTsSolution();
    }

    /// <summary>
    /// Inizializza la variabile del Thread
    /// </summary>
    /// <param name="bModeThreading"></param>
    /// <param name="nGroup"></param>
    /// <param name="_nTimeCompute"></param>
    /// <returns></returns>
    internal bool InitNesting(bool bModeThreading, int nGroup, int _nTimeCompute) {
      bInit = false;

      // A thread that has already run is replaced, since a thread starts only once.
      if (ThreadAnalyse != null && ThreadAnalyse.ThreadState != System.Threading.ThreadState.Unstarted)
        ThreadAnalyse = new Thread(Nesting) { Name = "TS Nest_", CurrentCulture = Thread.CurrentThread.CurrentCulture };
      // Without a thread object the run happens on the caller's thread.
      _bModeThreading = ThreadAnalyse == null ? false : bModeThreading;
      Group = (short)nGroup;
      bComputeRetry = false;
      bRecoverSolution = false;
      nModeRecover = 0;

      ClearTsSolution();

      TimeNesting = _nTimeCompute;
      TimeOut = false;
      TimeStop = false;
      StateClosed = false;

      // Mixed mode is on when pallets are already placed; their sheets and parts are then sent to
      // the engine too.
      bComputeMix = _mainData.listNestPallet == null ? false : _mainData.listNestPallet.Count > 0;

      // Test dati di ingresso
      ReadData();

      if (LastError == NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE) bInit = true;

      return bInit;
    }

    /// <summary>
    /// Inizializza per usare il Thread in RETRY.
    /// </summary>
    /// <param name="bModeThreading"></param>
    /// <param name="_nTimeCompute"></param>
    /// <returns></returns>
    internal bool InitForRetry(bool bModeThreading, int _nTimeCompute) {
      bInit = false;

      // A new thread is created because the previous one may already have run.
      ThreadAnalyse = new Thread(Nesting);
      if(ThreadAnalyse != null) {
        ThreadAnalyse.Name = "TS Nest_";
        ThreadAnalyse.CurrentCulture = Thread.CurrentThread.CurrentCulture;
      }
      _bModeThreading = ThreadAnalyse == null ? false : bModeThreading;
      bComputeRetry = true;
      bRecoverSolution = false;
      nModeRecover = 0;

      TimeNesting = _nTimeCompute;
      TimeOut = false;
      TimeStop = false;

      LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE;
      m_strError = String.Empty;

      // Annullo la soluzione precedente
      if (listPallet != null) {
        listPallet.Clear();
        listPallet = null;
      }

      if (LastError == NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE) bInit = true;

      return bInit;
    }

    /// <summary>
    /// Inizializza per usare il thread in RECUPERO
    /// </summary>
    /// <param name="nGroup">Id Gruppo (0=Base)</param>
    /// <param name="nMode"></param>
    /// <returns>True=Ok</returns>
    internal bool InitForRecover(int nGroup, short nMode) {
      bInit = false;

      // Recovery always runs synchronously on the caller's thread.
      _bModeThreading = false;
      bComputeRetry = false;
      bRecoverSolution = true;
      nModeRecover = nMode;

      TimeOut = false;
      TimeStop = false;

      LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE;
      m_strError = String.Empty;

      // Annullo la soluzione precedente
      if (listPallet != null) {
        listPallet.Clear();
        listPallet = null;
      }

      if(LastError == NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE) bInit = true;
      return bInit;
    }

    /// <summary>
    /// Avvia l'analisi
    /// </summary>
    /// <returns>True=Ok</returns> 
    internal bool StartThread() {
      if (!bInit) return false;

      // A stop requested before start is reported as ERR_RESET.
      if (LastError != NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE || TimeStop) {
        if (LastError == NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE) LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_RESET;
        return false;
      }
      try {
        if (_bModeThreading) ThreadAnalyse.Start();
        else Nesting();
      } catch (Exception) {
        return false;
      }
      // bInit is cleared so the same setup cannot start twice.
      bInit = false;
      return true;
    }
    #endregion

    #region Manage TuryShapSolutions
    /// <summary>
    /// Cancella tutte le solizioni vere sagome
    /// </summary>
    internal void ClearTsSolution() {
      int i;
      if(_TrueShapeSolutions != null) {
        if(_TrueShapeSolutions.GetLength(0) > 0) {
          for(i = 0; i < _TrueShapeSolutions.GetLength(0); i++) {
            ClassUtily.EliminaFile(_TrueShapeSolutions[i]);
          }
        }
      }
      _TrueShapeSolutions = null;
      _idxTsSolution = -1;
    }

    /// <summary>
    /// Inserisce un percorso di una soluzione vera sagome
    /// </summary>
    /// <param name="stPathFile">Stringa percorso verso la soluzione</param>
    /// <param name="bClear">Se = true, elimina le altre TS</param>
    /// <returns>L'idx della TS in lista</returns>
    internal int AddTsSolution(string stPathFile, bool bClear = false) {
      // The list holds at most ten solution paths; bClear deletes nothing from disk, it only drops
      // the references.
      int i = 0;
      if (_TrueShapeSolutions == null || bClear) {
        _TrueShapeSolutions = new string[10];
        for (i = 0; i < 10; ++i) _TrueShapeSolutions[i] = String.Empty;
      }
      for(i = 0; i < 10; i++) {
        if(String.IsNullOrEmpty(_TrueShapeSolutions[i])) {
          _TrueShapeSolutions[i] = stPathFile;
          return _idxTsSolution = i;
        }
      }

      // La lista è piena: elimino la prima e scalo le rimanenti di una posizione
      ClassUtily.EliminaFile(_TrueShapeSolutions[0]);
      for(i = 1; i < 10; i++) {
        _TrueShapeSolutions[i-1] = _TrueShapeSolutions[i];
      }
      i = 9;
      _TrueShapeSolutions[i] = stPathFile;

      return _idxTsSolution = i;
    }

    /// <summary>
    /// Controlla se esiste una TS per quel modo
    /// </summary>
    /// <param name="nMode">-2=VeryFirst, -1=Previous, 0=Last, 1=Next</param>
    /// <returns></returns>
    internal bool IsSolutionShape(short nMode) {
      if (_TrueShapeSolutions == null) return false;
      if (_idxTsSolution < 0 || _idxTsSolution >= 10 || String.IsNullOrEmpty(_TrueShapeSolutions[_idxTsSolution])) return false;

      // VeryFirst is available only when the current solution is already the first.
      if (nMode < -1) return _idxTsSolution == 0;
      // At the last slot there is no next solution.
      if(_idxTsSolution == 9) {
        if (nMode > 0) return false;
        return true;
      }
      if (nMode == 0) return String.IsNullOrEmpty(_TrueShapeSolutions[_idxTsSolution + 1]);
      if (nMode < 0) return _idxTsSolution > 0;
      return !String.IsNullOrEmpty(_TrueShapeSolutions[_idxTsSolution + 1]);
    }

    /// <summary>
    /// Comanda la selezione Previous=-1, Next=1, Last=0
    /// </summary>
    /// <param name="nMode">-2=VeryFirst, -1=Previous, 0=Last, 1=Next</param>
    /// <returns>Percorso della soluzione, String.Empty=se non disponibile</returns>
    internal string SetSolutionShape(short nMode) {
      if (_TrueShapeSolutions == null) return String.Empty;

      // Last selects the highest filled slot.
      if(nMode == 0) {
        for(int i = 9; i >= 0; i--) {
          if (!String.IsNullOrEmpty(_TrueShapeSolutions[i])) {
            return _TrueShapeSolutions[_idxTsSolution=i];
          }
        }
        _idxTsSolution = -1;
        return String.Empty;
      }

      if (_idxTsSolution < 0 || _idxTsSolution >= 10 || String.IsNullOrEmpty(_TrueShapeSolutions[_idxTsSolution])) {
        _idxTsSolution = -1;
        return String.Empty;
      }

      if (nMode < 0) {
        if (_idxTsSolution > 0) _idxTsSolution--;
        // VeryFirst jumps straight to index 0.
        if (nMode < -1) _idxTsSolution = 0;
      } else {
        _idxTsSolution++;
        if(_idxTsSolution >= 10) _idxTsSolution = 9;
        // Moving forward past the filled slots falls back to the last filled one.
        while(String.IsNullOrEmpty(_TrueShapeSolutions[_idxTsSolution]) && _idxTsSolution > 0) {
          _idxTsSolution--;
        }
      }

      if (String.IsNullOrEmpty(_TrueShapeSolutions[_idxTsSolution])) {
        _idxTsSolution = -1;
        return String.Empty;
      }
      return _TrueShapeSolutions[_idxTsSolution];
    }

    /// <summary>
    /// Torna info su soluzioni presenti cancellando da quella dell'ultima in poi
    /// </summary>
    /// <param name="numSolution">Torna il numero delle soluzioni</param>
    /// <param name="idActSolution">TOrna l'idx di quella attiva</param>
    /// <returns></returns>
    internal int SolutionInfo(ref int numSolution, ref int idActSolution) {
      numSolution = 0;
      idActSolution = -1;
      // Always returns 10, the capacity of the list.
      if(_TrueShapeSolutions == null) return 10;

      int i;
      int cn = 0;
      int j;

      // Counts the filled slots from the start; any paths after the first gap are deleted and
      // cleared.
      for(i = 0; i < 10; i++) {
        if(String.IsNullOrEmpty(_TrueShapeSolutions[i])) {
          for(j = i + 1; j < 10; j++) {
            if (!String.IsNullOrEmpty(_TrueShapeSolutions[j])) {
              ClassUtily.EliminaFile(_TrueShapeSolutions[j]);
            }
            _TrueShapeSolutions[j] = String.Empty;
          }
          break;
        }
        cn++;
      }
      if(cn == 0) {
        _idxTsSolution = -1;
        return 10;
      }
      // An out-of-range current index is moved to the last solution.
      if (_idxTsSolution < 0 || _idxTsSolution >= cn) _idxTsSolution = cn - 1;

      numSolution = cn;
      idActSolution = _idxTsSolution;
      return 10;
    }
    #endregion

    /// <summary>
    /// Effettua i test formali di TUTti i dati per l'analisi
    /// </summary>
    void ReadData() {
      int i, j;
      short nGroup = 0;
      // Dimensions are converted to inches when the piece unit is not zero; for example a 0.1
      // tolerance becomes about 0.0039.
      double dm = _mainData.UnitPiece == 0 ? 1.0 : 1 / CadGeos.MyMath.InchMM;

      LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE;
      m_strError = String.Empty;
      _stTsMemoBin = String.Empty;

      // Annulla la soluzione se presente
      if (listPallet != null) {
        listPallet.Clear();
        listPallet = null;
      }

      // calcolo il margine minimo se >0
      epsQuote = 0.1 * dm;
      dimTool = _mainData.qfiTool * dm + _mainData.qsInner;
      _borderOverrun = _mainData.m_borderOverrun * dm;

      #region Analisi Fogli
      if (listSheet != null) {
        listSheet.Clear();
        listSheet = null;
      }

      if (listRect != null) {
        listRect.Clear();
        listRect = null;
      }

      listSheet = new(20);
      for (i = 0; i < _mainData.NumSheet; i++) {
        // Leggo il record e test generale
        _mainData.GetIdxSheet(i, ref strSheet, ref nGroup);
        if (!strSheet.bON) continue;
        if (Group >= 0 && nGroup != Group) continue;
        // A sheet with zero quantity is kept only when it is the only active sheet of its group.
        if (strSheet.N <= 0) {
          short cn = (short)_mainData.listSheet.Count(x => x.nGroup == nGroup && x.nItem.bON);
          if (cn > 1) continue;
        }

        // Sheets keep their group only when all groups are processed; a single group is renumbered
        // to 0.
        listSheet.Add(new ClassSquare.SingleSheet(strSheet, Group < 0 ? nGroup : (short)0));
      }
      if (listSheet.Count == 0) {
        LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_SHEET_EMPTY;
        return;
      }
      #endregion

      #region Analisi Pezzi
      listRect = new(20);
      for (i = 0; i < _mainData.NumRow; i++) {
        // Leggo il record
        _mainData.GetIdxRow(i, ref strRow, ref nGroup);
        // Escludo rect non valido o disattivo
        if (!strRow.bON || strRow.rowTipo == ClassSquare.TYPE_ROW_NEST.RCT_RCT || strRow.rowTipo == ClassSquare.TYPE_ROW_NEST.KNT) continue;

        // Se il gruppo è definito elabora solo quello
        if (Group >= 0 && nGroup != Group) continue;

        // Controllo solo se non sto sviluppando il gruppo
        if (Group < 0 && listSheet.FindIndex(x => x.nGroup == nGroup) < 0) continue;

        // test dimensioni del rect: non posso scendere sotto epsQuote mm
        if (strRow.L < epsQuote || strRow.H < epsQuote) continue;

        // Controllo quantità 0
        if (strRow.N <= 0 && (_mainData.IsRowTip(ClassSquare.TYPE_ROW_NEST.RCT_RCT, nGroup, true) || _mainData.IsRowTip(ClassSquare.TYPE_ROW_NEST.RCT_PRG, nGroup, true))) continue;

        // Controllo se il pezzo va in antispecularitè
        if ((strRow.mask_Nogeo & (short)ClassSquare.TYPE_ROW_NO_GEO.NO_MIRROR) > 0 && strRow.mirror) continue;

        // Escludo eventuali angolture se è attiva la esclusione:
        if ((strRow.mask_Nogeo & (short)ClassSquare.TYPE_ROW_NO_GEO.NO_ROTATE) > 0) strRow.rotate = 0;

        listRect.Add(new ClassSquare.SingleRow(strRow, Group < 0 ? nGroup : (short)0));
      }
      // No pezzi Errore critico Uscita
      if (listRect.Count == 0) {
        LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_RECT_EMPTY;
        return;
      }

      // Controllo se ho molte tessere monocelle: scarto le monocelle e ne lascio solo 1
      for (i = 0; i < listRect.Count; i++) {
        if (listRect[i].nItem.N > 0) continue;
        nGroup = listRect[i].nGroup;
        if (listRect.Count(x => x.nGroup == nGroup) <= 1) continue;  // c'è solo un pezzo

        // Ce n'è piu di uno --> deve restare uno solo (questo), gli altri non hanno importanza
        for (j = 0; j < listRect.Count; j++) {
          if (j == i) continue;
          if (listRect[j].nGroup == nGroup && listRect[j].nItem.N <= 0) {
            listRect[j].nGroup = -1;
          }
        }
      }
      listRect.RemoveAll(x => x.nGroup < 0);

      // Controllo ancora
      if (listRect.Count == 0) {
        LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_RECT_EMPTY;
        return;
      }

      // Aggiorno i fogli di quali esistono pezzi
      if (Group < 0) {
        for (i = 0; i < listSheet.Count; i++) {
          nGroup = listSheet[i].nGroup;
          if (listRect.FindIndex(x => x.nGroup == nGroup) < 0) listSheet[i].nGroup = -1;
        }
        listSheet.RemoveAll(x => x.nGroup < 0);
        if (listSheet.Count == 0) {
          LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_SHEET_EMPTY;
          return;
        }
      }

      // Determino il residuo rect
      foreach (var frow in listRect) {
        frow.Residual = frow.nItem.N;
      }

      // Verifica CadCustom
      foreach (var frow in listRect) {
        // Parts without an existing outline file cannot be nested and are removed.
        if (String.IsNullOrEmpty(frow.nItem.stCustB) || !File.Exists(frow.nItem.stCustB)) { // non si usa
          frow.nGroup = -1;
          continue;
        }
        // ResidualAdd is kept only as the amount above the requested quantity; otherwise it is
        // cleared.
        if (frow.nItem.N <= 0 || frow.ResidualAdd <= frow.Residual) {
          frow.ResidualAdd = 0;
          continue;
        }
        frow.ResidualAdd -= frow.nItem.N;
      }
      listRect.RemoveAll(x => x.nGroup < 0);

      // Controllo ancora
      if (listRect.Count == 0) {
        LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_RECT_EMPTY;
        return;
      }
      #endregion

      // Conteggio preliminare; foreach approccio efficiente e senza lock dei singoli record
      foreach (var fsheet in listSheet) {
        fsheet.Residual = 0;
        if (fsheet.nItem.N > 0) {
          // Sheets already used by placed pallets are subtracted from the available quantity.
          fsheet.Residual = fsheet.nItem.N - (bComputeMix ? _mainData.listNestPallet.GetSheetItems(fsheet.nItem.nID, true) : 0);
        }
      }
    }

    /// <summary>
    /// Comando di analisi con sagome vere
    /// </summary>
    void Nesting() {
      StateClosed = false;
      try {
        // Assegno al thread l'Affinità se necessario
        // Calcolo eventuale maschera di affinità:
        if (_bModeThreading && _mainData.mask_ThreadAffinity > 0) {
          try {
            IntPtr crThread = NativeMethods.GetCurrentThread();
            var mask = new IntPtr(_mainData.mask_ThreadAffinity);
            NativeMethods.SetThreadAffinityMask(crThread, mask);
          } catch { }
        }

        // One pallet slot per sheet is reserved up front.
        listPallet = new(listSheet.Count);
        if (listPallet == null) {
          LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_MEMORY;
          m_strError = "ThreadSshape, listPallet";
          return;
        }
        _timeLoc.StartTime();
        // The progress handler is attached only for the duration of the run, so stop or timeout
        // reach the engine.
        _mainData.m_CadShape.Progres += M_CadShape_Progres;

        // Genera un file esterno con i dati da elaborare, oppure esegue retry o recupero
        if (!bComputeRetry && !bRecoverSolution) {
          NestingOne();
        } else {
          if (bComputeRetry) {
            NestingRetry();
          } else {
            NestingRecover();
          }
        }

        _mainData.m_CadShape.Progres -= M_CadShape_Progres;
        _timeLoc.StopTime();

        // StateClosed becomes true only if the whole run finishes without an exception.
        StateClosed = true;
      } catch {
        // An exception ends the run as a failure, with the progress handler detached.
        _mainData.m_CadShape.Progres -= M_CadShape_Progres;
        if (LastError == NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE) LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_UNEXPECTED;
      }
    }

    /// <summary>
    /// Esecuzione normale
    /// </summary>
    void NestingOne() {
      int i, j;
      int nSegmType;          // Tipo del segmento letto
      int nRectID;            // ID del rect posizionato nel pallet
      short nIdxSheet;        // Posizione del foglio in lista
      int nID_Foglio;         // ID del foglio
      int nRepetition;        // Qte di ripetizioni foglio corrente
      short nAnyAngle = _mainData.qAnyAngle;   // 0=Disabilitato; 4,8,10=abilitato, 5 slope
      double qx, qy, qOffset;
      double rX;              // Misura rect x xfig
      double rY;              // Misura rect y yfig
      double qMidX, qMidY;    // Punto medio degli archi

      string oFile = String.Empty;

      ClassSquare.SingleRow rect = new();
      string linread = string.Empty;
      string[] temp = null;
      CadGeos.v2.CAD_RECT2D newRect = new();
      NordeLia.Nesting.TYPE_ERROR_NEST lastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE;

      nIdxSheet = 0;
      nID_Foglio = listSheet[nIdxSheet].nItem.nID;
      nRepetition = 1;

      _stTsMemoBin = String.Empty;

      // Scrivo il file di input
      string tmpFile = ClassUtily.GetTempFile("tsNestIN", _mainData.m_stDirTemp);
      string rFormat = _mainData.UnitPiece == 0 ? "0.##" : "0.###"; // Matrice di conversione per la scrittura dei numeri
      int idxPallet = 0;
      bool bContinue = true;
      // This loop runs once; it exists so that break can leave it early.
      for (; ; ) {
        // idxPallet is reassigned for every sheet before use.
        if (bComputeMix) idxPallet = 0;
        else idxPallet = -1;

        try {
          XmlWriterSettings settings = new() { Indent = true };
          using (XmlWriter writer = XmlWriter.Create(tmpFile, settings)) {
            writer.WriteStartDocument();

            writer.WriteStartElement("stNest");
            writer.WriteAttributeString("Type", "TrueShapes");

            writer.WriteStartElement("Input");
            writer.WriteElementString("Unit", _mainData.unit.ToString());
            writer.WriteElementString("UnitPiece", "1");
            writer.WriteElementString("BorderL", _mainData.qsL.ToString(rFormat));
            writer.WriteElementString("BorderR", _mainData.qsR.ToString(rFormat));
            writer.WriteElementString("BorderB", _mainData.qsB.ToString(rFormat));
            writer.WriteElementString("BorderT", _mainData.qsT.ToString(rFormat));
            writer.WriteElementString("DistInners", _mainData.qsInner.ToString(rFormat));
            writer.WriteElementString("AnyAngle", nAnyAngle.ToString());
            writer.WriteElementString("Directions", _mainData.nDirection.ToString());
            writer.WriteElementString("Corner", _mainData.nCorner.ToString());
            writer.WriteElementString("RectMinimize", _mainData.bRctMinimize ? "1" : "0");
            writer.WriteElementString("TimeMax", nTimeCompute.ToString());
            writer.WriteEndElement();  // Input

            j = 0;     // Contatore fogli
            nRepetition = 1;        // Qte di ripetizioni foglio corrente
            for (nIdxSheet = 0; nIdxSheet < listSheet.Count; nIdxSheet++) {
              nID_Foglio = listSheet[nIdxSheet].nItem.nID;
              if (_mainData.listNestPallet != null) {
                idxPallet = _mainData.listNestPallet.FindIndex(x => x.nID_Sheet == nID_Foglio);
              } else idxPallet = -1;

              for (; ; ) {
                if (idxPallet >= 0) {
                  // Counts consecutive pallets with the same sheet id that are marked as copies,
                  // so they are sent as one sheet with a repetition count.
                  nRepetition = 1;
                  // Cerca eventuali successivi uguali
                  for (int i1 = idxPallet + 1; i1 < _mainData.listNestPallet.Count; i1++) {
                    if (_mainData.listNestPallet[i1].nID_Sheet != nID_Foglio || !_mainData.listNestPallet[i1].bCopyPreview) break;
                    nRepetition++;
                  }
                } else {
                  if (listSheet[nIdxSheet].nItem.N > 0) {
                    nRepetition = listSheet[nIdxSheet].Residual;
                  } else {     // N = 0
                    // se Multifoglio usa grandezze diverse inserisur per forzare la ripetizione
                    if (listRect.Count(x => x.nGroup == listSheet[nIdxSheet].nGroup) > 1) {
                      // With several parts in the group, or a part with a quantity, 100
                      // repetitions let the engine use as many sheets as it needs when the sheet
                      // quantity is zero.
                      nRepetition = 100;
                    } else {
                      i = listRect.FindIndex(x => x.nGroup == listSheet[nIdxSheet].nGroup);
                      nRepetition = i >= 0 && listRect[i].nItem.N > 0 ? 100 : 1;
                    }
                  }
                }

                if (nRepetition > 0) {
                  // Scrivo un foglio con x quantità
                  writer.WriteStartElement("Sheet");
                  writer.WriteAttributeString("Id", (++j).ToString());
                  writer.WriteAttributeString("Repetition", nRepetition.ToString());
                  writer.WriteAttributeString("width", listSheet[nIdxSheet].nItem.L.ToString(rFormat));
                  writer.WriteAttributeString("height", listSheet[nIdxSheet].nItem.H.ToString(rFormat));
                  if (Group < 0) writer.WriteAttributeString("group", listSheet[nIdxSheet].nGroup.ToString());
                  if (listSheet[nIdxSheet].nItem.grain > 0) writer.WriteAttributeString("grain", listSheet[nIdxSheet].nItem.grain.ToString());

                  // Tool offset in inches when the unit is not zero.
                  qOffset = _mainData.unit == 0 ? _mainData.qfiTool : _mainData.qfiTool / CadGeos.MyMath.InchMM;

                  // TS memo
                  _stTsMemoBin += idxPallet.ToString() + ";" + nIdxSheet.ToString() + ";" + nRepetition + "|";

                  // Se posso scrivere i pezzi posizionati
                  if (idxPallet >= 0) {
                    int nBoxes = _mainData.listNestPallet[idxPallet].listBox.Count;
                    for (i = 0; i < nBoxes; i++) {
                      nRectID = _mainData.listNestPallet[idxPallet].listBox[i].nItem.nID;
                      rect.Initialize(_mainData.listRect.GetItem(nRectID));

                      // Compenso la bordatura sulla misura dei rect
                      if (rect.nItem.rowTipo == ClassSquare.TYPE_ROW_NEST.KNT) {
                        qOffset = Math.Abs(rect.nItem.qbL);
                        if (qOffset > epsQuote) qOffset += _borderOverrun;
                        rect.nItem.qbL = qOffset;

                        qOffset = Math.Abs(rect.nItem.qbR);
                        if (qOffset > epsQuote) qOffset += _borderOverrun;
                        rect.nItem.qbR = qOffset;

                        qOffset = Math.Abs(rect.nItem.qbB);
                        if (qOffset > epsQuote) qOffset += _borderOverrun;
                        rect.nItem.qbB = qOffset;

                        qOffset = Math.Abs(rect.nItem.qbT);
                        if (qOffset > epsQuote) qOffset += _borderOverrun;
                        rect.nItem.qbT = qOffset;
                      } else { // Valori di borda già impostati
                        rect.nItem.qbL = rect.nItem.qbR = rect.nItem.qbB = rect.nItem.qbT = 0;
                      }

                      qx = _mainData.listNestPallet[idxPallet].listBox[i].nItem.qX;
                      qy = _mainData.listNestPallet[idxPallet].listBox[i].nItem.qY;

                      rX = rect.nItem.L; rY = rect.nItem.H;
                      bool sw = _mainData.listNestPallet[idxPallet].listBox[i].nItem.rotation;

                      // Parts to be cut are grown by at least the tool size on every side, so the
                      // engine keeps them apart.
                      qOffset = rect.nItem.bCut ? dimTool : 0;
                      // When the placed part is rotated, length and height swap and the rotated
                      // extra bounds are used.
                      if (!sw) {
                        newRect.RectSet(qx - Math.Max(rect.nItem.ExtraBound_L(0, false), qOffset),
                          qy - Math.Max(rect.nItem.ExtraBound_B(0, false), qOffset),
                          qx + rX + Math.Max(rect.nItem.ExtraBound_R(0, false), qOffset),
                          qy + rY + Math.Max(rect.nItem.ExtraBound_T(0, false), qOffset));
                      } else {
                        newRect.RectSet(qx - Math.Max(rect.nItem.ExtraBound_L(0, true), qOffset),
                          qy - Math.Max(rect.nItem.ExtraBound_B(0, true), qOffset),
                          qx + rY + Math.Max(rect.nItem.ExtraBound_R(0, true), qOffset),
                          qy + rX + Math.Max(rect.nItem.ExtraBound_T(0, true), qOffset));
                      }

                      // Memorizzo dati per TS
                      writer.WriteStartElement("box");
                      writer.WriteAttributeString("qX", newRect.LX.ToString(rFormat));
                      writer.WriteAttributeString("qY", newRect.LY.ToString(rFormat));
                      writer.WriteAttributeString("width", newRect.DIMX.ToString(rFormat));
                      writer.WriteAttributeString("height", newRect.DIMY.ToString(rFormat));
                      writer.WriteEndElement();
                    }

                    // A run of identical placed pallets was written as one sheet with a
                    // repetition, so the index skips past the copies already counted.
                    if (nRepetition > 1) idxPallet += nRepetition - 1;
                  }
                  writer.WriteEndElement();
                }

                if (idxPallet < 0) break;
                // Moves to the next placed pallet; the inner loop keeps writing sheets only while
                // the pallets still belong to the same sheet id.
                if (++idxPallet >= _mainData.listNestPallet.Count) idxPallet = -1;
                else if (_mainData.listNestPallet[idxPallet].nID_Sheet != nID_Foglio) idxPallet = -1;
              } // Ciclo x foglio
            }   // Next foglio

            // Scrittura rect
            j = 0;
            foreach (ClassSquare.SingleRow fRect in listRect) {
              string fPath = fRect.nItem.stCustB;
              j++;
              if (!string.IsNullOrEmpty(fPath)) {
                if (File.Exists(fPath)) {
                  writer.WriteStartElement("Rect");
                  writer.WriteAttributeString("Id", j.ToString());
                  if (Group < 0) writer.WriteAttributeString("group", fRect.nGroup.ToString());
                  writer.WriteAttributeString("Repetition", fRect.Residual.ToString());
                  if (fRect.ResidualAdd > 0) writer.WriteAttributeString("ResidualAdd", (fRect.ResidualAdd + fRect.Residual).ToString());
                  if (nAnyAngle > 0) writer.WriteAttributeString("rotate", fRect.nItem.rotate.ToString());
                  writer.WriteAttributeString("AutoPair", fRect.nItem.bAutoPair ? "1" : "0");
                  writer.WriteAttributeString("AutoGrid", fRect.nItem.bAutoGrid ? "1" : "0");
                  if (fRect.nItem.grain > 0) writer.WriteAttributeString("grain", fRect.nItem.grain.ToString());
                  if (fRect.nItem.mirror) writer.WriteAttributeString("mirror", "1");
                  if (_mainData.bUseOrder) writer.WriteAttributeString("Ordern", fRect.nItem.order.ToString());
                  writer.WriteAttributeString("offset", fRect.nItem.fiTecno.ToString(rFormat));
                  try {
                    i = 0;
                    using (StreamReader strIn = new(fPath)) {
                      while (!strIn.EndOfStream) {
                        linread = strIn.ReadLine();
                        if (String.IsNullOrEmpty(linread)) continue;

                        // Only lines that start with a digit or with "Contour" are read as
                        // geometry; the rest of the outline file is skipped.
                        if (!(char.IsDigit(linread[0]) || linread.StartsWith("Contour"))) continue;

                        temp = linread.Split(';');
                        // A line with fewer than three fields ends reading of this outline.
                        if (temp == null || temp.Length < 3) break;

                        nSegmType = (short)CadGeos.v2.CadType.CastToInt(temp[0], 0);
                        // Type 0 starts a contour: the first one is the outer profile, later ones
                        // are islands, each wrapped in its own box element.
                        if (nSegmType == 0) {
                          if (i > 0) {
                            // If the part does not use islands, reading stops after the outer
                            // contour.
                            if (!fRect.nItem.bUseIsle) break;
                            // The previous island's box is closed before a new one opens; the
                            // first island has nothing open yet.
                            if (i > 1) writer.WriteEndElement();
                            writer.WriteStartElement("box");    // new isola
                          }
                          qx = fRect.nItem.fiTecno;
                          if (i > 0) {     // isola
                            if (temp.Length > 5) {
                              qx = CadGeos.v2.CadType.CastToDbl(temp[5], fRect.nItem.fiTecno);
                              writer.WriteAttributeString("offset", qx.ToString(rFormat));
                            }
                          }
                          if (temp.Length > 6) qx = CadGeos.v2.CadType.CastToDbl(temp[6], qx);
                          writer.WriteAttributeString("quote", qx.ToString(rFormat));
                          nSegmType = temp.Length > 7 ? CadGeos.v2.CadType.CastToInt(temp[7], 0) : 0;
                          writer.WriteAttributeString("rotated", nSegmType > 0 ? "1" : "0");
                          i++;
                        } else {
                          qx = CadGeos.v2.CadType.CastToDbl(temp[1], 0);
                          qy = CadGeos.v2.CadType.CastToDbl(temp[2], 0);
                          // Coordinates are made relative to the part's master rectangle corner.
                          qx -= fRect.nItem.rctMaster.LX;
                          qy -= fRect.nItem.rctMaster.LY;
                          writer.WriteStartElement("segm");
                          writer.WriteAttributeString("qX", qx.ToString(rFormat));
                          writer.WriteAttributeString("qY", qy.ToString(rFormat));
                          if (nSegmType == 2 || nSegmType == 3) { // ArcTang o Arc
                            if (temp.Length >= 5) {
                              qMidX = CadGeos.v2.CadType.CastToDbl(temp[3], 0);
                              qMidY = CadGeos.v2.CadType.CastToDbl(temp[4], 0);
                              qMidX -= fRect.nItem.rctMaster.LX;
                              qMidY -= fRect.nItem.rctMaster.LY;
                              writer.WriteAttributeString("midx", qMidX.ToString(rFormat));
                              writer.WriteAttributeString("midy", qMidY.ToString(rFormat));
                              // Segment types 2 and 3 are written as arc types 0 and 1 together
                              // with their midpoint.
                              writer.WriteAttributeString("type", (nSegmType - 2).ToString());
                            }
                          }
                          writer.WriteEndElement();
                        }
                      }
                    }
                    // Closes the last open island box.
                    if (i > 1) writer.WriteEndElement();    //isola
                  } catch {
                    LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_XMLOUT_IOERROR;
                    bContinue = false;
                  }
                  writer.WriteEndElement();  // Rect
                  if (!bContinue) break;
                }
              }
            }       // Next rect

            writer.WriteEndDocument();
            writer.Flush();
            writer.Close();
          }
        } catch (Exception) {  // Errore di creazione file XML
          LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_XMLOUT_IOERROR;
          bContinue = false;
        }
        break;
      }   // for:

      if (!bContinue) {
        ClassUtily.EliminaFile(tmpFile);
        tmpFile = String.Empty;
        ClassUtily.EliminaFile(oFile);
        oFile = String.Empty;
        return;
      } else {
        // The job file is hidden while the engine uses it.
        File.SetAttributes(tmpFile, FileAttributes.Hidden);

        // Eliminazione file temporaneo del risultato
        ClassUtily.EliminaFile(oFile);
        oFile = String.Empty;

        // Crea un path per il risultato
        oFile = ClassUtily.GetTempFile("tsNestIN", _mainData.m_stDirTemp);

        // A stop requested while the job file was being written ends here, before the engine
        // starts.
        if (TimeStop) {
          LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_RESET;
          ClassUtily.EliminaFile(tmpFile);
          ClassUtily.EliminaFile(oFile);
          return;
        }

        if (_mainData.IsTrace) {
          Trace.WriteLine("\nTS_Nest(" + Group.ToString() + ") START\n", "EvviRix");
        }
        try {
          lastError = _mainData.m_CadShape.Start(tmpFile, oFile);
        } catch {
          ClassUtily.EliminaFile(oFile);
          lastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_UNEXPECTED;
        }

        ClassUtily.EliminaFile(tmpFile);
        tmpFile = String.Empty;

        if (_mainData.IsTrace) {
          Trace.WriteLine("\nTS_Nest STOP:" + lastError.ToString() + "\n", "EvviRix");
        }

        // Problemi con la sagoma
        if (lastError != NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE) {
          ClassUtily.EliminaFile(oFile);
          oFile = String.Empty;

          // Mantengo l'errore per visualizarlo
          LastError = lastError;
          // "No solution" is not treated as a failure; the output file, if any, is still parsed.
          if (LastError != NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE_SOLUTION) return;

          LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE;
        }

        // Eseguo il parse del file di uscita
        if (File.Exists(oFile)) {
          FileStream fs = null;

          // Esegue il parsing del file di uscita
          docXml = new();
          // No external resolver is used while loading the engine result.
          docXml.XmlResolver = null;
          try {
            fs = new FileStream(oFile, FileMode.Open, FileAccess.Read, FileShare.Read);
            docXml.Load(fs);
            fs.Close();
          } catch (Exception) {
            if (fs != null) fs.Close();
            docXml.RemoveAll();
            docXml = null;
            LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_XMLOUT_IOERROR;
            bContinue = false;
          }

          // Abbandono per errore lettura del file di uscita
          if (bContinue) bContinue = SetResult();
          if (bContinue && listPallet != null && listPallet.Count > 0) {
            // Salvo la soluzione come unica (idx=0)
            AddTsSolution(oFile, true);
          } else {
            ClassUtily.EliminaFile(oFile);
          }
        }
      }
    }

    /// <summary>
    /// Ripetizione
    /// </summary>
    void NestingRetry() {
      string oFile;
      NordeLia.Nesting.TYPE_ERROR_NEST lastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE;

      bool bContinue = true;

      // Eseguo il retry
      oFile = ClassUtily.GetTempFile("tsNestIN", _mainData.m_stDirTemp);

      // Avvio il comando di retry
      try {
        lastError = _mainData.m_CadShape.Retry(oFile, false);
      } catch {
        ClassUtily.EliminaFile(oFile);
        lastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_UNEXPECTED;
      }

      if (_mainData.IsTrace) {
        Trace.WriteLine("\nTS_Retry STOP:" + lastError.ToString() + "\n", "EvviRix");
      }

      // Problemi di alimentazione del RETRY
      if (lastError != NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE || !File.Exists(oFile)) {
        ClassUtily.EliminaFile(oFile);
        // Mantengo l'errore per visualizarlo
        LastError = lastError;
        return;
      }

      // Procedo con la soluzione
      FileStream fs = null;

      // Esegue il parsing del file di uscita
      docXml = new();
      docXml.XmlResolver = null;
      try {
        fs = new FileStream(oFile, FileMode.Open, FileAccess.Read, FileShare.Read);
        docXml.Load(fs);
        fs.Close();
      } catch (Exception) {
        if (fs != null) fs.Close();
        docXml.RemoveAll();
        docXml = null;
        LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_XMLOUT_IOERROR;
        bContinue = false;
      }

      // Abbandono per errore lettura del file di uscita
      if (bContinue) bContinue = SetResult();
      if (bContinue && listPallet != null && listPallet.Count > 0) {
        // Salvo in coda alle soluzioni presenti
        AddTsSolution(oFile);
      } else {
        ClassUtily.EliminaFile(oFile);
      }
    }

    /// <summary>
    /// Recupera la soluzione selezionata
    /// </summary>
    void NestingRecover() {
      bool bContinue = true;
      // Recovery moves the current index first, then loads the solution file it points to.
      var oFile = SetSolutionShape(nModeRecover);
      if (!String.IsNullOrEmpty(oFile) && File.Exists(oFile)) {
        FileStream fs = null;

        // Esegue il parsing del file di uscita
        docXml = new();
        docXml.XmlResolver = null;
        try {
          fs = new FileStream(oFile, FileMode.Open, FileAccess.Read, FileShare.Read);
          docXml.Load(fs);
          fs.Close();
        } catch (Exception) {
          if (fs != null) fs.Close();
          docXml.RemoveAll();
          docXml = null;
          LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_XMLOUT_IOERROR;
          bContinue = false;
        }

        // Abbandono per errore lettura del file di uscita
        if (bContinue) bContinue = SetResult();
        return;
      }
    }

    /// <summary>
    /// Evento di attesa
    /// </summary>
    /// <param name="nValue"></param>
    /// <param name="bCancel"></param>
    /// <param name="bPause"></param>
    private void M_CadShape_Progres(int nValue, ref bool bCancel, ref bool bPause) {
      // Stop cancels the engine; a timeout only pauses it.
      if (TimeStop) bCancel = true;
      else if (TimeOut) bPause = true;
    }

    /// <summary>
    /// a seguito della lettura del file documento
    /// traforma e pone nella lista dei pallet le forme vere
    /// </summary>
    /// <returns></returns>
    bool SetResult() {
      if (docXml == null) return false;

      bool bContinue = true;
      int np = 0;               // Numero di pallet della soluzione
      int c = 0;                // Ripetizioni del pallet
      int idR = 0;              // Id letto, idx del rect
      int idx = 0;              // idx del box posizionato
      int idxPal = 0;           // idx del pallet memorizzato
      int nRes;                 // Residuo di lavoro
      double qLx, qLy;          // Lunghezza foglio meno bordi
      int hpSheetId = 0;        // Ultimo Id foglio letto
      int hpPalletIdx = 0;      // Ultimo idx pallet letto
      int hsIdx = 0;            // Idx del foglio in lista
      int hsId = 0;             // Id del foglio
      int hsItem = 0;           // Progressivo del foglio
      // The memo holds one "idxPallet;nIdxSheet;repetition|" entry per Sheet element written, so
      // splitting on '|' gives an array indexed by Sheet Id minus one, with an empty trailing item
      // after the last separator.
      string[] memoSheets = _stTsMemoBin.Split('|');
      ClassSquare.SinglePallet sgPallet = null;   // Pallet corrente
      ClassSquare.NEST_BOX acceptBox = new(); // Dati di uscita

      // Legge il Nodo base
      XmlNode sN = docXml.SelectSingleNode("/Result");
      if (sN == null) {
        LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_XMLOUT_IOERROR;
        bContinue = false;
      } else {
        // Categoria primaria
        XmlNode cP0 = null;
        XmlNode cP1 = null;

        for (cP0 = sN.FirstChild; cP0 != null; cP0 = cP0.NextSibling) {
          if (cP0.NodeType != XmlNodeType.Element) continue;

          if (cP0.Name == "Info") {
            for (cP1 = cP0.FirstChild; cP1 != null; cP1 = cP1.NextSibling) {
              if (cP1.NodeType == XmlNodeType.Element && !String.IsNullOrEmpty(cP1.InnerText)) {
                if (cP1.Name == "Sheet") {
                  // Pallet count is at least 1 even when the text does not parse.
                  np = CadGeos.v2.CadType.CastToInt(cP1.InnerText, 1, 1);  // N° di pallet esistenti
                } else if (cP1.Name == "Timer") {
                  CadGeos.v2.CadType.CastToDbl(cP1.InnerText, 0, 0, 100);
                }
              }
            }
          } else if (cP0.Name == "Sheet") {
            idR = CadGeos.v2.CadType.CastToInt(ClassUtily.LeggiAttributo(cP0, "Id"), 0);
            if (idR < 1) continue;
            c = CadGeos.v2.CadType.CastToInt(ClassUtily.LeggiAttributo(cP0, "Repetition"), 1, 1);
            // Each Sheet Id written to the job file is 1-based and was appended to _stTsMemoBin in
            // the same order, so Id-1 indexes the matching "idxPallet;nIdxSheet;repetition" entry
            // recorded while writing.
            string[] hpLine = memoSheets[idR - 1].Split(';');
            idxPal = CadGeos.v2.CadType.CastToInt(hpLine[0], -1);
            // Sheet data is looked up again only when the Sheet Id or pallet index changes;
            // consecutive result sheets that map to the same input sheet keep hsItem counting up.
            if (hpSheetId < 0 || hpSheetId != idR || hpPalletIdx != idxPal) {
              hpSheetId = idR;
              hpPalletIdx = idxPal;
              hsIdx = CadGeos.v2.CadType.CastToInt(hpLine[1], 0);
              // A non-negative pallet index means this sheet came from a pallet already placed, so
              // its sheet id and progressive are taken from that pallet.
              if (hpPalletIdx >= 0) {
                hsId = _mainData.listNestPallet[hpPalletIdx].nID_Sheet;
                hsItem = _mainData.listNestPallet[hpPalletIdx].nItem_Sheet;
              } else {  // indica che il pallet non è mix
                hsId = listSheet[hsIdx].nItem.nID;
                // For a new sheet the progressive continues after the sheets already used by
                // placed pallets, for example 3 placed items of this sheet give hsItem 4.
                hsItem = 1 + (bComputeMix ? _mainData.listNestPallet.GetSheetItems(hsId, false) : 0);
              }
            }

            sgPallet = new(hsId, hsItem);
            if (sgPallet == null) {
              LastError = NordeLia.Nesting.TYPE_ERROR_NEST.ERR_MEMORY;
              m_strError = "ThreadShape, ClassSquare.SinglePallet sgPallet";
              bContinue = false;
              break;
            }
            sgPallet.nGroup = listSheet[hsIdx].nGroup;
            sgPallet.nRepetition = c;
            sgPallet.bAreSquare = false;
            sgPallet.bAreTrueShape = true;
            qLx = listSheet[hsIdx].nItem.L - _mainData.qsL - _mainData.qsR;
            qLy = listSheet[hsIdx].nItem.H - _mainData.qsB - _mainData.qsT;
            sgPallet.areaSheet = listSheet[hsIdx].nItem.L * listSheet[hsIdx].nItem.H;
            sgPallet.areaSheetNet = qLx * qLy;
            sgPallet.qXmax = CadGeos.v2.CadType.CastToDbl(ClassUtily.LeggiAttributo(cP0, "width"), 0);
            sgPallet.qYmax = CadGeos.v2.CadType.CastToDbl(ClassUtily.LeggiAttributo(cP0, "height"), 0);
            // Percentuale su area netta foglio
            qLx = CadGeos.v2.CadType.CastToDbl(ClassUtily.LeggiAttributo(cP0, "area"), 0);
            // Fill percentage is capped at 100; for example an area of 450000 on a net sheet of
            // 1000 x 500 gives 90.
            sgPallet.areaPerc = Math.Min(100 * qLx / sgPallet.areaSheetNet, 100);
            // The second percentage is measured against the width and height returned for the
            // sheet rather than the net sheet.
            sgPallet.areaPercMax = Math.Min(100 * qLx / (sgPallet.qXmax * sgPallet.qYmax), 100);

            // Girando per nodi figli che contengono la geometria d'uscita
            idx = 1;
            for (cP1 = cP0.FirstChild; cP1 != null; cP1 = cP1.NextSibling) {
              if (cP1.NodeType != XmlNodeType.Element || cP1.Attributes == null) continue;
              if (cP1.Name != "Rect") continue;

              idR = CadGeos.v2.CadType.CastToInt(ClassUtily.LeggiAttributo(cP1, "Id"), 0);
              if (idR < 1) continue;

              acceptBox.Initialize();
              // Rect Ids were written 1-based in listRect order, so subtracting one gives the
              // index into listRect.
              idR--;      // Converte l'ID al valore corrente
              acceptBox.nID = listRect[idR].nItem.nID;
              acceptBox.qX = CadGeos.v2.CadType.CastToDbl(ClassUtily.LeggiAttributo(cP1, "qX"), 0);   // Misura pesizionata per il tool
              acceptBox.qY = CadGeos.v2.CadType.CastToDbl(ClassUtily.LeggiAttributo(cP1, "qY"), 0);
              acceptBox.qAngle = CadGeos.v2.CadType.CastToDbl(ClassUtily.LeggiAttributo(cP1, "qAngle"), 0);
              acceptBox.qXl = CadGeos.v2.CadType.CastToDbl(ClassUtily.LeggiAttributo(cP1, "qXl"), acceptBox.qX);   // Misura pesizionata per il tool
              acceptBox.qYl = CadGeos.v2.CadType.CastToDbl(ClassUtily.LeggiAttributo(cP1, "qYl"), acceptBox.qY);
              acceptBox.qXu = CadGeos.v2.CadType.CastToDbl(ClassUtily.LeggiAttributo(cP1, "qXu"), acceptBox.qXl);   // Misura pesizionata per il tool
              acceptBox.qYu = CadGeos.v2.CadType.CastToDbl(ClassUtily.LeggiAttributo(cP1, "qYu"), acceptBox.qYl);
              acceptBox.inIsle = CadGeos.v2.CadType.CastToBool(ClassUtily.LeggiAttributo(cP1, "isle"), false);

              // Scrivo anche il pezzo nel pallet
              nRes = listRect[idR].Residual;
              if (nRes > 0) listRect[idR].Residual = nRes - 1;
              else {
                nRes = listRect[idR].ResidualAdd;
                if (nRes > 0) listRect[idR].ResidualAdd = (short)(nRes - 1);
              }
              sgPallet.AddBox(acceptBox, idx++);
            }

            if (hpPalletIdx < 0) {    // Aggiorna il residuo dei fogli indipendenti
              nRes = listSheet[hsIdx].Residual;
              if (nRes > 0) listSheet[hsIdx].Residual = nRes - 1;
            }
            listPallet.Add(sgPallet);
            sgPallet = null;

            // Test uscita: pallet della soluzione esauriti
            np--;
            if (np <= 0) break;
            hsItem++;
          }
        }
      }
      return bContinue;
    }

  }
}
