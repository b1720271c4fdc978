namespace tordeVan
{
    partial class PropertySheet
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
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertySheet));
            listView1 = new System.Windows.Forms.ListView();
            columnHeader1 = new System.Windows.Forms.ColumnHeader();
            columnHeader2 = new System.Windows.Forms.ColumnHeader();
            columnHeader3 = new System.Windows.Forms.ColumnHeader();
            il_connected = new System.Windows.Forms.ImageList(components);
            btnAddServer = new System.Windows.Forms.Button();
            label1 = new System.Windows.Forms.Label();
            btnRemoveServer = new System.Windows.Forms.Button();
            docid_in_title = new System.Windows.Forms.CheckBox();
            sync_save = new System.Windows.Forms.CheckBox();
            label2 = new System.Windows.Forms.Label();
            SuspendLayout();
            // 
            // listView1
            // 
            listView1.Activation = System.Windows.Forms.ItemActivation.TwoClick;
            resources.ApplyResources(listView1, "listView1");
            listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { columnHeader1, columnHeader2, columnHeader3 });
            listView1.FullRowSelect = true;
            listView1.GridLines = true;
            listView1.HideSelection = false;
            listView1.MultiSelect = false;
            listView1.Name = "listView1";
            listView1.ShowItemToolTips = true;
            listView1.StateImageList = il_connected;
            listView1.UseCompatibleStateImageBehavior = false;
            listView1.View = System.Windows.Forms.View.Details;
            listView1.ItemActivate += listView1__ItemActivate;
            listView1.SelectedIndexChanged += listView1_SelectedIndexChanged;
            listView1.KeyPress += listView1_KeyPress;
            // 
            // columnHeader1
            // 
            columnHeader1.Name = "columnHeader1";
            resources.ApplyResources(columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            columnHeader2.Name = "columnHeader2";
            resources.ApplyResources(columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(columnHeader3, "columnHeader3");
            // 
            // il_connected
            // 
            il_connected.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("il_connected.ImageStream");
            il_connected.TransparentColor = System.Drawing.Color.Transparent;
            il_connected.Images.SetKeyName(0, "disconnected_20.png");
            il_connected.Images.SetKeyName(1, "connected_20.png");
            // 
            // btnAddServer
            // 
            resources.ApplyResources(btnAddServer, "btnAddServer");
            btnAddServer.Name = "btnAddServer";
            btnAddServer.UseVisualStyleBackColor = true;
            btnAddServer.Click += btnAddServer_Click;
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // btnRemoveServer
            // 
            resources.ApplyResources(btnRemoveServer, "btnRemoveServer");
            btnRemoveServer.Name = "btnRemoveServer";
            btnRemoveServer.UseVisualStyleBackColor = true;
            btnRemoveServer.Click += btnRemoveServer_Click;
            // 
            // docid_in_title
            // 
            resources.ApplyResources(docid_in_title, "docid_in_title");
            docid_in_title.Name = "docid_in_title";
            docid_in_title.UseVisualStyleBackColor = true;
            // 
            // sync_save
            // 
            resources.ApplyResources(sync_save, "sync_save");
            sync_save.Name = "sync_save";
            sync_save.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // PropertySheet
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(label2);
            Controls.Add(sync_save);
            Controls.Add(docid_in_title);
            Controls.Add(btnRemoveServer);
            Controls.Add(label1);
            Controls.Add(btnAddServer);
            Controls.Add(listView1);
            Name = "PropertySheet";
            ShowIcon = false;
            Load += PropertySheet_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.Button btnAddServer;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnRemoveServer;
        private System.Windows.Forms.CheckBox docid_in_title;
        private System.Windows.Forms.CheckBox sync_save;
        private System.Windows.Forms.ImageList il_connected;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.Label label2;
    }
}
