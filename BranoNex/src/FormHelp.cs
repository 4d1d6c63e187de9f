/*
 * Shows a small fixed About dialog for the list view control, with a label holding the text
 * GallavoListView.GallavoListViewVersion returns and an OK button.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BranoNex
{
    /// <summary>
    /// Information about the list view control: its version.
    /// </summary>
    public class FormHelp : Form
    {
        public FormHelp()
        {
            Text = "GallavoListView";
            Controls.Add(new Label { Text = GallavoListView.GallavoListViewVersion(), Location = new Point(12, 15), AutoSize = true });
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(12, 45) };
            Controls.Add(ok);
            // AcceptButton lets Enter close the dialog as OK.
            AcceptButton = ok;
            ClientSize = new Size(320, 80);
        }
    }
}
