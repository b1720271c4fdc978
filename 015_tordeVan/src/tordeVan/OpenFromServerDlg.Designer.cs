namespace tordeVan
{
    partial class OpenFromServerDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpenFromServerDlg));
            this.btnGetLatest = new System.Windows.Forms.Button();
            this.btnGetSelected = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.labelExplanation = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnGetLatest
            // 
            resources.ApplyResources(this.btnGetLatest, "btnGetLatest");
            this.btnGetLatest.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnGetLatest.Name = "btnGetLatest";
            this.btnGetLatest.UseVisualStyleBackColor = true;
            // 
            // btnGetSelected
            // 
            resources.ApplyResources(this.btnGetSelected, "btnGetSelected");
            this.btnGetSelected.DialogResult = System.Windows.Forms.DialogResult.No;
            this.btnGetSelected.Name = "btnGetSelected";
            this.btnGetSelected.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // labelExplanation
            // 
            resources.ApplyResources(this.labelExplanation, "labelExplanation");
            this.labelExplanation.Name = "labelExplanation";
            // 
            // OpenFromServerDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelExplanation);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnGetSelected);
            this.Controls.Add(this.btnGetLatest);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OpenFromServerDlg";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button btnGetLatest;
        private System.Windows.Forms.Button btnGetSelected;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label labelExplanation;
    }
}
