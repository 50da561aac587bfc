using System;
using System.Linq;
using RalneVo.ClsShape;
using static RalneVo.ClsSquare.ClassSquare;

namespace RalneVo.ClsSquare.CadSquareDef {
  /// <summary>
  /// Dati del nesting rettangolare: impostazioni, righe, fogli e pallet della soluzione.
  /// </summary>
  internal partial class ClassDataSquare {
    // Job
    internal ListaRow listRect = new(20);           // Righe pezzi (con gruppo)
    internal ListaSheet listSheet = new(20);        // Fogli (con gruppo)
    internal ListaPallet listNestPallet;            // Soluzione: un pallet per foglio usato

    // Impostazioni (unità dei pezzi, utensile e sporgenza in mm)
    internal short unit;                            // 0 = mm, 1 = pollici
    internal double qfiTool, m_borderOverrun;
    internal double qsInner, qsL, qsR, qsB, qsT;    // distanza fra pezzi e margini del foglio
    internal bool bMatchZeta, bMatchType, bMatchColor;
    internal bool bUseOrder, bUseOrderSheet;        // usa l'ordine delle righe / dei fogli
    internal short nDirection, nCorner;             // 0 = orizzontale, 1 = verticale; angolo 0 = LL, 1 = UL, 2 = LR, 3 = UR
    internal TYPE_SORT_NEST sortRect;
    internal int nLevel;                            // livello di ricerca
    internal bool bOverrunPolygon, bOverrunSheet, bExtraFiller, bPlaceSmallInner, bAutoGrid;
    internal double qMaxScrap, qExpected;
    internal double[] scrup;                        // ritagli
    internal bool bScrup;
    internal int nScrup;
    internal bool IsTrace;
    internal string m_stDirTemp;
    internal int TimerProgres, TimeNesting;         // secondi (0 = nessun avviso / nessun limite)

    // Sagome vere (ThreadShape)
    internal ClassShape m_CadShape;
    internal short qAnyAngle = 0;                   // 0 = solo 90°
    internal bool bRctMinimize = true;
    internal long mask_ThreadAffinity = 0;

    // Stato del calcolo
    internal bool bOutTime;                         // fermato dal tempo limite

    internal short UnitPiece { get => unit; set => unit = value; }

    internal ClassDataSquare() {
      InitSettings();
    }

    /// <summary>Valori iniziali delle impostazioni</summary>
    internal void InitSettings() {
      unit = 0; qfiTool = 0; m_borderOverrun = 0.1;
      qsInner = qsL = qsR = qsB = qsT = 0;
      bMatchZeta = bMatchType = bMatchColor = true;
      bUseOrder = bUseOrderSheet = true;
      nDirection = nCorner = 0;
      sortRect = TYPE_SORT_NEST.SORT_DIR_EX;
      nLevel = 3;
      bOverrunPolygon = bExtraFiller = bPlaceSmallInner = false;
      bOverrunSheet = bAutoGrid = true;
      qMaxScrap = 2.5; qExpected = 75.0;
      scrup = new double[4]; bScrup = false; nScrup = 0;
      m_stDirTemp = String.Empty;
      TimerProgres = 8; TimeNesting = 30;
    }

    internal int NumRow => listRect.Count;
    internal int NumSheet => listSheet.Count;

    internal bool GetIdxRow(int i, ref NEST_ROW row, ref short nGroup) {
      if (i < 0 || i >= listRect.Count) return false;
      row = listRect[i].nItem;
      nGroup = listRect[i].nGroup;
      return true;
    }

    internal bool GetIdxSheet(int i, ref NEST_SHEET sheet, ref short nGroup) {
      if (i < 0 || i >= listSheet.Count) return false;
      sheet = listSheet[i].nItem;
      nGroup = listSheet[i].nGroup;
      return true;
    }

    /// <summary>True se nel gruppo c'è una riga attiva di quel tipo (con bQty solo a quantità definita)</summary>
    internal bool IsRowTip(TYPE_ROW_NEST tipo, short nGroup, bool bQty) {
      return listRect.Any(x => x.nItem.bON && x.nItem.rowTipo == tipo && x.nGroup == nGroup && (!bQty || x.nItem.N > 0));
    }

    /// <summary>Area dei pezzi posti sull'area netta dei fogli usati, in %</summary>
    internal double Utilization() {
      if (listNestPallet == null || listNestPallet.Count == 0) return 0;
      double net = listNestPallet.Sum(p => p.areaSheetNet * p.nRepetition);
      return net <= 0 ? 0 : Math.Min(100, listNestPallet.Sum(p => p.areaPerc * p.areaSheetNet * p.nRepetition) / net);
    }
  }
}
