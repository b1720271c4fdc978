namespace tordeVan
{
    partial class SaveAsOptionsDlg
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveAsOptionsDlg));
            rbtnReplace = new System.Windows.Forms.RadioButton();
            rbtnNewVersion = new System.Windows.Forms.RadioButton();
            rbtnNewDoc = new System.Windows.Forms.RadioButton();
            groupBox1 = new System.Windows.Forms.GroupBox();
            btnOK = new System.Windows.Forms.Button();
            btnCancel = new System.Windows.Forms.Button();
            groupBox2 = new System.Windows.Forms.GroupBox();
            labelDoc = new System.Windows.Forms.Label();
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            SuspendLayout();
            // 
            // rbtnReplace
            // 
            resources.ApplyResources(rbtnReplace, "rbtnReplace");
            rbtnReplace.Name = "rbtnReplace";
            rbtnReplace.UseVisualStyleBackColor = true;
            rbtnReplace.CheckedChanged += rbtnReplace_CheckedChanged;
            // 
            // rbtnNewVersion
            // 
            resources.ApplyResources(rbtnNewVersion, "rbtnNewVersion");
            rbtnNewVersion.Checked = true;
            rbtnNewVersion.Name = "rbtnNewVersion";
            rbtnNewVersion.TabStop = true;
            rbtnNewVersion.UseVisualStyleBackColor = true;
            rbtnNewVersion.CheckedChanged += rbtnNewVersion_CheckedChanged;
            // 
            // rbtnNewDoc
            // 
            resources.ApplyResources(rbtnNewDoc, "rbtnNewDoc");
            rbtnNewDoc.Name = "rbtnNewDoc";
            rbtnNewDoc.UseVisualStyleBackColor = true;
            rbtnNewDoc.CheckedChanged += rbtnNewDoc_CheckedChanged;
            // 
            // groupBox1
            // 
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Controls.Add(rbtnReplace);
            groupBox1.Controls.Add(rbtnNewDoc);
            groupBox1.Controls.Add(rbtnNewVersion);
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // btnOK
            // 
            resources.ApplyResources(btnOK, "btnOK");
            btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            btnOK.Name = "btnOK";
            btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            resources.ApplyResources(btnCancel, "btnCancel");
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Name = "btnCancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            resources.ApplyResources(groupBox2, "groupBox2");
            groupBox2.Controls.Add(labelDoc);
            groupBox2.Name = "groupBox2";
            groupBox2.TabStop = false;
            // 
            // labelDoc
            // 
            resources.ApplyResources(labelDoc, "labelDoc");
            labelDoc.AutoEllipsis = true;
            labelDoc.Name = "labelDoc";
            // 
            // SaveAsOptionsDlg
            // 
            AcceptButton = btnOK;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(groupBox2);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(groupBox1);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SaveAsOptionsDlg";
            ShowIcon = false;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox2.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.RadioButton rbtnReplace;
        private System.Windows.Forms.RadioButton rbtnNewVersion;
        private System.Windows.Forms.RadioButton rbtnNewDoc;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label labelDoc;
    }
}
