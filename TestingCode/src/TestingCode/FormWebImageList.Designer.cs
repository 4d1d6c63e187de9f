namespace TestingCode
{
    partial class FormWebImageList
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
            listView1 = new System.Windows.Forms.ListView();
            buttonAdd = new System.Windows.Forms.Button();
            listView2 = new System.Windows.Forms.ListView();
            buttonContent = new System.Windows.Forms.Button();
            textBoxAddress = new System.Windows.Forms.TextBox();
            richTextBox1 = new System.Windows.Forms.RichTextBox();
            SuspendLayout();
            // 
            // listView1
            // 
            listView1.HideSelection = false;
            listView1.Location = new System.Drawing.Point(12, 12);
            listView1.Name = "listView1";
            listView1.OwnerDraw = true;
            listView1.Size = new System.Drawing.Size(67, 334);
            listView1.TabIndex = 0;
            listView1.UseCompatibleStateImageBehavior = false;
            listView1.View = System.Windows.Forms.View.Details;
            listView1.DrawColumnHeader += listView1_DrawColumnHeader;
            listView1.DrawSubItem += listView1_DrawSubItem;
            // 
            // buttonAdd
            // 
            buttonAdd.Location = new System.Drawing.Point(41, 384);
            buttonAdd.Name = "buttonAdd";
            buttonAdd.Size = new System.Drawing.Size(75, 23);
            buttonAdd.TabIndex = 1;
            buttonAdd.Text = "Add";
            buttonAdd.UseVisualStyleBackColor = true;
            buttonAdd.Click += buttonAdd_Click;
            // 
            // listView2
            // 
            listView2.GridLines = true;
            listView2.HideSelection = false;
            listView2.LabelEdit = true;
            listView2.Location = new System.Drawing.Point(85, 12);
            listView2.Name = "listView2";
            listView2.Size = new System.Drawing.Size(85, 334);
            listView2.TabIndex = 2;
            listView2.UseCompatibleStateImageBehavior = false;
            listView2.View = System.Windows.Forms.View.Details;
            listView2.DrawSubItem += listView2_DrawSubItem;
            // 
            // buttonContent
            // 
            buttonContent.Location = new System.Drawing.Point(147, 384);
            buttonContent.Name = "buttonContent";
            buttonContent.Size = new System.Drawing.Size(113, 23);
            buttonContent.TabIndex = 4;
            buttonContent.Text = "check content";
            buttonContent.UseVisualStyleBackColor = true;
            buttonContent.Click += buttonContent_Click;
            // 
            // textBoxAddress
            // 
            textBoxAddress.Location = new System.Drawing.Point(280, 386);
            textBoxAddress.Name = "textBoxAddress";
            textBoxAddress.Size = new System.Drawing.Size(276, 20);
            textBoxAddress.TabIndex = 5;
            // 
            // richTextBox1
            // 
            richTextBox1.Location = new System.Drawing.Point(176, 12);
            richTextBox1.Name = "richTextBox1";
            richTextBox1.Size = new System.Drawing.Size(612, 334);
            richTextBox1.TabIndex = 6;
            richTextBox1.Text = "";
            // 
            // FormWebImageList
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(800, 450);
            Controls.Add(richTextBox1);
            Controls.Add(textBoxAddress);
            Controls.Add(buttonContent);
            Controls.Add(listView2);
            Controls.Add(buttonAdd);
            Controls.Add(listView1);
            Name = "FormWebImageList";
            Text = "FormWebImageList";
            Load += FormWebImageList_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.ListView listView2;
        private System.Windows.Forms.Button buttonContent;
        private System.Windows.Forms.TextBox textBoxAddress;
        private System.Windows.Forms.RichTextBox richTextBox1;
    }
}
