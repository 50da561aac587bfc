using System.Windows.Forms;
using CyraDor.Properties;

namespace CyraDor
{
    /// <summary>
    /// Informazioni sul programma e stato della licenza dei due motori (rettangolare e a forma).
    /// </summary>
    public class frmAbout : Form
    {
        public frmAbout(bool bSquare, bool bShape)
        {
            // Must run first: the controls assigned below are created here and are null before it.
            InitializeComponent();
            // AppDate holds the product version.
            this.lblVersion.Text = "CyraDor v" + CommonSet.AppDate;
            // Both licence pictures use the same checked/unchecked pair, so only the flag tells
            // them apart.
            this.picSquare.Image = bSquare ? Resources.chekedLic : Resources.unchekedLic;
            this.picShape.Image = bShape ? Resources.chekedLic : Resources.unchekedLic;
            this.lblSquare.Text = "Rectangular nesting: " + (bSquare ? "licensed" : "not licensed");
            this.lblShape.Text = "True shape nesting: " + (bShape ? "licensed" : "not licensed");
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.picLogo = new System.Windows.Forms.PictureBox();
            this.lblVersion = new System.Windows.Forms.Label();
            this.picSquare = new System.Windows.Forms.PictureBox();
            this.lblSquare = new System.Windows.Forms.Label();
            this.picShape = new System.Windows.Forms.PictureBox();
            this.lblShape = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSquare)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picShape)).BeginInit();
            this.SuspendLayout();
            // 
            // picLogo
            // 
            this.picLogo.Image = Resources.logo;
            this.picLogo.Location = new System.Drawing.Point(12, 12);
            this.picLogo.Name = "picLogo";
            this.picLogo.Size = new System.Drawing.Size(64, 64);
            this.picLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // lblVersion
            // 
            this.lblVersion.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.lblVersion.Location = new System.Drawing.Point(88, 12);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(260, 24);
            // 
            // picSquare
            // 
            this.picSquare.Location = new System.Drawing.Point(88, 48);
            this.picSquare.Name = "picSquare";
            this.picSquare.Size = new System.Drawing.Size(16, 16);
            // 
            // lblSquare
            // 
            this.lblSquare.Image = Resources.SquareLicence;
            this.lblSquare.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblSquare.Location = new System.Drawing.Point(110, 48);
            this.lblSquare.Name = "lblSquare";
            this.lblSquare.Size = new System.Drawing.Size(238, 16);
            // 
            // picShape
            // 
            this.picShape.Location = new System.Drawing.Point(88, 72);
            this.picShape.Name = "picShape";
            this.picShape.Size = new System.Drawing.Size(16, 16);
            // 
            // lblShape
            // 
            this.lblShape.Image = Resources.ShapeLicence;
            this.lblShape.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblShape.Location = new System.Drawing.Point(110, 72);
            this.lblShape.Name = "lblShape";
            this.lblShape.Size = new System.Drawing.Size(238, 16);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(273, 104);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // frmAbout
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(360, 139);
            this.Controls.Add(this.picLogo);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.picSquare);
            this.Controls.Add(this.lblSquare);
            this.Controls.Add(this.picShape);
            this.Controls.Add(this.lblShape);
            this.Controls.Add(this.btnOK);
            this.Font = new System.Drawing.Font("Arial", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAbout";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About CyraDor";
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSquare)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picShape)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.PictureBox picLogo;
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.PictureBox picSquare;
        private System.Windows.Forms.Label lblSquare;
        private System.Windows.Forms.PictureBox picShape;
        private System.Windows.Forms.Label lblShape;
        private System.Windows.Forms.Button btnOK;
    }
}
