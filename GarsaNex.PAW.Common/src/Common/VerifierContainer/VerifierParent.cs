/*
 * Hosts the checkpoint tree and working tabs for document verification. The constructor reads
 * checkpoint definitions from an XML file and builds a three-level tree (category, standard,
 * checkpoint); each checkpoint node carries a Plugin whose verifier object does the real work.
 * Initialize must run next: it binds the control to the per-document verification XML and marks
 * each checkpoint applicable or not. StartVerification and the navigation buttons then move
 * between applicable nodes, writing Completed and LastAuthor attributes into that XML. Passing the
 * last applicable checkpoint saves the XML and raises VerificationEvent, while a timer clears each
 * verifier's loaded flag whenever the host reports editing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;
using static GarsaNex.PAW.Common.PropertiesForm;

namespace GarsaNex.PAW.Common.VerifierContainer
{
    public partial class VerifierParent : UserControl
    {
        #region Private Var
        /// <summary>
        /// Bold marks applicable checkpoint nodes and Regular marks the rest; both are built from
        /// the const font name, which a const allows even though it is declared below.
        /// </summary>
        private readonly static Font BoldFont = new Font(_treeFontName, 8.25f, FontStyle.Bold);
        private readonly static Font RegularFont = new Font(_treeFontName, 8.25f, FontStyle.Regular);
        /// <summary>
        /// Maps each verifier to whether it has been loaded since its last reset;
        /// TriggerChekPointLoad reads it to pass isFirstLoad, and the timer sets every entry back
        /// to false while the document is being edited.
        /// </summary>
        private Dictionary<IVerifier, bool> _verifierState = new Dictionary<IVerifier, bool>();
        /// <summary>
        /// Remembers the editing state seen on the previous timer tick, so the load flags are
        /// cleared once more on the tick after editing stops.
        /// </summary>
        private bool isEditMode = false;
        private const string _treeFontName = "Microsoft Sans Serif";
        /// <summary>
        /// The per-document verification XML; completion attributes are written here and it is
        /// saved before report generation and at the end of the checkpoint sequence.
        /// </summary>
        private XmlDocManager _verificationDataXmlDoc = new XmlDocManager();
        private object missing = Type.Missing;
        /// <summary>
        /// Counts the checkpoints that loaded as real verifiers; Initialize writes it into the
        /// document element.
        /// </summary>
        private int VerifiersCount = 0;
        /// <summary>
        /// The folder holding Verifiers.xml and the help files; always ends with a path separator
        /// once the constructor has set it.
        /// </summary>
        private string verifiersLocation;
        /// <summary>
        /// Starts true, and while it stays true a node is pushed onto VisitedCheckpoints only when
        /// its verifier's Activate(false) returns true.
        /// </summary>
        private bool MoveToNextApplicableCheckPoint = true;
        /// <summary>
        /// Receives each checkpoint node reached in AfterSelect, with the same node never pushed
        /// twice in a row.
        /// </summary>
        private Stack VisitedCheckpoints = new Stack();
        public bool bResetting = false;
        /// <summary>
        /// The node from the latest AfterSelect; GetSelectedVerifier reads this rather than
        /// treVerifiers.SelectedNode, so it still names the old node while BeforeSelect runs.
        /// </summary>
        private TreeNode CurrentNode;
        public delegate void ClearVerificationListener(object sender, EventArgs e);
        public delegate void VerificationListener(object sender, EventArgs e);
        /// <summary>
        /// Set once an unsupported-feature exception has been reported; from then on navigation and
        /// UpdateApplicable return at once.
        /// </summary>
        public bool ClosePAW = false;
        /// <summary>
        /// Read after VerificationEvent returns in btnGeneratePDF_Click; a handler sets it to ask
        /// for one reset and restart, and it is cleared before that runs.
        /// </summary>
        public bool ResetAndRestart = false;
        /// <summary>
        /// Static, so every instance shares one lock around the timer's load-state update.
        /// </summary>
        private static object timerLock = new object();

        #endregion
        #region Constructor
        public VerifierParent()
        {
            AppDomain currentDomain = AppDomain.CurrentDomain;

            // The field initializer already created this dictionary; this replaces it with another
            // empty one before any verifier is registered.
            _verifierState = new Dictionary<IVerifier, bool>();

            // Must come before the lines below, since they use controls that InitializeComponent
            // creates.
            InitializeComponent();

            Focus();
            propertyGrid.Text = "preferences";
            // The layout code already puts propertyGrid on this page; adding it again to the same
            // parent leaves it where it is.
            tabWorkingArea.TabPages[2].Controls.Add(propertyGrid);
            // Lets verifiers disable this whole control while they are busy.
            Globals.BusyEvent = new VerifierBase.BusyListener(BusyEvent);
            try
            {
                verifiersLocation = RegistryUtility.GetValue("VerifiersLocation");
                // Ensures a trailing separator so plain concatenation works later, e.g. "C:\V"
                // becomes "C:\V\" and then "C:\V\help\page.htm".
                if (!verifiersLocation.EndsWith("/") && !verifiersLocation.EndsWith("\\"))
                {
                    verifiersLocation = verifiersLocation + "\\";
                }
                // The selected standard decides which categories LoadVerifiers keeps.
                string verifierType = Globals.SelectedRadioButton;
                LoadVerifiers(verifiersLocation, verifierType);
            }
            catch (Exception ex)
            {

                // All exceptions from loading are swallowed here; only AccessViolationException is
                // logged.
                if (ex is AccessViolationException)
                {
                    ErrorLogger.LogException(ex);
                }
            }
        }



        #endregion
        /// <summary>
        /// A busy signal disables the control so no navigation can start mid-operation.
        /// </summary>
        public void BusyEvent(bool busy)
        {
            this.Enabled = !busy;
        }

        /// <summary>
        /// The types of a converter assembly that load. Where the WPF assemblies are missing (Mono),
        /// the WPF panel classes fail to load and the checkpoints are found among the others.
        /// </summary>
        public static Type[] LoadableTypes(System.Reflection.Assembly assembly)
        {
            // e.Types has null in the slot of each type that failed to load, so dropping nulls
            // leaves only usable types.
            try { return assembly.GetTypes(); }
            catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
        }

        /// <summary>
        /// Returns the inner text of the named child, or "" when the child is missing:
        /// SelectSingleNode then gives null and the exception from .InnerText is caught.
        /// </summary>
        private string GetNodeInnerText(XmlNode node, string childNodeName)
        {
            try
            {
                return node.SelectSingleNode(childNodeName).InnerText;
            }
            catch (Exception ex)
            {

                if (ex is AccessViolationException)
                {
                    ErrorLogger.LogException(ex);
                }
            }
            return "";
        }

        /// <summary>
        /// Looks up a short display name in the ShortNames section by matching both the child's
        /// element name and its full text, and falls back to the full text when nothing matches.
        /// </summary>
        private string GetNodeShortName(XmlNode xShortNames, XmlNode verNode, string name)
        {
            // The child must exist: this lookup and the InnerText read are outside the try, so a
            // missing child throws to the caller.
            XmlNode xn = verNode.SelectSingleNode(name);
            string shortName = xn.InnerText;
            try
            {
                // The text is spliced between single quotes; a value containing an apostrophe
                // makes the XPath invalid, the exception is swallowed, and the long name is
                // returned.
                XmlNode xShortName = xShortNames.SelectSingleNode("Text[@nodeName='" + xn.Name + "' and @longName = '" + xn.InnerText + "']");
                if (xShortName != null)
                {
                    shortName = xShortName.Attributes["shortName"].Value;
                }
            }
            catch
            {

            }
            return shortName;
        }
        /// <summary>
        /// Rebuilds the checkpoint tree from path\Verifiers.xml, keeping only entries whose
        /// CATEGORY fits VerifierCategory and whose PP attribute fits the host application. Each
        /// checkpoint's BIN text is matched to a plugin type in the loaded converter assemblies;
        /// the node is added with that Plugin as Tag, or with a null Tag when BIN is empty or the
        /// plugin could not be loaded.
        /// </summary>
        private void LoadVerifiers(string path, string VerifierCategory)
        {
            try
            {
                if (treVerifiers.IsDisposed)
                    return;
                if (!Directory.Exists(path))
                    return;

                // Kept so the same checkpoint can be selected again after the rebuild, compared by
                // Plugin.Path.
                Plugin selectedPlugin = null;
                if (treVerifiers.SelectedNode != null)
                {
                    selectedPlugin = (treVerifiers.SelectedNode.Tag as Plugin);
                }

                // Batches the redraw until EndUpdate after the loop.
                treVerifiers.BeginUpdate();
                treVerifiers.Nodes.Clear();
                string filename = Path.Combine(path, "Verifiers.xml");
                if (!File.Exists(filename))
                {
                    TopMostMessageBoxEx.Show(string.Format(ResourceManager.GetString("ERROR_LOAD_VERIFIER"), filename), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    ErrorLogger.LogError(string.Format("Unable to load Verifiers, file {0} is missing. Please re-install CommonLook Office.", filename));
                    return;
                }
                XmlDocument verifiers = new XmlDocument();
                verifiers.Load(filename);
                XmlNode ShortNames = verifiers.SelectSingleNode("descendant::ShortNames");
                // Enumerable.OrderBy is stable and the second sort replaces the first, so the
                // final order is numeric by Order (e.g. 2 before 10), with the string order only
                // breaking ties; a missing or non-numeric Order throws into the outer catch.
                var listVerifiers = verifiers.SelectNodes("descendant::Verifier")
                     .Cast<XmlElement>()
                     .OrderBy(a => a.Attributes["Order"].Value.ToString())
                     .OrderBy(a => int.Parse(a.Attributes["Order"].Value));

                foreach (XmlElement xn in listVerifiers)
                {
                    string category = GetNodeInnerText(xn, "CATEGORY");
                    // For any other standard, only its own category and "Content Preparation" are
                    // kept, e.g. a category "X" entry is skipped when "Y" is selected.
                    if (VerifierCategory != "Section 508" && category != VerifierCategory && category != "Content Preparation")
                    {
                        continue;
                    }
                    else if (VerifierCategory == "Section 508" && category != VerifierCategory &&
                        !category.StartsWith("S508"))
                    {
                        continue;
                    }
                    string text = GetNodeInnerText(xn, "TEXT");
                    string standard = GetNodeInnerText(xn, "STANDARD");
                    string details = GetNodeInnerText(xn, "DETAILS");
                    string url = GetNodeInnerText(xn, "URL");

                    string BIN = GetNodeInnerText(xn, "BIN");

                    string helpCaption = GetNodeInnerText(xn, "HelpCaption");
                    string helpFile = GetNodeInnerText(xn, "HelpFile");
                    string instructions = GetNodeInnerText(xn, "Instructions");
                    string strShortName = GetNodeShortName(ShortNames, xn, "STANDARD");
                    string cateShortName = GetNodeShortName(ShortNames, xn, "CATEGORY");
                    string textShortName = GetNodeShortName(ShortNames, xn, "TEXT");

                    // The colour-contrast setting is read again for each entry; a blank value
                    // counts as 0 and the byte is cast straight to enYesNo.
                    string strColorContrast = String.Empty;
                    enYesNo _ColorContrastCheck = enYesNo.Yes;
                    if (Utilities.SettingFile.GetColorCOntrastCheck(out strColorContrast))
                    { 
                        byte colorContrastValue = String.IsNullOrWhiteSpace(strColorContrast) ? (byte)0 : Convert.ToByte(strColorContrast);
                        _ColorContrastCheck = (enYesNo)colorContrastValue;

                    }

                    // GetNodeInnerText never returns null, so this is always a lowercase copy,
                    // making the match below case-insensitive.
                    string checkPointBIN = BIN?.ToLower();

                    if (_ColorContrastCheck == enYesNo.No && checkPointBIN.Contains("colorcontrast")) //don't allow to add the pdf check point for color check
                    {
                        // Clearing BIN keeps the checkpoint in the tree but gives it no plugin, so
                        // navigation skips it.
                        BIN = string.Empty;
                    }

                    // Together with the next test: in PowerPoint only entries with a PP attribute
                    // are added, in Word only entries without one, and in any other application
                    // every entry.
                    if (xn.Attributes["PP"] != null || (Globals.AppType != Globals.enOfficeAppType.PowerPoint))
                    {
                        if (!(xn.Attributes["PP"] != null && Globals.AppType == Globals.enOfficeAppType.Word))
                        {
                            if (BIN == "cpElectronicForms" || BIN == "cpPPElectronicForms")
                            {
                                // Without the professional flag, the forms checkpoints stay but
                                // their instructions are replaced by a licence message for Word
                                // and PowerPoint.
                                if (!Globals.IsProfessional)
                                {
                                    switch (Globals.AppType)
                                    {
                                        case Globals.enOfficeAppType.Word:
                                            instructions = "Your CommonLook Office license does not support fillable forms in MS Word.";
                                            break;
                                        case Globals.enOfficeAppType.PowerPoint:
                                            instructions = "Your CommonLook Office license does not support fillable forms in MS PowerPoint.";
                                            break;
                                    }

                                }
                            }
                            // An entry missing TEXT or STANDARD stops the whole load at this
                            // point, leaving the tree holding only the entries added so far.
                            if (text == "" || standard == "")
                            {
                                TopMostMessageBoxEx.Show(string.Format(ResourceManager.GetString("ERROR_VERIFIER_FILE"), filename), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                ErrorLogger.LogError(filename + " is corrupt. Please re-install CommonLook Office.");

                                return;
                            }

                            //Catagory tree node
                            TreeNode tnCatagory = null;
                            // Nodes are found by Name, which is set to the category text, so later
                            // entries with the same category reuse the first node; the search
                            // covers the whole tree.
                            TreeNode[] nodesSearchCatagory = treVerifiers.Nodes.Find(category, true);
                            if (nodesSearchCatagory.Length == 0)
                            {
                                tnCatagory = new TreeNode(category, 0, 0);
                                // The short name goes in Tag so UpdateInstructions can show it in
                                // the breadcrumb.
                                tnCatagory.Tag = cateShortName;
                                treVerifiers.Nodes.Add(tnCatagory);
                                tnCatagory.Name = category;
                                tnCatagory.Expand();
                            }
                            else
                            {
                                tnCatagory = nodesSearchCatagory[0];
                            }
                            //Standard tree node
                            TreeNode tnStandard = null;
                            // The search is limited to this category's subtree, so the same
                            // standard under two categories gives two separate nodes.
                            TreeNode[] nodesSearchStandard = tnCatagory.Nodes.Find(standard, true);
                            if (nodesSearchStandard.Length == 0)
                            {
                                tnStandard = new TreeNode(standard, 1, 1);
                                tnStandard.Tag = strShortName;
                                tnCatagory.Nodes.Add(tnStandard);
                                tnStandard.Name = standard;
                            }
                            else
                            {
                                tnStandard = nodesSearchStandard[0];
                            }
                            // The candidate types are collected again for every entry from all
                            // loaded assemblies whose name matches the current application; in any
                            // other application the list stays empty.
                            List<Type> verifiersList = new List<Type>();
                            if (Globals.AppType == Globals.enOfficeAppType.Word)
                            {
                                foreach (Type[] types in AppDomain.CurrentDomain.GetAssemblies().Where(
                                            a => a.FullName.Contains("GarsaNex.PAW.Converters.Word")).Select(a => LoadableTypes(a)))
                                {
                                    verifiersList.AddRange(types.Where(t => t.GetCustomAttributes(typeof(PluginAttribute), true).Length > 0));
                                }
                            }
                            if (Globals.AppType == Globals.enOfficeAppType.PowerPoint)
                            {
                                foreach (Type[] types in AppDomain.CurrentDomain.GetAssemblies().Where(
                                            a => a.FullName.Contains("GarsaNex.PAW.Converters.PowerPoint")).Select(a => LoadableTypes(a)))
                                {
                                    verifiersList.AddRange(types.Where(t => t.GetCustomAttributes(typeof(PluginAttribute), true).Length > 0));
                                }
                            }
                            //Verifier tree node
                            Plugin plugin = null;
                            if (BIN != "")
                            {
                                // BIN must appear as a whole namespace segment, e.g. BIN
                                // "cpImages" matches "A.cpImages.Check" but not
                                // "A.cpImagesX.Check"; the first match wins.
                                Type verifierType = verifiersList.Where(a => a.FullName.Contains("." + BIN + ".")).FirstOrDefault();
                                if (verifierType == null)
                                {
                                    TopMostMessageBoxEx.Show(string.Format(ResourceManager.GetString("ERROR_VERIFIER_NOT_LOADED"), BIN), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    ErrorLogger.LogError("Error loading Verifier " + BIN + ".");
                                }
                                else
                                {
                                    plugin = new Plugin(verifierType);
                                    // A type with PluginAttribute that is not a verifier is
                                    // reported and the node gets no plugin.
                                    if (plugin.Type != PluginType.Verifier)
                                    {
                                        TopMostMessageBoxEx.Show(string.Format(ResourceManager.GetString("ERROR_VERIFIER_NOT_LOADED"), verifierType.FullName), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        ErrorLogger.LogError("Error loading Verifier " + verifierType.FullName + ".");
                                        plugin = null;
                                    }
                                    else
                                    {
                                        // Each verifier receives its texts, the files folder, a
                                        // back-reference to this control and the focus listener
                                        // before it is counted.
                                        VerifierInformation verifierInfo = new VerifierInformation(text, helpCaption, helpFile, instructions, textShortName, details);

                                        (plugin.PluginInterface as IVerifier).VerifierInfo = verifierInfo;
                                        (plugin.PluginInterface as IVerifier).FilesLocation = path;
                                        (plugin.PluginInterface as IVerifier).VerifierParent = this;
                                        (plugin.PluginInterface as VerifierBase).AddSetFocusListener(OnSetFocus);

                                        VerifiersCount++;
                                    }
                                }



                            }

                            // Image indexes 2 and 3 are the not-applicable pair; Initialize and
                            // UpdateApplicable change them to 4 and 5 for applicable checkpoints.
                            TreeNode tnVerifier = new TreeNode(text, 2, 3);
                            tnVerifier.ToolTipText = details;

                            tnVerifier.Tag = plugin;
                            tnStandard.Nodes.Add(tnVerifier);
                        }
                    }
                }
                treVerifiers.EndUpdate();
                // Tries to reselect a checkpoint with the same Path among the top-level nodes;
                // with no earlier selection the tree is expanded and the first node selected.
                if (selectedPlugin != null)
                {
                    for (int i = 0; i < treVerifiers.Nodes.Count; i++)
                    {
                        if ((treVerifiers.Nodes[i].Tag as Plugin).Path == selectedPlugin.Path)
                        {
                            treVerifiers.SelectedNode = treVerifiers.Nodes[i];
                        }
                    }
                }
                else if (treVerifiers.Nodes.Count > 0)
                {
                    treVerifiers.ExpandAll();
                    treVerifiers.SelectedNode = treVerifiers.Nodes[0];
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Walks the tree backwards from CurrentNode to the nearest node whose Tag is an IPlugin:
        /// the node's last child first, then its previous sibling, and otherwise the previous
        /// sibling of the nearest ancestor that has one, each time descending through last
        /// children. It returns null at the start of the tree and swallows any error as null.
        /// </summary>
        private TreeNode GetPreviousVerifierNode(TreeNode CurrentNode)
        {
            try
            {
                if (treVerifiers.IsDisposed)
                    return null;
                if (CurrentNode == null)
                    return null;
                // A node with children is entered from its last child, so starting on a category
                // returns that category's own last checkpoint.
                if (CurrentNode.LastNode != null)
                {
                    if (CurrentNode.LastNode.Tag is IPlugin)
                        return CurrentNode.LastNode;
                    return GetPreviousVerifierNode(CurrentNode.LastNode);
                }
                if (CurrentNode.PrevNode != null)
                {
                    if (CurrentNode.PrevNode.Tag is IPlugin)
                        return CurrentNode.PrevNode;
                    return GetPreviousVerifierNode(CurrentNode.PrevNode);
                }
                TreeNode parent = CurrentNode.Parent;
                while (parent != null && parent.PrevNode == null)
                {
                    parent = parent.Parent;
                }

                if (parent != null && parent.PrevNode != null)
                    return GetPreviousVerifierNode(parent.PrevNode);
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Pre-order step forward from CurrentNode to the next node whose Tag is an IPlugin: first
        /// child, then next sibling, then the next sibling of the closest ancestor that has one.
        /// From a standard with no checkpoints it climbs to the next standard and enters its first
        /// child; at the end of the tree it returns null.
        /// </summary>
        private TreeNode GetNextVerifierNode(TreeNode CurrentNode)
        {
            try
            {
                if (treVerifiers.IsDisposed)
                    return null;
                // No null check on CurrentNode here, unlike the backward walk; a null goes to the
                // catch, which logs it and shows an error.
                if (CurrentNode.FirstNode != null)
                {
                    if (CurrentNode.FirstNode.Tag is IPlugin)
                        return CurrentNode.FirstNode;
                    return GetNextVerifierNode(CurrentNode.FirstNode);
                }
                if (CurrentNode.NextNode != null)
                {
                    if (CurrentNode.NextNode.Tag is IPlugin)
                        return CurrentNode.NextNode;
                    return GetNextVerifierNode(CurrentNode.NextNode);
                }
                TreeNode parent = CurrentNode.Parent;
                while (parent != null && parent.NextNode == null)
                {
                    parent = parent.Parent;
                }

                if (parent != null && parent.NextNode != null)
                    return GetNextVerifierNode(parent.NextNode);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            return null;
        }

        /// <summary>
        /// Resets every verifier's task counter and sets its Resetting flag, recursing through all
        /// levels.
        /// </summary>
        private void ResetTasksInNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Tag is Plugin)
                {
                    Plugin plugin = node.Tag as Plugin;
                    if (plugin.Type == PluginType.Verifier)
                    {
                        VerifierBase verifier = plugin.PluginInterface as VerifierBase;
                        verifier.ResetTaskCounter();
                        verifier.Resetting = true;
                    }
                }
                ResetTasksInNodes(node.Nodes);
            }
        }
        /// <summary>
        /// Clears Resetting on every verifier, the counterpart of ResetTasksInNodes.
        /// </summary>
        private void ResetResettingFlag(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Tag is Plugin)
                {
                    Plugin plugin = node.Tag as Plugin;
                    if (plugin.Type == PluginType.Verifier)
                    {
                        VerifierBase verifier = plugin.PluginInterface as VerifierBase;
                        verifier.Resetting = false;
                    }
                }
                ResetResettingFlag(node.Nodes);
            }
        }
        /// <summary>
        /// The order matters: selecting the first node runs BeforeSelect and AfterSelect while each
        /// verifier's Resetting flag is still set, and the flags are cleared only after that
        /// selection.
        /// </summary>
        public void ResetTasksAndStartOver()
        {
            ResetTasksInNodes(treVerifiers.Nodes);
            treVerifiers.SelectedNode = treVerifiers.Nodes[0];
            ResetResettingFlag(treVerifiers.Nodes);
            StartVerification();
        }

        /// <summary>
        /// Binds the control to one document's verification XML and then initializes every verifier
        /// against it; call after construction and before StartVerification.
        /// </summary>
        public void Initialize(XmlDocManager xVerification)
        {
            try
            {
                this._verificationDataXmlDoc = xVerification;

                // Stores the file name without folder or ".dc.xml", e.g. "C:\d\report.docx.dc.xml"
                // gives "report.docx".
                _verificationDataXmlDoc.DocumentElement.SetXMLAttributeValue(enMetaTags.Name, _verificationDataXmlDoc.Filename.Substring(_verificationDataXmlDoc.Filename.LastIndexOf("\\") + 1).Replace(".dc.xml", ""));
                _verificationDataXmlDoc.DocumentElement.SetXMLAttributeValue(enMetaTags.Verifiers, VerifiersCount.ToString());

                // Data recorded under a different standard is dropped by emptying the document's
                // last child before the new standard name is stored.
                if (_verificationDataXmlDoc.DocumentElement.GetXMLAttributeValue(enMetaTags.StandardName) != Globals.SelectedRadioButton)
                    _verificationDataXmlDoc.LastChild.InnerXml = string.Empty;

                _verificationDataXmlDoc.DocumentElement.SetXMLAttributeValue(enMetaTags.StandardName, Globals.SelectedRadioButton);
                Initialize(treVerifiers.Nodes);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Returns false if any checkpoint is stored with Completed='no'; if the XML document has
        /// no child nodes, or the check throws, the user chooses whether to go on unverified and OK
        /// means true.
        /// </summary>
        private bool AllVerifiersPassed()
        {
            try
            {
                XmlNodeList xNodes = _verificationDataXmlDoc.SelectNodes("//Checkpoint[@Completed='no']");
                if (xNodes.Count > 0)
                {
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("MSG_CHECKPOINT_FAILED"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                xNodes = _verificationDataXmlDoc.ChildNodes;
                if (xNodes == null || xNodes.Count == 0)
                {
                    DialogResult result = CustomizedTopMostMessageBox.Show(
                                            "Some checkpoints remain unverified in CommonLook Office. Your PDF file may not be accessible.",
                                            ResourceManager.ApplicationName, "Create unverified PDF", SystemIcons.Warning);
                    if (result == DialogResult.OK)
                        return true;
                    else
                        return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                DialogResult result = CustomizedTopMostMessageBox.Show(
                    "Some checkpoints remain unverified in CommonLook Office. Your PDF file may not be accessible.",
                    ResourceManager.ApplicationName, "Create unverified PDF", SystemIcons.Warning);
                if (result == DialogResult.OK)
                    return true;
                else
                    return false;
            }

        }

        /// <summary>
        /// Initializes each verifier under nodes with the verification XML, registers it as not yet
        /// loaded and marks its node: applicable nodes get images 4 and 5 and bold text, the others
        /// regular text with a not-applicable suffix.
        /// </summary>
        private void Initialize(TreeNodeCollection nodes)
        {
            try
            {
                if (nodes != null)
                {
                    if (nodes.Count > 0 && nodes[0].TreeView != null)
                        nodes[0].TreeView.BeginUpdate();
                    foreach (TreeNode node in nodes)
                    {
                        if (node.Tag is Plugin)
                        {
                            Plugin plugin = node.Tag as Plugin;
                            if (plugin.Type == PluginType.Verifier)
                            {
                                IVerifier verifier = plugin.PluginInterface as IVerifier;
                                verifier.Initialize(_verificationDataXmlDoc);
                                // Registering with false makes the first TriggerChekPointLoad for
                                // this verifier pass isFirstLoad = true.
                                if (!_verifierState.ContainsKey(verifier))
                                    _verifierState.Add(verifier, false);
                                Globals.StatusEvent(-1, -1, "Loading " + verifier.VerifierInfo.Name + "...");
                                if (verifier.IsApplicable)
                                {

                                    // Image index 4 is also the marker the navigation methods test
                                    // for an applicable checkpoint.
                                    node.ImageIndex = 4;
                                    node.SelectedImageIndex = 5;
                                    node.NodeFont = BoldFont;
                                }
                                else
                                {
                                    // A non-applicable checkpoint that already has a stored entry
                                    // is recorded as completed with no author.
                                    if (verifier.IsExist)
                                    {
                                        (verifier as VerifierBase).xCheckPoint.SetXMLAttributeValue(enMetaTags.Completed, "yes");
                                        (verifier as VerifierBase).xCheckPoint.Attributes.RemoveNamedItem(enMetaTags.LastAuthor.ToString());
                                    }

                                    node.NodeFont = RegularFont;
                                    // Appends to the current text, so a second call on the same
                                    // node adds the suffix twice; UpdateApplicable rebuilds the
                                    // text from the name instead.
                                    node.Text += " (" + ResourceManager.GetString("MSG_NOT_APPLICABLE") + ")";
                                }
                            }
                        }
                        Initialize(node.Nodes);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors after the host has closed are dropped without a message.
                if (Globals.IsClosed)
                    return;
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            finally
            {
                // This finally runs at every recursion level, so the status is cleared and
                // SaveOfficeDoc(false) called once for each collection visited.
                if (nodes.Count > 0 && nodes[0].TreeView != null)
                    nodes[0].TreeView.EndUpdate();
                Globals.StatusEvent(-1, -1, null);
                Globals.CONVERTER.SaveOfficeDoc(false);
            }
        }
        /// <summary>
        /// Collects the SettingObject of this node's plugin and of every plugin beneath it, so a
        /// category or standard shows all its checkpoints' settings together.
        /// </summary>
        private void AddSettingFromChildNodes(ref System.Collections.ArrayList settingArray, TreeNode node)
        {
            if (node.Tag is Plugin)
                settingArray.Add(((node.Tag as Plugin).PluginInterface as IVerifier).SettingObject);
            foreach (TreeNode childNode in node.Nodes)
            {
                AddSettingFromChildNodes(ref settingArray, childNode);
            }
        }

        /// <summary>
        /// Builds the breadcrumb of the selected node by walking up to the root and prepending "
        /// &gt; " plus each string Tag or verifier name, then sets the instruction link from the
        /// selected verifier.
        /// </summary>
        private void UpdateInstructions()
        {
            try
            {
                TreeNode node = treVerifiers.SelectedNode;


                string instruction = "";
                while (node != null)
                {
                    if (node.Tag is string)
                    {
                        instruction = " > " + (node.Tag as string) + instruction;
                    }
                    else if (node.Tag is Plugin)
                    {
                        string verifierName = ((node.Tag as Plugin).PluginInterface as IVerifier).VerifierInfo.Name;
                        // A single "&" is doubled so it shows literally instead of acting as a
                        // mnemonic prefix, e.g. "A & B" becomes "A && B"; names that already
                        // contain "&&" are left as they are.
                        if (verifierName.IndexOf("&&") < 0)
                            verifierName = verifierName.Replace("&", "&&");
                        instruction = " > " + verifierName + instruction;
                    }

                    node = node.Parent;
                }
                // Drops the leading " > ", e.g. " > S > 1.2 > Images" becomes "S > 1.2 > Images";
                // an empty breadcrumb leaves lblActive unchanged.
                if (instruction.Length > 3)
                {
                    lblActive.Text = instruction.Substring(3);
                }

                IVerifier selectedVerifier = GetSelectedVerifier();
                if (selectedVerifier != null)
                {
                    // A help file name longer than 8 characters counts as present and adds the "
                    // More..." suffix.
                    if (selectedVerifier.VerifierInfo.HelpFile.Length > 8)
                    {
                        lnkInstructions.Visible = true;
                        lnkInstructions.Text = selectedVerifier.VerifierInfo.Instructions + " More...";

                    }
                    else {
                        lnkInstructions.Text = selectedVerifier.VerifierInfo.Instructions;
                    }

                }
                else
                {
                    lnkInstructions.Visible = false;
                    lnkInstructions.Text = string.Empty;
                }
                if (lnkInstructions.Text.Contains("More...")) {
                    // "More..." is 7 characters, so the link covers exactly the last 7; e.g. text
                    // of length 30 gives LinkArea(23, 7).
                    lnkInstructions.LinkArea = new LinkArea(lnkInstructions.Text.Length - 7, 7);
                    lnkInstructions.LinkColor = Color.Red;
                }
                else
                {
                    // A zero-length area at the end leaves no clickable part.
                    lnkInstructions.LinkArea = new LinkArea(lnkInstructions.Text.Length, 0);

                }
                if (!lblMessage.Visible)
                {
                    // lblMessage keeps the breadcrumb with its leading " > ".
                    lblMessage.Text = instruction;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Feeds the property grid with the settings of the selected node and everything beneath
        /// it, or clears the grid when nothing is selected.
        /// </summary>
        private void ShowSetting()
        {
            if (treVerifiers.SelectedNode == null)
            {
                propertyGrid.SelectedObject = null;
                return;
            }
            System.Collections.ArrayList settingArray = new System.Collections.ArrayList();
            AddSettingFromChildNodes(ref settingArray, treVerifiers.SelectedNode);
            // Passing several objects makes the PropertyGrid show only the properties they share.
            propertyGrid.SelectedObjects = settingArray.ToArray();
        }

        public void SetFocus()
        {
            if (!btnNextTask.IsDisposed && btnNextTask.Enabled)
                btnNextTask.Focus();
        }

        /// <summary>
        /// Makes the newly selected node current, and for a checkpoint gives its verifier the
        /// Current Checkpoint page and activates it; for other nodes shows the node text instead.
        /// An unsupported-feature error closes the session, and focus goes back to whichever
        /// control had it before the selection.
        /// </summary>
        void treVerifiers_AfterSelect(object sender, TreeViewEventArgs e)
        {
            Control currentFocused = this.ActiveControl;
            try
            {

                if (treVerifiers.IsDisposed)
                    return;

                CurrentNode = e.Node;

                IVerifier verifier = GetSelectedVerifier();
                if (verifier != null)
                {
                    lblMessage.Visible = false;
                    // The verifier draws its own UI into tab page 1.
                    verifier.SetWorkingArea(tabWorkingArea.TabPages[1]);
                    // While MoveToNextApplicableCheckPoint stays true this rests only on
                    // Activate's result.
                    if (verifier.Activate(false) || !MoveToNextApplicableCheckPoint)
                    {
                        if (tabWorkingArea.SelectedIndex == 2)
                            ShowSetting();
                        if (VisitedCheckpoints.Count == 0 || VisitedCheckpoints.Peek() != CurrentNode)
                            VisitedCheckpoints.Push(CurrentNode);
                    }

                }
                else
                {
                    if (treVerifiers.IsDisposed)
                        return;

                    lblMessage.Text = treVerifiers.SelectedNode.Text;
                    lblMessage.Visible = true;
                    if (tabWorkingArea.SelectedIndex == 2)
                        ShowSetting();
                }
                UpdateInstructions();
            }
            catch (Exception ex)
            {
                if (ClosePAW)
                    return;
                if (ex is GarsaNex.PAW.Exceptions.PAWUnsupportedFeatureException)
                {
                    ClosePAW = true;
                    TopMostMessageBoxEx.Show(ex.Message, ResourceManager.GetString("APPLICATION_NAME"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Deferred with BeginInvoke so the listeners run after this handler has
                    // returned.
                    BeginInvoke(new MethodInvoker(() =>
                    {
                        VerificationEvent(this, null);
                    }));
                    return;
                }
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            finally
            {
                lblActive.TabStop = true;
                lnkInstructions.TabStop = true;
                // Keeps a selection made by code from taking focus away from the button or control
                // the user was on.
                if (currentFocused != null && currentFocused.Visible == true)
                {
                    currentFocused.Focus();
                    
                }
                else if (e.Node != null && e.Node.TreeView != null)
                {
                    e.Node.TreeView.Focus();
                    
                }
            }


        }

        /// <summary>
        /// Uses CurrentNode, not treVerifiers.SelectedNode, so during BeforeSelect it still returns
        /// the verifier being left; null for non-checkpoint nodes.
        /// </summary>
        private IVerifier GetSelectedVerifier()
        {
            if (CurrentNode != null && CurrentNode.Tag is Plugin)
            {
                Plugin plugin = CurrentNode.Tag as Plugin;
                if (plugin.Type != PluginType.Verifier)
                    return null;

                return plugin.PluginInterface as IVerifier;
            }
            return null;
        }

        /// <summary>
        /// When word document is saved, Save the verification.xml
        /// </summary>
        public void OnDocumnetSave()
        {
            try
            {
                // Any save error is logged and shown, not thrown.
                _verificationDataXmlDoc.Save();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Enables the control, which starts disabled, selects the root node and steps forward to
        /// the first applicable checkpoint, then shows the Current Checkpoint tab.
        /// </summary>
        public void StartVerification()
        {
            try
            {
                if (treVerifiers.Nodes.Count == 0)
                    return;

                this.Enabled = true;
                treVerifiers.SelectedNode = treVerifiers.Nodes[0];

                // From the root node this finds the first node with image index 4; with none it
                // wraps, saves and raises VerificationEvent as at the end of a pass.
                MoveToNextVerifier();
                if (this.GetSelectedVerifier() != null)
                {
                    tabWorkingArea.SelectedIndex = 1;
                    tabWorkingArea.Invalidate();
                }

            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        public event ClearVerificationListener ClearVerificationEvent;
        public void AddClearVerificationListener(ClearVerificationListener listener)
        {
            ClearVerificationEvent += listener;
        }


        public event VerificationListener VerificationEvent;
        public void AddVerificationListener(VerificationListener listener)
        {
            VerificationEvent += listener;
        }

        /// <summary>
        /// Write-only: shows or hides the Clear Verification button.
        /// </summary>
        public bool ShowVerificationRest
        {
            set
            {
                btnClearVerificationData.Visible = value;
            }
        }

        /// <summary>
        /// Steps back to the previous applicable checkpoint, first recording the current one as
        /// completed unless it is stored as Completed='no'. A verifier that refuses to deactivate
        /// keeps the selection where it is.
        /// </summary>
        private void MoveToPreviousVerifier()
        {
            if (ClosePAW || treVerifiers.IsDisposed)
                return;
            try
            {
                IVerifier Verifier = GetSelectedVerifier();
                if (Verifier != null && !Verifier.CanDeactivate)
                {
                    if (treVerifiers.IsDisposed)
                        return;
                    // Reselecting CurrentNode undoes the pending move.
                    treVerifiers.SelectedNode = CurrentNode;
                    return;
                }
                if (Verifier != null && Verifier is VerifierBase)
                {
                    XmlAttribute attb = (Verifier as VerifierBase).xCheckPoint.Attributes[enMetaTags.Completed.ToString()];
                    // An explicit "no" is kept; a missing or other value becomes "yes", with
                    // LastAuthor set for applicable checkpoints and removed for the rest.
                    if (attb == null || attb.Value != "no")
                    {
                        (Verifier as VerifierBase).xCheckPoint.SetXMLAttributeValue(enMetaTags.Completed, "yes");
                        if (Verifier.IsApplicable)
                            (Verifier as VerifierBase).xCheckPoint.SetXMLAttributeValue(enMetaTags.LastAuthor, Globals.LastAuthor);
                        else
                            (Verifier as VerifierBase).xCheckPoint.Attributes.RemoveNamedItem(enMetaTags.LastAuthor.ToString());
                    }
                }
                if (Verifier != null && Verifier.CanAffectOtherVerifier)
                {
                    // The current checkpoint may change what applies elsewhere, so all node marks
                    // are refreshed before searching.
                    UpdateApplicable(treVerifiers.Nodes);
                }
                TreeNode node = GetPreviousVerifierNode(treVerifiers.SelectedNode);
                while (node != null)
                {
                    // Only applicable nodes carry image index 4; if none is found the selection
                    // stays put.
                    if (node.ImageIndex == 4)
                    {
                        treVerifiers.SelectedNode = node;
                        break;
                    }
                    else
                        node = GetPreviousVerifierNode(node);
                }
                return;
            }
            catch { }
            finally
            {
                try
                {
                    if (!treVerifiers.IsDisposed)
                    {
                        treVerifiers.EndUpdate();
                        IVerifier Verifier = GetSelectedVerifier();
                        TriggerChekPointLoad(Verifier);
                        // The report button is enabled once any checkpoint has a Completed
                        // attribute, whether "yes" or "no".
                        btnGenerateReport.Enabled = _verificationDataXmlDoc.SelectNodes("//Checkpoint[@Completed]").Count > 0;
                    }
                }
                catch { }
            }
            return;
        }
        /// <summary>
        /// Steps forward to the next applicable checkpoint after recording the current one as
        /// completed. After the last one it selects the root node, saves the verification XML and,
        /// if the save succeeds, runs the Generate PDF handler; an unsupported-feature error closes
        /// the session instead.
        /// </summary>
        private void MoveToNextVerifier()
        {
            if (ClosePAW || treVerifiers.IsDisposed)
                return;
            try
            {
               

                // Pairs with EndUpdate in the finally so the tree redraws once.
                treVerifiers.BeginUpdate();
                IVerifier Verifier = GetSelectedVerifier();
                if (Verifier != null && !Verifier.CanDeactivate)
                {
                    if (treVerifiers.IsDisposed)
                        return;
                    treVerifiers.SelectedNode = CurrentNode;
                    return;
                }
                // Here applicability is refreshed before the completion attributes are written,
                // the reverse of MoveToPreviousVerifier.
                if (Verifier != null && Verifier.CanAffectOtherVerifier)
                {
                    UpdateApplicable(treVerifiers.Nodes);

                }
                if (Verifier != null && Verifier is VerifierBase)
                {
                    XmlAttribute attb = (Verifier as VerifierBase).xCheckPoint.Attributes[enMetaTags.Completed.ToString()];
                    if (attb == null || attb.Value != "no")
                    {
                        (Verifier as VerifierBase).xCheckPoint.SetXMLAttributeValue(enMetaTags.Completed, "yes");
                        if (Verifier.IsApplicable)
                            (Verifier as VerifierBase).xCheckPoint.SetXMLAttributeValue(enMetaTags.LastAuthor, Globals.LastAuthor);
                        else
                            (Verifier as VerifierBase).xCheckPoint.Attributes.RemoveNamedItem(enMetaTags.LastAuthor.ToString());
                    }
                }
                TreeNode node = GetNextVerifierNode(treVerifiers.SelectedNode);
                while (node != null)
                {
                    if (node.ImageIndex == 4)
                    {
                        treVerifiers.SelectedNode = node;
                        return;
                    }
                    node = GetNextVerifierNode(node);
                }

                // No applicable checkpoint is left ahead: wrap to the root, save and hand over to
                // PDF creation.
                treVerifiers.SelectedNode = treVerifiers.Nodes[0];

                if (!_verificationDataXmlDoc.Save())
                    return;
                btnGeneratePDF_Click(this, null);
            }
            catch (Exception ex)
            {
                if (ClosePAW || treVerifiers.IsDisposed)
                    return;
                if (ex is GarsaNex.PAW.Exceptions.PAWUnsupportedFeatureException)
                {
                    ClosePAW = true;
                    TopMostMessageBoxEx.Show(ex.Message, ResourceManager.GetString("APPLICATION_NAME"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Raised directly here, unlike the deferred call in AfterSelect.
                    VerificationEvent(this, null);
                    return;
                }
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            finally
            {
                try
                {
                    if (!treVerifiers.IsDisposed)
                    {
                        // Loading the now-selected verifier here gives it isFirstLoad = true only
                        // if its state flag is false.
                        treVerifiers.EndUpdate();
                        IVerifier Verifier = GetSelectedVerifier();
                        TriggerChekPointLoad(Verifier);
                        btnGenerateReport.Enabled = _verificationDataXmlDoc.SelectNodes("//Checkpoint[@Completed]").Count > 0;
                    }
                }
                catch { }
            }
            return;
        }

        /// <summary>
        /// Afterwards focus goes to this button, or in screen reader mode to the breadcrumb box so
        /// the new checkpoint is read out.
        /// </summary>
        private void btnNextCheckpoint_Click(object sender, EventArgs e)
        {
            MoveToNextVerifier();
            if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.No)
                btnNextCheckpoint.Focus();
            if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.Yes)
                lblActive.Focus();


        }

        /// <summary>
        /// Raises VerificationEvent when it has listeners; if a listener set ResetAndRestart, the
        /// flag is cleared and all tasks are reset and verification restarts once.
        /// </summary>
        private void btnGeneratePDF_Click(object sender, EventArgs e)
        {
            try
            {
                if (VerificationEvent != null)
                {
                    VerificationEvent(this, null);
                    try
                    {
                        if (ResetAndRestart)
                        {

                            ResetAndRestart = false;
                            ResetTasksAndStartOver();
                        }
                    }
                    catch { }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Opens the selected checkpoint's help: an http or https HelpFile is used as it is,
        /// anything else is taken from the help folder under verifiersLocation.
        /// </summary>
        private void BtnCheckPointInfo_Click(object sender, EventArgs e)
        {
            try
            {
                IVerifier verifier = GetSelectedVerifier();
                if (verifier == null)
                    return;

                string strTitle = verifier.VerifierInfo.Caption;
                string strUrl;
                if (GetSelectedVerifier().VerifierInfo.HelpFile.StartsWith("http://") || GetSelectedVerifier().VerifierInfo.HelpFile.StartsWith("https://"))
                    strUrl = GetSelectedVerifier().VerifierInfo.HelpFile;
                else
                    strUrl = verifiersLocation + @"help\" + GetSelectedVerifier().VerifierInfo.HelpFile;

                InformationForm info = new InformationForm(strTitle, strUrl);
                info.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        private void btnPreviousCheckpoint_Click(object sender, EventArgs e)
        {
            MoveToPreviousVerifier();
            if(Utilities.ScreenReaderMode== PropertiesForm.enYesNo.No)
                btnPreviousCheckpoint.Focus();
            if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.Yes)
                lblActive.Focus();
        }

        /// <summary>
        /// Asks the verifier for its next task and moves to the next checkpoint when NextTask
        /// returns false or no checkpoint is selected, then shows the Current Checkpoint tab.
        /// </summary>
        private void btnNextTask_Click(object sender, EventArgs e)
        {
            IVerifier Verifier = GetSelectedVerifier();
            if (Verifier == null)
                MoveToNextVerifier();
            if (Verifier != null && !Verifier.NextTask())
                MoveToNextVerifier();
            tabWorkingArea.SelectedIndex = 1;

        }

        /// <summary>
        /// Goes to the previous task, or, when PreviousTask returns false, clicks the
        /// previous-checkpoint button so its focus handling runs too; a successful PreviousTask
        /// returns before the tab switch.
        /// </summary>
        private void btnPreviousTask_Click(object sender, EventArgs e)
        {
            
            IVerifier Verifier = GetSelectedVerifier();
            if (Verifier != null && Verifier.PreviousTask())
                return;
            btnPreviousCheckpoint.PerformClick();
            tabWorkingArea.SelectedIndex = 1;
        }

        /// <summary>
        /// Also hooked to TabIndexChanged. Tab 2 refreshes the settings grid and tab 1 activates
        /// the selected verifier; the breadcrumb and link are refreshed either way.
        /// </summary>
        private void tabWorkingArea_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tabWorkingArea.SelectedIndex == 2)
            {
                ShowSetting();
            }
            else if (tabWorkingArea.SelectedIndex == 1)
            {
                IVerifier Verifier = GetSelectedVerifier();
                TriggerChekPointLoad(Verifier);
            }
            UpdateInstructions();
        }

        /// <summary>
        /// Activates the verifier, passing true only on its first load since the last reset, and
        /// marks it loaded; an unregistered verifier is always treated as a first load and stays
        /// unregistered.
        /// </summary>
        void TriggerChekPointLoad(IVerifier verifier)
        {
            if (verifier != null)
            {
                bool isFirstLoad = true;
                if (_verifierState.ContainsKey(verifier))
                {
                    isFirstLoad = (!_verifierState[verifier]);
                    _verifierState[verifier] = true;
                }

                verifier.Activate(isFirstLoad);
            }
        }

        /// <summary>
        /// Opens help for the current tab from an application-specific subfolder of the help
        /// folder: a checkpoint's page on tabs 0 and 1, a general checkpoints page when no
        /// checkpoint is selected, and the preferences page on tab 2.
        /// </summary>
        private void lnkInstructions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                string strTitle = "";
                string strURL = "";
                string app = string.Empty;
                if (Globals.AppType == Globals.enOfficeAppType.Word)
                    app = @"user-guide-commonlook-office-word\";
                else if (Globals.AppType == Globals.enOfficeAppType.PowerPoint)
                    app = @"user-guide-commonlook-office-ppt\";
                else if (Globals.AppType == Globals.enOfficeAppType.Excel)
                    app = @"Excel\";
                // Any other tab index leaves the title and address empty.
                switch (tabWorkingArea.SelectedIndex)
                {
                    case 0:
                    case 1:
                        IVerifier verifier = GetSelectedVerifier();
                        if (verifier == null)
                        {
                            strTitle = "CommonLook Office Checkpoints";
                            strURL = verifiersLocation + @"help\" + app + @"paw_checkpoints.htm";
                        }
                        else
                        {
                            strTitle = verifier.VerifierInfo.Caption;
                            // As in BtnCheckPointInfo_Click, except that relative help files are
                            // taken from the application subfolder.
                            if (GetSelectedVerifier().VerifierInfo.HelpFile.StartsWith("http://") || GetSelectedVerifier().VerifierInfo.HelpFile.StartsWith("https://"))
                                strURL = GetSelectedVerifier().VerifierInfo.HelpFile;
                            else
                                strURL = verifiersLocation + @"help\" + app + GetSelectedVerifier().VerifierInfo.HelpFile;
                        }

                        break;
                    case 2:
                        strTitle = treVerifiers.SelectedNode.Text + " Preferences.";
                        strURL = verifiersLocation + @"help\" + app + @"checkpoint_preferences.htm";
                        break;
                }
                InformationForm info = new InformationForm(strTitle, strURL);
                info.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Lets the outgoing verifier veto the move: if Deactivate returns false the selection is
        /// cancelled. TabStop is turned off on the two info boxes here and back on in AfterSelect's
        /// finally.
        /// </summary>
        private void treVerifiers_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            try
            {
                lblActive.TabStop = false;
                lnkInstructions.TabStop = false;
                IVerifier verifier = GetSelectedVerifier();
                if (verifier != null && !verifier.Deactivate())
                {
                    e.Cancel = true;
                    e.Node.TreeView.Focus();
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Owner-draws node text so bold applicable nodes get a background exactly as wide as their
        /// text, 6 pixels wider than the measured string.
        /// </summary>
        private void treVerifiers_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            if (treVerifiers.IsDisposed)
                return;
            Font nodeFont = e.Node.NodeFont ?? treVerifiers.Font;
            // Zero-sized bounds, e.g. for a node not yet shown, are left to default drawing.
            if (e.Bounds.Width == 0 || e.Bounds.Height == 0)
            {
                e.DrawDefault = true;
                return;
            }
            Rectangle bounds = e.Bounds;

            int width = (int)e.Graphics.MeasureString(e.Node.Text, nodeFont).Width + 6;
            bounds.Width = width;

            if ((e.State & TreeNodeStates.Selected) != 0)
            {
                e.Graphics.FillRectangle(new SolidBrush(SystemColors.Highlight), bounds);
                e.Graphics.DrawString(e.Node.Text, nodeFont, new SolidBrush(SystemColors.HighlightText), bounds);
            }
            else if (e.State != 0 || e.Node.NodeFont != null)
            {
                e.Graphics.FillRectangle(new SolidBrush(treVerifiers.BackColor), bounds);
                e.Graphics.DrawString(e.Node.Text, nodeFont, new SolidBrush(SystemColors.WindowText), bounds);
            }
            else
            {
                e.DrawDefault = true;
            }
            if ((e.State & TreeNodeStates.Focused) != 0)
            {
                using (Pen focusPen = new Pen(Color.Black))
                {
                    focusPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    Rectangle focusBounds = bounds;
                    // One pixel smaller than the bounds so the right and bottom edges of the
                    // dotted rectangle stay inside them.
                    focusBounds.Size = new Size(focusBounds.Width - 1, focusBounds.Height - 1);
                    e.Graphics.DrawRectangle(focusPen, focusBounds);
                }
            }

        }

        /// <summary>
        /// Registered with every verifier in LoadVerifiers so a verifier can move focus to the Next
        /// Task button.
        /// </summary>
        public void OnSetFocus(object sender, EventArgs e)
        {
            SetFocus();
        }

        /// <summary>
        /// A double click on a checkpoint switches to the Current Checkpoint tab.
        /// </summary>
        private void treVerifiers_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if ((treVerifiers.SelectedNode != null) && (GetSelectedVerifier() != null))
            {
                lblMessage.Visible = false;
                tabWorkingArea.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// Raises ClearVerificationEvent, then removes Completed and LastAuthor from every
        /// checkpoint stored as completed "yes", saves, and restarts from the first checkpoint with
        /// the report button off; entries marked "no" keep their attributes.
        /// </summary>
        private void btnClearVerificationData_Click(object sender, EventArgs e)
        {
            ClearVerificationEvent(this, null);
            if (_verificationDataXmlDoc != null)
            {
                XmlNodeList xNodes = _verificationDataXmlDoc.SelectNodes("//Checkpoint[@Completed='yes']");
                if (xNodes.Count > 0)
                {
                    foreach (XmlNode xNode in xNodes)
                    {
                        xNode.Attributes.RemoveNamedItem(enMetaTags.Completed.ToString());
                        xNode.Attributes.RemoveNamedItem(enMetaTags.LastAuthor.ToString());
                    }
                }
                _verificationDataXmlDoc.Save();
            }
            ResetTasksAndStartOver();
            btnGenerateReport.Enabled = false;
        }
        /// <summary>
        /// Update Checkpoint tree node and add color to applicable checkpoint.
        /// </summary>
        /// <param name="nodes"></param>
        public void UpdateApplicable(TreeNodeCollection nodes)
        {
            // Recomputes every checkpoint node's marks from IsApplicable, starting from the whole
            // tree when nodes is null, with the control disabled while it runs.
            if (ClosePAW || treVerifiers.IsDisposed)
                return;
            try
            {
                this.Enabled = false;
                if (nodes == null)
                    nodes = treVerifiers.Nodes;
                foreach (TreeNode node in nodes)
                {
                    if (node.Tag is Plugin)
                    {
                        Plugin plugin = node.Tag as Plugin;
                        if (plugin.Type == PluginType.Verifier)
                        {
                            IVerifier verifier = plugin.PluginInterface as IVerifier;
                            if (verifier.IsApplicable)
                            {

                                node.ImageIndex = 4;
                                node.SelectedImageIndex = 5;
                                node.NodeFont = BoldFont;
                                // Text is rebuilt from the verifier name each time, so repeated
                                // updates do not stack the not-applicable suffix.
                                node.Text = verifier.VerifierInfo.Name;
                            }
                            else
                            {
                                // Resets to the not-applicable image pair 2 and 3, so a checkpoint
                                // that stops applying is no longer found by navigation.
                                node.ImageIndex = 2;
                                node.SelectedImageIndex = 3;
                                node.NodeFont = RegularFont;
                                node.Text = verifier.VerifierInfo.Name + " (" + ResourceManager.GetString("MSG_NOT_APPLICABLE") + ")";
                            }
                        }
                    }

                    UpdateApplicable(node.Nodes);
                }

            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            finally
            {
                Globals.StatusEvent(-1, -1, null);
                this.Enabled = true;
            }
        }

       

        /// <summary>
        /// Uses Globals.PageCount as the page count stored in the report.
        /// </summary>
        private void btnGenerateReport_Click(object sender, EventArgs e)
        {
            GenerateReport(Globals.PageCount);
        }

        /// <summary>
        /// Writes an HTML report by transforming the verification XML with the stylesheet at
        /// XSLPath. At least one checkpoint must have a Completed attribute, otherwise a warning is
        /// shown; if the stylesheet file is missing nothing happens and no message is shown.
        /// </summary>
        public void GenerateReport(int pageNumber)
        {
            try
            {
                XmlNodeList xNodes = _verificationDataXmlDoc.SelectNodes("//Checkpoint[@Completed]");
                if (xNodes.Count > 0)
                {
                    if (System.IO.File.Exists(XSLPath))
                    {
                        _verificationDataXmlDoc.DocumentElement.SetXMLAttributeValue(enMetaTags.Pages, pageNumber.ToString());
                        _verificationDataXmlDoc.DocumentElement.SetXMLAttributeValue(enMetaTags.TimeStamp, DateTime.Now.ToLocalTime().ToString());
                        SaveFileDialog objSaveDialog = new SaveFileDialog();
                        objSaveDialog.InitialDirectory = _verificationDataXmlDoc.Filename.Remove(_verificationDataXmlDoc.Filename.LastIndexOf('\\'));
                        string name = _verificationDataXmlDoc.DocumentElement.GetXMLAttributeValue(enMetaTags.Name);
                        // The stored name loses its last extension, e.g. "report.docx" gives
                        // "report.html"; a name without a dot makes Remove throw into the catch.
                        objSaveDialog.FileName = name.Remove(name.LastIndexOf('.')) + ".html";
                        objSaveDialog.Title = "Save Html Files";
                        objSaveDialog.CheckFileExists = false;
                        objSaveDialog.CheckPathExists = true;
                        objSaveDialog.DefaultExt = "html";
                        objSaveDialog.Filter = "HTML files (*.html)|*.html";
                        objSaveDialog.FilterIndex = 1;
                        objSaveDialog.RestoreDirectory = true;

                        if (objSaveDialog.ShowDialog() == DialogResult.OK)
                        {
                            // Saved first because the transform reads the XML file from disk, not
                            // the in-memory document, so the page count and time stamp must be
                            // written out.
                            _verificationDataXmlDoc.Save();

                            // Load the style sheet.
                            XslCompiledTransform xslt = new XslCompiledTransform();
                            xslt.Load(XSLPath);

                            // Execute the transform and output the results to a file.
                            xslt.Transform(_verificationDataXmlDoc.Filename, objSaveDialog.FileName);

                        }
                    }
                }
                else
                {
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("MSG_ReportError"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }

            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Built once from the common application data folder plus a fixed subfolder and stylesheet
        /// name, then cached in _xslPath.
        /// </summary>
        public string XSLPath
        {
            get
            {
                if (string.IsNullOrEmpty(_xslPath))
                {

                    string allDocumentPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                    if (!allDocumentPath.EndsWith(@"\"))
                        allDocumentPath = allDocumentPath + @"\";

                    System.Text.StringBuilder programPath = new System.Text.StringBuilder();

                    programPath.Append(allDocumentPath + @"GarsaNex\PAW\");

                    _xslPath = programPath.ToString() + @"CommonLookOfficeHTML.xsl";
                }

                return _xslPath;
            }
        }

        private string _xslPath;


        /// <summary>
        /// Runs every second. While the host reports editing, and on the first tick after editing
        /// stops, every verifier is marked not loaded so its next activation counts as a first
        /// load; otherwise isEditMode just stays false.
        /// </summary>
        private void tmrSave_Tick(object sender, EventArgs e)
        {
            lock (timerLock)
            {
                // edit state
                bool isDocSaved = Globals.CONVERTER.IsEditing();

                if ((!isDocSaved && isEditMode) || isDocSaved)
                {
                    // ToList copies the entries first, because changing dictionary values while
                    // enumerating it directly would throw.
                    _verifierState.ToList().ForEach(v => _verifierState[v.Key] = false);
                    isEditMode = isDocSaved;
                    return;
                }
                isEditMode = false;
            }
        }

        /// <summary>
        /// Activates the selected verifier the same way TriggerChekPointLoad does.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            IVerifier verifier = GetSelectedVerifier();
            if (verifier != null)
            {
                bool isFirstLoad = true;
                if (_verifierState.ContainsKey(verifier))
                {
                    isFirstLoad = (!_verifierState[verifier]);
                    _verifierState[verifier] = true;
                }

                verifier.Activate(isFirstLoad);
            }
           
        }
    }
}
