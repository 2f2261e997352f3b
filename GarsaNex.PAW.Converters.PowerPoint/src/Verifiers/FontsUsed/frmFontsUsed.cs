/*
 * Lists the fonts in the open PowerPoint presentation that are not on the comma-separated
 * recommended list held in user settings, working as a verifier plugin. LoadFontsInfo walks every
 * slide and shape through PowerPointConverter.PPWin and adds each new offending font once to
 * lstFonts. LoadData runs that scan in full, while IsApplicable runs it in detect-only mode, which
 * stops at the first hit. The browse mode and the settings grid both read and write
 * Settings.Default and save at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GarsaNex.PAW.Common;
using Microsoft.Office.Interop.PowerPoint;

namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.FontsUsed
{
    [Plugin(PluginType.Verifier)]
    public partial class frmFontsUsed : VerifierBase
    {
        public frmFontsUsed()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Treats a font as acceptable when it is empty, listed exactly, already recorded in fonts,
        /// or overlaps a listed name by substring in either direction; with the default list,
        /// "Arial Narrow" contains "Arial" and so passes. Returning true for fonts already recorded
        /// keeps LoadFontsInfo from adding a font twice.
        /// </summary>
        private bool IsRecommendedFont(string fontName, string[] recommendedFonts, Dictionary<string, bool> fonts)
        {
            if (string.IsNullOrEmpty(fontName))
                return true;

            if (Array.IndexOf(recommendedFonts, fontName) == -1 && !fonts.ContainsKey(fontName))
            {
                foreach (string recommededFont in recommendedFonts)
                {
                    if (fontName.Contains(recommededFont) || recommededFont.Contains(fontName))
                        return true;
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rebuilds lstFonts from scratch and returns whether it ended with any entries. With
        /// detectOnly it returns true at the first offending font, leaving that single font in the
        /// list and skipping SelectCurrentTask, though the finally block still clears the progress
        /// status and busy state. An exception is logged and reported, and the result then reflects
        /// only the fonts added before it.
        /// </summary>
        private bool LoadFontsInfo(bool detectOnly=false)
        {
            try
            {
                Globals.BusyEvent(true);
                try
                {
                    lstData = lstFonts;
                    lstData.Items.Clear();

                    // Office collections here are indexed from 1, so the loops run from 1 to Count
                    // inclusive.
                    int slideCount = PowerPointConverter.PPWin.Presentation.Slides.Count;
                    string[] recommendedFonts = Verifiers.FontsUsed.Properties.Settings.Default.RecommendedFonts.Split(new char[] { ','});
                    Dictionary<string, bool> fonts = new Dictionary<string, bool>();
                    for (int i = 1; i <= slideCount; i++)
                    {
                        var slide = default(Slide);
                        // Reports progress once per slide; for slide 3 of 10 it passes 3 and 10.
                        Globals.StatusEvent((float)(i), slideCount, ResourceManager.GetString("MSG_LOADING_USED_FONT_INFO"));
                        slide = PowerPointConverter.PPWin.Presentation.Slides[i];
                        int shapeCount = slide.Shapes.Count;
                        for (int j = 1; j <= shapeCount; j++)
                        {
                            var shape = slide.Shapes[j];
                            // Hidden shapes and shapes without text are skipped because they
                            // contribute no visible fonts.
                            if (shape.Visible == Microsoft.Office.Core.MsoTriState.msoFalse)
                                continue;
                            if (shape.TextFrame.HasText != Microsoft.Office.Core.MsoTriState.msoTrue)
                                continue;

                            string fontName = shape.TextFrame.TextRange.Font.Name;
                            if (string.IsNullOrEmpty(fontName))
                            {
                                //One or more characters in the text have a different font.
                                //Examine all characters.
                                for (int k = 1; k < shape.TextFrame.TextRange.Length; k++)
                                {
                                    fontName = shape.TextFrame.TextRange.Characters(k, 1).Font.Name;
                                    // Per-character fonts are matched against the list exactly,
                                    // without the substring matching that IsRecommendedFont
                                    // applies to whole-shape fonts.
                                    if (!string.IsNullOrEmpty(fontName) && Array.IndexOf(recommendedFonts, fontName) == -1 && !fonts.ContainsKey(fontName))
                                    {
                                        lstData.Items.Add(fontName);
                                        // Recording the font keeps later shapes and characters
                                        // from listing it again.
                                        fonts[fontName] = true;
                                        if (detectOnly)
                                            return true;
                                    }
                                }
                            }
                            else if (!IsRecommendedFont(fontName, recommendedFonts, fonts))
                            {
                                lstData.Items.Add(fontName);
                                fonts[fontName] = true;
                                if (detectOnly)
                                    return true;
                            }
                        }

                    }
                }
                catch (Exception ex)
                {
                    ErrorLogger.LogException(ex);
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                SelectCurrentTask();
            }
            finally
            {
                Globals.StatusEvent(-1, -1, null);
                Globals.BusyEvent(false);
            }
            return lstData.Items.Count > 0;
        }

        public override void LoadData()
        {
            LoadFontsInfo();
        }

        /// <summary>
        /// Returns false only when the browse mode is Never; every other mode returns true, after
        /// an optional reload.
        /// </summary>
        public override bool Activate(bool reloadData)
        {
            //The control must be set to Visible = true here
            //even when autohide is off; otherwise it will
            //fail to appear in the navigation pane.
            this.Visible = true;

            if (this.BrowseMode == VerifierBrowseMode.Never)
                return false;

            if (reloadData)
                LoadData();

            switch (this.BrowseMode)
            {
                case VerifierBrowseMode.Always:
                    return true;
                default:
                    return true;
            }
        }

        public override VerifierBrowseMode BrowseMode
        {
            get
            {
                return Verifiers.FontsUsed.Properties.Settings.Default.BrowseMode;
            }
            set
            {
                // Setting the mode saves the settings immediately, so the choice persists.
                Verifiers.FontsUsed.Properties.Settings.Default.BrowseMode = value;
                Verifiers.FontsUsed.Properties.Settings.Default.Save();
            }
        }

        public override bool IsApplicable
        {
            get
            {
                if (PowerPointConverter.PPWin == null)
                    return false;

                // OnlyIfApplicable, and any mode not listed, trigger a detect-only scan, which
                // also clears lstFonts and refills it with at most one font.
                switch (this.BrowseMode)
                {
                    case VerifierBrowseMode.OnlyIfApplicable:
                        return LoadFontsInfo(true);
                    case VerifierBrowseMode.Always:
                        return true;
                    case VerifierBrowseMode.Never:
                        return false;
                }
                return LoadFontsInfo(true);
            }
        }

        public override void LoadSetting()
        {
            // The internal name "BrowseMode" must match the settings property, because
            // GetSettingValue and SetSettingValue index Settings.Default by it.
            Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE"), "BrowseMode", typeof(VerifierBrowseMode), ResourceManager.GetString("SETTING_CAT_NAV"), ResourceManager.GetString("SETTING_BROWS_MODE_DESC"), !Globals.IsProfessional));
        }

        protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
        {
            // We also use some custom code to retrieve property values.
            e.Value = Verifiers.FontsUsed.Properties.Settings.Default[e.Property.InternalName];
        }

        protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
        {
            // This code is used to set the value of a custom property.
            Verifiers.FontsUsed.Properties.Settings.Default[e.Property.InternalName] = e.Value;
            // Saved on each change, as with the BrowseMode setter.
            Verifiers.FontsUsed.Properties.Settings.Default.Save();
        }
    }
}
