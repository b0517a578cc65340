namespace Flash75Core
{
    partial class frmProjector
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

        private void InitializeComponent()
        {
            this.picLayer = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.picLayer)).BeginInit();
            this.SuspendLayout();
            // 
            // picLayer
            // 
            this.picLayer.BackColor = System.Drawing.Color.Black;
            this.picLayer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picLayer.Name = "picLayer";
            this.picLayer.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Normal;
            this.picLayer.TabStop = false;
            // 
            // frmProjector
            // 
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.picLayer);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmProjector";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.picLayer)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.PictureBox picLayer;
    }
}
