using System;
using System.Collections.Generic;
using System.Linq;
using RalneVo.ClsSquare.CadSquareDef;

namespace RalneVo.ClsSquare {
  /// <summary>
  /// Motore di nesting rettangolare: facciata su ClassDataSquare che controlla la licenza,
  /// inoltra le impostazioni e legge i pallet della soluzione.
  /// </summary>
  internal sealed class ClassSquare {
    ClassDataSquare _data;
    bool _isLicenseKey;
    bool _isLicenseTrueShape;

    #region Tipi annidati
    internal delegate void ProgresDelegate(int nValue, ref bool bCancel, ref bool bPause);
    internal delegate void LicenseDelegate(ref bool bIs, ref bool bIsTs);

    /// <summary>Modo del nesting: solo rettangoli, oppure rettangoli e sagome vere (ThreadShape)</summary>
    internal enum TYPE_NEST { NEST_RCT, NEST_TS };

    /// <summary>Ordinamento dei pezzi: area decrescente, area crescente</summary>
    internal enum TYPE_SORT_NEST { SORT_DIR_EX, SORT_SMALL };

    /// <summary>Tipo della riga: rettangolo, rettangolo con sagoma (file stCustB), rettangolo bordato</summary>
    internal enum TYPE_ROW_NEST { RCT_RCT, RCT_PRG, KNT };

    /// <summary>Maschera di esclusione geometrica della riga (bit)</summary>
    internal enum TYPE_ROW_NO_GEO { NO_MIRROR = 1, NO_ROTATE = 2 };

    /// <summary>Riga pezzo del job</summary>
    internal struct NEST_ROW {
      internal short nID;
      internal bool bON;
      internal TYPE_ROW_NEST rowTipo;
      internal string label;
      internal double L, H, S;              // dimensioni e spessore
      internal int N;                       // quantità (0 = libera)
      internal int Nmax;                    // quantità massima (0 = solo N)
      internal short fiber;                 // materiale
      internal int colore;
      internal short order;
      internal short grain;                 // 0 = nessuna, 1 = lungo L, 2 = lungo H
      internal short rotate;                // 0 = nessuna rotazione, >0 = 90° ammessi
      internal short mask_Nogeo;            // TYPE_ROW_NO_GEO
      internal bool mirror;
      internal string stCustB;              // file della sagoma (RCT_PRG)
      internal double qbL, qbR, qbB, qbT;   // bordature (KNT)
      internal bool bCut, bAutoPair, bAutoGrid, bUseIsle;
      internal double fiTecno;              // offset tecnologico della sagoma
      internal CadGeos.v2.CAD_RECT2D rctMaster;  // ingombro della sagoma nel suo file

      internal void Initialize() {
        nID = 0; bON = true; rowTipo = TYPE_ROW_NEST.RCT_RCT; label = String.Empty;
        L = H = S = 0; N = 0; Nmax = 0; fiber = 0; colore = -1; order = 0; grain = 0; rotate = 0;
        mask_Nogeo = 0; mirror = false; stCustB = String.Empty;
        qbL = qbR = qbB = qbT = 0; bCut = true; bAutoPair = bAutoGrid = bUseIsle = false;
        fiTecno = 0; rctMaster = new();
      }

      // Bordatura sporgente su ciascun lato dell'ingombro; ruotando di 90° CCW attorno all'angolo
      // il lato T va a sinistra, B a destra, L in basso e R in alto. nMode 0 = pezzo come posto.
      internal double ExtraBound_L(int nMode, bool bRotated) => rowTipo != TYPE_ROW_NEST.KNT ? 0 : Math.Abs(bRotated ? qbT : qbL);
      internal double ExtraBound_R(int nMode, bool bRotated) => rowTipo != TYPE_ROW_NEST.KNT ? 0 : Math.Abs(bRotated ? qbB : qbR);
      internal double ExtraBound_B(int nMode, bool bRotated) => rowTipo != TYPE_ROW_NEST.KNT ? 0 : Math.Abs(bRotated ? qbL : qbB);
      internal double ExtraBound_T(int nMode, bool bRotated) => rowTipo != TYPE_ROW_NEST.KNT ? 0 : Math.Abs(bRotated ? qbR : qbT);
    }

    /// <summary>Foglio del job</summary>
    internal struct NEST_SHEET {
      internal short nID;
      internal bool bON;
      internal string label;
      internal double L, H, S;
      internal int N;                       // quantità (0 = libera)
      internal short fiber;
      internal int colore;
      internal short order;
      internal short grain;                 // 0 = nessuna, 1 = lungo L, 2 = lungo H

      internal void Initialize() {
        nID = 0; bON = true; label = String.Empty; L = H = S = 0; N = 0;
        fiber = 0; colore = -1; order = 0; grain = 0;
      }
    }

    /// <summary>Pezzo posizionato: qX,qY angolo basso-sinistro dell'ingombro</summary>
    internal struct NEST_BOX {
      internal short nID;
      internal double qX, qY, qAngle;
      internal double qXl, qYl, qXu, qYu;   // ingombro occupato (basso-sinistra, alto-destra)
      internal bool inIsle;
      internal bool rotation;               // ruotato di 90° CCW attorno a qX,qY

      internal void Initialize() {
        nID = 0; qX = qY = qAngle = 0; qXl = qYl = qXu = qYu = 0; inIsle = false; rotation = false;
      }
    }

    internal class SingleRow {
      internal NEST_ROW nItem;
      internal short nGroup;
      internal int Residual;                // pezzi ancora da porre
      internal int ResidualAdd;             // pezzi oltre N fino a Nmax

      internal SingleRow() { nItem.Initialize(); }
      internal SingleRow(NEST_ROW row, short group) {
        Initialize(row);
        nGroup = group;
      }
      internal void Initialize(NEST_ROW row) {
        nItem = row;
        Residual = row.N;
        ResidualAdd = row.Nmax;
      }
    }

    internal class SingleSheet {
      internal NEST_SHEET nItem;
      internal short nGroup;
      internal int Residual;                // fogli ancora disponibili

      internal SingleSheet(NEST_SHEET sheet, short group) {
        nItem = sheet;
        nGroup = group;
        Residual = sheet.N;
      }
    }

    internal class SingleBox {
      internal NEST_BOX nItem;
      internal int nIdx;                    // progressivo nel pallet
      internal SingleBox(NEST_BOX box, int idx) { nItem = box; nIdx = idx; }
    }

    /// <summary>Un foglio della soluzione con i suoi pezzi</summary>
    internal class SinglePallet {
      internal int nID_Sheet, nItem_Sheet;  // Id del foglio e suo progressivo (1..)
      internal short nGroup;
      internal int nRepetition = 1;
      internal bool bAreSquare = true, bAreTrueShape, bCopyPreview;   // bCopyPreview = uguale al precedente
      internal double areaSheet, areaSheetNet, qXmax, qYmax, areaPerc, areaPercMax;
      internal List<SingleBox> listBox = new();

      internal SinglePallet(int idSheet, int itemSheet) {
        nID_Sheet = idSheet;
        nItem_Sheet = itemSheet;
      }
      internal void AddBox(NEST_BOX box, int idx) => listBox.Add(new SingleBox(box, idx));
    }

    internal class ListaRow : List<SingleRow> {
      internal ListaRow(int capacity) : base(capacity) { }
      /// <summary>Riga per Id</summary>
      internal NEST_ROW GetItem(int id) {
        int i = FindIndex(x => x.nItem.nID == id);
        return i < 0 ? default : this[i].nItem;
      }
    }

    internal class ListaSheet : List<SingleSheet> {
      internal ListaSheet(int capacity) : base(capacity) { }
    }

    internal class ListaPallet : List<SinglePallet> {
      internal ListaPallet(int capacity) : base(capacity) { }
      /// <summary>
      /// bUsed: fogli di quell'Id già usati; altrimenti l'ultimo progressivo assegnato a quell'Id.
      /// </summary>
      internal int GetSheetItems(int idSheet, bool bUsed) {
        int n = 0;
        foreach (var p in this) {
          if (p.nID_Sheet != idSheet) continue;
          if (bUsed) n += p.nRepetition;
          else n = Math.Max(n, p.nItem_Sheet + p.nRepetition - 1);
        }
        return n;
      }
    }
    #endregion

    #region Eventi
    internal event ProgresDelegate Progres;
    internal event LicenseDelegate License;

    void OnProgres(int nValue, ref bool bCancel, ref bool bPause) {
      Progres?.Invoke(nValue, ref bCancel, ref bPause);
    }
    #endregion

    internal ClassSquare() {
      _data = new ClassDataSquare();
      _data.Progres += OnProgres;
    }

    #region Impostazioni
    /// <summary>
    /// Ogni lettura richiede la licenza all'evento; senza gestore resta l'ultimo valore impostato.
    /// </summary>
    internal bool IsLicenseKey {
      get {
        License?.Invoke(ref _isLicenseKey, ref _isLicenseTrueShape);
        return _isLicenseKey;
      }
      set => _isLicenseKey = value;
    }
    internal bool IsLicenseTrueShape { get => _isLicenseTrueShape; set => _isLicenseTrueShape = value; }
    internal TYPE_NEST ShapeNesting { get; set; } = TYPE_NEST.NEST_RCT;

    /// <summary>Definizione dei ritagli (sfridi) riutilizzabili: dimensioni minime, area, abilitazione, quantità</summary>
    internal void InitializeScrup(double qMinL, double qMinH, double qMinArea, double qMaxArea, bool bEnable, int nMax) {
      _data.scrup = new[] { qMinL, qMinH, qMinArea, qMaxArea };
      _data.bScrup = bEnable;
      _data.nScrup = nMax;
    }

    internal bool MatchZeta { get => _data.bMatchZeta; set => _data.bMatchZeta = value; }
    internal bool MatchType { get => _data.bMatchType; set => _data.bMatchType = value; }
    internal bool MatchColor { get => _data.bMatchColor; set => _data.bMatchColor = value; }
    internal int LevelNesting { get => _data.nLevel; set => _data.nLevel = Math.Max(1, value); }
    internal bool ExplodeSheetRepetition { get; set; }
    internal bool IsTrace { get => _data.IsTrace; set => _data.IsTrace = value; }
    internal string DirectoryTemp { get => _data.m_stDirTemp; set => _data.m_stDirTemp = value; }
    internal int TimerProgres { get => _data.TimerProgres; set => _data.TimerProgres = Math.Max(0, value); }
    internal int TimeNesting { get => _data.TimeNesting; set => _data.TimeNesting = Math.Max(0, value); }
    internal double FiTool { get => _data.qfiTool; set => _data.qfiTool = value; }
    internal double OverrunBorder { get => _data.m_borderOverrun; set => _data.m_borderOverrun = value; }
    internal short UnitPiece { get => _data.UnitPiece; set => _data.UnitPiece = value; }
    internal bool OverrunPolygon { get => _data.bOverrunPolygon; set => _data.bOverrunPolygon = value; }
    internal bool OverrunSheet { get => _data.bOverrunSheet; set => _data.bOverrunSheet = value; }
    internal double MarginInner { get => _data.qsInner; set => _data.qsInner = value; }
    internal double MarginLeft { get => _data.qsL; set => _data.qsL = value; }
    internal double MarginRight { get => _data.qsR; set => _data.qsR = value; }
    internal double MarginBottom { get => _data.qsB; set => _data.qsB = value; }
    internal double MarginTop { get => _data.qsT; set => _data.qsT = value; }
    internal double SolutionMaxScrap { get => _data.qMaxScrap; set => _data.qMaxScrap = value; }
    internal double SolutionExpected { get => _data.qExpected; set => _data.qExpected = value; }
    internal bool ExtraFiller { get => _data.bExtraFiller; set => _data.bExtraFiller = value; }
    internal bool PlaceSmallInner { get => _data.bPlaceSmallInner; set => _data.bPlaceSmallInner = value; }
    internal bool AutomaticGrid { get => _data.bAutoGrid; set => _data.bAutoGrid = value; }
    internal bool OrderRect { get => _data.bUseOrder; set => _data.bUseOrder = value; }
    internal bool OrderSheet { get => _data.bUseOrderSheet; set => _data.bUseOrderSheet = value; }
    internal short Direction { get => _data.nDirection; set => _data.nDirection = value; }
    internal short Corner { get => _data.nCorner; set => _data.nCorner = value; }
    internal TYPE_SORT_NEST SortRect { get => _data.sortRect; set => _data.sortRect = value; }
    #endregion

    #region Lavoro
    /// <summary>Nuovo lavoro: elimina righe, fogli e soluzione; con bInitSettings anche le impostazioni</summary>
    internal void FileNew(bool bInitSettings) {
      Clear(bInitSettings);
      _data.listRect.Clear();
      _data.listSheet.Clear();
    }

    /// <summary>Elimina la soluzione; con bInitSettings riporta le impostazioni ai valori iniziali</summary>
    internal void Clear(bool bInitSettings) {
      _data.listNestPallet = null;
      _data.bOutTime = false;
      if (bInitSettings) _data.InitSettings();
    }

    internal bool AddRow(NEST_ROW row) {
      _data.listRect.Add(new SingleRow(row, 0));
      return true;
    }

    internal bool AddSheet(NEST_SHEET sheet) {
      _data.listSheet.Add(new SingleSheet(sheet, 0));
      return true;
    }

    /// <summary>
    /// Calcolo sincrono del nesting sul thread chiamante.
    /// </summary>
    internal NordeLia.Nesting.TYPE_ERROR_NEST Compute() {
      Clear(false);
      if (!IsLicenseKey) return NordeLia.Nesting.TYPE_ERROR_NEST.ERR_LICENSE;
      var err = _data.SetGroups();
      if (err != NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE) return err;
      // Le righe a sagoma vanno a ThreadShape solo nel modo sagome vere con la sua licenza
      bool bTs = ShapeNesting != TYPE_NEST.NEST_RCT && _isLicenseTrueShape
        && _data.listRect.Any(x => x.nGroup >= 0 && x.nItem.rowTipo == TYPE_ROW_NEST.RCT_PRG);
      err = _data.Compute(bTs);
      if (err == NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE && bTs) err = ComputeShape();
      if (err != NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE) {
        _data.listNestPallet = null;
        return err;
      }
      return IsNested ? err : NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE_SOLUTION;
    }

    /// <summary>
    /// Sagome vere: ThreadShape passa le righe a sagoma al motore ClassShape, con i pallet già posti
    /// come ingombri, e i suoi pallet si uniscono alla soluzione (le ripetizioni come copie).
    /// </summary>
    NordeLia.Nesting.TYPE_ERROR_NEST ComputeShape() {
      if (_data.m_CadShape == null) _data.m_CadShape = new ClsShape.ClassShape();
      _data.m_CadShape.IsLicenseKey = _isLicenseTrueShape;
      _data.m_CadShape.DirectoryTemp = _data.m_stDirTemp;
      _data.m_CadShape.TimerProgres = _data.TimerProgres;
      _data.m_CadShape.Progres += OnProgres;
      var ts = new ThreadShape(ref _data);
      if (ts.InitNesting(false, -1, _data.TimeNesting)) ts.StartThread();
      _data.m_CadShape.Progres -= OnProgres;
      if (ts.LastError != NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE) return ts.LastError;
      foreach (var p in ts.listPallet ?? new ListaPallet(0)) {
        for (int k = 0; k < p.nRepetition; k++) {
          var q = _data.listNestPallet.Find(x => x.nID_Sheet == p.nID_Sheet && x.nItem_Sheet == p.nItem_Sheet + k);
          if (q == null) {
            q = new SinglePallet(p.nID_Sheet, p.nItem_Sheet + k) {
              nGroup = p.nGroup, bAreSquare = false, bCopyPreview = k > 0, areaSheet = p.areaSheet, areaSheetNet = p.areaSheetNet
            };
            _data.listNestPallet.Add(q);
          }
          q.bAreTrueShape = true;
          q.listBox.AddRange(p.listBox);
          q.areaPerc = Math.Min(100, q.areaPerc + p.areaPerc);
          q.qXmax = Math.Max(q.qXmax, p.qXmax);
          q.qYmax = Math.Max(q.qYmax, p.qYmax);
        }
      }
      return NordeLia.Nesting.TYPE_ERROR_NEST.ERR_NONE;
    }
    #endregion

    #region Risultati
    internal bool IsNested => _data.listNestPallet != null && _data.listNestPallet.Count > 0;
    internal bool TimeOut => _data.bOutTime;
    internal double SolutionUtilization => _data.Utilization();
    internal int NumPallet => View().Count;

    /// <summary>Indici in listNestPallet dei pallet riportati: le copie uguali si contano nella ripetizione del primo</summary>
    List<int> View() {
      var view = new List<int>();
      if (_data.listNestPallet == null) return view;
      for (int i = 0; i < _data.listNestPallet.Count; i++) {
        if (ExplodeSheetRepetition || !_data.listNestPallet[i].bCopyPreview || view.Count == 0) view.Add(i);
      }
      return view;
    }

    internal bool GetPallet(int nPallet, ref int idSheet, ref int itemSheet, ref double areaPercent, ref int nParts, ref bool bPallet, ref int nRepeat) {
      var view = View();
      if (nPallet < 0 || nPallet >= view.Count) return false;
      var p = _data.listNestPallet[view[nPallet]];
      idSheet = p.nID_Sheet;
      itemSheet = p.nItem_Sheet;
      areaPercent = p.areaPerc;
      nParts = p.listBox.Count;
      bPallet = p.bAreSquare;
      nRepeat = p.nRepetition;
      if (!ExplodeSheetRepetition) {
        for (int i = view[nPallet] + 1; i < _data.listNestPallet.Count && _data.listNestPallet[i].bCopyPreview; i++) nRepeat += _data.listNestPallet[i].nRepetition;
      }
      return true;
    }

    internal bool GetPallet(int nPallet, int nBox, ref NEST_BOX box) {
      var view = View();
      if (nPallet < 0 || nPallet >= view.Count) return false;
      var p = _data.listNestPallet[view[nPallet]];
      if (nBox < 0 || nBox >= p.listBox.Count) return false;
      box = p.listBox[nBox].nItem;
      return true;
    }

    internal bool GetRow(int nID, ref NEST_ROW row) {
      int i = _data.listRect.FindIndex(x => x.nItem.nID == nID);
      if (i < 0) return false;
      row = _data.listRect[i].nItem;
      return true;
    }
    #endregion
  }
}
