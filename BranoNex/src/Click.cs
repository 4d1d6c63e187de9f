using System.Windows.Forms;

namespace BranoNex
{
    /// <summary>
    /// Tells a single press from a double press. MouseDown is raised at once. A second press on
    /// the same sender within the system's double-click time raises DoubleClick and no MouseClick;
    /// a lone press raises MouseClick once that time has passed, and at once when another sender
    /// is pressed. The timer raises its events on the UI thread.
    /// </summary>
    public class Click
    {
        private readonly Timer timer = new Timer { Interval = SystemInformation.DoubleClickTime };
        private object pendingsender;
        private MouseEventArgs pendingargs;

        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseClick;
        public event MouseEventHandler DoubleClick;

        public Click()
        {
            timer.Tick += (s, a) => raisePendingClick();
        }

        public void MousePress(object sender, MouseEventArgs e)
        {
            if (pendingsender != sender)
                raisePendingClick();
            MouseDown?.Invoke(sender, e);
            if (pendingsender == sender)
            {
                timer.Stop();
                pendingsender = null;
                DoubleClick?.Invoke(sender, e);
                return;
            }
            pendingsender = sender;
            pendingargs = e;
            timer.Start();
        }

        private void raisePendingClick()
        {
            timer.Stop();
            object sender = pendingsender;
            if (sender == null) return;
            pendingsender = null;
            MouseClick?.Invoke(sender, pendingargs);
        }
    }

    /// <summary>
    /// The same decision as Click, answered through the owner's IClickThread methods.
    /// </summary>
    public class ClickThread
    {
        private readonly Click click = new Click();

        public ClickThread(IClickThread owner)
        {
            click.MouseDown += owner.ClickMouseDown;
            click.MouseClick += owner.ClickMouseClick;
            click.DoubleClick += owner.ClickDoubleClick;
        }

        public void MousePress(object sender, MouseEventArgs e)
        {
            click.MousePress(sender, e);
        }
    }
}
