using System;
using System.Collections.Generic;
using System.Linq;
using RalneVo.ClassCommon;
using static RalneVo.ClsSquare.ClassSquare;
using TYPE_ERROR_NEST = NordeLia.Nesting.TYPE_ERROR_NEST;

namespace RalneVo.ClsSquare.CadSquareDef {
  /// <summary>
  /// Calcolo del nesting rettangolare: raggruppa righe e fogli, riempie un foglio alla volta
  /// (rettangoli liberi massimi) e prova più ordinamenti e regole tenendo la soluzione migliore.
  /// </summary>
  internal partial class ClassDataSquare {
    ClassStartStop _timeAbs = new();
    ClassStartStop _timeLoc = new();
    bool bComputeCancel, bComputePause;
    double epsQuote;
    int nVariant, nVariantDone;             // varianti totali / eseguite (avanzamento)

    struct RCT { internal double X, Y, W, H; }

    /// <summary>Riga in lavoro: pezzi richiesti, extra fino a Nmax, quantità libera</summary>
    sealed class Item {
      internal SingleRow row;
      internal int need, extra;
      internal bool free;
      internal double Area => row.nItem.L * row.nItem.H;
    }

    /// <summary>Pezzo posto nel riferimento di riempimento (x lungo la direzione)</summary>
    struct Place {
      internal Item item;
      internal double x, y, w, h;           // ingombro con bordature, senza distanza fra pezzi
      internal bool rot;
    }

    /// <summary>Un foglio riempito, prima di entrare nella soluzione</summary>
    sealed class Layout {
      internal SingleSheet sheet;
      internal List<Place> places = new();
      internal double reqArea, addArea;
    }

    /// <summary>Soluzione di un gruppo con i criteri di confronto</summary>
    sealed class Solution {
      internal List<Layout> layouts = new();
      internal double reqArea, addArea, sheetArea, lastExtent;

      internal bool Better(Solution o) {
        if (o == null) return true;
        if (Math.Abs(reqArea - o.reqArea) > 1e-6) return reqArea > o.reqArea;
        if (Math.Abs(sheetArea - o.sheetArea) > 1e-6) return sheetArea < o.sheetArea;
        if (Math.Abs(addArea - o.addArea) > 1e-6) return addArea > o.addArea;
        return lastExtent < o.lastExtent - 1e-6;
      }
    }

    /// <summary>
    /// Rettangoli liberi massimi di un foglio: ogni posizionamento li taglia e rimuove quelli contenuti.
    /// </summary>
    sealed class FreeArea {
      List<RCT> free = new();

      internal FreeArea(double w, double h) { free.Add(new RCT { W = w, H = h }); }

      /// <summary>Migliore posizione per w x h con la regola (0 lato corto, 1 area, 2 lato lungo, 3 basso-sinistra)</summary>
      internal bool Find(double w, double h, int rule, ref double x, ref double y, ref double s1, ref double s2) {
        bool bFound = false;
        foreach (var f in free) {
          if (w > f.W + 1e-9 || h > f.H + 1e-9) continue;
          double dw = f.W - w, dh = f.H - h, a, b;
          switch (rule) {
            case 0: a = Math.Min(dw, dh); b = Math.Max(dw, dh); break;
            case 1: a = f.W * f.H - w * h; b = Math.Min(dw, dh); break;
            case 2: a = Math.Max(dw, dh); b = Math.Min(dw, dh); break;
            default: a = f.Y + h; b = f.X; break;
          }
          if (!bFound || Less(a, b, f.Y, f.X, s1, s2, y, x)) {
            bFound = true;
            s1 = a; s2 = b; x = f.X; y = f.Y;
          }
        }
        return bFound;
      }

      // A parità si preferisce il punto più basso, poi il più a sinistra (direzione di riempimento)
      internal static bool Less(double a1, double a2, double a3, double a4, double b1, double b2, double b3, double b4) {
        if (Math.Abs(a1 - b1) > 1e-9) return a1 < b1;
        if (Math.Abs(a2 - b2) > 1e-9) return a2 < b2;
        if (Math.Abs(a3 - b3) > 1e-9) return a3 < b3;
        return a4 < b4 - 1e-9;
      }

      internal void Place(double x, double y, double w, double h) {
        var add = new List<RCT>();
        for (int i = free.Count - 1; i >= 0; i--) {
          var f = free[i];
          if (x >= f.X + f.W - 1e-9 || x + w <= f.X + 1e-9 || y >= f.Y + f.H - 1e-9 || y + h <= f.Y + 1e-9) continue;
          free.RemoveAt(i);
          if (x > f.X + 1e-9) add.Add(new RCT { X = f.X, Y = f.Y, W = x - f.X, H = f.H });
          if (x + w < f.X + f.W - 1e-9) add.Add(new RCT { X = x + w, Y = f.Y, W = f.X + f.W - x - w, H = f.H });
          if (y > f.Y + 1e-9) add.Add(new RCT { X = f.X, Y = f.Y, W = f.W, H = y - f.Y });
          if (y + h < f.Y + f.H - 1e-9) add.Add(new RCT { X = f.X, Y = y + h, W = f.W, H = f.Y + f.H - y - h });
        }
        free.AddRange(add);
        // Elimina i rettangoli contenuti in altri
        for (int i = free.Count - 1; i >= 0; i--) {
          for (int j = 0; j < free.Count; j++) {
            if (i == j) continue;
            RCT a = free[i], b = free[j];
            if (a.X >= b.X - 1e-9 && a.Y >= b.Y - 1e-9 && a.X + a.W <= b.X + b.W + 1e-9 && a.Y + a.H <= b.Y + b.H + 1e-9) {
              free.RemoveAt(i);
              break;
            }
          }
        }
      }
    }

    internal delegate void ProgresDelegate(int nValue, ref bool bCancel, ref bool bPause);
    internal event ProgresDelegate Progres;

    /// <summary>
    /// Raggruppa righe e fogli secondo materiale, colore e spessore (quelli abilitati): i fogli uguali
    /// al primo di un gruppo ne fanno parte, ogni riga va nel gruppo del primo foglio compatibile.
    /// </summary>
    internal TYPE_ERROR_NEST SetGroups() {
      epsQuote = 0.1 * (unit == 0 ? 1.0 : 1 / CadGeos.MyMath.InchMM);
      short nGroups = 0;
      foreach (var r in listRect) r.nGroup = -1;
      foreach (var s in listSheet) s.nGroup = -1;
      if (!listRect.Any(x => x.nItem.bON && x.nItem.L >= epsQuote && x.nItem.H >= epsQuote)) return TYPE_ERROR_NEST.ERR_RECT_EMPTY;
      for (int i = 0; i < listSheet.Count; i++) {
        var s = listSheet[i].nItem;
        if (!s.bON || s.L - qsL - qsR < epsQuote || s.H - qsB - qsT < epsQuote) continue;
        int j = listSheet.FindIndex(0, i, x => x.nGroup >= 0 && Match(x.nItem.fiber, x.nItem.colore, x.nItem.S, s.fiber, s.colore, s.S));
        listSheet[i].nGroup = j < 0 ? nGroups++ : listSheet[j].nGroup;
      }
      if (nGroups == 0) return TYPE_ERROR_NEST.ERR_SHEET_EMPTY;
      foreach (var r in listRect) {
        var n = r.nItem;
        if (!n.bON || n.L < epsQuote || n.H < epsQuote) continue;
        int j = listSheet.FindIndex(x => x.nGroup >= 0 && Match(x.nItem.fiber, x.nItem.colore, x.nItem.S, n.fiber, n.colore, n.S));
        if (j >= 0) r.nGroup = listSheet[j].nGroup;
      }
      return listRect.Any(x => x.nGroup >= 0) ? TYPE_ERROR_NEST.ERR_NONE : TYPE_ERROR_NEST.ERR_SHEET_MATCH;
    }

    bool Match(short f1, int c1, double s1, short f2, int c2, double s2) {
      return (!bMatchType || f1 == f2) && (!bMatchColor || c1 == c2) && (!bMatchZeta || Math.Abs(s1 - s2) <= epsQuote);
    }

    /// <summary>
    /// Nesting rettangolare delle righe dei gruppi (con bSkipShape escluse quelle a sagoma, lasciate a
    /// ThreadShape). Il risultato va in listNestPallet; ERR_RESET se annullato.
    /// </summary>
    internal TYPE_ERROR_NEST Compute(bool bSkipShape) {
      listNestPallet = new(20);
      bOutTime = bComputeCancel = bComputePause = false;
      _timeAbs.StartTime(TimeNesting);
      _timeLoc.StartTime(0);

      var groups = listRect.Where(x => x.nGroup >= 0 && (!bSkipShape || x.nItem.rowTipo != TYPE_ROW_NEST.RCT_PRG)).Select(x => x.nGroup).Distinct().ToList();
      int nKeys = Math.Min(Math.Max(nLevel, 1), 4);
      nVariant = groups.Count * nKeys * 4;
      nVariantDone = 0;
      foreach (short g in groups) {
        var items = listRect.Where(x => x.nGroup == g && (!bSkipShape || x.nItem.rowTipo != TYPE_ROW_NEST.RCT_PRG))
          .Select(x => new Item { row = x, free = x.nItem.N <= 0 }).ToList();
        var sheets = listSheet.Where(x => x.nGroup == g).ToList();
        if (bUseOrderSheet) sheets = sheets.OrderBy(x => x.nItem.order).ToList();
        Solution best = null;
        for (int k = 0; k < nKeys && !bComputeCancel; k++) {
          var order = Sort(items, k);
          for (int rule = 0; rule < 4; rule++) {
            // Scaduto il tempo o in pausa si completa solo la prima prova del gruppo
            if (best != null && (bOutTime || bComputePause)) break;
            var sol = Solve(items, order, sheets, rule, best != null);
            if (bComputeCancel) break;
            if (sol.Better(best)) best = sol;
            nVariantDone++;
            Tick();
          }
        }
        if (bComputeCancel) {
          listNestPallet = null;
          return TYPE_ERROR_NEST.ERR_RESET;
        }
        AddSolution(best, g);
      }
      return TYPE_ERROR_NEST.ERR_NONE;
    }

    /// <summary>Avviso di avanzamento ogni TimerProgres secondi e controllo del tempo limite</summary>
    void Tick() {
      if (TimerProgres > 0 && _timeLoc.StopTime() >= TimerProgres) {
        Progres?.Invoke(nVariant > 0 ? 100 * nVariantDone / nVariant : 0, ref bComputeCancel, ref bComputePause);
        _timeLoc.StartTime(0);
      }
      if (TimeNesting > 0 && _timeAbs.StopTime() >= TimeNesting) bOutTime = true;
    }

    /// <summary>Ordine delle righe: ordine utente (se usato), poi il criterio k secondo SortRect</summary>
    List<Item> Sort(List<Item> items, int k) {
      double sign = sortRect == TYPE_SORT_NEST.SORT_SMALL ? 1 : -1;
      Func<Item, double> key = k switch {
        0 => x => x.Area,
        1 => x => Math.Max(x.row.nItem.L, x.row.nItem.H),
        2 => x => x.row.nItem.L + x.row.nItem.H,
        _ => x => nDirection == 0 ? x.row.nItem.H : x.row.nItem.L
      };
      return items.OrderBy(x => bUseOrder ? x.row.nItem.order : 0).ThenBy(x => sign * key(x)).ThenBy(x => sign * x.Area).ToList();
    }

    /// <summary>Una prova completa del gruppo: fogli uno dopo l'altro finché restano pezzi richiesti</summary>
    Solution Solve(List<Item> items, List<Item> order, List<SingleSheet> sheets, int rule, bool bCanAbort) {
      var sol = new Solution();
      foreach (var it in items) {
        it.need = it.row.nItem.N;
        it.extra = it.free ? 0 : Math.Max(0, it.row.nItem.Nmax - it.row.nItem.N);
      }
      var supply = sheets.ToDictionary(x => x, x => x.nItem.N);
      bool onlyFree = items.All(x => x.free);
      for (; ; ) {
        if (!items.Any(x => x.need > 0)) {
          // Solo quantità libere: un foglio, oppure tutti i fogli a quantità definita
          if (!onlyFree || (sol.layouts.Count > 0 && !sheets.Any(x => x.nItem.N > 0 && supply[x] > 0))) break;
        }
        Layout lay = null;
        foreach (var sh in sheets) {
          if (sh.nItem.N > 0 && supply[sh] <= 0) continue;
          var l = Fill(sh, order, rule);
          if (l == null || (onlyFree ? l.places.Count == 0 : l.reqArea <= 0)) continue;
          if (lay == null || Fitness(l) > Fitness(lay) + 1e-9) lay = l;
          if (bUseOrderSheet) break;
        }
        if (lay == null) break;
        foreach (var p in lay.places) {
          if (p.item.need > 0) p.item.need--;
          else if (p.item.extra > 0) p.item.extra--;
        }
        if (lay.sheet.nItem.N > 0) supply[lay.sheet]--;
        sol.layouts.Add(lay);
        sol.reqArea += lay.reqArea;
        sol.addArea += lay.addArea;
        sol.sheetArea += NetArea(lay.sheet);
        if (onlyFree && lay.sheet.nItem.N <= 0) break;
        Tick();
        if (bComputeCancel || ((bOutTime || bComputePause) && bCanAbort)) break;
      }
      if (sol.layouts.Count > 0) {
        var last = sol.layouts[sol.layouts.Count - 1].places;
        sol.lastExtent = last.Max(p => p.x + p.w) * last.Max(p => p.y + p.h);
      }
      return sol;
    }

    // Resa del foglio: pezzi richiesti (o, se non ce ne sono, gli altri) sull'area netta
    double Fitness(Layout l) => (l.reqArea > 0 ? l.reqArea : l.addArea) / NetArea(l.sheet);

    double NetArea(SingleSheet sh) => (sh.nItem.L - qsL - qsR) * (sh.nItem.H - qsB - qsT);

    /// <summary>
    /// Riempie un foglio nel riferimento di riempimento (trasposto se la direzione è verticale):
    /// prima i pezzi richiesti, poi gli extra fino a Nmax e le quantità libere.
    /// </summary>
    Layout Fill(SingleSheet sh, List<Item> order, int rule) {
      double sp = Math.Max(0, qsInner);
      double wn = sh.nItem.L - qsL - qsR, hn = sh.nItem.H - qsB - qsT;
      bool bTrasp = nDirection != 0;
      var area = new FreeArea((bTrasp ? hn : wn) + sp, (bTrasp ? wn : hn) + sp);
      var lay = new Layout { sheet = sh };
      for (int pass = 0; pass < 2; pass++) {
        foreach (var it in order) {
          int n = pass == 0 ? it.need : (it.free ? int.MaxValue : it.extra);
          for (int c = 0; c < n; c++) {
            double x = 0, y = 0, bx = 0, by = 0, s1 = 0, s2 = 0, b1 = 0, b2 = 0, bw = 0, bh = 0;
            bool bRot = false, bOk = false;
            for (int o = 0; o < 2; o++) {
              if (!CanOrient(it.row.nItem, sh.nItem, o == 1)) continue;
              var r = it.row.nItem;
              bool rot = o == 1;
              double w = (rot ? r.H : r.L) + r.ExtraBound_L(0, rot) + r.ExtraBound_R(0, rot);
              double h = (rot ? r.L : r.H) + r.ExtraBound_B(0, rot) + r.ExtraBound_T(0, rot);
              if (bTrasp) (w, h) = (h, w);
              if (!area.Find(w + sp, h + sp, rule, ref x, ref y, ref s1, ref s2)) continue;
              if (!bOk || FreeArea.Less(s1, s2, y, x, b1, b2, by, bx)) {
                bOk = true; bRot = rot; bx = x; by = y; b1 = s1; b2 = s2; bw = w; bh = h;
              }
            }
            if (!bOk) break;
            area.Place(bx, by, bw + sp, bh + sp);
            lay.places.Add(new Place { item = it, x = bx, y = by, w = bw, h = bh, rot = bRot });
            if (pass == 0) lay.reqArea += it.Area;
            else lay.addArea += it.Area;
          }
        }
      }
      return lay;
    }

    /// <summary>
    /// Orientamento ammesso: ruotato solo se la riga lo consente; con venatura su riga e foglio la
    /// venatura del pezzo deve seguire quella del foglio (1 = lungo L/X, 2 = lungo H/Y).
    /// </summary>
    static bool CanOrient(NEST_ROW r, NEST_SHEET s, bool rot) {
      if (rot && r.rotate <= 0) return false;
      if (r.grain <= 0 || s.grain <= 0) return true;
      return (r.grain == s.grain) != rot;
    }

    /// <summary>
    /// Porta i fogli della soluzione del gruppo nei pallet: coordinate del foglio secondo direzione e
    /// angolo di partenza, progressivo per Id foglio, copie uguali alla precedente segnate bCopyPreview.
    /// </summary>
    void AddSolution(Solution sol, short g) {
      if (sol == null) return;
      foreach (var lay in sol.layouts) {
        var sh = lay.sheet.nItem;
        double wn = sh.L - qsL - qsR, hn = sh.H - qsB - qsT, area = 0;
        var pal = new SinglePallet(sh.nID, listNestPallet.GetSheetItems(sh.nID, false) + 1) {
          nGroup = g, areaSheet = sh.L * sh.H, areaSheetNet = wn * hn
        };
        int idx = 1;
        foreach (var p in lay.places) {
          var r = p.item.row.nItem;
          double x = p.x, y = p.y, w = p.w, h = p.h;
          if (nDirection != 0) { (x, y) = (y, x); (w, h) = (h, w); }
          if (nCorner >= 2) x = wn - x - w;
          if (nCorner == 1 || nCorner == 3) y = hn - y - h;
          var box = new NEST_BOX();
          box.Initialize();
          box.nID = r.nID;
          box.rotation = p.rot;
          box.qAngle = p.rot ? 90 : 0;
          box.qXl = qsL + x; box.qYl = qsB + y;
          box.qXu = box.qXl + w; box.qYu = box.qYl + h;
          box.qX = box.qXl + r.ExtraBound_L(0, p.rot);
          box.qY = box.qYl + r.ExtraBound_B(0, p.rot);
          pal.AddBox(box, idx++);
          area += r.L * r.H;
          pal.qXmax = Math.Max(pal.qXmax, box.qXu);
          pal.qYmax = Math.Max(pal.qYmax, box.qYu);
        }
        pal.areaPerc = Math.Min(100, 100 * area / pal.areaSheetNet);
        pal.areaPercMax = Math.Min(100, 100 * area / (pal.qXmax * pal.qYmax));
        if (listNestPallet.Count > 0) {
          var prev = listNestPallet[listNestPallet.Count - 1];
          pal.bCopyPreview = prev.nID_Sheet == pal.nID_Sheet && prev.listBox.Count == pal.listBox.Count
            && prev.listBox.Zip(pal.listBox, (a, b) => a.nItem.nID == b.nItem.nID && a.nItem.rotation == b.nItem.rotation
              && Math.Abs(a.nItem.qX - b.nItem.qX) < 1e-6 && Math.Abs(a.nItem.qY - b.nItem.qY) < 1e-6).All(x => x);
        }
        listNestPallet.Add(pal);
      }
    }
  }
}
