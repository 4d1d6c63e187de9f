/*
 * Fills a custom list view with thirteen columns and 72 rows, hands it an embedded editor for
 * chosen columns, reports its events in message boxes and tooltips, and prints or previews it.
 * Printing starts in pdocListView: BeginPrint calls PreparePrint, which measures every column in
 * hundredths of an inch. Each PrintPage then calls OnPrintPage, which draws one page. OnPrintPage
 * keeps m_nStartRow, m_nStartCol and m_nPageNumber between calls and resets them after the last
 * page. The title box and the two check boxes only copy their values into fields that the page
 * code reads. Load also swaps two buttons on the preview dialog's toolbar for buttons that open
 * the print and page setup dialogs, and the designer's timer passes each tick on to the list view.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using BranoNex;

namespace TestingCode
{
    public partial class FormGallavoListView : Form
    {
        /// <summary>
        /// Holds the width of each column in hundredths of an inch, by index in
        /// gallavoListView1.Columns. PreparePrint sizes and fills it at the start of each print
        /// job, and OnPrintPage reads it for both header and row cells.
        /// </summary>
        private float[] m_arColsWidth;

        public FormGallavoListView()
        {
            InitializeComponent();
        }

        private void gallavoListView1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// True while the form is loading. It is set to false as the last step of
        /// FormGallavoListView_Load.
        /// </summary>
        private bool loading = true;

        /// <summary>
        /// Registers the editor factory, builds a five-colour image list, adds thirteen columns
        /// with fixed pixel widths and then the rows. After that it gives each row an image in
        /// column 4, changes a few cell values, and rebuilds part of the print preview toolbar.
        /// </summary>
        private void FormGallavoListView_Load(object sender, EventArgs e)
        {
            gallavoListView1.ProcessEmbeddedObjectsInColumns += ProcessEmbeddedObjectsInColumns_Method;
            Image img1 = DrawFilledRectangle(20, 20, Brushes.LightGray);
            Image img2 = DrawFilledRectangle(20, 20, Brushes.Brown);
            Image img3 = DrawFilledRectangle(20, 20, Brushes.LightGreen);
            Image img4 = DrawFilledRectangle(20, 20, Brushes.Red);
            Image img5 = DrawFilledRectangle(20, 20, Brushes.Purple);
            // The swatches go in at indexes 0 to 4 in this order: LightGray, Brown, LightGreen,
            // Red, Purple. The ImageIndex values set on column 4 further down refer to these
            // positions.
            ImageList imgl = new ImageList();

            imgl.Images.Add(img1);
            imgl.Images.Add(img2);
            imgl.Images.Add(img3);
            imgl.Images.Add(img4);
            imgl.Images.Add(img5);
            gallavoListView1.gallavoImageList = imgl;

            // These columns get indexes 0 to 12. ProcessEmbeddedObjectsInColumns_Method picks an
            // editor by these indexes, and PreparePrint measures their widths.
            gallavoListView1.TlvColumns.Add("Test 1");
            gallavoListView1.TlvColumns.Add("Test 2");
            gallavoListView1.TlvColumns.Add("Test 3");
            gallavoListView1.TlvColumns.Add("Test 4");
            gallavoListView1.TlvColumns.Add("Test 5");
            gallavoListView1.TlvColumns.Add("Test 6");
            gallavoListView1.TlvColumns.Add("Test 7");
            gallavoListView1.TlvColumns.Add("Test 8");
            gallavoListView1.TlvColumns.Add("Test 9");
            gallavoListView1.TlvColumns.Add("Test 10");
            gallavoListView1.TlvColumns.Add("Test 11");
            gallavoListView1.TlvColumns.Add("Test 12");
            gallavoListView1.TlvColumns.Add("Test 13");
            gallavoListView1.TlvColumns[0].LvColumn.Width = 50;
            gallavoListView1.TlvColumns[1].LvColumn.Width = 50;
            gallavoListView1.TlvColumns[2].LvColumn.Width = 50;
            gallavoListView1.TlvColumns[3].LvColumn.Width = 50;
            gallavoListView1.TlvColumns[4].LvColumn.Width = 50;
            gallavoListView1.TlvColumns[5].LvColumn.Width = 50;
            gallavoListView1.TlvColumns[6].LvColumn.Width = 80;
            gallavoListView1.TlvColumns[7].LvColumn.Width = 80;
            gallavoListView1.TlvColumns[8].LvColumn.Width = 80;
            gallavoListView1.TlvColumns[9].LvColumn.Width = 80;
            gallavoListView1.TlvColumns[10].LvColumn.Width = 80;
            gallavoListView1.TlvColumns[11].LvColumn.Width = 50;
            gallavoListView1.TlvColumns[12].LvColumn.Width = 50;
            // Holds one string per column. With the ListViewItem(string[]) constructor the first
            // string becomes the item text and the rest become subitems 1 to 12.
            String[] ar = new String[13]
            { "Aaron", "Irulan",
                "Harry", "True", "Tom", "Ben",
                "Alice", "Daniel", "Ralph",
                "Anne", "Candy", "Sandy","Irulan" };

            ListViewItem a = new ListViewItem(ar);
            gallavoListView1.TlvItems.Add(a);

            String[] ar2 = new String[] { "Charles", "6",
                "Harriet", "False", "Hannah", "Carter",
                "Dana", "Nick", "Tony",
                "Natalie", "Candyo", "Sandyo","6" };
            ListViewItem b = new ListViewItem(ar2);
            gallavoListView1.TlvItems.Add(b);

            String[] ar3 = new String[] { "Harper", "5",
                "Cindy", "True", "Kim", "Jordan",
                "Cameron", "Homer", "Dianne",
                "Bill", "CandyO", "SandyO","5" };
            // ar3 is overwritten in place before each of the next TLVItem constructions, so each
            // row is built from whatever ar3 holds at that moment.
            TLVItem c= new TLVItem(ar3);

            gallavoListView1.TlvItems.Add(c);

            ar3[0] = "Harp"; ar3[1] = "7";
            ar3[2] = "Cinder"; ar3[3] = "False"; ar3[4] = "Kimmy"; ar3[5] = "Jordana";
            ar3[6] = "Camerona"; ar3[7] = "Homeradilla"; ar3[8] = "Dianna";
            ar3[9] = "Billy"; ar3[10] = "Candida"; ar3[11] = "Sandida"; ar3[12] = "7";
            c = new TLVItem(ar3);

            gallavoListView1.TlvItems.Add(c);

            ar3[0] = "Sally"; ar3[1] = "8";
            ar3[2] = "Candy"; ar3[3] = "True"; ar3[4] = "Kimberly"; ar3[5] = "Jord";
            ar3[6] = "Camer"; ar3[7] = "Homey"; ar3[8] = "Danielle";
            ar3[9] = "BillyTea"; ar3[10] = "CandidaO"; ar3[11] = "SandidaO"; ar3[12] = "8";
            c = new TLVItem(ar3);

            gallavoListView1.TlvItems.Add(c);

            ar3[0] = "Sue"; ar3[1] = "9";
            ar3[2] = "Megan"; ar3[3] = "False"; ar3[4] = "Mik"; ar3[5] = "Jorda";
            ar3[6] = "Camero"; ar3[7] = "Homernym"; ar3[8] = "Diannabell";
            ar3[9] = "Billious"; ar3[10] = "Candidy"; ar3[11] = "Sandidy"; ar3[12] = "9";
            c = new TLVItem(ar3);

            gallavoListView1.TlvItems.Add(c);

            ar3[0] = "Suey"; ar3[1] = "10";
            ar3[2] = "Megany"; ar3[3] = "False"; ar3[4] = "Miky"; ar3[5] = "Jorday";
            ar3[6] = "Cameroy"; ar3[7] = "Homernymy"; ar3[8] = "Diannabelly";
            ar3[9] = "Billiousy"; ar3[10] = "CandidyO"; ar3[11] = "SandidyO"; ar3[12] = "10";
            c = new TLVItem(ar3);

            gallavoListView1.TlvItems.Add(c);

            ar3[0] = "Suee"; ar3[1] = "11";
            ar3[2] = "Megane"; ar3[3] = "False"; ar3[4] = "Mike"; ar3[5] = "Jordae";
            ar3[6] = "Cameroe"; ar3[7] = "Homernyme"; ar3[8] = "Diannabelle";
            ar3[9] = "Billiouse"; ar3[10] = "Canny"; ar3[11] = "Sanny"; ar3[12] = "11";
            c = new TLVItem(ar3);

            gallavoListView1.TlvItems.Add(c);

            ar3[0] = "Sueo"; ar3[1] = "12";
            ar3[2] = "Megano"; ar3[3] = "False"; ar3[4] = "Miko"; ar3[5] = "Jordao";
            ar3[6] = "Cameroo"; ar3[7] = "Homernymo"; ar3[8] = "Diannabello";
            ar3[9] = "Billiouso"; ar3[10] = "CannyO"; ar3[11] = "SannyO"; ar3[12] = "12";
            c = new TLVItem(ar3);

            gallavoListView1.TlvItems.Add(c);
            // The same ar2 contents are used for 63 more TLVItems. That makes 72 rows in all: one
            // from ar, one from ar2, seven from ar3 and these 63.
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));
            gallavoListView1.TlvItems.Add(new TLVItem(ar2));

            // rowcount goes up before it is used. The first row therefore gets 1 % 5 = 1 (Brown),
            // the fifth gets 0 (LightGray) and the sixth gets 1 again. Each entry of TlvItems is
            // cast to TLVItem by the foreach.
            int rowcount = 0;
            foreach (TLVItem x in gallavoListView1.TlvItems)
            {
                rowcount++;

                x.SubItems[4].ImageIndex = rowcount % 5;
            }

            // The first row's column 1 text is set to "-1". The second row's column 1 gets the
            // decimal value 2 through Value. Column 1 is one of the columns handed a
            // NumericUpDownEmbeddedControl by the factory.
            gallavoListView1.TlvItems[0].SubItems[1].Text = "-1";
            gallavoListView1.TlvItems[1].SubItems[1].Value = 2m;
            // Column 3 gets a CheckBoxEmbeddedControl from the factory, and the first row's cell
            // in it is unchecked here.
            gallavoListView1.TlvItems[0].SubItems[3].Checked = false;
            gallavoListView1.TlvColumns[2].SortType = TLVColumn.sorttype.SortColorAsc;
            Icon icon;
            System.Windows.Forms.ToolStripButton btn;
            // Takes the small icon at index 16 of shell32.dll, because largeIcon is false.
            icon = IconExtractor.Extract("shell32.dll", 16, false);
            btn = new System.Windows.Forms.ToolStripButton();
            btn.Image = icon.ToBitmap();
            btn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            // The next two lines cast the preview dialog's second child control to ToolStrip,
            // which throws InvalidCastException if that child is something else. They then replace
            // the toolbar item at position 0 with btn, which runs printPreview_PrintClick.
            btn.Click += new System.EventHandler(this.printPreview_PrintClick);
            ((ToolStrip)ppdListView.Controls[1]).Items.RemoveAt(0);
            ((ToolStrip)ppdListView.Controls[1]).Items.Insert(0, btn);

            Icon icon2;
            System.Windows.Forms.ToolStripButton btn2;

            icon2 = IconExtractor.Extract("shell32.dll", 0, false);
            btn2 = new System.Windows.Forms.ToolStripButton();
            btn2.Image = icon2.ToBitmap();
            btn2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            // Same swap at toolbar position 7. After the earlier RemoveAt(0) and Insert(0) the
            // toolbar has its original item count, so position 7 points at the same slot as
            // before. The new button runs printPreview_PageSetupClick.
            btn2.Click += new System.EventHandler(this.printPreview_PageSetupClick);
            ((ToolStrip)ppdListView.Controls[1]).Items.RemoveAt(7);
            ((ToolStrip)ppdListView.Controls[1]).Items.Insert(7, btn2);
            loading = false;

        }

        /// <summary>
        /// Makes an x-by-y pixel bitmap filled entirely with brush. The Graphics is disposed before
        /// the bitmap is returned, and the caller owns the bitmap.
        /// </summary>
        private Bitmap DrawFilledRectangle(int x, int y, Brush brush)
        {
            Bitmap bmp = new Bitmap(x, y);
            using (Graphics graph = Graphics.FromImage(bmp))
            {
                Rectangle ImageSize = new Rectangle(0, 0, x, y);
                graph.FillRectangle(brush, ImageSize);
            }
            return bmp;
        }
        /// <summary>
        /// Runs when the replaced first button on the preview toolbar is clicked. It prints only
        /// when the print dialog returns OK. Print raises BeginPrint and then PrintPage, so a full
        /// OnPrintPage run happens here as well. Any exception goes to a message box captioned with
        /// the form's ToString.
        /// </summary>
        private void printPreview_PrintClick(System.Object sender, System.EventArgs e)
        {
            try
            {
                printDialog1.Document = this.pdocListView;
                if (this.printDialog1.ShowDialog() == DialogResult.OK)
                {
                    this.pdocListView.Print();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.ToString());
            }
        }

        /// <summary>
        /// The designer points pageSetupDialog1 at pdocListView, so accepted settings land on that
        /// document. InvalidatePreview makes the open preview run the page events again with the
        /// new margins.
        /// </summary>
        private void printPreview_PageSetupClick(System.Object sender, System.EventArgs e)
        {
            if (this.pageSetupDialog1.ShowDialog(this) == DialogResult.OK)
            {
                this.ppdListView.PrintPreviewControl.InvalidatePreview();
            }
        }
        /// <summary>
        /// Returns a new editor object for a column index: 1 and 12 get a
        /// NumericUpDownEmbeddedControl, with ConditionalAcceptance set only for 12. Index 2 gets a
        /// text box, 3 a check box, 5 a cell editor, 6 a GallavoCheckBoxEmbeddedControl with
        /// EmbeddedControl set, 7 a date-time picker, 8 a click check box and 9 a combo box.
        /// Indexes 0, 4, 10, 11 and any other value return null.
        /// </summary>
        private IGallavoCustomControl ProcessEmbeddedObjectsInColumns_Method(object sender, SIEventArgs e)
        {
            if (e.subItemIndex == 1)
            {
                return new NumericUpDownEmbeddedControl();
            }
            if (e.subItemIndex == 2)
            {
                return new TextBoxEmbeddedControl();
            }
            if (e.subItemIndex == 3)
            {
                return new CheckBoxEmbeddedControl();
            }
            if (e.subItemIndex == 5)
            {
                return new TextCellEditorEmbeddedControl();
            }
            if (e.subItemIndex == 6)
            {
                GallavoCheckBoxEmbeddedControl tcbec = new GallavoCheckBoxEmbeddedControl();
                tcbec.EmbeddedControl = true;
                return tcbec;
            }
            if (e.subItemIndex == 7)
            {
                return new DateTimePickerClickEmbeddedControl();
            }
            if (e.subItemIndex == 8)
            {
                return new CheckBoxClickEmbeddedControl();
            }
            if (e.subItemIndex == 9)
            {
                IGallavoCustomControl a = new ComboBoxClickEmbeddedControl();
                // The combo box is filled only when the control exposes a ComboBox through
                // IGallavoClickControl. DropDownList limits the user to the five listed colors.
                IGallavoClickControl itcc = a as IGallavoClickControl;
                if (itcc != null)
                {
                    ComboBox cb = itcc.clickcontrol as ComboBox;
                    if (cb != null)
                    {
                        cb.DropDownStyle = ComboBoxStyle.DropDownList;
                        cb.Items.Add("Orange");
                        cb.Items.Add("Red");
                        cb.Items.Add("Green");
                        cb.Items.Add("Purple");
                        cb.Items.Add("Beige");
                    }
                }
                return a;
            }



            if (e.subItemIndex == 12)
            {
                NumericUpDownEmbeddedControl c = new NumericUpDownEmbeddedControl();
                // This is the only setting that makes column 12's editor differ from column 1's.
                c.ConditionalAcceptance = true;
                return c;
            }


            return null;
        }
        private void gallavoListView1_ItemActivate(object sender, EventArgs e)
        {

        }

        private void gallavoListView1_DrawItem(object sender, DrawListViewItemEventArgs e)
        {


        }

        private void gallavoListView1_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
        }

        private void gallavoListView1_MouseMove(object sender, MouseEventArgs e)
        {

        }
        /// <summary>
        /// Two handlers share this name. The delegate type used in the designer's AfterLabelEdit
        /// subscription decides which one is attached. In this one, " json: " is added only when
        /// json is not the empty string. With json equal to "" the message ends with the subitem
        /// text.
        /// </summary>
        private void gallavoListView1_AfterLabelEdit(object sender, TlvSIEventArgsNC args, string json)
        {
            MessageBox.Show("after edited " + args.itemindex.ToString() + " " + args.subItemIndex.ToString() + " reord: " + args.reorderedItemindex.ToString() + " " + args.reorderedSubItemIndex.ToString() + " " + args.subItem.Text + (json != "" ? " json: " : "") + json);
        }

        private void gallavoListView1_Validated(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The first message lists every row. Each row is its index followed by "subitemIndex text,
        /// " for each cell, and each row ends with a newline. The second message reads the edited
        /// cell straight from TlvItems by args.itemindex and args.subItemIndex, so both must be
        /// valid indexes there.
        /// </summary>
        private void gallavoListView1_AfterLabelEdit(object sender, TlvSIEventArgs args)
        {
            string s = "";
            foreach (TLVItem item in gallavoListView1.TlvItems)
            {
                s += item.Index.ToString() + " ";
                foreach (TLVSubitem subitem in item.SubItems)
                {
                    string text = subitem.Text;
                    s += subitem.Index.ToString() + " " + text + ", ";
                }
                s += "\n";
            }
            MessageBox.Show(s);
            s = gallavoListView1.TlvItems[args.itemindex].SubItems[args.subItemIndex].Text + " " + args.itemindex.ToString() + " " + args.subItemIndex.ToString() + " reordered " + args.reorderedItemindex.ToString() + " " + args.reorderedSubItemIndex.ToString();
            MessageBox.Show(s);
        }
        /// <summary>
        /// Resets the zoom to 100% before each showing. Showing the dialog makes the preview render
        /// the pages, which runs BeginPrint and PrintPage.
        /// </summary>
        private void buttonPreview_Click(object sender, EventArgs e)
        {
            ppdListView.PrintPreviewControl.Zoom = 1.0;
            ppdListView.ShowDialog();
        }

        private void pdocListView_PrintPage(object sender, PrintPageEventArgs e)
        {
            OnPrintPage(sender, e);
        }

        /// <summary>
        /// Converts each column's on-screen pixel width to hundredths of an inch with width / dpi *
        /// 100 + 1. The DPI comes from a Graphics made for this form. At 96 DPI a 50 px column
        /// becomes about 53.08 and an 80 px column about 84.33. With the Load widths (eight at 50,
        /// five at 80) m_fListWidth comes to about 847.33, roughly 8.5 inches. Columns are taken in
        /// collection index order; DisplayIndex is not consulted.
        /// </summary>
        private void PreparePrint()
        {
            m_fListWidth = 0;

            m_arColsWidth = new float[gallavoListView1.Columns.Count];

            // Compute size of table
            Graphics graph = this.CreateGraphics();
            m_fDpi = graph.DpiX;
            graph.Dispose();

            // Computes cols width
            for (int i = 0; i < gallavoListView1.Columns.Count; ++i)
            {
                ColumnHeader header = gallavoListView1.Columns[i];
                float fWidth = header.Width / m_fDpi * 100 + 1;
                m_fListWidth += fWidth;
                m_arColsWidth[i] = fWidth;
            }

            // Adds one more hundredth so the final right border line is counted in the total
            // width.
            m_fListWidth++; // For last line
        }

        /// <summary>
        /// The page number printed at the bottom of each page. It starts at 1, goes up once per
        /// page and goes back to 1 after the last page.
        /// </summary>
        private int m_nPageNumber = 1;
        /// <summary>
        /// The first row the next page prints. It moves on only when a page has printed all
        /// remaining columns.
        /// </summary>
        private int m_nStartRow = 0;
        /// <summary>
        /// The first column the next page prints. It is non-zero while the columns to the right of
        /// the same rows are still to be printed.
        /// </summary>
        private int m_nStartCol = 0;
        /// <summary>
        /// The total table width in hundredths of an inch, set by PreparePrint. OnPrintPage
        /// compares it with the margin width when fit to page is on.
        /// </summary>
        private float m_fListWidth = 0;
        /// <summary>
        /// Stays at 96 until PreparePrint reads the screen DPI, which happens at the start of each
        /// print job.
        /// </summary>
        private float m_fDpi = 96;
        /// <summary>
        /// Kept in step with textBoxTitle and drawn centered at the top of every page.
        /// </summary>
        private string m_strTitle = "";
        private bool m_bFitToPage = false;
        private bool m_bPrintSel = false;
        /// <summary>
        /// BeginPrint is raised once for each print or preview run, before its first page. Column
        /// widths are therefore measured again each time and pick up any column resizing.
        /// </summary>
        private void pdocListView_BeginPrint(object sender, PrintEventArgs e)
        {
            PreparePrint();
        }

        /// <summary>
        /// With m_bPrintSel set, only selected items are counted. The designer sets MultiSelect to
        /// false, so that count is at most one.
        /// </summary>
        private int GetItemsCount()
        {
            return m_bPrintSel ? gallavoListView1.SelectedItems.Count : gallavoListView1.Items.Count;
        }


        /// <summary>
        /// Uses the same switch as GetItemsCount, so index must be below that count for the current
        /// m_bPrintSel value.
        /// </summary>
        private ListViewItem GetItem(int index)
        {
            return m_bPrintSel ? gallavoListView1.SelectedItems[index] : gallavoListView1.Items[index];
        }


        /// <summary>
        /// Draws one page. The title and page number go first, then the header row and then as many
        /// rows as fit between the margins. Columns that do not fit to the right are kept for the
        /// next page, so the same rows are printed again with the remaining columns before moving
        /// down. Example: if columns 0 to 8 fit and 9 does not, page 1 prints the rows with columns
        /// 0 to 8. Page 2 prints the same rows with columns 9 to 12, and only then does m_nStartRow
        /// move past them.
        /// </summary>
        private void OnPrintPage(object sender, PrintPageEventArgs e)
        {
            int iNumberOfItems = GetItemsCount();
            // Returns with no more pages when there is nothing to print or the saved start row is
            // already past the last item.
            if (iNumberOfItems == 0 || m_nStartRow >= iNumberOfItems)
            {
                e.HasMorePages = false;
                return;
            }
            int iNextCol = 0;
            float fLeft = 0;
            float fTop = 0;
            // Gap, in hundredths of an inch, left between the cell border and the text on each
            // side.
            float fSpaceForText = 4;

            // Price to pay to print in landscape: less height dispo for the list
            float fAspectFactor = 1.0f;

            // Some vars
            float fHeight, fWidth;
            // Set when the page's first column is wider than the printable width by itself. If
            // that column is not column 0, m_nStartRow and m_nStartCol would stay the same and the
            // same page would be asked for again, so this flag stops further pages.
            bool bFirstColTooWide = false;

            // Print context
            Graphics graph = e.Graphics;
            RectangleF pageArea, marginsArea;

            // Convert to inches Cause graphic unit is set to INCH
            if (graph.VisibleClipBounds.X < 0)
            {
                // Printing
                pageArea = e.MarginBounds;
                // Each component is multiplied by 100 / m_fDpi. At 96 DPI a margin X of 100
                // becomes about 104.17. This branch runs when the clip bounds start at a negative
                // X.
                pageArea = new RectangleF(pageArea.X / m_fDpi * 100, pageArea.Y / m_fDpi * 100,
                    pageArea.Width / m_fDpi * 100, pageArea.Height / m_fDpi * 100);
            }
            else
            {
                // Whereas preview
                pageArea = new RectangleF(
                    e.MarginBounds.Left - (e.PageBounds.Width - graph.VisibleClipBounds.Width) / 2,
                    e.MarginBounds.Top - (e.PageBounds.Height - graph.VisibleClipBounds.Height) / 2,
                    e.MarginBounds.Width, e.MarginBounds.Height);
            }
            // Get printing margins Margins top and bottom = 2 * lineheight
            marginsArea = RectangleF.Inflate(pageArea, 0, -2 * Font.GetHeight(graph));

            // Draw titles
            StringFormat strFormat = new StringFormat();
            strFormat.Alignment = StringAlignment.Center;
            // The title and page number are drawn before the scale transform and the switch to
            // inch units further down. They keep the Graphics' starting unit and are never shrunk
            // by fit to page.
            graph.DrawString(m_strTitle, Font, Brushes.Black, pageArea, strFormat);
            // Reuses strFormat, so the page number stays centered across the page and goes to the
            // bottom of pageArea.
            strFormat.LineAlignment = StringAlignment.Far;
            graph.DrawString("Page " + m_nPageNumber, Font, Brushes.Black, pageArea, strFormat);

            // Whether m_bFitTo page and listwidth > pageWidth
            // try to fit page
            if (m_nStartCol == 0 && m_bFitToPage && m_fListWidth > marginsArea.Width)
            {
                // Only pages that start at column 0 are scaled down. Example: a list width of
                // 847.33 against a margin width of 650 gives a factor of about 0.767. Later pages
                // that begin at another column print at factor 1.
                fAspectFactor = marginsArea.Width / m_fListWidth;
            }

            // Must recalc some var in the new frame
            pageArea = new RectangleF(pageArea.X / fAspectFactor, pageArea.Y / fAspectFactor,
                pageArea.Width / fAspectFactor, pageArea.Height / fAspectFactor);
            // Dividing by the factor here cancels the ScaleTransform that follows, so the
            // rectangles keep their physical place on the page. The scaled margin width becomes
            // 650 / (650 / 847.33) = 847.33, exactly the list width, so every column fits.
            marginsArea = new RectangleF(marginsArea.X / fAspectFactor, marginsArea.Y / fAspectFactor,
                marginsArea.Width / fAspectFactor, marginsArea.Height / fAspectFactor);

            // Scale all object
            graph.ScaleTransform(fAspectFactor, fAspectFactor);

            // HEADER
            // Set origin Print Headers in inches instead of pixels
            graph.PageUnit = GraphicsUnit.Inch;
            // With Inch units and a 1/100 scale, one drawing unit is a hundredth of an inch. That
            // is the unit of m_arColsWidth and the page rectangles.
            graph.PageScale = 1.0f / 100.0f;

            // Print headers
            iNextCol = 0;
            fTop = marginsArea.Top;
            Brush brush = new SolidBrush(Color.LightGray);
            using Font fontBold = new Font(Font, FontStyle.Bold);
            // The header row is three bold-font line heights tall, so the header text sits
            // vertically centered with room above and below.
            fHeight = fontBold.GetHeight(graph) * 3;
            fLeft = marginsArea.Left;
            for (int i = m_nStartCol; i < gallavoListView1.Columns.Count; i++)
            {
                ColumnHeader header = gallavoListView1.Columns[i];
                fWidth = m_arColsWidth[i];
                // A column is drawn only if its right edge is within the right margin. The first
                // column that fails this ends the header loop.
                if (fLeft + fWidth <= marginsArea.Right)
                {
                    // Fill
                    graph.FillRectangle(brush, fLeft, fTop, fWidth, fHeight);
                    // Print border line
                    graph.DrawRectangle(Pens.Black, fLeft, fTop, fWidth, fHeight);
                    // Print text
                    StringFormat format = new StringFormat();
                    if (header.TextAlign == HorizontalAlignment.Left)
                        format.Alignment = StringAlignment.Near;
                    else if (header.TextAlign == HorizontalAlignment.Center)
                        format.Alignment = StringAlignment.Center;
                    else
                        format.Alignment = StringAlignment.Far;
                    format.LineAlignment = StringAlignment.Center;
                    format.FormatFlags = StringFormatFlags.NoWrap;
                    format.Trimming = StringTrimming.EllipsisCharacter;
                    // The text box is inset by fSpaceForText on both sides and one more unit on
                    // the right. A 53.08-wide column leaves 53.08 - 1 - 8 = 44.08 for text, and
                    // NoWrap with ellipsis trimming cuts anything longer.
                    RectangleF rectangle = new RectangleF(fLeft + fSpaceForText, fTop, fWidth - 1 - 2 * fSpaceForText, fHeight);
                    graph.DrawString(header.Text, fontBold, Brushes.Black, rectangle, format);
                    // Goto next sub-rectangle
                    fLeft += fWidth;
                }
                else
                {
                    // Not printed and will be on new page (after new page if not col 0)
                    if (i == m_nStartCol) bFirstColTooWide = true;
                    // Records the first column that did not fit. The row loop below breaks at the
                    // same column, because it uses the same start, widths and margin.
                    iNextCol = i;
                    break;
                }
            }
            fTop += fHeight; // Top of first line

            // Print rows
            int row = m_nStartRow;
            bool boolBreak = false;
            while (!boolBreak && row < iNumberOfItems)
            {
                ListViewItem item = GetItem(row);
                // The row height is the item's on-screen height turned into hundredths of an inch,
                // plus 5. A 17 px row at 96 DPI gives about 17.71 + 5 = 22.71.
                fHeight = item.Bounds.Height / m_fDpi * 100 + 5;
                // A row that would cross the bottom margin is not drawn. row is not advanced, so
                // that row becomes the next page's start row.
                if (fTop + fHeight > marginsArea.Bottom)
                {
                    boolBreak = true;
                    break;
                }
                fLeft = marginsArea.Left;
                for (int i = m_nStartCol; i < gallavoListView1.Columns.Count; i++)
                {
                    ColumnHeader header = gallavoListView1.Columns[i];
                    fWidth = m_arColsWidth[i];
                    if (fLeft + fWidth <= marginsArea.Right)
                    {
                        // Print border line
                        graph.DrawRectangle(Pens.Black, fLeft, fTop, fWidth, fHeight);
                        // Print text
                        StringFormat format = new StringFormat();
                        if (header.TextAlign == HorizontalAlignment.Left)
                            format.Alignment = StringAlignment.Near;
                        else if (header.TextAlign == HorizontalAlignment.Center)
                            format.Alignment = StringAlignment.Center;
                        else
                            format.Alignment = StringAlignment.Far;
                        format.LineAlignment = StringAlignment.Center;
                        format.FormatFlags = StringFormatFlags.NoWrap;
                        format.Trimming = StringTrimming.EllipsisCharacter;
                        // Column 0 reads the item's own text, and the others read SubItems[i].
                        // Every item needs at least Columns.Count subitems; each row built in Load
                        // has thirteen.
                        string Text = (i == 0) ? item.Text : item.SubItems[i].Text;
                        // Each cell is drawn in that cell's own font, not the form font used for
                        // the title.
                        Font font = (i == 0) ? item.Font : item.SubItems[i].Font;
                        RectangleF rectangle = new RectangleF(fLeft + fSpaceForText, fTop,
                            fWidth - 1 - 2 * fSpaceForText, fHeight);
                        graph.DrawString(Text, font, Brushes.Black, rectangle, format);

                        // Goto next sub-rectangle
                        fLeft += fWidth;
                    }
                    else
                    {
                        // Start on next page with new row
                        iNextCol = i;
                        // The cells of this row past the first column that does not fit are left
                        // for the next page, which starts at that column on the same start row.
                        break;
                    }
                }
                fTop += fHeight;
                ++row;
            }
            // Where to start next page?
            if (iNextCol == 0)
                m_nStartRow = row; // Goto next row
            // else: iNextCol => same row
            m_nStartCol = iNextCol; // Cols if needed

            // Next page
            ++m_nPageNumber;

            // Check whether more pages
            e.HasMorePages = !bFirstColTooWide && ((m_nStartRow > 0 && m_nStartRow < iNumberOfItems) || m_nStartCol > 0);

            // If no more pages
            if (!e.HasMorePages)
            {
                // Reinit all
                m_nPageNumber = 1;
                // Resetting here makes the next print or preview of pdocListView start again at
                // page 1, row 0, column 0. Between PrintPage calls of one job the fields keep
                // their values.
                m_nStartRow = 0;
                m_nStartCol = 0;
            }
            // Free
            brush.Dispose();
        }

        /// <summary>
        /// The designer hides this button. The page setup button on the preview toolbar uses
        /// printPreview_PageSetupClick instead.
        /// </summary>
        private void buttonPageSetup_Click(object sender, EventArgs e)
        {
            this.pageSetupDialog1.ShowDialog();
        }

        private void buttonPrint_Click(object sender, EventArgs e)
        {
            this.printDialog1.ShowDialog();
        }

        /// <summary>
        /// OnPrintPage reads this flag on every page, so it affects the next preview or print.
        /// </summary>
        private void checkBoxFit_CheckedChanged(object sender, EventArgs e)
        {
            m_bFitToPage = this.checkBoxFit.Checked;
        }

        /// <summary>
        /// GetItemsCount and GetItem read this flag, so it switches printing between all items and
        /// the selected item.
        /// </summary>
        private void checkBoxPrintSel_CheckedChanged(object sender, EventArgs e)
        {
            m_bPrintSel = this.checkBoxPrintSel.Checked;
        }

        private void textBoxTitle_TextChanged(object sender, EventArgs e)
        {
            m_strTitle = this.textBoxTitle.Text;
        }

        /// <summary>
        /// Lists the selected indexes. Since MultiSelect is false this shows at most one, for
        /// example "indices 3 ".
        /// </summary>
        private void buttonSelected_Click(object sender, EventArgs e)
        {
            string s = "indices ";
            foreach (int i in gallavoListView1.SelectedIndices)
            {
                s += i + " ";
            }
            MessageBox.Show(s);
        }
        /// <summary>
        /// One tooltip shared by both mouse-move handlers, so every Show call replaces whatever
        /// text was showing.
        /// </summary>
        ToolTip tp = new ToolTip();
        /// <summary>
        /// Marking the arrow keys as input keys makes them go to the list view's KeyDown instead of
        /// being used by the form for focus navigation.
        /// </summary>
        private void gallavoListView1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                    e.IsInputKey = true;
                    break;
            }
        }

        private void gallavoListView1_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void gallavoListView1_MouseDown(object sender, TlvSIEventArgsNCisTC args, MouseEventArgs e)
        {
        }


        private void buttonTest_Click(object sender, EventArgs e)
        {
            MessageBox.Show(gallavoListView1.FocussedSubitemText);
        }

        /// <summary>
        /// The designer enables this timer with a 300 ms interval. Each tick is passed to the list
        /// view's timerTick with the form as sender.
        /// </summary>
        private void timerTLV_Tick(object sender, EventArgs e)
        {
            gallavoListView1.timerTick(this, e);
        }

        /// <summary>
        /// Shows the item and subitem indexes, their reordered counterparts and the subitem text
        /// for the action.
        /// </summary>
        private void gallavoListView1_ActionSelection(object sender, TlvSIEventArgsNC args)
        {
            MessageBox.Show("ActionSelection " + args.itemindex.ToString() + " " + args.subItemIndex.ToString() + " reord: " + args.reorderedItemindex.ToString() + " " + args.reorderedSubItemIndex.ToString() + " " + args.subItem.Text);
        }

        /// <summary>
        /// Same message layout as ActionSelection, with a "DoubleClick" prefix.
        /// </summary>
        private void gallavoListView1_DoubleClick(object sender, TlvSIEventArgs args, MouseEventArgs e)
        {
            MessageBox.Show("DoubleClick " + args.itemindex.ToString() + " " + args.subItemIndex.ToString() + " reord: " + args.reorderedItemindex.ToString() + " " + args.reorderedSubItemIndex.ToString() + " " + args.subItem.Text);
        }

        private void gallavoListView1_AfterLabelEditCancelOrAccept(object sender, TlvSIEventArgs args, string json)
        {
        }

        private void gallavoListView1_BeforeLabelEdit(object sender, TlvSIEventArgsNC args)
        {
        }

        /// <summary>
        /// Only column 4, the column whose ImageIndex values Load sets, gets its picture box set to
        /// center the image.
        /// </summary>
        private void gallavoListView1_SetPictureBoxProperties(object sender, PBTlvSIEventArgs args)
        {
            if (args.subItemIndex == 4)
            {
                PictureBox p = args.pictureBox;
                p.SizeMode = PictureBoxSizeMode.CenterImage;

            }
        }
        /// <summary>
        /// The tooltip position is e's coordinates minus the form's Left and Top, plus 10. For
        /// example, e.X = 300 with Left = 100 gives x = 210. The text shows the pointer position,
        /// the column and columnsorted.
        /// </summary>
        private void gallavoListView1_MouseMoveHeaderLV(object sender, MouseEventArgs e, MouseEventArgs eLV, int column, int columnsorted)
        {
            int x = e.X - this.Left + 10;
            int y = e.Y - this.Top + 10;
            tp.Show("MouseMoveHeaderLV " + e.X.ToString() + " " + e.Y.ToString() + " " + column.ToString()+" "+ columnsorted.ToString(), this, x, y);
        }
        /// <summary>
        /// The row and column last used for a cell tooltip, or -1 when none. They keep the tooltip
        /// from being shown again while the pointer stays in the same cell.
        /// </summary>
        private int lastsubitem = -1;
        private int lastitem = -1;
        /// <summary>
        /// Hit-tests with eLV's coordinates and maps the ListViewSubItem found to a TLVSubitem. A
        /// null result is handled as the pointer not being over a cell, which clears the saved
        /// cell.
        /// </summary>
        private void gallavoListView1_MouseMoveListView(object sender, MouseEventArgs e, MouseEventArgs eLV, int column, int columnsorted, bool inheader)
        {
            ListViewHitTestInfo info = gallavoListView1.HitTest(eLV.X,eLV.Y);
            ListViewItem.ListViewSubItem item = null;
            if(info!=null)
            if (info.Item != null)
                    item = info.Item.GetSubItemAt(eLV.X, eLV.Y);
            TLVSubitem tlvitem = gallavoListView1.getTlvSubitem(item);
            if (tlvitem == null)
            {
                lastsubitem = -1;
                lastitem = -1;
                // All 24 entries are empty, so the header tooltip always falls back to
                // Columns[column].Text. column must be below 24 for the lookup.
                string[] header = new string[] { "","","","","","","","","","","","",
                                                       "","","","","","","","","","","",""};
                if (inheader)
                    tp.Show(header[column]==""?gallavoListView1.Columns[column].Text:header[column], gallavoListView1, e.X-gallavoListView1.Left-this.Left, e.Y-gallavoListView1.Top-this.Top);
                else tp.Show("", gallavoListView1, 0, 0);
            }
            else
            {
                // A new cell updates the saved indexes and goes on to show a tooltip. The same
                // cell returns at once, so moving within a cell does not show the tooltip again.
                if (lastsubitem != tlvitem.Index || lastitem != tlvitem.LvItem.Index)
                {
                    lastsubitem = tlvitem.Index;
                    lastitem = tlvitem.LvItem.Index;
                }
                else return;


                if (tlvitem != null)
                {
                    // The tooltip appears 50 units to the right of the cell's top-left corner, in
                    // list-view coordinates.
                    Point p = new Point(tlvitem.Bounds.Location.X + 50, tlvitem.Bounds.Location.Y);
                    // Columns 1, 2 and 3 show the row's first cell, a space, then the hovered
                    // cell's text. A row starting with "Aaron" hovered over a cell reading "Harry"
                    // shows "Aaron Harry". Every other column shows an empty string.
                    if (tlvitem.Index == 3)
                    {
                        string s1 = tlvitem.TlvItem.SubItems[0].Text;
                        string s2 = tlvitem.Text;
                        tp.Show(s1 + " " + s2, gallavoListView1, p);
                    }
                    else if (tlvitem.Index == 1)
                    {
                        string s1 = tlvitem.TlvItem.SubItems[0].Text;
                        string s2 = tlvitem.Text;
                        tp.Show(s1 + " " + s2, gallavoListView1, p);
                    }
                    else if (tlvitem.Index == 2)
                    {
                        string s1 = tlvitem.TlvItem.SubItems[0].Text;
                        string s2 = tlvitem.Text;
                        tp.Show(s1 + " " + s2, gallavoListView1, p);
                    }
                    else
                    {
                        tp.Show("", gallavoListView1, p);
                    }
                }
            }
        }


        /// <summary>
        /// Loads one icon from a resource file through the Shell32 ExtractIconExW export and wraps
        /// it as an Icon.
        /// </summary>
        public class IconExtractor
        {
            /// <summary>
            /// The Unicode character set matches the W entry point. ExactSpelling stops the runtime
            /// from looking for other name variants.
            /// </summary>
            [System.Runtime.InteropServices.DllImport("Shell32.dll", EntryPoint = "ExtractIconExW", CharSet =
            System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, CallingConvention =
            System.Runtime.InteropServices.CallingConvention.StdCall)]

            private static extern int ExtractIconEx(string sFile, int iIndex, out IntPtr piLargeVersion,
                    out IntPtr piSmallVersion, int amountIcons);

            /// <summary>
            /// Asks for exactly one icon at index number, then wraps the large or small handle
            /// depending on largeIcon. The count returned by ExtractIconEx is not checked. Any
            /// exception from Icon.FromHandle makes this return null.
            /// </summary>
            public static Icon Extract(string file, int number, bool largeIcon)
            {
                IntPtr large;
                IntPtr small;
                ExtractIconEx(file, number, out large, out small, 1);
                try
                {
                    return Icon.FromHandle(largeIcon ? large : small);
                }
                catch
                {
                    return null;
                }

            }
        }
    }
}
