namespace TestingCode
{
    partial class FormSelectFiles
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
            this.checkedListBox1 = new System.Windows.Forms.CheckedListBox();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.button1 = new System.Windows.Forms.Button();
            this.treeViewDirSelection = new System.Windows.Forms.TreeView();
            this.checkedListBoxSelectedFiles = new System.Windows.Forms.CheckedListBox();
            this.SuspendLayout();
            // 
            // checkedListBox1
            // 
            this.checkedListBox1.FormattingEnabled = true;
            this.checkedListBox1.Location = new System.Drawing.Point(409, 12);
            this.checkedListBox1.Name = "checkedListBox1";
            this.checkedListBox1.Size = new System.Drawing.Size(379, 364);
            this.checkedListBox1.TabIndex = 0;
            this.checkedListBox1.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBox1_ItemCheck);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(72, 403);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = "Select folder ";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // treeViewDirSelection
            // 
            this.treeViewDirSelection.HideSelection = false;
            this.treeViewDirSelection.Location = new System.Drawing.Point(12, 12);
            this.treeViewDirSelection.Name = "treeViewDirSelection";
            this.treeViewDirSelection.Size = new System.Drawing.Size(391, 364);
            this.treeViewDirSelection.TabIndex = 2;
            this.treeViewDirSelection.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeViewDirSelection_NodeMouseClick);
            // 
            // checkedListBoxSelectedFiles
            // 
            this.checkedListBoxSelectedFiles.FormattingEnabled = true;
            this.checkedListBoxSelectedFiles.Location = new System.Drawing.Point(794, 12);
            this.checkedListBoxSelectedFiles.Name = "checkedListBoxSelectedFiles";
            this.checkedListBoxSelectedFiles.Size = new System.Drawing.Size(403, 364);
            this.checkedListBoxSelectedFiles.TabIndex = 3;
            this.checkedListBoxSelectedFiles.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxSelectedFiles_ItemCheck);
            this.checkedListBoxSelectedFiles.MouseUp += new System.Windows.Forms.MouseEventHandler(this.checkedListBoxSelectedFiles_MouseUp);
            this.checkedListBoxSelectedFiles.KeyUp += new System.Windows.Forms.KeyEventHandler(this.checkedListBoxSelectedFiles_KeyUp);
            // 
            // FormSelectFiles
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1209, 454);
            this.Controls.Add(this.checkedListBoxSelectedFiles);
            this.Controls.Add(this.treeViewDirSelection);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.checkedListBox1);
            this.Name = "FormSelectFiles";
            this.Text = "FormSelectFiles";
            this.Load += new System.EventHandler(this.FormSelectFiles_Load);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.CheckedListBox checkedListBox1;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.TreeView treeViewDirSelection;
        private System.Windows.Forms.CheckedListBox checkedListBoxSelectedFiles;
    }
}
