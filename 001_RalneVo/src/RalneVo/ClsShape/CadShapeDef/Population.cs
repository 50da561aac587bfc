using System;
using System.Collections.Generic;
using System.Linq;
using RalneVo.ClsShape.GeometryUtil;

namespace RalneVo.ClsShape.CadShapeDef
{
    /// <summary>
    /// Un elemento della sequenza: pezzo e, dopo la valutazione, il contorno ruotato con la sua
    /// rotazione (-1 finché il contorno manca).
    /// </summary>
    internal class ONE_ADAM
    {
        internal int source;
        internal int rotation = -1;
        internal Polygon poly;

        internal ONE_ADAM(int idSource)
        {
            source = idSource;
        }
        /// <summary> Con copy si tiene anche il contorno ruotato (che non viene più modificato) </summary>
        internal ONE_ADAM(ONE_ADAM src, bool copy)
        {
            source = src.source;
            if (copy)
            {
                rotation = src.rotation;
                poly = src.poly;
            }
        }
    }

    /// <summary> Un individuo: ordine dei pezzi (placement) e loro rotazioni, con il risultato </summary>
    internal class ONE_POPULATION
    {
        internal string stName = "";
        internal List<ONE_ADAM> placement = new List<ONE_ADAM>();
        internal List<int> rotation = new List<int>();
        internal bool use_OptiPlace;
        internal bool use_Cluster;
        internal bool use_BestCenter;
        internal short direction;
        internal short corner;
        internal short use_rotations;
        internal ONE_FITTNES popFittnes;
        internal List<ListaPlacement> solution;

        internal readonly int _group;
        internal ProjectData _mainData;

        internal ONE_POPULATION(int group, ref ProjectData mainData)
        {
            _group = group;
            _mainData = mainData;
            direction = mainData.config.direction;
            corner = mainData.config.corner;
            SingleGroup sg = mainData.m_allGroup.Find(g => g._group == group);
            if (sg != null)
                use_rotations = sg.config.use_rotations;
        }

        /// <summary> Copia di un individuo (sequenza e opzioni) da valutare </summary>
        internal ONE_POPULATION(ONE_POPULATION pop) : this(pop._group, ref pop._mainData)
        {
            stName = pop.stName;
            placement = pop.placement.ConvertAll(a => new ONE_ADAM(a, false));
            rotation = new List<int>(pop.rotation);
            use_OptiPlace = pop.use_OptiPlace;
            use_Cluster = pop.use_Cluster;
            use_BestCenter = pop.use_BestCenter;
            direction = pop.direction;
            corner = pop.corner;
        }

        /// <summary> Riempie la sequenza con la lista di partenza (adamGA) del gruppo </summary>
        internal void Clone()
        {
            SingleGroup sg = _mainData.m_allGroup.Find(g => g._group == _group);
            placement = new List<ONE_ADAM>(sg.adamGA.Length);
            foreach (int id in sg.adamGA)
                placement.Add(new ONE_ADAM(id));
        }

        public override string ToString()
        {
            return stName + " " + popFittnes.ToString() + " dir=" + direction + " opti=" + use_OptiPlace + " {" +
                string.Join(",", placement.Select((a, i) => a.source + (i < rotation.Count ? "@" + ClassGeometry._angIntToDouble(rotation[i]).ToString("0.#") : ""))) + "}";
        }
    }

    /// <summary> La popolazione genetica di un gruppo </summary>
    internal class ListaPopulation : List<ONE_POPULATION>
    {
        internal int _numGeneration;
        readonly int _group;
        Random rdn;

        internal ListaPopulation(int size, int group) : base(size)
        {
            _group = group;
        }

        static double Rank(ONE_POPULATION p)
        {
            return p.popFittnes.fittnes == 0 ? double.MaxValue : Math.Abs(p.popFittnes.fittnes);
        }

        /// <summary>
        /// Nuova generazione: il migliore resta (elitismo); gli altri nascono da due genitori scelti
        /// con peso sul rango, per incrocio d'ordine della sequenza (con le sue rotazioni) e
        /// mutazione (scambio di due vicini, nuova rotazione ammessa). I figli vanno valutati.
        /// </summary>
        internal bool Generation()
        {
            if (Count == 0) return false;
            ProjectData data = this[0]._mainData;
            SingleGroup sg = data.m_allGroup.Find(g => g._group == _group);
            if (sg == null) return false;
            List<ONE_POPULATION> old = this.OrderBy(Rank).ToList();
            List<ONE_POPULATION> next = new List<ONE_POPULATION> { old[0] };
            int n = Math.Max(Count, sg.config.populationSize);
            // il generatore del progetto è comune ai gruppi, che lavorano in parallelo
            rdn = data.config.rdn;
            lock (rdn)
            {
                while (next.Count < n)
                {
                    ONE_POPULATION male = Select(old), female = Select(old);
                    ONE_POPULATION child = new ONE_POPULATION(male);
                    if (female != male && rdn.Next(100) < data.config.crossoverRate)
                        Crossover(child, female);
                    Mutate(child, sg, data);
                    child.use_rotations = sg.config.use_rotations;
                    child.stName = "_Gen" + (_numGeneration + 1);
                    next.Add(child);
                }
            }
            Clear();
            AddRange(next);
            _numGeneration++;
            return true;
        }

        // rango pesato: il primo ha peso n, l'ultimo 1
        ONE_POPULATION Select(List<ONE_POPULATION> old)
        {
            int n = old.Count;
            int r = rdn.Next(n * (n + 1) / 2);
            for (int i = 0; i < n; i++)
            {
                r -= n - i;
                if (r < 0) return old[i];
            }
            return old[0];
        }

        // incrocio d'ordine: un tratto del primo genitore, il resto nell'ordine del secondo
        void Crossover(ONE_POPULATION child, ONE_POPULATION other)
        {
            int n = child.placement.Count;
            if (n < 2 || other.placement.Count != n) return;
            int cut = 1 + rdn.Next(n - 1);
            List<ONE_ADAM> seq = child.placement.GetRange(0, cut);
            List<int> rot = child.rotation.GetRange(0, cut);
            Dictionary<int, int> used = new Dictionary<int, int>();
            foreach (ONE_ADAM a in seq)
                used[a.source] = used.TryGetValue(a.source, out int u) ? u + 1 : 1;
            for (int i = 0; i < n; i++)
            {
                int s = other.placement[i].source;
                if (used.TryGetValue(s, out int u) && u > 0)
                {
                    used[s] = u - 1;
                    continue;
                }
                seq.Add(new ONE_ADAM(s));
                rot.Add(other.rotation[i]);
            }
            child.placement = seq;
            child.rotation = rot;
        }

        void Mutate(ONE_POPULATION child, SingleGroup sg, ProjectData data)
        {
            int n = child.placement.Count;
            for (int i = 0; i < n; i++)
            {
                if (i + 1 < n && rdn.Next(100) < sg.config.mutationRate)
                {
                    ONE_ADAM a = child.placement[i];
                    child.placement[i] = child.placement[i + 1];
                    child.placement[i + 1] = a;
                    int r = child.rotation[i];
                    child.rotation[i] = child.rotation[i + 1];
                    child.rotation[i + 1] = r;
                }
                if (rdn.Next(100) < sg.config.mutationRate)
                    child.rotation[i] = RandomRotation(child.placement[i].source, sg, data);
            }
        }

        /// <summary>
        /// Una rotazione ammessa per il pezzo, a partire dal suo angolo base ang0: nessuna, 0/180
        /// (venatura), passi di 90° o passi di 360/use_rotations.
        /// </summary>
        int RandomRotation(int source, SingleGroup sg, ProjectData data)
        {
            OnePart part = data.m_parts.Find(p => p.id == source);
            Polygon poly = data.m_partsPolygon.Find(p => p.source == source);
            double ang = poly == null ? 0 : ClassGeometry._angIntToDouble(poly.ang0);
            if (part._rotate == OnePart_rot.ROT_90)
                ang += part._rotate180 ? 180 * rdn.Next(2) : 90 * rdn.Next(4);
            else if (part._rotate == OnePart_rot.ROT_ANY)
            {
                int steps = Math.Max((int)sg.config.use_rotations, 1);
                ang += 360.0 / steps * rdn.Next(steps);
            }
            int rot = ClassGeometry._angDoubleToInt(ang, true);
            return part.IsKnowShape ? part.AdjustForKnow(rot) : rot;
        }
    }
}
