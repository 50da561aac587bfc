/*
 * Main window of a nesting program: a parts grid and a sheets grid feed the shared nesting engine
 * in CommonSet.mNestingEOM, and a result tree with a picture box shows the solutions. Grid edits
 * go through the ChangedP, ChangedS and ChangedCfg setters, which raise the save request and,
 * through CompileRequest, call ResetResult. On load the form reads a preset project from the
 * startup folder if it exists. On closing it writes the current parts and sheets back to that same
 * file with the solution cleared. Toolbar buttons mostly forward to their menu items with
 * PerformClick, so the menu handlers hold the logic and keep button and menu check states in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Threading; 
using System.Windows.Forms;
using NordeLia;
using CyraDor.Properties;
using RalneVo.CadGeos;

namespace CyraDor
{
    public partial class frmMain : Form
    {
        #region Fields

        private TreeNode lastOpen;
        /// <summary>
        /// Start at -1, which no grid row index can be.
        /// </summary>
        private int lastRowP = -1;
        private int lastRowS = -1;
        /// <summary>
        /// Set true only while a menu handler clears and restores the selected result node, and set
        /// false again right after that.
        /// </summary>
        private bool bCommand;
        /// <summary>
        /// Taken from the engine's CutterDiameter when the preset project is loaded at startup;
        /// otherwise it stays 0.
        /// </summary>
        private double diameter;
        /// <summary>
        /// Becomes true only at the end of frmMain_Load, after NewProject has run.
        /// </summary>
        private bool bLoaded;
        /// <summary>
        /// The getter of SaveRequest also needs both grids to have rows before this flag counts.
        /// </summary>
        private bool bSaveRequest;
        private bool bCompileRequest;
        private bool bChangedP;
        private bool bChangedS;
        private bool bChangedCfg;
        /// <summary>
        /// Cleared together with the three other change flags when CompileRequest goes from true to
        /// false.
        /// </summary>
        private bool bChangedToolDiameter;
        private bool bDown;
        /// <summary>
        /// Point and offset state for the drawing surface; each starts empty or zero, and the scale
        /// starts at 1.
        /// </summary>
        private PointF pCurr = PointF.Empty;
        private PointF pFrom = PointF.Empty;
        private PointF pTo = PointF.Empty;
        private float deltaX;
        private float deltaY;
        private float scale = 1f;
        private float factor = 100f;

        #endregion

        #region Controls

        private IContainer components;
        private StatusStrip stbMain;
        private DataGridView dtbParts;
        private DataGridView dtbSheets;
        private SplitContainer splitContainer1;
        private MyToolStrip tlsParts;
        private ToolStripButton btnAddP;
        private ToolStripButton btnRemoveP;
        private ToolStripButton btnEditP;
        private ToolStripButton btnClearP;
        private SplitContainer splitContainer2;
        private PictureBox picNesting;
        private TableLayoutPanel tableLayoutPanel1;
        private Label lblInfo;
        private TreeView treResults;
        private ToolStripStatusLabel lblSolution;
        private ToolStripStatusLabel staSquareOn;
        private ToolStripStatusLabel staTrueShapeOn;
        private ToolStripStatusLabel lblStatus;
        private MenuStrip mnsMain;
        private ToolStripMenuItem smiFile;
        private ToolStripMenuItem smiNesting;
        private ToolStripMenuItem smiHelp;
        private MyToolStrip tlsMain;
        private ToolStripButton btnSaveStatus;
        private ToolStripButton btnSettings;
        private ToolStripButton btnGrid;
        private ToolStripButton btnNumber;
        private SplitContainer splitContainer3;
        private MyToolStrip tlsSheets;
        private ToolStripButton btnAddS;
        private ToolStripButton btnRemoveS;
        private ToolStripButton btnEditS;
        private ToolStripButton btnClearS;
        private ToolStripLabel toolStripLabel1;
        private ToolStripLabel toolStripLabel2;
        private ToolStripButton btnColors;
        private ToolStripMenuItem smiNew;
        private ToolStripMenuItem smiLoad;
        private ToolStripMenuItem smiSave;
        private ToolStripMenuItem smiExit;
        private ToolStripMenuItem smiOptimize;
        private ToolStripMenuItem smiPrev;
        private ToolStripMenuItem smiNext;
        private ToolStripMenuItem smiSaveSolution;
        private ToolStripMenuItem smiOptions;
        private ToolStripMenuItem smiSettings;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripLabel toolStripLabel3;
        private ToolStripLabel toolStripLabel4;
        private ToolStripLabel toolStripLabel5;
        private ToolStripLabel toolStripLabel6;
        private ToolStripLabel toolStripLabel7;
        private OpenFileDialog dlgOpen;
        private SaveFileDialog dlgSave;
        private ToolStripMenuItem smiOprimizeMode;
        private ToolStripMenuItem smiOptAuto;
        private ToolStripMenuItem smiOptSquare;
        private ToolStripMenuItem smiOptShape;
        private ToolStripMenuItem smiGrid;
        private ToolStripMenuItem smiNumber;
        private ToolStripMenuItem smiColor;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripStatusLabel lblUnit;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton btnLoad;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripLabel toolStripLabel9;
        private ToolStripLabel toolStripLabel8;
        private ToolStripButton btnPlacePos;
        private ToolStripMenuItem smiPlacePos;
        private ToolStripMenuItem smiStepBySTep;
        private ToolStripButton btnOptimize;
        private ToolStripTextBox msiTimeNesting;
        private ToolStripMenuItem toolStripMenuItem1;
        private ImageList imgHeaders;
        private ToolStripMenuItem smiBest;
        private ToolStripButton btnTool;
        private ToolStripMenuItem smiTool;
        private ToolStripMenuItem btnZoomAll;
        private ToolStripStatusLabel tCoordinate;
        private DataGridViewCheckBoxColumn Column20;
        private DataGridViewCheckBoxColumn Column21;
        private DataGridViewTextBoxColumn Column8;
        private DataGridViewTextBoxColumn Column9;
        private DataGridViewTextBoxColumn Column26;
        private DataGridViewTextBoxColumn Column10;
        private DataGridViewTextBoxColumn Column11;
        private DataGridViewTextBoxColumn Column24;
        private DataGridViewTextBoxColumn Column12;
        private DataGridViewComboBoxColumn Column13;
        private DataGridViewComboBoxColumn Column14;
        private DataGridViewComboBoxColumn Column15;
        private DataGridViewTextBoxColumn Column16;
        private DataGridViewCheckBoxColumn Column17;
        private DataGridViewCheckBoxColumn Column18;
        private DataGridViewCheckBoxColumn Column19;
        private DataGridViewTextBoxColumn Column22;
        private DataGridViewCheckBoxColumn Column7;
        private DataGridViewCheckBoxColumn Column23;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn Column2;
        private DataGridViewTextBoxColumn Column27;
        private DataGridViewTextBoxColumn Column3;
        private DataGridViewTextBoxColumn Column25;
        private DataGridViewTextBoxColumn Column4;
        private DataGridViewComboBoxColumn Column5;
        private DataGridViewTextBoxColumn Column6;
        private ToolStripButton btnDown;
        private ToolStripButton btnUp;
        private ToolStripButton btnUpS;
        private ToolStripButton btnDownS;
        private OpenFileDialog dlgImport;
        private ToolStripButton btnImportMulty;
        private ToolStripLabel toolStripLabel11;
        private ToolStripLabel toolStripLabel10;
        private ToolStripLabel toolStripLabel12;
        private ToolStripButton btnPreview;
        private ToolStripLabel lblPartChanged;
        private ToolStripLabel lblSheetChanged;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem smiSaveAs;
        private ToolStripMenuItem smiPro;
        private ToolStripMenuItem smiSaveDxfSolution;

        #endregion

        public frmMain()
        {
            // Must run first, because the lines below use picNesting, dtbParts and dtbSheets,
            // which it creates.
            InitializeComponent();

            //Languages and number formats
            System.Globalization.CultureInfo myCI  = (System.Globalization.CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();
            // The culture is cloned because the thread's current culture can be read-only. With a
            // "." decimal separator and no group separator, number text on this thread reads the
            // same under every regional setting. For example, 1234.5 is shown as "1234.5" rather
            // than "1.234,5".
            myCI.NumberFormat.NumberDecimalSeparator= ".";
            myCI.NumberFormat.NumberGroupSeparator = "";
            Thread.CurrentThread.CurrentCulture = myCI;

            //Initialize the draw surface
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // These styles are set on the form itself, so its own painting is double buffered and
            // done by user code.
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);

            // PictureBox hides MouseWheel from the designer, so the wheel handler is attached here
            // in code.
            picNesting.MouseWheel += new MouseEventHandler(PicNesting_MouseWheel);
            // Mono's grids raise neither ColumnHeaderMouseDoubleClick nor CellDoubleClick from the
            // mouse, so there their double click is handed on by Grid_MouseDoubleClick.
            if (Type.GetType("Mono.Runtime") != null)
            {
                dtbParts.MouseDoubleClick += Grid_MouseDoubleClick;
                dtbSheets.MouseDoubleClick += Grid_MouseDoubleClick;
            }
        }

        #region Private properties

        /// <summary>
        /// Reads the Tag that the three mode handlers copy onto smiOprimizeMode, and returns -1
        /// while no mode has been picked. Convert.ToInt16 throws if the Tag holds a value that does
        /// not convert to a short.
        /// </summary>
        private short OptimizeMode
        {
            get
            {
                if (smiOprimizeMode.Tag != null)
                    return Convert.ToInt16(smiOprimizeMode.Tag);
                else
                    return -1;
            }
        }

        /// <summary>
        /// Setting true marks a save request and turns CompileRequest on. Setting false clears the
        /// save request, but the OR with false leaves CompileRequest as it was, so only true can
        /// raise it.
        /// </summary>
        private bool ChangedP
        {
            get { return bChangedP; }
            set
            {
                bChangedP = value;
                SaveRequest = value;
                CompileRequest |= bChangedP;
            }
        }

        /// <summary>
        /// Same pattern as ChangedP, for the sheets grid.
        /// </summary>
        private bool ChangedS
        {
            get { return bChangedS; }
            set
            {
                bChangedS = value;
                SaveRequest = value;
                CompileRequest |= bChangedS;
            }
        }

        /// <summary>
        /// Same pattern as ChangedP, for settings changes.
        /// </summary>
        private bool ChangedCfg
        {
            get { return bChangedCfg; }
            set
            {
                bChangedCfg = value;
                SaveRequest = value;
                CompileRequest |= bChangedCfg;
            }
        }

        /// <summary>
        /// Stays false while either grid is empty, even if the flag is set. For example, after
        /// btnClearP_Click, ChangedP is true but the parts grid has 0 rows, so this returns false.
        /// </summary>
        private bool SaveRequest
        {
            get { return bSaveRequest && dtbParts.RowCount > 0 && dtbSheets.RowCount > 0; }
            set { bSaveRequest = value; }
        }

        /// <summary>
        /// ResetResult runs on every true assignment, even when the value was already true.
        /// </summary>
        private bool CompileRequest
        {
            get { return bCompileRequest; }
            set
            {
                // Only the true-to-false transition clears all four change flags. Assigning false
                // while the value is already false leaves them unchanged.
                if (bCompileRequest && !value)
                    bChangedP = bChangedS = bChangedCfg = bChangedToolDiameter = value;
                bCompileRequest = value;
                if (value)
                    ResetResult();
            }
        }

        #endregion

        #region Form events

        private void frmMain_Load(object sender, EventArgs e)
        {
            //Controlla la presenza della licenza limitata e inizializza il dialogo di apertura e salvataggio
            CommonSet.bLicenceValid = InitControls();
            // The licence result is stored before the dialogs are initialised.
            InitControlsDlg();

            bool bApris = false;
            // The preset path is the startup folder joined with a backslash; the same file is
            // written back in frmMain_FormClosing.
            if (File.Exists(Application.StartupPath + @"\evvirixing.net.pro"))
            {
                CommonSet.mNestingEOM.LoadProject(Application.StartupPath + @"\evvirixing.net.pro", true);
                // The diameter and the time box take preset values only when the file exists;
                // otherwise they keep their defaults.
                diameter = CommonSet.mNestingEOM.CutterDiameter;
                msiTimeNesting.Text = CommonSet.mNestingEOM.TimeNesting.ToString();
                bApris = true;
            }
            // NewProject is told whether a preset was loaded, and it runs before bLoaded turns
            // true.
            NewProject(bApris);
            bLoaded = true;

        }

        /// <summary>
        /// Salvataggio preset
        /// </summary>
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Each IniSet call is paired with its EndSet call, sheets first and then parts.
            // ClearSolution runs before SaveProject writes the file that frmMain_Load reads at the
            // next start.
            CommonSet.mNestingEOM.IniSetSheet(true);
            CommonSet.mNestingEOM.EndSetSheet();
            CommonSet.mNestingEOM.IniSetPart(true);
            CommonSet.mNestingEOM.EndSetPart();
            CommonSet.mNestingEOM.ClearSolution();
            CommonSet.mNestingEOM.SaveProject(Application.StartupPath + @"\evvirixing.net.pro", true);
        }

        private void picNesting_SizeChanged(object sender, EventArgs e)
        {
            // Forces a repaint so the drawing follows the new size of the picture box.
            picNesting.Invalidate();
        }

        #endregion

        #region Events menu

        private void smiNew_Click(object sender, EventArgs e)
        {
            // Does nothing while no nesting engine exists; Load, Save and Save As use the same
            // guard.
            if (CommonSet.mNestingEOM == null) return;

            NewProject(false);
        }

        private void smiLoad_Click(object sender, EventArgs e)
        {
            if (CommonSet.mNestingEOM == null) return;

            LoadProject();
        }

        private void smiSave_Click(object sender, EventArgs e)
        {
            if (CommonSet.mNestingEOM == null) return;

            SaveProject();
        }

        private void smiSaveAs_Click(object sender, EventArgs e)
        {
            if (CommonSet.mNestingEOM == null) return;
            SaveProjectAs(string.Empty);
        }

        private void smiExit_Click(object sender, EventArgs e)
        {
            // Application.Exit raises FormClosing on open forms, so the preset is still saved on
            // this path.
            Application.Exit();
        }

        /// <summary>
        /// Each mode item copies its Image and Tag onto the parent item, and OptimizeMode later
        /// reads that Tag as the mode number.
        /// </summary>
        private void smiOptAuto_Click(object sender, EventArgs e)
        {
            smiOprimizeMode.Image = smiOptAuto.Image;
            smiOprimizeMode.Tag = smiOptAuto.Tag;
        }

        private void smiOptSquare_Click(object sender, EventArgs e)
        {
            smiOprimizeMode.Image = smiOptSquare.Image;
            smiOprimizeMode.Tag = smiOptSquare.Tag;
        }

        private void smiOptShape_Click(object sender, EventArgs e)
        {
            smiOprimizeMode.Image = smiOptShape.Image;
            smiOprimizeMode.Tag = smiOptShape.Tag;
        }

        private void smiOptimize_Click(object sender, EventArgs e)
        {
            // The result is reset before the run starts, whatever CompileRequest says.
            ResetResult();
            // Each grid's pending cell edit is committed only when that grid has a current cell,
            // so a value still being typed is part of the run.
            if (dtbParts.CurrentCell != null)
                dtbParts.EndEdit();
            if (dtbSheets.CurrentCell != null)
                dtbSheets.EndEdit();
            ZoomAll(false);
            // If no mode item has been chosen yet, -1 is passed as the mode.
            Nesting(OptimizeMode, false);
        }

        private void smiPrev_Click(object sender, EventArgs e)
        {
            PrevSolution();
        }

        private void smiNext_Click(object sender, EventArgs e)
        {
            NextSolution();
        }

        private void smiStepBySTep_CheckedChanged(object sender, EventArgs e)
        {
            // The menu image follows the Checked state; smiBest_CheckedChanged below does the same
            // for its item.
            smiStepBySTep.Image = smiStepBySTep.Checked ? Resources.stepbystep_Checked : Resources.stepbystep;
        }

        private void smiBest_CheckedChanged(object sender, EventArgs e)
        {
            smiBest.Image = smiBest.Checked ? Resources.bestsolution_Cheked : Resources.bestsolution;
        }

        private void smiPro_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void smiSaveSolution_Click(object sender, EventArgs e)
        {
            // Demo mode blocks saving a solution; the DXF save and the place-position commands use
            // the same guard.
            if (CommonSet.bDemo) return;  
            SaveSolution();
        }

        private void smiSaveDxfSolution_Click(object sender, EventArgs e)
        {
            if (CommonSet.bDemo) return;
            SaveDxfSolution();
        }

        private void smiGrid_Click(object sender, EventArgs e)
        {
            // Returns when there is nothing in the tree or nothing selected to redraw.
            if (treResults.Nodes.Count == 0 || treResults.SelectedNode == null)
                return;
            bCommand = true;
            // The toolbar button mirrors the menu item's check state.
            btnGrid.Checked = smiGrid.Checked;
            TreeNode tn = treResults.SelectedNode;
            // Setting SelectedNode to null and then back makes the tree raise its selection event
            // again for the same node; assigning the same node directly would raise nothing.
            // bCommand stays true only for this span.
            treResults.SelectedNode = null;
            treResults.SelectedNode = tn;
            bCommand = false;
        }

        private void smiGrid_CheckedChanged(object sender, EventArgs e)
        {
            // One image is assigned to both the menu item and the toolbar button, so the two
            // always look the same.
            smiGrid.Image = btnGrid.Image = smiGrid.Checked ? Resources.grid_Checked : Resources.grid;
        }

        private void smiPlacePos_Click(object sender, EventArgs e)
        {
            if (CommonSet.bDemo) return;  
            if (treResults.Nodes.Count == 0 || treResults.SelectedNode == null)
                return;
            bCommand = true;
            btnPlacePos.Checked = smiPlacePos.Checked;
            // ind is the root index to select after ExtractResult. With positions on, it is the
            // selected node's own Index. With positions off, a child node gives its parent's
            // index; for example, a child under the third root yields 2.
            int ind = -1;
            if (btnPlacePos.Checked)
                ind = treResults.SelectedNode.Index;
            else
                if (treResults.SelectedNode != null)
                    ind = treResults.SelectedNode.Level > 0 ? treResults.SelectedNode.Parent.Index : treResults.SelectedNode.Index;
                else
                    ind = -1;
            // The tree is rebuilt by ExtractResult, so the node is looked up again by index
            // afterwards instead of reusing the old reference.
            ExtractResult();
            // With -1, the tree is left with nothing selected.
            if (ind != -1)
            {
                TreeNode tn = treResults.Nodes[ind];
                treResults.SelectedNode = null;
                treResults.SelectedNode = tn;
            }
            else
                treResults.SelectedNode = null;
            bCommand = false;
        }

        private void smiPlacePos_CheckedChanged(object sender, EventArgs e)
        {
            // In demo mode the image is left unchanged.
            if (CommonSet.bDemo) return;  
            smiPlacePos.Image = btnPlacePos.Image = smiPlacePos.Checked ? Resources.position_Checked : Resources.position;
        }

        private void smiNumber_Click(object sender, EventArgs e)
        {
            if (treResults.Nodes.Count == 0 || treResults.SelectedNode == null)
                return;
            // Same reselect step as smiGrid_Click, applied to the number option.
            bCommand = true;
            btnNumber.Checked = smiNumber.Checked;
            TreeNode tn = treResults.SelectedNode;
            treResults.SelectedNode = null;
            treResults.SelectedNode = tn;
            bCommand = false;
        }

        private void smiNumber_CheckedChanged(object sender, EventArgs e)
        {
            smiNumber.Image = btnNumber.Image = smiNumber.Checked ? Resources.number_Checked : Resources.number;
        }

        private void smiColor_Click(object sender, EventArgs e)
        {
            if (treResults.Nodes.Count == 0 || treResults.SelectedNode == null)
                return;
            // Same reselect step as smiGrid_Click, applied to the colour option.
            bCommand = true;
            btnColors.Checked = smiColor.Checked;
            TreeNode tn = treResults.SelectedNode;
            treResults.SelectedNode = null;
            treResults.SelectedNode = tn;
            bCommand = false;
        }

        private void smiColor_CheckedChanged(object sender, EventArgs e)
        {
            smiColor.Image = btnColors.Image = smiColor.Checked ? Resources.colors_Checked : Resources.colors;
        }

        private void smiTool_Click(object sender, EventArgs e)
        {
            if (treResults.Nodes.Count == 0 || treResults.SelectedNode == null)
                return;
            // Same reselect step as smiGrid_Click, applied to the tool option.
            bCommand = true;
            btnTool.Checked = smiTool.Checked;
            TreeNode tn = treResults.SelectedNode;
            treResults.SelectedNode = null;
            treResults.SelectedNode = tn;
            bCommand = false;
        }

        private void smiTool_CheckedChanged(object sender, EventArgs e)
        {
            smiTool.Image = btnTool.Image = smiTool.Checked ? Resources.Tool_Cheked : Resources.Tool;
        }

        private void smiSettings_Click(object sender, EventArgs e)
        {
            Settings();
        }

        private void smiAbout_Click(object sender, EventArgs e)
        {
            // Without an engine, both flags passed to the About dialog are false.
            bool bSquare = CommonSet.mNestingEOM != null ? CommonSet.mNestingEOM.IsSquareEnabled : false;
            bool bShape = CommonSet.mNestingEOM != null ? CommonSet.mNestingEOM.IsShapeEnabled : false;
            frmAbout dlg = new frmAbout(bSquare, bShape);
            dlg.ShowDialog(this);
        }

        #endregion

        #region Events controls

        private void msiTimeNesting_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            int t = 0;
            // The text goes back to the engine's TimeNesting when it is not an integer or lies
            // outside 0 to 600. For example, "700" or "abc" is replaced by the stored value.
            if (!int.TryParse(msiTimeNesting.Text, out t) || t < 0 || t > 600)
                msiTimeNesting.Text = CommonSet.mNestingEOM.TimeNesting.ToString();
            // Only a valid value that differs from the engine's sets the save flag. The flag is
            // set directly rather than through ChangedCfg, so CompileRequest stays as it is and
            // the current result is kept. For example, typing "45" when the engine holds 30 marks
            // a save.
            if (int.TryParse(msiTimeNesting.Text, out t) && t != CommonSet.mNestingEOM.TimeNesting)
            {
                bSaveRequest = true;
                UpdateState();
            }
        }

        private void msiTimeNesting_Leave(object sender, EventArgs e)
        {
            // Repaints the text box after focus leaves it.
            msiTimeNesting.Invalidate();
        }

        private void btnLoad_Click(object sender, EventArgs e)
        {
            // Toolbar buttons forward to their menu items with PerformClick, so the menu Click
            // handler holds the logic.
            smiLoad.PerformClick();
        }

        private void btnSaveStatus_Click(object sender, EventArgs e)
        {
            smiSave.PerformClick();
        }

        private void btnOptimize_Click(object sender, EventArgs e)
        {
            smiOptimize.PerformClick();
        }

        private void btnGrid_Click(object sender, EventArgs e)
        {
            smiGrid.PerformClick();
        }

        private void btnPlacePos_Click(object sender, EventArgs e)
        {
            // The demo check is repeated here before forwarding.
            if (CommonSet.bDemo) return;  
            smiPlacePos.PerformClick();
        }

        private void btnNumber_Click(object sender, EventArgs e)
        {
            smiNumber.PerformClick();
        }

        private void btnColors_Click(object sender, EventArgs e)
        {
            smiColor.PerformClick();
        }

        private void btnTool_Click(object sender, EventArgs e)
        {
            smiTool.PerformClick();
        }
        
        private void btnPreview_Click(object sender, EventArgs e)
        {
            // Toggling Checked raises CheckedChanged, which swaps the button image.
            btnPreview.Checked = !btnPreview.Checked;
           
        }
        private void btnPreview_CheckedChanged(object sender, EventArgs e)
        {
            btnPreview.Image = btnPreview.Checked ? Resources.preview_checked : Resources.preview;
        }

        private void btnSettings_Click(object sender, EventArgs e)
        {
            smiSettings.PerformClick();
        }

        private void btnZoomAll_Click(object sender, EventArgs e)
        {
            ZoomAll(false);
        }

        #endregion

        #region Events Parts

        private void btnAddP_Click(object sender, EventArgs e)
        {
            int newRow = -1;
            object[] data = null;
            // Commits a pending cell edit before the row's data is read.
            if (dtbParts.IsCurrentCellInEditMode)
                dtbParts.EndEdit();

            // With no current row, the defaults are used: DefData when Unit is 0, otherwise
            // DefDataInch. With a current row, the new row starts from that row's Part data.
            data = dtbParts.CurrentRow == null ? (CommonSet.Unit == 0 ? Part.DefData : Part.DefDataInch) : ((Part)dtbParts.CurrentRow.Tag).Data;
            
            // bIsCopy is true only when the grid already had rows, which means the data came from
            // an existing Part.
            CommonSet.bIsCopy = dtbParts.RowCount > 0;
            // The new row goes right after the current row, or at the end when the current row is
            // last. For example, with 5 rows and row 1 current, newRow is 2; with row 4 current,
            // newRow is 5.
            if (dtbParts.RowCount > 0 && dtbParts.CurrentRow.Index != dtbParts.RowCount - 1)
            {
                newRow = dtbParts.CurrentRow.Index + 1;
                dtbParts.Rows.Insert(newRow, data);
            }
            else
                dtbParts.Rows.Insert(newRow = dtbParts.RowCount, data);  // Insert fills the cells before RowsAdded, under Mono too

            // Column 0 of the new row becomes the current cell.
            dtbParts.CurrentCell = dtbParts[0, newRow];
            ChangedP = true;
            CommonSet.bdataChanged = true;

            UpdateState();
        }

        private void btnRemoveP_Click(object sender, EventArgs e)
        {
            if (dtbParts.Rows.Count > 0)
            {
                // Removes the current row; UpdateState runs whether or not a row was removed.
                dtbParts.Rows.RemoveAt(dtbParts.CurrentRow.Index);
                ChangedP = true;
                CommonSet.bdataChanged = true;

            }
            UpdateState();
        }

        private void btnEditP_Click(object sender, EventArgs e)
        {
            frmProfile dlg = new frmProfile();
            Part prt = new Part();
            if (dtbParts.CurrentCell.IsInEditMode)
                dtbParts.EndEdit();
            prt = (Part)dtbParts.CurrentRow.Tag;
            // The dialog works on the geometries of a clone, and the Part is changed only when the
            // dialog returns OK.
            dlg.Geometries = prt.Clone().Geometries;
            dlg.ShapeSize = new SizeF((float)prt.Width, (float)prt.Height);
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                // Types becomes 1 when the dialog returns geometries and 0 when it returns null,
                // in which case Geometries is set to null.
                prt.Types = (ushort)(dlg.Geometries == null ? 0 : 1);
                prt.Geometries = prt.Types == 0 ? null : new List<Geometry>(dlg.Geometries);
                // Bounds are reset, and cells 1 to 3 are then refreshed from the Part: the shape
                // flag, then the width and height of its bounds.
                prt.Bounds = RectangleF.Empty;
                dtbParts.Rows[dtbParts.CurrentRow.Index].Tag = prt;

                dtbParts.Rows[dtbParts.CurrentRow.Index].Cells[1].Value = prt.Types == 1;
                dtbParts.Rows[dtbParts.CurrentRow.Index].Cells[2].Value = prt.Bounds.Width;
                dtbParts.Rows[dtbParts.CurrentRow.Index].Cells[3].Value = prt.Bounds.Height;
                ChangedP = true;
                CommonSet.bdataChanged = true;
            }
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
            dlg.Dispose();
        }

        private void btnClearP_Click(object sender, EventArgs e)
        {
            dtbParts.Rows.Clear();
            ChangedP = true;
            CommonSet.bdataChanged = true;
            UpdateState();
        }

        private void btnDown_Click(object sender, EventArgs e)
        {
            // The last row cannot move down.
            if (dtbParts.CurrentRow.Index == dtbParts.RowCount - 1)
                return;

            dtbParts.SuspendLayout();
            DataGridViewRow row = dtbParts.CurrentRow;
            // The row's Part is kept before the row is removed and is written back onto the row at
            // its new index.
            Part p = row.Tag != null ? (Part)row.Tag : null;
            int ind = row.Index;
            // Selection is cleared before the move, and the moved row becomes current again at its new index.
            dtbParts.CurrentCell.Selected = false;
            dtbParts.Rows.RemoveAt(row.Index);
            // The same row object is reinserted one index lower in the grid. For example, the row
            // at index 2 of 5 ends up at index 3.
            dtbParts.Rows.Insert(ind + 1, row);
            //Unknow bug!!!!!! Crash on the tag property
            dtbParts.Rows[ind + 1].Tag = p;
            // The current cell keeps its column and moves with the row, before colours are
            // refreshed and the change is flagged.
            dtbParts.CurrentCell = dtbParts[dtbParts.CurrentCell.ColumnIndex, ind + 1];
            UpdateColors();
            ChangedP = true;
            dtbParts.ResumeLayout();
            UpdateState();
        }

        private void btnUp_Click(object sender, EventArgs e)
        {
            // The first row cannot move up; otherwise this mirrors btnDown_Click, moving the row
            // from index ind to ind - 1.
            if (dtbParts.CurrentRow.Index == 0)
                return;

            dtbParts.SuspendLayout();
            DataGridViewRow row = dtbParts.CurrentRow;
            Part p = row.Tag != null ? (Part)row.Tag : null;
            int ind = row.Index;
            dtbParts.CurrentCell.Selected = false;
            dtbParts.Rows.RemoveAt(ind);
            dtbParts.Rows.Insert(ind - 1, row);
            dtbParts.Rows[ind - 1].Tag = p;
            dtbParts.CurrentCell = dtbParts[dtbParts.CurrentCell.ColumnIndex, ind - 1];
            UpdateColors();
            ChangedP = true;
            dtbParts.ResumeLayout();
            UpdateState();
        }

        private void btnImportMulty_Click(object sender, EventArgs e)
        {
            // All chosen file names go to Import together; cancelling the dialog does nothing.
            if (dlgImport.ShowDialog() == DialogResult.OK)
            {
                Import(dlgImport.FileNames);
            }
        }
        #endregion

        #region Events Sheets

        private void btnAddS_Click(object sender, EventArgs e)
        {
            int newRow = -1;
            object[] data = null;
            if (dtbSheets.IsCurrentCellInEditMode)
                dtbSheets.EndEdit();

            // Same defaulting as btnAddP_Click, using the Sheet defaults or the current Sheet's
            // data.
            data = dtbSheets.CurrentRow == null ? (CommonSet.Unit == 0 ? Sheet.DefData : Sheet.DefDataInch) : ((Sheet)dtbSheets.CurrentRow.Tag).Data; 					
            
            CommonSet.bIsCopy = dtbSheets.RowCount > 0;
            // Inserts after the current row, or appends when the current row is last, as for
            // parts.
            if (dtbSheets.RowCount > 0 && dtbSheets.CurrentRow.Index != dtbSheets.RowCount - 1)
            {
                newRow = dtbSheets.CurrentRow.Index + 1;
                dtbSheets.Rows.Insert(newRow, data);
            }
            else
                dtbSheets.Rows.Insert(newRow = dtbSheets.RowCount, data);  // Insert fills the cells before RowsAdded, under Mono too

            dtbSheets.CurrentCell = dtbSheets[0, newRow];
            ChangedS = true;
            CommonSet.bdataChanged = true;

            UpdateState();
        }

        private void btnRemoveS_Click(object sender, EventArgs e)
        {
            if (dtbSheets.Rows.Count > 0)
            {
                // Removes the current sheet row; UpdateState runs either way.
                dtbSheets.Rows.RemoveAt(dtbSheets.CurrentRow.Index);
                ChangedS = true;
                CommonSet.bdataChanged = true;

            }
            UpdateState();
        }

        private void btnEditS_Click(object sender, EventArgs e)
        {
            frmProfile dlg = new frmProfile();
            Sheet sht = new Sheet();
            if (dtbSheets.CurrentCell.IsInEditMode)
                dtbSheets.EndEdit();
            sht = (Sheet)dtbSheets.CurrentRow.Tag;
            // Mirrors btnEditP_Click: the dialog gets the geometries of a clone, and the Sheet
            // changes only on OK.
            dlg.Geometries = sht.Clone().Geometries;
            dlg.ShapeSize = new SizeF((float)sht.Width, (float)sht.Height);
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                sht.Types = (ushort)(dlg.Geometries == null ? 0 : 1);
                sht.Geometries = sht.Types == 0 ? null : new List<Geometry>(dlg.Geometries);
                sht.Bounds = RectangleF.Empty;
                dtbSheets.Rows[dtbSheets.CurrentRow.Index].Tag = sht;

                dtbSheets.Rows[dtbSheets.CurrentRow.Index].Cells[1].Value = sht.Types == 1;
                dtbSheets.Rows[dtbSheets.CurrentRow.Index].Cells[2].Value = sht.Bounds.Width;
                dtbSheets.Rows[dtbSheets.CurrentRow.Index].Cells[3].Value = sht.Bounds.Height;
                ChangedS = true;
                CommonSet.bdataChanged = true;
            }
            // Disposed here because ShowDialog does not dispose the form.
            dlg.Dispose();
        }

        private void btnClearS_Click(object sender, EventArgs e)
        {
            // Clearing marks the sheets as changed, which also raises CompileRequest and so calls
            // ResetResult.
            dtbSheets.Rows.Clear();
            ChangedS = true;
            CommonSet.bdataChanged = true;
            UpdateState();
        }
        #endregion
    }
}
