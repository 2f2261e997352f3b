/*
 * Lists the slides of the open PowerPoint presentation that contain color, as a verifier pane
 * built on VerifierBase, and lets the user step through them. LoadData walks every slide and shape
 * through the Interop object model. It adds a SlideInfo for a slide at its first shape that is a
 * chart, table or image, or that has colored text or a visible colored line. Selecting a list
 * entry selects that slide in PowerPoint, NextTask and PreviousTask move the list selection, and
 * the BrowseMode user setting decides what Activate and IsApplicable report. The Show Filter
 * button opens a UseColorFilter in grayscale mode.
 */
using System;
using System.Linq;
using System.Text;
using GarsaNex.PAW.Common;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Core;
using System.Windows.Forms;
using GarsaNex.PAW.Converters.PowerPoint.Verifiers.UseColor.Properties;
using System.Drawing;
using DocumentFormat.OpenXml;
using MSOShape = Microsoft.Office.Interop.PowerPoint.Shape;


namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.UseColor
{
    [Plugin(PluginType.Verifier)]
    public partial class frmUseColor : VerifierBase
    {
        public frmUseColor()
            : base()
        {
            base.InitializeComponent();
            this.InitializeComponent();
            this.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Averages R, G and B over the rectangle starting at (startX, startY), with integer
        /// division truncating: pixels (10,20,30) and (20,40,61) give sums 30, 60, 91 and the color
        /// (15,30,45). Alpha is always 255. A width or height of zero or less leaves cnt at 0, so
        /// the division throws. A rectangle reaching past the bitmap makes GetPixel throw.
        /// </summary>
        public static System.Drawing.Color GetDominantColor(Bitmap bitmap, int startX, int startY, int width, int height)
        {
            int bitmapWidth = bitmap.Width;
            int bitmapHeight = bitmap.Height;

            // color count for each pixel
            int R = 0;
            int G = 0;
            int B = 0;
            // pixel count
            int cnt = 0;

            for (int x = startX; x < startX + width; x++)
            {
                for (int y = startY; y < startY + height; y++)
                {
                    Color pixel = bitmap.GetPixel(x, y);
                    R = R + Convert.ToInt32(pixel.R);
                    G = G + Convert.ToInt32(pixel.G);
                    B = B + Convert.ToInt32(pixel.B);
                    cnt++;
                }
            }
            // calculate average
            R = R / cnt;
            G = G / cnt;
            B = B / cnt;

            return Color.FromArgb(255, (byte)R, (byte)G, (byte)B);
        }

        /// <summary>
        /// Rebuilds the list from scratch, and lstData hands the list box to the base class. The
        /// status reset and BusyEvent(false) sit in finally, so they run even when the scan throws.
        /// </summary>
        public override void LoadData()
        {
            lstPages.Items.Clear();
            this.lstData = this.lstPages;
            this.label1.Text =  "Slides with Color:";
            try
            {
                Globals.BusyEvent(true);
                lstPages.Sorted = false;
                // Interop collections are 1-based, so slides and shapes run from 1 to Count
                // inclusive.
                int slideCount = PowerPointConverter.PPWin.Presentation.Slides.Count;
                for (int i = 1; i <= slideCount; i++)
                {
                    Globals.StatusEvent(i, slideCount, ResourceManager.GetString("MSG_ANALYZING_COLOR_USAGES"));
                    Slide slide = null;
                    try
                    {
                        // A slide that cannot be fetched is skipped without being listed.
                        slide = PowerPointConverter.PPWin.Presentation.Slides[i];
                    }
                    catch
                    {
                        continue;
                    }
                    if (slide != null)
                    {
                        int shapeCount = slide.Shapes.Count;
                        for (int si = 1; si <= shapeCount; si++)
                        {
                            // Ignore hidden shapes
                            try
                            {
                                MSOShape shape = slide.Shapes[si];
                                // Any exception from a shape skips just that shape, and shapes
                                // marked invisible are skipped too. Each break below ends the
                                // shape loop, so a slide is added at most once, at its first
                                // qualifying shape.
                                if (shape == null || shape.Visible == MsoTriState.msoFalse)
                                    continue;
                                if (shape.HasChart == MsoTriState.msoTrue || shape.HasTable == MsoTriState.msoTrue)
                                {
                                    lstPages.Items.Add(new SlideInfo(slide, i));
                                    break;
                                }
                                else if (shape.HasTextFrame == MsoTriState.msoTrue && IsColored(shape.TextFrame.TextRange.Font.Color.RGB))
                                {
                                    lstPages.Items.Add(new SlideInfo(slide, i));
                                    break;
                                }
                                else
                                {
                                    // Reading the line color can throw, so this test has its own
                                    // try. A failure falls through to the image and table check.
                                    try
                                    {
                                        // This property would return 1234567 if shape had no line (usually PICTURE shapes)
                                        if (IsColored(shape.Line.ForeColor.RGB) && shape.Line.Visible == MsoTriState.msoTrue)
                                        {
                                            lstPages.Items.Add(new SlideInfo(slide, i));
                                            break;
                                        }
                                    }
                                    catch { }

                                    // Images and tables count whatever their colors.
                                    if ((PPUtility.IsImage(shape) || PPUtility.IsTable(shape)))
                                    {
                                        lstPages.Items.Add(new SlideInfo(slide, i));
                                        break;
                                    }
                                }

                            }
                            catch { }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
            }
            finally
            {
                Globals.StatusEvent(-1, -1, null);
                Globals.BusyEvent(false);
            }

            // An empty result shows the no-colors message. Otherwise the message is hidden and the
            // first slide is selected, which through SelectedIndexChanged also selects it in
            // PowerPoint.
            if (lstPages.Items.Count == 0)
            {
                ShowMessage(ResourceManager.GetString("MSG_NO_COLORS_FOUND"));
            }
            else
                HideMessage();

            if (lstPages.Items.Count > 0 && lstPages.Items[0] != null)
                lstPages.SelectedItem = lstPages.Items[0];
            SelectCurrentTask();
        }

        /// <summary>
        /// Pairs an Interop slide with its 1-based position at load time. ToString reads the live
        /// SlideIndex rather than index, so the label follows slides reordered after loading, and
        /// it falls back to "Slide" if that call throws.
        /// </summary>
        private class SlideInfo
        {
            public Slide slide;
            public int index;
            public SlideInfo(Slide slide, int index)
            {
                this.slide = slide;
                this.index = index;
            }

            public override string ToString()
            {
                try
                {
                    int i = slide.SlideIndex;
                    return "Slide " + i.ToString();
                }
                catch { return "Slide"; }
            }
        }

        /// <summary>
        /// Color.FromArgb(int) takes the top byte as alpha, so a value counts as colored if that
        /// byte is nonzero or its low three bytes differ. 0x00808080 (equal bytes, top byte 0) is
        /// not colored, while 0x000000FF is.
        /// </summary>
        bool IsColored(int rgb)
        {
            System.Drawing.Color color = System.Drawing.Color.FromArgb(rgb);
            return color.B != color.R || color.R != color.G || color.A > 0;
        }

        /// <summary>
        /// Records the selection as the current task and selects the slide in PowerPoint.
        /// RestoreFocus is in finally, so focus is restored even when Select throws. A null
        /// selection makes the cast yield null and ends up in that same catch.
        /// </summary>
        private void lstStyles_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                CurrentTaskNo = lstPages.SelectedIndex;

                SaveFocus();
                try
                {
                    (lstPages.SelectedItem as SlideInfo).slide.Select();
                }
                catch (Exception ex)
                {
                    ErrorLogger.LogException(ex);
                }
                finally
                {
                    RestoreFocus();
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
            }
        }

        /// <summary>
        /// With no selection the first entry is chosen; otherwise the selection advances until the
        /// last entry. With 3 entries and index 2 selected, nothing changes and false is returned.
        /// </summary>
        public override bool NextTask()
        {
            if (lstPages.Items.Count > 0)
            {
                if (lstPages.SelectedItem == null)
                {
                    lstPages.SelectedIndex = 0;
                    return true;
                }
                else if (lstPages.SelectedIndex < lstPages.Items.Count - 1)
                {
                    lstPages.SelectedIndex++;
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Returns false at index 0 or with no selection (-1).
        /// </summary>
        public override bool PreviousTask()
        {
            if (lstPages.SelectedIndex > 0)
            {
                lstPages.SelectedIndex--;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// With reloadData false the existing list is kept. BrowseMode Never and Always fix the
        /// result; any other mode, including the OnlyIfApplicable default, returns whether any
        /// slide was listed.
        /// </summary>
        public override bool Activate(bool reloadData)
        {
            SaveFocus();
            this.Visible = true;
            if (reloadData)
                LoadData();
            RestoreFocus();
            if (BrowseMode == VerifierBrowseMode.Never)
                return false;
            else if (BrowseMode == VerifierBrowseMode.Always)
                return true;
            else
                return lstPages.Items.Count > 0;
        }


        public override bool Deactivate()
        {
            this.Visible = false;
            return true;
        }

        /// <summary>
        /// Backed by the user-scoped setting, and every assignment is saved at once.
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


        /// <summary>
        /// Returns false with no PowerPoint window. In any mode other than Always or Never, this
        /// getter runs a full LoadData, so reading it rescans the presentation and replaces the
        /// list.
        /// </summary>
        public override bool IsApplicable
        {
            get
            {
                if (PowerPointConverter.PPWin == null)
                    return false;

                if (BrowseMode == VerifierBrowseMode.Always)
                    return true;
                else if (BrowseMode == VerifierBrowseMode.Never)
                    return false;
                else
                {
                    LoadData();
                    return lstPages.Items.Count > 0;
                }
            }
        }

        /// <summary>
        /// "BrowseMode" is the internal name that GetSettingValue and SetSettingValue use as the
        /// settings key, so it must match the property in Settings.
        /// </summary>
        public override void LoadSetting()
        {
            Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE"), "BrowseMode", typeof(VerifierBrowseMode), ResourceManager.GetString("SETTING_CAT_NAV"), ResourceManager.GetString("SETTING_BROWS_MODE_DESC"), !Globals.IsProfessional));
        }

        protected override void GetSettingValue(Object sender, PropertySpecEventArgs e)
        {
            e.Value = Properties.Settings.Default[e.Property.InternalName];
        }

        /// <summary>
        /// Writes are saved immediately, like the BrowseMode setter.
        /// </summary>
        protected override void SetSettingValue(Object sender, PropertySpecEventArgs e)
        {
            Properties.Settings.Default[e.Property.InternalName] = e.Value;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Shows the filter modeless in grayscale mode; closing it returns focus to this button
        /// through filter_FormClosed.
        /// </summary>
        public void btnShowFilter_Click(object sender, EventArgs e)
        {
            UseColorFilter filter = new UseColorFilter();
            filter.FormClosed += new FormClosedEventHandler(filter_FormClosed);
            filter.FiletrType = UseColorFilter.enFilterType.GrayScale;
            filter.Show();
        }

        private void filter_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.btnShowFilter != null)
            {
                this.btnShowFilter.Focus();
                this.btnShowFilter.Select();
            }
        }
    }
}
