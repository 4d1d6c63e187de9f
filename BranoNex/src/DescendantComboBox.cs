using System;
using System.Windows.Forms;
namespace BranoNex
{
    /// <summary>
    /// Class that inherits from ComboBox and exposes required things from base 
    /// control. Also to avoid implementing Setter and getter for all required exposed 
    /// properies. They're redefined in this control.
    /// </summary>
    public class DescendantComboBox : ComboBox, IClickThread
    {
        ClickThread click;
        public DescendantComboBox()
        {
            DropDown += new EventHandler(CcDropDown);
            VisibleChanged += new EventHandler(CcVisibleChanged);
            click = new ClickThread(this);
        }

        public event GallavoListView.JsonEventHandler Accept;
        public event GallavoListView.MouseEventHandlerExtra GallavoMouseDown;

        private const int WM_LBUTTONDOWN = 0x0201; //cannot use MouseButtons directly available...for VS18 at least when debugging GallavoListView, intercepting this was IMPORTANT, via process of elimination: using CMD_CLICKED, MOUSLBUTTONDOWN etc ...didn't work, but LBTONDOWN +...destructuring by excluding level messages via MouseButton being left allowed interception of this event.
        private const int WM_LBUTTONUP = 0x0202;
        private const int WM_PARENTNOTIFY = 0x0210;

        protected override void WndProc(ref Message m)
        {
            // In DropDown style the edit child takes the button-down, so it only arrives here as a
            // parent notification.
            if (DropDownStyle == ComboBoxStyle.DropDown && m.Msg == WM_PARENTNOTIFY && m.WParam == (IntPtr)WM_LBUTTONDOWN)  //cannot connect to LBTONDOWN when ComboboxStyle = DropDownList
            {
                if (Parent is GallavoListView tt)
                {
                    if (tt.isSubitemFocussed(this))
                    {
                        if (Visible)
                        {
                            click.MousePress(this, null);
                        }
                    }
                }
            }
            // In DropDownList style no button-down can be hooked, so a release with no buttons
            // still held is used instead.
            if (DropDownStyle == ComboBoxStyle.DropDownList && m.Msg == WM_LBUTTONUP && m.WParam == (IntPtr)0) //(DDT, and CCB) somewhere the LBUTTONUP message is getting ate before Embedded control, so discover where so Embedded WM_PARENTNOTIFY can be sent here
            {
                //click thread behaviour
                if (Parent is GallavoListView tt)
                {
                    if (tt.isSubitemFocussed(this))
                    {
                        if (Visible)
                        {
                            click.MousePress(this, null);
                        }
                    }
                }
            }
            base.WndProc(ref m);
        }

        bool closedup = false;
        private void CcVisibleChanged(object sender, EventArgs e)
        {
        }
        private void CcDropDown(object sender, EventArgs e)
        {
            closedup = false;
        }

        //click thread beahviour
        public void ClickMouseClick(object sender, MouseEventArgs e)
        {
        }

        public void ClickDoubleClick(object sender, MouseEventArgs e)
        {
            // The accepted payload carries the selected index as JSON, for example { "ComboIndex":
            // 2 }; with nothing selected the index is -1.
            string json = "{ \"ComboIndex\": " + SelectedIndex.ToString() + " }";
            GallavoMouseDown?.Invoke(this, e, false);
            Accept?.Invoke(this, e, json);
        }

        //click thread beahviour
        public void ClickMouseDown(object sender, MouseEventArgs e)
        {
        }
    }
}
