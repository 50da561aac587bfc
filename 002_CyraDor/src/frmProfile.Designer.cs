using hsnLdkMtt9W3LiVovy;

namespace CyraDor
{
    partial class frmProfile
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmProfile));
            this.dtbProfile = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column4 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.picProfile = new System.Windows.Forms.PictureBox();
            this.toolStrip1 = new MyToolStrip();
            this.btnAdd = new System.Windows.Forms.ToolStripButton();
            this.btnRemove = new System.Windows.Forms.ToolStripButton();
            this.btnClear = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.btnImport = new System.Windows.Forms.ToolStripButton();
            this.trvProfile = new System.Windows.Forms.TreeView();
            this.imgNodes = new System.Windows.Forms.ImageList(this.components);
            this.toolStrip2 = new MyToolStrip();
            this.btnAddG = new System.Windows.Forms.ToolStripButton();
            this.btnRemoveG = new System.Windows.Forms.ToolStripButton();
            this.btnClearG = new System.Windows.Forms.ToolStripButton();
            this.dlgImport = new System.Windows.Forms.OpenFileDialog();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dtbProfile)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picProfile)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.toolStrip2.SuspendLayout();
            this.SuspendLayout();
            // 
            // dtbProfile
            // 
            this.dtbProfile.AllowUserToAddRows = false;
            this.dtbProfile.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.LightGray;
            dataGridViewCellStyle1.Font = new System.Drawing.Font(StringTable.U43RJ2rilf(214), 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dtbProfile.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dtbProfile.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dtbProfile.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dtbProfile.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dtbProfile.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dtbProfile.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.DarkGray;
            dataGridViewCellStyle2.Font = new System.Drawing.Font(StringTable.U43RJ2rilf(214), 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dtbProfile.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dtbProfile.ColumnHeadersHeight = 32;
            this.dtbProfile.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dtbProfile.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2,
            this.Column3,
            this.Column4,
            this.Column5,
            this.Column6});
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font(StringTable.U43RJ2rilf(214), 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dtbProfile.DefaultCellStyle = dataGridViewCellStyle3;
            this.dtbProfile.RowTemplate.DefaultCellStyle.Font = dataGridViewCellStyle3.Font;
            this.dtbProfile.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dtbProfile.EnableHeadersVisualStyles = false;
            this.dtbProfile.Location = new System.Drawing.Point(208, 39);
            this.dtbProfile.MultiSelect = false;
            this.dtbProfile.Name = StringTable.U43RJ2rilf(7428);
            this.dtbProfile.Size = new System.Drawing.Size(482, 161);
            this.dtbProfile.TabIndex = 1;
            this.dtbProfile.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dtbProfile_CellContentClick);
            this.dtbProfile.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dtbProfile_CellPainting);
            this.dtbProfile.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dtbProfile_CellValidating);
            this.dtbProfile.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dtbProfile_CellValueChanged);
            this.dtbProfile.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.dtbProfile_RowPostPaint);
            this.dtbProfile.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dtbProfile_RowsAdded);
            this.dtbProfile.RowValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.dtbProfile_RowValidated);
            this.dtbProfile.SelectionChanged += new System.EventHandler(this.dtbProfile_SelectionChanged);
            // 
            // Column1
            // 
            dataGridViewCellStyle4.Format = StringTable.U43RJ2rilf(796);
            this.Column1.DefaultCellStyle = dataGridViewCellStyle4;
            this.Column1.HeaderText = StringTable.U43RJ2rilf(30);
            this.Column1.Name = StringTable.U43RJ2rilf(3138);
            // 
            // Column2
            // 
            dataGridViewCellStyle5.Format = StringTable.U43RJ2rilf(796);
            this.Column2.DefaultCellStyle = dataGridViewCellStyle5;
            this.Column2.HeaderText = StringTable.U43RJ2rilf(24);
            this.Column2.Name = StringTable.U43RJ2rilf(3156);
            // 
            // Column3
            // 
            this.Column3.HeaderText = StringTable.U43RJ2rilf(7452);
            this.Column3.Name = StringTable.U43RJ2rilf(3194);
            // 
            // Column4
            // 
            this.Column4.HeaderText = StringTable.U43RJ2rilf(7462);
            this.Column4.Name = StringTable.U43RJ2rilf(3244);
            // 
            // Column5
            // 
            dataGridViewCellStyle6.Format = StringTable.U43RJ2rilf(796);
            this.Column5.DefaultCellStyle = dataGridViewCellStyle6;
            this.Column5.HeaderText = StringTable.U43RJ2rilf(7472);
            this.Column5.Name = StringTable.U43RJ2rilf(3262);
            // 
            // Column6
            // 
            dataGridViewCellStyle7.Format = StringTable.U43RJ2rilf(796);
            this.Column6.DefaultCellStyle = dataGridViewCellStyle7;
            this.Column6.HeaderText = StringTable.U43RJ2rilf(7480);
            this.Column6.Name = StringTable.U43RJ2rilf(3280);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(12, 12);
            this.splitContainer1.Name = StringTable.U43RJ2rilf(3298);
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.picProfile);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.dtbProfile);
            this.splitContainer1.Panel2.Controls.Add(this.toolStrip1);
            this.splitContainer1.Panel2.Controls.Add(this.trvProfile);
            this.splitContainer1.Panel2.Controls.Add(this.toolStrip2);
            this.splitContainer1.Size = new System.Drawing.Size(690, 520);
            this.splitContainer1.SplitterDistance = 316;
            this.splitContainer1.TabIndex = 3;
            // 
            // picProfile
            // 
            this.picProfile.BackColor = System.Drawing.Color.Silver;
            this.picProfile.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picProfile.Location = new System.Drawing.Point(0, 0);
            this.picProfile.Name = StringTable.U43RJ2rilf(7488);
            this.picProfile.Size = new System.Drawing.Size(690, 316);
            this.picProfile.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picProfile.TabIndex = 0;
            this.picProfile.TabStop = false;
            this.picProfile.SizeChanged += new System.EventHandler(this.picProfile_SizeChanged);
            this.picProfile.Paint += new System.Windows.Forms.PaintEventHandler(this.picProfile_Paint);
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnAdd,
            this.btnRemove,
            this.btnClear,
            this.toolStripLabel1,
            this.btnImport});
            this.toolStrip1.Location = new System.Drawing.Point(208, 0);
            this.toolStrip1.Name = StringTable.U43RJ2rilf(3954);
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip1.Size = new System.Drawing.Size(482, 39);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = StringTable.U43RJ2rilf(3954);
            // 
            // btnAdd
            // 
            this.btnAdd.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnAdd.Enabled = false;
            this.btnAdd.Image = Properties.Resources.Add;
            this.btnAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAdd.Name = StringTable.U43RJ2rilf(7512);
            this.btnAdd.Size = new System.Drawing.Size(36, 36);
            this.btnAdd.Text = StringTable.U43RJ2rilf(6236);
            this.btnAdd.ToolTipText = StringTable.U43RJ2rilf(6938);
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnRemove.Enabled = false;
            this.btnRemove.Image = Properties.Resources.deleteLine;
            this.btnRemove.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRemove.Name = StringTable.U43RJ2rilf(7528);
            this.btnRemove.Size = new System.Drawing.Size(36, 36);
            this.btnRemove.Text = StringTable.U43RJ2rilf(6332);
            this.btnRemove.ToolTipText = StringTable.U43RJ2rilf(6658);
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnClear
            // 
            this.btnClear.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnClear.Enabled = false;
            this.btnClear.Image = Properties.Resources.deleteLines;
            this.btnClear.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnClear.Name = StringTable.U43RJ2rilf(7550);
            this.btnClear.Size = new System.Drawing.Size(36, 36);
            this.btnClear.Text = StringTable.U43RJ2rilf(6702);
            this.btnClear.ToolTipText = StringTable.U43RJ2rilf(6610);
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = StringTable.U43RJ2rilf(4160);
            this.toolStripLabel1.Size = new System.Drawing.Size(25, 36);
            this.toolStripLabel1.Text = StringTable.U43RJ2rilf(4242);
            // 
            // btnImport
            // 
            this.btnImport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnImport.Image = Properties.Resources.drawPathDXF;
            this.btnImport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnImport.Name = StringTable.U43RJ2rilf(7570);
            this.btnImport.Size = new System.Drawing.Size(36, 36);
            this.btnImport.Text = StringTable.U43RJ2rilf(6236);
            this.btnImport.ToolTipText = StringTable.U43RJ2rilf(7592);
            this.btnImport.Visible = false;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // trvProfile
            // 
            this.trvProfile.BackColor = System.Drawing.SystemColors.Control;
            this.trvProfile.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.trvProfile.Dock = System.Windows.Forms.DockStyle.Left;
            this.trvProfile.FullRowSelect = true;
            this.trvProfile.HideSelection = false;
            this.trvProfile.ImageIndex = 0;
            this.trvProfile.ImageList = this.imgNodes;
            this.trvProfile.Location = new System.Drawing.Point(37, 0);
            this.trvProfile.Margin = new System.Windows.Forms.Padding(30, 3, 3, 3);
            this.trvProfile.Name = StringTable.U43RJ2rilf(7620);
            this.trvProfile.SelectedImageIndex = 0;
            this.trvProfile.ShowLines = false;
            this.trvProfile.Size = new System.Drawing.Size(171, 200);
            this.trvProfile.TabIndex = 2;
            this.trvProfile.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.trvProfile_BeforeSelect);
            this.trvProfile.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.trvProfile_AfterSelect);
            // 
            // imgNodes
            // 
            this.imgNodes.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject(StringTable.U43RJ2rilf(7644))));
            this.imgNodes.TransparentColor = System.Drawing.Color.Transparent;
            // Without the image stream the list stays empty and has no images to name.
            if (!this.imgNodes.Images.Empty)
            {
                this.imgNodes.Images.SetKeyName(0, StringTable.U43RJ2rilf(7688));
                this.imgNodes.Images.SetKeyName(1, StringTable.U43RJ2rilf(7704));
                this.imgNodes.Images.SetKeyName(2, StringTable.U43RJ2rilf(7718));
                this.imgNodes.Images.SetKeyName(3, StringTable.U43RJ2rilf(7740));
            }
            // 
            // toolStrip2
            // 
            this.toolStrip2.Dock = System.Windows.Forms.DockStyle.Left;
            this.toolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip2.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnAddG,
            this.btnRemoveG,
            this.btnClearG});
            this.toolStrip2.Location = new System.Drawing.Point(0, 0);
            this.toolStrip2.Name = StringTable.U43RJ2rilf(4394);
            this.toolStrip2.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip2.Size = new System.Drawing.Size(37, 200);
            this.toolStrip2.TabIndex = 3;
            this.toolStrip2.Text = StringTable.U43RJ2rilf(4394);
            // 
            // btnAddG
            // 
            this.btnAddG.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnAddG.Enabled = false;
            this.btnAddG.Image = Properties.Resources.Add;
            this.btnAddG.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAddG.Name = StringTable.U43RJ2rilf(7760);
            this.btnAddG.Size = new System.Drawing.Size(34, 36);
            this.btnAddG.ToolTipText = StringTable.U43RJ2rilf(7778);
            this.btnAddG.Click += new System.EventHandler(this.btnAddG_Click);
            // 
            // btnRemoveG
            // 
            this.btnRemoveG.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnRemoveG.Enabled = false;
            this.btnRemoveG.Image = Properties.Resources.deleteLine;
            this.btnRemoveG.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRemoveG.Name = StringTable.U43RJ2rilf(7804);
            this.btnRemoveG.Size = new System.Drawing.Size(34, 36);
            this.btnRemoveG.ToolTipText = StringTable.U43RJ2rilf(7828);
            this.btnRemoveG.Click += new System.EventHandler(this.btnRemoveG_Click);
            // 
            // btnClearG
            // 
            this.btnClearG.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnClearG.Enabled = false;
            this.btnClearG.Image = Properties.Resources.deleteLines;
            this.btnClearG.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnClearG.Name = StringTable.U43RJ2rilf(7860);
            this.btnClearG.Size = new System.Drawing.Size(34, 36);
            this.btnClearG.Text = StringTable.U43RJ2rilf(6702);
            this.btnClearG.ToolTipText = StringTable.U43RJ2rilf(6610);
            this.btnClearG.Click += new System.EventHandler(this.btnClearG_Click);
            // 
            // dlgImport
            // 
            this.dlgImport.FileName = StringTable.U43RJ2rilf(4876);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(546, 538);
            this.btnOk.Name = StringTable.U43RJ2rilf(7882);
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 5;
            this.btnOk.Text = StringTable.U43RJ2rilf(7896);
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(627, 538);
            this.btnCancel.Name = StringTable.U43RJ2rilf(7904);
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = StringTable.U43RJ2rilf(7926);
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // frmProfile
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(714, 573);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.splitContainer1);
            this.Font = new System.Drawing.Font(StringTable.U43RJ2rilf(214), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MinimumSize = new System.Drawing.Size(730, 612);
            this.Name = StringTable.U43RJ2rilf(7942);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = StringTable.U43RJ2rilf(7966);
            this.Load += new System.EventHandler(this.frmProfile_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dtbProfile)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picProfile)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private MyToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnAdd;
        private System.Windows.Forms.ToolStripButton btnRemove;
        private System.Windows.Forms.ToolStripButton btnClear;
        private System.Windows.Forms.DataGridView dtbProfile;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.PictureBox picProfile;
        private System.Windows.Forms.ToolStripButton btnImport;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TreeView trvProfile;
        private MyToolStrip toolStrip2;
        private System.Windows.Forms.ToolStripButton btnAddG;
        private System.Windows.Forms.ToolStripButton btnRemoveG;
        private System.Windows.Forms.ToolStripButton btnClearG;
        private System.Windows.Forms.ImageList imgNodes;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Column3;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Column4;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column5;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column6;
        private System.Windows.Forms.OpenFileDialog dlgImport;
    }
}
