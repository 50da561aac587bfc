/*
 * Event handlers for the main form's sheet and part grids, its results tree and its info label.
 * Each grid row keeps a Sheet or Part object in its Tag: RowsAdded creates it, CellValidating
 * rejects bad text before it is committed, and CellValueChanged copies each committed cell into
 * the object by column index. Edits set ChangedS or ChangedP and CommonSet.bdataChanged, then call
 * UpdateState. Toggle and type columns are drawn as 16-pixel images, and hovering a type cell can
 * open a modal preview, with lastRowS and lastRowP stopping it from reopening for the same row.
 * Selecting a part node in the results tree moves the mouse cursor onto that part in picNesting.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using RalneVo;
using RalneVo.CadGeos;
using NordeLia;

namespace CyraDor
{
    public partial class frmMain : Form
    {
        #region btn*S_Click() for dtbSheets

        /// <summary>
        /// Moves the current sheet row one place down by removing the row object and inserting it
        /// again one index lower, keeping the same column current.
        /// </summary>
        private void btnDownS_Click(object sender, EventArgs e)
        {
            // The last row has nowhere to go, so the click does nothing.
            if (dtbSheets.CurrentRow.Index == dtbSheets.RowCount - 1)
            {
                return;
            }
            dtbSheets.SuspendLayout();
            DataGridViewRow currRow = dtbSheets.CurrentRow;
            // The Sheet is saved before the move because the re-insert below can replace the row's
            // Tag.
            Sheet sheetTag = (currRow.Tag != null) ? (Sheet)currRow.Tag : null;
            int currIndex = currRow.Index;
            dtbSheets.CurrentCell.Selected = false;
            dtbSheets.Rows.RemoveAt(currRow.Index);
            dtbSheets.Rows.Insert(currIndex + 1, currRow);
            // Puts the saved Sheet back, since inserting a row can run dtbSheets_RowsAdded, which
            // sets the Tag to a new Sheet built from the row.
            dtbSheets.Rows[currIndex + 1].Tag = sheetTag;
            // Reads the column from CurrentCell after the move, so the same column stays current
            // one row lower.
            dtbSheets.CurrentCell = dtbSheets[dtbSheets.CurrentCell.ColumnIndex, currIndex + 1];
            // Row order counts as a change to the sheet list.
            ChangedS = true;
            dtbSheets.ResumeLayout();
            UpdateState();
        }

        /// <summary>
        /// Mirror of btnDownS_Click: moves the current sheet row one place up, saving and restoring
        /// its Sheet around the remove and insert.
        /// </summary>
        private void btnUpS_Click(object sender, EventArgs e)
        {
            // The first row cannot move up.
            if (dtbSheets.CurrentRow.Index == 0)
            {
                return;
            }
            dtbSheets.SuspendLayout();
            DataGridViewRow currRow = dtbSheets.CurrentRow;
            Sheet sheetTag = (currRow.Tag != null) ? (Sheet)currRow.Tag : null;
            int currIndex = currRow.Index;
            dtbSheets.CurrentCell.Selected = false;
            dtbSheets.Rows.RemoveAt(currIndex);
            dtbSheets.Rows.Insert(currIndex - 1, currRow);
            // Restores the saved Sheet that the insert may have replaced with a new one.
            dtbSheets.Rows[currIndex - 1].Tag = sheetTag;
            dtbSheets.CurrentCell = dtbSheets[dtbSheets.CurrentCell.ColumnIndex, currIndex - 1];
            ChangedS = true;
            dtbSheets.ResumeLayout();
            UpdateState();
        }

        #endregion

        #region dtbSheets event handlers

        /// <summary>
        /// Gives every new sheet row its own Sheet built from the row's cells. When
        /// CommonSet.bIsCopy is set, the row just above is the copy source.
        /// </summary>
        private void dtbSheets_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            Sheet newSheet = new Sheet(dtbSheets.Rows[e.RowIndex]);
            // The copy flag is cleared once it has been used, so only the next added row is
            // treated as a copy.
            if (CommonSet.bIsCopy)
            {
                Sheet oldSheet = (Sheet)dtbSheets.Rows[e.RowIndex - 1].Tag;
                if (oldSheet.Geometries != null && oldSheet.Geometries.Count > 0)
                {
                    // Each geometry is passed through Geometry._Copy into a new list, so the two
                    // sheets do not share one list object.
                    newSheet.Geometries = new List<Geometry>();
                    oldSheet.Geometries.ForEach(delegate(Geometry pg) { newSheet.Geometries.Add(Geometry._Copy(pg)); });
                    // A sheet with copied geometry gets Types 1; otherwise Types stays as the
                    // constructor set it.
                    newSheet.Types = 1;
                }
                CommonSet.bIsCopy = false;
            }
            dtbSheets.Rows[e.RowIndex].Tag = newSheet;
            // Column 1 shows Types; CellPainting draws it as the square image for 0 and the shape
            // image otherwise.
            dtbSheets.Rows[e.RowIndex].Cells[1].Value = newSheet.Types;
        }

        /// <summary>
        /// Copies a committed cell value into the row's Sheet, chosen by column index. Header cells
        /// (index -1) are ignored.
        /// </summary>
        private void dtbSheets_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1 || e.ColumnIndex == -1)
            {
                return;
            }
            Sheet sht = (Sheet)dtbSheets.Rows[e.RowIndex].Tag;
            switch (e.ColumnIndex)
            {
                case 0:
                    // The Enable checkbox value goes through Convert.ToUInt16, so true is stored
                    // as 1 and false as 0.
                    sht.Enable = Convert.ToUInt16(dtbSheets[e.ColumnIndex, e.RowIndex].Value);
                    break;
                case 2:
                    sht.Width = Convert.ToDouble(dtbSheets[e.ColumnIndex, e.RowIndex].Value);
                    // A size edit sets Bounds to RectangleF.Empty so it no longer holds a
                    // rectangle for the old size; the same happens for height and depth.
                    sht.Bounds = RectangleF.Empty;
                    break;
                case 3:
                    sht.Height = Convert.ToDouble(dtbSheets[e.ColumnIndex, e.RowIndex].Value);
                    sht.Bounds = RectangleF.Empty;
                    break;
                case 4:
                    sht.Depth = Convert.ToDouble(dtbSheets[e.ColumnIndex, e.RowIndex].Value);
                    sht.Bounds = RectangleF.Empty;
                    break;
                case 5:
                    sht.Quantity = Convert.ToUInt32(dtbSheets[e.ColumnIndex, e.RowIndex].Value);
                    break;
                case 7:
                    sht.Material_ID = Convert.ToUInt32(dtbSheets[e.ColumnIndex, e.RowIndex].Value);
                    break;
                case 8:
                    // The grain list holds the labels Sheet reads: "no" maps to 0, "vertical" to 1
                    // and "horizontal" to 2; any other text leaves Grain as it was.
                    switch (dtbSheets[e.ColumnIndex, e.RowIndex].Value.ToString().ToLower())
                    {
                        case "no":
                            sht.Grain = 0;
                            break;
                        case "vertical":
                            sht.Grain = 1;
                            break;
                        case "horizontal":
                            sht.Grain = 2;
                            break;
                    }
                    break;
                case 9:
                    sht.Priority = Convert.ToUInt16(dtbSheets[e.ColumnIndex, e.RowIndex].Value);
                    break;
            }
            dtbSheets.Rows[e.RowIndex].Tag = sht;
            // Column 1 is written by RowsAdded and column 6 is not read above, so edits there
            // leave the change flags alone; this keeps merely adding a row from marking the data
            // as changed.
            if (e.ColumnIndex != 1 && e.ColumnIndex != 6)
            {
                ChangedS = true;
                CommonSet.bdataChanged = true;
                UpdateState();
            }
        }

        /// <summary>
        /// Draws the toggle column 0 and the type column 1 as centred 16x16 images instead of the
        /// default cell content.
        /// </summary>
        private void dtbSheets_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex == -1)
            {
                return;
            }
            if (e.ColumnIndex == 0 || e.ColumnIndex == 1)
            {
                // The background is drawn as selected only for the current cell.
                e.PaintBackground(e.ClipBounds, dtbSheets.CurrentCell == dtbSheets[e.ColumnIndex, e.RowIndex]);
                if (e.ColumnIndex == 1)
                {
                    // Centring example: a cell 60 wide and 22 high at (100, 40) gets its image at
                    // (122, 43).
                    e.Graphics.DrawImage((!Convert.ToBoolean(e.Value)) ? Properties.Resources.square : Properties.Resources.shape, new Rectangle(e.CellBounds.X + ((e.CellBounds.Width - 16) / 2), e.CellBounds.Y + ((e.CellBounds.Height - 16) / 2), 16, 16));
                }
                else
                {
                    e.Graphics.DrawImage((!Convert.ToBoolean(e.Value)) ? Properties.Resources.unchecked2 : Properties.Resources.checked2, new Rectangle(e.CellBounds.X + ((e.CellBounds.Width - 16) / 2), e.CellBounds.Y + ((e.CellBounds.Height - 16) / 2), 16, 16));
                }
                // Handled stops the grid from painting its default content over the image.
                e.Handled = true;
            }
        }
        /// <summary>
        /// Writes a 1-based row number into the row header, 10 pixels right of and 4 pixels below
        /// the row's top-left corner; row index 0 shows "1".
        /// </summary>
        private void dtbSheets_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            using (SolidBrush b = new SolidBrush(dtbSheets.RowHeadersDefaultCellStyle.ForeColor))
            {
                e.Graphics.DrawString((e.RowIndex + 1).ToString(), e.InheritedRowStyle.Font, b, e.RowBounds.Location.X + 10, e.RowBounds.Location.Y + 4);
            }
        }

        /// <summary>
        /// Clicking a toggle or type cell commits the edit at once, so CellValueChanged runs on the
        /// click instead of when the cell is left; Refresh then redraws the owner-drawn image.
        /// </summary>
        private void dtbSheets_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == -1 || e.RowIndex == -1)
            {
                return;
            }
            if (e.ColumnIndex == 0 || e.ColumnIndex == 1 || e.ColumnIndex == 13 || e.ColumnIndex == 14 || e.ColumnIndex == 15)
            {
                dtbSheets.EndEdit();
                dtbSheets.Refresh();
            }
        }
        /// <summary>
        /// A double click on a toggle column only commits the edit. A double click on a data row's
        /// type cell opens the sheet editor through btnEditS_Click.
        /// </summary>
        private void dtbSheets_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 0 || e.ColumnIndex == 13 || e.ColumnIndex == 14 || e.ColumnIndex == 15)
            {
                dtbSheets.EndEdit();
                return;
            }
            if (e.ColumnIndex == 1 && e.RowIndex != -1)
            {
                btnEditS_Click(sender, new EventArgs());
            }
        }

        /// <summary>
        /// Sizes in columns 2 to 4 must parse as non-negative numbers; the quantity must be a count,
        /// and one above 100 is capped at 100 instead of being rejected; columns 7 and 9 must be
        /// non-negative integers.
        /// </summary>
        private void dtbSheets_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Example: "12.5" passes, while "-1" and "abc" are rejected in columns 2 to 4;
            // double.TryParse reads the text in the current culture.
            double dbl = 0.0;
            int i = 0;
            uint val = 0;
            switch (e.ColumnIndex)
            {
                case 2:
                case 3:
                case 4:
                    e.Cancel = (!double.TryParse(e.FormattedValue.ToString(), out dbl)) || dbl < 0;
                    break;
                case 5:
                    // A quantity that is not a count is rejected.
                    e.Cancel = !uint.TryParse(e.FormattedValue.ToString(), out val);
                    // When the text is not a count, val stays 0, so the cap applies only to valid
                    // counts. For example, "250" becomes "100".
                    if (val > 100)
                    {
                        dtbSheets.EditingControl.Text = "100";
                        // Mono commits the value parsed before this handler ran: there the capped
                        // text is committed here and the rest of the commit is called off.
                        if (Type.GetType("Mono.Runtime") != null)
                            e.Cancel = dtbSheets.EndEdit();
                    }
                    break;
                case 7: 
                case 9:
                    e.Cancel = (!int.TryParse(e.FormattedValue.ToString(), out i)) || i < 0;
                    break;
            }
            // On rejection, the editor is reset to the stored value and edit mode ends, so bad
            // input is thrown away instead of keeping the focus in the cell.
            if (e.Cancel)
            {
                dtbSheets.CancelEdit();
                dtbSheets.EndEdit();
            }
        }
        /// <summary>
        /// After a size cell is edited, its whole column's default format becomes "F2", so 12.5
        /// shows as 12.50 with the culture's decimal separator.
        /// </summary>
        private void dtbSheets_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1)
            {
                return;
            }
            switch (e.ColumnIndex)
            {
                case 2:
                case 3:
                case 4:
                    dtbSheets.Columns[e.ColumnIndex].DefaultCellStyle.Format = "F2";
                    break;
            }
        }

        /// <summary>
        /// Entering row 0 disables Up, and entering the last row disables Down.
        /// </summary>
        private void dtbSheets_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            btnUpS.Enabled = (e.RowIndex > 0);
            btnDownS.Enabled = (e.RowIndex < dtbSheets.RowCount - 1);
        }
        /// <summary>
        /// Double-clicking a column header copies the current row's value in that column into every
        /// row. Columns 1 to 4, 6 and 9 are excluded.
        /// </summary>
        private void dtbSheets_ColumnHeaderMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex != -1)
            {
                return;
            }
            if ((e.ColumnIndex > 0 && e.ColumnIndex <= 4) || e.ColumnIndex == 6 || e.ColumnIndex == 9)
            {
                return;
            }
            // Commits a pending edit first, so the value being typed is the one copied.
            if (dtbSheets.CurrentCell.IsInEditMode)
            {
                dtbSheets.EndEdit();
            }
            object val = dtbSheets[e.ColumnIndex, dtbSheets.CurrentCell.RowIndex].Value;
            foreach (DataGridViewRow row in dtbSheets.Rows)
            {
                // Each assignment is a cell value change, which CellValueChanged then stores in
                // that row's Sheet.
                row.Cells[e.ColumnIndex].Value = val;
            }
        }

        /// <summary>
        /// While Preview is checked, moving onto a type cell opens a modal preview of that sheet's
        /// geometry next to the cell. Rows with Types 0 are skipped.
        /// </summary>
        private void dtbSheets_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (!btnPreview.Checked)
            {
                return;
            }
            if (e.RowIndex == -1)
            {
                return;
            }
            if (e.ColumnIndex != 1)
            {
                return;
            }
            // lastRowS holds the row last previewed; the same row does not reopen until
            // CellMouseLeave resets it to -1.
            if (e.RowIndex == lastRowS)
            {
                return;
            }
            Sheet sht = (Sheet)dtbSheets.Rows[e.RowIndex].Tag;
            if (sht == null || sht.Types == 0)
            {
                return;
            }
            frmPreview frm = new frmPreview(sht.Geometries);
            Rectangle rc = dtbSheets.GetCellDisplayRectangle(1, e.RowIndex, true);
            frm.StartPosition = FormStartPosition.Manual;
            Rectangle workingArea = Screen.GetWorkingArea(dtbSheets.PointToScreen(rc.Location));
            Point pt = dtbSheets.PointToScreen(rc.Location);
            // The cursor is moved 10 pixels inside the cell's top-left corner.
            Cursor.Position = new Point(pt.X + 10, pt.Y + 10);
            // When the dialog would pass the bottom of the screen's working area, it is raised so
            // its bottom lines up with the cell's bottom. Example: top 900, dialog 300 high,
            // bottom 1040, cell 22 high gives top 622.
            if (pt.Y + frm.Height > workingArea.Bottom)
            {
                pt.Offset(0, -frm.Height + rc.Height);
            }
            frm.Location = pt;
            // ShowDialog blocks until the preview closes; only then is the row recorded.
            frm.ShowDialog(this);
            frm.Dispose();
            frm = null;
            lastRowS = e.RowIndex;
        }
        /// <summary>
        /// Leaving a type cell of a data row clears lastRowS, so the next entry can preview again.
        /// </summary>
        private void dtbSheets_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1)
            {
                return;
            }
            if (e.ColumnIndex != 1)
            {
                return;
            }
            lastRowS = -1;
        }
        #endregion

        #region dtbParts event handlers

        /// <summary>
        /// Builds a Part for each new parts row, with a pen colour taken from CommonSet.GetColor
        /// for the row index, then calls UpdateColors. When CommonSet.bIsCopy is set, the geometry
        /// is copied from the row above, as for sheets.
        /// </summary>
        private void dtbParts_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            Part newPart = new Part(dtbParts.Rows[e.RowIndex], CommonSet.GetColor(e.RowIndex));
            if (CommonSet.bIsCopy)
            {
                Part oldPart = (Part)dtbParts.Rows[e.RowIndex - 1].Tag;
                if (oldPart.Geometries != null && oldPart.Geometries.Count > 0)
                {
                    newPart.Geometries = new List<Geometry>();
                    // Each geometry goes through Geometry._Copy into a fresh list, so the copy
                    // does not share the source's list object.
                    oldPart.Geometries.ForEach(delegate(Geometry pg) { newPart.Geometries.Add(Geometry._Copy(pg)); });
                    newPart.Types = 1;
                }
                newPart.PenColor = CommonSet.GetColor(e.RowIndex);
                CommonSet.bIsCopy = false;
            }
            dtbParts.Rows[e.RowIndex].Tag = newPart;
            dtbParts.Rows[e.RowIndex].Cells[1].Value = newPart.Types;
            UpdateColors();
        }

        /// <summary>
        /// Copies a committed parts cell into the row's Part by column index. Column 1 returns
        /// early here, so writing Types in RowsAdded changes nothing.
        /// </summary>
        private void dtbParts_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1 || e.ColumnIndex == -1 || e.ColumnIndex == 1)
            {
                return;
            }
            Part prt = (Part)dtbParts.Rows[e.RowIndex].Tag;
            switch (e.ColumnIndex)
            {
                case 0:
                    prt.Enable = Convert.ToUInt16(dtbParts[e.ColumnIndex, e.RowIndex].Value);
                    break;
                case 2:
                    prt.Width = Convert.ToDouble(dtbParts[e.ColumnIndex, e.RowIndex].Value);
                    prt.Bounds = RectangleF.Empty;
                    break;
                case 3:
                    prt.Height = Convert.ToDouble(dtbParts[e.ColumnIndex, e.RowIndex].Value);
                    prt.Bounds = RectangleF.Empty;
                    break;
                case 4:
                    prt.Depth = Convert.ToDouble(dtbParts[e.ColumnIndex, e.RowIndex].Value);
                    prt.Bounds = RectangleF.Empty;
                    break;
                case 5:
                    prt.Quantity = Convert.ToUInt32(dtbParts[e.ColumnIndex, e.RowIndex].Value);
                    break;
                case 6:
                    prt.QuantityMax = Convert.ToUInt32(dtbParts[e.ColumnIndex, e.RowIndex].Value);
                    break;
                case 8:
                    prt.Material_ID = Convert.ToUInt32(dtbParts[e.ColumnIndex, e.RowIndex].Value);
                    break;
                case 9:
                    // Grain uses the same labels as the sheet grid: "no" maps to 0, "vertical" to
                    // 1 and "horizontal" to 2; any other text leaves Grain as it was.
                    switch (dtbParts[e.ColumnIndex, e.RowIndex].Value.ToString().ToLowerInvariant())
                    {
                        case "no":
                            prt.Grain = 0;
                            break;
                        case "vertical":
                            prt.Grain = 1;
                            break;
                        case "horizontal":
                            prt.Grain = 2;
                            break;
                    }
                    break;
                case 10:
                    // "no" maps rotation to 0, "90°" to 1 and "any" to 2; other text leaves
                    // Rotation as it was.
                    switch (dtbParts[e.ColumnIndex, e.RowIndex].Value.ToString().ToLowerInvariant())
                    {
                        case "no":
                            prt.Rotation = 0;
                            break;
                        case "90°":
                            prt.Rotation = 1;
                            break;
                        case "any":
                            prt.Rotation = 2;
                            break;
                    }
                    break;
                // Mirroring labels: "no" maps to 0, "x" to 1, "y" to 2 and "xy" to 3; any other
                // text leaves Specular unchanged.
                case 11:
                    switch (dtbParts[e.ColumnIndex, e.RowIndex].Value.ToString().ToLowerInvariant())
                    {
                        case "no":
                            prt.Specular = 0;
                            break;
                        case "x":
                            prt.Specular = 1;
                            break;
                        case "y":
                            prt.Specular = 2;
                            break;
                        case "xy":
                            prt.Specular = 3;
                            break;
                    }
                    break;
                case 12:
                    prt.Priority = Convert.ToUInt16(dtbParts[e.ColumnIndex, e.RowIndex].Value);
                    break;
                // Columns 13 to 15 are checkbox toggles, stored as 1 for checked and 0 for
                // unchecked.
                case 13:
                    prt.PlaceInIsland = Convert.ToUInt16(dtbParts[e.ColumnIndex, e.RowIndex].Value);
                    break;
                case 14:
                    prt.PlaceCluster = Convert.ToUInt16(dtbParts[e.ColumnIndex, e.RowIndex].Value);
                    break;
                case 15:
                    prt.PlaceGrid = Convert.ToUInt16(dtbParts[e.ColumnIndex, e.RowIndex].Value);
                    break;
                case 16:
                    prt.Parent = Convert.ToInt32(dtbParts[e.ColumnIndex, e.RowIndex].Value);
                    break;
            }
            dtbParts.Rows[e.RowIndex].Tag = prt;
            // Column 7 is not read into the Part and does not set the change flags.
            if (e.ColumnIndex != 1 && e.ColumnIndex != 7)
            {
                ChangedP = true;
                CommonSet.bdataChanged = true;
                UpdateState();
            }
        }
        /// <summary>
        /// Fills each data row's header with that part's pen colour, then lets the grid paint the
        /// header content on top. Toggle and type cells are drawn as images, as in the sheet grid.
        /// </summary>
        private void dtbParts_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.ColumnIndex == -1 && e.RowIndex != -1)
            {
                using (SolidBrush sb = new SolidBrush(((Part)dtbParts.Rows[e.RowIndex].Tag).PenColor))
                {
                    e.Graphics.FillRectangle(sb, e.CellBounds);
                    e.PaintContent(e.ClipBounds);
                    e.Handled = true;
                }
            }
            else if (e.ColumnIndex != -1 && e.RowIndex != -1)
            {
                // Columns 0, 13, 14 and 15 are drawn as checkboxes, and column 1 as the type
                // image.
                if (e.ColumnIndex == 0 || e.ColumnIndex == 1 || e.ColumnIndex == 13 || e.ColumnIndex == 14 || e.ColumnIndex == 15)
                {
                    e.PaintBackground(e.ClipBounds, dtbParts.CurrentCell == dtbParts[e.ColumnIndex, e.RowIndex]);
                    if (e.ColumnIndex == 1)
                    {
                        e.Graphics.DrawImage((!Convert.ToBoolean(e.Value)) ? Properties.Resources.square : Properties.Resources.shape, new Rectangle(e.CellBounds.X + ((e.CellBounds.Width - 16) / 2), e.CellBounds.Y + ((e.CellBounds.Height - 16) / 2), 16, 16));
                    }
                    else
                    {
                        e.Graphics.DrawImage((!Convert.ToBoolean(e.Value)) ? Properties.Resources.unchecked2 : Properties.Resources.checked2, new Rectangle(e.CellBounds.X + ((e.CellBounds.Width - 16) / 2), e.CellBounds.Y + ((e.CellBounds.Height - 16) / 2), 16, 16));
                    }
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Writes the 1-based row number into the parts row header, over the colour fill from
        /// CellPainting.
        /// </summary>
        private void dtbParts_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            using (SolidBrush b = new SolidBrush(dtbParts.RowHeadersDefaultCellStyle.ForeColor))
            {
                e.Graphics.DrawString((e.RowIndex + 1).ToString(), e.InheritedRowStyle.Font, b, e.RowBounds.Location.X + 10, e.RowBounds.Location.Y + 4);
            }
        }


        /// <summary>
        /// Commits toggle and type cells on click so their values and images update at once.
        /// </summary>
        private void dtbParts_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == -1 || e.RowIndex == -1)
            {
                return;
            }
            if (e.ColumnIndex == 0 || e.ColumnIndex == 1 || e.ColumnIndex == 13 || e.ColumnIndex == 14 || e.ColumnIndex == 15)
            {
                dtbParts.EndEdit();
                dtbParts.Refresh();
            }
        }
        /// <summary>
        /// A double click on a data row's toggle column only commits the edit. A double click on a
        /// data row's type cell opens the part editor.
        /// </summary>
        private void dtbParts_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex != -1)
            {
                if (e.ColumnIndex == 0 || e.ColumnIndex == 13 || e.ColumnIndex == 14 || e.ColumnIndex == 15)
                {
                    dtbParts.EndEdit();
                    return;
                }
            }
            if (e.ColumnIndex == 1 && e.RowIndex != -1)
            {
                btnEditP_Click(sender, new EventArgs());
            }
        }

        /// <summary>
        /// Gives every remaining part the colour for its new index, so colours follow row
        /// positions. For example, after row 1 of 3 is removed, the former row 2 becomes row 1 and
        /// gets GetColor(1).
        /// </summary>
        private void dtbParts_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            if (dtbParts.RowCount == 0)
            {
                return;
            }
            for (int i = 0; i < dtbParts.RowCount; ++i)
            {
                Part prt = (Part)dtbParts.Rows[i].Tag;
                prt.PenColor = CommonSet.GetColor(i);
                dtbParts.Rows[i].Tag = prt;
            }
        }

        /// <summary>
        /// Same rules as the sheet grid, except that quantity and maximum quantity are capped at
        /// 999 and columns 8, 12 and 16 must be non-negative integers.
        /// </summary>
        private void dtbParts_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            double dbl = 0.0;
            int i = 0;
            uint val = 0;
            switch (e.ColumnIndex)
            {
                case 2:
                case 3:
                case 4:
                    e.Cancel = (!double.TryParse(e.FormattedValue.ToString(), out dbl)) || dbl < 0;
                    break;
                case 5:
                case 6:
                    // Quantity and maximum quantity that are not counts are rejected; above 999
                    // they are capped at 999.
                    e.Cancel = !uint.TryParse(e.FormattedValue.ToString(), out val);
                    // For example, "1500" is replaced with "999", while text that is not a count
                    // leaves val at 0 and is rejected instead.
                    if (val > 999)
                    {
                        dtbParts.EditingControl.Text = "999";
                        // Mono commits the value parsed before this handler ran: there the capped
                        // text is committed here and the rest of the commit is called off.
                        if (Type.GetType("Mono.Runtime") != null)
                            e.Cancel = dtbParts.EndEdit();
                    }
                    break;
                case 8: 
                case 12: 
                case 16:
                    // Example: "-3" or "2.5" is rejected in these integer columns.
                    e.Cancel = (!int.TryParse(e.FormattedValue.ToString(), out i)) || i < 0;
                    break;
            }
            // A rejected value is reverted and edit mode ends, so bad input is discarded.
            if (e.Cancel)
            {
                dtbParts.CancelEdit();
                dtbParts.EndEdit();
            }
        }
        /// <summary>
        /// After a size edit, the whole column shows values to two decimals.
        /// </summary>
        private void dtbParts_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1)
            {
                return;
            }
            switch (e.ColumnIndex)
            {
                case 2:
                case 3:
                case 4:
                    dtbParts.Columns[e.ColumnIndex].DefaultCellStyle.Format = "F2";
                    break;
            }
        }

        /// <summary>
        /// Enables or disables the parts Up and Down buttons for the entered row, as for the sheet
        /// grid.
        /// </summary>
        private void dtbParts_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            btnUp.Enabled = (e.RowIndex > 0);
            btnDown.Enabled = (e.RowIndex < dtbParts.RowCount - 1);
        }
        /// <summary>
        /// Double-clicking a parts column header copies the current row's value down the column;
        /// columns 1 to 4, 7 and 12 are excluded.
        /// </summary>
        private void dtbParts_ColumnHeaderMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex != -1)
            {
                return;
            }
            if ((e.ColumnIndex > 0 && e.ColumnIndex <= 4) || e.ColumnIndex == 7 || e.ColumnIndex == 12)
            {
                return;
            }
            if (dtbParts.CurrentCell.IsInEditMode)
            {
                dtbParts.EndEdit();
            }
            object val = dtbParts[e.ColumnIndex, dtbParts.CurrentCell.RowIndex].Value;
            // For checkbox columns, a column that already matches the current row everywhere is
            // flipped instead. So an all-checked column becomes all unchecked, and a mixed column
            // takes the current row's state.
            if (dtbParts.Columns[e.ColumnIndex].CellType.Name == "DataGridViewCheckBoxCell")
            {
                bool bAllSame = true;
                foreach (DataGridViewRow row in dtbParts.Rows)
                {
                    // The loop stops at the first row that differs, leaving bAllSame false.
                    bAllSame = Convert.ToBoolean(row.Cells[e.ColumnIndex].Value) == Convert.ToBoolean(val);
                    if (!bAllSame)
                    {
                        break;
                    }
                }
                if (bAllSame)
                {
                    val = !Convert.ToBoolean(val);
                }
            }
            foreach (DataGridViewRow row in dtbParts.Rows)
            {
                row.Cells[e.ColumnIndex].Value = val;
            }
        }

        /// <summary>
        /// Opens the modal geometry preview for a part's type cell while Preview is checked, using
        /// lastRowP in the same way the sheet grid uses lastRowS.
        /// </summary>
        private void dtbParts_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (!btnPreview.Checked)
            {
                return;
            }
            if (e.RowIndex == -1)
            {
                return;
            }
            if (e.ColumnIndex != 1)
            {
                return;
            }
            if (e.RowIndex == lastRowP)
            {
                return;
            }
            Part prt = (Part)dtbParts.Rows[e.RowIndex].Tag;
            if (prt == null || prt.Types == 0)
            {
                return;
            }
            frmPreview frm = new frmPreview(prt.Geometries);
            Rectangle rc = dtbParts.GetCellDisplayRectangle(1, e.RowIndex, true);
            frm.StartPosition = FormStartPosition.Manual;
            Rectangle workingArea = Screen.GetWorkingArea(dtbParts.PointToScreen(rc.Location));
            Point pt = dtbParts.PointToScreen(rc.Location);
            Cursor.Position = new Point(pt.X + 10, pt.Y + 10);
            // A dialog that would pass the bottom of the working area is raised so its bottom
            // meets the cell's bottom.
            if (pt.Y + frm.Height > workingArea.Bottom)
            {
                pt.Offset(0, -frm.Height + rc.Height);
            }
            frm.Location = pt;
            frm.ShowDialog(this);
            frm.Dispose();
            frm = null;
            lastRowP = e.RowIndex;
        }
        /// <summary>
        /// Leaving a part's type cell clears lastRowP, so the next entry can preview again.
        /// </summary>
        private void dtbParts_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1)
            {
                return;
            }
            if (e.ColumnIndex != 1)
            {
                return;
            }
            lastRowP = -1;
        }

        /// <summary>
        /// Passes a double click on a grid's column header or cell to the grid's own header and
        /// cell double-click handlers (wired only under Mono, see the constructor).
        /// </summary>
        private void Grid_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            DataGridView.HitTestInfo hit = ((DataGridView)sender).HitTest(e.X, e.Y);
            if (hit.Type == DataGridViewHitTestType.ColumnHeader)
            {
                // The row index is -1 so the header handler's row check accepts the event.
                DataGridViewCellMouseEventArgs args = new DataGridViewCellMouseEventArgs(hit.ColumnIndex, -1, e.X, e.Y, e);
                if (sender == dtbParts)
                    dtbParts_ColumnHeaderMouseDoubleClick(sender, args);
                else
                    dtbSheets_ColumnHeaderMouseDoubleClick(sender, args);
            }
            else if (hit.Type == DataGridViewHitTestType.Cell)
            {
                // The hit test's row and column select the cell passed to the cell double-click
                // handler.
                DataGridViewCellEventArgs args = new DataGridViewCellEventArgs(hit.ColumnIndex, hit.RowIndex);
                if (sender == dtbParts)
                    dtbParts_CellDoubleClick(sender, args);
                else
                    dtbSheets_CellDoubleClick(sender, args);
            }
        }
        #endregion

        #region treResults event handlers

        /// <summary>
        /// Keeps at most one top-level result node open: expanding one collapses the last one
        /// opened and selects the new one. Child nodes are not affected.
        /// </summary>
        private void treResults_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            if (e.Node.Level > 0)
            {
                return;
            }
            if (lastOpen != null)
            {
                lastOpen.Collapse();
            }
            if (!e.Node.IsSelected)
            {
                // Selecting the node runs AfterSelect, which redraws the nesting view and zooms to
                // fit.
                treResults.SelectedNode = e.Node;
            }
            lastOpen = e.Node;
        }

        /// <summary>
        /// For a child node tagged "part", the third and fourth space-separated words of its text
        /// give its position, and the cursor is moved onto that point in picNesting. A top-level
        /// node redraws the view and zooms to fit.
        /// </summary>
        private void treResults_AfterSelect(object sender, TreeViewEventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            if (e.Node.Tag != null && e.Node.Level > 0 && e.Node.Tag.ToString() == "part")
            {
                string[] parts = e.Node.Text.Split(new char[] {' '});
                double dx = Convert.ToDouble(parts[2].Replace("x:", ""));
                double dy = Convert.ToDouble(parts[3].Replace("y:", ""));
                PointF p = ToPlaneXY(dx, dy, false);
                Point pt = picNesting.PointToScreen(Point.Empty);
                // The plane point from ToPlaneXY is offset by picNesting's screen origin and by
                // deltaX and deltaY before the cursor is moved.
                pt.X += (int)deltaX;
                pt.Y += (int)deltaY;
                Cursor.Position = new Point(pt.X + (int)p.X, pt.Y + (int)p.Y);
                picNesting.Invalidate();
            }
            else if (e.Node.Level == 0)
            {
                picNesting.Invalidate();
                ZoomAll(bCommand);
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// When the place-position menu item is checked, clicking the node that is already selected
        /// runs AfterSelect again, because clicking a selected node does not raise it. The match
        /// uses Index, the node's position among its siblings.
        /// </summary>
        private void treResults_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (!smiPlacePos.Checked)
            {
                return;
            }
            if (treResults.SelectedNode != null && treResults.SelectedNode.Index == e.Node.Index)
            {
                treResults_AfterSelect(sender, new TreeViewEventArgs(e.Node));
            }
        }

        #endregion

        #region lblInfo event handlers

        /// <summary>
        /// Draws a 2-pixel dark grey line with rounded ends across the top of the info label, at y
        /// = 1.
        /// </summary>
        private void lblInfo_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            using (Pen p = new Pen(Color.DarkGray, 2f))
            {
                p.StartCap = LineCap.Round;
                p.EndCap = LineCap.Round;
                g.DrawLine(p, 0, 1, lblInfo.Width, 1);
            }
        }
        #endregion
    }
}
