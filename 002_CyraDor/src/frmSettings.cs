/*
 * Presents a modal settings dialog over the shared CommonSet.mNestingEOM object. On Load, each
 * stored setting is copied into a control on one of four tab pages, and out-of-range numbers are
 * replaced by a fixed fallback. On OK, IniSettings is called with the unit flag, each control is
 * compared with its stored value to build bChangedCfg, then every value is written back and
 * EndSettings is called before the dialog closes with DialogResult.OK. Cancel only sets
 * DialogResult.Cancel and leaves the shared object as it was. The outer-margin box drives the four
 * side margins through its ValueChanged handler, so the order in which Load fills the margins
 * matters.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CyraDor
{
    /// <summary>
    /// Settings dialog whose only lasting outputs are the fields of CommonSet.mNestingEOM and the
    /// bChangedCfg flag, which the caller reads after the dialog closes.
    /// </summary>
    public class frmSettings : Form
    {
        /// <summary>
        /// Set during OK when at least one compared setting differs from its stored value. It
        /// starts false and is only ever OR-ed, so once true it stays true for the life of this
        /// form instance, even across repeated OK clicks; Cancel leaves it unchanged.
        /// </summary>
        internal bool bChangedCfg = false;

        /// <summary>
        /// InitializeComponent builds the controls and hooks up Load, OK, Cancel and the
        /// outer-margin handler; no setting is read until Load fires.
        /// </summary>
        public frmSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs when the form is first shown and copies each stored setting into its control. A
        /// NumericUpDown rejects a Value outside Minimum..Maximum, so most numbers are first tested
        /// against the control's range. Out-of-range values become a fixed fallback rather than the
        /// nearest bound.
        /// </summary>
        private void frmSettings_Load(object sender, EventArgs e)
        {
            // Out of range on either side gives 0.1; for example, a stored resolution above
            // Maximum shows 0.1, not Maximum.
            if (Convert.ToDecimal(CommonSet.mNestingEOM.MinResolution) < this.nMinResolution.Minimum)
                this.nMinResolution.Value = 0.1M;
            else if (Convert.ToDecimal(CommonSet.mNestingEOM.MinResolution) > this.nMinResolution.Maximum)
                this.nMinResolution.Value = 0.1M;
            else
                this.nMinResolution.Value = Convert.ToDecimal(CommonSet.mNestingEOM.MinResolution);

            // Unlike the other numbers, CutterDiameter is clamped: a value below Minimum shows
            // Minimum, and a value above Maximum shows Maximum.
            if (Convert.ToDecimal(CommonSet.mNestingEOM.CutterDiameter) < this.nCutterDiameter.Minimum)
                this.nCutterDiameter.Value = this.nCutterDiameter.Minimum;
            else if (Convert.ToDecimal(CommonSet.mNestingEOM.CutterDiameter) > this.nCutterDiameter.Maximum)
                this.nCutterDiameter.Value = this.nCutterDiameter.Maximum;
            else
                this.nCutterDiameter.Value = Convert.ToDecimal(CommonSet.mNestingEOM.CutterDiameter);

            this.cOverrunPlygon.Checked = CommonSet.mNestingEOM.OverrunPolygon;

            // Same rule as the resolution: out of range on either side shows 0.1.
            if (Convert.ToDecimal(CommonSet.mNestingEOM.OverrunSecurity) < this.nOverrunSecurity.Minimum)
                this.nOverrunSecurity.Value = 0.1M;
            else if (Convert.ToDecimal(CommonSet.mNestingEOM.OverrunSecurity) > this.nOverrunSecurity.Maximum)
                this.nOverrunSecurity.Value = 0.1M;
            else
                this.nOverrunSecurity.Value = Convert.ToDecimal(CommonSet.mNestingEOM.OverrunSecurity);

            this.cOverrunSheet.Checked = CommonSet.mNestingEOM.OverrunSheet;

            // The fallback here is 2.5 on both sides; SolutionExpected below follows the same
            // pattern with 75.
            if (Convert.ToDecimal(CommonSet.mNestingEOM.SolutionMaxScrap) < this.nSolutionMaxScrap.Minimum)
                this.nSolutionMaxScrap.Value = 2.5M;
            else if (Convert.ToDecimal(CommonSet.mNestingEOM.SolutionMaxScrap) > this.nSolutionMaxScrap.Maximum)
                this.nSolutionMaxScrap.Value = 2.5M;
            else
                this.nSolutionMaxScrap.Value = Convert.ToDecimal(CommonSet.mNestingEOM.SolutionMaxScrap);

            if (Convert.ToDecimal(CommonSet.mNestingEOM.SolutionExpected) < this.nSolutionExpected.Minimum)
                this.nSolutionExpected.Value = 75;
            else if (Convert.ToDecimal(CommonSet.mNestingEOM.SolutionExpected) > this.nSolutionExpected.Maximum)
                this.nSolutionExpected.Value = 75;
            else
                this.nSolutionExpected.Value = Convert.ToDecimal(CommonSet.mNestingEOM.SolutionExpected);

            // Boolean settings map directly onto checkboxes and need no range test.
            this.cExtraFiller.Checked = CommonSet.mNestingEOM.ExtraFiller;
            this.cUseOrderPart.Checked = CommonSet.mNestingEOM.UseOrderPart;
            this.cUseOrderSheet.Checked = CommonSet.mNestingEOM.UseOrderSheet;
            this.cMatchType.Checked = CommonSet.mNestingEOM.MatchType;
            this.cMatchColor.Checked = CommonSet.mNestingEOM.MatchColor;

            // Only Unit == 1 checks the box; any other stored value shows unchecked, and OK then
            // passes 0 to IniSettings.
            this.cUnit.Checked = CommonSet.mNestingEOM.Unit == 1;
            this.cRctMinimize.Checked = CommonSet.mNestingEOM.RctMinimize;

            // The outer box shows a single value only when top equals bottom and left equals
            // right, and that value is MarginTop, so top 5, bottom 5, left 3, right 3 still shows
            // 5. Otherwise it shows 0.
            if (CommonSet.mNestingEOM.MarginTop.Equals(CommonSet.mNestingEOM.MarginBottom) &&
                CommonSet.mNestingEOM.MarginLeft.Equals(CommonSet.mNestingEOM.MarginRight))
            {
                // Assigning nMarginOuter can raise ValueChanged, which copies the value into all
                // four side boxes. That is why the four sides are loaded after this block, each
                // one restoring its own stored value.
                if (Convert.ToDecimal(CommonSet.mNestingEOM.MarginTop) < this.nMarginOuter.Minimum)
                    this.nMarginOuter.Value = 0;
                else if (Convert.ToDecimal(CommonSet.mNestingEOM.MarginTop) > this.nMarginOuter.Maximum)
                    this.nMarginOuter.Value = 0;
                else
                    this.nMarginOuter.Value = Convert.ToDecimal(CommonSet.mNestingEOM.MarginTop);
            }
            else
                this.nMarginOuter.Value = Convert.ToDecimal(0);

            // The left, right, bottom, top and inner margins each fall back to 0 when outside
            // their control's range.
            if (Convert.ToDecimal(CommonSet.mNestingEOM.MarginLeft) < this.nMarginLeft.Minimum)
                this.nMarginLeft.Value = 0;
            else if (Convert.ToDecimal(CommonSet.mNestingEOM.MarginLeft) > this.nMarginLeft.Maximum)
                this.nMarginLeft.Value = 0;
            else
                this.nMarginLeft.Value = Convert.ToDecimal(CommonSet.mNestingEOM.MarginLeft);

            if (Convert.ToDecimal(CommonSet.mNestingEOM.MarginRight) < this.nMarginRight.Minimum)
                this.nMarginRight.Value = 0;
            else if (Convert.ToDecimal(CommonSet.mNestingEOM.MarginRight) > this.nMarginRight.Maximum)
                this.nMarginRight.Value = 0;
            else
                this.nMarginRight.Value = Convert.ToDecimal(CommonSet.mNestingEOM.MarginRight);

            if (Convert.ToDecimal(CommonSet.mNestingEOM.MarginBottom) < this.nMarginBottom.Minimum)
                this.nMarginBottom.Value = 0;
            else if (Convert.ToDecimal(CommonSet.mNestingEOM.MarginBottom) > this.nMarginBottom.Maximum)
                this.nMarginBottom.Value = 0;
            else
                this.nMarginBottom.Value = Convert.ToDecimal(CommonSet.mNestingEOM.MarginBottom);

            if (Convert.ToDecimal(CommonSet.mNestingEOM.MarginTop) < this.nMarginTop.Minimum)
                this.nMarginTop.Value = 0;
            else if (Convert.ToDecimal(CommonSet.mNestingEOM.MarginTop) > this.nMarginTop.Maximum)
                this.nMarginTop.Value = 0;
            else
                this.nMarginTop.Value = Convert.ToDecimal(CommonSet.mNestingEOM.MarginTop);

            if (Convert.ToDecimal(CommonSet.mNestingEOM.MarginInner) < this.nMarginInner.Minimum)
                this.nMarginInner.Value = 0;
            else if (Convert.ToDecimal(CommonSet.mNestingEOM.MarginInner) > this.nMarginInner.Maximum)
                this.nMarginInner.Value = 0;
            else
                this.nMarginInner.Value = Convert.ToDecimal(CommonSet.mNestingEOM.MarginInner);

            // Each radio button is set from an equality test, so a Direction other than 0 or 1
            // leaves both unchecked. OK would then save it as 1, since only rbHorizzontal maps to
            // 0.
            this.rbHorizzontal.Checked = CommonSet.mNestingEOM.Direction == 0;
            this.rbVertical.Checked = CommonSet.mNestingEOM.Direction == 1;
            // Corner codes are 0 lower-left, 1 upper-left, 2 lower-right and 3 upper-right. An
            // unknown code leaves all four unchecked, which OK saves as 3.
            this.rbCornerLL.Checked = CommonSet.mNestingEOM.Corner == 0;
            this.rbCornerUL.Checked = CommonSet.mNestingEOM.Corner == 1;
            this.rbCornerLR.Checked = CommonSet.mNestingEOM.Corner == 2;
            this.rbCornerUR.Checked = CommonSet.mNestingEOM.Corner == 3;

            // PartSortMode 0 is decreasing area and 1 is increasing area; OK saves anything other
            // than 0 as 1.
            this.rbOrderByDecreaseArea.Checked = CommonSet.mNestingEOM.PartSortMode == 0;
            this.rbOrderByIncreaseArea.Checked = CommonSet.mNestingEOM.PartSortMode == 1;

            // A rotation step outside the control's range falls back to 10.0.
            if (Convert.ToDecimal(CommonSet.mNestingEOM.StepAngle) < this.nStepAngle.Minimum)
                this.nStepAngle.Value = (decimal)(10.0);
            else if (Convert.ToDecimal(CommonSet.mNestingEOM.StepAngle) > this.nStepAngle.Maximum)
                this.nStepAngle.Value = (decimal)(10.0);
            else
                this.nStepAngle.Value = Convert.ToDecimal(CommonSet.mNestingEOM.StepAngle);

            this.cPartInHole.Checked = CommonSet.mNestingEOM.PartInHole;
            this.cPartInHoleMulti.Checked = CommonSet.mNestingEOM.PartInHoleMulti;
            this.cPartInHoleBefore.Checked = CommonSet.mNestingEOM.PartInHoleBefore;

            this.cAutomaticCluster.Checked = CommonSet.mNestingEOM.AutomaticCluster;

            // Outside their controls' ranges, the cluster thresholds fall back to 95.0 (absolute)
            // and 75.0 (expected).
            if (Convert.ToDecimal(CommonSet.mNestingEOM.ClustersAbsolute) < this.nClustersAbsolute.Minimum)
                this.nClustersAbsolute.Value = (decimal)(95.0);
            else if (Convert.ToDecimal(CommonSet.mNestingEOM.ClustersAbsolute) > this.nClustersAbsolute.Maximum)
                this.nClustersAbsolute.Value = (decimal)(95.0);
            else
                this.nClustersAbsolute.Value = Convert.ToDecimal(CommonSet.mNestingEOM.ClustersAbsolute);

            if (Convert.ToDecimal(CommonSet.mNestingEOM.ClustersExpected) < this.nClustersExpected.Minimum)
                this.nClustersExpected.Value = (decimal)(75.0);
            else if (Convert.ToDecimal(CommonSet.mNestingEOM.ClustersExpected) > this.nClustersExpected.Maximum)
                this.nClustersExpected.Value = (decimal)(75.0);
            else
                this.nClustersExpected.Value = Convert.ToDecimal(CommonSet.mNestingEOM.ClustersExpected);

            this.cAutomaticGrid.Checked = CommonSet.mNestingEOM.AutomaticGrid;
            this.cExploreConcave.Checked = CommonSet.mNestingEOM.ExploreConcave;

            // Only negative values are replaced here, with 1; the control's Minimum and Maximum
            // are not consulted.
            if (Convert.ToDecimal(CommonSet.mNestingEOM.ConcaveDimension) < 0)
                this.nConcaveDimension.Value = 1;
            else
                this.nConcaveDimension.Value = Convert.ToDecimal(CommonSet.mNestingEOM.ConcaveDimension);
        }

        /// <summary>
        /// Order matters here: IniSettings is called first, every comparison then runs against the
        /// still-unchanged stored values, all fields are overwritten, EndSettings is called, and
        /// only then does the dialog close.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // The unit flag goes to IniSettings as 1 or 0; it is not assigned or compared like the
            // other settings.
            CommonSet.mNestingEOM.IniSettings(Convert.ToInt16((this.cUnit.Checked ? 1 : 0)), false, false);

            // Each line ORs in "stored value differs from control". Numeric controls hold decimal,
            // so the value is converted to double and compared with exact Equals: stored 0.25
            // against control 0.250 compares equal, while 0.25 against 0.251 sets the flag.
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.MinResolution.Equals(Convert.ToDouble(this.nMinResolution.Value))));
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.OverrunPolygon.Equals(this.cOverrunPlygon.Checked)));
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.OverrunSecurity.Equals(Convert.ToDouble(this.nOverrunSecurity.Value))));
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.OverrunSheet.Equals(this.cOverrunSheet.Checked)));
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.SolutionMaxScrap.Equals(Convert.ToDouble(this.nSolutionMaxScrap.Value))));
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.SolutionExpected.Equals(Convert.ToDouble(this.nSolutionExpected.Value))));
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.ExtraFiller.Equals(this.cExtraFiller.Checked)));
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.UseOrderPart.Equals(this.cUseOrderPart.Checked)));
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.UseOrderSheet.Equals(this.cUseOrderSheet.Checked)));
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.MatchType.Equals(this.cMatchType.Checked)));
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.MatchColor.Equals(this.cMatchColor.Checked)));
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.RctMinimize.Equals(this.cRctMinimize.Checked)));
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.MarginLeft.Equals(Convert.ToDouble(this.nMarginLeft.Value))));
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.MarginRight.Equals(Convert.ToDouble(this.nMarginRight.Value))));
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.MarginBottom.Equals(Convert.ToDouble(this.nMarginBottom.Value))));
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.MarginTop.Equals(Convert.ToDouble(this.nMarginTop.Value))));
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.MarginInner.Equals(Convert.ToDouble(this.nMarginInner.Value))));
            // The radio groups are reduced to the same short codes that Load decoded, so each
            // comparison is code against code.
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.Direction.Equals(Convert.ToInt16((this.rbHorizzontal.Checked ? 0 : 1)))));
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.Corner.Equals(Convert.ToInt16((this.rbCornerLL.Checked ? 0 : (this.rbCornerUL.Checked ? 1 : (this.rbCornerLR.Checked ? 2 : 3)))))));
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.PartSortMode.Equals(Convert.ToInt16((this.rbOrderByDecreaseArea.Checked ? 0 : 1)))));
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.StepAngle.Equals(Convert.ToDouble(this.nStepAngle.Value))));
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.PartInHole.Equals(this.cPartInHole.Checked)));
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.PartInHoleMulti.Equals(this.cPartInHoleMulti.Checked)));
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.PartInHoleBefore.Equals(this.cPartInHoleBefore.Checked)));
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.AutomaticCluster.Equals(this.cAutomaticCluster.Checked)));
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.ClustersAbsolute.Equals(Convert.ToDouble(this.nClustersAbsolute.Value))));
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.ClustersExpected.Equals(Convert.ToDouble(this.nClustersExpected.Value))));
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.AutomaticGrid.Equals(this.cAutomaticGrid.Checked)));
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.ExploreConcave.Equals(this.cExploreConcave.Checked)));
            this.bChangedCfg |= (!(CommonSet.mNestingEOM.ConcaveDimension.Equals(Convert.ToDouble(this.nConcaveDimension.Value))));

            // CutterDiameter is written here but is not part of the comparisons above, so changing
            // only it leaves bChangedCfg as it was. MarginOuter below is likewise written without
            // being compared.
            CommonSet.mNestingEOM.MinResolution = Convert.ToDouble(this.nMinResolution.Value);
            CommonSet.mNestingEOM.CutterDiameter = Convert.ToDouble(this.nCutterDiameter.Value);
            CommonSet.mNestingEOM.OverrunPolygon = this.cOverrunPlygon.Checked;
            CommonSet.mNestingEOM.OverrunSecurity = Convert.ToDouble(this.nOverrunSecurity.Value);
            CommonSet.mNestingEOM.OverrunSheet = this.cOverrunSheet.Checked;
            CommonSet.mNestingEOM.SolutionMaxScrap = Convert.ToDouble(this.nSolutionMaxScrap.Value);
            CommonSet.mNestingEOM.SolutionExpected = Convert.ToDouble(this.nSolutionExpected.Value);
            CommonSet.mNestingEOM.ExtraFiller = this.cExtraFiller.Checked;
            CommonSet.mNestingEOM.UseOrderPart = this.cUseOrderPart.Checked;
            CommonSet.mNestingEOM.UseOrderSheet = this.cUseOrderSheet.Checked;
            CommonSet.mNestingEOM.MatchType = this.cMatchType.Checked;
            CommonSet.mNestingEOM.MatchColor = this.cMatchColor.Checked;

            CommonSet.mNestingEOM.RctMinimize = this.cRctMinimize.Checked;

            // MarginOuter receives the outer box exactly as shown, which is 0 whenever Load found
            // unequal opposite margins and the user did not edit it.
            CommonSet.mNestingEOM.MarginOuter = Convert.ToDouble(this.nMarginOuter.Value);
            CommonSet.mNestingEOM.MarginLeft = Convert.ToDouble(this.nMarginLeft.Value);
            CommonSet.mNestingEOM.MarginRight = Convert.ToDouble(this.nMarginRight.Value);
            CommonSet.mNestingEOM.MarginBottom = Convert.ToDouble(this.nMarginBottom.Value);
            CommonSet.mNestingEOM.MarginTop = Convert.ToDouble(this.nMarginTop.Value);
            CommonSet.mNestingEOM.MarginInner = Convert.ToDouble(this.nMarginInner.Value);
            CommonSet.mNestingEOM.Direction = Convert.ToInt16((this.rbHorizzontal.Checked ? 0 : 1));
            // The nested conditionals pick the first checked corner in the order lower-left,
            // upper-left, lower-right; if none of those is checked, the code is 3.
            CommonSet.mNestingEOM.Corner = Convert.ToInt16((this.rbCornerLL.Checked ? 0 : (this.rbCornerUL.Checked ? 1 : (this.rbCornerLR.Checked ? 2 : 3))));
            CommonSet.mNestingEOM.PartSortMode = Convert.ToInt16((this.rbOrderByDecreaseArea.Checked ? 0 : 1));

            CommonSet.mNestingEOM.StepAngle = Convert.ToDouble(this.nStepAngle.Value);
            CommonSet.mNestingEOM.PartInHole = this.cPartInHole.Checked;
            CommonSet.mNestingEOM.PartInHoleMulti = this.cPartInHoleMulti.Checked;
            CommonSet.mNestingEOM.PartInHoleBefore = this.cPartInHoleBefore.Checked;

            CommonSet.mNestingEOM.AutomaticCluster = this.cAutomaticCluster.Checked;
            CommonSet.mNestingEOM.ClustersAbsolute = Convert.ToDouble(this.nClustersAbsolute.Value);
            CommonSet.mNestingEOM.ClustersExpected = Convert.ToDouble(this.nClustersExpected.Value);
            CommonSet.mNestingEOM.AutomaticGrid = this.cAutomaticGrid.Checked;
            CommonSet.mNestingEOM.ExploreConcave = this.cExploreConcave.Checked;
            CommonSet.mNestingEOM.ConcaveDimension = Convert.ToDouble(this.nConcaveDimension.Value);

            // Pairs with the IniSettings call at the start of this handler; keep all assignments
            // between the two calls.
            CommonSet.mNestingEOM.EndSettings();

            // Setting DialogResult on a form shown with ShowDialog closes it and returns OK to the
            // caller, which can then read bChangedCfg.
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closes the dialog with Cancel without touching CommonSet.mNestingEOM, so every edit
            // made on the form is discarded.
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Raised whenever the outer margin changes, whether through the user or through Load.
        /// </summary>
        private void numMarginOuter_ValueChanged(object sender, EventArgs e)
        {
            // The chained assignment runs right to left, setting bottom, right, left and then top
            // to the outer value, which overwrites any earlier edits to the individual sides.
            this.nMarginTop.Value = this.nMarginLeft.Value = this.nMarginRight.Value = this.nMarginBottom.Value = this.nMarginOuter.Value;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it stays null and only the base
            // disposal runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cOverrunPlygon = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.nCutterDiameter = new System.Windows.Forms.NumericUpDown();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tbpGenerals = new System.Windows.Forms.TabPage();
            this.cUnit = new System.Windows.Forms.CheckBox();
            this.cMatchColor = new System.Windows.Forms.CheckBox();
            this.cMatchType = new System.Windows.Forms.CheckBox();
            this.cUseOrderSheet = new System.Windows.Forms.CheckBox();
            this.cUseOrderPart = new System.Windows.Forms.CheckBox();
            this.cExtraFiller = new System.Windows.Forms.CheckBox();
            this.label12 = new System.Windows.Forms.Label();
            this.nSolutionExpected = new System.Windows.Forms.NumericUpDown();
            this.label11 = new System.Windows.Forms.Label();
            this.nSolutionMaxScrap = new System.Windows.Forms.NumericUpDown();
            this.cOverrunSheet = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.nOverrunSecurity = new System.Windows.Forms.NumericUpDown();
            this.label9 = new System.Windows.Forms.Label();
            this.nMinResolution = new System.Windows.Forms.NumericUpDown();
            this.tbpProject = new System.Windows.Forms.TabPage();
            this.grpCorners = new System.Windows.Forms.GroupBox();
            this.rbCornerUR = new System.Windows.Forms.RadioButton();
            this.rbCornerLR = new System.Windows.Forms.RadioButton();
            this.rbCornerUL = new System.Windows.Forms.RadioButton();
            this.rbCornerLL = new System.Windows.Forms.RadioButton();
            this.grpDirection = new System.Windows.Forms.GroupBox();
            this.rbVertical = new System.Windows.Forms.RadioButton();
            this.rbHorizzontal = new System.Windows.Forms.RadioButton();
            this.grpBorder = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.nMarginRight = new System.Windows.Forms.NumericUpDown();
            this.nMarginInner = new System.Windows.Forms.NumericUpDown();
            this.nMarginBottom = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.nMarginLeft = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.nMarginOuter = new System.Windows.Forms.NumericUpDown();
            this.nMarginTop = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.cRctMinimize = new System.Windows.Forms.CheckBox();
            this.tbpSquare = new System.Windows.Forms.TabPage();
            this.grpSortMode = new System.Windows.Forms.GroupBox();
            this.rbOrderByIncreaseArea = new System.Windows.Forms.RadioButton();
            this.rbOrderByDecreaseArea = new System.Windows.Forms.RadioButton();
            this.tbpTrhueShape = new System.Windows.Forms.TabPage();
            this.label15 = new System.Windows.Forms.Label();
            this.nClustersAbsolute = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.nConcaveDimension = new System.Windows.Forms.NumericUpDown();
            this.cExploreConcave = new System.Windows.Forms.CheckBox();
            this.cAutomaticGrid = new System.Windows.Forms.CheckBox();
            this.label14 = new System.Windows.Forms.Label();
            this.nClustersExpected = new System.Windows.Forms.NumericUpDown();
            this.cAutomaticCluster = new System.Windows.Forms.CheckBox();
            this.cPartInHoleBefore = new System.Windows.Forms.CheckBox();
            this.cPartInHoleMulti = new System.Windows.Forms.CheckBox();
            this.cPartInHole = new System.Windows.Forms.CheckBox();
            this.label13 = new System.Windows.Forms.Label();
            this.nStepAngle = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.nCutterDiameter)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tbpGenerals.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nSolutionExpected)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nSolutionMaxScrap)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nOverrunSecurity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nMinResolution)).BeginInit();
            this.tbpProject.SuspendLayout();
            this.grpCorners.SuspendLayout();
            this.grpDirection.SuspendLayout();
            this.grpBorder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nMarginRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nMarginInner)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nMarginBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nMarginLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nMarginOuter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nMarginTop)).BeginInit();
            this.tbpSquare.SuspendLayout();
            this.grpSortMode.SuspendLayout();
            this.tbpTrhueShape.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nClustersAbsolute)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nConcaveDimension)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nClustersExpected)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nStepAngle)).BeginInit();
            this.SuspendLayout();
            // 
            // cOverrunPlygon
            // 
            this.cOverrunPlygon.AutoSize = true;
            this.cOverrunPlygon.Location = new System.Drawing.Point(6, 78);
            this.cOverrunPlygon.Name = "cOverrunPlygon";
            this.cOverrunPlygon.Size = new System.Drawing.Size(105, 17);
            this.cOverrunPlygon.TabIndex = 11;
            this.cOverrunPlygon.Text = "Overrun Polygon";
            this.cOverrunPlygon.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label4.Location = new System.Drawing.Point(6, 32);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(120, 20);
            this.label4.TabIndex = 10;
            this.label4.Text = "Cutter Diameter";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // nCutterDiameter
            // 
            this.nCutterDiameter.DecimalPlaces = 3;
            this.nCutterDiameter.Location = new System.Drawing.Point(132, 32);
            this.nCutterDiameter.Name = "nCutterDiameter";
            this.nCutterDiameter.Size = new System.Drawing.Size(120, 20);
            this.nCutterDiameter.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(494, 338);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(575, 338);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tbpGenerals);
            this.tabControl1.Controls.Add(this.tbpProject);
            this.tabControl1.Controls.Add(this.tbpSquare);
            this.tabControl1.Controls.Add(this.tbpTrhueShape);
            this.tabControl1.Location = new System.Drawing.Point(12, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(638, 320);
            this.tabControl1.TabIndex = 2;
            // 
            // tbpGenerals
            // 
            this.tbpGenerals.Controls.Add(this.cUnit);
            this.tbpGenerals.Controls.Add(this.cMatchColor);
            this.tbpGenerals.Controls.Add(this.cMatchType);
            this.tbpGenerals.Controls.Add(this.cUseOrderSheet);
            this.tbpGenerals.Controls.Add(this.cUseOrderPart);
            this.tbpGenerals.Controls.Add(this.cExtraFiller);
            this.tbpGenerals.Controls.Add(this.label12);
            this.tbpGenerals.Controls.Add(this.nSolutionExpected);
            this.tbpGenerals.Controls.Add(this.label11);
            this.tbpGenerals.Controls.Add(this.nSolutionMaxScrap);
            this.tbpGenerals.Controls.Add(this.cOverrunSheet);
            this.tbpGenerals.Controls.Add(this.label10);
            this.tbpGenerals.Controls.Add(this.nOverrunSecurity);
            this.tbpGenerals.Controls.Add(this.label9);
            this.tbpGenerals.Controls.Add(this.nMinResolution);
            this.tbpGenerals.Controls.Add(this.cOverrunPlygon);
            this.tbpGenerals.Controls.Add(this.label4);
            this.tbpGenerals.Controls.Add(this.nCutterDiameter);
            this.tbpGenerals.Location = new System.Drawing.Point(4, 22);
            this.tbpGenerals.Name = "tbpGenerals";
            this.tbpGenerals.Padding = new System.Windows.Forms.Padding(3);
            this.tbpGenerals.Size = new System.Drawing.Size(630, 294);
            this.tbpGenerals.TabIndex = 0;
            this.tbpGenerals.Text = "General";
            this.tbpGenerals.UseVisualStyleBackColor = true;
            // 
            // cUnit
            // 
            this.cUnit.AutoSize = true;
            this.cUnit.Location = new System.Drawing.Point(6, 213);
            this.cUnit.Name = "cUnit";
            this.cUnit.Size = new System.Drawing.Size(47, 17);
            this.cUnit.TabIndex = 28;
            this.cUnit.Text = "Unit";
            this.cUnit.UseVisualStyleBackColor = true;
            // 
            // cMatchColor
            // 
            this.cMatchColor.AutoSize = true;
            this.cMatchColor.Location = new System.Drawing.Point(387, 75);
            this.cMatchColor.Name = "cMatchColor";
            this.cMatchColor.Size = new System.Drawing.Size(83, 17);
            this.cMatchColor.TabIndex = 27;
            this.cMatchColor.Text = "Match Color";
            this.cMatchColor.UseVisualStyleBackColor = true;
            this.cMatchColor.Visible = false;
            // 
            // cMatchType
            // 
            this.cMatchType.AutoSize = true;
            this.cMatchType.Location = new System.Drawing.Point(387, 52);
            this.cMatchType.Name = "cMatchType";
            this.cMatchType.Size = new System.Drawing.Size(106, 17);
            this.cMatchType.TabIndex = 26;
            this.cMatchType.Text = "Match Part Type";
            this.cMatchType.UseVisualStyleBackColor = true;
            // 
            // cUseOrderSheet
            // 
            this.cUseOrderSheet.AutoSize = true;
            this.cUseOrderSheet.Location = new System.Drawing.Point(387, 29);
            this.cUseOrderSheet.Name = "cUseOrderSheet";
            this.cUseOrderSheet.Size = new System.Drawing.Size(119, 17);
            this.cUseOrderSheet.TabIndex = 25;
            this.cUseOrderSheet.Text = "Use Sheet Priority";
            this.cUseOrderSheet.UseVisualStyleBackColor = true;
            // 
            // cUseOrderPart
            // 
            this.cUseOrderPart.AutoSize = true;
            this.cUseOrderPart.Location = new System.Drawing.Point(387, 6);
            this.cUseOrderPart.Name = "cUseOrderPart";
            this.cUseOrderPart.Size = new System.Drawing.Size(110, 17);
            this.cUseOrderPart.TabIndex = 24;
            this.cUseOrderPart.Text = "Use Part Priority";
            this.cUseOrderPart.UseVisualStyleBackColor = true;
            // 
            // cExtraFiller
            // 
            this.cExtraFiller.AutoSize = true;
            this.cExtraFiller.Location = new System.Drawing.Point(6, 190);
            this.cExtraFiller.Name = "cExtraFiller";
            this.cExtraFiller.Size = new System.Drawing.Size(74, 17);
            this.cExtraFiller.TabIndex = 23;
            this.cExtraFiller.Text = "Extra Filler";
            this.cExtraFiller.UseVisualStyleBackColor = true;
            // 
            // label12
            // 
            this.label12.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label12.Location = new System.Drawing.Point(6, 167);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(120, 20);
            this.label12.TabIndex = 22;
            this.label12.Text = "Solution Expect.";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // nSolutionExpected
            // 
            this.nSolutionExpected.DecimalPlaces = 3;
            this.nSolutionExpected.Location = new System.Drawing.Point(132, 167);
            this.nSolutionExpected.Maximum = new decimal(new int[] {
            950,
            0,
            0,
            65536});
            this.nSolutionExpected.Minimum = new decimal(new int[] {
            250,
            0,
            0,
            65536});
            this.nSolutionExpected.Name = "nSolutionExpected";
            this.nSolutionExpected.Size = new System.Drawing.Size(120, 20);
            this.nSolutionExpected.TabIndex = 21;
            this.nSolutionExpected.Value = new decimal(new int[] {
            250,
            0,
            0,
            65536});
            // 
            // label11
            // 
            this.label11.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label11.Location = new System.Drawing.Point(6, 141);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(120, 20);
            this.label11.TabIndex = 20;
            this.label11.Text = "Solution Max Scrap";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // nSolutionMaxScrap
            // 
            this.nSolutionMaxScrap.DecimalPlaces = 3;
            this.nSolutionMaxScrap.Location = new System.Drawing.Point(132, 141);
            this.nSolutionMaxScrap.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.nSolutionMaxScrap.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.nSolutionMaxScrap.Name = "nSolutionMaxScrap";
            this.nSolutionMaxScrap.Size = new System.Drawing.Size(120, 20);
            this.nSolutionMaxScrap.TabIndex = 19;
            this.nSolutionMaxScrap.Value = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            // 
            // cOverrunSheet
            // 
            this.cOverrunSheet.AutoSize = true;
            this.cOverrunSheet.Location = new System.Drawing.Point(6, 121);
            this.cOverrunSheet.Name = "cOverrunSheet";
            this.cOverrunSheet.Size = new System.Drawing.Size(95, 17);
            this.cOverrunSheet.TabIndex = 18;
            this.cOverrunSheet.Text = "Overrun Sheet";
            this.cOverrunSheet.UseVisualStyleBackColor = true;
            // 
            // label10
            // 
            this.label10.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label10.Location = new System.Drawing.Point(6, 98);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(120, 20);
            this.label10.TabIndex = 17;
            this.label10.Text = "Overrun Security";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // nOverrunSecurity
            // 
            this.nOverrunSecurity.DecimalPlaces = 3;
            this.nOverrunSecurity.Location = new System.Drawing.Point(132, 98);
            this.nOverrunSecurity.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.nOverrunSecurity.Name = "nOverrunSecurity";
            this.nOverrunSecurity.Size = new System.Drawing.Size(120, 20);
            this.nOverrunSecurity.TabIndex = 16;
            this.nOverrunSecurity.Value = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            // 
            // label9
            // 
            this.label9.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label9.Location = new System.Drawing.Point(6, 6);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(120, 20);
            this.label9.TabIndex = 15;
            this.label9.Text = "Minimum Resolution";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // nMinResolution
            // 
            this.nMinResolution.DecimalPlaces = 3;
            this.nMinResolution.Location = new System.Drawing.Point(132, 6);
            this.nMinResolution.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            65536});
            this.nMinResolution.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            this.nMinResolution.Name = "nMinResolution";
            this.nMinResolution.Size = new System.Drawing.Size(120, 20);
            this.nMinResolution.TabIndex = 14;
            this.nMinResolution.Value = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            // 
            // tbpProject
            // 
            this.tbpProject.Controls.Add(this.grpCorners);
            this.tbpProject.Controls.Add(this.grpDirection);
            this.tbpProject.Controls.Add(this.grpBorder);
            this.tbpProject.Controls.Add(this.cRctMinimize);
            this.tbpProject.Location = new System.Drawing.Point(4, 22);
            this.tbpProject.Name = "tbpProject";
            this.tbpProject.Size = new System.Drawing.Size(630, 294);
            this.tbpProject.TabIndex = 3;
            this.tbpProject.Text = "Rectangole Sheets";
            this.tbpProject.UseVisualStyleBackColor = true;
            // 
            // grpCorners
            // 
            this.grpCorners.Controls.Add(this.rbCornerUR);
            this.grpCorners.Controls.Add(this.rbCornerLR);
            this.grpCorners.Controls.Add(this.rbCornerUL);
            this.grpCorners.Controls.Add(this.rbCornerLL);
            this.grpCorners.Location = new System.Drawing.Point(393, 77);
            this.grpCorners.Name = "grpCorners";
            this.grpCorners.Size = new System.Drawing.Size(219, 146);
            this.grpCorners.TabIndex = 15;
            this.grpCorners.TabStop = false;
            this.grpCorners.Text = "Part Entry Corner";
            // 
            // rbCornerUR
            // 
            this.rbCornerUR.AutoSize = true;
            this.rbCornerUR.Location = new System.Drawing.Point(6, 88);
            this.rbCornerUR.Name = "rbCornerUR";
            this.rbCornerUR.Size = new System.Drawing.Size(82, 17);
            this.rbCornerUR.TabIndex = 3;
            this.rbCornerUR.Tag = "Up Right Corner";
            this.rbCornerUR.Text = "Up Right (4)";
            this.rbCornerUR.UseVisualStyleBackColor = true;
            // 
            // rbCornerLR
            // 
            this.rbCornerLR.AutoSize = true;
            this.rbCornerLR.Location = new System.Drawing.Point(6, 65);
            this.rbCornerLR.Name = "rbCornerLR";
            this.rbCornerLR.Size = new System.Drawing.Size(73, 17);
            this.rbCornerLR.TabIndex = 2;
            this.rbCornerLR.Tag = "Lower Right Corner";
            this.rbCornerLR.Text = "Low Right";
            this.rbCornerLR.UseVisualStyleBackColor = true;
            // 
            // rbCornerUL
            // 
            this.rbCornerUL.AutoSize = true;
            this.rbCornerUL.Location = new System.Drawing.Point(6, 42);
            this.rbCornerUL.Name = "rbCornerUL";
            this.rbCornerUL.Size = new System.Drawing.Size(75, 17);
            this.rbCornerUL.TabIndex = 1;
            this.rbCornerUL.Tag = "Upper Left Corner";
            this.rbCornerUL.Text = "Up Left (2)";
            this.rbCornerUL.UseVisualStyleBackColor = true;
            // 
            // rbCornerLL
            // 
            this.rbCornerLL.AutoSize = true;
            this.rbCornerLL.Checked = true;
            this.rbCornerLL.Location = new System.Drawing.Point(6, 19);
            this.rbCornerLL.Name = "rbCornerLL";
            this.rbCornerLL.Size = new System.Drawing.Size(66, 17);
            this.rbCornerLL.TabIndex = 0;
            this.rbCornerLL.TabStop = true;
            this.rbCornerLL.Tag = "Low Left Corner";
            this.rbCornerLL.Text = "Low Left";
            this.rbCornerLL.UseVisualStyleBackColor = true;
            // 
            // grpDirection
            // 
            this.grpDirection.Controls.Add(this.rbVertical);
            this.grpDirection.Controls.Add(this.rbHorizzontal);
            this.grpDirection.Location = new System.Drawing.Point(393, 3);
            this.grpDirection.Name = "grpDirection";
            this.grpDirection.Size = new System.Drawing.Size(168, 68);
            this.grpDirection.TabIndex = 14;
            this.grpDirection.TabStop = false;
            this.grpDirection.Text = "Part Direction";
            // 
            // rbVertical
            // 
            this.rbVertical.AutoSize = true;
            this.rbVertical.Location = new System.Drawing.Point(6, 42);
            this.rbVertical.Name = "rbVertical";
            this.rbVertical.Size = new System.Drawing.Size(60, 17);
            this.rbVertical.TabIndex = 1;
            this.rbVertical.Tag = "Upper Left Corner";
            this.rbVertical.Text = "Vertical";
            this.rbVertical.UseVisualStyleBackColor = true;
            // 
            // rbHorizzontal
            // 
            this.rbHorizzontal.AutoSize = true;
            this.rbHorizzontal.Checked = true;
            this.rbHorizzontal.Location = new System.Drawing.Point(6, 19);
            this.rbHorizzontal.Name = "rbHorizzontal";
            this.rbHorizzontal.Size = new System.Drawing.Size(72, 17);
            this.rbHorizzontal.TabIndex = 0;
            this.rbHorizzontal.TabStop = true;
            this.rbHorizzontal.Tag = "Low Left Corner";
            this.rbHorizzontal.Text = "Horizzontal";
            this.rbHorizzontal.UseVisualStyleBackColor = true;
            // 
            // grpBorder
            // 
            this.grpBorder.Controls.Add(this.label5);
            this.grpBorder.Controls.Add(this.label7);
            this.grpBorder.Controls.Add(this.nMarginRight);
            this.grpBorder.Controls.Add(this.nMarginInner);
            this.grpBorder.Controls.Add(this.nMarginBottom);
            this.grpBorder.Controls.Add(this.label1);
            this.grpBorder.Controls.Add(this.label6);
            this.grpBorder.Controls.Add(this.nMarginLeft);
            this.grpBorder.Controls.Add(this.label2);
            this.grpBorder.Controls.Add(this.nMarginOuter);
            this.grpBorder.Controls.Add(this.nMarginTop);
            this.grpBorder.Controls.Add(this.label3);
            this.grpBorder.Location = new System.Drawing.Point(3, 26);
            this.grpBorder.Name = "grpBorder";
            this.grpBorder.Size = new System.Drawing.Size(384, 206);
            this.grpBorder.TabIndex = 13;
            this.grpBorder.TabStop = false;
            this.grpBorder.Text = "Margins";
            // 
            // label5
            // 
            this.label5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label5.Location = new System.Drawing.Point(6, 19);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(120, 20);
            this.label5.TabIndex = 9;
            this.label5.Text = "Outer Border";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label7
            // 
            this.label7.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label7.Location = new System.Drawing.Point(132, 109);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(120, 20);
            this.label7.TabIndex = 12;
            this.label7.Text = "Inner Border";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // nMarginRight
            // 
            this.nMarginRight.DecimalPlaces = 3;
            this.nMarginRight.Location = new System.Drawing.Point(258, 132);
            this.nMarginRight.Name = "nMarginRight";
            this.nMarginRight.Size = new System.Drawing.Size(120, 20);
            this.nMarginRight.TabIndex = 5;
            // 
            // nMarginInner
            // 
            this.nMarginInner.DecimalPlaces = 3;
            this.nMarginInner.Location = new System.Drawing.Point(132, 132);
            this.nMarginInner.Name = "nMarginInner";
            this.nMarginInner.Size = new System.Drawing.Size(120, 20);
            this.nMarginInner.TabIndex = 11;
            // 
            // nMarginBottom
            // 
            this.nMarginBottom.DecimalPlaces = 3;
            this.nMarginBottom.Location = new System.Drawing.Point(132, 178);
            this.nMarginBottom.Name = "nMarginBottom";
            this.nMarginBottom.Size = new System.Drawing.Size(120, 20);
            this.nMarginBottom.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label1.Location = new System.Drawing.Point(132, 61);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 20);
            this.label1.TabIndex = 1;
            this.label1.Text = "Top";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label6
            // 
            this.label6.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label6.Location = new System.Drawing.Point(132, 155);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(120, 20);
            this.label6.TabIndex = 10;
            this.label6.Text = "Bottom";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // nMarginLeft
            // 
            this.nMarginLeft.DecimalPlaces = 3;
            this.nMarginLeft.Location = new System.Drawing.Point(6, 132);
            this.nMarginLeft.Name = "nMarginLeft";
            this.nMarginLeft.Size = new System.Drawing.Size(120, 20);
            this.nMarginLeft.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label2.Location = new System.Drawing.Point(6, 107);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(120, 20);
            this.label2.TabIndex = 6;
            this.label2.Text = "Left";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // nMarginOuter
            // 
            this.nMarginOuter.DecimalPlaces = 3;
            this.nMarginOuter.Location = new System.Drawing.Point(132, 19);
            this.nMarginOuter.Name = "nMarginOuter";
            this.nMarginOuter.Size = new System.Drawing.Size(120, 20);
            this.nMarginOuter.TabIndex = 1;
            this.nMarginOuter.ValueChanged += new System.EventHandler(this.numMarginOuter_ValueChanged);
            // 
            // nMarginTop
            // 
            this.nMarginTop.DecimalPlaces = 3;
            this.nMarginTop.Location = new System.Drawing.Point(132, 84);
            this.nMarginTop.Name = "nMarginTop";
            this.nMarginTop.Size = new System.Drawing.Size(120, 20);
            this.nMarginTop.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label3.Location = new System.Drawing.Point(258, 109);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(120, 20);
            this.label3.TabIndex = 7;
            this.label3.Text = "Right";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cRctMinimize
            // 
            this.cRctMinimize.AutoSize = true;
            this.cRctMinimize.Location = new System.Drawing.Point(3, 3);
            this.cRctMinimize.Name = "cRctMinimize";
            this.cRctMinimize.Size = new System.Drawing.Size(95, 17);
            this.cRctMinimize.TabIndex = 2;
            this.cRctMinimize.Text = "Minimize Cost";
            this.cRctMinimize.UseVisualStyleBackColor = true;
            // 
            // tbpSquare
            // 
            this.tbpSquare.Controls.Add(this.grpSortMode);
            this.tbpSquare.Location = new System.Drawing.Point(4, 22);
            this.tbpSquare.Name = "tbpSquare";
            this.tbpSquare.Padding = new System.Windows.Forms.Padding(3);
            this.tbpSquare.Size = new System.Drawing.Size(630, 294);
            this.tbpSquare.TabIndex = 1;
            this.tbpSquare.Text = "Rectangular Parts";
            this.tbpSquare.UseVisualStyleBackColor = true;
            // 
            // grpSortMode
            // 
            this.grpSortMode.Controls.Add(this.rbOrderByIncreaseArea);
            this.grpSortMode.Controls.Add(this.rbOrderByDecreaseArea);
            this.grpSortMode.Location = new System.Drawing.Point(6, 6);
            this.grpSortMode.Name = "grpSortMode";
            this.grpSortMode.Size = new System.Drawing.Size(168, 68);
            this.grpSortMode.TabIndex = 15;
            this.grpSortMode.TabStop = false;
            this.grpSortMode.Text = "Sorting Mode";
            // 
            // rbOrderByIncreaseArea
            // 
            this.rbOrderByIncreaseArea.AutoSize = true;
            this.rbOrderByIncreaseArea.Location = new System.Drawing.Point(6, 42);
            this.rbOrderByIncreaseArea.Name = "rbOrderByIncreaseArea";
            this.rbOrderByIncreaseArea.Size = new System.Drawing.Size(135, 17);
            this.rbOrderByIncreaseArea.TabIndex = 1;
            this.rbOrderByIncreaseArea.Tag = "Upper Left Corner";
            this.rbOrderByIncreaseArea.Text = "Increase Area By Index";
            this.rbOrderByIncreaseArea.UseVisualStyleBackColor = true;
            // 
            // rbOrderByDecreaseArea
            // 
            this.rbOrderByDecreaseArea.AutoSize = true;
            this.rbOrderByDecreaseArea.Checked = true;
            this.rbOrderByDecreaseArea.Location = new System.Drawing.Point(6, 19);
            this.rbOrderByDecreaseArea.Name = "rbOrderByDecreaseArea";
            this.rbOrderByDecreaseArea.Size = new System.Drawing.Size(140, 17);
            this.rbOrderByDecreaseArea.TabIndex = 0;
            this.rbOrderByDecreaseArea.TabStop = true;
            this.rbOrderByDecreaseArea.Tag = "Low Left Corner";
            this.rbOrderByDecreaseArea.Text = "Decrease Area By Index";
            this.rbOrderByDecreaseArea.UseVisualStyleBackColor = true;
            // 
            // tbpTrhueShape
            // 
            this.tbpTrhueShape.Controls.Add(this.label15);
            this.tbpTrhueShape.Controls.Add(this.nClustersAbsolute);
            this.tbpTrhueShape.Controls.Add(this.label8);
            this.tbpTrhueShape.Controls.Add(this.nConcaveDimension);
            this.tbpTrhueShape.Controls.Add(this.cExploreConcave);
            this.tbpTrhueShape.Controls.Add(this.cAutomaticGrid);
            this.tbpTrhueShape.Controls.Add(this.label14);
            this.tbpTrhueShape.Controls.Add(this.nClustersExpected);
            this.tbpTrhueShape.Controls.Add(this.cAutomaticCluster);
            this.tbpTrhueShape.Controls.Add(this.cPartInHoleBefore);
            this.tbpTrhueShape.Controls.Add(this.cPartInHoleMulti);
            this.tbpTrhueShape.Controls.Add(this.cPartInHole);
            this.tbpTrhueShape.Controls.Add(this.label13);
            this.tbpTrhueShape.Controls.Add(this.nStepAngle);
            this.tbpTrhueShape.Location = new System.Drawing.Point(4, 22);
            this.tbpTrhueShape.Name = "tbpTrhueShape";
            this.tbpTrhueShape.Padding = new System.Windows.Forms.Padding(3);
            this.tbpTrhueShape.Size = new System.Drawing.Size(630, 294);
            this.tbpTrhueShape.TabIndex = 2;
            this.tbpTrhueShape.Text = "General Shapes";
            this.tbpTrhueShape.UseVisualStyleBackColor = true;
            // 
            // label15
            // 
            this.label15.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label15.Location = new System.Drawing.Point(6, 115);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(120, 20);
            this.label15.TabIndex = 38;
            this.label15.Text = "Clusters Absolute";
            this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // nClustersAbsolute
            // 
            this.nClustersAbsolute.DecimalPlaces = 3;
            this.nClustersAbsolute.Location = new System.Drawing.Point(132, 115);
            this.nClustersAbsolute.Minimum = new decimal(new int[] {
            500,
            0,
            0,
            65536});
            this.nClustersAbsolute.Name = "nClustersAbsolute";
            this.nClustersAbsolute.Size = new System.Drawing.Size(120, 20);
            this.nClustersAbsolute.TabIndex = 37;
            this.nClustersAbsolute.Value = new decimal(new int[] {
            500,
            0,
            0,
            65536});
            // 
            // label8
            // 
            this.label8.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label8.Location = new System.Drawing.Point(6, 204);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(120, 20);
            this.label8.TabIndex = 36;
            this.label8.Text = "Concave Dimen.";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // nConcaveDimension
            // 
            this.nConcaveDimension.DecimalPlaces = 3;
            this.nConcaveDimension.Location = new System.Drawing.Point(132, 204);
            this.nConcaveDimension.Maximum = new decimal(new int[] {
            1410065408,
            2,
            0,
            0});
            this.nConcaveDimension.Name = "nConcaveDimension";
            this.nConcaveDimension.Size = new System.Drawing.Size(120, 20);
            this.nConcaveDimension.TabIndex = 35;
            // 
            // cExploreConcave
            // 
            this.cExploreConcave.AutoSize = true;
            this.cExploreConcave.Location = new System.Drawing.Point(6, 184);
            this.cExploreConcave.Name = "cExploreConcave";
            this.cExploreConcave.Size = new System.Drawing.Size(107, 17);
            this.cExploreConcave.TabIndex = 34;
            this.cExploreConcave.Text = "Explore Concave";
            this.cExploreConcave.UseVisualStyleBackColor = true;
            // 
            // cAutomaticGrid
            // 
            this.cAutomaticGrid.AutoSize = true;
            this.cAutomaticGrid.Location = new System.Drawing.Point(6, 161);
            this.cAutomaticGrid.Name = "cAutomaticGrid";
            this.cAutomaticGrid.Size = new System.Drawing.Size(95, 17);
            this.cAutomaticGrid.TabIndex = 33;
            this.cAutomaticGrid.Text = "Automatic Grid";
            this.cAutomaticGrid.UseVisualStyleBackColor = true;
            // 
            // label14
            // 
            this.label14.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label14.Location = new System.Drawing.Point(6, 138);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(120, 20);
            this.label14.TabIndex = 32;
            this.label14.Text = "Clusters Expected";
            this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // nClustersExpected
            // 
            this.nClustersExpected.DecimalPlaces = 3;
            this.nClustersExpected.Location = new System.Drawing.Point(132, 138);
            this.nClustersExpected.Maximum = new decimal(new int[] {
            950,
            0,
            0,
            65536});
            this.nClustersExpected.Minimum = new decimal(new int[] {
            500,
            0,
            0,
            65536});
            this.nClustersExpected.Name = "nClustersExpected";
            this.nClustersExpected.Size = new System.Drawing.Size(120, 20);
            this.nClustersExpected.TabIndex = 31;
            this.nClustersExpected.Value = new decimal(new int[] {
            500,
            0,
            0,
            65536});
            // 
            // cAutomaticCluster
            // 
            this.cAutomaticCluster.AutoSize = true;
            this.cAutomaticCluster.Location = new System.Drawing.Point(6, 95);
            this.cAutomaticCluster.Name = "cAutomaticCluster";
            this.cAutomaticCluster.Size = new System.Drawing.Size(108, 17);
            this.cAutomaticCluster.TabIndex = 30;
            this.cAutomaticCluster.Text = "Automatic Cluster";
            this.cAutomaticCluster.UseVisualStyleBackColor = true;
            // 
            // cPartInHoleBefore
            // 
            this.cPartInHoleBefore.AutoSize = true;
            this.cPartInHoleBefore.Location = new System.Drawing.Point(6, 72);
            this.cPartInHoleBefore.Name = "cPartInHoleBefore";
            this.cPartInHoleBefore.Size = new System.Drawing.Size(116, 17);
            this.cPartInHoleBefore.TabIndex = 29;
            this.cPartInHoleBefore.Text = "Part In Hole Before";
            this.cPartInHoleBefore.UseVisualStyleBackColor = true;
            // 
            // cPartInHoleMulti
            // 
            this.cPartInHoleMulti.AutoSize = true;
            this.cPartInHoleMulti.Location = new System.Drawing.Point(6, 49);
            this.cPartInHoleMulti.Name = "cPartInHoleMulti";
            this.cPartInHoleMulti.Size = new System.Drawing.Size(107, 17);
            this.cPartInHoleMulti.TabIndex = 28;
            this.cPartInHoleMulti.Text = "Part In Hole Multi";
            this.cPartInHoleMulti.UseVisualStyleBackColor = true;
            // 
            // cPartInHole
            // 
            this.cPartInHole.AutoSize = true;
            this.cPartInHole.Location = new System.Drawing.Point(6, 26);
            this.cPartInHole.Name = "cPartInHole";
            this.cPartInHole.Size = new System.Drawing.Size(82, 17);
            this.cPartInHole.TabIndex = 27;
            this.cPartInHole.Text = "Part In Hole";
            this.cPartInHole.UseVisualStyleBackColor = true;
            // 
            // label13
            // 
            this.label13.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label13.Location = new System.Drawing.Point(6, 3);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(120, 20);
            this.label13.TabIndex = 26;
            this.label13.Text = "Rotation Step";
            this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // nStepAngle
            // 
            this.nStepAngle.DecimalPlaces = 3;
            this.nStepAngle.Location = new System.Drawing.Point(132, 3);
            this.nStepAngle.Maximum = new decimal(new int[] {
            900,
            0,
            0,
            65536});
            this.nStepAngle.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            65536});
            this.nStepAngle.Name = "nStepAngle";
            this.nStepAngle.Size = new System.Drawing.Size(120, 20);
            this.nStepAngle.TabIndex = 25;
            this.nStepAngle.Value = new decimal(new int[] {
            50,
            0,
            0,
            65536});
            // 
            // frmSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(662, 373);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.tabControl1);
            this.Font = new System.Drawing.Font("Arial", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Param";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.frmSettings_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nCutterDiameter)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tbpGenerals.ResumeLayout(false);
            this.tbpGenerals.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nSolutionExpected)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nSolutionMaxScrap)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nOverrunSecurity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nMinResolution)).EndInit();
            this.tbpProject.ResumeLayout(false);
            this.tbpProject.PerformLayout();
            this.grpCorners.ResumeLayout(false);
            this.grpCorners.PerformLayout();
            this.grpDirection.ResumeLayout(false);
            this.grpDirection.PerformLayout();
            this.grpBorder.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nMarginRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nMarginInner)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nMarginBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nMarginLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nMarginOuter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nMarginTop)).EndInit();
            this.tbpSquare.ResumeLayout(false);
            this.grpSortMode.ResumeLayout(false);
            this.grpSortMode.PerformLayout();
            this.tbpTrhueShape.ResumeLayout(false);
            this.tbpTrhueShape.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nClustersAbsolute)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nConcaveDimension)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nClustersExpected)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nStepAngle)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.NumericUpDown nCutterDiameter;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox cOverrunPlygon;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tbpGenerals;
        private System.Windows.Forms.TabPage tbpSquare;
        private System.Windows.Forms.TabPage tbpTrhueShape;
        private System.Windows.Forms.TabPage tbpProject;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.NumericUpDown nMarginInner;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown nMarginRight;
        private System.Windows.Forms.NumericUpDown nMarginBottom;
        private System.Windows.Forms.NumericUpDown nMarginLeft;
        private System.Windows.Forms.NumericUpDown nMarginTop;
        /// <summary>
        /// Editing this box overwrites the four side-margin boxes through
        /// numMarginOuter_ValueChanged.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nMarginOuter;
        private System.Windows.Forms.CheckBox cRctMinimize;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.NumericUpDown nMinResolution;        
        private System.Windows.Forms.CheckBox cMatchColor;
        private System.Windows.Forms.CheckBox cMatchType;
        private System.Windows.Forms.CheckBox cUseOrderSheet;
        private System.Windows.Forms.CheckBox cUseOrderPart;
        private System.Windows.Forms.CheckBox cExtraFiller;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.NumericUpDown nSolutionExpected;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.NumericUpDown nSolutionMaxScrap;
        private System.Windows.Forms.CheckBox cOverrunSheet;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.NumericUpDown nOverrunSecurity;
        private System.Windows.Forms.GroupBox grpCorners;
        private System.Windows.Forms.RadioButton rbCornerUR;
        private System.Windows.Forms.RadioButton rbCornerLR;
        private System.Windows.Forms.RadioButton rbCornerUL;
        /// <summary>
        /// Corner code 0; it is also the designer's default choice, and OK saves 3 when none of
        /// lower-left, upper-left or lower-right is checked.
        /// </summary>
        private System.Windows.Forms.RadioButton rbCornerLL;
        private System.Windows.Forms.GroupBox grpDirection;
        private System.Windows.Forms.RadioButton rbVertical;
        /// <summary>
        /// Checked maps to Direction 0; any other state is saved as 1.
        /// </summary>
        private System.Windows.Forms.RadioButton rbHorizzontal;
        private System.Windows.Forms.GroupBox grpBorder;
        private System.Windows.Forms.GroupBox grpSortMode;
        private System.Windows.Forms.RadioButton rbOrderByIncreaseArea;
        private System.Windows.Forms.RadioButton rbOrderByDecreaseArea;
        private System.Windows.Forms.CheckBox cAutomaticGrid;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.NumericUpDown nClustersExpected;
        private System.Windows.Forms.CheckBox cAutomaticCluster;
        private System.Windows.Forms.CheckBox cPartInHoleBefore;
        private System.Windows.Forms.CheckBox cPartInHoleMulti;
        private System.Windows.Forms.CheckBox cPartInHole;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.NumericUpDown nStepAngle;
        /// <summary>
        /// Checked maps to Unit 1 and unchecked to 0; the value is passed to IniSettings on OK.
        /// </summary>
        private System.Windows.Forms.CheckBox cUnit;
        private System.Windows.Forms.Label label8;
        /// <summary>
        /// Loaded from ConcaveDimension with only a negative-value test, unlike the other numeric
        /// boxes.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nConcaveDimension;
        private System.Windows.Forms.CheckBox cExploreConcave;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.NumericUpDown nClustersAbsolute;
    }
}
