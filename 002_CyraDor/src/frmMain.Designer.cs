using System.Windows.Forms;

namespace CyraDor
{
    partial class frmMain
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Crea i controlli della finestra principale e collega i loro eventi.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            mnsMain = new MenuStrip();
            tlsMain = new MyToolStrip();
            stbMain = new StatusStrip();
            splitContainer1 = new SplitContainer();
            splitContainer2 = new SplitContainer();
            splitContainer3 = new SplitContainer();
            tlsParts = new MyToolStrip();
            tlsSheets = new MyToolStrip();
            dtbParts = new DataGridView();
            dtbSheets = new DataGridView();
            tableLayoutPanel1 = new TableLayoutPanel();
            picNesting = new PictureBox();
            lblInfo = new Label();
            treResults = new TreeView();
            dlgOpen = new OpenFileDialog();
            dlgSave = new SaveFileDialog();
            dlgImport = new OpenFileDialog();
            imgHeaders = new ImageList(components);
            smiFile = new ToolStripMenuItem();
            smiNew = new ToolStripMenuItem();
            smiLoad = new ToolStripMenuItem();
            smiSave = new ToolStripMenuItem();
            smiSaveAs = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            smiExit = new ToolStripMenuItem();
            smiNesting = new ToolStripMenuItem();
            smiOprimizeMode = new ToolStripMenuItem();
            smiOptAuto = new ToolStripMenuItem();
            smiOptSquare = new ToolStripMenuItem();
            smiOptShape = new ToolStripMenuItem();
            smiOptimize = new ToolStripMenuItem();
            smiPrev = new ToolStripMenuItem();
            smiNext = new ToolStripMenuItem();
            toolStripSeparator2 = new ToolStripSeparator();
            smiStepBySTep = new ToolStripMenuItem();
            smiBest = new ToolStripMenuItem();
            smiPro = new ToolStripMenuItem();
            toolStripSeparator3 = new ToolStripSeparator();
            smiSaveSolution = new ToolStripMenuItem();
            smiSaveDxfSolution = new ToolStripMenuItem();
            smiOptions = new ToolStripMenuItem();
            smiSettings = new ToolStripMenuItem();
            toolStripSeparator4 = new ToolStripSeparator();
            smiGrid = new ToolStripMenuItem();
            smiNumber = new ToolStripMenuItem();
            smiColor = new ToolStripMenuItem();
            smiTool = new ToolStripMenuItem();
            smiPlacePos = new ToolStripMenuItem();
            smiHelp = new ToolStripMenuItem();
            smiAbout = new ToolStripMenuItem();
            toolStripMenuItem1 = new ToolStripMenuItem();
            msiTimeNesting = new ToolStripTextBox();
            toolStripLabel6 = new ToolStripLabel();
            btnLoad = new ToolStripButton();
            btnSaveStatus = new ToolStripButton();
            toolStripSeparator5 = new ToolStripSeparator();
            toolStripLabel7 = new ToolStripLabel();
            btnOptimize = new ToolStripButton();
            btnSettings = new ToolStripButton();
            toolStripSeparator6 = new ToolStripSeparator();
            toolStripLabel8 = new ToolStripLabel();
            btnGrid = new ToolStripButton();
            btnNumber = new ToolStripButton();
            btnColors = new ToolStripButton();
            btnTool = new ToolStripButton();
            btnPlacePos = new ToolStripButton();
            btnPreview = new ToolStripButton();
            toolStripSeparator7 = new ToolStripSeparator();
            toolStripLabel9 = new ToolStripLabel();
            btnZoomAll = new ToolStripMenuItem();
            toolStripLabel1 = new ToolStripLabel();
            lblPartChanged = new ToolStripLabel();
            toolStripLabel2 = new ToolStripLabel();
            btnAddP = new ToolStripButton();
            btnRemoveP = new ToolStripButton();
            btnEditP = new ToolStripButton();
            btnClearP = new ToolStripButton();
            toolStripLabel3 = new ToolStripLabel();
            btnUp = new ToolStripButton();
            btnDown = new ToolStripButton();
            toolStripLabel10 = new ToolStripLabel();
            btnImportMulty = new ToolStripButton();
            toolStripLabel4 = new ToolStripLabel();
            lblSheetChanged = new ToolStripLabel();
            toolStripLabel5 = new ToolStripLabel();
            btnAddS = new ToolStripButton();
            btnRemoveS = new ToolStripButton();
            btnEditS = new ToolStripButton();
            btnClearS = new ToolStripButton();
            toolStripLabel11 = new ToolStripLabel();
            btnUpS = new ToolStripButton();
            btnDownS = new ToolStripButton();
            toolStripLabel12 = new ToolStripLabel();
            lblStatus = new ToolStripStatusLabel();
            staSquareOn = new ToolStripStatusLabel();
            staTrueShapeOn = new ToolStripStatusLabel();
            lblUnit = new ToolStripStatusLabel();
            lblSolution = new ToolStripStatusLabel();
            tCoordinate = new ToolStripStatusLabel();
            Column20 = new DataGridViewCheckBoxColumn();
            Column21 = new DataGridViewCheckBoxColumn();
            Column8 = new DataGridViewTextBoxColumn();
            Column9 = new DataGridViewTextBoxColumn();
            Column26 = new DataGridViewTextBoxColumn();
            Column10 = new DataGridViewTextBoxColumn();
            Column11 = new DataGridViewTextBoxColumn();
            Column24 = new DataGridViewTextBoxColumn();
            Column12 = new DataGridViewTextBoxColumn();
            Column13 = new DataGridViewComboBoxColumn();
            Column14 = new DataGridViewComboBoxColumn();
            Column15 = new DataGridViewComboBoxColumn();
            Column16 = new DataGridViewTextBoxColumn();
            Column17 = new DataGridViewCheckBoxColumn();
            Column18 = new DataGridViewCheckBoxColumn();
            Column19 = new DataGridViewCheckBoxColumn();
            Column22 = new DataGridViewTextBoxColumn();
            Column7 = new DataGridViewCheckBoxColumn();
            Column23 = new DataGridViewCheckBoxColumn();
            Column1 = new DataGridViewTextBoxColumn();
            Column2 = new DataGridViewTextBoxColumn();
            Column27 = new DataGridViewTextBoxColumn();
            Column3 = new DataGridViewTextBoxColumn();
            Column25 = new DataGridViewTextBoxColumn();
            Column4 = new DataGridViewTextBoxColumn();
            Column5 = new DataGridViewComboBoxColumn();
            Column6 = new DataGridViewTextBoxColumn();
            mnsMain.SuspendLayout();
            tlsMain.SuspendLayout();
            stbMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(splitContainer1)).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(splitContainer2)).BeginInit();
            splitContainer2.Panel1.SuspendLayout();
            splitContainer2.Panel2.SuspendLayout();
            splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(splitContainer3)).BeginInit();
            splitContainer3.Panel1.SuspendLayout();
            splitContainer3.Panel2.SuspendLayout();
            splitContainer3.SuspendLayout();
            tlsParts.SuspendLayout();
            tlsSheets.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(dtbParts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(dtbSheets)).BeginInit();
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(picNesting)).BeginInit();
            SuspendLayout();
            //
            // mnsMain
            //
            mnsMain.Items.AddRange(new ToolStripItem[] {
            smiFile,
            smiNesting,
            smiOptions,
            smiHelp,
            toolStripMenuItem1,
            msiTimeNesting});
            mnsMain.Name = "mnsMain";
            //
            // tlsMain
            //
            tlsMain.Items.AddRange(new ToolStripItem[] {
            toolStripLabel6,
            btnLoad,
            btnSaveStatus,
            toolStripSeparator5,
            toolStripLabel7,
            btnOptimize,
            btnSettings,
            toolStripSeparator6,
            toolStripLabel8,
            btnGrid,
            btnNumber,
            btnColors,
            btnTool,
            btnPlacePos,
            btnPreview,
            toolStripSeparator7,
            toolStripLabel9,
            btnZoomAll});
            tlsMain.Name = "tlsMain";
            tlsMain.GripStyle = ToolStripGripStyle.Hidden;
            //
            // stbMain
            //
            stbMain.Items.AddRange(new ToolStripItem[] {
            lblStatus,
            staSquareOn,
            staTrueShapeOn,
            lblUnit,
            lblSolution,
            tCoordinate});
            stbMain.Name = "stbMain";
            //
            // tlsParts
            //
            tlsParts.Items.AddRange(new ToolStripItem[] {
            toolStripLabel1,
            lblPartChanged,
            toolStripLabel2,
            btnAddP,
            btnRemoveP,
            btnEditP,
            btnClearP,
            toolStripLabel3,
            btnUp,
            btnDown,
            toolStripLabel10,
            btnImportMulty});
            tlsParts.Name = "tlsParts";
            tlsParts.GripStyle = ToolStripGripStyle.Hidden;
            //
            // tlsSheets
            //
            tlsSheets.Items.AddRange(new ToolStripItem[] {
            toolStripLabel4,
            lblSheetChanged,
            toolStripLabel5,
            btnAddS,
            btnRemoveS,
            btnEditS,
            btnClearS,
            toolStripLabel11,
            btnUpS,
            btnDownS,
            toolStripLabel12});
            tlsSheets.Name = "tlsSheets";
            tlsSheets.GripStyle = ToolStripGripStyle.Hidden;
            //
            // menu, tool strip and status strip items
            //
            smiFile.Name = "smiFile";
            smiFile.Text = "&File";
            smiFile.DropDownItems.AddRange(new ToolStripItem[] { smiNew, smiLoad, smiSave, smiSaveAs, toolStripSeparator1, smiExit });
            smiNew.Image = Properties.Resources.New;
            smiNew.Name = "smiNew";
            smiNew.Text = "&New";
            smiNew.Click += smiNew_Click;
            smiLoad.Image = Properties.Resources.open;
            smiLoad.Name = "smiLoad";
            smiLoad.Text = "&Open...";
            smiLoad.Click += smiLoad_Click;
            smiSave.Image = Properties.Resources.save;
            smiSave.Name = "smiSave";
            smiSave.Text = "&Save";
            smiSave.Click += smiSave_Click;
            smiSaveAs.Image = Properties.Resources.saveas;
            smiSaveAs.Name = "smiSaveAs";
            smiSaveAs.Text = "Save &As...";
            smiSaveAs.Click += smiSaveAs_Click;
            toolStripSeparator1.Name = "toolStripSeparator1";
            smiExit.Image = Properties.Resources.exit;
            smiExit.Name = "smiExit";
            smiExit.Text = "E&xit";
            smiExit.Click += smiExit_Click;
            smiNesting.Name = "smiNesting";
            smiNesting.Text = "&Nesting";
            smiNesting.DropDownItems.AddRange(new ToolStripItem[] { smiOprimizeMode, smiOptimize, smiPrev, smiNext, toolStripSeparator2, smiStepBySTep, smiBest, smiPro, toolStripSeparator3, smiSaveSolution, smiSaveDxfSolution });
            smiOprimizeMode.Image = Properties.Resources.auto;
            smiOprimizeMode.Name = "smiOprimizeMode";
            smiOprimizeMode.Text = "Optimization &mode";
            smiOprimizeMode.DropDownItems.AddRange(new ToolStripItem[] { smiOptAuto, smiOptSquare, smiOptShape });
            smiOptAuto.Image = Properties.Resources.auto;
            smiOptAuto.Name = "smiOptAuto";
            smiOptAuto.Text = "&Automatic";
            smiOptAuto.Tag = "-1";
            smiOptAuto.Click += smiOptAuto_Click;
            smiOptSquare.Image = Properties.Resources.square;
            smiOptSquare.Name = "smiOptSquare";
            smiOptSquare.Text = "&Rectangular";
            smiOptSquare.Tag = "0";
            smiOptSquare.Click += smiOptSquare_Click;
            smiOptShape.Image = Properties.Resources.shape;
            smiOptShape.Name = "smiOptShape";
            smiOptShape.Text = "&True shape";
            smiOptShape.Tag = "1";
            smiOptShape.Click += smiOptShape_Click;
            smiOptimize.Image = Properties.Resources.StartNesting;
            smiOptimize.Name = "smiOptimize";
            smiOptimize.Text = "&Optimize";
            smiOptimize.ShortcutKeys = Keys.F5;
            smiOptimize.Click += smiOptimize_Click;
            smiPrev.Image = Properties.Resources.prev;
            smiPrev.Name = "smiPrev";
            smiPrev.Text = "&Previous solution";
            smiPrev.Click += smiPrev_Click;
            smiNext.Image = Properties.Resources.next;
            smiNext.Name = "smiNext";
            smiNext.Text = "Ne&xt solution";
            smiNext.Click += smiNext_Click;
            toolStripSeparator2.Name = "toolStripSeparator2";
            smiStepBySTep.Image = Properties.Resources.stepbystep;
            smiStepBySTep.Name = "smiStepBySTep";
            smiStepBySTep.Text = "&Step by step";
            smiStepBySTep.CheckOnClick = true;
            smiStepBySTep.CheckedChanged += smiStepBySTep_CheckedChanged;
            smiBest.Image = Properties.Resources.bestsolution;
            smiBest.Name = "smiBest";
            smiBest.Text = "&Best solution";
            smiBest.CheckOnClick = true;
            smiBest.CheckedChanged += smiBest_CheckedChanged;
            smiPro.Image = Properties.Resources.proplus;
            smiPro.Name = "smiPro";
            smiPro.Text = "P&ro";
            smiPro.CheckOnClick = true;
            smiPro.CheckedChanged += smiPro_CheckedChanged;
            toolStripSeparator3.Name = "toolStripSeparator3";
            smiSaveSolution.Image = Properties.Resources.save2;
            smiSaveSolution.Name = "smiSaveSolution";
            smiSaveSolution.Text = "Save solution (&NSC)";
            smiSaveSolution.Click += smiSaveSolution_Click;
            smiSaveDxfSolution.Image = Properties.Resources.saveDXFsolution;
            smiSaveDxfSolution.Name = "smiSaveDxfSolution";
            smiSaveDxfSolution.Text = "Save solution (&DXF)";
            smiSaveDxfSolution.Click += smiSaveDxfSolution_Click;
            smiOptions.Name = "smiOptions";
            smiOptions.Text = "&Options";
            smiOptions.DropDownItems.AddRange(new ToolStripItem[] { smiSettings, toolStripSeparator4, smiGrid, smiNumber, smiColor, smiTool, smiPlacePos });
            smiSettings.Image = Properties.Resources.gear;
            smiSettings.Name = "smiSettings";
            smiSettings.Text = "&Settings...";
            smiSettings.Click += smiSettings_Click;
            toolStripSeparator4.Name = "toolStripSeparator4";
            smiGrid.Image = Properties.Resources.grid;
            smiGrid.Name = "smiGrid";
            smiGrid.Text = "&Grid";
            smiGrid.CheckOnClick = true;
            smiGrid.Click += smiGrid_Click;
            smiGrid.CheckedChanged += smiGrid_CheckedChanged;
            smiNumber.Image = Properties.Resources.number;
            smiNumber.Name = "smiNumber";
            smiNumber.Text = "Part &numbers";
            smiNumber.CheckOnClick = true;
            smiNumber.Click += smiNumber_Click;
            smiNumber.CheckedChanged += smiNumber_CheckedChanged;
            smiColor.Image = Properties.Resources.colors;
            smiColor.Name = "smiColor";
            smiColor.Text = "&Colors";
            smiColor.CheckOnClick = true;
            smiColor.Click += smiColor_Click;
            smiColor.CheckedChanged += smiColor_CheckedChanged;
            smiTool.Image = Properties.Resources.Tool;
            smiTool.Name = "smiTool";
            smiTool.Text = "&Tool outline";
            smiTool.CheckOnClick = true;
            smiTool.Click += smiTool_Click;
            smiTool.CheckedChanged += smiTool_CheckedChanged;
            smiPlacePos.Image = Properties.Resources.position;
            smiPlacePos.Name = "smiPlacePos";
            smiPlacePos.Text = "&Placement positions";
            smiPlacePos.CheckOnClick = true;
            smiPlacePos.Click += smiPlacePos_Click;
            smiPlacePos.CheckedChanged += smiPlacePos_CheckedChanged;
            smiHelp.Name = "smiHelp";
            smiHelp.Text = "&Help";
            smiHelp.DropDownItems.AddRange(new ToolStripItem[] { smiAbout });
            smiAbout.Image = Properties.Resources.Help;
            smiAbout.Name = "smiAbout";
            smiAbout.Text = "&About...";
            smiAbout.Click += smiAbout_Click;
            toolStripMenuItem1.Image = Properties.Resources.timenesting;
            toolStripMenuItem1.Name = "toolStripMenuItem1";
            toolStripMenuItem1.Text = "Time [s]:";
            toolStripMenuItem1.Enabled = false;
            msiTimeNesting.Name = "msiTimeNesting";
            msiTimeNesting.Text = "30";
            msiTimeNesting.MaxLength = 3;
            msiTimeNesting.Size = new System.Drawing.Size(40, 23);
            msiTimeNesting.Validating += msiTimeNesting_Validating;
            msiTimeNesting.Leave += msiTimeNesting_Leave;
            toolStripLabel6.Name = "toolStripLabel6";
            toolStripLabel6.Text = "Project:";
            btnLoad.Image = Properties.Resources.open;
            btnLoad.Name = "btnLoad";
            btnLoad.Text = "Open";
            btnLoad.Click += btnLoad_Click;
            btnSaveStatus.Image = Properties.Resources.save;
            btnSaveStatus.Name = "btnSaveStatus";
            btnSaveStatus.Text = "Save";
            btnSaveStatus.Click += btnSaveStatus_Click;
            toolStripSeparator5.Name = "toolStripSeparator5";
            toolStripLabel7.Name = "toolStripLabel7";
            toolStripLabel7.Text = "Nesting:";
            btnOptimize.Image = Properties.Resources.optimize;
            btnOptimize.Name = "btnOptimize";
            btnOptimize.Text = "Optimize";
            btnOptimize.Click += btnOptimize_Click;
            btnSettings.Image = Properties.Resources.gear;
            btnSettings.Name = "btnSettings";
            btnSettings.Text = "Settings";
            btnSettings.Click += btnSettings_Click;
            toolStripSeparator6.Name = "toolStripSeparator6";
            toolStripLabel8.Name = "toolStripLabel8";
            toolStripLabel8.Text = "View:";
            btnGrid.Image = Properties.Resources.grid;
            btnGrid.Name = "btnGrid";
            btnGrid.Text = "Grid";
            btnGrid.Click += btnGrid_Click;
            btnNumber.Image = Properties.Resources.number;
            btnNumber.Name = "btnNumber";
            btnNumber.Text = "Numbers";
            btnNumber.Click += btnNumber_Click;
            btnColors.Image = Properties.Resources.colors;
            btnColors.Name = "btnColors";
            btnColors.Text = "Colors";
            btnColors.Click += btnColors_Click;
            btnTool.Image = Properties.Resources.Tool;
            btnTool.Name = "btnTool";
            btnTool.Text = "Tool";
            btnTool.Click += btnTool_Click;
            btnPlacePos.Image = Properties.Resources.position;
            btnPlacePos.Name = "btnPlacePos";
            btnPlacePos.Text = "Positions";
            btnPlacePos.Click += btnPlacePos_Click;
            btnPreview.Image = Properties.Resources.preview;
            btnPreview.Name = "btnPreview";
            btnPreview.Text = "Preview";
            btnPreview.Click += btnPreview_Click;
            btnPreview.CheckedChanged += btnPreview_CheckedChanged;
            toolStripSeparator7.Name = "toolStripSeparator7";
            toolStripLabel9.Name = "toolStripLabel9";
            toolStripLabel9.Text = "Zoom:";
            btnZoomAll.Image = Properties.Resources.zoomall;
            btnZoomAll.Name = "btnZoomAll";
            btnZoomAll.Text = "Zoom all";
            btnZoomAll.Click += btnZoomAll_Click;
            toolStripLabel1.Name = "toolStripLabel1";
            toolStripLabel1.Text = "Parts";
            toolStripLabel1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            lblPartChanged.Image = Properties.Resources.cahnged;
            lblPartChanged.Name = "lblPartChanged";
            lblPartChanged.Text = "*";
            lblPartChanged.ForeColor = System.Drawing.Color.Red;
            lblPartChanged.ToolTipText = "Parts changed";
            lblPartChanged.Visible = false;
            toolStripLabel2.Name = "toolStripLabel2";
            toolStripLabel2.Text = " ";
            btnAddP.Image = Properties.Resources.Add;
            btnAddP.Name = "btnAddP";
            btnAddP.Text = "Add";
            btnAddP.Click += btnAddP_Click;
            btnRemoveP.Image = Properties.Resources.delete;
            btnRemoveP.Name = "btnRemoveP";
            btnRemoveP.Text = "Remove";
            btnRemoveP.Click += btnRemoveP_Click;
            btnEditP.Image = Properties.Resources.drawPath;
            btnEditP.Name = "btnEditP";
            btnEditP.Text = "Shape";
            btnEditP.Click += btnEditP_Click;
            btnClearP.Image = Properties.Resources.deleteLines;
            btnClearP.Name = "btnClearP";
            btnClearP.Text = "Clear";
            btnClearP.Click += btnClearP_Click;
            toolStripLabel3.Name = "toolStripLabel3";
            toolStripLabel3.Text = " ";
            btnUp.Image = Properties.Resources.up;
            btnUp.Name = "btnUp";
            btnUp.Text = "Up";
            btnUp.Click += btnUp_Click;
            btnDown.Image = Properties.Resources.down;
            btnDown.Name = "btnDown";
            btnDown.Text = "Down";
            btnDown.Click += btnDown_Click;
            toolStripLabel10.Name = "toolStripLabel10";
            toolStripLabel10.Text = " ";
            btnImportMulty.Image = Properties.Resources.drawPathMulty;
            btnImportMulty.Name = "btnImportMulty";
            btnImportMulty.Text = "Import";
            btnImportMulty.ToolTipText = "Import CAD files";
            btnImportMulty.Visible = false;
            btnImportMulty.Click += btnImportMulty_Click;
            toolStripLabel4.Name = "toolStripLabel4";
            toolStripLabel4.Text = "Sheets";
            toolStripLabel4.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            lblSheetChanged.Image = Properties.Resources.cahnged;
            lblSheetChanged.Name = "lblSheetChanged";
            lblSheetChanged.Text = "*";
            lblSheetChanged.ForeColor = System.Drawing.Color.Red;
            lblSheetChanged.ToolTipText = "Sheets changed";
            lblSheetChanged.Visible = false;
            toolStripLabel5.Name = "toolStripLabel5";
            toolStripLabel5.Text = " ";
            btnAddS.Image = Properties.Resources.Add;
            btnAddS.Name = "btnAddS";
            btnAddS.Text = "Add";
            btnAddS.Click += btnAddS_Click;
            btnRemoveS.Image = Properties.Resources.delete;
            btnRemoveS.Name = "btnRemoveS";
            btnRemoveS.Text = "Remove";
            btnRemoveS.Click += btnRemoveS_Click;
            btnEditS.Image = Properties.Resources.drawPath;
            btnEditS.Name = "btnEditS";
            btnEditS.Text = "Shape";
            btnEditS.Click += btnEditS_Click;
            btnClearS.Image = Properties.Resources.deleteLines;
            btnClearS.Name = "btnClearS";
            btnClearS.Text = "Clear";
            btnClearS.Click += btnClearS_Click;
            toolStripLabel11.Name = "toolStripLabel11";
            toolStripLabel11.Text = " ";
            btnUpS.Image = Properties.Resources.up;
            btnUpS.Name = "btnUpS";
            btnUpS.Text = "Up";
            btnUpS.Click += btnUpS_Click;
            btnDownS.Image = Properties.Resources.down;
            btnDownS.Name = "btnDownS";
            btnDownS.Text = "Down";
            btnDownS.Click += btnDownS_Click;
            toolStripLabel12.Name = "toolStripLabel12";
            toolStripLabel12.Text = " ";
            lblStatus.Name = "lblStatus";
            lblStatus.Text = "";
            lblStatus.Spring = true;
            lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            staSquareOn.Image = Properties.Resources.SquareLicence;
            staSquareOn.Name = "staSquareOn";
            staSquareOn.Text = "Rectangular";
            staSquareOn.Visible = false;
            staTrueShapeOn.Image = Properties.Resources.ShapeLicence;
            staTrueShapeOn.Name = "staTrueShapeOn";
            staTrueShapeOn.Text = "True shape";
            staTrueShapeOn.Visible = false;
            lblUnit.Name = "lblUnit";
            lblUnit.Text = "[mm]";
            lblSolution.Name = "lblSolution";
            lblSolution.Text = "";
            tCoordinate.Name = "tCoordinate";
            tCoordinate.Text = "";
            //
            // splitContainer1
            //
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Panel1.Controls.Add(splitContainer3);
            splitContainer1.Panel2.Controls.Add(splitContainer2);
            splitContainer1.Size = new System.Drawing.Size(1264, 660);
            splitContainer1.SplitterDistance = 620;
            //
            // splitContainer3
            //
            splitContainer3.Dock = DockStyle.Fill;
            splitContainer3.Name = "splitContainer3";
            splitContainer3.Orientation = Orientation.Horizontal;
            splitContainer3.Panel1.Controls.Add(dtbParts);
            splitContainer3.Panel1.Controls.Add(tlsParts);
            splitContainer3.Panel2.Controls.Add(dtbSheets);
            splitContainer3.Panel2.Controls.Add(tlsSheets);
            splitContainer3.Size = new System.Drawing.Size(620, 660);
            splitContainer3.SplitterDistance = 390;
            //
            // splitContainer2
            //
            splitContainer2.Dock = DockStyle.Fill;
            splitContainer2.FixedPanel = FixedPanel.Panel2;
            splitContainer2.Name = "splitContainer2";
            splitContainer2.Panel1.Controls.Add(tableLayoutPanel1);
            splitContainer2.Panel2.Controls.Add(treResults);
            splitContainer2.Size = new System.Drawing.Size(640, 660);
            splitContainer2.SplitterDistance = 400;
            //
            // dtbParts
            //
            dtbParts.AllowUserToAddRows = false;
            dtbParts.AllowUserToDeleteRows = false;
            dtbParts.AllowUserToResizeRows = false;
            dtbParts.BackgroundColor = System.Drawing.SystemColors.Control;
            dtbParts.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dtbParts.Columns.AddRange(new DataGridViewColumn[] {
            Column20,
            Column21,
            Column8,
            Column9,
            Column26,
            Column10,
            Column11,
            Column24,
            Column12,
            Column13,
            Column14,
            Column15,
            Column16,
            Column17,
            Column18,
            Column19,
            Column22});
            dtbParts.RowTemplate.DefaultCellStyle.Font = new System.Drawing.Font("Arial", 8.25F);
            dtbParts.Dock = DockStyle.Fill;
            dtbParts.MultiSelect = false;
            dtbParts.Name = "dtbParts";
            dtbParts.RowHeadersWidth = 44;
            dtbParts.RowsAdded += dtbParts_RowsAdded;
            dtbParts.RowsRemoved += dtbParts_RowsRemoved;
            dtbParts.CellValueChanged += dtbParts_CellValueChanged;
            dtbParts.CellPainting += dtbParts_CellPainting;
            dtbParts.RowPostPaint += dtbParts_RowPostPaint;
            dtbParts.CellContentClick += dtbParts_CellContentClick;
            dtbParts.CellDoubleClick += dtbParts_CellDoubleClick;
            dtbParts.CellValidating += dtbParts_CellValidating;
            dtbParts.CellEndEdit += dtbParts_CellEndEdit;
            dtbParts.RowEnter += dtbParts_RowEnter;
            dtbParts.ColumnHeaderMouseDoubleClick += dtbParts_ColumnHeaderMouseDoubleClick;
            dtbParts.CellMouseEnter += dtbParts_CellMouseEnter;
            dtbParts.CellMouseLeave += dtbParts_CellMouseLeave;
            Column20.HeaderText = "On";
            Column20.Name = "Column20";
            Column20.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column20.Width = 36;
            Column21.HeaderText = "Shape";
            Column21.Name = "colGeos";
            Column21.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column21.Width = 44;
            Column8.HeaderText = "Width";
            Column8.Name = "colWidth";
            Column8.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column8.Width = 70;
            Column9.HeaderText = "Height";
            Column9.Name = "colHeigth";
            Column9.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column9.Width = 70;
            Column26.HeaderText = "Depth";
            Column26.Name = "Column26";
            Column26.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column26.Width = 50;
            Column10.HeaderText = "Qty";
            Column10.Name = "Column10";
            Column10.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column10.Width = 44;
            Column11.HeaderText = "Qty max";
            Column11.Name = "Column11";
            Column11.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column11.Width = 54;
            Column24.HeaderText = "Nested";
            Column24.Name = "colNumPiece";
            Column24.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column24.ReadOnly = true;
            Column24.Width = 50;
            Column12.HeaderText = "Material";
            Column12.Name = "Column12";
            Column12.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column12.Width = 56;
            Column13.HeaderText = "Grain";
            Column13.FlatStyle = FlatStyle.Flat;
            Column13.Items.AddRange(new object[] { "NO", "VERTICAL", "HORIZONTAL" });
            Column13.Name = "Column13";
            Column13.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column13.Width = 90;
            Column14.HeaderText = "Rotation";
            Column14.FlatStyle = FlatStyle.Flat;
            Column14.Items.AddRange(new object[] { "NO", "90°", "ANY" });
            Column14.Name = "Column14";
            Column14.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column14.Width = 70;
            Column15.HeaderText = "Mirror";
            Column15.FlatStyle = FlatStyle.Flat;
            Column15.Items.AddRange(new object[] { "NO", "X", "Y", "XY" });
            Column15.Name = "Column15";
            Column15.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column15.Width = 60;
            Column16.HeaderText = "Priority";
            Column16.Name = "Column16";
            Column16.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column16.Width = 50;
            Column17.HeaderText = "Island";
            Column17.Name = "Column17";
            Column17.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column17.Width = 44;
            Column18.HeaderText = "Cluster";
            Column18.Name = "Column18";
            Column18.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column18.Width = 48;
            Column19.HeaderText = "Grid";
            Column19.Name = "Column19";
            Column19.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column19.Width = 40;
            Column22.HeaderText = "Parent";
            Column22.Name = "Column22";
            Column22.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column22.Width = 50;
            //
            // dtbSheets
            //
            dtbSheets.AllowUserToAddRows = false;
            dtbSheets.AllowUserToDeleteRows = false;
            dtbSheets.AllowUserToResizeRows = false;
            dtbSheets.BackgroundColor = System.Drawing.SystemColors.Control;
            dtbSheets.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dtbSheets.Columns.AddRange(new DataGridViewColumn[] {
            Column7,
            Column23,
            Column1,
            Column2,
            Column27,
            Column3,
            Column25,
            Column4,
            Column5,
            Column6});
            dtbSheets.RowTemplate.DefaultCellStyle.Font = new System.Drawing.Font("Arial", 8.25F);
            dtbSheets.Dock = DockStyle.Fill;
            dtbSheets.MultiSelect = false;
            dtbSheets.Name = "dtbSheets";
            dtbSheets.RowHeadersWidth = 44;
            dtbSheets.RowsAdded += dtbSheets_RowsAdded;
            dtbSheets.CellValueChanged += dtbSheets_CellValueChanged;
            dtbSheets.CellPainting += dtbSheets_CellPainting;
            dtbSheets.RowPostPaint += dtbSheets_RowPostPaint;
            dtbSheets.CellContentClick += dtbSheets_CellContentClick;
            dtbSheets.CellDoubleClick += dtbSheets_CellDoubleClick;
            dtbSheets.CellValidating += dtbSheets_CellValidating;
            dtbSheets.CellEndEdit += dtbSheets_CellEndEdit;
            dtbSheets.RowEnter += dtbSheets_RowEnter;
            dtbSheets.ColumnHeaderMouseDoubleClick += dtbSheets_ColumnHeaderMouseDoubleClick;
            dtbSheets.CellMouseEnter += dtbSheets_CellMouseEnter;
            dtbSheets.CellMouseLeave += dtbSheets_CellMouseLeave;
            Column7.HeaderText = "On";
            Column7.Name = "Column7";
            Column7.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column7.Width = 36;
            Column23.HeaderText = "Shape";
            Column23.Name = "Column23";
            Column23.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column23.Width = 44;
            Column1.HeaderText = "Width";
            Column1.Name = "Column1";
            Column1.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column1.Width = 70;
            Column2.HeaderText = "Height";
            Column2.Name = "Column2";
            Column2.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column2.Width = 70;
            Column27.HeaderText = "Depth";
            Column27.Name = "Column27";
            Column27.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column27.Width = 50;
            Column3.HeaderText = "Qty";
            Column3.Name = "Column3";
            Column3.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column3.Width = 44;
            Column25.HeaderText = "Used";
            Column25.Name = "colNumStock";
            Column25.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column25.ReadOnly = true;
            Column25.Width = 50;
            Column4.HeaderText = "Material";
            Column4.Name = "Column4";
            Column4.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column4.Width = 56;
            Column5.HeaderText = "Grain";
            Column5.FlatStyle = FlatStyle.Flat;
            Column5.Items.AddRange(new object[] { "NO", "VERTICAL", "HORIZONTAL" });
            Column5.Name = "Column5";
            Column5.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column5.Width = 90;
            Column6.HeaderText = "Priority";
            Column6.Name = "Column6";
            Column6.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column6.Width = 50;
            //
            // tableLayoutPanel1
            //
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(picNesting, 0, 0);
            tableLayoutPanel1.Controls.Add(lblInfo, 0, 1);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            //
            // picNesting
            //
            picNesting.BackColor = System.Drawing.Color.White;
            picNesting.Dock = DockStyle.Fill;
            picNesting.Name = "picNesting";
            picNesting.TabStop = false;
            picNesting.Paint += picNesting_Paint;
            picNesting.MouseDown += picNesting_MouseDown;
            picNesting.MouseMove += picNesting_MouseMove;
            picNesting.MouseUp += picNesting_MouseUp;
            picNesting.SizeChanged += picNesting_SizeChanged;
            //
            // lblInfo
            //
            lblInfo.Dock = DockStyle.Fill;
            lblInfo.Name = "lblInfo";
            lblInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblInfo.Paint += lblInfo_Paint;
            //
            // treResults
            //
            treResults.Dock = DockStyle.Fill;
            treResults.HideSelection = false;
            treResults.Name = "treResults";
            treResults.BeforeExpand += treResults_BeforeExpand;
            treResults.AfterSelect += treResults_AfterSelect;
            treResults.NodeMouseClick += treResults_NodeMouseClick;
            //
            // imgHeaders
            //
            imgHeaders.ColorDepth = ColorDepth.Depth32Bit;
            imgHeaders.ImageSize = new System.Drawing.Size(16, 16);
            //
            // dlgOpen
            //
            dlgOpen.DefaultExt = "pro";
            dlgOpen.Filter = "Project files (*.pro)|*.pro|All files (*.*)|*.*";
            //
            // dlgSave
            //
            dlgSave.DefaultExt = "pro";
            dlgSave.Filter = "Project files (*.pro)|*.pro|All files (*.*)|*.*";
            //
            // frmMain
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1264, 760);
            Controls.Add(splitContainer1);
            Controls.Add(tlsMain);
            Controls.Add(stbMain);
            Controls.Add(mnsMain);
            Font = new System.Drawing.Font("Arial", 8.25F);
            MainMenuStrip = mnsMain;
            MinimumSize = new System.Drawing.Size(800, 500);
            Name = "frmMain";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "CyraDor";
            FormClosing += frmMain_FormClosing;
            Load += frmMain_Load;
            mnsMain.ResumeLayout(false);
            mnsMain.PerformLayout();
            tlsMain.ResumeLayout(false);
            tlsMain.PerformLayout();
            stbMain.ResumeLayout(false);
            stbMain.PerformLayout();
            tlsParts.ResumeLayout(false);
            tlsParts.PerformLayout();
            tlsSheets.ResumeLayout(false);
            tlsSheets.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(dtbParts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(dtbSheets)).EndInit();
            tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(picNesting)).EndInit();
            splitContainer3.Panel1.ResumeLayout(false);
            splitContainer3.Panel1.PerformLayout();
            splitContainer3.Panel2.ResumeLayout(false);
            splitContainer3.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(splitContainer3)).EndInit();
            splitContainer3.ResumeLayout(false);
            splitContainer2.Panel1.ResumeLayout(false);
            splitContainer2.Panel1.PerformLayout();
            splitContainer2.Panel2.ResumeLayout(false);
            splitContainer2.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(splitContainer2)).EndInit();
            splitContainer2.ResumeLayout(false);
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel1.PerformLayout();
            splitContainer1.Panel2.ResumeLayout(false);
            splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(splitContainer1)).EndInit();
            splitContainer1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private ToolStripMenuItem smiAbout;

        // Campi di inserimento di fogli e pezzi usati da frmMain.6 (mnuAdd*, mnuEdit*): questa
        // finestra inserisce fogli e pezzi dalle griglie, per cui non li crea.
        private CheckBox chkFisrt;
        private CheckBox chkLast;
        private CheckBox UpFeedDnied;
        private CheckBox UpRotateDenied;
        private CheckBox chkReverse;
        private CheckBox txtRFAllowed;
        private CheckBox chkRotateAllow;
        private CheckBox MirrorHorDeny;
        private CheckBox MirrorVerDeny;
        private CheckBox chkUseShap;
        private TextBox txtMaterial;
        private TextBox txtThickness;
        private TextBox txtGrain;
        private TextBox txtGrainXGap;
        private TextBox txtGrainYGap;
        private TextBox txtProcess;
        private TextBox txtPPriority;
        private TextBox txtPartID;
        private TextBox txtAPriority;
        private TextBox txtPieceHad;
        private TextBox txtOverMaterialAllowed;
        private ComboBox cmbGrainType;
    }
}
