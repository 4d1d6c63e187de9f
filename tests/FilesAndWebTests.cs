/*
 * Drives two forms through their own controls: FormSelectFiles over a temporary folder tree, and
 * FormWebImageList against a loopback listener set as the http_proxy. Controls are reached by
 * their field names through Get. Pump runs the message loop until a condition holds. In the web
 * test, ThisThread is installed as the synchronization context so that continuations the form
 * posts run inside Pump on the test thread, while ServeOnce answers a single request on a
 * background thread.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TestingCode;
using Xunit;

/// <summary>
/// FormSelectFiles and FormWebImageList as the program starts them.
/// </summary>
public class FilesAndWebTests
{
    /// <summary>
    /// Casts whatever is found for the name to T, so asking for the wrong control type throws
    /// InvalidCastException here rather than inside an assert.
    /// </summary>
    static T Get<T>(Form form, string name) => (T)Ui.Field(form, name);

    /// <summary>
    /// The condition is checked before each round, so a condition that already holds pumps nothing.
    /// After 20 seconds Pump returns quietly and leaves the following asserts to report the
    /// failure.
    /// </summary>
    static void Pump(Func<bool> until)
    {
        DateTime end = DateTime.Now.AddSeconds(20);
        while (!until() && DateTime.Now < end)
        {
            Application.DoEvents();
            // The short sleep keeps the wait from spinning a core between rounds of DoEvents.
            Thread.Sleep(10);
        }
    }

    [Fact]
    public void FilesCheckedInSeveralFoldersAreGatheredSorted()
    {
        // A GUID in "N" format (32 hex digits) gives each run its own folder.
        string root = Path.Combine(Path.GetTempPath(), "selectfiles" + Guid.NewGuid().ToString("N"));
        // "A1 x" sits beside A1 and shares its prefix. The checks below still expect A2 as A1's
        // first child.
        foreach (string dir in new[] { "A", "A/A1", "A/A1/A2", "A/A1 x", "B" })
            Directory.CreateDirectory(Path.Combine(root, dir));
        // Four empty files: two in A1, one in B and one directly in A.
        File.WriteAllText(Path.Combine(root, "A/A1/x.txt"), "");
        File.WriteAllText(Path.Combine(root, "A/A1/a.txt"), "");
        File.WriteAllText(Path.Combine(root, "B/b.txt"), "");
        File.WriteAllText(Path.Combine(root, "A/c.txt"), "");
        using (FormSelectFiles form = new FormSelectFiles())
        {
            form.Show();
            // The path is set before the click, so the dialog answered with OK yields root.
            Get<FolderBrowserDialog>(form, "folderBrowserDialog1").SelectedPath = root;
            using (Ui.AnswerModals(f => f != form, f => f.DialogResult = DialogResult.OK))
                Get<Button>(form, "button1").PerformClick();

            TreeView tree = Get<TreeView>(form, "treeViewDirSelection");
            TreeNode top = tree.Nodes["Root"];
            // Node texts hold full paths, so GetFileName reduces them to folder names. A must come
            // before B.
            Assert.Equal(new[] { "A", "B" }, top.Nodes.Cast<TreeNode>().Select(n => Path.GetFileName(n.Text)));
            TreeNode a1 = top.Nodes[0].Nodes[0];
            Assert.Equal("A2", Path.GetFileName(a1.Nodes[0].Text));

            CheckedListBox files = Get<CheckedListBox>(form, "checkedListBox1");
            CheckedListBox selected = Get<CheckedListBox>(form, "checkedListBoxSelectedFiles");
            // Selects the node first, then delivers a left-button click for that same node, as a
            // user's click would.
            Action<TreeNode> open = node =>
            {
                tree.SelectedNode = node;
                Ui.Raise(tree, "OnNodeMouseClick", new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, 0, 0));
            };
            open(a1);
            // Sorted here because the list's own order is not what is being tested.
            Assert.Equal(new[] { "a.txt", "x.txt" }, files.Items.Cast<FileInfo>().Select(f => f.Name).OrderBy(s => s));
            // The index is looked up by name rather than assumed, since a.txt and x.txt may be
            // listed in either order.
            files.SetItemChecked(files.Items.Cast<FileInfo>().Select(f => f.Name).ToList().IndexOf("x.txt"), true);
            // Checking, unchecking and checking b.txt again must leave exactly one entry for it.
            open(top.Nodes[1]);
            files.SetItemChecked(0, true);
            files.SetItemChecked(0, false);
            files.SetItemChecked(0, true);
            open(a1);
            // Coming back to A1 restores the check made there earlier.
            Assert.Equal(new[] { "x.txt" }, files.CheckedItems.Cast<FileInfo>().Select(f => f.Name));
            // Each entry is the folder node's text, a backslash and the file name. A1's path sorts
            // before B's, which also matches the order the files were checked in.
            Assert.Equal(new[] { a1.Text + "\\x.txt", top.Nodes[1].Text + "\\b.txt" }, selected.Items.Cast<string>());

            selected.SetItemChecked(0, false);
            // After the first entry is unchecked, a mouse-up on the list removes it. The entry
            // that remains stays checked.
            Ui.MouseUp(selected, new System.Drawing.Point(1, 1));
            Assert.Equal(new[] { top.Nodes[1].Text + "\\b.txt" }, selected.Items.Cast<string>());
            Assert.Single(selected.CheckedItems);

            // A right click lists a folder's files without selecting the folder.
            Ui.Raise(tree, "OnNodeMouseClick", new TreeNodeMouseClickEventArgs(top.Nodes[0], MouseButtons.Right, 1, 0, 0));
            // c.txt is A's only file, so it is at index 0, and its path sorts ahead of B's entry.
            files.SetItemChecked(0, true);
            Assert.Equal(new[] { top.Nodes[0].Text + "\\c.txt", top.Nodes[1].Text + "\\b.txt" }, selected.Items.Cast<string>());
        }
        Directory.Delete(root, true);
    }

    [Fact]
    public void TheFolderLevelsAreDepthsBelowTheRoot()
    {
        using (FormSelectFiles form = new FormSelectFiles())
        {
            TreeView tree = new TreeView();
            // Each TreeItem carries a depth below the root. B2 (depth 2) arrives before B and B1,
            // while A1 is the last depth-1 node seen.
            form.PopulateTreeView(tree, new[] { new TreeItem("/r/A", 0), new TreeItem("/r/A/A1", 1), new TreeItem("/r/B/B1/B2", 2), new TreeItem("/r/B", 0), new TreeItem("/r/B/B1", 1) });
            TreeNode root = tree.Nodes["Root"];
            // A1 (depth 1) hangs under A, the latest depth-0 node.
            Assert.Equal("/r/A/A1", root.Nodes[0].Nodes[0].Text);
            // A folder whose parent level has not been seen yet hangs under the last one seen.
            Assert.Equal("/r/B/B1/B2", root.Nodes[0].Nodes[0].Nodes[0].Text);
            // B1 goes under B, which arrived after B2 had already been placed.
            Assert.Equal("/r/B/B1", root.Nodes[1].Nodes[0].Text);
        }
    }

    [Fact]
    public void DirFilesAreEqualAndOrderedByTheirPath()
    {
        DirFile a = new DirFile("d", "a.txt");
        // Equality and hash code both follow directory and name together.
        Assert.Equal(a, new DirFile("d", "a.txt"));
        Assert.Equal(a.GetHashCode(), new DirFile("d", "a.txt").GetHashCode());
        Assert.NotEqual(a, new DirFile("d", "b.txt"));
        // A string with the same text as FilePath does not count as equal.
        Assert.False(a.Equals((object)"d\\a.txt"));
        // Ordering follows the path, so directory "d" sorts before "e".
        Assert.True(a.CompareTo(new DirFile("e", "a.txt")) < 0);
        Assert.Equal("d\\a.txt", a.FilePath);
    }

    /// <summary>
    /// Runs what is posted to it when the test's own loop asks.
    /// </summary>
    class ThisThread : SynchronizationContext
    {
        /// <summary>
        /// Concurrent because Post may be called from pool threads while the test thread drains the
        /// queue.
        /// </summary>
        readonly System.Collections.Concurrent.ConcurrentQueue<Action> posted = new System.Collections.Concurrent.ConcurrentQueue<Action>();

        /// <summary>
        /// Post only queues the work; nothing runs until RunPosted is called. Send is not
        /// overridden, so the base class runs it inline.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state) => posted.Enqueue(() => d(state));

        /// <summary>
        /// Drains the queue, including work enqueued while draining. It always returns true so that
        /// it can lead an &amp;&amp; in a Pump condition and run posted work on every round.
        /// </summary>
        public bool RunPosted()
        {
            while (posted.TryDequeue(out Action next))
                next();
            return true;
        }
    }

    /// <summary>
    /// A proxy on this machine that answers every request with the page given.
    /// </summary>
    static string ServeOnce(TcpListener listener, string page)
    {
        // Accepts one connection only, so each call answers exactly one request.
        using (TcpClient client = listener.AcceptTcpClient())
        using (NetworkStream stream = client.GetStream())
        {
            StringBuilder request = new StringBuilder();
            byte[] buffer = new byte[4096];
            int read = 1;
            // Starts read at 1 to enter the loop. It stops at the blank line ending the headers,
            // or when the peer closes and Read returns 0; any request body is not read.
            while (read > 0 && !request.ToString().Contains("\r\n\r\n"))
            {
                read = stream.Read(buffer, 0, buffer.Length);
                request.Append(Encoding.ASCII.GetString(buffer, 0, read));
            }
            byte[] body = Encoding.UTF8.GetBytes(page);
            // Content-Length counts UTF-8 bytes, not characters. Connection: close tells the
            // client that no second request comes over this socket.
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/html\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(body, 0, body.Length);
            // Returns only the request line. Through a proxy this line holds the absolute target
            // URL.
            return request.ToString().Split('\r')[0];
        }
    }

    [Fact]
    public void TheStatusColumnIsPaintedAndCheckContentFindsThePhrase()
    {
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // Requests that honour http_proxy go to the listener, whose request line then shows the
        // URL the form asked for.
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/");
        using (FormWebImageList form = new FormWebImageList())
        {
            form.Show();
            ListView list = Get<ListView>(form, "listView1");
            // Paints the status cell into a bitmap sized 10 px beyond the cell and samples the
            // pixel 15 px right and 5 px down from its corner, where the marker shows.
            Func<int, System.Drawing.Color> marker = row =>
            {
                ListViewItem item = list.Items[row];
                System.Drawing.Rectangle cell = item.SubItems[1].Bounds;
                using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(cell.Right + 10, cell.Bottom + 10))
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap))
                {
                    Ui.Raise(list, "OnDrawSubItem", new DrawListViewSubItemEventArgs(g, cell, item, item.SubItems[1], row, 1, list.Columns[1], ListViewItemStates.Default));
                    return bitmap.GetPixel(cell.X + 15, cell.Y + 5);
                }
            };
            Assert.Equal(System.Drawing.Color.Aqua.ToArgb(), marker(0).ToArgb());
            Assert.Equal(System.Drawing.Color.Green.ToArgb(), marker(1).ToArgb());
            Get<Button>(form, "buttonAdd").PerformClick();
            // Add turns row 1's marker from green to red.
            Assert.Equal(System.Drawing.Color.Red.ToArgb(), marker(1).ToArgb());

            string requested = null;
            // A background thread cannot keep the test process alive if nobody connects. requested
            // is only read after Join.
            Thread server = new Thread(() => requested = ServeOnce(listener, "<html>Welcome to Harbourview</html>")) { IsBackground = true };
            server.Start();
            string edited = null;
            // As under Application.Run, the awaits of "check content" come back to this thread.
            ThisThread context = new ThisThread();
            SynchronizationContext.SetSynchronizationContext(context);
            using (Ui.AnswerModals(f => f is BranoNex.FormTextEdit, f => { edited = ((BranoNex.FormTextEdit)f).EditText; f.Close(); }))
            {
                Get<Button>(form, "buttonContent").PerformClick();
                // RunPosted comes first so that the posted continuations run on every round before
                // edited is checked.
                Pump(() => context.RunPosted() && edited != null);
            }
            // Waits at most 10 seconds for the server thread.
            server.Join(10000);
            Assert.StartsWith("GET http://www.dotnetframework.org/default.aspx/", requested);
            Assert.Equal("true", Get<TextBox>(form, "textBoxAddress").Text);
            Assert.Equal("<html>Welcome to Harbourview</html>", Get<RichTextBox>(form, "richTextBox1").Text);
            Assert.Equal("<html>Welcome to Harbourview</html>", edited);
        }
        // Stopping the listener while http_proxy still names its port makes the second form's
        // request fail.
        listener.Stop();

        // With the request refused, the failure is told.
        using (FormWebImageList form = new FormWebImageList())
        {
            form.Show();
            string told = null;
            ThisThread context = new ThisThread();
            SynchronizationContext.SetSynchronizationContext(context);
            // The message box is matched by type name, and its text is read from a field of the
            // same form.
            using (Ui.AnswerModals(f => f.GetType().Name == "MessageBoxForm", f => { told = (string)Ui.Field(f, "msgbox_text"); f.Close(); }))
            {
                Get<Button>(form, "buttonContent").PerformClick();
                Pump(() => context.RunPosted() && told != null);
            }
            // Only the presence of a message is checked, not its wording.
            Assert.NotNull(told);
        }
    }
}
