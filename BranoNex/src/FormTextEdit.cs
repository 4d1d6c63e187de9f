using System.Windows.Forms;

namespace BranoNex
{


    /// <summary>
    /// Form to edit account comment string
    /// </summary>
    public partial class FormTextEdit : Form
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="edittext">string to be edited</param>
        public FormTextEdit(string edittext)
        {
            InitializeComponent();

            // Cancel by default, so closing the dialog any way other than OK reports Cancel.
            DialogResult = DialogResult.Cancel;

            richTextBoxEdit.Text = edittext;
        }

        /// <summary>
        /// Button OK.  Returns DialogResult OK
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            // Setting DialogResult closes the modal dialog.
            DialogResult = DialogResult.OK;
        }


        /// <summary>
        /// Property return edited text. To be called after the dialog result is OK
        /// </summary>
        public string EditText
        {
            get
            {
                // Reads the control directly, so call it before the form is disposed.
                return richTextBoxEdit.Text;
            }
        }
    }
}
