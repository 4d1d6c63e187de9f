using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives Windows Forms from the tests: mouse events, painting and modal dialogs.
/// </summary>
static class Ui
{
    const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;

    public static void Raise(Control control, string onevent, EventArgs e)
    {
        control.GetType().GetMethod(onevent, Hidden, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
    }

    public static void MouseUp(Control control, Point p) => Raise(control, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));

    public static void MouseMove(Control control, Point p) => Raise(control, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));

    public static Point Centre(Rectangle r) => new Point(r.X + r.Width / 2, r.Y + r.Height / 2);

    /// <summary>
    /// Paints the whole control into a bitmap, through its own OnPaint.
    /// </summary>
    public static void Paint(Control control)
    {
        using (Bitmap bitmap = new Bitmap(control.Width, control.Height))
        using (Graphics g = Graphics.FromImage(bitmap))
            Raise(control, "OnPaint", new PaintEventArgs(g, control.ClientRectangle));
    }

    public static object Field(object owner, string name) => owner.GetType().GetField(name, Hidden | BindingFlags.Public).GetValue(owner);

    /// <summary>
    /// Until disposed, hands every modal form that matches, once shown, to answer; the answer
    /// closes it. What the forms showed is kept in the returned list.
    /// </summary>
    public static Timer AnswerModals(Func<Form, bool> match, Action<Form> answer)
    {
        HashSet<Form> seen = new HashSet<Form>();
        Timer timer = new Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && match(f) && seen.Add(f)).ToList())
                answer(f);
        };
        timer.Start();
        return timer;
    }
}
