using System.Collections.Generic;
using RalneVo.ClsShape.CadClipper;

namespace RalneVo.ClsShape.CadShapeDef
{
    /// <summary>
    /// Un pezzo piazzato: il contorno ruotato di rotation viene traslato di (X, Y).
    /// fitValue è il punteggio della posizione (più basso = migliore).
    /// </summary>
    internal struct ONE_PLACEMENT
    {
        internal int source;
        internal int rotation;
        internal long X;
        internal long Y;
        internal IntRect bounds;
        internal bool inIsle;
        internal bool CLpart;
        internal double fitValue;

        internal void Initialize()
        {
            this = default(ONE_PLACEMENT);
        }
        internal void Initialize(ONE_PLACEMENT op)
        {
            this = op;
        }
    }

    /// <summary> Piazzamenti di un foglio (source = -id del foglio), ripetuto numItem volte </summary>
    internal class ListaPlacement : List<ONE_PLACEMENT>
    {
        internal int source;
        internal int numItem = 1;
        internal DoublePoint rctPlaced;     // ingombro usato in X e Y (unità del disegno)
        internal double areaPlaced;         // area dell'ingombro usato
        internal double areaNetPlaced;      // area netta dei pezzi
        internal double scrupInPerc;        // sfrido nell'ingombro usato, in %

        internal ListaPlacement(int binSource)
        {
            source = binSource;
        }

        /// <summary> Copia dei piazzamenti di lp a partire da nStart </summary>
        internal ListaPlacement(ListaPlacement lp, int nStart)
        {
            source = lp.source;
            numItem = lp.numItem;
            rctPlaced = lp.rctPlaced;
            areaPlaced = lp.areaPlaced;
            areaNetPlaced = lp.areaNetPlaced;
            scrupInPerc = lp.scrupInPerc;
            for (int i = nStart; i < lp.Count; i++)
                Add(lp[i]);
        }
    }

    /// <summary>
    /// Valutazione di una soluzione: fittnes 0 = non valutata, negativa = valutata in un
    /// calcolo precedente; tra le positive la più bassa è la migliore.
    /// </summary>
    internal struct ONE_FITTNES
    {
        internal double fittnes;
        internal int items_bin;
        internal int items_placed;
        internal int items_missing;
        internal double areaBin;            // area dei fogli usati
        internal double areaPlacement;      // area degli ingombri usati
        internal double areaNetPlacement;   // area netta dei pezzi
        internal double scrupInPerc;
        internal double placeInPerc;

        internal void Initialize()
        {
            this = default(ONE_FITTNES);
        }
        internal void Initialize(ONE_FITTNES of)
        {
            this = of;
        }
        /// <summary> Somma di due gruppi: conti e aree si sommano, le percentuali si ricalcolano </summary>
        internal void AddFittnes(ONE_FITTNES of)
        {
            fittnes += of.fittnes;
            items_bin += of.items_bin;
            items_placed += of.items_placed;
            items_missing += of.items_missing;
            areaBin += of.areaBin;
            areaPlacement += of.areaPlacement;
            areaNetPlacement += of.areaNetPlacement;
            ComputePerc();
        }
        internal void ComputePerc()
        {
            scrupInPerc = areaPlacement > 0 ? 100 * (areaPlacement - areaNetPlacement) / areaPlacement : 0;
            placeInPerc = areaBin > 0 ? 100 * areaNetPlacement / areaBin : 0;
        }
        public override string ToString()
        {
            return "fittnes=" + fittnes.ToString("0.0000") + " bin=" + items_bin + " placed=" + items_placed + " missing=" + items_missing +
                " place%=" + placeInPerc.ToString("0.00") + " scrap%=" + scrupInPerc.ToString("0.00");
        }
    }

    /// <summary>
    /// Chiave di un no-fit polygon: A pezzo fermo (&gt; 0) o foglio (&lt; 0), B pezzo mobile, con le
    /// rotazioni e l'uso del contorno di coppia (userCluster); inside = B dentro A.
    /// </summary>
    internal class ONE_KEY
    {
        internal int A;
        internal int B;
        internal bool inside;
        internal int Arotation;
        internal int Brotation;
        internal bool Apair;
        internal bool Bpair;
        internal int _uKey;

        internal ONE_KEY()
        {
        }
        internal ONE_KEY(ONE_KEY k)
        {
            Initialize(k.A, k.B, k.inside, k.Arotation, k.Brotation, k.Apair, k.Bpair);
        }
        internal void Initialize(int a, int b, bool bInside, int aRot, int bRot, bool aPair, bool bPair)
        {
            A = a; B = b; inside = bInside; Arotation = aRot; Brotation = bRot; Apair = aPair; Bpair = bPair;
            unchecked
            {
                _uKey = ((((A * 397) ^ B) * 397 ^ Arotation) * 397 ^ Brotation) * 8 + (inside ? 4 : 0) + (Apair ? 2 : 0) + (Bpair ? 1 : 0);
            }
        }
        internal bool IsSame(ONE_KEY k)
        {
            return _uKey == k._uKey && A == k.A && B == k.B && inside == k.inside && Arotation == k.Arotation &&
                Brotation == k.Brotation && Apair == k.Apair && Bpair == k.Bpair;
        }
        public override string ToString()
        {
            return "[" + A + (Apair ? "p" : "") + "@" + Arotation + (inside ? " in " : " out ") + B + (Bpair ? "p" : "") + "@" + Brotation + "]";
        }
    }

    /// <summary> Un no-fit polygon calcolato, nella cache del gruppo </summary>
    internal class ONE_NFPCACHE
    {
        internal ONE_KEY key;
        internal List<List<IntPoint>> nfp;
    }
}
