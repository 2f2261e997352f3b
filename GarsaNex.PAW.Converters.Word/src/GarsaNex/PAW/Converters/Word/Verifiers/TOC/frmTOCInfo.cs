/*
 * Builds a navigable tree of the Word document's tables of contents and tables of figures, and
 * selects the matching Word range when the user picks a node. LoadData gathers a wrapper for each
 * table whose text rectangle can be located, sorts them and lets each write elements into one
 * shared XML document. loadTOC then turns that XML into tree nodes tagged with TOCPartInfo
 * objects, and tvLists_AfterSelect calls their Select method. CurrentTaskNo is shared by
 * selection, clamping and navigation. The persisted BrowseMode setting decides whether Activate
 * and IsApplicable stop on this page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using Microsoft.Office.Interop.Word;
using System.Diagnostics;
using System.Security;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using System.Collections;
using Microsoft.Win32.SafeHandles;
using System.Runtime.ConstrainedExecution;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Converters.Word.CommonClasses;

namespace GarsaNex.PAW.Converters.Word.Verifiers.TOC
{
    /// <summary>
    /// Borderless verifier page. The two base overrides NextTask and PreviousTask move through
    /// tvLists, and Activate and IsApplicable decide from BrowseMode and the document whether the
    /// page is shown.
    /// </summary>
    [Plugin(GarsaNex.PAW.Common.PluginType.Verifier)]
    public class frmTOCInfo : VerifierBase
    {
        #region member variables
        protected Button btnReload;
        /// <summary>
        /// Top-level nodes are TOC elements; CurrentTaskNo always holds the index of a top-level
        /// node, never a nested one.
        /// </summary>
        protected TreeView tvLists;
        /// <summary>
        /// Filled in the constructor; loadTOC uses image 0 for TOC nodes and image 1 for TOCI
        /// nodes.
        /// </summary>
        protected ImageList imageList2;
        private System.ComponentModel.IContainer components;
        protected FlowLayoutPanel flowLayoutPanel2;
        protected TableLayoutPanel tableLayoutPanel2;
        protected Panel panel2;
        #endregion

        public frmTOCInfo()
        {
            // The base layout is built first and this form's controls second; imageList2 exists
            // only after this call, so the bitmaps can't be added earlier.
            base.InitializeComponent();
            InitializeComponent();
            // The order of these three Add calls fixes the image indices 0, 1 and 2 that loadTOC
            // refers to.
            imageList2.Images.Add(new System.Drawing.Bitmap(ResourceManager.GetResource("GarsaNex.PAW.Converters.Word.Resources.List.bmp")));
            imageList2.Images.Add(new System.Drawing.Bitmap(ResourceManager.GetResource("GarsaNex.PAW.Converters.Word.Resources.ListItem.bmp")));
            imageList2.Images.Add(new System.Drawing.Bitmap(ResourceManager.GetResource("GarsaNex.PAW.Converters.Word.Resources.Text.bmp")));
        }
       

        /// <summary>
        /// Returns true as soon as one table of contents has a text rectangle that can be located.
        /// Tables of figures are not checked. With no tables of contents the loop never runs and
        /// the result is false, with no message shown.
        /// </summary>
        private bool IsTOCExists()
        {
            try
            {
                TablesOfContents tocs = WordConverter.WDoc.TablesOfContents;
                // Count is read once into i, and k runs from 1 because Word collections are
                // 1-based. For example, with Count 3 the tables visited are 1, 2 and 3.
                for (int i = tocs.Count,  k=1; k <= i; k++)
                {
                    TableOfContents toc = tocs[k];

                    int pageN = 0;
                    Microsoft.Office.Interop.Word.Rectangle r = null;
                    if (MSWordUtility.GetTextRectangleForRange(WordConverter.WDoc, toc.Range, out pageN, out r, true))
                    {
                        return true;
                    }
                    else
                    {
                        // Shown once for each table that can't be located, before the loop moves
                        // on to the next one.
                        ShowMessage(ResourceManager.GetString("MSG_NOT_APPLICABLE"));                        
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception shows the minor-error box and is logged, and the method then
                // returns false.
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);                
                ErrorLogger.LogException(ex);
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the tree from scratch. The steps are: collect the wrappers, order them, have
        /// each one Process into the XML, load the surviving TOC elements into the tree, select a
        /// node and set the status message.
        /// </summary>
        public override void LoadData()
        {
            try
            {
                // Collapses the current Word selection to its start point before the document is
                // scanned.
                WordConverter.WordApp.Selection.Collapse(WdCollapseDirection.wdCollapseStart);
                // One counter is passed by ref through every Process call, so each call starts
                // from the value the previous one left.
                int tnuCount = 1;

                XmlDocManager xdoc = new XmlDocManager();
                XmlNode root = xdoc.CreateElement("TOCs");
                xdoc.AppendChild(root);

                // Tables of figures are appended before tables of contents, but the processing
                // order comes from Order() below, not from the order of these appends.
                List<TableOfContentBase> lst = new List<TableOfContentBase>();
                lst.AddRange(CollectTableOfFigures());
                lst.AddRange(CollectTableOfContents());

                foreach (TableOfContentBase tocInfo in lst.Order())
                {
                    tocInfo.Process(xdoc, root, ref tnuCount);
                }

                // Clearing first keeps a Reload from adding a second copy of every node.
                tvLists.Nodes.Clear();

                for (int i = 0; i < root.ChildNodes.Count; i++)
                {
                    // Only direct children named TOC whose DELETED attribute is missing or not
                    // "yes" become top-level nodes. The null test keeps Equals from being called
                    // on a missing attribute. Nested TOC elements are reached through loadTOC.
                    if (root.ChildNodes[i].Name == "TOC" && (root.ChildNodes[i].GetXMLAttributeValue(enMetaTags.DELETED) == null || !root.ChildNodes[i].GetXMLAttributeValue(enMetaTags.DELETED).Equals("yes")))
                        loadTOC(root.ChildNodes[i], tvLists.Nodes, null, false);

                }

                WordConverter.WWin.Document.UndoClear();
                // Selecting a node raises AfterSelect, which selects the range in Word and sets
                // CurrentTaskNo to 0.
                if (tvLists.Nodes != null && tvLists.Nodes.Count > 0)
                    tvLists.SelectedNode = tvLists.Nodes[0];

                if (tvLists.Nodes.Count > 0)
                {
                    HideMessage();
                }
                else
                {
                    // An empty tree can still come with a locatable table, which gives
                    // MSG_LISTS_NOT_DETECTED. When no table can be located, IsTOCExists may first
                    // show MSG_NOT_APPLICABLE, and MSG_NO_TOC then replaces it.
                    if (IsTOCExists())
                        ShowMessage(ResourceManager.GetString("MSG_LISTS_NOT_DETECTED"));    
                    else
                        ShowMessage(ResourceManager.GetString("MSG_NO_TOC"));         
                }

                // Clamps CurrentTaskNo into the new node range, because the old value may point
                // past a tree that has just shrunk.
                SelectCurrentTask();

            }
            catch
            {
                // Failures are swallowed only when the application has closed; any other exception
                // is rethrown to the caller.
                if (Globals.IsClosed)
                {
                    return;
                }
                else
                    throw;
            }
            finally
            {
                // Runs after success, after a swallowed failure and after a rethrown failure
                // alike.
                Globals.StatusEvent(-1f, -1, null);
            }
        }
          /// <summary>
          /// Wraps each table of contents whose rectangle is found, keeping its page number and
          /// rectangle so the wrappers can be ordered. Tables that can't be located are left out
          /// without any message.
          /// </summary>
          private IEnumerable<TableOfContentBase> CollectTableOfContents()
          {

              List<TableOfContentBase> lst = new List<TableOfContentBase>();
              TablesOfContents tocs = WordConverter.WDoc.TablesOfContents;
              for (int i = tocs.Count,  k=1; k <= i; k++)
                  {
                      TableOfContents toc = tocs[k];

                      int pageN = 0;
                      Microsoft.Office.Interop.Word.Rectangle r = null;                    
                      if (MSWordUtility.GetTextRectangleForRange(WordConverter.WDoc, toc.Range, out pageN, out r, true))
                      {
                          TableOfContentsWrapper tocw = new TableOfContentsWrapper { PageNo = pageN, Rect = r, TOC = toc };
                          lst.Add(tocw);
                      }                                      
                  }
            WordConverter.WWin.Document.UndoClear();
            return lst;
         }

    /// <summary>
    /// Same scan as CollectTableOfContents, but over TablesOfFigures and without clearing the undo
    /// history. LoadData clears it afterwards in any case.
    /// </summary>
    private IEnumerable<TableOfContentBase> CollectTableOfFigures()
    {
      
            List<TableOfContentBase> lst = new List<TableOfContentBase>();            
            TablesOfFigures tofs = WordConverter.WDoc.TablesOfFigures;
            for (int i = tofs.Count, k = 1; k <= i; k++)
            {
                TableOfFigures tof = tofs[k];

                int pageN = 0;
                Microsoft.Office.Interop.Word.Rectangle r = null;
                if (MSWordUtility.GetTextRectangleForRange(WordConverter.WDoc, tof.Range, out pageN, out r, true))
                {
                    TableOfFiguresWrapper tofw = new TableOfFiguresWrapper { PageNo = pageN, Rect = r, TOF = tof };
                    lst.Add(tofw);
                }

            }
            return lst;
        }

        /// <summary>
        /// Clamps CurrentTaskNo to the node range. For example, 5 with 3 nodes becomes 2, and -1
        /// becomes 0. With an empty tree a value of 0 becomes -1 and no node is selected; the next
        /// call then turns that -1 back into 0.
        /// </summary>
        protected override void SelectCurrentTask()
        {
            if (CurrentTaskNo < 0)
                CurrentTaskNo = 0;
            else if (CurrentTaskNo >= tvLists.Nodes.Count)
                CurrentTaskNo = tvLists.Nodes.Count - 1;

            if (tvLists.Nodes.Count > 0)
                tvLists.SelectedNode = tvLists.Nodes[CurrentTaskNo];
        }       
        

        /// <summary>
        /// Recursive: the TOC element becomes a node with image 0 in coll, each TOCI child becomes
        /// a node with image 1 under it, and TOC children of a TOCI recurse into that item's nodes.
        /// Children with other names are ignored. LoadData passes false for each top-level TOC, so
        /// each top-level tree marks its own first item.
        /// </summary>
        private void loadTOC(XmlNode xlist, TreeNodeCollection coll, TOCPartInfo currentParent, bool firstTOCItem)
        {

            // The constructor registers the new object with currentParent, which is how each
            // TOCPartInfo's child list is filled.
            TOCPartInfo list = new TOCPartInfo(WordConverter.WDoc, xlist, currentParent);
            TreeNode listTN = new TreeNode(list.Name, 0, 0);
            listTN.Tag = list;

            coll.Add(listTN);

            foreach (XmlNode xLi in xlist.ChildNodes)
            {
                if (xLi.Name == "TOCI")
                {
                    TOCPartInfo listItem = new TOCPartInfo(WordConverter.WDoc, xLi, list);
                    // Only the first TOCI item reached gets FisrtTOCItem = true; the assignment
                    // below sets the flag so later items, at this or nested levels, are not marked.
                    if (!firstTOCItem)
                    {
                        listItem.FisrtTOCItem = true;
                        firstTOCItem = true;
                    }
                    TreeNode listItemTN = new TreeNode(listItem.Name, 1, 1);
                    listItemTN.Tag = listItem;

                    listTN.Nodes.Add(listItemTN);

                    foreach (XmlNode xln in xLi.ChildNodes)
                    {
                        if (xln.Name == "TOC")
                        {
                            // firstTOCItem is passed by value, so nothing set inside the recursion
                            // changes this loop's flag.
                            loadTOC(xln, listItemTN.Nodes, listItem, firstTOCItem);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Holds one tree node's character span, story type, XML element name and parent/child
        /// links. All of these are read from the XML element once, in the constructor.
        /// </summary>
        internal class TOCPartInfo
        {
            TOCPartInfo _parentInfo; 
            List<TOCPartInfo> _childItems;
            
            
            public string Name;
            /// <summary>
            /// _end is stored one less than the END attribute. For example, START 100 and END 150
            /// give _start 100 and _end 149.
            /// </summary>
            int _start;
            int _end;
            public int Start 
            {
            get { return _start; }
            }
           
            Document _doc;
            string _type;
            string _tag;

            public string Type
            {
                get { return _type; }
            }

            public bool FisrtTOCItem { get; set; }

            /// <summary>
            /// Works on a duplicate so the range passed in keeps its own bounds.
            /// </summary>
            protected Range GetSubRange(Range range, int start, int end)
            {
                Range ranTemp = range.Duplicate;
                ranTemp.Start = start;
                ranTemp.End = end;
                return ranTemp;
            }
            
            /// <summary>
            /// Does nothing when screen reader mode is No. In the main text story it selects _start
            /// to _end, and the first TOC item trims this span. In the footnotes story it may
            /// select a whole containing table of contents.
            /// </summary>
            public void Select(int selectedItemIndex)
            {
                if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.No)
                    return;

                try
                {

                    if (_type == WdStoryType.wdMainTextStory.ToString())
                    {
                        
                        Object start = _start;
                        Object end = _end;

                        
                        Range range = _doc.Range(ref start, ref end);
                        if (FisrtTOCItem)
                            if (_childItems.Any())
                            {
                                // An item with children starts one character later, so 100..149
                                // becomes 101..149.
                                int tmp = _start + 1;
                                range = GetSubRange(range, tmp, _end);
                           }
                            else
                            {
                                string rngText = range.Text;
                                if (!string.IsNullOrWhiteSpace(rngText))
                                {
                                    // The span is cut back to the last Text.Length characters. For
                                    // example, _start 100, _end 149 and 30 characters give
                                    // 119..149. With 49 characters xz is 100, which is not above
                                    // _start, so the range stays as it was.
                                    int xz = (_end - rngText.Length);
                                    if (xz > _start)
                                        range = GetSubRange(range, xz, _end);
                                }
                            }
                        
                        range.Select();
                    }
                    else if (_type == WdStoryType.wdFootnotesStory.ToString())
                    {
                        // Stops at the first main-story table of contents whose range contains
                        // this span. The table is selected only when this object came from a TOC
                        // element, not a TOCI.
                        foreach (TableOfContents toc in _doc.TablesOfContents)
                            if (this._start >= toc.Range.Start && this._end <= toc.Range.End && toc.Range.StoryType==WdStoryType.wdMainTextStory)
                            {
                                if (_tag == "TOC")
                                {
                                    toc.Range.Select();
                                }

                                break;
                            }
                    }

                }
                catch (Exception ex)
                {
                    // Errors are logged and not rethrown, so a failed selection doesn't escape the
                    // AfterSelect handler.
                    ErrorLogger.LogException(ex);
                }
            }

            public TOCPartInfo(Document doc,XmlNode xnode,TOCPartInfo partInfo)
            {
                _doc = doc;
                // int.Parse throws when START or END is missing or not numeric, and that exception
                // leaves loadTOC and LoadData.
                _start = int.Parse(xnode.GetXMLAttributeValue(enMetaTags.START));
                _end = int.Parse(xnode.GetXMLAttributeValue(enMetaTags.END)) - 1;
                // Any element name other than TOC is shown as "TOCI".
                Name = xnode.Name == "TOC" ? "TOC" : "TOCI";

                _type = xnode.GetXMLAttributeValue(enMetaTags.TYPE);
                _tag = xnode.Name;

                _parentInfo = partInfo;
                _childItems = new List<TOCPartInfo>();
                
                if (_parentInfo != null)
                    _parentInfo.AddChild(this);
            }

            private void AddChild(TOCPartInfo tOCPartInfo)
            {
                _childItems.Add(tOCPartInfo);
            }

            /// <summary>
            /// Returns the same list object that AddChild appends to, not a copy.
            /// </summary>
            public IEnumerable<TOCPartInfo> GetChilderen()
            {
                return _childItems;
            }

            public TOCPartInfo GetParentInfo()
            {
                return _parentInfo;
            }
        }

        #region Form Callbacks
        /// <summary>
        /// Rebuilds the tree, then moves focus back to the button.
        /// </summary>
        public void btnReload_Click(object sender, EventArgs e)
        {
            LoadData();
            btnReload.Focus();
        }
        /// <summary>
        /// NextVisibleNode steps into expanded children and on across levels. The method returns
        /// false on an empty tree or at the last visible node.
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

                if (tvLists.SelectedNode.NextVisibleNode != null)
                {
                    tvLists.SelectedNode = tvLists.SelectedNode.NextVisibleNode;
                    return true;
                }
            }


            return false;
        }
        /// <summary>
        /// With nothing selected it jumps to the last top-level node. PrevNode only moves to the
        /// previous sibling, so at the first child of a level this returns false without moving to
        /// the parent.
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

                if (tvLists.SelectedNode.PrevNode != null)
                {
                    tvLists.SelectedNode = tvLists.SelectedNode.PrevNode;
                    return true;
                }
            }
            return false;
        }
        public override bool Activate(bool reloadData)
        {

            
            // Visible is set before the mode check, so even AlwaysSkip leaves the page visible
            // while returning false.
            Visible = true;
            
            if (BrowseMode == VerifierBrowseMode.AlwaysSkip)
                return false;
            else
            {
                if (reloadData)
                    LoadData();

                // AlwaysStop mode reports the page as active even when the tree is empty.
                if (BrowseMode == VerifierBrowseMode.AlwaysStop)
                    return true;

                // A page with an empty tree still counts as active when a table of contents can be
                // located.
                return (tvLists.Nodes.Count > 0) || (IsTOCExists());
            }
        }
        #endregion

        #region Configurable values    
        /// <summary>
        /// Every assignment is saved to user settings at once. When nothing has been saved, the
        /// value is OnlyIfApplicable.
        /// </summary>
        public override VerifierBrowseMode BrowseMode
        {
            get { return GarsaNex.PAW.Converters.Word.Verifiers.TOC.Properties.Settings.Default.BrowseMode; }
            set
            {
                GarsaNex.PAW.Converters.Word.Verifiers.TOC.Properties.Settings.Default.BrowseMode = value;
                GarsaNex.PAW.Converters.Word.Verifiers.TOC.Properties.Settings.Default.Save();
            }
        }  
             
        /// <summary>
        /// Besides deciding applicability, this getter shows or hides the reload button whenever it
        /// reaches the IsTOCExists check.
        /// </summary>
        public override bool IsApplicable
        {
            get
            {
                if (WordConverter.WWin == null)
                {
                    return false;
                }

                if (BrowseMode == VerifierBrowseMode.AlwaysStop)
                {   
                    return true;
                }
                
                if (BrowseMode == VerifierBrowseMode.AlwaysSkip)
                {
                    return false;
                }

                bool retVal = IsTOCExists();
                if (!retVal)
                    btnReload.Visible = false;
                else
                    btnReload.Visible = true;

                return retVal;
            }
        }


        #endregion

        #region Settings

        public override void LoadSetting()
        {
            // The internal name "BrowseMode" must equal the Settings property name, because
            // GetSettingValue and SetSettingValue index Settings.Default by InternalName.
            Settings.Properties.Add(
                 new PropertySpec(
                     ResourceManager.GetString("SETTING_BROWSE_MODE"),
                     "BrowseMode",
                     typeof(VerifierBrowseMode),
                     ResourceManager.GetString("SETTING_CAT_NAV"),
                     ResourceManager.GetString("SETTING_BROWS_MODE_DESC"),
                     !Globals.IsProfessional
                     )
             );
        }

        protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
        {
            e.Value = Properties.Settings.Default[((PropertySpec)(e.Property)).InternalName];
        }

        protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
        {
            // Each edit is saved right away, not when the dialog closes.
            Properties.Settings.Default[((PropertySpec)(e.Property)).InternalName] = e.Value;
            Properties.Settings.Default.Save();
        }

        #endregion

        #region tv Events
        public void frmListBoundriesInfo_Resize(object sender, EventArgs e)
        {
            // Keeps the tree as wide as the form whenever the form is resized.
            tvLists.Width = Width;
        }

        public void tvLists_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            // Focus is saved before the range is selected in Word and restored afterwards.
            SaveFocus();
            (tvLists.SelectedNode.Tag as TOCPartInfo).Select(tvLists.SelectedNode.Index);
            RestoreFocus();

            // Each step overwrites CurrentTaskNo while walking up to the root, so it ends as the
            // top-level ancestor's index. For example, an item under the second TOC ends at 1.
            for (TreeNode tn = tvLists.SelectedNode; tn != null; tn = tn.Parent)
            {
                CurrentTaskNo = tn.Index;
            }
        }
        /// <summary>
        /// Runs because tvLists uses OwnerDrawText. Selected nodes get highlight colours, nodes
        /// with a state or their own font get window colours, and all others are drawn by default.
        /// A dotted focus box is added when the node has focus.
        /// </summary>
        public void tvLists_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            if (tvLists.IsDisposed) return;

            // Zero-sized bounds fall back to default drawing instead of measuring text.
            if (e.Bounds.Width == 0 || e.Bounds.Height == 0)
            {
                e.DrawDefault = true;
            }
            else
            {
                System.Drawing.Font font = e.Node.NodeFont == null ? tvLists.Font : e.Node.NodeFont;
                System.Drawing.Rectangle r = e.Bounds;
                // The width is the measured text width plus 6 pixels. For example, 80.4 becomes 80
                // + 6 = 86.
                int NodeLen = (int)e.Graphics.MeasureString(e.Node != null ? e.Node.Text : "", font).Width + 6;
                r.Width = NodeLen;

                // Draw the background and node text for a selected node.
                if ((e.State & TreeNodeStates.Selected) != 0)
                {
                    // Draw the background of the selected node.
                    e.Graphics.FillRectangle(new SolidBrush(SystemColors.Highlight), r);
                    // Retrieve the node text.
                    String nodeText = e.Node.Text;
                    // Draw the node text.
                    e.Graphics.DrawString(nodeText,
                        font, new SolidBrush(SystemColors.HighlightText),
                        r);
                }

                // Draw the background and node text for a non selected node.
                else if (e.State != 0 || e.Node.NodeFont != null)
                {
                    // Draw the background of the node.
                    e.Graphics.FillRectangle(new SolidBrush(tvLists.BackColor), r);
                    // Retrieve the node text.                
                    String nodeText = e.Node.Text;
                    // Draw the node text.
                    e.Graphics.DrawString(nodeText,
                        font, new SolidBrush(SystemColors.WindowText),
                        r);
                }
                else
                    e.DrawDefault = true;

                // If the node has focus, draw the focus rectangle.
                if ((e.State & TreeNodeStates.Focused) != 0)
                {
                    using (System.Drawing.Pen focusPen = new System.Drawing.Pen(System.Drawing.Color.Black))
                    {
                        focusPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                        // The box is shrunk by one pixel because DrawRectangle covers width + 1 by
                        // height + 1 pixels, and this keeps it inside r.
                        System.Drawing.Rectangle focusBounds = r;
                        focusBounds.Size = new
                            System.Drawing.Size(focusBounds.Width - 1,
                            focusBounds.Height - 1);
                        e.Graphics.DrawRectangle(focusPen, focusBounds);
                    }
                }
            }
        }
        #endregion

        #region Initialization

        /// <summary>
        /// A one-column table splits the form 85% to 15%. The tree fills a panel in the top row and
        /// the Reload button sits in a flow panel in the bottom row. The DrawNode and AfterSelect
        /// handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnReload = new System.Windows.Forms.Button();
            this.tvLists = new System.Windows.Forms.TreeView();
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnReload
            // 
            this.btnReload.AutoSize = true;
            this.btnReload.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnReload.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnReload.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnReload.Location = new System.Drawing.Point(3, 8);
            this.btnReload.Margin = new System.Windows.Forms.Padding(0, 5, 5, 5);
            this.btnReload.Name = "btnReload";
            this.btnReload.Size = new System.Drawing.Size(53, 25);
            this.btnReload.TabIndex = 0;
            this.btnReload.Text = "Reload";
            this.btnReload.UseVisualStyleBackColor = false;
            this.btnReload.Click += new System.EventHandler(this.btnReload_Click);
            // 
            // tvLists
            // 
            this.tvLists.AccessibleName = "Table of Contents in Document";
            this.tvLists.BackColor = System.Drawing.SystemColors.Window;
            this.tvLists.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvLists.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.tvLists.HideSelection = false;
            this.tvLists.ImageIndex = 0;
            this.tvLists.ImageList = this.imageList2;
            this.tvLists.Location = new System.Drawing.Point(0, 0);
            this.tvLists.MinimumSize = new System.Drawing.Size(50, 50);
            this.tvLists.Name = "tvLists";
            this.tvLists.SelectedImageIndex = 0;
            this.tvLists.ShowNodeToolTips = true;
            this.tvLists.Size = new System.Drawing.Size(489, 375);
            this.tvLists.TabIndex = 0;
            this.tvLists.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.tvLists_DrawNode);
            this.tvLists.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvLists_AfterSelect);
            // 
            // imageList2
            // 
            this.imageList2.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList2.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.AutoSize = true;
            this.flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel2.Controls.Add(this.btnReload);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(0, 375);
            this.flowLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Padding = new System.Windows.Forms.Padding(3);
            this.flowLayoutPanel2.Size = new System.Drawing.Size(489, 67);
            this.flowLayoutPanel2.TabIndex = 1;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoScroll = true;
            this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.BackColor = System.Drawing.SystemColors.Window;
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.flowLayoutPanel2, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.panel2, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 85F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(489, 442);
            this.tableLayoutPanel2.TabIndex = 3;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.tvLists);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Margin = new System.Windows.Forms.Padding(0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(489, 375);
            this.panel2.TabIndex = 0;
            // 
            // frmTOCInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(489, 442);
            this.Controls.Add(this.tableLayoutPanel2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmTOCInfo";
            this.Resize += new System.EventHandler(this.frmListBoundriesInfo_Resize);
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
