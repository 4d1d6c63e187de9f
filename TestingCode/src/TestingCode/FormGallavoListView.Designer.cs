namespace TestingCode
{
    partial class FormGallavoListView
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormGallavoListView));
            this.ppdListView = new System.Windows.Forms.PrintPreviewDialog();
            this.pdocListView = new System.Drawing.Printing.PrintDocument();
            this.buttonPreview = new System.Windows.Forms.Button();
            this.printDialog1 = new System.Windows.Forms.PrintDialog();
            this.pageSetupDialog1 = new System.Windows.Forms.PageSetupDialog();
            this.buttonPageSetup = new System.Windows.Forms.Button();
            this.buttonPrint = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxTitle = new System.Windows.Forms.TextBox();
            this.checkBoxPrintSel = new System.Windows.Forms.CheckBox();
            this.checkBoxFit = new System.Windows.Forms.CheckBox();
            this.buttonSelected = new System.Windows.Forms.Button();
            this.buttonTest = new System.Windows.Forms.Button();
            this.timerTLV = new System.Windows.Forms.Timer(this.components);
            this.gallavoListView1 = new BranoNex.GallavoListView();
            this.SuspendLayout();
            // 
            // ppdListView
            // 
            this.ppdListView.AutoScrollMargin = new System.Drawing.Size(0, 0);
            this.ppdListView.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.ppdListView.ClientSize = new System.Drawing.Size(400, 300);
            this.ppdListView.Document = this.pdocListView;
            this.ppdListView.Enabled = true;
            this.ppdListView.Icon = ((System.Drawing.Icon)(resources.GetObject("ppdListView.Icon")));
            this.ppdListView.Name = "ppdListView";
            this.ppdListView.Visible = false;
            // 
            // pdocListView
            // 
            this.pdocListView.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.pdocListView_BeginPrint);
            this.pdocListView.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.pdocListView_PrintPage);
            // 
            // buttonPreview
            // 
            this.buttonPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonPreview.Location = new System.Drawing.Point(170, 414);
            this.buttonPreview.Name = "buttonPreview";
            this.buttonPreview.Size = new System.Drawing.Size(75, 23);
            this.buttonPreview.TabIndex = 3;
            this.buttonPreview.Text = "Preview";
            this.buttonPreview.UseVisualStyleBackColor = true;
            this.buttonPreview.Click += new System.EventHandler(this.buttonPreview_Click);
            // 
            // printDialog1
            // 
            this.printDialog1.UseEXDialog = true;
            // 
            // pageSetupDialog1
            // 
            this.pageSetupDialog1.Document = this.pdocListView;
            // 
            // buttonPageSetup
            // 
            this.buttonPageSetup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonPageSetup.Location = new System.Drawing.Point(251, 415);
            this.buttonPageSetup.Name = "buttonPageSetup";
            this.buttonPageSetup.Size = new System.Drawing.Size(75, 23);
            this.buttonPageSetup.TabIndex = 4;
            this.buttonPageSetup.Text = "Page Setup";
            this.buttonPageSetup.UseVisualStyleBackColor = true;
            this.buttonPageSetup.Visible = false;
            this.buttonPageSetup.Click += new System.EventHandler(this.buttonPageSetup_Click);
            // 
            // buttonPrint
            // 
            this.buttonPrint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonPrint.Location = new System.Drawing.Point(332, 414);
            this.buttonPrint.Name = "buttonPrint";
            this.buttonPrint.Size = new System.Drawing.Size(75, 23);
            this.buttonPrint.TabIndex = 5;
            this.buttonPrint.Text = "Print";
            this.buttonPrint.UseVisualStyleBackColor = true;
            this.buttonPrint.Visible = false;
            this.buttonPrint.Click += new System.EventHandler(this.buttonPrint_Click);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(604, 420);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(27, 13);
            this.label1.TabIndex = 19;
            this.label1.Text = "Title";
            // 
            // textBoxTitle
            // 
            this.textBoxTitle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textBoxTitle.Location = new System.Drawing.Point(637, 415);
            this.textBoxTitle.Name = "textBoxTitle";
            this.textBoxTitle.Size = new System.Drawing.Size(151, 20);
            this.textBoxTitle.TabIndex = 8;
            this.textBoxTitle.TextChanged += new System.EventHandler(this.textBoxTitle_TextChanged);
            // 
            // checkBoxPrintSel
            // 
            this.checkBoxPrintSel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxPrintSel.AutoSize = true;
            this.checkBoxPrintSel.Location = new System.Drawing.Point(506, 418);
            this.checkBoxPrintSel.Name = "checkBoxPrintSel";
            this.checkBoxPrintSel.Size = new System.Drawing.Size(92, 17);
            this.checkBoxPrintSel.TabIndex = 7;
            this.checkBoxPrintSel.Text = "Print selection";
            this.checkBoxPrintSel.UseVisualStyleBackColor = true;
            this.checkBoxPrintSel.CheckedChanged += new System.EventHandler(this.checkBoxPrintSel_CheckedChanged);
            // 
            // checkBoxFit
            // 
            this.checkBoxFit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxFit.AutoSize = true;
            this.checkBoxFit.Location = new System.Drawing.Point(424, 418);
            this.checkBoxFit.Name = "checkBoxFit";
            this.checkBoxFit.Size = new System.Drawing.Size(76, 17);
            this.checkBoxFit.TabIndex = 6;
            this.checkBoxFit.Text = "Fit to page";
            this.checkBoxFit.UseVisualStyleBackColor = true;
            this.checkBoxFit.CheckedChanged += new System.EventHandler(this.checkBoxFit_CheckedChanged);
            // 
            // buttonSelected
            // 
            this.buttonSelected.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonSelected.Location = new System.Drawing.Point(12, 415);
            this.buttonSelected.Name = "buttonSelected";
            this.buttonSelected.Size = new System.Drawing.Size(69, 23);
            this.buttonSelected.TabIndex = 1;
            this.buttonSelected.Text = "selected";
            this.buttonSelected.UseVisualStyleBackColor = true;
            this.buttonSelected.Click += new System.EventHandler(this.buttonSelected_Click);
            // 
            // buttonTest
            // 
            this.buttonTest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonTest.Location = new System.Drawing.Point(95, 414);
            this.buttonTest.Name = "buttonTest";
            this.buttonTest.Size = new System.Drawing.Size(69, 23);
            this.buttonTest.TabIndex = 2;
            this.buttonTest.Text = "test";
            this.buttonTest.UseVisualStyleBackColor = true;
            this.buttonTest.Click += new System.EventHandler(this.buttonTest_Click);
            // 
            // timerTLV
            // 
            this.timerTLV.Enabled = true;
            this.timerTLV.Interval = 300;
            this.timerTLV.Tick += new System.EventHandler(this.timerTLV_Tick);
            // 
            // gallavoListView1
            // 
            this.gallavoListView1.AllowColumnReorder = true;
            this.gallavoListView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gallavoListView1.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.gallavoListView1.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.gallavoListView1.GridLines = true;
            this.gallavoListView1.HideSelection = false;
            this.gallavoListView1.Location = new System.Drawing.Point(12, 12);
            this.gallavoListView1.MultiSelect = false;
            this.gallavoListView1.Name = "gallavoListView1";
            this.gallavoListView1.nextTabControl = this.buttonSelected;
            this.gallavoListView1.OwnerDraw = true;
            this.gallavoListView1.Size = new System.Drawing.Size(776, 393);
            this.gallavoListView1.TabIndex = 0;
            this.gallavoListView1.gallavoImageList = null;
            this.gallavoListView1.UseCompatibleStateImageBehavior = false;
            this.gallavoListView1.View = System.Windows.Forms.View.Details;
            this.gallavoListView1.AfterLabelEdit += new BranoNex.GallavoListView.TlvItemsEventHandler(this.gallavoListView1_AfterLabelEdit);
            this.gallavoListView1.BeforeLabelEdit += new BranoNex.GallavoListView.TlvItemsNCEventHandler(this.gallavoListView1_BeforeLabelEdit);
            this.gallavoListView1.ActionSelection += new BranoNex.GallavoListView.ItemEventHandler(this.gallavoListView1_ActionSelection);
            this.gallavoListView1.AfterLabelEditCancelOrAccept += new BranoNex.GallavoListView.TlvItemsCancelEventHandler(this.gallavoListView1_AfterLabelEditCancelOrAccept);
            this.gallavoListView1.SetPictureBoxProperties += new BranoNex.GallavoListView.PBTlvItemsEventHandler(this.gallavoListView1_SetPictureBoxProperties);
            this.gallavoListView1.DoubleClick += new BranoNex.GallavoListView.DoubleClickEventHandler(this.gallavoListView1_DoubleClick);
            this.gallavoListView1.MouseDown += new BranoNex.GallavoListView.MouseDownEventHandler(this.gallavoListView1_MouseDown);
            this.gallavoListView1.MouseMoveHeaderLV += new BranoNex.GallavoListView.MouseEventHandlerColumnInHeader(this.gallavoListView1_MouseMoveHeaderLV);
            this.gallavoListView1.MouseMoveListView += new BranoNex.GallavoListView.MouseEventHandlerColumn(this.gallavoListView1_MouseMoveListView);
            this.gallavoListView1.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.gallavoListView1_DrawItem);
            this.gallavoListView1.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.gallavoListView1_DrawSubItem);
            this.gallavoListView1.ItemActivate += new System.EventHandler(this.gallavoListView1_ItemActivate);
            this.gallavoListView1.SelectedIndexChanged += new System.EventHandler(this.gallavoListView1_SelectedIndexChanged);
            this.gallavoListView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gallavoListView1_KeyDown);
            this.gallavoListView1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gallavoListView1_MouseMove);
            this.gallavoListView1.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.gallavoListView1_PreviewKeyDown);
            this.gallavoListView1.Validated += new System.EventHandler(this.gallavoListView1_Validated);
            // 
            // FormGallavoListView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.buttonTest);
            this.Controls.Add(this.buttonSelected);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxTitle);
            this.Controls.Add(this.checkBoxPrintSel);
            this.Controls.Add(this.checkBoxFit);
            this.Controls.Add(this.buttonPrint);
            this.Controls.Add(this.buttonPageSetup);
            this.Controls.Add(this.buttonPreview);
            this.Controls.Add(this.gallavoListView1);
            this.Name = "FormGallavoListView";
            this.Text = "FormGallavoListView";
            this.Load += new System.EventHandler(this.FormGallavoListView_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private BranoNex.GallavoListView gallavoListView1;
        private System.Windows.Forms.PrintPreviewDialog ppdListView;
        private System.Drawing.Printing.PrintDocument pdocListView;
        private System.Windows.Forms.Button buttonPreview;
        private System.Windows.Forms.PrintDialog printDialog1;
        private System.Windows.Forms.PageSetupDialog pageSetupDialog1;
        private System.Windows.Forms.Button buttonPageSetup;
        private System.Windows.Forms.Button buttonPrint;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxTitle;
        private System.Windows.Forms.CheckBox checkBoxPrintSel;
        private System.Windows.Forms.CheckBox checkBoxFit;
        private System.Windows.Forms.Button buttonSelected;
        private System.Windows.Forms.Button buttonTest;
        private System.Windows.Forms.Timer timerTLV;
    }
}
