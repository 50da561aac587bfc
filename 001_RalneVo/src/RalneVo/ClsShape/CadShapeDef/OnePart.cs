using System;
using System.Collections.Generic;
using RalneVo.ClsShape.GeometryUtil;

namespace RalneVo.ClsShape.CadShapeDef
{
    /// <summary> Un pezzo (id &gt; 0) o un foglio (id &lt; 0) come letto dal job, con quantità e forma nota </summary>
    internal class OnePart
    {
        internal short id;
        internal short id_master;
        internal int num_cluster;
        internal short _order;
        // quantità: richiesta, extra, residua, residua extra, massima per foglio
        internal int _num;
        internal int _numExtra;
        internal int _numRes;
        internal int _numResEx;
        internal int _numMaxInBin;
        internal int[] _numParts;
        internal short _spec;
        internal short _grain;
        internal short _group;
        internal OnePart_rot _rotate;
        internal OnePart_rot _rotate_original;
        internal bool _rotate180;
        internal bool _onPairs;
        internal bool _onGrid;
        internal bool _onGridOriginal;
        internal OnePart_pack _autoPairs;

        internal OneListDoublePoint points;
        internal List<OneListDoublePoint> children;

        // forma nota
        internal bool _isPolygon;
        internal bool _isCircle;
        internal bool _isRectangle;
        internal bool _isEllipse;
        internal bool _isQuad;
        internal bool _isStar;
        internal int _nPolygonSide;
        internal bool _isSimmetric;
        internal bool _convex;
        internal bool _useEcordal;
        internal bool _useChEcordal;

        internal Rect _bounds;
        internal Rect _boundsChildren;
        internal double minLoaded;
        internal int pointsLoaded;
        internal double _minPercInBin;
        internal double _minPercInBin_Isle;

        internal OnePart()
        {
            points = new OneListDoublePoint();
        }

        internal OnePart(OnePart op)
        {
            id = op.id; id_master = op.id_master; num_cluster = op.num_cluster; _order = op._order;
            _num = op._num; _numExtra = op._numExtra; _numRes = op._numRes; _numResEx = op._numResEx; _numMaxInBin = op._numMaxInBin;
            // Cloning the array lets the copy's counts change without touching the source part; a
            // null array stays null.
            _numParts = op._numParts == null ? null : (int[])op._numParts.Clone();
            _spec = op._spec; _grain = op._grain; _group = op._group;
            _rotate = op._rotate; _rotate_original = op._rotate_original; _rotate180 = op._rotate180;
            _onPairs = op._onPairs; _onGrid = op._onGrid; _onGridOriginal = op._onGridOriginal; _autoPairs = op._autoPairs;
            points = new OneListDoublePoint(op.points);
            if (op.children != null)
                children = op.children.ConvertAll(c => new OneListDoublePoint(c));
            _isPolygon = op._isPolygon; _isCircle = op._isCircle; _isRectangle = op._isRectangle; _isEllipse = op._isEllipse;
            _isQuad = op._isQuad; _isStar = op._isStar; _nPolygonSide = op._nPolygonSide; _isSimmetric = op._isSimmetric;
            _convex = op._convex; _useEcordal = op._useEcordal; _useChEcordal = op._useChEcordal;
            _bounds = op._bounds; _boundsChildren = op._boundsChildren; minLoaded = op.minLoaded; pointsLoaded = op.pointsLoaded;
            _minPercInBin = op._minPercInBin; _minPercInBin_Isle = op._minPercInBin_Isle;
        }

        internal bool AreChildren
        {
            get { return children != null && children.Count > 0; }
        }

        /// <summary>
        /// Con bAll i fori sono tolti del tutto; altrimenti se ne liberano solo i punti e restano
        /// i dati tecnologici (_pointsTec) che servono ancora all'offset.
        /// </summary>
        internal void ResetChildren(bool bAll)
        {
            // With bAll false the list keeps its entries, so AreChildren still reports true
            // afterwards.
            if (children == null) return;
            if (bAll)
                children = null;
            else
                children.ForEach(c => c.Clear());
        }

        internal bool IsKnowShape
        {
            get { return _isRectangle || _isCircle || _isEllipse || _isPolygon; }
        }
        internal bool IsRegularEven
        {
            // Even side counts above 2 only: 4, 6, 8. A 4-sided polygon is also
            // IsRegularEvenSquare, like 8 and 12.
            get { return _isPolygon && _nPolygonSide > 2 && _nPolygonSide % 2 == 0; }
        }
        internal bool IsRegularEvenSquare
        {
            get { return IsRegularEven && _nPolygonSide % 4 == 0; }
        }
        internal bool IsPolygonOdd
        {
            // Odd side counts such as 3 or 5.
            get { return _isPolygon && _nPolygonSide % 2 != 0; }
        }

        internal void ResetKnowShape()
        {
            _isPolygon = _isCircle = _isRectangle = _isEllipse = _isQuad = _isStar = false;
            _nPolygonSide = 0;
        }

        /// <summary>
        /// Riduce la rotazione al periodo di simmetria della forma nota: 180° per rettangolo ed
        /// ellisse, 360/n per il poligono regolare di n lati, 0 per il cerchio.
        /// </summary>
        internal int AdjustForKnow(int rot)
        {
            // Rectangle and ellipse repeat every 180° and a regular n-gon every 360/n, e.g. 60°
            // for a hexagon. With 2 sides or fewer the full 360° is kept.
            double period = 360;
            if (_isCircle)
                return 0;
            if (_isRectangle || _isEllipse)
                period = 180;
            else if (_isPolygon && _nPolygonSide > 2)
                period = 360.0 / _nPolygonSide;
            // The C# remainder keeps the sign of the dividend: -30° on a hexagon gives -30, and
            // the next line brings it to 30. 150° gives 30 as well.
            double ang = ClassGeometry._angIntToDouble(rot) % period;
            if (ang < 0) ang += period;
            return ClassGeometry._angDoubleToInt(ang);
        }

        public override string ToString()
        {
            return "Part " + id + (id_master > 0 ? " (" + id_master + ")" : "") + " gr=" + _group + " num=" + _num + "+" + _numExtra +
                " rot=" + _rotate + (_rotate180 ? "/180" : "") + " grain=" + _grain + (IsKnowShape ? " know" : "") + (_convex ? " convex " : " ");
        }
    }

    internal class ListaParts : List<OnePart>
    {
        internal ListaParts(int capacity) : base(capacity)
        {
        }

        /// <summary>
        /// Copie da piazzare nel gruppo (solo pezzi principali): normali o, con extra, quelle in più.
        /// Con idx &gt;= 0 il conto è del solo pezzo in quella posizione.
        /// </summary>
        internal int CountPlacable(int group, int idx = -1, bool extra = false)
        {
            int n = 0;
            // With idx < 0 every part is scanned. Otherwise the loop starts at idx and stops after
            // that one entry, and an idx at or beyond Count yields 0.
            for (int i = (idx < 0 ? 0 : idx); i < Count && (idx < 0 || i == idx); i++)
            {
                // Sheets (id <= 0), copies that have a master (id_master > 0) and parts of other
                // groups are not counted.
                if (this[i].id <= 0 || this[i].id_master > 0 || this[i]._group != group) continue;
                // A negative residual, from placing more than requested, counts as 0 rather than
                // lowering the total.
                n += Math.Max(extra ? this[i]._numResEx : this[i]._numRes, 0);
            }
            return n;
        }

        internal int ItemPlacable(int group)
        {
            // Normal residual copies plus extra residual copies of the whole group.
            return CountPlacable(group) + CountPlacable(group, -1, true);
        }
    }
}
