namespace CyraDor
{
    partial class frmPreview
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timer1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Interval = 2200;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // frmPreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(407, 207);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmPreview";
            this.Load += new System.EventHandler(this.frmPreview_Load);
            this.MouseLeave += new System.EventHandler(this.frmPreview_MouseLeave);
            this.ResumeLayout(false);
        }
    }
}
