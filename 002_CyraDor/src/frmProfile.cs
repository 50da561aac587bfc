/*
 * Lets the user edit a part's outline as one outer "Master" geometry plus optional hole "Slave"
 * geometries, each a list of GeometryItem points, and draws a live preview of them. The tree
 * selects a geometry; the grid shows that geometry's items one per row, and each row's Tag points
 * at the same GeometryItem object held in the geometry's Items list, so a row index and an Items
 * index must stay equal. Grid events copy edits into the items, and the picture box repaints from
 * _geometries on every change. Paint computes the scale that ToPlaneXY, DrawGrid and
 * DrawCurrentItem then use. The caller sets Geometries and ShapeSize before showing the form and
 * reads Geometries back after an OK result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

using NordeLia;
using RalneVo.CadGeos.v2;

namespace CyraDor
{
    /// <summary>
    /// 도형 형상입력 폼
    /// </summary>
    public partial class frmProfile : Form
    {
        #region Members
        /// <summary>
        /// Lowered while the code fills or rebuilds the grid and tree itself; while false,
        /// dtbProfile_RowsAdded does not add a matching GeometryItem, so loaded rows are not added
        /// to Items a second time.
        /// </summary>
        bool bLoaded;
        /// <summary>
        /// Set by a grid selection change and cleared by DrawCurrentItem after one paint, so the
        /// green highlight of the current row shows only on the first repaint after the selection
        /// moves.
        /// </summary>
        bool bIsSelect;

        /// <summary>
        /// Model units per preview pixel on each axis, recomputed in every picProfile_Paint;
        /// ToPlaneXY and DrawGrid read aspectXY, so they give valid results only after a paint has
        /// run.
        /// </summary>
        double aspectX;
        double aspectY;
        /// <summary>
        /// The larger of aspectX and aspectY, so the whole shape fits in both directions at one
        /// scale.
        /// </summary>
        double aspectXY;

        // 타원 또는 원 크기
        SizeF _size;
        // 설정 형상 정보
        List<Geometry> _geometries;
        #endregion

        #region Properties
        /// <summary>
        /// Items are edited in place, so the Geometry objects in the list handed in here change as
        /// the user edits, even if the dialog is later cancelled, unless ReadPart or Import
        /// replaces the list.
        /// </summary>
        internal List<Geometry> Geometries
        {
            get { return _geometries; }
            set { _geometries = value; }
        }
        /// <summary>
        /// Width and height of the default rectangle that ReadPart and trvProfile_BeforeSelect
        /// build for an empty master; it must be set before the form loads.
        /// </summary>
        internal SizeF ShapeSize
        {
            private get { return _size; }
            set { _size = value; }
        }
        /// <summary>
        /// False only when a master node exists, its Tag is a Geometry and that geometry has no
        /// items; UpdateState uses it to block adding slaves, and BeforeSelect uses it to fill an
        /// empty master before a slave is selected.
        /// </summary>
        private bool IsValidMaster
        {
            get
            {
                return (trvProfile.Nodes.Count <= 0 || !(trvProfile.Nodes[0].Tag is Geometry) || ((Geometry)trvProfile.Nodes[0].Tag).Items.Count > 0);
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// 폼 생성자
        /// </summary>
        public frmProfile()
        {
            InitializeComponent();
        }
        #endregion

        #region Form Events
        /// <summary>
        /// 폼 로드시 이벤트 처리 함수
        /// </summary>
        private void frmProfile_Load(object sender, EventArgs e)
        {
            // 컨트롤 상태 초기화
            InitControls();

            // 설정된 형상 읽음
            ReadPart();

            // Resetting to null first makes the next assignment a real change, so the select
            // handlers run for node 0 and AfterSelect fills the grid with the master's items.
            trvProfile.SelectedNode = null;
            trvProfile.SelectedNode = trvProfile.Nodes[0];
        }
        /// <summary>
        /// 확인 버튼 클릭시 실행 함수
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Commits a cell still being typed in, so its value reaches the GeometryItem through
            // CellValueChanged before ValidatePart runs.
            if (dtbProfile.IsCurrentCellInEditMode)
            {
                dtbProfile.EndEdit();
            }
            // 입력데이터 유효성 체크
            ValidatePart();
            // ValidatePart has just dropped every geometry with no items and set the list to null
            // if none were left.
            DialogResult = DialogResult.OK;
            Close();
        }
        /// <summary>
        /// 취소 버튼 클릭시 실행 함수
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Commits the pending edit on cancel as well; items already changed through the grid
            // keep their new values.
            if (dtbProfile.IsCurrentCellInEditMode)
            {
                dtbProfile.EndEdit();
            }
            DialogResult = DialogResult.Cancel;
            Close();
        }
        #endregion

        #region Profile Picture Box Events
        /// <summary>
        /// 피쳐 이미지 출력 이벤트
        /// </summary>
        private void picProfile_Paint(object sender, PaintEventArgs e)
        {
            // Shift added to every model point before scaling: the absolute values of the master
            // bounds' X and Y.
            var pOffset = new PointF();

            #region Set graphics
            Graphics g = e.Graphics;

            g.SmoothingMode = SmoothingMode.HighQuality;
            g.CompositingQuality = CompositingQuality.HighQuality;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            // 화면 지우기
            Color backColor = Color.FromArgb(183, 183, 182);
            g.Clear(backColor);
            #endregion

            // 출력 데이터 체크
            if (trvProfile.Nodes.Count == 0 || trvProfile.SelectedNode == null || _geometries == null || _geometries.Count == 0)
            {
                return;
            }

            // 화면 offset값을 구함 (real bounds : 마우스좌표 기준)
            RectangleF bounds = _geometries[0].Bounds;
            // The first geometry is the master, and its bounds define both the shift and the size
            // to fit; for bounds starting at (-20, -10) every point is moved by (20, 10), which
            // puts the lowest corner at the origin.
            pOffset = new PointF(Math.Abs(bounds.X), Math.Abs(bounds.Y));

            double width = bounds.Width;
            double height = bounds.Height;

            // 조도 좌표계 비율 설정
            double picWidth = picProfile.Size.Width - CommonSet.picOffset;
            double picHeight = picProfile.Size.Height - CommonSet.picOffset;
            // Example: bounds 1200 by 300 in a 600 by 300 pixel area give aspectX 2 and aspectY 1,
            // so aspectXY is 2 and the shape is drawn 600 by 150 pixels.
            aspectX = width / picWidth;
            aspectY = height / picHeight;
            aspectXY = (aspectX >= aspectY) ? aspectX : aspectY;

            // 현재 설정 형상을 GraphicsPath로 변환 출력
            GraphicsPath path = new GraphicsPath();
            // Each geometry becomes its own subpath, and a marker follows it, so geometry k of
            // _geometries is section k of the combined path.
            _geometries.ForEach(geometry =>
            {
                // 마우스에 그려지는 형상에 한정된 offset 이동
                GraphicsPath partPath = new GraphicsPath();

                List<PointF> pnts = geometry.GetDrawPoints();
                if (pnts.Count != 0)
                {
                    int i = 1;
                    // prevTo holds the previous point in model coordinates plus the offset; it is
                    // converted to pixels only for the AddLine call and reset to model coordinates
                    // at the end of each pass.
                    PointF prevTo = new PointF(pnts[0].X + pOffset.X, pnts[0].Y + pOffset.Y);
                    for (; i < pnts.Count; i++)
                    {
                        prevTo = new PointF(prevTo.X, prevTo.Y);
                        PointF to = new PointF(pnts[i].X + pOffset.X, pnts[i].Y + pOffset.Y);
                        to = new PointF(to.X, to.Y);
                        prevTo = ToPlaneXY(prevTo.X, prevTo.Y);
                        to = ToPlaneXY(to.X, to.Y);
                        partPath.AddLine(prevTo.X, prevTo.Y, to.X, to.Y);
                        prevTo = new PointF(pnts[i].X + pOffset.X, pnts[i].Y + pOffset.Y);
                    }
                    // A geometry with no draw points adds no section and sets no marker.
                    path.AddPath(partPath, false);

                    // 형상 구분 마커 설정
                    path.SetMarkers();
                }
                partPath.Dispose();
            });

            // 형상 출력
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(61, 61, 61)))
                g.FillPath(brush, path);
            // The combined path is filled dark and outlined in black; the selected section is
            // drawn again in yellow further down.
            g.DrawPath(Pens.Black, path);

            #region 선택 라인 처리
            // 선택 형상 출력
            int selIndex = (trvProfile.SelectedNode.Level + trvProfile.SelectedNode.Index);
            // The selected node maps to a marker section: the master (level 0, index 0) is section
            // 0, and slave i (level 1, index i) is section i + 1, matching its place in
            // _geometries after the master. NextMarker runs selIndex + 1 times, each call copying
            // the next section into path, so after the loop path holds only the selected geometry.
            int iter = 0;
            GraphicsPathIterator pathIter = new GraphicsPathIterator(path);
            do
            {
                pathIter.NextMarker(path);
            } while (iter++ != selIndex); // 선택라인경로
            #endregion

            // 조도 출력
            DrawGrid(g, pOffset, picProfile.Size.Width, picProfile.Size.Height);

            // Drawn after the grid so the selected outline stays on top of the grid lines.
            g.DrawPath(Pens.Yellow, path);
            pathIter.Dispose();
            path.Dispose();

            // Last step: the green mark for the grid's current row, drawn in the same pixel scale
            // just computed.
            DrawCurrentItem(pOffset, g);
        }        
        /// <summary>
        /// 출력 창 크기가 변경될때 주로 수행하는 이벤트 처리 함수
        /// </summary>
        private void picProfile_SizeChanged(object sender, EventArgs e)
        {
            // 출력창 Profile 그림 다시 그림
            picProfile.Refresh();
        }
        #endregion

        #region TOOLStrip1 events
        /// <summary>
        /// 행 추가
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            var index = -1;
            object[] newRow = null;
            if (dtbProfile.IsCurrentCellInEditMode)
            {
                dtbProfile.EndEdit();
            }
            // A new row copies the current row's values, or GeometryItem.DefData when no row is
            // current.
            newRow = dtbProfile.CurrentRow == null ? GeometryItem.DefData : ((GeometryItem)dtbProfile.CurrentRow.Tag).Data;
            // If the current row is not the last one, the new row goes right after it; otherwise
            // it is appended. Example: with 5 rows and row 2 current, the row is inserted at index
            // 3.
            if (dtbProfile.RowCount > 0 && dtbProfile.CurrentRow.Index != dtbProfile.RowCount - 1)
            {
                index = dtbProfile.CurrentRow.Index + 1;
                dtbProfile.Rows.Insert(index, newRow);
            }
            else
            {
                // Insert fills the cells before RowsAdded, under Mono too.
                dtbProfile.Rows.Insert(index = dtbProfile.RowCount, newRow);
            }

            // Moves the cursor to the first cell of the new row; RowsAdded has already inserted a
            // GeometryItem at the same index in Items.
            dtbProfile.CurrentCell = dtbProfile[0, index];

            UpdateState();
        }
        /// <summary>
        /// 행 삭제
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            // Removes the item first and the row second, both at the same index, so Items and the
            // grid stay aligned.
            if (dtbProfile.Rows.Count > 0)
            {
                ((Geometry)trvProfile.SelectedNode.Tag).Items.RemoveAt(dtbProfile.CurrentRow.Index);
                dtbProfile.Rows.RemoveAt(dtbProfile.CurrentRow.Index);
                // profile picture box redraw
                picProfile.Refresh();
            }

            UpdateState();
        }
        /// <summary>
        /// 모든 행 삭제
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            // Clears all items of the selected geometry only, not the other geometries.
            if (trvProfile.Nodes.Count == 0 || trvProfile.SelectedNode == null)
            {
                return;
            }

            var geometry = (Geometry)trvProfile.SelectedNode.Tag;
            geometry.Items.Clear();

            // For the master, only the grid is emptied, and the method returns before the preview
            // is repainted or the buttons are updated.
            if(trvProfile.SelectedNode.Level == 0)
            {
                dtbProfile.Rows.Clear();
                return;
            }

            trvProfile.SelectedNode.Tag = geometry;
            // For a slave, rerunning AfterSelect on the now empty geometry empties the grid with
            // bLoaded handled there.
            trvProfile_AfterSelect(this, new TreeViewEventArgs(trvProfile.SelectedNode));
            // 피쳐 출력창 형상 다시 그림
            picProfile.Refresh();

            UpdateState();
        }
        /// <summary>
        /// DXF 파일 import
        /// </summary>
        private void btnImport_Click(object sender, EventArgs e)
        {
            // Import needs the shape reader; if it was never set up, the button does nothing.
            if (CommonSet.mNestingEOM == null)
            {
                return;
            }

            // dxf 파일에서 데이터 읽음
            if (dlgImport.ShowDialog() == DialogResult.OK)
            {
                Import(dlgImport.FileName);
            }

            UpdateState();
        }
        #endregion

        #region TOOLStrip2 Events
        /// <summary>
        /// Geometry 추가 처리 함수
        /// </summary>
        private void btnAddG_Click(object sender, EventArgs e)
        {
            // With an empty tree the first geometry added is the master; every later one is a hole
            // added as a child of the master.
            if (trvProfile.Nodes.Count == 0)
            {
                var master = new Geometry { Items = new List<GeometryItem>() };

                if (_geometries == null)
                {
                    _geometries = new List<Geometry>();
                }

                // The master is added to the end of _geometries, which is empty or newly created
                // at this point, so it is the first entry.
                _geometries.Add(master);
                // Add master element
                trvProfile.Nodes.Add(new TreeNode("Master") { Tag = master, ImageIndex = 0, SelectedImageIndex = 0 });
                trvProfile.SelectedNode = trvProfile.Nodes[0];
            }
            else
            {
                var g = new Geometry { IsHole = true, Items = new List<GeometryItem>() };

                // The new slave's number is one more than the current count of slaves, and it is
                // appended to both the tree and _geometries, keeping slave i at _geometries[i +
                // 1].
                var count = trvProfile.Nodes[0].Nodes.Count + 1;

                // Add slave element
                trvProfile.Nodes[0].Nodes.Add(new TreeNode("Slave " + count) { Tag = g, ImageIndex = 1, SelectedImageIndex = 1 });

                _geometries.Add(g);

                // Selecting the new node runs BeforeSelect and AfterSelect, which show its empty
                // item list.
                trvProfile.SelectedNode = trvProfile.Nodes[0].Nodes[count - 1];
            }
            UpdateState();
        }
        /// <summary>
        /// Geometry 삭제 처리 함수
        /// </summary>
        private void btnRemoveG_Click(object sender, EventArgs e)
        {
            // Slave i is stored at _geometries[i + 1] because the master occupies index 0.
            if (trvProfile.SelectedNode.Level > 0)
            {
                // 슬레이브 인덱스 확보
                var index = trvProfile.SelectedNode.Index;

                _geometries.RemoveAt(index + 1);
                trvProfile.Nodes[0].Nodes.RemoveAt(index);
                
                // 출력 형상 다시 그림
                picProfile.Refresh();
            }
            else
            {
                // Removing the master removes everything, the same as clearing all geometries.
                btnClearG_Click(sender, e);
                return;
            }

            UpdateState();
        }
        /// <summary>
        /// 모든 Geometry 삭제 처리 함수
        /// </summary>
        private void btnClearG_Click(object sender, EventArgs e)
        {
            // Empties the tree, sets the geometry list to null and empties the grid; a later Add
            // starts again with a new master.
            trvProfile.Nodes.Clear();
            _geometries = null;

            dtbProfile.Rows.Clear();

            // 출력창 형상 다시 그림
            picProfile.Refresh();

            UpdateState();
        }
        /// <summary>
        /// 트리뷰 노드 선택전 실행 함수
        /// </summary>
        private void trvProfile_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // Selecting a slave while the master has no items first gives the master a closed
            // rectangle of ShapeSize, so the outline is never left empty when holes are edited.
            // Example: size 100 by 50 gives points (0,0), (100,0), (100,50), (0,50), (0,0).
            if (e.Node.Level > 0 && !IsValidMaster)
            {
                // 디폴트 외곽선 형상 추가
                bLoaded = false;

                var geometry = (Geometry)trvProfile.Nodes[0].Tag;

                geometry.Items.Add(new GeometryItem());
                geometry.Items.Add(new GeometryItem { X = _size.Width });
                geometry.Items.Add(new GeometryItem { X = _size.Width, Y = _size.Height });
                geometry.Items.Add(new GeometryItem { Y = _size.Height });
                geometry.Items.Add(new GeometryItem());

                trvProfile.Nodes[0].Tag = geometry;
                bLoaded = true;

                return;
            }

            // Emptying the grid here leaves no rows from the old geometry when AfterSelect fills
            // the new one.
            dtbProfile.Rows.Clear();
        }
        /// <summary>
        /// 트리뷰 노드 선택 후 실행 함수
        /// </summary>
        private void trvProfile_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Fills the grid from the selected geometry with bLoaded lowered, so RowsAdded does
            // not add the items again; each row's Tag is set to the item it shows.
            if (e.Node.Tag is Geometry)
            {
                bLoaded = false;

                dtbProfile.Rows.Clear();

                ((Geometry)e.Node.Tag).Items.ForEach(item =>
                {
                    var rowIndex = dtbProfile.RowCount;
                    dtbProfile.Rows.Insert(rowIndex, item.X, item.Y, item.IsArc, item.IsCCW, item.cX, item.cY);
                    dtbProfile.Rows[rowIndex].Tag = item;
                });

                bLoaded = true;
            }

            // 트리뷰 Click 에 대한 profile picture box redraw
            picProfile.Refresh();

            UpdateState();
        }
        #endregion

        #region DataGridView Events
        /// <summary>
        /// 행 추가 후 실행 함수
        /// </summary>
        private void dtbProfile_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // Only rows the user adds through btnAdd_Click reach this point; rows filled from
            // existing items are skipped.
            if (!bLoaded)
            {
                return;
            }

            var geometry = (Geometry)trvProfile.SelectedNode.Tag;

            // 데이터 그리드뷰 셀 값 할당
            var item = new GeometryItem(dtbProfile.Rows[e.RowIndex]);

            if(geometry.Items == null)
            {
                geometry.Items = new List<GeometryItem>();
            }

            // Inserting at the row's index keeps Items in the same order as the grid rows; an
            // empty list is appended to instead.
            if (geometry.Items.Count > 0)
            {
                geometry.Items.Insert(e.RowIndex, item);
            }
            else
            {
                geometry.Items.Add(item);
            }

            trvProfile.SelectedNode.Tag = geometry;


            // 행의 TAG에 저장
            dtbProfile.Rows[e.RowIndex].Tag = item;
        }
        /// <summary>
        /// 셀 값 변경 후 실행 함수
        /// </summary>
        private void dtbProfile_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Header cells report index -1 and hold no item.
            if (e.RowIndex == -1 || e.ColumnIndex == -1)
            {
                return;
            }

            var geometry = (Geometry)trvProfile.SelectedNode.Tag;

            // 해당 행의 데이터 추출
            var item = (GeometryItem)dtbProfile.Rows[e.RowIndex].Tag;

            // Columns map to fields in order: 0 X, 1 Y, 2 IsArc, 3 IsCCW, 4 cX, 5 cY. The check
            // box columns give true or false, stored as 1 or 0.
            switch (e.ColumnIndex)
            {
                case 0 : item.X = Convert.ToDouble(dtbProfile[e.ColumnIndex, e.RowIndex].Value); break;
                case 1: item.Y = Convert.ToDouble(dtbProfile[e.ColumnIndex, e.RowIndex].Value); break;
                case 2: item.IsArc = Convert.ToUInt16(dtbProfile[e.ColumnIndex, e.RowIndex].Value); break; // 라인, 호 여부
                case 3: item.IsCCW = Convert.ToUInt16(dtbProfile[e.ColumnIndex, e.RowIndex].Value); break; // CW, CCW 여부
                case 4: item.cX = Convert.ToDouble(dtbProfile[e.ColumnIndex, e.RowIndex].Value); break;
                case 5: item.cY = Convert.ToDouble(dtbProfile[e.ColumnIndex, e.RowIndex].Value); break;
            }

            // 형상 정보에 입력값 할당
            geometry.Items[e.RowIndex] = item;

            // 행 BOUND에 대한 새로운 GeometryItem 정보 갱신 필요
            dtbProfile.Rows[e.RowIndex].Tag = item;
        }     
        /// <summary>
        /// 행 유효성 체크 이벤트 처리
        /// </summary>
        private void dtbProfile_RowValidated(object sender, DataGridViewCellEventArgs e)
        {
            if (trvProfile.SelectedNode == null || trvProfile.SelectedNode.Tag == null)
            {
                return;
            }

            var geometry = (Geometry)trvProfile.SelectedNode.Tag;
            var item = (GeometryItem)dtbProfile.Rows[e.RowIndex].Tag;

            // An arc row runs from the previous row's point to this row's point around the centre
            // (cX, cY), so the first row cannot be an arc segment.
            if (e.RowIndex > 0 && item.IsArc == 1)
            {
                var sp = (GeometryItem)dtbProfile.Rows[e.RowIndex - 1].Tag;
                var ep = item;
                // IsCCW is passed as the arc's direction.
                var arc = new CAD_ARC3D(new CAD_PNT3D(sp.X, sp.Y, 0), new CAD_PNT3D(ep.X, ep.Y, 0), new CAD_PNT2D(ep.cX, ep.cY), (short)ep.IsCCW);
                bool adjusted = false;
                // 호의 유효성검사 및 중심좌표 조정
                CadArc.ArcAdjust(ref arc, ref adjusted);

                // 형상에 조정된 중심좌표 적용
                dtbProfile.Rows[e.RowIndex].Cells[4].Value = ep.cX = arc.cp.x;
                // The adjusted centre is written back to the cells and to the item; writing the
                // cells also raises CellValueChanged, which stores the same values again.
                dtbProfile.Rows[e.RowIndex].Cells[5].Value = ep.cY = arc.cp.y;

                // 형상 정보에 입력값 할당
                geometry.Items[e.RowIndex] = item;

                // 행 BOUND에 대한 새로운 GeometryItem 정보 갱신 필요
                dtbProfile.Rows[e.RowIndex].Tag = item;
            }

            // The preview is repainted after every row is validated, arc or not.
            picProfile.Refresh();
        }
        /// <summary>
        /// 체크박스 형식으로 Set
        /// </summary>
        private void dtbProfile_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if(e.ColumnIndex == -1 || e.RowIndex == -1)
            {
                return;
            }

            // Check box columns show a 16 by 16 image centred in the cell instead of the default
            // check box; for a 100 by 22 cell it is drawn 42 pixels right and 3 pixels down from
            // the cell's corner.
            if (e.ColumnIndex == 2 || e.ColumnIndex == 3)
            {
                e.Paint(e.CellBounds, DataGridViewPaintParts.Background);

                e.Graphics.DrawImage(Convert.ToBoolean(e.Value) ? Properties.Resources.checked2 : Properties.Resources.unchecked2, new Rectangle(
                    e.CellBounds.X + (e.CellBounds.Width - 16) / 2, e.CellBounds.Y + (e.CellBounds.Height - 16) / 2, 16, 16));
                // Handled stops the grid from painting the default content over the image.
                e.Handled = true;
            }
        }
        /// <summary>
        /// 그리드 뷰에서 행 추가시 그려주는 이벤트
        /// </summary>
        private void dtbProfile_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            using (SolidBrush b = new SolidBrush(dtbProfile.RowHeadersDefaultCellStyle.ForeColor))
            {
                // Writes the row's 1-based number into the row header area.
                e.Graphics.DrawString((e.RowIndex + 1).ToString(), e.InheritedRowStyle.Font, b, e.RowBounds.Location.X + 10, e.RowBounds.Location.Y + 4);
            }
        }
        /// <summary>
        /// 그리드뷰에 체크박스로 보여지는 셀에 대한 체크박스 상태 업데이트
        /// </summary>
        private void dtbProfile_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1 || e.ColumnIndex == -1)
            {
                return;
            }

            // Ending the edit at once commits the click on a check box, so CellValueChanged
            // updates IsArc or IsCCW without waiting for the user to leave the cell.
            if (e.ColumnIndex == 2 || e.ColumnIndex == 3)
            {
                dtbProfile.EndEdit();
                dtbProfile.Refresh();
            }
        }
        /// <summary>
        /// 그리드뷰에 표시된 목록을 마우스로 선택했을때 이벤트 처리 함수
        /// </summary>
        private void dtbProfile_SelectionChanged(object sender, EventArgs e)
        {
            // Turns on the one-time highlight of the current row for the repaint that follows.
            bIsSelect = true;
            // 피쳐 출력창 형상 다시 그림
            picProfile.Refresh();
        }
        #endregion

        #region private functions
        /// <summary>
        /// 컨트롤 상태 초기화
        /// </summary>
        private bool InitControls()
        {
            var ret = false;
            try
            {
                // Any exception here, including one from a missing shape reader or a too short
                // extension, is caught and leaves the Import button hidden.
                if (!string.IsNullOrEmpty(CommonSet.mNestingEOM.ShapeExtension))
                {
                    // Each extension becomes one filter entry. Example: ".dxf;.dwg" gives "DXF
                    // File(.dxf)|.dxf|DWG File(.dwg)|.dwg"; an extension of fewer than four
                    // characters makes Substring throw.
                    var extList = CommonSet.mNestingEOM.ShapeExtension.Split(';');

                    var filter = string.Empty;
                    for (var i = 0; i < extList.Length; i++)
                    {
                        if (i > 0)
                        {
                            filter += "|";
                        }
                        filter += extList[i].ToUpperInvariant().Substring(1, 3) + " File(" + extList[i].ToLowerInvariant() + ")|" + extList[i].ToLowerInvariant();
                    }
                    dlgImport.Multiselect = false;
                    dlgImport.DefaultExt = ".dxf";
                    dlgImport.Filter = filter;
                    dlgImport.InitialDirectory = Application.StartupPath;
                    dlgImport.FilterIndex = 0;
                    dlgImport.FileName = string.Empty;

                    btnImport.Visible = true;
                }       
            }
            catch (Exception)
            {
                ret = false;
            }

            return ret;
        }
        /// <summary>
        /// 설정된 형상 정보 읽기 function
        /// </summary>
        private void ReadPart()
        {
            int nodeCnt = 1;

            // Lowered while the grid and tree are rebuilt, and raised again at the end.
            bLoaded = false;

            dtbProfile.Rows.Clear();
            trvProfile.Nodes.Clear();

            // With no geometries yet, a master holding the ShapeSize rectangle is created so there
            // is always something to show.
            if (_geometries == null || _geometries.Count == 0)
            {
                _geometries = new List<Geometry>();
                _geometries.Add(new Geometry { Items = new List<GeometryItem>() });

                _geometries[0].Items.Add(new GeometryItem());
                _geometries[0].Items.Add(new GeometryItem { X = _size.Width });
                _geometries[0].Items.Add(new GeometryItem { X = _size.Width, Y = _size.Height });
                _geometries[0].Items.Add(new GeometryItem { Y = _size.Height });
                _geometries[0].Items.Add(new GeometryItem());
            }

            // The first geometry must not be a hole, because holes are added as children of
            // Nodes[0]; every geometry that is not a hole adds a root node named "Master".
            _geometries.ForEach(geometry =>
            {
                if (!geometry.IsHole)
                {
                    trvProfile.Nodes.Add(new TreeNode("Master") { Tag = geometry, ImageIndex = 0, SelectedImageIndex = 0 });
                }
                else
                {
                    trvProfile.Nodes[0].Nodes.Add(new TreeNode("Slave " + nodeCnt++) { Tag = geometry, ImageIndex = 1, SelectedImageIndex = 1 });
                }
            });

            trvProfile.Update();
            trvProfile.ExpandAll();

            bLoaded = true;
        }
        /// <summary>
        /// 입력된 데이터에 대해 유효성 체크 하는 function
        /// </summary>
        private void ValidatePart()
        {
            if (_geometries != null)
            {
                // Drops every geometry with no items, master included; if none are left, the list
                // becomes null so the caller can tell that no profile was set.
                _geometries.RemoveAll(g => g.Items.Count == 0);
                if (_geometries.Count == 0)
                {
                    _geometries = null;
                }
            }
        }
        /// <summary>
        /// 파일 Import function
        /// </summary>
        /// <param name="filename">import 대상 파일명</param>
        /// <param name="external">Outer(외부) 필지 여부</param>
        /// <returns>성공 여부</returns>
        internal bool Import(string filename, bool external = false)
        {
            var ret = false;

            // If the shape reader reports an error, the method returns false, and shows a message
            // only when called from this form.
            if (CommonSet.mNestingEOM.ReadShape(filename) != NestErrors.ErrorNone)
            {
                if (!external)
                {
                    MessageBox.Show("Can not import dxf");
                }
                return ret;
            }

            try
            {
                bLoaded = false;

                if (!external)
                {
                    // When called from the form, the items of the selected geometry are cleared
                    // first; this needs a selected node.
                    btnClear_Click(this, new EventArgs());
                }
                _geometries = new List<Geometry>();

                int row = 0;
                int col = 0;

                NestGeometry nestGeometry = default(NestGeometry);

                // Row selects a shape contour and col a point in it: column 0 is the start point,
                // and later columns are segments read until ReadGeoInShape returns false. The
                // outer loop ends when row 0 of a new contour cannot be read.
                while (CommonSet.mNestingEOM.ReadGeoInShape(row, col = 0, ref nestGeometry))
                {
                    if (_geometries == null)
                    {
                        _geometries = new List<Geometry>();
                    }

                    // Isle contours become holes, which ReadPart turns into slave nodes.
                    var geometry = new Geometry { IsHole = nestGeometry.Isle };
                    if (geometry.Items == null)
                    {                        
                        geometry.Items = new List<GeometryItem>();
                    }

                    geometry.Items.Add(new GeometryItem { X = nestGeometry.X, Y = nestGeometry.Y });

                    NestGeometry nestSegment = default(NestGeometry);

                    while (CommonSet.mNestingEOM.ReadGeoInShape(row, ++col, ref nestSegment))
                    {
                        // Segment type sets the arc flags: type 1 or lower is a line, type 2 is an
                        // arc with IsCCW 0, and type 3 is an arc with IsCCW 1.
                        var item = new GeometryItem { X = nestSegment.X, Y = nestSegment.Y, IsArc = (nestSegment.Type > 1) ? (ushort)1 : (ushort)0, IsCCW = (nestSegment.Type == 3) ? (ushort)1 : (ushort)0, cX = nestSegment.Xc, cY = nestSegment.Yc };
                        geometry.Items.Add(item);
                    }

                    _geometries.Add(geometry);
                    ++row;                    
                }

                // With external set, only _geometries is filled; the tree, grid and preview are
                // left for the caller.
                if (!external)
                {
                    // 형상을 TreeVeiw에 업데이트
                    ReadPart();

                    trvProfile.SelectedNode = null;
                    trvProfile.SelectedNode = trvProfile.Nodes[0];

                    // 마우스에 정의된 형상을 업데이트
                    picProfile.Refresh();
                }

                ret = true;
            }
            catch (Exception)
            {
                ret = false;
            }

            return ret;
        }
        /// <summary>
        /// 선택된 노드의 상태를 표시하는 function
        /// </summary>
        private void DrawCurrentItem(PointF offset, Graphics gfx)
        {
            // Runs at most once per grid selection change, since the flag is cleared before every
            // return after the row checks.
            if (!bIsSelect)
            {
                return;
            }

            if (dtbProfile.RowCount == 0 || dtbProfile.CurrentRow == null || dtbProfile.CurrentRow.Tag == null)
            {
                return;
            }
            int index = dtbProfile.CurrentRow.Index;

            GeometryItem prev = (GeometryItem)dtbProfile.Rows[index].Tag;

            // For the first row there is no segment, so only its point is marked with a green dot,
            // 5 pixels wide.
            if (dtbProfile.CurrentRow.Index > 0)
            {
                prev = (GeometryItem)dtbProfile.Rows[index - 1].Tag;
            }
            else
            {
                PointF pOne = ToPlaneXY(prev.X + offset.X, prev.Y + offset.Y);
                // first line : point (green)
                gfx.FillPie(Brushes.Green, pOne.X - 2.5f, pOne.Y - 2.5f, 5, 5, 0, 360);
                bIsSelect = false;
                return;
            }

            GeometryItem selected = (GeometryItem)dtbProfile.Rows[index].Tag;

            if (selected.IsArc == 1)
            {
                double[,] pnts = null;

                var arc = new RalneVo.CadGeos.v2.CAD_ARC3D(new CAD_PNT3D(prev.X + offset.X, prev.Y + offset.Y, 0)
                    , new CAD_PNT3D(selected.X + offset.X, selected.Y + offset.Y, 0)
                    , new CAD_PNT2D(selected.cX + offset.X, selected.cY + offset.Y)
                    , (short)((selected.IsCCW == 1) ? 1 : 0));
                // The arc is turned into short straight segments; the loop draws from index 1 to
                // the upper bound, joining each point to the one before it, with round ends only
                // on the first and last pieces.
                if (CadGeo.GeoLinearizeArc(arc, 1, 0.005, CommonSet.Epslon, ref pnts) == 1)
                {
                    for (int i = 2; i <= pnts.GetUpperBound(0); i++)
                    {
                        PointF pOne = ToPlaneXY((float)pnts[i - 1, 0], (float)pnts[i - 1, 1]);

                        PointF pTwo = ToPlaneXY((float)pnts[i, 0], (float)pnts[i, 1]);
                        using (Pen pen = new Pen(Color.Green, 2F))
                        {
                            if (i == 2)
                            {
                                pen.StartCap = LineCap.RoundAnchor;
                            }
                            if (i == pnts.GetUpperBound(0))
                            {
                                pen.EndCap = LineCap.RoundAnchor;
                            }
                            gfx.DrawLine(pen, pOne, pTwo);
                        }
                    }
                }
            }
            else
            {
                // A line row is drawn from the previous row's point to its own point, with round
                // ends.
                PointF pOne = ToPlaneXY(prev.X + offset.X, prev.Y + offset.Y);
                PointF pTwo = ToPlaneXY(selected.X + offset.X, selected.Y + offset.Y);
                using (Pen pen = new Pen(Color.Green, 2))
                {
                    pen.StartCap = LineCap.RoundAnchor;
                    pen.EndCap = LineCap.RoundAnchor;
                    gfx.DrawLine(pen, pOne, pTwo);
                }
            }

            // 1-cycle processing
            bIsSelect = false;
        }
        /// <summary>
        /// 화면에 조도 출력 function
        /// </summary>
        /// <param name="grf">graphic 객체</param>
        /// <param name="offset">offset 값</param>
        /// <param name="width">width</param>
        /// <param name="height">height</param>
        private void DrawGrid(Graphics grf, PointF offset, double width, double height)
        {
            // Grid spacing is 50 model units; when CommonSet.Unit is 1 the spacing is divided by
            // MyMath.InchMM.
            double unitx = 50;
            double unity = 50;

            if (CommonSet.Unit == 1)
            {
                unitx = unitx / RalneVo.CadGeos.MyMath.InchMM;
                unity = unity / RalneVo.CadGeos.MyMath.InchMM;
            }

            // The number of grid lines covers the whole picture box in model units. Example: a 316
            // pixel high box at aspectXY 2 spans 632 units, so hUnit is 1 + floor(632 / 50) = 13.
            int hUnit = (int)(1 + Math.Floor(height * aspectXY / unity));
            int wUnit = (int)(1 + Math.Floor(width * aspectXY / unitx));

            PointF from = PointF.Empty;
            PointF to = PointF.Empty;

            Pen penGray = new Pen(Color.Gray, 1);
            Pen penRed = new Pen(Color.Red, 2);
            Pen penGreen = new Pen(Color.Green, 2);

            // Each horizontal line runs across the full model width at y = i * unity, and each
            // vertical line runs at x = j * unitx; the horizontal lines are drawn again on each
            // pass of the inner loop.
            for (int i = 0; i <= hUnit; i++)
            {
                for (int j = 0; j <= wUnit; j++)
                {
                    from = new PointF(0, (int)Math.Round(i * unity, MidpointRounding.AwayFromZero));
                    to = new PointF((int)Math.Round(width * aspectXY, MidpointRounding.AwayFromZero), (int)Math.Round(i * unity, MidpointRounding.AwayFromZero));
                    from = ToPlaneXY(from.X, from.Y);
                    // Negating the start X starts each horizontal line left of the picture box
                    // edge.
                    from.X = -from.X;
                    to = ToPlaneXY(to.X, to.Y);
                    // The line that falls exactly on the shifted origin is drawn red; with
                    // offset.Y of 100 and a spacing of 50 that is line i = 2.
                    if (i * unity == (int)offset.Y)
                    {
                        grf.DrawLine(penRed, from, to);
                    }
                    else
                    {
                        grf.DrawLine(penGray, from, to);
                    }

                    from = new PointF((int)Math.Round(j * unitx, MidpointRounding.AwayFromZero), 0);
                    to = new PointF((int)Math.Round(j * unitx, MidpointRounding.AwayFromZero), (int)Math.Round(height * aspectXY, MidpointRounding.AwayFromZero));
                    from = ToPlaneXY(from.X, from.Y);
                    // Vertical lines start at the bottom edge of the box; the one on the shifted X
                    // origin is drawn green.
                    from.Y = picProfile.ClientRectangle.Height;
                    to = ToPlaneXY(to.X, to.Y);
                    if (j * unitx == (int)offset.X)
                    {
                        grf.DrawLine(penGreen, from, to);
                    }
                    else
                    {
                        grf.DrawLine(penGray, from, to);
                    }
                }
            }
            penGray.Dispose();
            penRed.Dispose();
            penGreen.Dispose();
        }
        /// <summary>
        /// 담아진 데이터 그리드뷰를 유효성 체크 하는 function
        /// </summary>
        private void dtbProfile_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            var d = 0.0;
            // Columns 0, 1, 4 and 5 must parse as a double; the check box columns 2 and 3 are not
            // checked here.
            switch (e.ColumnIndex)
            {
                case 0:
                case 1:
                case 4:
                case 5:
                e.Cancel = !double.TryParse(e.FormattedValue.ToString(), out d);
                    break;

                default:
                    break;
            }
            // 그리드 정보 유효성 체크
            if (e.Cancel)
            {
                // On bad input the edit is cancelled, which puts back the old value, and ended, so
                // the invalid text is never stored in an item.
                dtbProfile.CancelEdit();
                dtbProfile.EndEdit();
            }
        }
        /// <summary>
        /// 픽쳐 박스상의 좌표로 변환
        /// </summary>
        /// <param name="x">x 좌표</param>
        /// <param name="y">y 좌표</param>
        /// <returns>변환된 좌표</returns>
        private PointF ToPlaneXY(double x, double y, bool bAbs = false)
        {
            PointF pf = new PointF();
            // Model to pixel: divide by aspectXY, add half of CommonSet.picOffset as a margin,
            // round, then flip Y so model Y grows upward. Example: with aspectXY 2, a picOffset of
            // 20 and a client height of 316, point (100, 40) maps to (60, 276).
            if (!bAbs)
            {
                //offset 이동 후 좌표 변환
                pf.X = (float)Math.Round(CommonSet.picOffset * 0.5 + (x / aspectXY), MidpointRounding.AwayFromZero);
                pf.Y = (float)Math.Round(CommonSet.picOffset * 0.5 + (y / aspectXY), MidpointRounding.AwayFromZero);
                pf.Y = picProfile.ClientRectangle.Height - pf.Y;
            }
            else
            {
                //픽쳐박스에 offset 이동 없이 좌표 변환
                pf.X = (float)Math.Round(x / aspectXY, MidpointRounding.AwayFromZero);
                pf.Y = (float)Math.Round(y / aspectXY, MidpointRounding.AwayFromZero);
            }
            return pf;
        }
        /// <summary>
        /// 상태 표시 UI 업데이트 function
        /// </summary>
        private void UpdateState()
        {
            // 트리뷰 노드 이미지 업데이트
            if(trvProfile.SelectedNode != null)
            {
                // The selected master shows image 2 and a selected slave image 3.
                trvProfile.SelectedNode.SelectedImageIndex = trvProfile.SelectedNode.Level == 0 ? 2 : 3;
            }

            // 노드선택 없이는 불가능
            btnAdd.Enabled = trvProfile.SelectedNode != null;
            // 행 선택 이후 버튼 활성화
            btnRemove.Enabled = dtbProfile.Rows.Count > 0;
            // 행 Count 이후 버튼 활성화
            btnClear.Enabled = dtbProfile.Rows.Count > 0;
            // import 버튼 활성화          
            btnImport.Enabled = trvProfile.SelectedNode != null && trvProfile.SelectedNode.Level == 0; // master node
            
            // 노드선택 가능
            btnAddG.Enabled = IsValidMaster && (trvProfile.Nodes.Count == 0 || (trvProfile.SelectedNode != null && trvProfile.SelectedNode.Level == 0));
            // slave node 선택시 버튼 활성화
            btnRemoveG.Enabled = trvProfile.SelectedNode != null && trvProfile.SelectedNode.Level > 0;
            // master node 선택시 노드 갯수가 0 이상일때 버튼 활성화
            btnClearG.Enabled = trvProfile.Nodes.Count > 0 && (trvProfile.SelectedNode != null && trvProfile.SelectedNode.Level == 0);
        }
        #endregion
    }
}
