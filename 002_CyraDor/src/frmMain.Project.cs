/*
 * Drives the nesting preview canvas and the project lifecycle of the main form, all through the
 * shared engine in CommonSet.mNestingEOM. Mouse handlers change the pan offsets deltaX/deltaY and
 * the zoom scale, and the paint handler redraws the placement selected in treResults. InitControls
 * must run first, because it creates the engine and registers its settings that the other methods
 * rely on. Loading copies the engine's sheets and parts, with their contours, into the dtbSheets
 * and dtbParts grids, whose row Tags hold Sheet and Part objects. Saving pushes those Tags back
 * into the engine, sheets first and then parts, each inside an Ini/End set, before the engine
 * writes the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using NestingOEM = NordeLia;

/// <summary>
///  Interfaccia Utente Principale per la gestione del Nesting
/// </summary>
namespace CyraDor
{
    public partial class frmMain : Form
    {
        /// <summary>
        ///  Eventi del Form
        /// </summary>
        private void picNesting_MouseMove(object sender, MouseEventArgs e)
        {
            // movimento del disegno
            pCurr = new PointF(e.X, e.Y);
            // Panning happens only while a press is pending and the right button is held. Each
            // move adds just the step since the last point, and pFrom is then reset; for example,
            // pFrom.X = 100 and e.X = 112 adds 12 to deltaX.
            if (bDown && e.Button == MouseButtons.Right)
            {
                deltaX += (e.X - pFrom.X);
                deltaY += (e.Y - pFrom.Y);
                // Invalidating here is followed by another Invalidate below, so a pan step
                // repaints the same way as a plain move.
                picNesting.Invalidate();
                pFrom = new PointF(e.X, e.Y);
            }
            //
            picNesting.Invalidate();    // aggiorna il risultato grafico
        }
        private void picNesting_MouseUp(object sender, MouseEventArgs e)
        {
            // A release with no pending press does nothing; otherwise the UI state is refreshed
            // before the press flag is cleared.
            if (!bDown)
                return;
            //
            UpdateState();
            bDown = false;
        }
        private void PicNesting_MouseWheel(object sender, MouseEventArgs e)
        {
            // Wheel up always adds 0.25, while wheel down subtracts 0.25 only above 1. Starting at
            // 1.0, one notch up gives 1.25, and two notches down give 1.0 and then stay at 1.0.
            scale += ((e.Delta > 0) ? (0.25f) : (scale > 1 ? -0.25f : 0));
            // Repaints at once so the new scale shows, then refreshes the toolbar and menu state.
            picNesting.Invalidate();
            //
            UpdateState();
        }
        /// <summary>
        /// Nothing is drawn, and the canvas is not cleared, when no result node is selected or the
        /// engine cannot read the result or its sheet.
        /// </summary>
        private void picNesting_Paint(object sender, PaintEventArgs e)
        {
            // The Placement lives in the Tag of the top-level result node, so a selected child
            // node is replaced by its parent before the cast.
            TreeNode selnode = null;
            //
            if (treResults.SelectedNode == null)
                return;
            //
            selnode = treResults.SelectedNode;
            // Only one level is climbed, so the Tag cast below expects the selection to be at most
            // one level deep.
            if (selnode.Level > 0)
                selnode = selnode.Parent;
            //
            Placement plce = (Placement)selnode.Tag;
            // Refreshes the placement's sheet, item, area, place count and repetition fields from
            // the engine by reference before drawing; a failed read skips the paint.
            if (!CommonSet.mNestingEOM.ReadResult(plce.ID, ref plce.ID_Sheet, ref plce.Item_sheet, ref plce.AreaPercent, ref plce.NumPlaces, ref plce.NumRepetition))
                return;
            {
                // The sheet must be readable from the engine before anything is drawn; the
                // returned structures are not used further here.
                NestingOEM.NestSheet nssh = new NestingOEM.NestSheet();
                NestingOEM.NestSize nssz = new NestingOEM.NestSize();
                //
                if (CommonSet.mNestingEOM.ReadSheet(plce.ID_Sheet, ref nssh, ref nssz) != NestingOEM.NestErrors.ErrorNone)
                    return;
                /////////////
                Graphics g = e.Graphics;
                // High-quality smoothing, compositing and bicubic interpolation give antialiased
                // outlines at the cost of slower repaints.
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.CompositingQuality = CompositingQuality.HighQuality;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                // Clearing with the control's back colour removes the previous frame, so a pan
                // does not leave trails.
                g.Clear(picNesting.BackColor);
                // The container limits the pan translation to the sheet and parts; after
                // EndContainer the grid and rule draw in plain control coordinates.
                System.Drawing.Drawing2D.GraphicsContainer state = g.BeginContainer();
                // Shifts everything drawn until EndContainer by the accumulated pan offsets.
                g.TranslateTransform(deltaX, deltaY);
                //
                RenderSheet(g, plce.ID_Sheet);
                // Outlines are drawn with -1, meaning no label. The optional second pass adds
                // 1-based numbers after every outline, so no label is covered by a later part.
                for (int il = 0; il < plce.NumPlaces; il++)
                    DrawPart(g, plce.ID, il, -1);
                //
                if (btnNumber.Checked)
                    for (int il = 0; il < plce.NumPlaces; il++)
                        DrawPart(g, plce.ID, il, il + 1);
                //
               g.EndContainer(state);
                // The grid gets the pan offset passed explicitly so it moves with the drawing,
                // while the rule is drawn at the origin and stays fixed on screen.
                if (btnGrid.Checked)
                    DrawGrid(g, new PointF(deltaX, deltaY), picNesting.Width, picNesting.Height);
                //
                DrawRule(g, PointF.Empty, picNesting.Width, picNesting.Height);
            }
        }
        /// <summary>
        /// Personalizzazione dei controlli in base all'ambiente in esecuzione
        /// </summary>
        /// <returns></returns>
        private bool InitControlsDlg()
        {
            // ret begins false, and the catch also sets it to false.
            bool ret = false;
            //
            try
            {
                // The import dialog is set up, and the multi-import button shown, only when the
                // engine reports shape file extensions.
                if (!String.IsNullOrEmpty(CommonSet.mNestingEOM.ShapeExtension))
                {
                    // The engine's list is separated by ';', and each entry becomes one filter
                    // pair in the dialog.
                    string[] aex = CommonSet.mNestingEOM.ShapeExtension.Split(new char[] { ';' });
                    string fil = string.Empty;
                    //
                    for (int il = 0; il < aex.Length; il++)
                    {
                        // A '|' is placed before every entry except the first, so the pairs join
                        // into a single valid dialog filter string.
                        if (il > 0)
                        {
                            fil += '|';
                        }
                        // Builds "DXF files (*.dxf)|*.dxf" from ".dxf": the three characters after
                        // the dot in upper case form the label, and the lower-case extension forms
                        // the pattern. An entry shorter than four characters throws, and the catch
                        // leaves the button hidden.
                        fil += aex[il].ToUpperInvariant().Substring(1, 3) + " files (*" + 
                               aex[il].ToLowerInvariant() + ")|*" + 
                               aex[il].ToLowerInvariant();
                    }
                    //
                    dlgImport.Title = btnImportMulty.ToolTipText;
                    // Multiselect lets several shape files be picked in one import.
                    dlgImport.Multiselect = true;
                    dlgImport.DefaultExt = ".TXT";
                    dlgImport.Filter = fil;
                    dlgImport.InitialDirectory = Application.StartupPath;
                    dlgImport.FilterIndex = 0;
                    dlgImport.FileName = String.Empty;
                    //
                    btnImportMulty.Visible = true;
                }
            }
            catch (Exception)
            {
                ret = false;
            }
            return ret;
        }
        /// <summary>
        /// Personalizzazione dei controlli in base all'ambiente in esecuzione
        /// </summary>
        /// <returns>se inizializzare l'ambiente è riuscito a buon fine </returns>
        private bool InitControls()
        {
            // ret starts true and turns false when neither the square nor the shape licence is
            // present, or when any step throws.
            bool ret = true;
            //
            try
            {
                // The engine is created once and kept in CommonSet, so later calls reuse the same
                // instance.
                if (CommonSet.mNestingEOM == null)
                    CommonSet.mNestingEOM = new NestingOEM.Nesting();
                //
                CommonSet.bDemo = CommonSet.mNestingEOM.SaveSolution("") == NestingOEM.NestErrors.ErrorLicense;         // se DEMO salvataggio non consentito
                //
                staSquareOn.Visible = CommonSet.mNestingEOM.IsSquareEnabled && !CommonSet.mNestingEOM.IsShapeEnabled;
                // Just before this, a solution save with an empty path serves as a licence probe,
                // where ErrorLicense marks demo mode. Here the square indicator shows only for
                // square-without-shape, and the shape indicator whenever shape nesting is enabled.
                staTrueShapeOn.Visible = CommonSet.mNestingEOM.IsShapeEnabled;
                // With no licence at all, the engine's licence message is shown and false is
                // returned, but setup still goes on.
                if (!CommonSet.mNestingEOM.IsSquareEnabled && !CommonSet.mNestingEOM.IsShapeEnabled)
                {
                    lblStatus.Text = CommonSet.mNestingEOM.ErrorMessage(NestingOEM.NestErrors.ErrorLicense);
                    ret = false;
                }
                //
                CommonSet.mNestingEOM.Progres += new NestingOEM.Nesting.ProgresDelegate(MNestingEOM_Progres);
                //
                CommonSet.mNestingEOM.IniSettings(CommonSet.Unit, true, false);         // Impostazione dell'unità di misura
                //                
                CommonSet.mNestingEOM.DirectoryTemp = Application.StartupPath;
                //
                CommonSet.mNestingEOM.EndSettings();     // Registrazione delle impostazioni interne
                //
                dlgOpen.InitialDirectory = dlgSave.InitialDirectory = Application.StartupPath;
                //
                smiOptAuto.PerformClick();     // Imposta l'ottimizzazione come automatica come default
            }
            catch (Exception ex)
            {
                // Any engine exception is shown in the status bar and makes the call return false.
                lblStatus.Text = ex.Message;
                ret = false;
            }
            return ret;
        }
        /// <summary>
        /// Visualizzazione a tutto schermo del nesting
        /// </summary>
        private void ZoomAll(bool bCommand = false)       // zoom a tutto schermo del nesting
        {
            // With bCommand true the current zoom and pan are kept, and only a repaint and state
            // refresh take place.
            if (!bCommand)
            {
                // Back to scale 1 and no pan, the same view a new project starts with.
                scale = 1.0f;
                deltaX = deltaY = 0;
            }
            picNesting.Invalidate();      // aggiorna il risultato grafico
            //
            UpdateState();
        }
        /// <summary>
        /// Inizia un nuovo progetto
        /// </summary>
        /// <param name="skipreset"></param>
        private void NewProject(bool skipreset = false)
        {
            // The view is reset first so a new or just-loaded project is shown unpanned and
            // unzoomed.
            ZoomAll();
            // With an empty last filename, a later SaveProject passes an empty name, and
            // SaveProjectAs then asks for one through the dialog.
            CommonSet.sLastFilename = string.Empty;
            CommonSet.bdataChanged = false;
            CompileRequest = SaveRequest = false;
            {
                // Clears every change flag so the new project counts as unmodified.
                ChangedP = ChangedS = ChangedCfg = bChangedToolDiameter = false;
                //
                dtbParts.Rows.Clear();
                dtbSheets.Rows.Clear();
                //
                treResults.Nodes.Clear();
                // The preview image and result tree are cleared along with both grids, so no stale
                // result stays visible.
                picNesting.Image = null;
                //
                if (!skipreset)
                {
                    // Unless skipped, an empty sheet set and an empty part set are opened and
                    // closed in the engine. LoadProject skips this because the engine's own load
                    // refills both sets.
                    CommonSet.mNestingEOM.IniSetSheet(true);
                    CommonSet.mNestingEOM.EndSetSheet();
                    //
                    CommonSet.mNestingEOM.IniSetPart(true);
                    CommonSet.mNestingEOM.EndSetPart();
                }
                //
                CommonSet.mNestingEOM.ClearSolution();
                //
                lblInfo.Text = string.Empty;
                // -1 marks that no sheet or part row is current.
                lastRowP = lastRowS = -1;
                //
                UpdateState();
            }
        }
        /// <summary>
        /// Acquisisce un file datao aventi estensione <type ref="EvviRixingDLL.CommonSet.FileType.pcf" />
        /// </summary>
        private void LoadProject()
        {
            // Needs the engine that InitControls creates; without it, the call returns at once.
            if (CommonSet.mNestingEOM == null)
                return;
            //
            this.Cursor = Cursors.WaitCursor;
            // Errors are turned into a status message by the catch, so the cursor reset after the
            // try runs on every path.
            try
            {
                // gestione della cartella di lavoro
                if (!String.IsNullOrEmpty(CommonSet.sLastOpenFolder))
                {
                    // The dialog reopens in the folder of the last file opened or saved.
                    dlgOpen.InitialDirectory = CommonSet.sLastOpenFolder;
                }
                //
                if (dlgOpen.ShowDialog(this) == DialogResult.OK && !String.IsNullOrEmpty(dlgOpen.FileName))
                {
                    // The grids are cleared without touching the engine sets, and the engine then
                    // loads the file itself. A failure after this point leaves the grids partly
                    // filled and the last filename empty.
                    NewProject(true);       // inizializza le griglie
                    //
                    if (CommonSet.mNestingEOM.LoadProject(dlgOpen.FileName, true) != NestingOEM.NestErrors.ErrorNone)
                    {
                        throw new Exception(String.Format("Caricamento fallito del File {0}", dlgOpen.FileName));
                    }
                    CommonSet.sLastOpenFolder = Path.GetDirectoryName(dlgOpen.FileName);
                    //
                    double f = 1;       // Fattore amplificazione dati ei fogli e dei pezzi
                    NestingOEM.NestErrors err = NestingOEM.NestErrors.ErrorNone;
                    //
                    // Caricamento fogli
                    for (int i = 0; i < CommonSet.mNestingEOM.CountSheet; i++)
                    {
                        // Fresh structures are built for each sheet and filled by reference from
                        // the engine's sheet at index i.
                        NestingOEM.NestSheet ns = new NestingOEM.NestSheet();
                        NestingOEM.NestSize sz = new NestingOEM.NestSize();
                        //
                        err = CommonSet.mNestingEOM.ReadSheetIndex(i, ref ns, ref sz);
                        if (err != NestingOEM.NestErrors.ErrorNone)
                        {
                            throw new Exception(CommonSet.GetErrorMessage(err));
                        }
                        //
                        double lx = sz.HX - sz.LX, ly = sz.HY - sz.LY;
                        int row = dtbSheets.RowCount;   // Insert fills the cells before RowsAdded, under Mono too
                        // Values follow the grid's column order. Column 1 starts unchecked and is
                        // set once the geometry is read, and column 6 starts at 0, the same cell
                        // ResetResult clears. Grain 0 shows NO, 1 VERTICAL, and any other value
                        // HORIZONTAL.
                        dtbSheets.Rows.Insert(row, new object[] { ns.Enable, false, (((ns.L != lx) ? (lx) : (ns.L)) / f), ((ns.H != ly) ? ly : ns.H) / f, ns.S / f, ns.N, 0, ns.Fiber, (ns.Grain == 0) ? ("NO") : ((ns.Grain == 1) ? ("VERTICAL") : ("HORIZONTAL")), ns.Order });
                        //
                        Sheet s = (Sheet)dtbSheets.Rows[i].Tag;
                        // j counts contours and k counts vertices within a contour. Each contour
                        // starts with a read at k = 0, and the loop ends when contour j has no
                        // first vertex; the leading 1 selects sheets, where parts use 0.
                        int j = 0, k = 0;
                        NestingOEM.NestGeometry ng1 = new NestingOEM.NestGeometry();
                        //
                        while (CommonSet.mNestingEOM.ReadGeometry(1, ns.ID, j, k = 0, ref ng1) == NestingOEM.NestErrors.ErrorNone)
                        {
                            if (s.Geometries == null)
                                s.Geometries = new List<Geometry>();
                            //
                            Geometry sng = new Geometry() { IsHole = ng1.Isle };
                            // The first item of each contour holds only its start point and
                            // carries no arc data.
                            if (sng.Items == null)
                                sng.Items = new List<GeometryItem>();
                            //
                            sng.Items.Add(new GeometryItem() { X = ng1.X / f, Y = ng1.Y / f });
                            //
                            NestingOEM.NestGeometry ng = new NestingOEM.NestGeometry();
                            // Vertices 1, 2, ... are read until the engine returns an error. Type
                            // above 1 marks an arc, type 3 a counter-clockwise arc, and cX/cY keep
                            // the arc centre.
                            while (CommonSet.mNestingEOM.ReadGeometry(1, ns.ID, j, ++k, ref ng) == NestingOEM.NestErrors.ErrorNone)
                            {
                                GeometryItem sitm = new GeometryItem()
                                {
                                    X = ng.X / f,
                                    Y = ng.Y / f,
                                    IsArc = (ushort)((ng.Type > 1) ? 1 : 0),
                                    IsCCW = (ushort)((ng.Type == 3) ? 1 : 0),
                                    cX = ng.Xc / f,
                                    cY = ng.Yc / f
                                };
                                sng.Items.Add(sitm);
                            }
                            //
                            s.Geometries.Add(sng);
                            // Types becomes 1 only when at least one contour was read, so a sheet
                            // with no geometry keeps its earlier value.
                            s.Types = 1;    // Viene letta solo la geometria
                            //
                            j++;
                        }
                        err = CommonSet.mNestingEOM.LastError;

                        // The Tag is stored back, and column 1 is ticked only for sheets that
                        // received geometry.
                        dtbSheets.Rows[row].Tag = s;
                        dtbSheets.Rows[row].Cells[1].Value = (s.Types == 1);
                    }
                    ///
                    /// Caricamento pezzi
                    ///
                    for (int i = 0; i < CommonSet.mNestingEOM.CountPart; i++)
                    {
                        // Parts are read just like sheets, into their own grid and with geometry
                        // kind 0.
                        NestingOEM.NestPart np = new NestingOEM.NestPart();
                        NestingOEM.NestSize sz = new NestingOEM.NestSize();
                        //
                        err = CommonSet.mNestingEOM.ReadPartIndex(i, ref np, ref sz);
                        if (err != NestingOEM.NestErrors.ErrorNone)
                        {
                            throw new Exception(CommonSet.GetErrorMessage(err));
                        }
                        //
                        double lx = sz.HX - sz.LX, ly = sz.HY - sz.LY;
                        int row = dtbParts.RowCount;
                        // Columns 7 and 1 start at 0 and false. Rotate 0 shows NO, 1 "90°" and any
                        // other value ANY; Mirror 0, 1 and 2 show NO, X and Y, and any other value
                        // XY.
                        dtbParts.Rows.Insert(row, new object[] { np.Enable, false, (((np.L != lx) ? (lx) : (np.L)) / f), ((np.H != ly) ? ly : np.H) / f, np.S / f, np.N, np.Nmax, 0, np.Fiber, (np.Grain == 0) ? ("NO") : ((np.Grain == 1) ? ("VERTICAL") : ("HORIZONTAL")), (np.Rotate == 0) ? ("NO") : ((np.Rotate == 1) ? ("90°") : ("ANY")), (np.Mirror == 0) ? ("NO") : ((np.Mirror == 1) ? ("X") : ((np.Mirror == 2) ? ("Y") : ("XY"))), np.Order, np.UseIsle, np.AutoPair, np.AutoGrid, np.ID_parent });

                        //
                        Part p = (Part)dtbParts.Rows[i].Tag;
                        // Contours and vertices are indexed just as for sheets, with kind 0
                        // selecting the part's geometry.
                        int j = 0, k = 0;
                        NestingOEM.NestGeometry ng1 = new NestingOEM.NestGeometry();
                        //
                        while (CommonSet.mNestingEOM.ReadGeometry(0, np.ID, j, k = 0, ref ng1) == NestingOEM.NestErrors.ErrorNone)
                        {
                            if (p.Geometries == null)
                                p.Geometries = new List<Geometry>();
                            //
                            Geometry png = new Geometry() { IsHole = ng1.Isle };
                            if (png.Items == null)
                                png.Items = new List<GeometryItem>();
                            //
                            png.Items.Add(new GeometryItem() { X = ng1.X / f, Y = ng1.Y / f });
                            //
                            NestingOEM.NestGeometry ng = new NestingOEM.NestGeometry();
                            // Arc flags and centres are decoded just as for sheet vertices.
                            while (CommonSet.mNestingEOM.ReadGeometry(0, np.ID, j, ++k, ref ng) == NestingOEM.NestErrors.ErrorNone)
                            {
                                GeometryItem pitm = new GeometryItem()
                                {
                                    X = ng.X / f,
                                    Y = ng.Y / f,
                                    IsArc = (ushort)((ng.Type > 1) ? 1 : 0),
                                    IsCCW = (ushort)((ng.Type == 3) ? 1 : 0),
                                    cX = ng.Xc / f,
                                    cY = ng.Yc / f
                                };
                                png.Items.Add(pitm);
                            }
                            err = CommonSet.mNestingEOM.LastError;
                            //
                            p.Geometries.Add(png);
                            p.Types = 1;    // Viene letta solo la geometria
                            //
                            j++;
                        }
                        //
                        dtbParts.Rows[row].Tag = p;
                        // Column 1 is ticked only for parts that received at least one contour.
                        dtbParts.Rows[row].Cells[1].Value = (p.Types == 1);
                    }
                    //
                    CommonSet.sLastFilename = dlgOpen.FileName;
                    //
                    msiTimeNesting.Text = CommonSet.mNestingEOM.TimeNesting.ToString();
                    // The filename is remembered only after every row loaded, and the nesting time
                    // is shown as menu text that SaveProjectAs later parses back as an integer.
                    UpdateState();
                }
            }
            catch (Exception ex)
            {
                // Any load error, whether from the engine or while filling the grids, ends up here
                // with the grids in whatever state they had reached.
                lblStatus.Text = "Caricamento Progetto fallito!\r\n" + ex.Message + ".";
            }
            this.Cursor = Cursors.Default;
        }
        /// <summary>
        /// Salva il progetto sul file aperto precedentemente
        /// </summary>
        private void SaveProject()
        {
            // Saves under the last used filename; when that is empty, SaveProjectAs falls back to
            // the save dialog.
            if (CommonSet.mNestingEOM == null)
                return;
            //
            this.Cursor = Cursors.WaitCursor;
            try
            {
                // SaveProjectAs catches its own errors, so this catch sees only what escapes it.
                SaveProjectAs(CommonSet.sLastFilename);
            }
            catch (Exception ex)
            {
                lblStatus.Text = "Salvataggio Progetto fallito!\r\n" + ex.Message + ".";
            }
            this.Cursor = Cursors.Default;
        }
        /// <summary>
        /// Salva nell'apposito file di progetto o lo acquisisce da interfaccia se questo non esiste
        /// </summary>
        /// <param name="filename">nome del file non compreso percorso</param>
        private void SaveProjectAs(string filename)
        {
            // Without an engine nothing is saved and the cursor is left as it was.
            if (CommonSet.mNestingEOM == null)
                return;
            //
            this.Cursor = Cursors.WaitCursor;
            try
            {
                // The dialog opens in the last folder used, and it suggests the last file's name
                // only while that file still exists.
                if (!String.IsNullOrEmpty(CommonSet.sLastOpenFolder))
                {
                    dlgSave.InitialDirectory = CommonSet.sLastOpenFolder;
                }
                if (!String.IsNullOrEmpty(CommonSet.sLastFilename))
                {
                    FileInfo fi = new FileInfo(CommonSet.sLastFilename);
                    if (fi.Exists)
                        dlgSave.FileName = fi.Name;
                }
                //
                if (String.IsNullOrEmpty(filename) && dlgSave.ShowDialog(this) == DialogResult.OK)
                {
                    // When no name was passed, the dialog supplies one; cancelling leaves the name
                    // empty, and nothing below runs.
                    filename = dlgSave.FileName;
                }
                //
                if (!String.IsNullOrEmpty(filename))
                {
                    // The menu's nesting-time text is converted to an integer first, so text that
                    // is not numeric throws and the save fails before any set is opened.
                    NestingOEM.NestErrors err = NestingOEM.NestErrors.ErrorNone;
                    int i;
                    //
                    CommonSet.mNestingEOM.TimeNesting = Convert.ToInt32(msiTimeNesting.Text);
                    if (dtbSheets.IsCurrentCellInEditMode)  // Sistema un baco che altrimenti da errore 1164: Impossibile procedere per modificare i dati correnti, terminare le modifiche.
                        dtbSheets.EndEdit();
                    // ench starts as the result of opening the sheet set and is then ANDed with
                    // each sheet's result and with the closing call.
                    bool ench = CommonSet.mNestingEOM.IniSetSheet(true);        // non effettua la pulizia delle liste
                    // Sheets are sent in grid order, and each gets ID i + 1, so row 0 becomes
                    // sheet 1; its contours are attached under the same ID.
                    for (i = 0; i < dtbSheets.RowCount; i++)        // rende persistete la lista dei Fogli
                    {
                        // The Sheet in the row's Tag supplies every value sent to the engine, not
                        // the visible cells.
                        Sheet sh = (Sheet)dtbSheets.Rows[i].Tag;            // foglio da elaborare
                        err = CommonSet.mNestingEOM.AddSheet(new NestingOEM.NestSheet()
                        {
                            ID = i + 1,                     // .............. Identificativo del Foglio Interno
                            Enable = (sh.Enable == 1),  // .............. Attivo per il Nesting - se falso non viene preso in considerazione
                            L = sh.Width,       // ................. Larghezza del foglio
                            H = sh.Height,      // ................. Altezza del foglio
                            S = sh.Depth,       // ................. Spessore del foglio
                            N = (int)sh.Quantity,                // Numero di fogli disponibili da elaborare 
                            Fiber = (short)sh.Material_ID,           // .................... Codice Analisi del Materiale (Per raggruppamento comune)
                            Grain = (short)sh.Grain,     // .................... Se Vero il foglio ha delle fibre orientate vedi CommonSet.Grains
                            Order = (short)sh.Priority   // ................... Priorità del foglio quando viene allocato il pezzo da nestare
                        });
                        // A sheet the engine refuses ends the set, and the save fails with its
                        // error.
                        ench &= err == NestingOEM.NestErrors.ErrorNone;
                        if (!ench)
                            break;
                        // Contours are added only for a sheet the engine accepted, and only when
                        // the sheet has any.
                        if (err == NestingOEM.NestErrors.ErrorNone && sh.Geometries != null)
                            sh.Geometries.ForEach(sg =>
                            {
                                // A contour the engine refuses is reported as a geometry error.
                                if (!AddGeometry(i + 1, sg))
                                    err = NestingOEM.NestErrors.ErrorInGeometry;
                            });
                    }
                    // Success of the set depends on Ini, every sheet and End together. If this
                    // fails, the last err seen is the one reported.
                    ench &= CommonSet.mNestingEOM.EndSetSheet();      // Chiude il Set dei Fogli
                    // A failed sheet set throws before any part is sent, so nothing is written to
                    // disk.
                    if (!ench)
                        throw new Exception(CommonSet.GetErrorMessage(err));
                    //
                    if (dtbParts.IsCurrentCellInEditMode)  // Sistema un baco che altrimenti da errore 1164: Impossibile procedere per modificare i dati correnti, terminare le modifiche.
                        dtbParts.EndEdit();
                    // Parts follow the same pattern as sheets, with their own flag enpt.
                    bool enpt = CommonSet.mNestingEOM.IniSetPart(true);        // non effettua la pulizia delle liste    
                    for (i = 0; i < dtbParts.RowCount; i++)         // rende persistete la lista dei Pezzi
                    {
                        // The Part in the row's Tag supplies the values, and row i becomes part ID
                        // i + 1.
                        Part pr = (Part)dtbParts.Rows[i].Tag;            // pezzo da elaborare
                        err = CommonSet.mNestingEOM.AddPart(new NestingOEM.NestPart()
                        {
                            ID = i + 1,                             // Identificativo del Pezzo (Univoco all'interno del pezzo)
                            Enable = (pr.Enable == 1),            // Attivo per Nesting se falso viene ignorato
                            L = pr.Width,               // Ingombro sul piano x del pezzo corrente
                            H = pr.Height,              // Ingombro sul piano y del pezzo corrente
                            S = pr.Depth,               // Ingombro sul piano z del pezzo corrente
                            N = (int)pr.Quantity,                   // Numero di pezzi da nestare
                            Nmax = (int)pr.QuantityMax,             // Numero massimo di pezzi da nestare
                            Rotate = (short)pr.Rotation,             // gestione della rotazione 0=nessuna, 1=ortogonale a passo 90°,2=personalizzata
                            Mirror = (short)pr.Specular,             // gestione della simmetria 0=nessuna,  1=singola, 2=doppia, 3=doppia spostata
                            ID_parent = pr.Parent,           // Identificativo padre
                            AutoPair = (pr.PlaceCluster == 1),       // Cerca di posizionare Abbinamenti a lato
                            AutoGrid = (pr.PlaceGrid == 1),         // Cerca di posizionare in modo automatico a griglia i pezzi dello stesso tipo
                            UseIsle = (pr.PlaceInIsland == 1),        // Cerca di posizionare nelle isole
                            //
                            Fiber = (short)pr.Material_ID,           // .................... Codice Analisi del Materiale (Per raggruppamento comune)
                            Order = (short)pr.Priority,  // ................... Priorità del pezzo quando deve scegliere nuovo materiale
                            Grain = (short)pr.Grain     // .................... Se Vero il pezzo ha un'almatura conducente
                        });
                        // The first part the engine refuses ends the set, and the save fails with
                        // that error.
                        enpt &= err == NestingOEM.NestErrors.ErrorNone;
                        if (!enpt)
                            break;
                        // As with sheets, contours are added only for an accepted part.
                        if (err == NestingOEM.NestErrors.ErrorNone && pr.Geometries != null)
                            pr.Geometries.ForEach(pg =>
                            {
                                if (!AddGeometry(i + 1, pg))
                                    err = NestingOEM.NestErrors.ErrorInGeometry;
                            });
                    }
                    // The part set must close successfully as well, or the save fails before the
                    // file is written.
                    enpt &= CommonSet.mNestingEOM.EndSetPart();       // chiude il set Part
                    if (!enpt)
                        throw new Exception(CommonSet.GetErrorMessage(err));
                    //
                    err = CommonSet.mNestingEOM.SaveProject(filename, true);     // effettua il salvataggio fisico del progetto
                    // A file that could not be written leaves the project unsaved.
                    if (err != NestingOEM.NestErrors.ErrorNone)
                        throw new Exception(CommonSet.GetErrorMessage(err));
                    //
                    CommonSet.sLastOpenFolder = Path.GetDirectoryName(filename);
                    // Remembering the path lets a later SaveProject write to it without asking
                    // again, and clearing SaveRequest marks the project as saved.
                    CommonSet.sLastFilename = filename;
                    SaveRequest = false;
                    UpdateState();
                }
            }
            catch (Exception ex)
            {
                // A failure in any set, in the time conversion or in the file write ends here, and
                // the last filename and folder stay as they were.
                lblStatus.Text = "Salvataggio Progetto fallito!\r\n" + ex.Message + ".";
            }
            this.Cursor = Cursors.Default;
        }
        /// <summary>
        /// Salva il risultato di nesting corrente in formato NSC
        /// </summary>
        private void SaveSolution()
        {
            // Only runs when the engine holds at least one solution.
            if (CommonSet.mNestingEOM == null || CommonSet.mNestingEOM.Solution < 1)
                return;
            //
            this.Cursor = Cursors.WaitCursor;
            try
            {
                // The solution is written under a fixed name in the application's startup folder.
                NestingOEM.NestErrors err = CommonSet.mNestingEOM.SaveSolution(Application.StartupPath + "\\Test.nsc");
                if (err != NestingOEM.NestErrors.ErrorNone)
                {
                    throw new Exception(CommonSet.GetErrorMessage(err));
                }
            }
            catch (Exception ex)
            {
                lblStatus.Text = "Salvataggio Risultato fallito!\r\n" + ex.Message + ".";
            }
            this.Cursor = Cursors.Default;
        }
        /// <summary>
        /// Salva il risultato di nesting corrente in formato DXF
        /// </summary>
        private void SaveDxfSolution()
        {
            // Also needs at least one solution, and it writes a DXF under a fixed name in the
            // startup folder.
            if (CommonSet.mNestingEOM == null || CommonSet.mNestingEOM.Solution < 1)
                return;
            //
            this.Cursor = Cursors.WaitCursor;
            try
            {
                NestingOEM.NestErrors err = CommonSet.mNestingEOM.SaveSolutionDXF(Application.StartupPath + "\\Test.dxf",
                                                                   true, "Segments");
                if (err != NestingOEM.NestErrors.ErrorNone)
                {
                    throw new Exception(CommonSet.GetErrorMessage(err));
                }
            }
            catch (Exception ex)
            {
                lblStatus.Text = "Salvataggio Risultato fallito!\r\n" + ex.Message + ".";
            }
            this.Cursor = Cursors.Default;
        }
        /// <summary>
        /// Stati del form
        /// </summary>
        /// <summary>
        ///  Chiamata per aggiornare l'interfaccia utente
        /// </summary>
        private void ResetResult()
        {
            // Does nothing while bChangedP is set; otherwise it clears the preview, the result
            // tree and the count columns.
            if (bChangedP)
                return;
            //
            picNesting.Image = null;
            // Refresh repaints at once instead of waiting for the next paint message.
            picNesting.Refresh();
            treResults.Nodes.Clear();
            treResults.Refresh();
            //
            for (int il = 0; il < dtbSheets.Rows.Count; il++)
                dtbSheets[6, il].Value = 0;
            for (int il = 0; il < dtbParts.Rows.Count; il++)
                dtbParts[7, il].Value = 0;
            // The info label is cleared and repainted immediately, matching the preview and the
            // tree.
            lblInfo.Text = string.Empty;
            lblInfo.Refresh();
        }
    }
}
