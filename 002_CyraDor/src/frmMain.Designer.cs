namespace CyraDor
{
    partial class frmMain
    {
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mnsMain = new System.Windows.Forms.MenuStrip();
            this.tlsMain = new MyToolStrip();
            this.stbMain = new System.Windows.Forms.StatusStrip();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.splitContainer3 = new System.Windows.Forms.SplitContainer();
            this.tlsParts = new MyToolStrip();
            this.tlsSheets = new MyToolStrip();
            this.dtbParts = new System.Windows.Forms.DataGridView();
            this.dtbSheets = new System.Windows.Forms.DataGridView();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.picNesting = new System.Windows.Forms.PictureBox();
            this.lblInfo = new System.Windows.Forms.Label();
            this.treResults = new System.Windows.Forms.TreeView();
            this.dlgOpen = new System.Windows.Forms.OpenFileDialog();
            this.dlgSave = new System.Windows.Forms.SaveFileDialog();
            this.dlgImport = new System.Windows.Forms.OpenFileDialog();
            this.imgHeaders = new System.Windows.Forms.ImageList(this.components);
            this.smiFile = new System.Windows.Forms.ToolStripMenuItem();
            this.smiNew = new System.Windows.Forms.ToolStripMenuItem();
            this.smiLoad = new System.Windows.Forms.ToolStripMenuItem();
            this.smiSave = new System.Windows.Forms.ToolStripMenuItem();
            this.smiSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.smiExit = new System.Windows.Forms.ToolStripMenuItem();
            this.smiNesting = new System.Windows.Forms.ToolStripMenuItem();
            this.smiOprimizeMode = new System.Windows.Forms.ToolStripMenuItem();
            this.smiOptAuto = new System.Windows.Forms.ToolStripMenuItem();
            this.smiOptSquare = new System.Windows.Forms.ToolStripMenuItem();
            this.smiOptShape = new System.Windows.Forms.ToolStripMenuItem();
            this.smiOptimize = new System.Windows.Forms.ToolStripMenuItem();
            this.smiPrev = new System.Windows.Forms.ToolStripMenuItem();
            this.smiNext = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.smiStepBySTep = new System.Windows.Forms.ToolStripMenuItem();
            this.smiBest = new System.Windows.Forms.ToolStripMenuItem();
            this.smiPro = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.smiSaveSolution = new System.Windows.Forms.ToolStripMenuItem();
            this.smiSaveDxfSolution = new System.Windows.Forms.ToolStripMenuItem();
            this.smiOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.smiSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.smiGrid = new System.Windows.Forms.ToolStripMenuItem();
            this.smiNumber = new System.Windows.Forms.ToolStripMenuItem();
            this.smiColor = new System.Windows.Forms.ToolStripMenuItem();
            this.smiTool = new System.Windows.Forms.ToolStripMenuItem();
            this.smiPlacePos = new System.Windows.Forms.ToolStripMenuItem();
            this.smiHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.smiAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.msiTimeNesting = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripLabel6 = new System.Windows.Forms.ToolStripLabel();
            this.btnLoad = new System.Windows.Forms.ToolStripButton();
            this.btnSaveStatus = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel7 = new System.Windows.Forms.ToolStripLabel();
            this.btnOptimize = new System.Windows.Forms.ToolStripButton();
            this.btnSettings = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel8 = new System.Windows.Forms.ToolStripLabel();
            this.btnGrid = new System.Windows.Forms.ToolStripButton();
            this.btnNumber = new System.Windows.Forms.ToolStripButton();
            this.btnColors = new System.Windows.Forms.ToolStripButton();
            this.btnTool = new System.Windows.Forms.ToolStripButton();
            this.btnPlacePos = new System.Windows.Forms.ToolStripButton();
            this.btnPreview = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel9 = new System.Windows.Forms.ToolStripLabel();
            this.btnZoomAll = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.lblPartChanged = new System.Windows.Forms.ToolStripLabel();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.btnAddP = new System.Windows.Forms.ToolStripButton();
            this.btnRemoveP = new System.Windows.Forms.ToolStripButton();
            this.btnEditP = new System.Windows.Forms.ToolStripButton();
            this.btnClearP = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabel3 = new System.Windows.Forms.ToolStripLabel();
            this.btnUp = new System.Windows.Forms.ToolStripButton();
            this.btnDown = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabel10 = new System.Windows.Forms.ToolStripLabel();
            this.btnImportMulty = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabel4 = new System.Windows.Forms.ToolStripLabel();
            this.lblSheetChanged = new System.Windows.Forms.ToolStripLabel();
            this.toolStripLabel5 = new System.Windows.Forms.ToolStripLabel();
            this.btnAddS = new System.Windows.Forms.ToolStripButton();
            this.btnRemoveS = new System.Windows.Forms.ToolStripButton();
            this.btnEditS = new System.Windows.Forms.ToolStripButton();
            this.btnClearS = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabel11 = new System.Windows.Forms.ToolStripLabel();
            this.btnUpS = new System.Windows.Forms.ToolStripButton();
            this.btnDownS = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabel12 = new System.Windows.Forms.ToolStripLabel();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.staSquareOn = new System.Windows.Forms.ToolStripStatusLabel();
            this.staTrueShapeOn = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblUnit = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblSolution = new System.Windows.Forms.ToolStripStatusLabel();
            this.tCoordinate = new System.Windows.Forms.ToolStripStatusLabel();
            this.Column20 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column21 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column26 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column10 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column11 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column24 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column12 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column13 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.Column14 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.Column15 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.Column16 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column17 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column18 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column19 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column22 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column7 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column23 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column27 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column25 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column5 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.Column6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mnsMain.SuspendLayout();
            this.tlsMain.SuspendLayout();
            this.stbMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).BeginInit();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.Panel2.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            this.tlsParts.SuspendLayout();
            this.tlsSheets.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dtbParts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtbSheets)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picNesting)).BeginInit();
            this.SuspendLayout();
            // 
            // mnsMain
            // 
            this.mnsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.smiFile,
            this.smiNesting,
            this.smiOptions,
            this.smiHelp,
            this.toolStripMenuItem1,
            this.msiTimeNesting});
            this.mnsMain.Name = "mnsMain";
            // 
            // smiFile
            // 
            this.smiFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.smiNew,
            this.smiLoad,
            this.smiSave,
            this.smiSaveAs,
            this.toolStripSeparator1,
            this.smiExit});
            this.smiFile.Name = "smiFile";
            this.smiFile.Text = "&File";
            // 
            // smiNew
            // 
            this.smiNew.Image = Properties.Resources.New;
            this.smiNew.Name = "smiNew";
            this.smiNew.Text = "&New";
            this.smiNew.Click += new System.EventHandler(this.smiNew_Click);
            // 
            // smiLoad
            // 
            this.smiLoad.Image = Properties.Resources.open;
            this.smiLoad.Name = "smiLoad";
            this.smiLoad.Text = "&Open...";
            this.smiLoad.Click += new System.EventHandler(this.smiLoad_Click);
            // 
            // smiSave
            // 
            this.smiSave.Image = Properties.Resources.save;
            this.smiSave.Name = "smiSave";
            this.smiSave.Text = "&Save";
            this.smiSave.Click += new System.EventHandler(this.smiSave_Click);
            // 
            // smiSaveAs
            // 
            this.smiSaveAs.Image = Properties.Resources.saveas;
            this.smiSaveAs.Name = "smiSaveAs";
            this.smiSaveAs.Text = "Save &As...";
            this.smiSaveAs.Click += new System.EventHandler(this.smiSaveAs_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // smiExit
            // 
            this.smiExit.Image = Properties.Resources.exit;
            this.smiExit.Name = "smiExit";
            this.smiExit.Text = "E&xit";
            this.smiExit.Click += new System.EventHandler(this.smiExit_Click);
            // 
            // smiNesting
            // 
            this.smiNesting.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.smiOprimizeMode,
            this.smiOptimize,
            this.smiPrev,
            this.smiNext,
            this.toolStripSeparator2,
            this.smiStepBySTep,
            this.smiBest,
            this.smiPro,
            this.toolStripSeparator3,
            this.smiSaveSolution,
            this.smiSaveDxfSolution});
            this.smiNesting.Name = "smiNesting";
            this.smiNesting.Text = "&Nesting";
            // 
            // smiOprimizeMode
            // 
            this.smiOprimizeMode.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.smiOptAuto,
            this.smiOptSquare,
            this.smiOptShape});
            this.smiOprimizeMode.Image = Properties.Resources.auto;
            this.smiOprimizeMode.Name = "smiOprimizeMode";
            this.smiOprimizeMode.Text = "Optimization &mode";
            // 
            // smiOptAuto
            // 
            this.smiOptAuto.Image = Properties.Resources.auto;
            this.smiOptAuto.Name = "smiOptAuto";
            this.smiOptAuto.Tag = "-1";
            this.smiOptAuto.Text = "&Automatic";
            this.smiOptAuto.Click += new System.EventHandler(this.smiOptAuto_Click);
            // 
            // smiOptSquare
            // 
            this.smiOptSquare.Image = Properties.Resources.square;
            this.smiOptSquare.Name = "smiOptSquare";
            this.smiOptSquare.Tag = "0";
            this.smiOptSquare.Text = "&Rectangular";
            this.smiOptSquare.Click += new System.EventHandler(this.smiOptSquare_Click);
            // 
            // smiOptShape
            // 
            this.smiOptShape.Image = Properties.Resources.shape;
            this.smiOptShape.Name = "smiOptShape";
            this.smiOptShape.Tag = "1";
            this.smiOptShape.Text = "&True shape";
            this.smiOptShape.Click += new System.EventHandler(this.smiOptShape_Click);
            // 
            // smiOptimize
            // 
            this.smiOptimize.Image = Properties.Resources.StartNesting;
            this.smiOptimize.Name = "smiOptimize";
            this.smiOptimize.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.smiOptimize.Text = "&Optimize";
            this.smiOptimize.Click += new System.EventHandler(this.smiOptimize_Click);
            // 
            // smiPrev
            // 
            this.smiPrev.Image = Properties.Resources.prev;
            this.smiPrev.Name = "smiPrev";
            this.smiPrev.Text = "&Previous solution";
            this.smiPrev.Click += new System.EventHandler(this.smiPrev_Click);
            // 
            // smiNext
            // 
            this.smiNext.Image = Properties.Resources.next;
            this.smiNext.Name = "smiNext";
            this.smiNext.Text = "Ne&xt solution";
            this.smiNext.Click += new System.EventHandler(this.smiNext_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // smiStepBySTep
            // 
            this.smiStepBySTep.CheckOnClick = true;
            this.smiStepBySTep.Image = Properties.Resources.stepbystep;
            this.smiStepBySTep.Name = "smiStepBySTep";
            this.smiStepBySTep.Text = "&Step by step";
            this.smiStepBySTep.CheckedChanged += new System.EventHandler(this.smiStepBySTep_CheckedChanged);
            // 
            // smiBest
            // 
            this.smiBest.CheckOnClick = true;
            this.smiBest.Image = Properties.Resources.bestsolution;
            this.smiBest.Name = "smiBest";
            this.smiBest.Text = "&Best solution";
            this.smiBest.CheckedChanged += new System.EventHandler(this.smiBest_CheckedChanged);
            // 
            // smiPro
            // 
            this.smiPro.CheckOnClick = true;
            this.smiPro.Image = Properties.Resources.proplus;
            this.smiPro.Name = "smiPro";
            this.smiPro.Text = "P&ro";
            this.smiPro.CheckedChanged += new System.EventHandler(this.smiPro_CheckedChanged);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            // 
            // smiSaveSolution
            // 
            this.smiSaveSolution.Image = Properties.Resources.save2;
            this.smiSaveSolution.Name = "smiSaveSolution";
            this.smiSaveSolution.Text = "Save solution (&NSC)";
            this.smiSaveSolution.Click += new System.EventHandler(this.smiSaveSolution_Click);
            // 
            // smiSaveDxfSolution
            // 
            this.smiSaveDxfSolution.Image = Properties.Resources.saveDXFsolution;
            this.smiSaveDxfSolution.Name = "smiSaveDxfSolution";
            this.smiSaveDxfSolution.Text = "Save solution (&DXF)";
            this.smiSaveDxfSolution.Click += new System.EventHandler(this.smiSaveDxfSolution_Click);
            // 
            // smiOptions
            // 
            this.smiOptions.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.smiSettings,
            this.toolStripSeparator4,
            this.smiGrid,
            this.smiNumber,
            this.smiColor,
            this.smiTool,
            this.smiPlacePos});
            this.smiOptions.Name = "smiOptions";
            this.smiOptions.Text = "&Options";
            // 
            // smiSettings
            // 
            this.smiSettings.Image = Properties.Resources.gear;
            this.smiSettings.Name = "smiSettings";
            this.smiSettings.Text = "&Settings...";
            this.smiSettings.Click += new System.EventHandler(this.smiSettings_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            // 
            // smiGrid
            // 
            this.smiGrid.CheckOnClick = true;
            this.smiGrid.Image = Properties.Resources.grid;
            this.smiGrid.Name = "smiGrid";
            this.smiGrid.Text = "&Grid";
            this.smiGrid.Click += new System.EventHandler(this.smiGrid_Click);
            this.smiGrid.CheckedChanged += new System.EventHandler(this.smiGrid_CheckedChanged);
            // 
            // smiNumber
            // 
            this.smiNumber.CheckOnClick = true;
            this.smiNumber.Image = Properties.Resources.number;
            this.smiNumber.Name = "smiNumber";
            this.smiNumber.Text = "Part &numbers";
            this.smiNumber.Click += new System.EventHandler(this.smiNumber_Click);
            this.smiNumber.CheckedChanged += new System.EventHandler(this.smiNumber_CheckedChanged);
            // 
            // smiColor
            // 
            this.smiColor.CheckOnClick = true;
            this.smiColor.Image = Properties.Resources.colors;
            this.smiColor.Name = "smiColor";
            this.smiColor.Text = "&Colors";
            this.smiColor.Click += new System.EventHandler(this.smiColor_Click);
            this.smiColor.CheckedChanged += new System.EventHandler(this.smiColor_CheckedChanged);
            // 
            // smiTool
            // 
            this.smiTool.CheckOnClick = true;
            this.smiTool.Image = Properties.Resources.Tool;
            this.smiTool.Name = "smiTool";
            this.smiTool.Text = "&Tool outline";
            this.smiTool.Click += new System.EventHandler(this.smiTool_Click);
            this.smiTool.CheckedChanged += new System.EventHandler(this.smiTool_CheckedChanged);
            // 
            // smiPlacePos
            // 
            this.smiPlacePos.CheckOnClick = true;
            this.smiPlacePos.Image = Properties.Resources.position;
            this.smiPlacePos.Name = "smiPlacePos";
            this.smiPlacePos.Text = "&Placement positions";
            this.smiPlacePos.Click += new System.EventHandler(this.smiPlacePos_Click);
            this.smiPlacePos.CheckedChanged += new System.EventHandler(this.smiPlacePos_CheckedChanged);
            // 
            // smiHelp
            // 
            this.smiHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.smiAbout});
            this.smiHelp.Name = "smiHelp";
            this.smiHelp.Text = "&Help";
            // 
            // smiAbout
            // 
            this.smiAbout.Image = Properties.Resources.Help;
            this.smiAbout.Name = "smiAbout";
            this.smiAbout.Text = "&About...";
            this.smiAbout.Click += new System.EventHandler(this.smiAbout_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Enabled = false;
            this.toolStripMenuItem1.Image = Properties.Resources.timenesting;
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Text = "Time [s]:";
            // 
            // msiTimeNesting
            // 
            this.msiTimeNesting.MaxLength = 3;
            this.msiTimeNesting.Name = "msiTimeNesting";
            this.msiTimeNesting.Size = new System.Drawing.Size(40, 23);
            this.msiTimeNesting.Text = "30";
            this.msiTimeNesting.Validating += new System.ComponentModel.CancelEventHandler(this.msiTimeNesting_Validating);
            this.msiTimeNesting.Leave += new System.EventHandler(this.msiTimeNesting_Leave);
            // 
            // tlsMain
            // 
            this.tlsMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tlsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel6,
            this.btnLoad,
            this.btnSaveStatus,
            this.toolStripSeparator5,
            this.toolStripLabel7,
            this.btnOptimize,
            this.btnSettings,
            this.toolStripSeparator6,
            this.toolStripLabel8,
            this.btnGrid,
            this.btnNumber,
            this.btnColors,
            this.btnTool,
            this.btnPlacePos,
            this.btnPreview,
            this.toolStripSeparator7,
            this.toolStripLabel9,
            this.btnZoomAll});
            this.tlsMain.Name = "tlsMain";
            // 
            // toolStripLabel6
            // 
            this.toolStripLabel6.Name = "toolStripLabel6";
            this.toolStripLabel6.Text = "Project:";
            // 
            // btnLoad
            // 
            this.btnLoad.Image = Properties.Resources.open;
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Text = "Open";
            this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
            // 
            // btnSaveStatus
            // 
            this.btnSaveStatus.Image = Properties.Resources.save;
            this.btnSaveStatus.Name = "btnSaveStatus";
            this.btnSaveStatus.Text = "Save";
            this.btnSaveStatus.Click += new System.EventHandler(this.btnSaveStatus_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            // 
            // toolStripLabel7
            // 
            this.toolStripLabel7.Name = "toolStripLabel7";
            this.toolStripLabel7.Text = "Nesting:";
            // 
            // btnOptimize
            // 
            this.btnOptimize.Image = Properties.Resources.optimize;
            this.btnOptimize.Name = "btnOptimize";
            this.btnOptimize.Text = "Optimize";
            this.btnOptimize.Click += new System.EventHandler(this.btnOptimize_Click);
            // 
            // btnSettings
            // 
            this.btnSettings.Image = Properties.Resources.gear;
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.Text = "Settings";
            this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            // 
            // toolStripLabel8
            // 
            this.toolStripLabel8.Name = "toolStripLabel8";
            this.toolStripLabel8.Text = "View:";
            // 
            // btnGrid
            // 
            this.btnGrid.Image = Properties.Resources.grid;
            this.btnGrid.Name = "btnGrid";
            this.btnGrid.Text = "Grid";
            this.btnGrid.Click += new System.EventHandler(this.btnGrid_Click);
            // 
            // btnNumber
            // 
            this.btnNumber.Image = Properties.Resources.number;
            this.btnNumber.Name = "btnNumber";
            this.btnNumber.Text = "Numbers";
            this.btnNumber.Click += new System.EventHandler(this.btnNumber_Click);
            // 
            // btnColors
            // 
            this.btnColors.Image = Properties.Resources.colors;
            this.btnColors.Name = "btnColors";
            this.btnColors.Text = "Colors";
            this.btnColors.Click += new System.EventHandler(this.btnColors_Click);
            // 
            // btnTool
            // 
            this.btnTool.Image = Properties.Resources.Tool;
            this.btnTool.Name = "btnTool";
            this.btnTool.Text = "Tool";
            this.btnTool.Click += new System.EventHandler(this.btnTool_Click);
            // 
            // btnPlacePos
            // 
            this.btnPlacePos.Image = Properties.Resources.position;
            this.btnPlacePos.Name = "btnPlacePos";
            this.btnPlacePos.Text = "Positions";
            this.btnPlacePos.Click += new System.EventHandler(this.btnPlacePos_Click);
            // 
            // btnPreview
            // 
            this.btnPreview.Image = Properties.Resources.preview;
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.Text = "Preview";
            this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);
            this.btnPreview.CheckedChanged += new System.EventHandler(this.btnPreview_CheckedChanged);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            // 
            // toolStripLabel9
            // 
            this.toolStripLabel9.Name = "toolStripLabel9";
            this.toolStripLabel9.Text = "Zoom:";
            // 
            // btnZoomAll
            // 
            this.btnZoomAll.Image = Properties.Resources.zoomall;
            this.btnZoomAll.Name = "btnZoomAll";
            this.btnZoomAll.Text = "Zoom all";
            this.btnZoomAll.Click += new System.EventHandler(this.btnZoomAll_Click);
            // 
            // stbMain
            // 
            this.stbMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblStatus,
            this.staSquareOn,
            this.staTrueShapeOn,
            this.lblUnit,
            this.lblSolution,
            this.tCoordinate});
            this.stbMain.Name = "stbMain";
            // 
            // lblStatus
            // 
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Spring = true;
            this.lblStatus.Text = "";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // staSquareOn
            // 
            this.staSquareOn.Image = Properties.Resources.SquareLicence;
            this.staSquareOn.Name = "staSquareOn";
            this.staSquareOn.Text = "Rectangular";
            this.staSquareOn.Visible = false;
            // 
            // staTrueShapeOn
            // 
            this.staTrueShapeOn.Image = Properties.Resources.ShapeLicence;
            this.staTrueShapeOn.Name = "staTrueShapeOn";
            this.staTrueShapeOn.Text = "True shape";
            this.staTrueShapeOn.Visible = false;
            // 
            // lblUnit
            // 
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Text = "[mm]";
            // 
            // lblSolution
            // 
            this.lblSolution.Name = "lblSolution";
            this.lblSolution.Text = "";
            // 
            // tCoordinate
            // 
            this.tCoordinate.Name = "tCoordinate";
            this.tCoordinate.Text = "";
            // 
            // tlsParts
            // 
            this.tlsParts.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tlsParts.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1,
            this.lblPartChanged,
            this.toolStripLabel2,
            this.btnAddP,
            this.btnRemoveP,
            this.btnEditP,
            this.btnClearP,
            this.toolStripLabel3,
            this.btnUp,
            this.btnDown,
            this.toolStripLabel10,
            this.btnImportMulty});
            this.tlsParts.Name = "tlsParts";
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Text = "Parts";
            // 
            // lblPartChanged
            // 
            this.lblPartChanged.ForeColor = System.Drawing.Color.Red;
            this.lblPartChanged.Image = Properties.Resources.cahnged;
            this.lblPartChanged.Name = "lblPartChanged";
            this.lblPartChanged.Text = "*";
            this.lblPartChanged.ToolTipText = "Parts changed";
            this.lblPartChanged.Visible = false;
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Text = " ";
            // 
            // btnAddP
            // 
            this.btnAddP.Image = Properties.Resources.Add;
            this.btnAddP.Name = "btnAddP";
            this.btnAddP.Text = "Add";
            this.btnAddP.Click += new System.EventHandler(this.btnAddP_Click);
            // 
            // btnRemoveP
            // 
            this.btnRemoveP.Image = Properties.Resources.delete;
            this.btnRemoveP.Name = "btnRemoveP";
            this.btnRemoveP.Text = "Remove";
            this.btnRemoveP.Click += new System.EventHandler(this.btnRemoveP_Click);
            // 
            // btnEditP
            // 
            this.btnEditP.Image = Properties.Resources.drawPath;
            this.btnEditP.Name = "btnEditP";
            this.btnEditP.Text = "Shape";
            this.btnEditP.Click += new System.EventHandler(this.btnEditP_Click);
            // 
            // btnClearP
            // 
            this.btnClearP.Image = Properties.Resources.deleteLines;
            this.btnClearP.Name = "btnClearP";
            this.btnClearP.Text = "Clear";
            this.btnClearP.Click += new System.EventHandler(this.btnClearP_Click);
            // 
            // toolStripLabel3
            // 
            this.toolStripLabel3.Name = "toolStripLabel3";
            this.toolStripLabel3.Text = " ";
            // 
            // btnUp
            // 
            this.btnUp.Image = Properties.Resources.up;
            this.btnUp.Name = "btnUp";
            this.btnUp.Text = "Up";
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // btnDown
            // 
            this.btnDown.Image = Properties.Resources.down;
            this.btnDown.Name = "btnDown";
            this.btnDown.Text = "Down";
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // toolStripLabel10
            // 
            this.toolStripLabel10.Name = "toolStripLabel10";
            this.toolStripLabel10.Text = " ";
            // 
            // btnImportMulty
            // 
            this.btnImportMulty.Image = Properties.Resources.drawPathMulty;
            this.btnImportMulty.Name = "btnImportMulty";
            this.btnImportMulty.Text = "Import";
            this.btnImportMulty.ToolTipText = "Import CAD files";
            this.btnImportMulty.Visible = false;
            this.btnImportMulty.Click += new System.EventHandler(this.btnImportMulty_Click);
            // 
            // tlsSheets
            // 
            this.tlsSheets.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tlsSheets.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel4,
            this.lblSheetChanged,
            this.toolStripLabel5,
            this.btnAddS,
            this.btnRemoveS,
            this.btnEditS,
            this.btnClearS,
            this.toolStripLabel11,
            this.btnUpS,
            this.btnDownS,
            this.toolStripLabel12});
            this.tlsSheets.Name = "tlsSheets";
            // 
            // toolStripLabel4
            // 
            this.toolStripLabel4.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.toolStripLabel4.Name = "toolStripLabel4";
            this.toolStripLabel4.Text = "Sheets";
            // 
            // lblSheetChanged
            // 
            this.lblSheetChanged.ForeColor = System.Drawing.Color.Red;
            this.lblSheetChanged.Image = Properties.Resources.cahnged;
            this.lblSheetChanged.Name = "lblSheetChanged";
            this.lblSheetChanged.Text = "*";
            this.lblSheetChanged.ToolTipText = "Sheets changed";
            this.lblSheetChanged.Visible = false;
            // 
            // toolStripLabel5
            // 
            this.toolStripLabel5.Name = "toolStripLabel5";
            this.toolStripLabel5.Text = " ";
            // 
            // btnAddS
            // 
            this.btnAddS.Image = Properties.Resources.Add;
            this.btnAddS.Name = "btnAddS";
            this.btnAddS.Text = "Add";
            this.btnAddS.Click += new System.EventHandler(this.btnAddS_Click);
            // 
            // btnRemoveS
            // 
            this.btnRemoveS.Image = Properties.Resources.delete;
            this.btnRemoveS.Name = "btnRemoveS";
            this.btnRemoveS.Text = "Remove";
            this.btnRemoveS.Click += new System.EventHandler(this.btnRemoveS_Click);
            // 
            // btnEditS
            // 
            this.btnEditS.Image = Properties.Resources.drawPath;
            this.btnEditS.Name = "btnEditS";
            this.btnEditS.Text = "Shape";
            this.btnEditS.Click += new System.EventHandler(this.btnEditS_Click);
            // 
            // btnClearS
            // 
            this.btnClearS.Image = Properties.Resources.deleteLines;
            this.btnClearS.Name = "btnClearS";
            this.btnClearS.Text = "Clear";
            this.btnClearS.Click += new System.EventHandler(this.btnClearS_Click);
            // 
            // toolStripLabel11
            // 
            this.toolStripLabel11.Name = "toolStripLabel11";
            this.toolStripLabel11.Text = " ";
            // 
            // btnUpS
            // 
            this.btnUpS.Image = Properties.Resources.up;
            this.btnUpS.Name = "btnUpS";
            this.btnUpS.Text = "Up";
            this.btnUpS.Click += new System.EventHandler(this.btnUpS_Click);
            // 
            // btnDownS
            // 
            this.btnDownS.Image = Properties.Resources.down;
            this.btnDownS.Name = "btnDownS";
            this.btnDownS.Text = "Down";
            this.btnDownS.Click += new System.EventHandler(this.btnDownS_Click);
            // 
            // toolStripLabel12
            // 
            this.toolStripLabel12.Name = "toolStripLabel12";
            this.toolStripLabel12.Text = " ";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer3);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new System.Drawing.Size(1264, 660);
            this.splitContainer1.SplitterDistance = 620;
            // 
            // splitContainer3
            // 
            this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer3.Name = "splitContainer3";
            this.splitContainer3.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer3.Panel1
            // 
            this.splitContainer3.Panel1.Controls.Add(this.dtbParts);
            this.splitContainer3.Panel1.Controls.Add(this.tlsParts);
            // 
            // splitContainer3.Panel2
            // 
            this.splitContainer3.Panel2.Controls.Add(this.dtbSheets);
            this.splitContainer3.Panel2.Controls.Add(this.tlsSheets);
            this.splitContainer3.Size = new System.Drawing.Size(620, 660);
            this.splitContainer3.SplitterDistance = 390;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.tableLayoutPanel1);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.treResults);
            this.splitContainer2.Size = new System.Drawing.Size(640, 660);
            this.splitContainer2.SplitterDistance = 400;
            // 
            // dtbParts
            // 
            this.dtbParts.AllowUserToAddRows = false;
            this.dtbParts.AllowUserToDeleteRows = false;
            this.dtbParts.AllowUserToResizeRows = false;
            this.dtbParts.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dtbParts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dtbParts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column20,
            this.Column21,
            this.Column8,
            this.Column9,
            this.Column26,
            this.Column10,
            this.Column11,
            this.Column24,
            this.Column12,
            this.Column13,
            this.Column14,
            this.Column15,
            this.Column16,
            this.Column17,
            this.Column18,
            this.Column19,
            this.Column22});
            this.dtbParts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dtbParts.MultiSelect = false;
            this.dtbParts.Name = "dtbParts";
            this.dtbParts.RowHeadersWidth = 44;
            this.dtbParts.RowTemplate.DefaultCellStyle.Font = new System.Drawing.Font("Arial", 8.25F);
            this.dtbParts.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dtbParts_RowsAdded);
            this.dtbParts.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.dtbParts_RowsRemoved);
            this.dtbParts.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dtbParts_CellValueChanged);
            this.dtbParts.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dtbParts_CellPainting);
            this.dtbParts.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.dtbParts_RowPostPaint);
            this.dtbParts.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dtbParts_CellContentClick);
            this.dtbParts.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dtbParts_CellDoubleClick);
            this.dtbParts.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dtbParts_CellValidating);
            this.dtbParts.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dtbParts_CellEndEdit);
            this.dtbParts.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dtbParts_RowEnter);
            this.dtbParts.ColumnHeaderMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dtbParts_ColumnHeaderMouseDoubleClick);
            this.dtbParts.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dtbParts_CellMouseEnter);
            this.dtbParts.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dtbParts_CellMouseLeave);
            // 
            // Column20
            // 
            this.Column20.HeaderText = "On";
            this.Column20.Name = "Column20";
            this.Column20.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column20.Width = 36;
            // 
            // Column21
            // 
            this.Column21.HeaderText = "Shape";
            this.Column21.Name = "colGeos";
            this.Column21.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column21.Width = 44;
            // 
            // Column8
            // 
            this.Column8.HeaderText = "Width";
            this.Column8.Name = "colWidth";
            this.Column8.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column8.Width = 70;
            // 
            // Column9
            // 
            this.Column9.HeaderText = "Height";
            this.Column9.Name = "colHeigth";
            this.Column9.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column9.Width = 70;
            // 
            // Column26
            // 
            this.Column26.HeaderText = "Depth";
            this.Column26.Name = "Column26";
            this.Column26.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column26.Width = 50;
            // 
            // Column10
            // 
            this.Column10.HeaderText = "Qty";
            this.Column10.Name = "Column10";
            this.Column10.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column10.Width = 44;
            // 
            // Column11
            // 
            this.Column11.HeaderText = "Qty max";
            this.Column11.Name = "Column11";
            this.Column11.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column11.Width = 54;
            // 
            // Column24
            // 
            this.Column24.HeaderText = "Nested";
            this.Column24.Name = "colNumPiece";
            this.Column24.ReadOnly = true;
            this.Column24.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column24.Width = 50;
            // 
            // Column12
            // 
            this.Column12.HeaderText = "Material";
            this.Column12.Name = "Column12";
            this.Column12.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column12.Width = 56;
            // 
            // Column13
            // 
            this.Column13.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Column13.HeaderText = "Grain";
            this.Column13.Items.AddRange(new object[] {
            "NO",
            "VERTICAL",
            "HORIZONTAL"});
            this.Column13.Name = "Column13";
            this.Column13.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column13.Width = 90;
            // 
            // Column14
            // 
            this.Column14.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Column14.HeaderText = "Rotation";
            this.Column14.Items.AddRange(new object[] {
            "NO",
            "90°",
            "ANY"});
            this.Column14.Name = "Column14";
            this.Column14.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column14.Width = 70;
            // 
            // Column15
            // 
            this.Column15.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Column15.HeaderText = "Mirror";
            this.Column15.Items.AddRange(new object[] {
            "NO",
            "X",
            "Y",
            "XY"});
            this.Column15.Name = "Column15";
            this.Column15.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column15.Width = 60;
            // 
            // Column16
            // 
            this.Column16.HeaderText = "Priority";
            this.Column16.Name = "Column16";
            this.Column16.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column16.Width = 50;
            // 
            // Column17
            // 
            this.Column17.HeaderText = "Island";
            this.Column17.Name = "Column17";
            this.Column17.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column17.Width = 44;
            // 
            // Column18
            // 
            this.Column18.HeaderText = "Cluster";
            this.Column18.Name = "Column18";
            this.Column18.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column18.Width = 48;
            // 
            // Column19
            // 
            this.Column19.HeaderText = "Grid";
            this.Column19.Name = "Column19";
            this.Column19.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column19.Width = 40;
            // 
            // Column22
            // 
            this.Column22.HeaderText = "Parent";
            this.Column22.Name = "Column22";
            this.Column22.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column22.Width = 50;
            // 
            // dtbSheets
            // 
            this.dtbSheets.AllowUserToAddRows = false;
            this.dtbSheets.AllowUserToDeleteRows = false;
            this.dtbSheets.AllowUserToResizeRows = false;
            this.dtbSheets.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dtbSheets.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dtbSheets.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column7,
            this.Column23,
            this.Column1,
            this.Column2,
            this.Column27,
            this.Column3,
            this.Column25,
            this.Column4,
            this.Column5,
            this.Column6});
            this.dtbSheets.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dtbSheets.MultiSelect = false;
            this.dtbSheets.Name = "dtbSheets";
            this.dtbSheets.RowHeadersWidth = 44;
            this.dtbSheets.RowTemplate.DefaultCellStyle.Font = new System.Drawing.Font("Arial", 8.25F);
            this.dtbSheets.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dtbSheets_RowsAdded);
            this.dtbSheets.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dtbSheets_CellValueChanged);
            this.dtbSheets.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dtbSheets_CellPainting);
            this.dtbSheets.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.dtbSheets_RowPostPaint);
            this.dtbSheets.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dtbSheets_CellContentClick);
            this.dtbSheets.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dtbSheets_CellDoubleClick);
            this.dtbSheets.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dtbSheets_CellValidating);
            this.dtbSheets.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dtbSheets_CellEndEdit);
            this.dtbSheets.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dtbSheets_RowEnter);
            this.dtbSheets.ColumnHeaderMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dtbSheets_ColumnHeaderMouseDoubleClick);
            this.dtbSheets.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dtbSheets_CellMouseEnter);
            this.dtbSheets.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dtbSheets_CellMouseLeave);
            // 
            // Column7
            // 
            this.Column7.HeaderText = "On";
            this.Column7.Name = "Column7";
            this.Column7.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column7.Width = 36;
            // 
            // Column23
            // 
            this.Column23.HeaderText = "Shape";
            this.Column23.Name = "Column23";
            this.Column23.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column23.Width = 44;
            // 
            // Column1
            // 
            this.Column1.HeaderText = "Width";
            this.Column1.Name = "Column1";
            this.Column1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column1.Width = 70;
            // 
            // Column2
            // 
            this.Column2.HeaderText = "Height";
            this.Column2.Name = "Column2";
            this.Column2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column2.Width = 70;
            // 
            // Column27
            // 
            this.Column27.HeaderText = "Depth";
            this.Column27.Name = "Column27";
            this.Column27.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column27.Width = 50;
            // 
            // Column3
            // 
            this.Column3.HeaderText = "Qty";
            this.Column3.Name = "Column3";
            this.Column3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column3.Width = 44;
            // 
            // Column25
            // 
            this.Column25.HeaderText = "Used";
            this.Column25.Name = "colNumStock";
            this.Column25.ReadOnly = true;
            this.Column25.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column25.Width = 50;
            // 
            // Column4
            // 
            this.Column4.HeaderText = "Material";
            this.Column4.Name = "Column4";
            this.Column4.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column4.Width = 56;
            // 
            // Column5
            // 
            this.Column5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Column5.HeaderText = "Grain";
            this.Column5.Items.AddRange(new object[] {
            "NO",
            "VERTICAL",
            "HORIZONTAL"});
            this.Column5.Name = "Column5";
            this.Column5.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column5.Width = 90;
            // 
            // Column6
            // 
            this.Column6.HeaderText = "Priority";
            this.Column6.Name = "Column6";
            this.Column6.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column6.Width = 50;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.picNesting, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblInfo, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            // 
            // picNesting
            // 
            this.picNesting.BackColor = System.Drawing.Color.White;
            this.picNesting.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picNesting.Name = "picNesting";
            this.picNesting.TabStop = false;
            this.picNesting.Paint += new System.Windows.Forms.PaintEventHandler(this.picNesting_Paint);
            this.picNesting.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picNesting_MouseDown);
            this.picNesting.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picNesting_MouseMove);
            this.picNesting.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picNesting_MouseUp);
            this.picNesting.SizeChanged += new System.EventHandler(this.picNesting_SizeChanged);
            // 
            // lblInfo
            // 
            this.lblInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfo.Paint += new System.Windows.Forms.PaintEventHandler(this.lblInfo_Paint);
            // 
            // treResults
            // 
            this.treResults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treResults.HideSelection = false;
            this.treResults.Name = "treResults";
            this.treResults.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treResults_BeforeExpand);
            this.treResults.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treResults_AfterSelect);
            this.treResults.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treResults_NodeMouseClick);
            // 
            // imgHeaders
            // 
            this.imgHeaders.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imgHeaders.ImageSize = new System.Drawing.Size(16, 16);
            // 
            // dlgOpen
            // 
            this.dlgOpen.DefaultExt = "pro";
            this.dlgOpen.Filter = "Project files (*.pro)|*.pro|All files (*.*)|*.*";
            // 
            // dlgSave
            // 
            this.dlgSave.DefaultExt = "pro";
            this.dlgSave.Filter = "Project files (*.pro)|*.pro|All files (*.*)|*.*";
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1264, 760);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.tlsMain);
            this.Controls.Add(this.stbMain);
            this.Controls.Add(this.mnsMain);
            this.Font = new System.Drawing.Font("Arial", 8.25F);
            this.MainMenuStrip = this.mnsMain;
            this.MinimumSize = new System.Drawing.Size(800, 500);
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "CyraDor";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.mnsMain.ResumeLayout(false);
            this.mnsMain.PerformLayout();
            this.tlsMain.ResumeLayout(false);
            this.tlsMain.PerformLayout();
            this.stbMain.ResumeLayout(false);
            this.stbMain.PerformLayout();
            this.tlsParts.ResumeLayout(false);
            this.tlsParts.PerformLayout();
            this.tlsSheets.ResumeLayout(false);
            this.tlsSheets.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dtbParts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtbSheets)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picNesting)).EndInit();
            this.splitContainer3.Panel1.ResumeLayout(false);
            this.splitContainer3.Panel1.PerformLayout();
            this.splitContainer3.Panel2.ResumeLayout(false);
            this.splitContainer3.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).EndInit();
            this.splitContainer3.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel1.PerformLayout();
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolStripMenuItem smiAbout;

        // Campi di inserimento di fogli e pezzi usati da frmMain.Entry (mnuAdd*, mnuEdit*): questa
        // finestra inserisce fogli e pezzi dalle griglie, per cui non li crea.
        private System.Windows.Forms.CheckBox chkFisrt;
        private System.Windows.Forms.CheckBox chkLast;
        private System.Windows.Forms.CheckBox UpFeedDnied;
        private System.Windows.Forms.CheckBox UpRotateDenied;
        private System.Windows.Forms.CheckBox chkReverse;
        private System.Windows.Forms.CheckBox txtRFAllowed;
        private System.Windows.Forms.CheckBox chkRotateAllow;
        private System.Windows.Forms.CheckBox MirrorHorDeny;
        private System.Windows.Forms.CheckBox MirrorVerDeny;
        private System.Windows.Forms.CheckBox chkUseShap;
        private System.Windows.Forms.TextBox txtMaterial;
        private System.Windows.Forms.TextBox txtThickness;
        private System.Windows.Forms.TextBox txtGrain;
        private System.Windows.Forms.TextBox txtGrainXGap;
        private System.Windows.Forms.TextBox txtGrainYGap;
        private System.Windows.Forms.TextBox txtProcess;
        private System.Windows.Forms.TextBox txtPPriority;
        private System.Windows.Forms.TextBox txtPartID;
        private System.Windows.Forms.TextBox txtAPriority;
        private System.Windows.Forms.TextBox txtPieceHad;
        private System.Windows.Forms.TextBox txtOverMaterialAllowed;
        private System.Windows.Forms.ComboBox cmbGrainType;
    }
}
