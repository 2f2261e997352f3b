/*
 * Shows the Word document's lists and list items as a tree so the user can step through them, as a
 * verifier plugin whose browse mode is kept in user settings. LoadData walks every page and
 * rectangle of the first window pane, records each distinct valid list into an XML tree through
 * MSWordUtility.AddList, then turns the top-level list nodes into TreeView nodes and recurses into
 * nested lists. Each tree node carries a ListPartInfo built from that XML node's start, end and
 * story attributes, and selecting a node asks it to find and select the matching range in Word.
 * NextTask, PreviousTask and SelectCurrentTask move the tree selection, and tvLists_AfterSelect
 * keeps CurrentTaskNo in step with it. IsListsExists runs a separate, lighter scan, which Activate
 * and IsApplicable combine with the browse mode to decide whether the verifier stops.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Office.Interop.Word;
using GarsaNex.PAW.Common;
using WordRectangle = Microsoft.Office.Interop.Word.Rectangle;
using Rectangle = System.Drawing.Rectangle;
using Font = System.Drawing.Font;

namespace GarsaNex.PAW.Converters.Word.Verifiers.ListBoundries
{
    [PluginAttribute(PluginType.Verifier)]
    public class frmListBoundriesInfo : VerifierBase
    {
        #region Variables

        
        protected Button btnReload;
        protected TreeView tvLists;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Holds the node icons in a fixed order that loadList depends on: index 0 is the list icon
        /// and index 1 is the list item icon.
        /// </summary>
        protected ImageList imageList2;
        protected FlowLayoutPanel flowLayoutPanel2;
        protected TableLayoutPanel tableLayoutPanel2;
        protected Panel panel2;
        #endregion Variables

        
        /// <summary>
        /// Runs the base form setup before this form's own, then adds the three bitmaps in the
        /// order the image indexes in loadList expect.
        /// </summary>
        public frmListBoundriesInfo()
        {
            base.InitializeComponent();

            InitializeComponent();
            imageList2.Images.Add(new Bitmap(ResourceManager.GetResource("GarsaNex.PAW.Converters.Word.Resources.List.bmp")));
            imageList2.Images.Add(new Bitmap(ResourceManager.GetResource("GarsaNex.PAW.Converters.Word.Resources.ListItem.bmp")));
            imageList2.Images.Add(new Bitmap(ResourceManager.GetResource("GarsaNex.PAW.Converters.Word.Resources.Text.bmp")));
        }
        /// <summary>
        /// Returns true as soon as any text rectangle outside headers and footers contains at least
        /// one list paragraph. It does not check whether the list is valid, so it can be true when
        /// LoadData found nothing. An unexpected failure shows a minor-error box, is logged, and
        /// the method returns false.
        /// </summary>
        private bool IsListsExists()
        {
            try
            {
                int count = WordConverter.WWin.Panes[1].Pages.Count;
                for (int i = 1; i <= count; ++i)
                {
                    Page page = null;
                    // A page that cannot be fetched is skipped. Only AccessViolationException is
                    // logged; other errors are ignored.
                    try
                    {
                        page = WordConverter.WWin.Panes[1].Pages[i];
                    }
                    catch (Exception ex) { if (ex is AccessViolationException) ErrorLogger.LogException(ex); continue; }

                    if (page == null) continue;

                    int count1 = page.Rectangles.Count;
                    for (int j = 1; j <= count1; j++)
                    {
                        WordRectangle rect = page.Rectangles[j];
                        if (!MSWordUtility.IsValidRect(rect)) continue;

                        // Reads the text rectangle's Range inside its own try, so a rectangle
                        // whose range throws is skipped here instead of reaching the outer catch
                        // and ending the whole scan.
                        try
                        {
                            if (rect.GetRectangleType() == WdRectangleType.wdTextRectangle)
                            {
                                int end = rect.Range.End;
                            }
                        }
                        catch (Exception ex) { if (ex is AccessViolationException) ErrorLogger.LogException(ex); continue; }

                        if (
                            rect.GetRectangleType() == WdRectangleType.wdTextRectangle &&
                            !MSWordUtility.IsFooterStory(rect.Range) &&
                            !MSWordUtility.IsHeaderStory(rect.Range))
                        {
                            if (rect.Range.ListParagraphs.Count > 0)
                                return true;

                        }
                    }

                }
            }
            catch (Exception ex)
            {
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1);
                ErrorLogger.LogException(ex);
            }
            return false;
        }
        #region Methods
        /// <summary>
        /// Rebuilds the tree from scratch. It collects lists into an XML document, builds tree
        /// nodes from the top-level lists, then either selects a node or shows a message that tells
        /// "lists present but not detected" apart from "no lists".
        /// </summary>
        public override void LoadData()
        {
            try
            {
                #region Load Lists

                // Collapses the current Word selection to its start point before the pages are
                // scanned.
                object start = WdCollapseDirection.wdCollapseStart;
                WordConverter.WordApp.Selection.Collapse(ref start);

                XmlDocManager XMLPAU = new XmlDocManager();
                XmlNode xlists = XMLPAU.CreateElement("Lists");
                XMLPAU.AppendChild(xlists);

                Hashtable hashList = new Hashtable();
                // pageCnt counts only the pages that were actually fetched. Its value goes into
                // both the story hash ID and AddList, so it identifies the page a list was found
                // on.
                int pageCnt = 0;
                // Passed by reference so AddList can advance it across every list added during
                // this load.
                int storyCnt = 1;
                int pageCount = WordConverter.WWin.Panes[1].Pages.Count;
                Globals.StatusEvent(-1, -1, ResourceManager.GetString("MSG_LOADING_LISTS"));
                for (int i = 1; i <= pageCount; ++i)
                {
                    Page page = null;
                    try
                    {
                        page = WordConverter.WWin.Panes[1].Pages[i];
                    }
                    catch { continue; }
                    pageCnt++;
                    int count2 = page.Rectangles.Count;
                    for (int k = 1; k <= count2; k++)
                    {
                        WordRectangle rect = page.Rectangles[k];
                        if (!MSWordUtility.IsValidRect(rect)) continue;
                        if (rect.GetRectangleType() == WdRectangleType.wdTextRectangle)
                        {
                            int count3 = rect.Range.ListParagraphs.Count;
                            for (int l = 1; l <= count3;l++ )
                            {
                                Paragraph para = rect.Range.ListParagraphs[l];
                                    if (para == null) continue;
                                    List list = para.Range.ListFormat.List;
                                    if (list != null && MSWordUtility.IsListValid(list))
                                    {
                                        int lstart = list.Range.Start;
                                        int lend = list.Range.End;
                                        // The key combines the story hash ID with the list's start
                                        // and end offsets. Every paragraph of a list reports the
                                        // same list, so a three-paragraph list reaches this point
                                        // three times, but only the first visit stores it and
                                        // calls AddList.
                                        string sKey = MSWordUtility.BuildStoryHashID(pageCnt, rect, rect.Range) + ',' + list.Range.Start.ToString() + ',' + list.Range.End.ToString();
                                        if (hashList[sKey] == null)
                                        {
                                            hashList[sKey] = list;
                                            MSWordUtility.AddList(XMLPAU, xlists, list, pageCnt, rect, lstart, lend, ref storyCnt);
                                        }
                                        // Clears Word's undo history after each valid list,
                                        // including lists that were already recorded.
                                        WordConverter.WWin.Document.UndoClear();
                                    }
                            }
                        }
                    }
                }

                tvLists.Nodes.Clear();
                // Set after the nodes are cleared, so the sorter applies to the nodes added below.
                tvLists.TreeViewNodeSorter = new NodeSorter();
                for (int i = 0; i < xlists.ChildNodes.Count; i++)
                {
                    // Only "L" elements whose SubList attribute is missing or not "yes" become
                    // root nodes. Sublists are reached later through the recursion in loadList.
                    if (xlists.ChildNodes[i].Name == "L" &&
                        (xlists.ChildNodes[i].GetXMLAttributeValue(enMetaTags.SubList) == null ||
                        !xlists.ChildNodes[i].GetXMLAttributeValue(enMetaTags.SubList).Equals("yes")))
                        loadList(xlists.ChildNodes[i], tvLists.Nodes);

                    WordConverter.WWin.Document.UndoClear();
                }

                if (tvLists.Nodes != null && tvLists.Nodes.Count > 0)
                    tvLists.SelectedNode = tvLists.Nodes[0];

                // With no nodes, IsListsExists decides which message to show: lists that exist but
                // were not turned into nodes, or no lists at all.
                if (tvLists.Nodes.Count > 0)
                {
                    HideMessage();
                }
                else
                {
                    if (IsListsExists())
                        ShowMessage(ResourceManager.GetString("MSG_LISTS_NOT_DETECTED"));
                    else
                        ShowMessage(ResourceManager.GetString("MSG_NO_LIST"));
                }
                SelectCurrentTask();
            }
            #endregion Load Lists
            catch (Exception)
            {
                // Errors raised after the application has started closing are swallowed. Any other
                // error propagates to the caller.
                if (Globals.IsClosed) return;
                throw;
            }
            finally
            {
                // Runs on success and on failure, so the loading status message set above is
                // always cleared.
                Globals.StatusEvent(-1, -1, null);
            }
        }
        /// <summary>
        /// Clamps CurrentTaskNo into the range of root node indexes. With 3 roots, a value of 5
        /// becomes 2. With no roots, a value of 0 becomes -1 and nothing is selected.
        /// </summary>
        protected override void SelectCurrentTask()
        {
            if (CurrentTaskNo < 0) CurrentTaskNo = 0;
            else if (CurrentTaskNo >= tvLists.Nodes.Count) CurrentTaskNo = tvLists.Nodes.Count - 1;

            if (tvLists.Nodes.Count > 0) tvLists.SelectedNode = tvLists.Nodes[CurrentTaskNo];
        }

        /// <summary>
        /// Adds one tree node for a list, one child for each LI element, and recurses into any "L"
        /// found directly under that item's LBody, so nested lists sit under the item that holds
        /// them. Image index 0 marks lists and 1 marks items.
        /// </summary>
        private void loadList(XmlNode xlist, TreeNodeCollection coll)
        {
            #region loadList
            frmListBoundriesInfo.ListPartInfo lin = new frmListBoundriesInfo.ListPartInfo(WordConverter.WDoc, xlist);
            TreeNode n = new TreeNode(lin.Name, 0, 0);
            n.Tag = lin;
            coll.Add(n);

            foreach (XmlNode x in xlist.ChildNodes)
            {
                if (x.Name == "LI")
                {
                    frmListBoundriesInfo.ListPartInfo lbin = new frmListBoundriesInfo.ListPartInfo(WordConverter.WDoc, x);
                    TreeNode n1 = new TreeNode(lbin.Name, 1, 1);
                    n1.Tag = lbin;
                    n.Nodes.Add(n1);

                    foreach (XmlNode x1 in x.ChildNodes)
                    {
                        if (x1.Name == "LBody")
                        {
                            foreach (XmlNode x2 in x1.ChildNodes)
                            {
                                if (x2.Name == "L")
                                    loadList(x2, n1.Nodes);
                            }
                        }
                    }
                }
            }
            #endregion
        }

        #endregion Methods

        #region Event Handlers
        public void btnReload_Click(object sender, System.EventArgs e)
        {
            LoadData();
            btnReload.Focus();
        }
        /// <summary>
        /// Moves to the next visible node, which may be a child, a sibling or the next root,
        /// depending on which nodes are expanded. With no selection it starts at the first root. It
        /// returns false only when nothing follows or the tree is empty.
        /// </summary>
        public override bool NextTask()
        {
            if (tvLists.Nodes.Count > 0)
            {
                if (tvLists.SelectedNode == null)
                {
                    tvLists.SelectedNode = tvLists.Nodes[0];
                    return true;
                }
                else
                {
                    if (tvLists.SelectedNode.NextVisibleNode != null)
                    {
                        tvLists.SelectedNode = tvLists.SelectedNode.NextVisibleNode;
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Steps back to the previous sibling only, so it never moves up to a parent node. With no
        /// selection it starts at the last root.
        /// </summary>
        public override bool PreviousTask()
        {
            if (tvLists.Nodes.Count > 0)
            {
                if (tvLists.SelectedNode == null)
                {
                    tvLists.SelectedNode = tvLists.Nodes[tvLists.Nodes.Count - 1];
                    return true;
                }
                else
                {
                    if (tvLists.SelectedNode.PrevNode != null)
                    {
                        tvLists.SelectedNode = tvLists.SelectedNode.PrevNode;
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Makes the form visible first in every mode. AlwaysSkip returns before any load happens.
        /// AlwaysStop returns true after an optional reload, whatever was found. Otherwise the
        /// verifier stops if the tree has nodes or if the lighter scan finds list paragraphs.
        /// </summary>
        public override bool Activate(bool reloadData)
        {
            #region Activate

            Visible = true;
            if (BrowseMode == VerifierBrowseMode.AlwaysSkip) return false;
            if (reloadData) LoadData();
            if (BrowseMode == VerifierBrowseMode.AlwaysStop) return true;
            
            return (tvLists.Nodes.Count > 0) || IsListsExists();
            #endregion Activate
        }
        #endregion Event Handlers

        #region Properties
        /// <summary>
        /// Backed by the user settings, and every assignment is saved right away.
        /// </summary>
        public override VerifierBrowseMode BrowseMode
        {
            get { return Properties.Settings.Default.BrowseMode; }
            set
            {
                Properties.Settings.Default.BrowseMode = value;
                Properties.Settings.Default.Save();
            }
        }
        /// <summary>
        /// Returns false when no Word window is open. In the modes other than AlwaysStop and
        /// AlwaysSkip, it also shows or hides the reload button according to the scan result, as a
        /// side effect of being read.
        /// </summary>
        public override bool IsApplicable
        {
            get
            {
                if (WordConverter.WWin == null) return false;
                if (BrowseMode == VerifierBrowseMode.AlwaysStop) return true;
                if (BrowseMode == VerifierBrowseMode.AlwaysSkip) return false;
                bool isExists = IsListsExists();
                if (!isExists) btnReload.Visible = false;
                else btnReload.Visible = true;
                return isExists;
            }
        }
        #endregion Properties

        #region Settings
        public override void LoadSetting()
        {
            // Registers one setting whose internal name, "BrowseMode", must match the settings
            // property name, because GetSettingValue and SetSettingValue use that name as the
            // settings key.
            Settings.Properties.Add(new Common.PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE"), "BrowseMode", typeof(VerifierBrowseMode), ResourceManager.GetString("SETTING_CAT_NAV"), ResourceManager.GetString("SETTING_BROWS_MODE_DESC"), !Globals.IsProfessional));
        }
        protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
        {
            e.Value = Properties.Settings.Default[e.Property.InternalName];
        }
        /// <summary>
        /// Writes the value through the settings indexer and saves it immediately, the same way the
        /// BrowseMode setter does.
        /// </summary>
        protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
        {
            Properties.Settings.Default[e.Property.InternalName] = e.Value;
            Properties.Settings.Default.Save();
        }
        #endregion Settings

        #region Win-Generated
        public void frmListBoundriesInfo_Resize(object sender, System.EventArgs e)
        {
            tvLists.Width = Width;
        }
        /// <summary>
        /// Selects the node's range in Word between SaveFocus and RestoreFocus. The loop walks up
        /// through the parents, so CurrentTaskNo ends as the index of the root node. For an item at
        /// index 2 under root list 1, it is set to 2 and then to 1.
        /// </summary>
        public void tvLists_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            SaveFocus();
            ((ListPartInfo)tvLists.SelectedNode.Tag).Select();
            RestoreFocus();
            for (TreeNode node = tvLists.SelectedNode; node != null; node = node.Parent)
            {
                CurrentTaskNo = node.Index;
            }
        }
        public void tvLists_DrawNode(object sender, System.Windows.Forms.DrawTreeNodeEventArgs e)
        {
            if (tvLists.IsDisposed) return;
            // Nodes with zero-size bounds, such as nodes not on screen, fall back to default
            // drawing.
            if (e.Bounds.Width == 0 || e.Bounds.Height == 0)
            {
                e.DrawDefault = true;
            }
            else
            {
                // Get the node font
                Font nodeFont = (e.Node.NodeFont == null) ? tvLists.Font : e.Node.NodeFont;

                // Adjust the node bounds using the calculated textSize
                Rectangle bounds = e.Bounds;
                int textWidth = (int)(e.Graphics.MeasureString(e.Node.Text, nodeFont).Width);

                // Narrows the painted area to the measured text width plus 6 pixels, so the
                // highlight hugs the label instead of spanning the full row.
                bounds.Width = textWidth + 6;

                // See if the node is selected
                if ((e.State & TreeNodeStates.Selected) != 0)
                {
                    e.Graphics.FillRectangle(new SolidBrush(SystemColors.Highlight), bounds);
					e.Graphics.DrawString(e.Node.Text, nodeFont, new SolidBrush(SystemColors.HighlightText), bounds);
                }
                else if (e.State != 0 || e.Node.NodeFont != null)
                {
                    e.Graphics.FillRectangle(new SolidBrush(tvLists.BackColor), bounds);
					e.Graphics.DrawString(e.Node.Text, nodeFont, new SolidBrush(SystemColors.WindowText), bounds);
                }
                else
                    e.DrawDefault = true;

                // If the node has focus
                if ((e.State & TreeNodeStates.Focused) != 0)
                {
                    using (Pen focusPen = new Pen(Color.Black))
                    {
                        focusPen.DashStyle = DashStyle.Dot;
                        Rectangle focusBounds = bounds;
                        // Shrinks the rectangle by one pixel so that its right and bottom edges
                        // stay inside the node bounds.
                        focusBounds.Size = new Size(focusBounds.Width - 1,
                            focusBounds.Height - 1);
                        e.Graphics.DrawRectangle(focusPen, focusBounds);
                    }
                }
            }
        }


        /// <summary>
        /// Puts the tree inside a panel in the top row of a two-row table that uses an 85/15
        /// percent split, with the Reload button in a flow panel in the bottom row. OwnerDrawText
        /// routes label painting to tvLists_DrawNode.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            btnReload = new Button();
            tvLists = new TreeView();
            imageList2 = new ImageList(components);
            flowLayoutPanel2 = new FlowLayoutPanel();
            tableLayoutPanel2 = new TableLayoutPanel();
            panel2 = new Panel();
            flowLayoutPanel2.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            panel2.SuspendLayout();
            SuspendLayout();
            // 
            // btnReload
            // 
            btnReload.AutoSize = true;
            btnReload.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnReload.BackColor = SystemColors.ButtonFace;
            btnReload.FlatStyle = FlatStyle.Flat;
            btnReload.Location = new Point(3, 8);
            btnReload.Margin = new Padding(0, 5, 5, 5);
            btnReload.Name = "btnReload";
            btnReload.Size = new Size(53, 25);
            btnReload.TabIndex = 0;
            btnReload.Text = "Reload";
            btnReload.UseVisualStyleBackColor = false;
            btnReload.Click += new System.EventHandler(btnReload_Click);
            // 
            // tvLists
            // 
            tvLists.AccessibleName = "Lists in Document";
            tvLists.BackColor = SystemColors.Window;
            tvLists.Dock = DockStyle.Fill;
            tvLists.DrawMode = TreeViewDrawMode.OwnerDrawText;
            tvLists.HideSelection = false;
            tvLists.ImageIndex = 0;
            tvLists.ImageList = imageList2;
            tvLists.Location = new Point(0, 0);
            tvLists.MinimumSize = new Size(50, 50);
            tvLists.Name = "tvLists";
            tvLists.SelectedImageIndex = 0;
            tvLists.ShowNodeToolTips = true;
            tvLists.Size = new Size(489, 375);
            tvLists.TabIndex = 0;
            tvLists.DrawNode += new DrawTreeNodeEventHandler(tvLists_DrawNode);
            tvLists.AfterSelect += new TreeViewEventHandler(tvLists_AfterSelect);
            // 
            // imageList2
            // 
            imageList2.ColorDepth = ColorDepth.Depth8Bit;
            imageList2.ImageSize = new Size(16, 16);
            imageList2.TransparentColor = Color.Transparent;
            // 
            // flowLayoutPanel2
            // 
            flowLayoutPanel2.AutoSize = true;
            flowLayoutPanel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            flowLayoutPanel2.Controls.Add(btnReload);
            flowLayoutPanel2.Dock = DockStyle.Fill;
            flowLayoutPanel2.Location = new Point(0, 375);
            flowLayoutPanel2.Margin = new Padding(0);
            flowLayoutPanel2.Name = "flowLayoutPanel2";
            flowLayoutPanel2.Padding = new Padding(3);
            flowLayoutPanel2.Size = new Size(489, 67);
            flowLayoutPanel2.TabIndex = 1;
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.AutoScroll = true;
            tableLayoutPanel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel2.BackColor = SystemColors.Window;
            tableLayoutPanel2.ColumnCount = 1;
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel2.Controls.Add(flowLayoutPanel2, 0, 1);
            tableLayoutPanel2.Controls.Add(panel2, 0, 0);
            tableLayoutPanel2.Dock = DockStyle.Fill;
            tableLayoutPanel2.Location = new Point(0, 0);
            tableLayoutPanel2.Margin = new Padding(0);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 2;
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 85F));
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 15F));
            tableLayoutPanel2.Size = new Size(489, 442);
            tableLayoutPanel2.TabIndex = 3;
            // 
            // panel2
            // 
            panel2.Controls.Add(tvLists);
            panel2.Dock = DockStyle.Fill;
            panel2.Location = new Point(0, 0);
            panel2.Margin = new Padding(0);
            panel2.Name = "panel2";
            panel2.Size = new Size(489, 375);
            panel2.TabIndex = 0;
            // 
            // frmListBoundriesInfo
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ClientSize = new Size(489, 442);
            Controls.Add(tableLayoutPanel2);
            FormBorderStyle = FormBorderStyle.None;
            Name = "frmListBoundriesInfo";
            Resize += new System.EventHandler(frmListBoundriesInfo_Resize);
            flowLayoutPanel2.ResumeLayout(false);
            flowLayoutPanel2.PerformLayout();
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            panel2.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion Win-Generated
        #region Helper classes
        /// <summary>
        /// Nodes of the same Type are ordered by their start offset. Nodes of different Types
        /// compare as equal.
        /// </summary>
        internal class NodeSorter : System.Collections.IComparer
        {
            public int Compare(object x, object y)
            {
                TreeNode tx = x as TreeNode;
                TreeNode ty = y as TreeNode;

                ListPartInfo lstIfoX = tx.Tag as ListPartInfo;
                ListPartInfo lstIfoY = ty.Tag as ListPartInfo;

                if (lstIfoX.Type != lstIfoY.Type)
                    return 0;

                return lstIfoX.Start - lstIfoY.Start;
            }
        }
        /// <summary>
        /// Holds a list or list item's position and story, read from its XML node, and finds the
        /// matching range in Word again when it is selected.
        /// </summary>
        internal class ListPartInfo
        {

            #region Variables

            public string Name;
            private int _start;
            private int _end;

            private Microsoft.Office.Interop.Word.Document _doc;
            private string _type;
            private string _tag;

            #endregion Variables

            public int Start
            {
                get { return _start; }
            }
            public string Type
            {
                get { return _type; }
            }

            /// <summary>
            /// Acts only when screen-reader mode is not No. Main-text ranges are selected directly
            /// by offset. Footnote ranges are found by searching the document's lists. Text-frame
            /// ranges are found by searching the rectangles of the page stored in the type.
            /// Failures are logged and not rethrown.
            /// </summary>
            public void Select()
            {
                if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.No) return;
                try
                {
                    if (_type == WdStoryType.wdMainTextStory.ToString())
                    {
                        object rstart = _start;
                        object rend = _end;

                        Microsoft.Office.Interop.Word.Range range = _doc.Range(ref rstart, ref rend);
                        range.Select();
                    }
                    else if (_type == WdStoryType.wdFootnotesStory.ToString())
                    {
                        // Takes the first document list whose range contains the stored offsets.
                        // It selects the whole list for an "L" node, and otherwise the first
                        // paragraph of that list that contains the stored range.
                        foreach (Microsoft.Office.Interop.Word.List list in _doc.Lists)
                        {
                            if (_start >= list.Range.Start && _end <= list.Range.End)
                            {
                                if (_tag == "L")
                                {
                                    list.Range.Select();
                                }
                                else
                                {
                                    for (int i = 1; i <= list.ListParagraphs.Count; i++)
                                    {
                                        if (_start >= list.ListParagraphs[i].Range.Start && _end <= list.ListParagraphs[i].Range.End)
                                        {
                                            list.ListParagraphs[i].Range.Select();
                                            break;
                                        }
                                    }
                                }
                                break;
                            }
                        }
                    }
                    else if (_type.StartsWith(WdStoryType.wdTextFrameStory.ToString()))
                    {
                        // For text-frame stories, the second colon-separated field of the type is
                        // parsed as the page number, and a rectangle matches only when its story
                        // hash ID equals the whole stored type.
                        string[] a = _type.Split(':');
                        int pageNo = Int32.Parse(a[1]);
                        int count2 = WordConverter.WWin.Panes[1].Pages[pageNo].Rectangles.Count;
                        for (int k = 1; k <= count2; k++)
                        {
                            WordRectangle rect = WordConverter.WWin.Panes[1].Pages[pageNo].Rectangles[k];
                            if (!MSWordUtility.IsValidRect(rect)) continue;
                            string type = MSWordUtility.BuildStoryHashID(pageNo, rect, rect.Range);
                            if (_type == type)
                            {
                                int count3 = rect.Range.ListParagraphs.Count;
                                for (int l = 1; l <= count3; l++)
                                {
                                    Paragraph para = rect.Range.ListParagraphs[l];
                                        if (para == null) continue;
                                        // Match attempts run in order: an exact paragraph, an
                                        // exact list, a list starting at _start, then a paragraph
                                        // starting at _start. In the last two cases the
                                        // selection's end is moved to _end.
                                        if (para.Range.Start == _start && para.Range.End == _end)
                                        {
                                            para.Range.Select();
                                            return;
                                        }
                                        List list = para.Range.ListFormat.List;
                                        if (list != null && MSWordUtility.IsListValid(list))
                                        {
                                            if (list.Range.Start == _start && list.Range.End == _end)
                                            {
                                                list.Range.Select();
                                                return;
                                            }
                                            if (list.Range.Start == _start)
                                            {
                                                list.Range.Select();
                                                _doc.Application.Selection.End = _end;
                                                return;
                                            }
                                            if (para.Range.Start == _start)
                                            {
                                                para.Range.Select();
                                                _doc.Application.Selection.End = _end;
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                }
                catch (Exception ex)
                {
                    ErrorLogger.LogException(ex);
                }
            }
            /// <summary>
            /// _end is one less than the stored end attribute. For example, an end attribute of 120
            /// gives _end = 119. The Name shown in the tree is "List" for "L" elements and "List
            /// Item" for any other element.
            /// </summary>
            public ListPartInfo(Microsoft.Office.Interop.Word.Document doc, XmlNode xnode)
            {
                _doc = doc;
                _start = Int32.Parse(xnode.GetXMLAttributeValue(enMetaTags.SeDNST));
                _end = Int32.Parse(xnode.GetXMLAttributeValue(enMetaTags.SeDNED)) - 1;
                Name = xnode.Name == "L" ? "List" : "List Item";
                _type = xnode.GetXMLAttributeValue(enMetaTags.ST);
                _tag = xnode.Name;
            }
        }
        #endregion Helper classes
    }
}
