/*
 * Shows a modal dialog for picking Revit family (.rfa) files from a folder tree and loading them
 * into a document. The constructor fills the path combo box and reads saved settings, then
 * FillTreeView builds a master tree in _parent through the recursive PopulateFolder. The filter
 * box shows a pruned deep copy of that tree. Selecting a node fills the thumbnail list, and check
 * marks are mirrored between tree and list. On OK, ImportFamilies sends files that have a sidecar
 * .txt through ImportSymbolForm and loads every other checked .rfa directly. The update flag,
 * _path and the application settings are shared by all of these steps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.Library;
using Altavan.Library.Components;
using Altavan.Library.Extensions;
using Altavan.Library.UILocalization;
using Altavan.Library.Utilities;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Components;
using Altavan.RevitXT.Library.Data;
using DevComponents.AdvTree;
using Application = Altavan.RevitXT.Library.Application;
using File = Altavan.RevitXT.Library.File;

namespace Altavan.RevitXT.Family
{
    public class ImportForm : System.Windows.Forms.Form
    {
        private Document _doc;
        private UIApplication _app;
        /// <summary>
        /// Accumulates checked nodes in pre-order (folders and files alike) when ImportFamilies
        /// runs; nothing clears it between runs.
        /// </summary>
        private List<Node> checkedNodes;
        private Image _folderClosedIcon;
        private Image _folderOpenedIcon;
        private Image _rfaIcon;
        /// <summary>
        /// Optional overlay loaded from favicon.png in the folder being previewed; null when that
        /// folder has none.
        /// </summary>
        private Image _favIcon;
        /// <summary>
        /// True means conflicting families keep the loaded parameter values when loaded. The value
        /// is passed twice to OverwriteParameterLoadOptions.
        /// </summary>
        public bool OverwriteParameters{ get { return rbOverwriteParameters.Checked; } }
        private AdvTree treeView;
        /// <summary>
        /// Master unfiltered tree root built by FillTreeView. FilterTreeView works only on deep
        /// copies of it, so clearing the filter restores every node.
        /// </summary>
        private Node _parent;
        /// <summary>
        /// Re-entrancy guard. It stays false until the end of the constructor and while
        /// FillTreeView runs, so checkbox, combo box and filter events raised during setup or
        /// rebuilding do not start another fill or filter.
        /// </summary>
        private bool update;

        /// <summary>
        /// Set while one of the two check handlers copies a check state to the other control. This
        /// stops the tree and list from echoing the change back to each other endlessly.
        /// </summary>
        private bool _updatingCheckBoxes = false;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.RadioButton rbOverwriteGraphics;
        private System.Windows.Forms.RadioButton rbOverwriteParameters;
        private System.Windows.Forms.GroupBox grpPreview;
        private System.Windows.Forms.ListView listView1;
        private DevComponents.DotNetBar.Controls.ComboBoxEx txtPath;
        private System.Windows.Forms.Label lblSwatchSize;
        private Altavan.Library.Components.TreeViewToolbar treeViewToolbar1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.PictureBox picFolder;
        private System.Windows.Forms.SplitContainer splitPreview;
        private System.Windows.Forms.RadioButton btn32;
        private System.Windows.Forms.RadioButton btn72;
        private System.Windows.Forms.RadioButton btn128;
        private System.Windows.Forms.CheckBox chkShowBackupFiles;
        private System.Windows.Forms.GroupBox groupBox1;

        /// <summary>
        /// Current root folder, kept with a trailing backslash because FillTreeView strips the last
        /// character to form the root node text.
        /// </summary>
        private string _path = string.Empty;
        /// <summary>
        /// Symbol rows read from sidecar .txt files during ImportFamilies; they are handed to
        /// ImportSymbolForm.
        /// </summary>
        private List<ImportFamilyData> _families = new List<ImportFamilyData>();

        public ImportForm(
            Document doc,
            UIApplication app)
        {
            // Localization reads the control Tags, so it must run after InitializeComponent has
            // created the controls; the form title is looked up from the form's own Tag.
            InitializeComponent();
            ControlLocalizator.Localize(this);
            Text = Locale._T(Tag.ToString());
            WindowHandle.FixDisplayScaling(this);

            treeViewToolbar1.ToolStripSeparator2.Visible = false;

            treeView = treeViewToolbar1.TreeView;
            treeView.AfterNodeSelect += treeView_AfterNodeSelect;
            treeView.AfterCheck += treeView_AfterCheck;
            treeViewToolbar1.TextBoxFilter.TextChanged += TextBoxFilter_TextChanged;

            _folderClosedIcon = new Icon(Properties.Resources.Folder_Closed_16, 16, 16).ToBitmap();
            _folderOpenedIcon = new Icon(Properties.Resources.Folder_Opened_Empty_16, 16, 16).ToBitmap();
            _rfaIcon = new Icon(Properties.Resources.File_Family_16, 16, 16).ToBitmap();

            // Any stored size other than 32 or 72 is treated as 128. Checking a radio button
            // already calls SetThumbnailSize through its handler; the explicit call after the
            // switch covers the default case.
            int thumbnailSize = Properties.Settings.Default.ThumbnailSize;
            switch (thumbnailSize)
            {
                case 32:
                    btn32.Checked = true;
                    break;
                case 72:
                    btn72.Checked = true;
                    break;
                default:
                    btn128.Checked = true;
                    thumbnailSize = 128;
                    break;
            }
            SetThumbnailSize(thumbnailSize);

            _doc = doc;
            _app = app;
            // The tree nodes and the image list share the icons loaded above.
            treeViewToolbar1.TreeView.TALNENIX_MultiSelectSameParent();

            checkedNodes = new List<Node>();
            progressBar.Visible = false;

            bool overwriteParameters = Altavan.RevitXT.Properties.Settings.Default.OverwriteParameters;
            rbOverwriteParameters.Checked = overwriteParameters;
            rbOverwriteGraphics.Checked = !overwriteParameters;

            // Hide folder preview
            splitPreview.Panel2Collapsed = true;

            string path;
            // When the base module is PRITEVO_ID, a fixed folder under common application data is
            // the first candidate. Otherwise the application's default family path is used.
            if (Msg.BaseModuleID == Msg.PRITEVO_ID)
            {
                path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\ExampleVendor\\ExampleModeler 2013\\";
            }
            else
            {
                path = Application.DefaultFamilyPath;
            }
            AddPathToTextBox(path);
            // Revit's configured library paths and the semicolon-separated PathList setting are
            // also added. AddPathToTextBox drops missing folders and duplicates.
            foreach (string entry in _app.Application.GetLibraryPaths().Values)
            {
                AddPathToTextBox(entry);
            }
            if (Properties.Settings.Default.PathList != "")
            {
                string[] list = Properties.Settings.Default.PathList.Split(';');
                if (list != null && list.Length > 0)
                {
                    foreach (string entry in list) { AddPathToTextBox(entry); }
                }
            }

            // Last selected path

            string lastSelectedPath = Properties.Settings.Default.LastSelectedPath;
            // The last folder is reused only if it still exists on disk; otherwise the default
            // family path is used.
            if (lastSelectedPath == null || lastSelectedPath == "" || !System.IO.Directory.Exists(lastSelectedPath))
            {
                _path = Application.DefaultFamilyPath;
            }
            else
            {
                _path = lastSelectedPath;
            }
            _path = _path.EnsureEndsWith(@"\");
            txtPath.Text = _path;
            folderBrowserDialog.SelectedPath = _path;
            // Setting this checkbox raises chkBackup_CheckedChanged, but FillTreeView returns at
            // once because update is still false here. The single real fill happens two lines
            // below.
            chkShowBackupFiles.Checked = Properties.Settings.Default.ShowBackupFiles;

            update = true;
            FillTreeView();
        }

        private void TextBoxFilter_TextChanged(object sender, EventArgs e)
        {
            FilterTreeView();
        }

        /// <summary>
        /// Browse button: after the user picks a folder, the folder is appended to the PathList
        /// setting and added to the combo box, and the tree is rebuilt. PathList is saved when the
        /// form closes or an import runs.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            folderBrowserDialog.SelectedPath = _path;

            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                treeView.Nodes.Clear();

                _path = folderBrowserDialog.SelectedPath;

                // PathList is one string, so this check is a substring test and does not compare
                // whole list entries.
                if (!Altavan.RevitXT.Properties.Settings.Default.PathList.Contains(_path))
                {
                    Altavan.RevitXT.Properties.Settings.Default.PathList += ";" + _path;
                }
                _path = _path.EnsureEndsWith(@"\");
                txtPath.Text = _path;
                if (!txtPath.Items.Contains(_path))
                {
                    txtPath.Items.Add(_path);
                }

                FillTreeView();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Returning DialogResult.None when nothing is checked leaves the modal form open; OK
        /// closes it.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            DialogResult = ImportFamilies();
        }

        private void txtPath_TextChanged(object sender, EventArgs e)
        {
            RefreshFolder();
        }

        private void txtPath_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshFolder();
        }

        private void treeView_AfterNodeSelect(object sender, AdvTreeNodeEventArgs e)
        {
            RefreshListView();
        }

        private void thumbSize_ValueChanged(object sender, decimal value)
        {
        }

        /// <summary>
        /// Pushes a list-item check onto the tree node stored in the item's Tag. The tree then
        /// raises AfterCheck, which the guard ignores.
        /// </summary>
        private void listView1_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (!_updatingCheckBoxes)
            {
                _updatingCheckBoxes = true;
                Node node = e.Item.Tag as Node;
                node.Checked = e.Item.Checked;
                _updatingCheckBoxes = false;
            }
        }

        /// <summary>
        /// The cell's parent node is matched by reference against each list item's Tag. Only a node
        /// currently shown in the list has a matching item, and the loop stops at the first match.
        /// </summary>
        private void treeView_AfterCheck(object sender, AdvTreeCellEventArgs e)
        {
            if (!_updatingCheckBoxes)
            {
                _updatingCheckBoxes = true;
                Node parentNode = e.Cell.Parent;
                foreach (ListViewItem item in listView1.Items)
                {
                    if (item.Tag == parentNode)
                    {
                        item.Checked = parentNode.Checked;
                        break;
                    }
                }
                _updatingCheckBoxes = false;
            }
        }

        /// <summary>
        /// Saves the settings changed while the dialog was open, such as thumbnail size and
        /// PathList, even when the user cancels.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            Altavan.RevitXT.Properties.Settings.Default.Save();
        }

        private void txtPath_TextUpdate(object sender, EventArgs e)
        {
            RefreshFolder();
        }

        private void btn32_CheckedChanged(object sender, EventArgs e)
        {
            SetThumbnailSize(32);
        }

        private void btn72_CheckedChanged(object sender, EventArgs e)
        {
            SetThumbnailSize(72);
        }

        private void btn128_CheckedChanged(object sender, EventArgs e)
        {
            SetThumbnailSize(128);
        }

        /// <summary>
        /// Stores the size in settings before refreshing, because RefreshListView reads the size
        /// back from settings to size its image list.
        /// </summary>
        private void SetThumbnailSize(int value)
        {
            Properties.Settings.Default.ThumbnailSize = value;
            RefreshListView();
        }

        private void chkBackup_CheckedChanged(object sender, EventArgs e)
        {
            FillTreeView();
        }

        /// <summary>
        /// Adds the folder part of a path to the combo box. For example, "C:\Lib\Doors\" gives
        /// "C:\Lib\Doors\", but "C:\Lib\Doors" without a trailing slash gives "C:\Lib\". Empty
        /// input, input where GetDirectoryName yields null (such as a bare drive root), missing
        /// folders and entries already listed are skipped.
        /// </summary>
        private void AddPathToTextBox(string path)
        {
            if (path != null && path.Length > 0)
            {
                string name = Path.GetDirectoryName(path);
                if (name == null)
                {
                    Path.GetPathRoot(path);
                }
                if (name != null)
                {
                    String p = FileUtility.EnsureBackslashAtEnd(name);
                    if (System.IO.Directory.Exists(p))
                    {
                        if (!txtPath.Items.Contains(p))
                        {
                            txtPath.Items.Add(p);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the thumbnail list for the selected tree node. A leaf node shows only itself; a
        /// folder shows only its direct leaf children, not deeper levels. With no selection, the
        /// list is simply cleared.
        /// </summary>
        [Obfuscation(Feature = "renaming")]
        private void RefreshListView()
        {
            LinkedList<Node> list = new LinkedList<Node>();

            Node node = treeView.SelectedNode;
            if (node == null)
            {
                listView1.Items.Clear();
                return;
            }

            if (node.Nodes.Count == 0)
            {
                list.AddLast(node);
            }
            else
            {
                for (int i = 0; i < node.Nodes.Count; i++)
                {
                    Node child = node.Nodes[i];
                    if (child.Nodes.Count == 0)
                    {
                        list.AddLast(child);
                    }
                }
            }

            // Add favorites icon if the selected folder has favicon.png
            String path = treeViewToolbar1.TreeView.SelectedNode.FullPath.Replace(";", @"\");
            // FullPath names a file when a leaf is selected, so the parent directory is used to
            // look for favicon.png and folder.png.
            if (!System.IO.Directory.Exists(path))
            {
                path = Path.GetDirectoryName(path);
            }

            string file = path + @"\favicon.png";
            if (System.IO.File.Exists(file))
            {
                _favIcon = Image.FromFile(file);
            }
            else
            {
                _favIcon = null;
            }

            ImageList imageList = new ImageList();
            // Each preview is scaled to the current square size of 32, 72 or 128 pixels. The blank
            // fallback bitmap is 128 pixels and is scaled the same way.
            imageList.ImageSize = new Size(Properties.Settings.Default.ThumbnailSize,
                                           Properties.Settings.Default.ThumbnailSize);
            for (int i = 0; i < list.Count; i++)
            {
                bool hasLockIcon = false;
                // Node paths are segments joined with ';'. ReplaceExtension turns
                // "C:\Fam;Doors;Door.rfa" into "C:\Fam\Doors\Door.rfa" and
                // "C:\Fam\Doors\Door.png".
                String p = ReplaceExtension(list.ElementAt(i).FullPath, ".rfa");
                String l = ReplaceExtension(list.ElementAt(i).FullPath, ".png");
                Image preview = null;

                // A PNG beside the family file takes priority; otherwise the preview embedded in
                // the .rfa is read through RevitPreviewLoader.
                if (System.IO.File.Exists(l))
                {
                    preview = Image.FromFile(l);
                }
                else
                {
                    hasLockIcon = RevitPreviewLoader.LoadPreview(p, out preview);
                }
                if (preview == null)
                {
                    preview = new Bitmap(128, 128);
                }
                if (!hasLockIcon)
                {
                    Graphics g = Graphics.FromImage(preview);
                    g.DrawImage(Properties.Resources.SecurityLock_32, new System.Drawing.Point(0, 0));
                    g.Save();
                }
                // The folder's favicon is painted over the top-left corner of every thumbnail
                // shown for that folder.
                if (_favIcon != null)
                {
                    Graphics g = Graphics.FromImage(preview);
                    g.DrawImage(_favIcon, new System.Drawing.Point(0, 0));
                    g.Save();
                }
                imageList.Images.Add(preview);
            }
            listView1.BeginUpdate();
            listView1.Items.Clear();
            listView1.View = System.Windows.Forms.View.LargeIcon;
            listView1.LargeImageList = imageList;
            // Item i uses image i, which holds because both loops walk the same list in the same
            // order.
            for (int i = 0; i < imageList.Images.Count; i++)
            {
                // Save references of node to the item
                var item = new ListViewItem();
                item.Tag = list.ElementAt(i);
                item.Checked = list.ElementAt(i).Checked;
                item.ImageIndex = i;
                var text = list.ElementAt(i).Text;
                // Drops the last four characters so that "Door.rfa" is shown as "Door".
                text = text.Remove(text.Length - 4);
                item.Text = text;
                listView1.Items.Add(item);
            }
            listView1.EndUpdate();

            // A folder.png in the same folder is shown in the lower preview panel; without one,
            // that panel is collapsed.
            file = path + "\\folder.png";
            if (System.IO.File.Exists(file))
            {
                var preview = new Bitmap(file);
                picFolder.Image = preview;
                splitPreview.Panel2Collapsed = false;
            }
            else
            {
                picFolder.Image = null;
                splitPreview.Panel2Collapsed = true;
            }
        }

        /// <summary>
        /// Runs when the combo box text or selection changes, but only when the text names an
        /// existing folder. The previous _path is recorded in PathList before the new text replaces
        /// it.
        /// </summary>
        private void RefreshFolder()
        {
            if (System.IO.Directory.Exists(txtPath.Text))
            {
                if (!Altavan.RevitXT.Properties.Settings.Default.PathList.Contains(_path))
                {
                    Altavan.RevitXT.Properties.Settings.Default.PathList = Altavan.RevitXT.Properties.Settings.Default.PathList + ";" + _path;
                }
                _path = txtPath.Text;
                _path = _path.EnsureEndsWith(@"\");
                FillTreeView();
            }
        }

        /// <summary>
        /// Converts a ';'-joined node path into a file system path with the given extension.
        /// </summary>
        private string ReplaceExtension(string path, string newExtension)
        {
            path = path.Replace(";", @"\");
            return Path.ChangeExtension(path, newExtension);
        }

        /// <summary>
        /// Filters from a fresh deep copy of _parent each time, so narrowing and then widening the
        /// search works without rescanning the disk. It does nothing while update is false or
        /// before any tree has been built.
        /// </summary>
        private void FilterTreeView()
        {
            if (!update || _parent == null)
            {
                return;
            }

            Node root = _parent.DeepCopy();

            if (treeViewToolbar1.TextBoxFilter.Text.Length > 0)
            {
                GetFilteredCollection(root);
            }

            treeView.SuspendLayout();
            treeView.BeginUpdate();
            treeView.Nodes.Clear();
            treeView.Nodes.Add(root);
            treeView.EndUpdate();
        }

        /// <summary>
        /// Walks children backwards so that node.Remove() does not shift the indexes still to be
        /// visited. Children are pruned first, so a folder is removed only when all its contents
        /// were removed and its own Tag does not contain the search text, compared without regard
        /// to case. Nodes with a null Tag, such as the root, are never removed.
        /// </summary>
        private void GetFilteredCollection(Node parent)
        {
            var searchText = treeViewToolbar1.TextBoxFilter.Text;

            // Iterate through categories
            for (int i = parent.Nodes.Count - 1; i >= 0; i--)
            {
                Node node = parent.Nodes[i];
                if (node.HasChildNodes)
                {
                    GetFilteredCollection(node);
                }

                if (node.Tag != null)
                {
                    if (!node.Tag.ToString().Contains(searchText, StringComparison.InvariantCultureIgnoreCase) && !node.HasChildNodes)
                    {
                        node.Remove();
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the whole tree from disk for _path. update is cleared for the duration so that
        /// clearing the filter text does not start FilterTreeView halfway through. If _path no
        /// longer exists, the tree is left as it was.
        /// </summary>
        private void FillTreeView()
        {
            if (!update)
            {
                return;
            }
            update = false;

            DirectoryInfo directory = new DirectoryInfo(_path);
            if (directory.Exists)
            {
                treeView.SuspendLayout();
                treeView.BeginUpdate();
                treeView.Nodes.Clear();
                if (_parent != null)
                {
                    _parent.Nodes.Clear();
                }
                treeViewToolbar1.TextBoxFilter.Text = string.Empty;
                _parent = new Node();
                _parent.Name = directory.Name;
                // With _path "C:\Fam\", the root text is "C:\Fam". Child texts then append as
                // "C:\Fam;Doors;Door.rfa" in FullPath, which the ';' to '\' replacements elsewhere
                // depend on.
                _parent.Text = _path.Substring(0, _path.Length - 1);
                _parent.Image = _folderClosedIcon;
                _parent.ImageExpanded = _folderOpenedIcon;
                _parent.CheckBoxVisible = true;
                // The root is attached only when at least one family file was found somewhere
                // below it, so a folder with no .rfa files gives an empty tree.
                if (PopulateFolder(directory, _parent))
                {
                    treeView.Nodes.Add(_parent);
                }
                treeView.ResumeLayout();
                treeView.ExpandAll();
                RefreshListView();
                // ExpandAll runs first; with the collapse setting on, the tree is then folded back
                // to show only the root's direct children.
                if (Properties.Settings.Default.CollapseImportFamilyTree && treeView.Nodes.Count > 0)
                {
                    treeView.CollapseAll();
                    treeView.Nodes[0].Expand();
                }
                treeView.EndUpdate();
            }
            update = true;
        }

        /// <summary>
        /// Recursively adds subfolders and .rfa files under parentNode. It returns true only if
        /// something was added, so folders with no families anywhere beneath them are left out.
        /// </summary>
        private bool PopulateFolder(DirectoryInfo folder, Node parentNode)
        {
            try
            {
                bool flag = false;
                DirectoryInfo[] directories = folder.GetDirectories();
                if (directories.Length > 0)
                {
                    string text = string.Empty;
                    Node node = null;

                    foreach (DirectoryInfo directory in directories)
                    {
                        text = directory.Name;
                        node = new Node();
                        node.Name = text;
                        node.Text = text;
                        node.Image = _folderClosedIcon;
                        node.ImageExpanded = _folderOpenedIcon;
                        node.CheckBoxVisible = true;
                        node.Tag = directory.FullName;
                        if (PopulateFolder(directory, node))
                        {
                            parentNode.Nodes.Add(node);
                            flag = true;
                        }
                    }
                }

                // Filter by text box search
                string searchText = treeViewToolbar1.TextBoxFilter.Text;

                FileInfo[] files;
                // With a search text that the folder's full path does not contain, only files
                // matching *text*.rfa are listed. A folder whose path matches keeps all of its
                // families.
                if (searchText.Length > 0 &&
                    !folder.FullName.Contains(searchText, StringComparison.InvariantCultureIgnoreCase))
                {
                    files = folder.GetFiles(string.Format("*{0}*.rfa", searchText));
                }
                else
                {
                    files = folder.GetFiles("*.rfa");
                }
                if (files.Length > 0)
                {
                    Node node = null;
                    foreach (FileInfo fileInfo in files)
                    {
                        // Backup copies, as recognised by File.IsBackupFile, are shown only while
                        // the checkbox is ticked.
                        if (chkShowBackupFiles.Checked || !File.IsBackupFile(fileInfo.FullName))
                        {
                            node = new Node();
                            node.Name = fileInfo.FullName;
                            node.Text = fileInfo.Name;
                            node.Image = _rfaIcon;
                            node.CheckBoxVisible = true;
                            node.Tag = fileInfo.FullName;
                            parentNode.Nodes.Add(node);
                            flag = true;
                        }
                    }
                }

                return flag;
            }
            catch (UnauthorizedAccessException unauthorizedAccessException)
            {
                Console.WriteLine(unauthorizedAccessException.Message);
                return false;
            }
        }

        /// <summary>
        /// Saves the dialog settings, collects every checked node, then imports in two passes.
        /// Files with a same-name .txt have their listed symbols offered in ImportSymbolForm. Every
        /// other checked .rfa is loaded whole into _doc with the chosen overwrite options.
        /// </summary>
        private DialogResult ImportFamilies()
        {
            Properties.Settings.Default.ShowBackupFiles = chkShowBackupFiles.Checked;
            Properties.Settings.Default.OverwriteParameters = rbOverwriteParameters.Checked;
            Properties.Settings.Default.LastSelectedPath = _path;
            Properties.Settings.Default.Save();

            GetSelectedNodes(treeView.Nodes, ref this.checkedNodes);
            
            DirectoryInfo parent = new DirectoryInfo(_path);
            string str = parent.Root.FullName;

            if (checkedNodes.Count == 0)
            {
                return DialogResult.None;
            }

            // This pass looks for the sidecar with a lower-cased path, so a file named "Door.RFA"
            // is matched with "door.txt".
            if (checkedNodes.Count > 0)
            {
                foreach (Node n in checkedNodes)
                {
                    string path = n.FullPath.Replace(";", @"\");

                    // Check if txt exists with the same name
                    string textPath = path.ToLower().Replace(".rfa", ".txt");
                    if (System.IO.File.Exists(textPath))
                    {
                        AddFamilyFromFilePath(path);
                    }
                }
            }


            // Handler for processing conflicts encountered during import.
            IFamilyLoadOptions loadOptions = new OverwriteParameterLoadOptions(OverwriteParameters, OverwriteParameters);
            Autodesk.Revit.DB.Family family = null;
            bool success = true;
            // Cancelling the symbol dialog sets success to false, so none of the whole-file loads
            // below run.
            if (_families.Count > 0)
            {
                ImportSymbolForm symbolForm = new ImportSymbolForm(_doc, _families, loadOptions);
                symbolForm.ShowDialog();
                if (symbolForm.DialogResult == DialogResult.Cancel)
                {
                    success = false;
                }
            }

            if (success && checkedNodes.Count > 0)
            {
                // Integer division: 3 checked nodes advance the bar by 33 each to 99, and more
                // than 100 nodes advance it by 0. Checked folder nodes also add a step.
                int progressStep = 100 / checkedNodes.Count;
                progressBar.Visible = true;
                foreach (Node n in checkedNodes)
                {
                    string path = n.FullPath.Replace(";", @"\");
                    FileInfo file = new FileInfo(path);

                    // Check if txt exists with the same name
                    string textPath = path.Replace(".rfa", ".txt");
                    // Folders and non-.rfa entries are skipped, as are files with a sidecar .txt,
                    // because ImportSymbolForm has already handled those.
                    if (file.Extension == ".rfa" && !System.IO.File.Exists(textPath))
                    {
                        _doc.LoadFamily(path, loadOptions, out family);
                    }

                    progressBar.Value += progressStep;
                }
            }
            return DialogResult.OK;
        }

        /// <summary>
        /// Reads the sidecar .txt next to a family as comma-separated rows, skipping the first line
        /// as a header. The first field of each row becomes one symbol entry for this family.
        /// </summary>
        private void AddFamilyFromFilePath(string familyPath)
        {
            string textPath = familyPath.ToLower().Replace(".rfa", ".txt");
            FileInfo txtFileInfo = new FileInfo(familyPath);
            string familyName = txtFileInfo.Name;
            // The family name is the file name minus its four-character extension: "Door.rfa"
            // becomes "Door".
            familyName = familyName.Substring(0, familyName.Length - ".rfa".Length);

            using (StreamReader reader = new StreamReader(textPath))
            {
                reader.ReadLine();
                String line;
                String[] list;
                String symbolName;
                while (!reader.EndOfStream)
                {
                    line = reader.ReadLine();
                    list = line.Split(',');
                    symbolName = list[0];
                    // revert escaping character
                    symbolName = symbolName.Replace("\"\"", "\"");
                    ImportFamilyData importData = new ImportFamilyData(familyName, familyPath, symbolName);
                    _families.Add(importData);
                }
            }
        }

        /// <summary>
        /// Returns true only when the folder has no files or subfolders. It throws
        /// ArgumentNullException for a null or empty path and DirectoryNotFoundException when the
        /// folder does not exist.
        /// </summary>
        private bool CheckFolderEmpty(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }
            DirectoryInfo directory = new DirectoryInfo(path);
            if (directory.Exists)
            {
                return directory.GetFileSystemInfos().Length == 0;
            }
            throw new DirectoryNotFoundException();
        }

        /// <summary>
        /// Depth-first and pre-order: a checked folder is added before its checked descendants, and
        /// unchecked folders are still searched, so results are appended in the order the tree
        /// displays them.
        /// </summary>
        private void GetSelectedNodes(NodeCollection nodes, ref List<Node> list)
        {
            foreach (Node node in nodes)
            {
                if (node.Checked)
                {
                    list.Add(node);
                }
                this.GetSelectedNodes(node.Nodes, ref list);
            }
        }

        /// <summary>
        /// Disposes the designer's component container, which owns imageList1.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Each control's Tag repeats its English text, which the constructor's
        /// localization step reads; btnCancel is also the form's CancelButton, so Escape closes the
        /// dialog with a Cancel result.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Altavan.RevitXT.Family.ImportForm));
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.rbOverwriteGraphics = new System.Windows.Forms.RadioButton();
            this.rbOverwriteParameters = new System.Windows.Forms.RadioButton();
            this.grpPreview = new System.Windows.Forms.GroupBox();
            this.splitPreview = new System.Windows.Forms.SplitContainer();
            this.btn72 = new System.Windows.Forms.RadioButton();
            this.btn128 = new System.Windows.Forms.RadioButton();
            this.btn32 = new System.Windows.Forms.RadioButton();
            this.listView1 = new System.Windows.Forms.ListView();
            this.lblSwatchSize = new System.Windows.Forms.Label();
            this.picFolder = new System.Windows.Forms.PictureBox();
            this.txtPath = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkShowBackupFiles = new System.Windows.Forms.CheckBox();
            this.treeViewToolbar1 = new Altavan.Library.Components.TreeViewToolbar();
            this.grpPreview.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitPreview)).BeginInit();
            this.splitPreview.Panel1.SuspendLayout();
            this.splitPreview.Panel2.SuspendLayout();
            this.splitPreview.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picFolder)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse.Location = new System.Drawing.Point(954, 6);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(34, 23);
            this.btnBrowse.TabIndex = 1001;
            this.btnBrowse.Tag = "...";
            this.btnBrowse.Text = "...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.button1_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(831, 703);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 22);
            this.btnOK.TabIndex = 100;
            this.btnOK.Tag = "Import";
            this.btnOK.Text = "Import";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(912, 703);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 22);
            this.btnCancel.TabIndex = 101;
            this.btnCancel.Tag = "Cancel";
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Fuchsia;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            this.imageList1.Images.SetKeyName(2, "");
            this.imageList1.Images.SetKeyName(3, "");
            this.imageList1.Images.SetKeyName(4, "");
            this.imageList1.Images.SetKeyName(5, "");
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 11);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(128, 13);
            this.label1.TabIndex = 9;
            this.label1.Tag = "Family path:";
            this.label1.Text = "Family path:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(12, 702);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(536, 23);
            this.progressBar.TabIndex = 10;
            // 
            // rbOverwriteGraphics
            // 
            this.rbOverwriteGraphics.AutoSize = true;
            this.rbOverwriteGraphics.Checked = true;
            this.rbOverwriteGraphics.Location = new System.Drawing.Point(5, 18);
            this.rbOverwriteGraphics.Name = "rbOverwriteGraphics";
            this.rbOverwriteGraphics.Size = new System.Drawing.Size(113, 17);
            this.rbOverwriteGraphics.TabIndex = 2003;
            this.rbOverwriteGraphics.TabStop = true;
            this.rbOverwriteGraphics.Tag = "Overwrite graphics";
            this.rbOverwriteGraphics.Text = "Overwrite graphics";
            this.rbOverwriteGraphics.UseVisualStyleBackColor = true;
            // 
            // rbOverwriteParameters
            // 
            this.rbOverwriteParameters.AutoSize = true;
            this.rbOverwriteParameters.Location = new System.Drawing.Point(5, 41);
            this.rbOverwriteParameters.Name = "rbOverwriteParameters";
            this.rbOverwriteParameters.Size = new System.Drawing.Size(125, 17);
            this.rbOverwriteParameters.TabIndex = 2004;
            this.rbOverwriteParameters.Tag = "Overwrite parameters";
            this.rbOverwriteParameters.Text = "Overwrite parameters";
            this.rbOverwriteParameters.UseVisualStyleBackColor = true;
            // 
            // grpPreview
            // 
            this.grpPreview.Controls.Add(this.splitPreview);
            this.grpPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpPreview.Location = new System.Drawing.Point(3, 76);
            this.grpPreview.Name = "grpPreview";
            this.grpPreview.Size = new System.Drawing.Size(634, 586);
            this.grpPreview.TabIndex = 19;
            this.grpPreview.TabStop = false;
            this.grpPreview.Tag = "Preview";
            this.grpPreview.Text = "Preview";
            // 
            // splitPreview
            // 
            this.splitPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitPreview.IsSplitterFixed = true;
            this.splitPreview.Location = new System.Drawing.Point(3, 16);
            this.splitPreview.Name = "splitPreview";
            this.splitPreview.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitPreview.Panel1
            // 
            this.splitPreview.Panel1.Controls.Add(this.btn72);
            this.splitPreview.Panel1.Controls.Add(this.btn128);
            this.splitPreview.Panel1.Controls.Add(this.btn32);
            this.splitPreview.Panel1.Controls.Add(this.listView1);
            this.splitPreview.Panel1.Controls.Add(this.lblSwatchSize);
            // 
            // splitPreview.Panel2
            // 
            this.splitPreview.Panel2.Controls.Add(this.picFolder);
            this.splitPreview.Size = new System.Drawing.Size(628, 567);
            this.splitPreview.SplitterDistance = 343;
            this.splitPreview.TabIndex = 21;
            // 
            // btn72
            // 
            this.btn72.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn72.Appearance = System.Windows.Forms.Appearance.Button;
            this.btn72.Image = Altavan.RevitXT.Properties.Resources.previewmedium;
            this.btn72.Location = new System.Drawing.Point(571, 310);
            this.btn72.Name = "btn72";
            this.btn72.Size = new System.Drawing.Size(24, 24);
            this.btn72.TabIndex = 1003;
            this.btn72.UseVisualStyleBackColor = true;
            this.btn72.CheckedChanged += new System.EventHandler(this.btn72_CheckedChanged);
            // 
            // btn128
            // 
            this.btn128.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn128.Appearance = System.Windows.Forms.Appearance.Button;
            this.btn128.Image = Altavan.RevitXT.Properties.Resources.previewlarge;
            this.btn128.Location = new System.Drawing.Point(600, 310);
            this.btn128.Name = "btn128";
            this.btn128.Size = new System.Drawing.Size(24, 24);
            this.btn128.TabIndex = 1004;
            this.btn128.UseVisualStyleBackColor = true;
            this.btn128.CheckedChanged += new System.EventHandler(this.btn128_CheckedChanged);
            // 
            // btn32
            // 
            this.btn32.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn32.Appearance = System.Windows.Forms.Appearance.Button;
            this.btn32.Image = Altavan.RevitXT.Properties.Resources.previewsmall;
            this.btn32.Location = new System.Drawing.Point(541, 310);
            this.btn32.Name = "btn32";
            this.btn32.Size = new System.Drawing.Size(24, 24);
            this.btn32.TabIndex = 1002;
            this.btn32.UseVisualStyleBackColor = true;
            this.btn32.CheckedChanged += new System.EventHandler(this.btn32_CheckedChanged);
            // 
            // listView1
            // 
            this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listView1.CheckBoxes = true;
            this.listView1.Location = new System.Drawing.Point(3, 3);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(622, 301);
            this.listView1.TabIndex = 2005;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listView1_ItemChecked);
            // 
            // lblSwatchSize
            // 
            this.lblSwatchSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblSwatchSize.AutoSize = true;
            this.lblSwatchSize.Location = new System.Drawing.Point(4, 310);
            this.lblSwatchSize.Name = "lblSwatchSize";
            this.lblSwatchSize.Size = new System.Drawing.Size(77, 13);
            this.lblSwatchSize.TabIndex = 19;
            this.lblSwatchSize.Tag = "Thumbnail size";
            this.lblSwatchSize.Text = "Thumbnail size";
            this.lblSwatchSize.Visible = false;
            // 
            // picFolder
            // 
            this.picFolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picFolder.Location = new System.Drawing.Point(0, 0);
            this.picFolder.Name = "picFolder";
            this.picFolder.Size = new System.Drawing.Size(628, 220);
            this.picFolder.TabIndex = 20;
            this.picFolder.TabStop = false;
            // 
            // txtPath
            // 
            this.txtPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPath.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.txtPath.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.txtPath.DisplayMember = "Text";
            this.txtPath.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.txtPath.FormattingEnabled = true;
            this.txtPath.ItemHeight = 13;
            this.txtPath.Location = new System.Drawing.Point(146, 6);
            this.txtPath.Name = "txtPath";
            this.txtPath.Size = new System.Drawing.Size(803, 21);
            this.txtPath.TabIndex = 2001;
            this.txtPath.SelectedIndexChanged += new System.EventHandler(this.txtPath_SelectedIndexChanged);
            this.txtPath.TextUpdate += new System.EventHandler(this.txtPath_TextUpdate);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(14, 32);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.treeViewToolbar1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.tableLayoutPanel1);
            this.splitContainer1.Size = new System.Drawing.Size(972, 665);
            this.splitContainer1.SplitterDistance = 328;
            this.splitContainer1.TabIndex = 22;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.groupBox1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.grpPreview, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 73F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(640, 665);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbOverwriteParameters);
            this.groupBox1.Controls.Add(this.rbOverwriteGraphics);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(2, 2);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox1.Size = new System.Drawing.Size(636, 69);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Tag = "Settings";
            this.groupBox1.Text = "Settings";
            // 
            // chkShowBackupFiles
            // 
            this.chkShowBackupFiles.AutoSize = true;
            this.chkShowBackupFiles.Location = new System.Drawing.Point(675, 707);
            this.chkShowBackupFiles.Name = "chkShowBackupFiles";
            this.chkShowBackupFiles.Size = new System.Drawing.Size(117, 17);
            this.chkShowBackupFiles.TabIndex = 2002;
            this.chkShowBackupFiles.Tag = "Show Backup Files";
            this.chkShowBackupFiles.Text = "Show Backup Files";
            this.chkShowBackupFiles.UseVisualStyleBackColor = true;
            this.chkShowBackupFiles.CheckedChanged += new System.EventHandler(this.chkBackup_CheckedChanged);
            // 
            // treeViewToolbar1
            // 
            this.treeViewToolbar1.TALNENIX_ExpandOnClick = false;
            this.treeViewToolbar1.TALNENIX_ShowCheckBox = true;
            this.treeViewToolbar1.TALNENIX_ShowCheckButtons = true;
            this.treeViewToolbar1.TALNENIX_ShowCheckSelectedButton = false;
            this.treeViewToolbar1.TALNENIX_ShowExpandSelected = true;
            this.treeViewToolbar1.TALNENIX_ShowFilterButton = false;
            this.treeViewToolbar1.TALNENIX_ShowFilterTextBox = true;
            this.treeViewToolbar1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewToolbar1.Location = new System.Drawing.Point(0, 0);
            this.treeViewToolbar1.Margin = new System.Windows.Forms.Padding(4);
            this.treeViewToolbar1.Name = "treeViewToolbar1";
            this.treeViewToolbar1.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.treeViewToolbar1.Size = new System.Drawing.Size(328, 665);
            this.treeViewToolbar1.TabIndex = 2002;
            // 
            // ImportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(996, 730);
            this.Controls.Add(this.chkShowBackupFiles);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.txtPath);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnBrowse);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Tag = "Import Families";
            this.Text = "Import Families";
            this.grpPreview.ResumeLayout(false);
            this.splitPreview.Panel1.ResumeLayout(false);
            this.splitPreview.Panel1.PerformLayout();
            this.splitPreview.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitPreview)).EndInit();
            this.splitPreview.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picFolder)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
