/*
 * Finds hyperlinks in the active Word document that point to the same target and lists them so the
 * user can step through the repeats. LoadData groups every usable link by a key built from its
 * address and sub-address, then fills the list box only with groups of two or more and hands it to
 * the base as lstData. Choosing an entry selects that link in Word, and NextTask/PreviousTask move
 * the list selection, which runs the same handler. IsApplicable does its own scan that stops at
 * the first repeated key, and BrowseMode is kept in the user settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Windows;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Converters.Word.CommonClasses;
using Point = System.Drawing.Point;

namespace GarsaNex.PAW.Converters.Word.Verifiers.NavigationLinks
{
    using Word = Microsoft.Office.Interop.Word;

    [Plugin(PluginType.Verifier)]
    public partial class frmNavigationLinksInfo : VerifierBase
    {
        #region Constructor

        /// <summary>
        /// The base part's controls are built first, then this form's designer controls.
        /// </summary>
        public frmNavigationLinksInfo()
            : base()
        {
            base.InitializeComponent();
            InitializeComponent();
        }

        #endregion

        #region Event Handlers of the Panel

        /// <summary>
        /// Runs for every selection change, including those made by NextTask and PreviousTask, so
        /// stepping through tasks also moves Word's selection.
        /// </summary>
        private void lsthyperlinks_SelectedValueChanged(object sender, EventArgs e)
        {
            HyperLinkInfo item = lsthyperlinks.SelectedItem as HyperLinkInfo;
            // The selected item is null when the list has just been cleared or nothing is
            // selected, and then Word is left alone.
            if (item == null) return;
            Object startOfSelection = Word.WdCollapseDirection.wdCollapseStart;
            WordConverter.WordApp.Selection.Collapse(ref startOfSelection);
            SaveFocus();
            item.Select();
            RestoreFocus();
            CurrentTaskNo = lsthyperlinks.SelectedIndex;
        }

        #endregion EventHandlers

        #region Functions

        public override void LoadData()
        {
            Hashtable addrSubAddr = new Hashtable();
            bool bFound = false;

            lsthyperlinks.Items.Clear();

            IEnumerator hyperlinks = WordConverter.WDoc.Hyperlinks.GetEnumerator();
            while (hyperlinks.MoveNext())
            {
                Word.Hyperlink link = hyperlinks.Current as Word.Hyperlink;
                try
                {
                    // Links of type 0 with no range text are skipped; any COM exception while
                    // reading a link lands in the empty catch, so one bad link only drops that
                    // link.
                    if ((link == null) || ((link.Type == 0) && (String.IsNullOrEmpty(link.Range.Text)))) continue;

                    HyperLinkInfo hli = new HyperLinkInfo(link, xCheckPoint, lsthyperlinks);

                    // For example, Address "a.docx" with SubAddress "Sec2" gives the key
                    // "a.docx#Sec2", while an empty SubAddress gives just "a.docx".
                    string addrSub = (string.IsNullOrEmpty(link.SubAddress)) ? link.Address : string.Format("{0}#{1}", link.Address, link.SubAddress);

                    // The second and later links with the same key join the first one's ArrayList,
                    // and bFound records that at least one repeat exists.
                    if (addrSubAddr[addrSub] != null)
                    {
                        bFound = true;
                        (addrSubAddr[addrSub] as ArrayList).Add(hli);
                    }
                    else
                    {
                        ArrayList indexArr = new ArrayList();
                        indexArr.Add(hli);
                        addrSubAddr[addrSub] = indexArr;
                    }

                }
                catch { }
            }

            // Groups come out in Hashtable order, not document order, but links inside a group
            // keep the order they were found; with two links to A and one to B, only the two A
            // entries are listed.
            if (bFound)
            {
                foreach (object lst in addrSubAddr.Values)
                {
                    ArrayList indexArr = lst as ArrayList;
                    // The hyperlink is repeated
                    if (indexArr.Count > 1)
                    {
                        foreach (HyperLinkInfo hli in indexArr)
                        {
                            // listIndex stores where the entry landed in the list box.
                            hli.listIndex = lsthyperlinks.Items.Add(hli);
                        }
                    }
                }
            }

            // The message text doubles as a flag: it is non-empty only when repeats were listed,
            // and Activate reads it to decide whether to stop.
            if (lsthyperlinks.Items.Count > 0)
            {
                rtbMessage.Text = ResourceManager.GetString("MSG_MULTI_HYPERLINK");
                HideMessage();
            }
            else
            {
                ShowMessage(ResourceManager.GetString("MSG_NO_REPEATIVE_LINK"));
                rtbMessage.Text = "";
            }

            // Fill the control inherited from the base class.
            lstData = lsthyperlinks;

            // Runs after lstData is assigned, because the base works through that list.
            SelectCurrentTask();
        }

        /// <summary>
        /// With nothing selected it picks the first entry, otherwise it advances one entry; it
        /// returns false on an empty list or at the last entry.
        /// </summary>
        public override bool NextTask()
        {
            if (lsthyperlinks.Items.Count > 0)
            {
                if (lsthyperlinks.SelectedItem == null)
                {
                    lsthyperlinks.SelectedIndex = 0;
                    return true;
                }
                else if (lsthyperlinks.SelectedIndex < lsthyperlinks.Items.Count - 1)
                {
                    lsthyperlinks.SelectedIndex++;
                    return true;
                }
            }
            return false;
        }

        public override bool PreviousTask()
        {
            // SelectedIndex is -1 with nothing selected and 0 at the top, and both end backward
            // navigation.
            if (lsthyperlinks.SelectedIndex <= 0) return false;
            lsthyperlinks.SelectedIndex--;
            return true;
        }

        #endregion

        #region VerifierBase members

        /// <summary>
        /// AlwaysSkip never stops and AlwaysStop always does; otherwise it stops only if the
        /// message text is non-empty. Without a reload that text is whatever the last load or the
        /// designer left.
        /// </summary>
        public override bool Activate(bool reloadData)
        {
            Visible = true;
            if (reloadData) LoadData();

            if (BrowseMode == VerifierBrowseMode.AlwaysSkip)
                return false;
            else if (BrowseMode == VerifierBrowseMode.AlwaysStop)
                return true;
            else
                return (rtbMessage.Text != "");
        }

        /// <summary>
        /// Every change is saved straight away, so it persists across sessions.
        /// </summary>
        public override VerifierBrowseMode BrowseMode
        {
            get
            {
                return Properties.Settings.Default.BrowseMode;
            }
            set
            {
                Properties.Settings.Default.BrowseMode = value;
                Properties.Settings.Default.Save();
            }
        }

        public override bool IsApplicable
        {
            get
            {
                // With no Word window there is no document to check, whatever the mode.
                if (WordConverter.WWin == null)
                    return false;
                else if (BrowseMode == VerifierBrowseMode.AlwaysStop)
                    return true;
                else if (BrowseMode == VerifierBrowseMode.AlwaysSkip)
                    return false;
                else
                {
                    // Only-If-Applicable

                    bool bFound = false;
                    int length = WordConverter.WDoc.Hyperlinks.Count;
                    if (length > 0)
                    {
                        // _exist is set whenever the document has any hyperlink, even if none
                        // repeat.
                        _exist = true;
                        Hashtable addrSubAddr = new Hashtable();
                        // This clears the displayed list without refilling it; LoadData rebuilds
                        // it.
                        lsthyperlinks.Items.Clear();

                        IEnumerator hyperlinks = WordConverter.WDoc.Hyperlinks.GetEnumerator();
                        while (hyperlinks.MoveNext())
                        {
                          Word.Hyperlink link = hyperlinks.Current as Word.Hyperlink;
                          try
                          {
                            if ((link == null) || ((link.Type == 0) && (String.IsNullOrEmpty(link.Range.Text))))
                              continue;

                            HyperLinkInfo hli = new HyperLinkInfo(link, xCheckPoint, null);

                            string addrSub = (string.IsNullOrEmpty(link.SubAddress)) ? link.Address : string.Format("{0}#{1}", link.Address, link.SubAddress);

                            // One repeated key is enough to answer, so the scan stops here.
                            if (addrSubAddr[addrSub] != null)
                            {
                              bFound = true;
                              break;
                            }
                            else
                            {
                              // The value is only a marker that the key has been seen.
                              addrSubAddr[addrSub] = 1;
                            }
                          }
                          catch { }
                        }
                    }
                    return bFound;
                }
            }
        }

        #region Property Grid

        public override void LoadSetting()
        {
            // Exposes BrowseMode in the settings grid under the navigation category.
            Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE"), "BrowseMode", typeof(VerifierBrowseMode), ResourceManager.GetString("SETTING_CAT_NAV"), ResourceManager.GetString("SETTING_BROWS_MODE_DESC"), !Globals.IsProfessional));
        }

        protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
        {
            // The property's InternalName, "BrowseMode" here, is used as the key into the stored
            // settings.
            e.Value = Properties.Settings.Default[e.Property.InternalName];
        }

        protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
        {
            // Saving right after the write keeps the grid and the stored setting in step.
            Properties.Settings.Default[e.Property.InternalName] = e.Value;
            Properties.Settings.Default.Save();
        }

        #endregion Property Grid

        #endregion VerifierBase members

    }
}
