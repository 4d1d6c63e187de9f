/*
 * Lets the user pick a folder, shows its subfolders as a tree, lists the files of a clicked folder
 * with check boxes, and keeps a sorted list of every checked file across folders. Choosing a
 * folder with the button sets sourcedir and rebuilds the tree through PopulateTree and
 * PopulateTreeView. Clicking a node lists that folder's files in checkedListBox1 and re-checks any
 * already in selectedfiles. Checking or unchecking a file there updates selectedfiles, which
 * setCheckedListBoxSelectedFiles then mirrors, all checked, into checkedListBoxSelectedFiles.
 * Unchecking a row on the right drops it from selectedfiles, and that list is rebuilt on the next
 * mouse or key release.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace TestingCode
{
    public partial class FormSelectFiles : Form
    {
        /// <summary>
        /// Folder chosen in the dialog; PopulateTree walks it, and PopulateTreeView shows it as the
        /// root node's text.
        /// </summary>
        string sourcedir;
        /// <summary>
        /// The folder whose files checkedListBox1 lists.
        /// </summary>
        string listeddir;
        /// <summary>
        /// Every checked file across all visited folders, with no duplicates because adds check
        /// Contains first; sorted by FilePath each time the right-hand list is rebuilt.
        /// </summary>
        private List<DirFile> selectedfiles = new List<DirFile>();
        /// <summary>
        /// True only while code sets a check box, so both ItemCheck handlers return early instead
        /// of treating it as a user change; without it, restoring checks after a node click would
        /// run checkedListBox1_ItemCheck and rebuild the right-hand list once per file.
        /// </summary>
        bool noadd = false;
        public FormSelectFiles()
        {
            InitializeComponent();
        }



        private void FormSelectFiles_Load(object sender, EventArgs e)
        {


        }

        /// <summary>
        /// Only a confirmed choice replaces sourcedir and rebuilds the tree; cancelling keeps the
        /// current tree.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {

            DialogResult result = folderBrowserDialog1.ShowDialog(); // Show the dialog.
            if (result == DialogResult.OK) // Test result.
            {
                sourcedir = folderBrowserDialog1.SelectedPath;
                PopulateTree();
            }


        }

        private void PopulateTree()
        {


            this.treeViewDirSelection.Nodes.Clear();
            List<TreeItem> treeitems = new List<TreeItem>();
            List<string> diritems = new List<string>();

            // Segment count of the root path, less a closing separator. For root C:\Data it is 2,
            // so C:\Data\A gets level 3-2-1 = 0 and C:\Data\A\B gets level 1; root C:\ counts 1.
            int subfolder = Path.GetFullPath(sourcedir).TrimEnd(Path.DirectorySeparatorChar).Split(Path.DirectorySeparatorChar).Length;

            // AllDirectories returns every nested folder, each path starting with sourcedir, in an
            // order the tree cannot rely on, hence the sort below.
            foreach (string dirstr in Directory.GetDirectories(sourcedir, "*.*",SearchOption.AllDirectories))
            {
                diritems.Add(dirstr);
            }

            // Sorted so that each folder comes before its subfolders, and they before its next
            // sibling: the separator sorts before any character. PopulateTreeView hangs every item
            // on the last node seen one level up.
            diritems.Sort((a, b) => string.Compare(a.Replace(Path.DirectorySeparatorChar, '\0'), b.Replace(Path.DirectorySeparatorChar, '\0'), StringComparison.OrdinalIgnoreCase));

            foreach (string dirstr in diritems)
            {
                // Name keeps the full path, which the node click handler later opens as a
                // directory.
                treeitems.Add(new TreeItem(dirstr, Path.GetFullPath(dirstr).Split(Path.DirectorySeparatorChar).Length - subfolder - 1));

            }


            PopulateTreeView(treeViewDirSelection, treeitems);

        }



        /// <summary>
        /// Adds a node keyed "Root" and hangs each item under it, or under the most recent node one
        /// level up, with lastnodes acting as a per-depth stack; items must arrive parent first, as
        /// PopulateTree's sort ensures. Each node's key is its item's position in items, as a
        /// string.
        /// </summary>
        public void PopulateTreeView(TreeView tree, ICollection<TreeItem> items)
        {
            tree.Nodes.Clear();
            tree.Nodes.Add("Root", sourcedir);

            int idcount = 0;

            List<TreeNode> lastnodes = new List<TreeNode>();

            foreach(TreeItem item in items)
            {
                if (item.Level == 0)
                {
                    TreeNode tn = tree.Nodes["Root"].Nodes.Add(idcount.ToString(), item.Name);
                    storeLastNodeAtLevel(lastnodes, item.Level , tn);
                    tn.Checked = false;
                }
                else if(item.Level > 0)
                {
                    // With no node yet one level up, getLastNodeAtLevel returns null and the item
                    // is left out of the tree.
                    TreeNode ptn = getLastNodeAtLevel(lastnodes, item.Level - 1);
                    if (ptn == null)
                        continue;
                    TreeNode tn = ptn.Nodes.Add(idcount.ToString(), item.Name);
                    // Storing tn at its level replaces the previous sibling there, so the deeper
                    // items that follow attach under tn.
                    storeLastNodeAtLevel(lastnodes, item.Level , tn);
                    tn.Checked = false;
                }
                idcount = idcount + 1;

            }
        }

        /// <summary>
        /// lastnodes holds the latest node at each depth, indexed by level.
        /// </summary>
        private TreeNode getLastNodeAtLevel(List<TreeNode> lastnodes, int level)
        {
            if (level < lastnodes.Count)
                return lastnodes[level];
            return null;
        }

        private void storeLastNodeAtLevel(List<TreeNode> lastnodes, int level , TreeNode node)
        {
            // Grows by one slot at a time, so level may be at most lastnodes.Count.
            if (!(level < lastnodes.Count))
                lastnodes.Add(null);
            lastnodes[level] = node;
        }

        /// <summary>
        /// The clicked node's text is a full folder path (the Root node shows sourcedir), so it is
        /// used directly to list files and to build each DirFile.
        /// </summary>
        private void treeViewDirSelection_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            checkedListBox1.Items.Clear();
            // Set before the list fills, so checkedListBox1_ItemCheck pairs each file with this
            // folder.
            listeddir = e.Node.Text;

            if (Directory.Exists(e.Node.Text))
            {
                DirectoryInfo dirinfo = new DirectoryInfo(e.Node.Text);

                // Items are FileInfo objects; the loop below and checkedListBox1_ItemCheck cast
                // them back to read Name.
                checkedListBox1.Items.AddRange(dirinfo.GetFiles());

                if (treeViewDirSelection.SelectedNode != null)
                {
                    string dir = e.Node.Text;


                    for (int i = 0; i < checkedListBox1.Items.Count; i++)
                    {
                        FileInfo fileInfo = (FileInfo)checkedListBox1.Items[i];
                        DirFile df = new DirFile(dir, fileInfo.Name);

                        // A match means identical FilePath text, as DirFile.Equals compares.
                        foreach (DirFile df_ in selectedfiles)
                        {
                            if (df.Equals(df_))
                            {
                                noadd = true;
                                checkedListBox1.SetItemChecked(i, true);
                                noadd = false;
                            }
                        }
                    }

                }

            }
        }

        private void checkedListBox1_ItemCheck(object sender, ItemCheckEventArgs e)
        {

            if (noadd)
                return;


            // ItemCheck fires before the state changes, so NewValue is the coming state. The
            // folder is the one whose files are listed.
            DirFile df = new DirFile(listeddir, ((FileInfo)checkedListBox1.Items[e.Index]).Name);

            // Contains and Remove both go through DirFile equality on FilePath, so checking a file
            // that is already listed adds no second entry.
            if (e.NewValue == CheckState.Checked)
            {
                if (!selectedfiles.Contains(df))
                    selectedfiles.Add(df);
            }
            else
            {
                if (selectedfiles.Contains(df))
                    selectedfiles.Remove(df);
            }

            setCheckedListBoxSelectedFiles();
        }

        /// <summary>
        /// Re-sorts selectedfiles with DirFile.CompareTo and rebuilds the right-hand list from it,
        /// checking every row, since that list only shows selected files.
        /// </summary>
        private void setCheckedListBoxSelectedFiles()
        {
            selectedfiles.Sort();

            checkedListBoxSelectedFiles.Items.Clear();

            foreach (DirFile df in selectedfiles)
            {
                checkedListBoxSelectedFiles.Items.Add(df.FilePath);
            }

            for (int i = 0; i < checkedListBoxSelectedFiles.Items.Count; i++)
            {
                noadd = true;
                checkedListBoxSelectedFiles.SetItemChecked(i, true);
                noadd = false;
            }
        }

        /// <summary>
        /// Only removes the file from selectedfiles; the row stays until MouseUp or KeyUp rebuilds
        /// the list after the check change has finished.
        /// </summary>
        private void checkedListBoxSelectedFiles_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (noadd)
                return;

            // Will be called before the item is checked or unchecked, 
            // so NewValue is the current checkstate of the checkbox

            if (e.NewValue == CheckState.Unchecked)
            {
                string dirfile = checkedListBoxSelectedFiles.Items[e.Index].ToString();
                foreach (DirFile df in selectedfiles)
                {
                    // Rows were added as FilePath strings, so this text comparison finds the
                    // matching DirFile; break leaves the loop right after Remove, before the
                    // enumerator is used again.
                    if (df.FilePath == dirfile)
                    {
                        selectedfiles.Remove(df);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A mouse or key release follows each user check change, so the list is rebuilt here,
        /// dropping any row just unchecked.
        /// </summary>
        private void checkedListBoxSelectedFiles_MouseUp(object sender, MouseEventArgs e)
        {
            afterItemCheck();
        }

        private void checkedListBoxSelectedFiles_KeyUp(object sender, KeyEventArgs e)
        {
            afterItemCheck();
        }

        private void afterItemCheck()
        {
            setCheckedListBoxSelectedFiles();
        }
    }

    /// <summary>
    /// Pairs a folder with a file name; equality, hashing and ordering all use FilePath, e.g.
    /// DirFile(@"C:\Data", "a.txt") gives C:\Data\a.txt. Equality is exact, case-sensitive text,
    /// while CompareTo uses the current culture's string ordering.
    /// </summary>
    public class DirFile: IComparable,IEquatable<DirFile>
    {
        string dir;
        string file;

        public DirFile(string _dir, string _file)
        {
            dir = _dir;
            file = _file;
        }
        public string Dir {
            get {
                return dir;
            }
        }
        public string File {
            get {
                return file;
            }
        }
        public string FilePath {
            get {
                return dir + "\\" + file;
            }
        }

        public int CompareTo(object obj)
        {
            return string.Compare(FilePath, ((DirFile)obj).FilePath);
        }

        public bool Equals(DirFile other)
        {
            return FilePath == other.FilePath;
        }

        public override bool Equals(object obj)
        {
            if (obj is null)  return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType())  return false;
            return Equals((DirFile)obj);
        }

        public override int GetHashCode()
        {
            return FilePath.GetHashCode();
        }
    }

    /// <summary>
    /// One folder for the tree: Name is its full path, Level its depth below sourcedir, 0 for a
    /// direct subfolder.
    /// </summary>
    public class TreeItem
    {
        public string Name;
        public int Level;

        public TreeItem(string name, int level)
        {
            Name = name;
            Level = level;
        }
    }
}
