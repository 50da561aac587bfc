using System;
using System.Collections.Generic;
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
        internal IntPoint centroid;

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

        internal void DataSet(ref ProjectData mainData)
        {
            _mainData = mainData;
            throw new NotImplementedException();
        }

        internal bool AddChildren(ref ST_CONFIG config, List<IntPoint> pts, bool bCluster, bool bPart = true)
        {
            throw new NotImplementedException();
        }

        internal bool ResolMainCluster(bool bCluster, ref ST_CONFIG config, ref bool err)
        {
            throw new NotImplementedException();
        }

        internal string ResolChildren()
        {
            throw new NotImplementedException();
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

        internal bool CleanPolygon(ref ST_CONFIG config, bool bCollinear)
        {
            throw new NotImplementedException();
        }

        /// <summary> Area netta del contorno (o della coppia) in unità di Clipper al quadrato </summary>
        internal double AreaPoly(bool bPair)
        {
            throw new NotImplementedException();
        }

        internal double AreaPerc(bool bPair)
        {
            throw new NotImplementedException();
        }

        internal int Angle0(bool bFirst)
        {
            return bFirst ? ang0first : ang0;
        }

        internal void AdapteToDirection(long tol, bool bConcave)
        {
            throw new NotImplementedException();
        }

        internal double RotateToDirection(short direction, short corner)
        {
            throw new NotImplementedException();
        }

        internal void ComputeCentroids()
        {
            throw new NotImplementedException();
        }

        internal void ResolAutoCluster()
        {
            throw new NotImplementedException();
        }

        internal void ResolAutoClusterPool(object stateInfo)
        {
            try
            {
                ResolAutoCluster();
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
