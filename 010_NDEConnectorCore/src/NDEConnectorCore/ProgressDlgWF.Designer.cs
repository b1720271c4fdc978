namespace NDEConnectorCore
{
    partial class ProgressDlgWF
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
            this.SuspendLayout();
            // 
            // ProgressDlgWF
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(323, 106);
            this.Name = "ProgressDlgWF";
            this.Text = "ProgressDlgWF";
            this.Load += new System.EventHandler(this.ProgressDlgWF_Load);
            this.ResumeLayout(false);
        }
    }
}
