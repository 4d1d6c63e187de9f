/*
 * Tests the single- and double-click splitter in its two forms, the permission-checked Flag, the
 * list view comparer and its parse helpers, three custom check boxes, an embedded cell editor, and
 * the print handler of a list view form. Tests that depend on timing call PastDoubleClickTime,
 * which keeps pumping messages so that the timer holding back a single click can fire on the test
 * thread. The constructor pumps once, and xUnit builds a new instance for each test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Reflection;
using System.Windows.Forms;
using BranoNex;
using Xunit;

/// <summary>
/// What of the list view runs under Mono: the click decisions, the flag, the sort comparer, the
/// check box state cycles, an embedded editor and the form's printing.
/// </summary>
public class ListViewTests
{
    /// <summary>
    /// Left button, one click at (5, 5). It is shared by every test and never changed.
    /// </summary>
    static readonly MouseEventArgs press = new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);

    /// <summary>
    /// Mono never ticks a timer started on a thread that has no message queue yet, as the test's
    /// thread may not when another thread showed the first window.
    /// </summary>
    public ListViewTests() => Application.DoEvents();

    /// <summary>
    /// Pumps without sleeping so that timer messages are dispatched while time passes.
    /// </summary>
    static void Wait(int milliseconds)
    {
        Stopwatch sw = Stopwatch.StartNew();
        while (sw.ElapsedMilliseconds < milliseconds)
            Application.DoEvents();
    }

    /// <summary>
    /// A full second beyond the system double-click time leaves a margin for slow timers.
    /// </summary>
    static void PastDoubleClickTime() => Wait(SystemInformation.DoubleClickTime + 1000);

    /// <summary>
    /// Tags each event with its sender so that tests can tell presses on different senders apart.
    /// </summary>
    static List<string> Record(Click click)
    {
        List<string> seen = new List<string>();
        click.MouseDown += (s, e) => seen.Add("down " + s);
        click.MouseClick += (s, e) => seen.Add("click " + s);
        click.DoubleClick += (s, e) => seen.Add("double " + s);
        return seen;
    }

    [Fact]
    public void OnePressGivesMouseDownAtOnceAndMouseClickAfterTheDoubleClickTime()
    {
        Click click = new Click();
        List<string> seen = Record(click);
        click.MousePress("a", press);
        Assert.Equal(new[] { "down a" }, seen);
        PastDoubleClickTime();
        // MouseDown is raised at once, but MouseClick only after the double-click time runs out.
        Assert.Equal(new[] { "down a", "click a" }, seen);
    }

    [Fact]
    public void TwoQuickPressesGiveADoubleClickOnly()
    {
        Click click = new Click();
        List<string> seen = Record(click);
        click.MousePress("a", press);
        click.MousePress("a", press);
        PastDoubleClickTime();
        // The second press inside the window gives a second down and a double click, and no single
        // click at all.
        Assert.Equal(new[] { "down a", "down a", "double a" }, seen);
    }

    [Fact]
    public void PressesOnDifferentSendersAreSingleClicks()
    {
        Click click = new Click();
        List<string> seen = Record(click);
        click.MousePress("a", press);
        click.MousePress("b", press);
        // A press on another sender flushes a's pending click right away, before b's down.
        Assert.Equal(new[] { "down a", "click a", "down b" }, seen);
        PastDoubleClickTime();
        Assert.Equal("click b", seen[3]);
    }

    /// <summary>
    /// ClickThread reports through these three interface methods instead of events.
    /// </summary>
    class Owner : IClickThread
    {
        public readonly List<string> seen = new List<string>();
        public void ClickMouseClick(object sender, MouseEventArgs e) => seen.Add("click");
        public void ClickDoubleClick(object sender, MouseEventArgs e) => seen.Add("double");
        public void ClickMouseDown(object sender, MouseEventArgs e) => seen.Add("down");
    }

    [Fact]
    public void ClickThreadAnswersThroughItsOwner()
    {
        Owner owner = new Owner();
        ClickThread click = new ClickThread(owner);
        // Null event args are accepted.
        click.MousePress(owner, null);
        PastDoubleClickTime();
        click.MousePress(owner, null);
        click.MousePress(owner, null);
        // The first press becomes a click after the wait. The next two quick presses give two
        // downs and a double.
        Assert.Equal(new[] { "down", "click", "down", "down", "double" }, owner.seen);
    }

    [Fact]
    public void OnlyPermittedMethodsSetAndCountDownTheFlag()
    {
        // Methods are registered with an owner name, and only those registered for "owner" act on
        // the flag.
        Flag flag = new Flag(2, "owner");
        flag.AddPermittedMethod("allowed", "owner");
        flag.AddPermittedMethod("intruder", "someone else");
        flag.SetFlag("intruder");
        Assert.False(flag.IsFlagSet());
        // The intruder's set changed nothing; the allowed one sets the flag.
        flag.SetFlag("allowed");
        flag.CountFlagDown("intruder");
        flag.CountFlagDown("allowed");
        // One allowed count-down leaves the flag set, and the intruder's count-down is ignored.
        Assert.True(flag.IsFlagSet());
        flag.CountFlagDown("allowed");
        flag.CountFlagDown("allowed");
        // Two more allowed count-downs clear it.
        Assert.False(flag.IsFlagSet());
        flag.SetFlag("allowed");
        // ClearFlag clears it at once, with no counting.
        flag.ClearFlag("allowed");
        Assert.False(flag.IsFlagSet());
    }

    /// <summary>
    /// Puts the two values in column 1 of two items and reduces the result to -1, 0 or 1.
    /// </summary>
    static int Compare(TLVColumn.sorttype type, string x, string y, SortOrder order = SortOrder.Ascending)
    {
        ListViewItemComparer comparer = new ListViewItemComparer { ColumnIndex = 1, ColumnType = type, SortDirection = order };
        return Math.Sign(comparer.Compare(new ListViewItem(new[] { "", x }), new ListViewItem(new[] { "", y })));
    }

    [Fact]
    public void TheComparerSortsEachColumnTypeByItsValue()
    {
        Assert.Equal(-1, Compare(TLVColumn.sorttype.stDate, "2020-02-01", "2020-10-01"));
        // Parsed as money: 900.50 comes before 1200.25, although "$9" would sort after "$1" as
        // text.
        Assert.Equal(-1, Compare(TLVColumn.sorttype.stDecimal, "$900.50", "$1,200.25"));
        Assert.Equal(1, Compare(TLVColumn.sorttype.stInteger, "10", "9"));
        Assert.Equal(1, Compare(TLVColumn.sorttype.stLong, "10000000000", "9"));
        // The order ignores case: ordinally, 'H' (0x48) would come before 'c' (0x63).
        Assert.Equal(-1, Compare(TLVColumn.sorttype.stAlphabetical, "charles", "Harper"));
        Assert.Equal(1, Compare(TLVColumn.sorttype.stDecimal, "$900.50", "$1,200.25", SortOrder.Descending));
        // SortColorAsc gives 0 for these two items.
        Assert.Equal(0, Compare(TLVColumn.sorttype.SortColorAsc, "b", "a"));
        // A null item sorts before any item.
        Assert.Equal(-1, new ListViewItemComparer().Compare(null, new ListViewItem()));
    }

    [Fact]
    public void UnparsableValuesSortFirstOrByTheirText()
    {
        // An unparsable date sorts before a real one. Two unparsable dates are ordered by their
        // text.
        Assert.Equal(-1, Compare(TLVColumn.sorttype.stDate, "someday", "2020-01-01"));
        Assert.Equal(-1, Compare(TLVColumn.sorttype.stDate, "never", "someday"));
        // These results match "n/a" being read as 0, as ParseInt returns for failures below. It
        // ties with "0" and falls back to text, where 'n' follows '0', and it sorts below 3.
        Assert.Equal(1, Compare(TLVColumn.sorttype.stInteger, "n/a", "0"));
        Assert.Equal(-1, Compare(TLVColumn.sorttype.stInteger, "n/a", "3"));
        // 10000000000 exceeds the Int32 range, so the result is 0 rather than an exception.
        Assert.Equal(0, DataParseUtility.ParseInt("10000000000"));
        Assert.Equal(0m, DataParseUtility.ParseDecimal("1.2.3"));
    }

    static void ClickCentre(Control box)
    {
        // A 60x24 box clicked at (30, 12) is hit in its middle.
        box.Size = new System.Drawing.Size(60, 24);
        Ui.Raise(box, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 30, 12, 0));
    }

    [Fact]
    public void QuadStateCheckBoxCyclesThroughItsFourStates()
    {
        using (QuadStateCheckBox box = new QuadStateCheckBox { QChecked = QuadStateCheckBox.CheckedState.Checked })
        {
            string states = "";
            for (int i = 0; i < 4; i++)
            {
                ClickCentre(box);
                states += box.QChecked + " ";
            }
            // Starting from Checked, four clicks run through all four states and end where they
            // began.
            Assert.Equal("MixedChecked UnChecked MixedUnChecked Checked ", states);
            // The space bar clicks the base box, which leaves Checked with the state.
            Ui.Raise(box, "OnKeyDown", new KeyEventArgs(Keys.Space));
            Ui.Raise(box, "OnKeyUp", new KeyEventArgs(Keys.Space));
            Assert.True(box.Checked);
        }
    }

    [Fact]
    public void TriStateCheckBoxGoesToItsThirdStateAfterChecked()
    {
        using (TriStateCheckBox box = new TriStateCheckBox { ThirdState = TriStateCheckBox.ThirdStateMode.Undetermined })
        {
            string states = "";
            for (int i = 0; i < 4; i++)
            {
                ClickCentre(box);
                states += box.checkedState + " ";
            }
            // The states cycle in threes: Checked is followed by the third state, then UnChecked.
            Assert.Equal("UnChecked Checked Undetermined UnChecked ", states);
            // A click outside the embedded box, which the base box also gets, changes nothing.
            box.EmbeddedControl = true;
            Ui.Raise(box, "OnClick", EventArgs.Empty);
            Ui.Raise(box, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
            Assert.Equal(TriStateCheckBox.CheckedStateMode.UnChecked, box.checkedState);
            Assert.False(box.Checked);
        }
    }

    [Fact]
    public void GallavoCheckBoxTogglesOnASingleClickOnly()
    {
        using (GallavoCheckBox box = new GallavoCheckBox())
        {
            int doubles = 0;
            box.DoubleClick += (s, e) => doubles++;
            ClickCentre(box);
            PastDoubleClickTime();
            // A single click toggles once the double-click time has passed.
            Assert.True(box.Checked);
            ClickCentre(box);
            ClickCentre(box);
            PastDoubleClickTime();
            // Two quick clicks give one DoubleClick and leave the state where it was.
            Assert.True(box.Checked);
            Assert.Equal(1, doubles);
        }
    }

    [Fact]
    public void CheckBoxesKeepAStateSetBeforeTheyAreShown()
    {
        using (Form form = new Form())
        {
            QuadStateCheckBox quad = new QuadStateCheckBox { QChecked = QuadStateCheckBox.CheckedState.MixedChecked };
            TriStateCheckBox tri = new TriStateCheckBox { checkedState = TriStateCheckBox.CheckedStateMode.Checked };
            GallavoCheckBox gallavo = new GallavoCheckBox { Checked = true };
            form.Controls.AddRange(new Control[] { quad, tri, gallavo });
            // States set before the controls have handles must survive Show.
            form.Show();
            Assert.Equal(QuadStateCheckBox.CheckedState.MixedChecked, quad.QChecked);
            Assert.Equal(TriStateCheckBox.CheckedStateMode.Checked, tri.checkedState);
            Assert.True(gallavo.Checked);
        }
    }

    [Fact]
    public void AnEmbeddedEditorReadsAndWritesItsCell()
    {
        ListViewItem.ListViewSubItem cell = new ListViewItem(new[] { "a", "old" }).SubItems[1];
        using (TextCellEditorEmbeddedControl editor = new TextCellEditorEmbeddedControl())
        {
            // getTLVText copies the cell's text into the editor; setTLVText writes the editor's
            // text back.
            editor.getTLVText(cell);
            Assert.Equal("old", editor.Text);
            editor.Text = "new";
            editor.setTLVText(cell);
            Assert.Equal("new", cell.Text);
        }
    }

    /// <summary>
    /// Calls PrintDocument's protected On* method through reflection, so the form's handler runs
    /// without a printer.
    /// </summary>
    static void Raise(PrintDocument doc, string onevent, EventArgs e) => typeof(PrintDocument).GetMethod(onevent, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(doc, new object[] { e });

    [Fact]
    public void PrintingStopsAtAColumnStripThatStartsWiderThanThePage()
    {
        using (TestingCode.FormGallavoListView form = new TestingCode.FormGallavoListView())
        using (Bitmap page = new Bitmap(850, 1100))
        using (Graphics g = Graphics.FromImage(page))
        {
            ListView list = (ListView)Ui.Field(form, "gallavoListView1");
            list.Columns.Add("a", 100);
            list.Columns.Add("b", 100);
            // Columns a and b (200 px) fit the 650 px margin width; c alone is 2000 px.
            list.Columns.Add("c", 2000);
            list.Items.Add(new ListViewItem(new[] { "1", "2", "3" }));
            PrintDocument doc = (PrintDocument)Ui.Field(form, "pdocListView");
            Raise(doc, "OnBeginPrint", new PrintEventArgs());
            // Page one holds the first two columns; the third is wider than any page.
            int pages = 0;
            PrintPageEventArgs e;
            do
            {
                e = new PrintPageEventArgs(g, new Rectangle(100, 100, 650, 900), new Rectangle(0, 0, 850, 1100), null);
                Raise(doc, "OnPrintPage", e);
                pages++;
            } while (e.HasMorePages && pages < 10);
            Assert.Equal(2, pages);
        }
    }
}
