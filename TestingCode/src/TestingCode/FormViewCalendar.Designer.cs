namespace TestingCode
{
    partial class FormViewCalendar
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
            this.stickCalendar1 = new TorlaTor.StickCalendar();
            this.SuspendLayout();
            // 
            // stickCalendar1
            // 
            this.stickCalendar1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.stickCalendar1.CalendarDate = new System.DateTime(((long)(0)));
            this.stickCalendar1.Location = new System.Drawing.Point(12, 12);
            this.stickCalendar1.Name = "stickCalendar1";
            this.stickCalendar1.Size = new System.Drawing.Size(776, 426);
            this.stickCalendar1.TabIndex = 0;
            this.stickCalendar1.User = -1;
            this.stickCalendar1.UserListType = 0;
            this.stickCalendar1.Load += new System.EventHandler(this.stickCalendar1_Load);
            this.stickCalendar1.DbaseReadEvent += new TorlaTor.StickCalendar.DbaseReadEventHandler(this.stickCalendar1_DbaseRead);
            this.stickCalendar1.DbaseDeleteItem += new TorlaTor.StickCalendar.DbaseDeleteItemEventHandler(this.stickCalendar1_DbaseDeleteItem);
            this.stickCalendar1.DbaseEditEvent += new TorlaTor.StickCalendar.DbaseEditItemEventHandler(this.stickCalendar1_DbaseEditItem);
            this.stickCalendar1.DbaseCreateEvent += new TorlaTor.StickCalendar.DbaseCreateItemEventHandler(this.stickCalendar1_DbaseCreateItem);
            // 
            // FormViewCalendar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.stickCalendar1);
            this.Name = "FormViewCalendar";
            this.Text = "FormListViewCalendar";
            this.Load += new System.EventHandler(this.FormViewCalendar_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private TorlaTor.StickCalendar stickCalendar1;
    }
}
