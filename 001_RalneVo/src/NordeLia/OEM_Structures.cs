/*
 * Holds the geometry used when nesting parts on sheets. It is made of a main contour and any
 * number of inner contours, each a list of point and arc entities. The abstract element
 * deep-copies, validates, bounds, defaults and transforms that geometry. The part and sheet
 * classes each add a source record whose L and H sizes feed the default box and the default
 * rectangle contour. Moves and mirrors read the stored box rctPoints, which ExecuteTool does not
 * refresh, so ComputeRect must run again whenever later steps need the new extents. The result
 * class keeps a two-column integer table with one row per part.
 */
using System;
using System.Collections.Generic;
using RalneVo.CadGeos.v2;
using RalneVo.DxfLibrary.v2;
using RalneVo.CadLibrary.v2;

namespace NordeLia
{
    /// <summary>
    /// Shared geometry for a part or a sheet: points is the main contour, children holds the inner
    /// contours, and rctPoints is the box that ComputeRect fills.
    /// </summary>
    internal abstract class OneNestElement
    {
        internal short nGroup;

        /// <summary>
        /// Copied by Initialize and set to zero by RemoveGeometry; nothing in these classes reads
        /// them.
        /// </summary>
        internal double pointsCutter;
        internal double isleCutter;

        internal CAD_RECT2D rctPoints;

        /// <summary>
        /// An EntityARC here marks the end of an arc that starts at the previous entity, with
        /// centre Xc, Yc and direction CCW, while an EntityPOINT is a plain vertex.
        /// </summary>
        internal List<Entity> points;
        /// <summary>
        /// Each inner list is a separate contour with the same point and arc layout as points.
        /// </summary>
        internal List<List<Entity>> children;        

        internal OneNestElement() 
        {
            CadGeos.OEMOn();
        }

        /// <summary>
        /// Deep-copies item: every entity is rebuilt as a new EntityPOINT or EntityARC from its
        /// coordinates, so later moves on the copy leave item unchanged. An empty list in item
        /// becomes null here rather than an empty list, and any entity that is not an EntityPOINT
        /// is cast to EntityARC.
        /// </summary>
        internal void Initialize(OneNestElement item)
        {
            this.nGroup = item.nGroup;
            this.pointsCutter = item.pointsCutter;
            this.isleCutter = item.isleCutter;
            this.rctPoints = new CAD_RECT2D(item.rctPoints.LC, item.rctPoints.UC);
            this.points = null;
            this.children = null;
            int i = 0;
            int j = 0;
            if (item.points != null && item.points.Count > 0)
            {
                this.points = new List<Entity>();
                for (i = 0; i < item.points.Count; ++i)
                {
                    if (item.points[i] is EntityPOINT)
                        this.points.Add(new EntityPOINT(item.points[i].X, item.points[i].Y));
                    else
                        this.points.Add(new EntityARC(item.points[i].X, item.points[i].Y, ((EntityARC)item.points[i]).Xc, ((EntityARC)item.points[i]).Yc, ((EntityARC)item.points[i]).CCW));
                }
            }
            if (item.children != null && item.children.Count > 0)
            {
                this.children = new List<List<Entity>>();
                for (j = 0; j < item.children.Count; ++j)
                {
                    this.children.Add(new List<Entity>());
                    for (i = 0; i < item.children[j].Count; ++i)
                    {
                        if (item.children[j][i] is EntityPOINT)
                            this.children[j].Add(new EntityPOINT(item.children[j][i].X, item.children[j][i].Y));
                        else
                            this.children[j].Add(new EntityARC(item.children[j][i].X, item.children[j][i].Y, ((EntityARC)item.children[j][i]).Xc, ((EntityARC)item.children[j][i]).Yc, ((EntityARC)item.children[j][i]).CCW));
                    }
                }
            }            
        }

        internal bool IsMainProfile
        {
            get
            {
                return (this.points != null && this.points.Count > 0);
            }
        }

        internal int NumChildren
        {
            get
            {
                if (this.children == null || this.children.Count <= 0)
                    return 0;
                return this.children.Count;
            }
        }

        /// <summary>
        /// Drops both contour lists and the cutter values, while rctPoints and nGroup keep their
        /// values.
        /// </summary>
        internal void RemoveGeometry()
        {
            if (this.points != null)
            {
                this.points.Clear();
                this.points = null;
            }
            if (this.children != null)
            {
                this.children.Clear();
                this.children = null;
            }
            this.pointsCutter = 0.0;
            this.isleCutter = 0.0;
        }

        /// <summary>
        /// Without a main contour the box stays at 0,0 to dimX,dimY and false is returned.
        /// Otherwise the box is rebuilt from the main contour alone, discarding that default size,
        /// and inner contours are not added. Example: points (0,0), (10,0), (10,5) give a box from
        /// (0,0) to (10,5).
        /// </summary>
        internal bool ComputeRect(double dimX, double dimY)
        {
            this.rctPoints = new CAD_RECT2D();
            this.rctPoints.RectSet(0.0, 0.0, dimX, dimY);            
            if (!this.IsMainProfile)
                return false;
            // -----
            CAD_ARC3D arc3d = new CAD_ARC3D();
            CAD_RECT2D rctArc = new CAD_RECT2D();
            this.rctPoints.RectSet(this.points[0].X, this.points[0].Y, this.points[0].X, this.points[0].Y);            
            for (int i = 1; i < this.points.Count; ++i)
            {
                this.rctPoints.RectAdd(this.points[i].X, this.points[i].Y);
                // The arc's end point is already in the box, but its bulge can reach past both
                // ends, so the arc from the previous entity to this one is bounded with ArcToRect
                // and merged; otherwise a half circle would be cut off.
                if (this.points[i] is EntityARC)
                {
                    arc3d.ArcSet(this.points[i - 1].X, this.points[i - 1].Y, 0.0,
                            this.points[i].X, this.points[i].Y, 0.0,
                            ((EntityARC)this.points[i]).Xc, ((EntityARC)this.points[i]).Yc, (short)(((EntityARC)this.points[i]).CCW ? 1 : 0));
                    CadArc.ArcToRect(arc3d, ref rctArc);
                    this.rctPoints.RectAdd(rctArc);
                }
            }
            return true;
        }

        /// <summary>
        ///  0  NESSUN CONTORNO
        /// -1  CONTORNO ERRATO          
        ///  1  CONTORNO CORRETTO        
        /// </summary>
        internal int VerifyGeometry()
        {
            // Empty lists are set to null first, so after this call a missing contour is always
            // null.
            if (this.points != null && this.points.Count == 0)
                this.points = null;
            if (this.children != null && this.children.Count == 0)
                this.children = null;
            if (this.points == null && this.children == null)
                return 0;
            // A contour of one entity, or of two where the second is a plain point, is only a spot
            // or a straight segment and encloses no area, while two entities ending in an arc
            // pass. Example: [P(0,0), P(5,0)] returns -1.
            if (this.points != null && (this.points.Count == 1 || (this.points.Count == 2 && this.points[1] is EntityPOINT)))
                return -1;
            if (this.children != null)
            {
                for (int i = 0; i < this.children.Count; ++i)
                {
                    if (this.children[i].Count == 1 || (this.children[i].Count == 2 && this.children[i][1] is EntityPOINT))
                        return -1;
                }
            }
            return 1;
        }
        
        /// <summary>
        /// Only fills an empty main contour with positive sizes; an existing contour or a zero or
        /// negative size returns false and changes nothing. With dimX 100 and dimY 50 the contour
        /// runs (0,0), (100,0), (100,50), (0,50) and back to (0,0), the first point repeated to
        /// close it.
        /// </summary>
        internal bool SetDefaultMainProfile(double dimX, double dimY)
        {
            if (this.IsMainProfile)
                return false;
            if (dimX <= 0.0 || dimY <= 0.0)
                return false;
            this.points = new List<Entity>(){ 
                         new EntityPOINT(0.0, 0.0),
                         new EntityPOINT(dimX, 0.0),
                         new EntityPOINT(dimX, dimY),
                         new EntityPOINT(0.0, dimY),
                         new EntityPOINT(0.0, 0.0) };
            return true;
        }

        // eseguo la movimentazione del geometrico ( subordinato = CHILD o principale = POINTS )
        // _tool = 0 => move
        //       = 1 => rotate
        //       = 2 => mirror
        internal void ExecuteTool(short _tool, short _mode, double _x = 0.0, double _y =0.0, double _a = 0.0)
        {
            // Guards run before any change, so an unknown tool, a mirror mode outside 0 to 2, or a
            // rotation under 0.01 degrees leaves the geometry untouched.
            if ((this.points == null || this.points.Count == 0) && 
                (this.children == null || this.children.Count == 0))
                return;
            if(_tool != 0 && _tool != 1 && _tool != 2)
                return;
            if (_tool == 2 && (_mode < 0 || _mode > 2))
                    return;            
            if (_tool == 1 && Math.Abs(_a) < 0.01)
                return;
            // ----
            double _dx = 0.0, _dy = 0.0;
            // A move translates so that the box's lower corner LC lands on (_x, _y): with LC at
            // (2, 3) and a target of (10, 10) every entity shifts by 8, 7. Rotate instead turns
            // about (_x, _y) by _a, and mirror flips about the box centre MC using _mode.
            if (_tool == 0)
            {
                _dx = _x - this.rctPoints.LC.x;
                _dy = _y - this.rctPoints.LC.y;
            }
            // ---- SE PRESENTE APPLICO LE TRASFORMAZIONI A POINTS
            int i = 0;
            int j = 0;
            if (this.points != null && this.points.Count > 0)
            {
                for (j = 0; j < this.points.Count; ++j)
                {
                    // Arc entities are cast so that the EntityARC versions of Move, Mirror and
                    // Rotate are called rather than the Entity ones.
                    if (this.points[j] is EntityARC)
                    {
                        if (_tool == 0)
                            ((EntityARC)this.points[j]).Move(_dx, _dy);
                        else if (_tool == 2)
                            ((EntityARC)this.points[j]).Mirror(_mode, this.rctPoints.MC.x, this.rctPoints.MC.y);
                        else if (_tool == 1)
                            ((EntityARC)this.points[j]).Rotate(_x, _y, _a);
                    }
                    else
                    {
                        if (_tool == 0)
                            this.points[j].Move(_dx, _dy);
                        else if (_tool == 2)
                            this.points[j].Mirror(_mode, this.rctPoints.MC.x, this.rctPoints.MC.y);
                        else if (_tool == 1)
                            this.points[j].Rotate(_x, _y, _a);
                    }
                }
            }
            // ---- SE PRESENTE APPLICO LE TRASFORMAZIONI A CHILDREN
            if (this.children != null && this.children.Count > 0)
            {
                // Inner contours get the same offset, angle and mirror centre, all taken from the
                // main box, so they keep their place relative to the main contour.
                for (i = 0; i < children.Count; ++i)
                {
                    for (j = 0; j < this.children[i].Count; ++j)
                    {
                        if (this.children[i][j] is EntityARC)
                        {
                            if (_tool == 0)
                                ((EntityARC)this.children[i][j]).Move(_dx, _dy);
                            else if (_tool == 2)
                                ((EntityARC)this.children[i][j]).Mirror(_mode, this.rctPoints.MC.x, this.rctPoints.MC.y);
                            else if (_tool == 1)
                                ((EntityARC)this.children[i][j]).Rotate(_x, _y, _a);
                        }
                        else
                        {
                            if (_tool == 0)
                                this.children[i][j].Move(_dx, _dy);
                            else if (_tool == 2)
                                this.children[i][j].Mirror(_mode, this.rctPoints.MC.x, this.rctPoints.MC.y);
                            else if (_tool == 1)
                                this.children[i][j].Rotate(_x, _y, _a);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// A part to nest: onePart holds its source record, whose L and H give the default box and
    /// default contour, along with a parent id, a slave count and the extra boxes copied below.
    /// </summary>
    internal class OneNestPart : OneNestElement
    {
        internal NestPart onePart;
        internal int ID_Parent;
        internal int nSlave;

        internal CAD_RECT2D rctCluster;                

        internal double angleMinimize;
        internal CAD_RECT2D rctMinimize;
        // rettangolo pieno con cui verificare se il pezzo e' piu' strecchio in orizzontale o verticalmente        
        internal CAD_RECT2D rctAmin;

        /// <summary>
        /// Declared without override or new, so it hides the base method: only calls made through a
        /// OneNestPart reference also reset angleMinimize and rctMinimize.
        /// </summary>
        internal void RemoveGeometry()
        {
            base.RemoveGeometry();
            this.angleMinimize = 0.0;
            this.rctMinimize.RectReset();
        }

        internal bool ComputeRect()
        {
            return this.ComputeRect(this.onePart.L, this.onePart.H);
        }

        /// <summary>
        /// Returns the box the part would fill after turning AngleRotate degrees about (Xc, Yc),
        /// leaving the entities and rctPoints as they are. Without a main contour only the
        /// rctPoints rectangle is rotated; otherwise each vertex is rotated and each arc is rotated
        /// and bounded, which can give a tighter box than turning the rectangle.
        /// </summary>
        internal CAD_RECT2D ComputeRect(double Xc, double Yc, double AngleRotate)
        {            
            CAD_RECT2D rect = new CAD_RECT2D(this.rctPoints.LC, this.rctPoints.UC);            
            CAD_PNT2D center = new CAD_PNT2D(Xc, Yc);
            // The angle is reduced to its normal range first. Angles under 0.01 degrees then
            // return the box as it is, without rotating it.
            double _angle = CadGeo.GeoRiduceAngle(CAD_ANGLE.DEGREE, AngleRotate, true);
            if (Math.Abs(_angle) < 0.01)
                return rect;
            // -----
            if (this.IsMainProfile == false)
            {
                CadRect.RectRotate(CAD_ANGLE.DEGREE, this.rctPoints, center, _angle, ref rect);
                return rect;
            }
            double oldAngle = 0.0;
            CAD_PNT2D ptVertex = new CAD_PNT2D();
            CAD_ARC3D arc3d = new CAD_ARC3D();
            CAD_RECT2D rctArc = new CAD_RECT2D();
            for (int i = 0; i < this.points.Count; ++i)
            {
                ptVertex.PntSet(this.points[i].X, this.points[i].Y);
                // PntRotate writes the turned point back into ptVertex, which then extends the
                // box.
                CadPnt.PntRotate(CAD_ANGLE.DEGREE, ptVertex, center, 1, _angle, ref ptVertex, ref oldAngle);
                if (i == 0)
                    rect.RectSet(ptVertex, ptVertex);
                else
                    rect.RectAdd(ptVertex);    
                if(this.points[i] is EntityARC)
                {                    
                    // The arc is rebuilt from the unrotated entities and then rotated as a whole,
                    // since the step above only turned the copy held in ptVertex.
                    arc3d.ArcSet(this.points[i - 1].X, this.points[i - 1].Y, 0.0,
                            this.points[i].X, this.points[i].Y, 0.0,
                            ((EntityARC)this.points[i]).Xc, ((EntityARC)this.points[i]).Yc, (short)(((EntityARC)this.points[i]).CCW ? 1 : 0));
                    CadArc.Arc3dRotate(CAD_ANGLE.DEGREE, arc3d, center, _angle, ref arc3d);
                    CadArc.ArcToRect(arc3d, ref rctArc);
                    rect.RectAdd(rctArc);
                }                
            }
            return rect;
        }
        
        internal bool SetDefaultMainProfile()
        {                        
            return base.SetDefaultMainProfile(this.onePart.L, this.onePart.H);
        }
                
        /// <summary>
        /// The default box spans 0,0 to the record's L by H until ComputeRect replaces it.
        /// </summary>
        internal OneNestPart()
        {
            CadGeos.OEMOn();
            this.onePart.Initialize();
            this.rctPoints.RectSet(0.0, 0.0, this.onePart.L, this.onePart.H);            
        }
        internal OneNestPart(NestPart item)
        {
            CadGeos.OEMOn();
            this.onePart.Initialize(item);
            this.rctPoints.RectSet(0.0, 0.0, this.onePart.L, this.onePart.H);            
        }
        /// <summary>
        /// Copies the shared geometry through Initialize, then the record, and builds the part's
        /// own boxes anew from item's corners.
        /// </summary>
        internal OneNestPart(OneNestPart item)
        {            
            CadGeos.OEMOn();
            this.Initialize(item);
            this.onePart.Initialize(item.onePart);
            this.Initialize(item);
            this.ID_Parent = item.ID_Parent;
            this.nSlave = item.nSlave;
            this.rctCluster = new CAD_RECT2D(item.rctCluster.LC, item.rctCluster.UC);
            this.angleMinimize = item.angleMinimize;
            this.rctMinimize = new CAD_RECT2D(item.rctMinimize.LC, item.rctMinimize.UC);            
            this.rctAmin = new CAD_RECT2D(item.rctAmin.LC, item.rctAmin.UC);            
        }
        /// <summary>
        /// Runs on garbage collection and only empties the contour lists.
        /// </summary>
        ~OneNestPart()
        {
            if (this.points != null)
            {
                this.points.Clear();
                this.points = null;
            }
            if (this.children != null)
            {
                this.children.Clear();
                this.children = null;
            }
        }
    }

    // MODELLO DI SUPPORTO E RISULTATO PER I FOGLI
    internal class OneNestSheet : OneNestElement
    {
        /// <summary>
        /// Sheet record whose L and H size the default box and the default contour.
        /// </summary>
        internal NestSheet onePart;

        internal int numInSolution;

        /// <summary>
        /// Unlike the part constructors, this one does not set rctPoints, so ComputeRect has to run
        /// before ExecuteTool moves or mirrors the sheet.
        /// </summary>
        internal OneNestSheet(NestSheet item)
        {
            CadGeos.OEMOn();
            this.onePart.Initialize(item);            
        }
        internal OneNestSheet(OneNestSheet item)
        {
            CadGeos.OEMOn();
            this.Initialize(item);
            this.onePart.Initialize(item.onePart);            
            this.numInSolution = item.numInSolution;
        }
        ~OneNestSheet()
        {
            if (this.points != null)
            {
                this.points.Clear();
                this.points = null;
            }
            if (this.children != null)
            {
                this.children.Clear();
                this.children = null;
            }
        }

        internal bool ComputeRect()
        {
            return this.ComputeRect(this.onePart.L, this.onePart.H);
        }
        internal bool SetDefaultMainProfile()
        {
            return this.SetDefaultMainProfile(this.onePart.L, this.onePart.H);
        }
    }    

    internal class OneNestResult
    {
        internal int ID_sheet;
        internal int Item_Sheet;
        internal int N_sheet;

        internal double AreaPercent;

        internal int[,] arr_Parts;
        internal int Nmain_parts;
        internal int N_parts;        
        /// <summary>
        /// Builds an N_parts by 2 table with every cell set to zero, for example six zero cells
        /// when N_parts is 3. For N_parts of zero or below, arr_Parts stays null and the loop does
        /// not run.
        /// </summary>
        internal OneNestResult(int N_parts)
        {
            CadGeos.OEMOn();
            if (N_parts > 0)
                this.arr_Parts = new int[N_parts, 2];
            for (int i = 0; i < N_parts; ++i)
                this.arr_Parts[i, 0] = this.arr_Parts[i, 1] = 0;
        }
    }
}
