using System;
using System.Collections.Generic;
using System.Linq;
using RalneVo.ClsShape.CadClipper;
using RalneVo.ClsShape.GeometryUtil;

namespace RalneVo.ClsShape.CadShapeDef
{
    /// <summary>
    /// Contorno di un pezzo (source = id &gt; 0) o di un foglio (source = -id) in coordinate
    /// intere di Clipper, con fori (children), aree aggiunte e cluster.
    /// </summary>
    internal class Polygon
    {
        internal List<IntPoint> points;
        internal List<List<IntPoint>> children;
        internal List<List<IntPoint>> pointsAdded;
        internal List<List<IntPoint>> userCluster;
        internal List<IntRect> _boundsCh;

        internal int source;
        internal int _group;
        internal int _grain;
        internal IntRect _bounds;
        internal IntRect _bounds0;
        internal IntRect _boundsBig;
        internal double areaPoints;
        internal double areaChild;
        internal double maxAreaChild;
        internal double area0;
        internal int ang0;
        internal int ang0first;
        internal bool chIsOriginal;
        internal bool inThread;
        internal int infoThread;

        ProjectData _mainData;

        internal Polygon(ref OneListDoublePoint pts, long clipperScale)
        {
            points = new List<IntPoint>(pts.Count);
            foreach (DoublePoint p in pts)
                points.Add(new IntPoint((long)Math.Round(p.X * clipperScale), (long)Math.Round(p.Y * clipperScale)));
        }

        internal bool AreAdded
        {
            get { return pointsAdded != null && pointsAdded.Count > 0; }
        }

        /// <summary> Con bClean si tolgono prima i fori degeneri (meno di 3 punti) </summary>
        internal bool AreChildren(bool bClean = false)
        {
            if (children == null) return false;
            if (bClean) children.RemoveAll(c => c == null || c.Count < 3);
            return children.Count > 0;
        }

        internal int CountChildren
        {
            get { return children == null ? 0 : children.Count; }
        }

        /// <summary> Collega i dati di progetto e ne prende la venatura del pezzo </summary>
        internal void DataSet(ref ProjectData mainData)
        {
            _mainData = mainData;
            OnePart part = mainData.m_parts == null ? null : mainData.m_parts.Find(p => p.id == source);
            if (part != null)
                _grain = part._grain;
        }

        /// <summary>
        /// Aggiunge un foro (per un pezzo deve stare nell'ingombro del contorno) o, con bCluster,
        /// il contorno di un pezzo del cluster tra le aree aggiunte. Rifiuta i contorni degeneri.
        /// </summary>
        internal bool AddChildren(ref ST_CONFIG config, List<IntPoint> pts, bool bCluster, bool bPart = true)
        {
            double minArea = config.curveTolerance * config.clipperScale;
            if (pts == null || pts.Count < 3 || Math.Abs(Clipper.Area(pts, false)) <= minArea * minArea)
                return false;
            if (bCluster)
            {
                AssignAdded(false);
                pointsAdded.Add(new List<IntPoint>(pts));
                return true;
            }
            if (bPart)
            {
                IntRect b = ClipperBase.GetBounds(points), c = ClipperBase.GetBounds(pts);
                if (c.left < b.left || c.right > b.right || c.bottom < b.bottom || c.top > b.top)
                    return false;
            }
            if (children == null)
                children = new List<List<IntPoint>>();
            children.Add(new List<IntPoint>(pts));
            return true;
        }

        /// <summary>
        /// Unisce al contorno le aree aggiunte (pezzi dell'offset o, con bCluster, i pezzi del
        /// cluster) e tiene il contorno esterno; per il cluster i fori perdono la parte occupata
        /// dai pezzi che contengono. Un cluster che non resta un solo contorno è un errore.
        /// </summary>
        internal bool ResolMainCluster(bool bCluster, ref ST_CONFIG config, ref bool err)
        {
            if (!AreAdded)
                return false;
            Clipper clipper = new Clipper(0);
            List<List<IntPoint>> sol = new List<List<IntPoint>>();
            clipper.AddPath(points, PolyType.ptSubject, true);
            clipper.AddPaths(pointsAdded, PolyType.ptSubject, true);
            if (clipper.Execute(ClipType.ctUnion, sol, PolyFillType.pftNonZero, PolyFillType.pftNonZero))
                sol.RemoveAll(p => Clipper.Area(p, false) >= 0);
            if (sol.Count == 0 || (bCluster && sol.Count > 1))
            {
                err = bCluster;
                return false;
            }
            sol.Sort((a, b) => Clipper.Area(a, false).CompareTo(Clipper.Area(b, false)));
            points = sol[0];
            if (bCluster && AreChildren())
            {
                for (int i = 0; i < children.Count; i++)
                {
                    clipper = new Clipper(0);
                    List<List<IntPoint>> res = new List<List<IntPoint>>();
                    clipper.AddPath(children[i], PolyType.ptSubject, true);
                    clipper.AddPaths(pointsAdded, PolyType.ptClip, true);
                    if (clipper.Execute(ClipType.ctDifference, res, PolyFillType.pftNonZero, PolyFillType.pftNonZero))
                    {
                        res.Sort((a, b) => Math.Abs(Clipper.Area(b, false)).CompareTo(Math.Abs(Clipper.Area(a, false))));
                        children[i] = res.Count > 0 ? res[0] : new List<IntPoint>();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Verifica i fori: uno per carattere, '0' per il foro tolto (degenere o fuori
        /// dall'ingombro del contorno), '1' per quello tenuto.
        /// </summary>
        internal string ResolChildren()
        {
            if (children == null)
                return "";
            IntRect b = ClipperBase.GetBounds(points);
            char[] res = new char[children.Count];
            for (int i = 0; i < children.Count; i++)
            {
                IntRect c = ClipperBase.GetBounds(children[i]);
                res[i] = (children[i].Count >= 3 && Clipper.Area(children[i], false) != 0 &&
                    c.left >= b.left && c.right <= b.right && c.bottom >= b.bottom && c.top <= b.top) ? '1' : '0';
            }
            for (int i = res.Length - 1; i >= 0; i--)
                if (res[i] == '0') children.RemoveAt(i);
            return new string(res);
        }

        internal void DeleteAdded()
        {
            pointsAdded = null;
        }

        internal void AssignAdded(bool bClean)
        {
            if (pointsAdded == null)
                pointsAdded = new List<List<IntPoint>>();
            else if (bClean)
                pointsAdded.RemoveAll(p => p == null || p.Count < 3);
        }

        internal void ResetChildren()
        {
            children = null;
            _boundsCh = null;
            areaChild = maxAreaChild = 0;
        }

        internal void RemoveAll()
        {
            points.Clear();
            ResetChildren();
            pointsAdded = null;
            userCluster = null;
        }

        /// <summary>
        /// Toglie i punti doppi o allineati entro distance_clean (con reorient il contorno diventa
        /// negativo); false se non restano almeno 3 punti.
        /// </summary>
        internal bool CleanPolygon(ref ST_CONFIG config, bool reorient)
        {
            points = Clipper.CleanPolygon(points, config.distance_clean, reorient);
            return points.Count >= 3;
        }

        /// <summary> Area del contorno (o del contorno di coppia) in unità di Clipper al quadrato </summary>
        internal double AreaPoly(bool bPair)
        {
            if (bPair && userCluster != null && userCluster.Count > 0)
                return Math.Abs(Clipper.Area(userCluster[0], false));
            return areaPoints != 0 ? Math.Abs(areaPoints) : Math.Abs(Clipper.Area(points, false));
        }

        /// <summary> Quanto il contorno riempie il suo ingombro minimo (0..1) </summary>
        internal double AreaPerc(bool bPair)
        {
            double box = (bPair && userCluster != null && userCluster.Count > 0) ? ClipperBase.GetBounds(userCluster[0]).Area
                : (area0 > 0 ? area0 : _bounds0.Area);
            return box > 0 ? Math.Min(AreaPoly(bPair) / box, 1.0) : 0;
        }

        internal int Angle0(bool bFirst)
        {
            return bFirst ? ang0first : ang0;
        }

        /// <summary>
        /// Gira l'angolo base di 90° quando l'ingombro minimo non segue la direzione di
        /// avanzamento (0: pezzi stretti in X, 1: stretti in Y). Differenze entro tol non contano;
        /// per un pezzo poco pieno (bConcave) serve un ingombro allungato di almeno il 10%.
        /// </summary>
        internal void AdapteToDirection(long tol, bool bConcave)
        {
            long w = _bounds0.Width, h = _bounds0.Height;
            if (Math.Abs(w - h) <= tol || (bConcave && Math.Abs(w - h) < 0.1 * Math.Max(w, h)))
                return;
            if ((w > h) != (_mainData.config.direction == 0))
                return;
            double ang = ClassGeometry._reduceAngle(ClassGeometry._angIntToDouble(ang0) + 90, false);
            ang0 = ClassGeometry._angDoubleToInt(ang, true);
            _bounds0 = ClipperBase.GetBounds(ClassGeometry.RotatePolygon(points, ang));
            area0 = _bounds0.Area;
        }

        /// <summary>
        /// Il quarto di giro (+90 o -90) che, dall'angolo base, porta il baricentro dei vertici
        /// più vicino all'angolo di partenza, pesando doppio la direzione di avanzamento.
        /// </summary>
        internal double RotateToDirection(short direction, short corner)
        {
            bool left = corner <= 1 || corner > 3, bottom = corner <= 0 || corner == 2 || corner > 3;
            double best = 90, bestDist = double.MaxValue;
            foreach (double turn in new double[] { 90, -90 })
            {
                List<IntPoint> r = ClassGeometry.RotatePolygon(points, ClassGeometry._angIntToDouble(ang0) + turn);
                IntRect b = ClipperBase.GetBounds(r);
                double cx = r.Average(p => (double)p.X), cy = r.Average(p => (double)p.Y);
                double dx = left ? cx - b.left : b.right - cx, dy = bottom ? cy - b.bottom : b.top - cy;
                double dist = direction == (short)NordeLia.Nesting.DIRECTION_TYPE.DIP_FRONT ? 2 * dx + dy : 2 * dy + dx;
                if (dist < bestDist)
                {
                    bestDist = dist;
                    best = turn;
                }
            }
            return best;
        }

        /// <summary>
        /// Baricentro del contorno e, da lì, la simmetria del pezzo: simmetrico se girato di 180°
        /// attorno al baricentro si sovrappone a sé stesso (scarto sotto l'1% dell'area).
        /// </summary>
        internal void ComputeCentroids()
        {
            OnePart part = _mainData.m_parts.Find(p => p.id == source);
            double a = 0, cx = 0, cy = 0;
            for (int i = 0, j = points.Count - 1; i < points.Count; j = i++)
            {
                double f = (double)points[j].X * points[i].Y - (double)points[i].X * points[j].Y;
                a += f;
                cx += (points[j].X + (double)points[i].X) * f;
                cy += (points[j].Y + (double)points[i].Y) * f;
            }
            if (part == null || a == 0)
                return;
            cx /= 3 * a;
            cy /= 3 * a;
            Clipper clipper = new Clipper(0);
            List<List<IntPoint>> xor = new List<List<IntPoint>>();
            clipper.AddPath(points, PolyType.ptSubject, true);
            clipper.AddPath(points.ConvertAll(p => new IntPoint(2 * cx - p.X, 2 * cy - p.Y)), PolyType.ptClip, true);
            double diff = 0;
            if (clipper.Execute(ClipType.ctXor, xor, PolyFillType.pftNonZero, PolyFillType.pftNonZero))
                diff = xor.Sum(p => Math.Abs(Clipper.Area(p, false)));
            part._isSimmetric = diff < 0.01 * Math.Abs(a) * 0.5;
        }

        /// <summary>
        /// Coppia automatica (pezzo con IsPair): cerca l'accostamento più compatto del pezzo con
        /// la sua copia girata di 180°, lungo il bordo del loro no-fit polygon (i lati paralleli
        /// scorrono, quindi non bastano i vertici); se la coppia riempie almeno ClustersExpected
        /// (%) del suo ingombro il pezzo va piazzato alternando 0° e 180° (PACK_A180).
        /// </summary>
        internal void ResolAutoCluster()
        {
            OnePart part = _mainData.m_parts.Find(p => p.id == source);
            if (part == null || !part._onPairs)
                return;
            part._autoPairs = OnePart_pack.PACK_NONE;
            List<IntPoint> turned = ClassGeometry.RotatePolygon(points, 180);
            List<List<IntPoint>> nfp = ClassGeometry.MinkowskiDifference(points, turned, false, false, 0);
            IntRect ba = ClipperBase.GetBounds(points), bb = ClipperBase.GetBounds(turned);
            double best = double.MaxValue;
            foreach (List<IntPoint> path in nfp ?? new List<List<IntPoint>>())
            {
                for (int i = 0; i < path.Count; i++)
                {
                    IntPoint v = path[i], n = path[(i + 1) % path.Count];
                    for (int k = 0; k < 16; k++)
                    {
                        double dx = v.X + (n.X - v.X) * k / 16.0 - turned[0].X, dy = v.Y + (n.Y - v.Y) * k / 16.0 - turned[0].Y;
                        double w = Math.Max(ba.right, bb.right + dx) - Math.Min(ba.left, bb.left + dx);
                        double h = Math.Max(ba.top, bb.top + dy) - Math.Min(ba.bottom, bb.bottom + dy);
                        best = Math.Min(best, w * h);
                    }
                }
            }
            if (best < double.MaxValue && 200 * AreaPoly(false) / best >= _mainData.m_clusterUsedPerc)
                part._autoPairs = OnePart_pack.PACK_AUTO | OnePart_pack.PACK_A180;
        }

        internal void ResolAutoClusterPool(object stateInfo)
        {
            try
            {
                ResolAutoCluster();
            }
            catch (Exception)
            {
                // una coppia non risolta resta senza PACK_A180
            }
            finally
            {
                inThread = false;
            }
        }

        public override string ToString()
        {
            return " Poly " + source + " gr=" + _group + " pts=" + (points == null ? 0 : points.Count) + " holes=" + CountChildren +
                " area=" + Math.Abs(areaPoints).ToString("0") + " ang0=" + ang0;
        }
    }
}
