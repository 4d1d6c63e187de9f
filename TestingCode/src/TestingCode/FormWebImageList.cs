/*
 * Shows a short list of web addresses, each with a coloured status square, and fetches one page on
 * request. Load fills both list views. listView1 is owner-drawn, so its sub-item handler paints a
 * square whose colour follows the status text, and the Add button changes that text. The content
 * button downloads a page through getasync, shows its text, reports whether it contains a fixed
 * phrase, and opens it in a modal dialog.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;



using System.Net.Http;

namespace TestingCode
{
    public partial class FormWebImageList : Form
    {
        public FormWebImageList()
        {
            InitializeComponent();
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            // Relies on Load having added two rows: this sets the second row's status to "2",
            // which the draw handler paints red.
            listView1.Items[1].SubItems[1].Text = "2";
        }

        private void FormWebImageList_Load(object sender, EventArgs e)
        {
            listView1.Columns.Add("Web address");
            listView1.Columns.Add("Status");
            
            // Status needs only a narrow column, because the square is 10 px wide and drawn 10 px
            // in from the cell's left edge.
            listView1.Columns[0].Width = 240;
            listView1.Columns[1].Width = 50;


            string[] arr = new string[2] { "https://site-one.example/index.php", "0" };
            ListViewItem itm = new ListViewItem(arr);
            listView1.Items.Add(itm);
            string[] arr1 = new string[2] { "https://site-two.example/index.php", "1" };
            ListViewItem itm1 = new ListViewItem(arr1);
            listView1.Items.Add(itm1);

            listView2.Columns.Add("Web address");
            listView2.Columns.Add("Status");

            listView2.Columns[0].Width = 180;
            listView2.Columns[1].Width = 20;

            string[] arr3 = new string[2] { "this is a test", "test 0" };
            ListViewItem itm3 = new ListViewItem(arr3);
            listView2.Items.Add(itm3);

        }

        private void listView1_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            // The address cell is drawn normally; every other cell is replaced by a square.
            if (e.Item.SubItems[0] != e.SubItem)
            {
                e.DrawDefault = false;
                e.DrawBackground();

                SolidBrush brush = null;

                // Status "0" gives aqua, "1" green and "2" red; any other text gives white.
                if (e.SubItem.Text == "0") brush = new SolidBrush(Color.Aqua);
                else if (e.SubItem.Text == "1") brush = new SolidBrush(Color.Green);
                else if (e.SubItem.Text == "2") brush = new SolidBrush(Color.Red);
                else brush = new SolidBrush(Color.White);

                // The using block disposes the brush once the square is filled.
                using (brush)
                e.Graphics.FillRectangle(
                    brush,
                    new Rectangle(e.SubItem.Bounds.Location.X + 10, e.SubItem.Bounds.Location.Y,
                    10, 10)
                );
            }
            else
            { 
                // in the code = listView1.OwnerDraw = true;
                
                e.DrawDefault = true;
            }

        }

        private void listView1_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            // With OwnerDraw on, headers must be drawn here too, or they come out blank.
            e.DrawDefault = true;
        }

        private void listView2_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            MessageBox.Show("drawn");
        }

        private async void buttonContent_Click(object sender, EventArgs e)
        {
            try
            {
                // Disposing the response releases its connection once this handler ends.
                using var c = await getasync("http://www.dotnetframework.org/default.aspx/DotNET/DotNET/8@0/untmp/Orcas/RTM/ndp/fx/src/xsp/System/Web/Extensions/ui/webcontrols/ListView@cs/1/ListView@cs");
                string a = await c.Content.ReadAsStringAsync();

                textBoxAddress.Text = a.Contains("Welcome to Harbourview") ? "true" : "false";
                richTextBox1.Text = a;
                using BranoNex.FormTextEdit fte = new BranoNex.FormTextEdit(a);
                fte.ShowDialog();
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
            {
                // A failed or timed-out request is told, not left to end the program.
                MessageBox.Show(ex.Message);
            }
        }

        private async Task<HttpResponseMessage> getasync(string address)
        {
            // By default GetAsync reads the whole body into memory, so the content can still be
            // read after this client is disposed.
            using var client = new HttpClient();
            var checkingResponse = await client.GetAsync(address);

            return checkingResponse;
        }
    }
}
