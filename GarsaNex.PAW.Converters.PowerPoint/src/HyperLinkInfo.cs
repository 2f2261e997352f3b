/*
 * Collects the hyperlinks of the active presentation into HyperLinkInfo entries and exposes
 * per-link metadata. GetHyperLinks walks every slide, skips hidden shapes and splits tables into
 * cell shapes. It hands each shape to AddHyperlinksFromShape, which adds either one whole-shape
 * link or one entry per qualifying link action on each text line. Each entry keeps the slide,
 * shape and text range it came from. Alt text, language and the validated flag go through
 * GetAttValue and SetAttValue with that location, and Select uses the same location to highlight
 * the link.
 */
using System;
using System.Windows.Forms;

using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;

using System.Xml;
using GarsaNex.PAW.Common;
using Exception = System.Exception;

namespace GarsaNex.PAW.Converters.PowerPoint
{
    public class HyperLinkInfo : VerifiableHyperLink
    {
        #region Data Members

        public Hyperlink hyperLink;

        /// <summary>
        /// These three fields locate the link: run is the text line that holds it, or null for a
        /// link on the whole shape; the metadata calls and Select pass them along.
        /// </summary>
        Slide slide;
        Shape parentShape;
        TextRange run;

        public int ListIndex { get; set; }

        /// <summary>
        /// Select gives keyboard focus back to this list box after highlighting the link, so set it
        /// before calling Select; when it is null, the resulting exception is caught and logged.
        /// </summary>
        public ListBox ListBox { get; set; }

        private bool DisplayText { get; set; }
        #endregion

        #region Constructors

        public HyperLinkInfo(Hyperlink hl, Slide slide, Shape parentShape, TextRange run, bool displayText = false)
        {
            DisplayText = displayText;
            hyperLink = hl;
            this.slide = slide;
            this.parentShape = parentShape;
            this.run = run;

            // A default alt text is written only when none is stored yet, so a value entered
            // earlier survives re-creating the entry.
            if (AltText == null || AltText == "")
            {
                try
                {
                    // Shape links have no text of their own, so the address is used, or the
                    // sub-address when the address is empty.
                    if (hl.Type == MsoHyperlinkType.msoHyperlinkShape || hl.Type == MsoHyperlinkType.msoHyperlinkInlineShape)
                        AltText = string.IsNullOrEmpty(hl.Address) ? hl.SubAddress : hl.Address;
                    else
                    {
                        // A non-null TextToDisplay is used as is; when it is null, the comparison
                        // with "" is true, so the line's own text is used instead.
                        AltText = hl.TextToDisplay ?? (hl.TextToDisplay != "" ? run.Text : hl.TextToDisplay);
                    }
                }
                catch
                {
                    AltText = "";
                }
            }
        }

        #endregion

        #region Overrides and Hyperlink Properties

        /// <summary>
        /// The result is computed once and cached through the base class's bBroken and bBrokenSet;
        /// assigning the property fixes the value without any check.
        /// </summary>
        public override bool IsBroken
        {
            get
            {
                if (bBrokenSet) return bBroken;

                // Only a null address takes the local branch; an empty-string address still goes
                // to the URL check.
                if (hyperLink.Address != null)
                {
                    string errorString = String.Empty;
                    IsBroken = IsURLBrokenLink(hyperLink.Address, ref errorString);
                }
                else
                {
                    string errorString = String.Empty;
                    // IsLocalDestinationBrokenLink is overridden below to return false, so a link
                    // with a null address always reports as not broken.
                    IsBroken = IsLocalDestinationBrokenLink(hyperLink.SubAddress, ref errorString);
                }

                return bBroken;
            }
            set
            {
                bBroken = value;
                bBrokenSet = true;
            }
        }

        protected override bool IsLocalDestinationBrokenLink(string url, ref string errorString)
        {
            return false;
        }

        public override string ToString()
        {
            try
            {
                //if display text is true return
                //the text of the link instead of the URL.
                if (DisplayText)
                {
                    if(hyperLink.Type==MsoHyperlinkType.msoHyperlinkShape || hyperLink.Type == MsoHyperlinkType.msoHyperlinkInlineShape)
                        return ResourceManager.GetString("DIALOG_LINK_NO_DISPLAY_TEXT");
                    return hyperLink.TextToDisplay;
                }

                string u = null;
                // Create formatted hyperlink with sub address
                if (!string.IsNullOrWhiteSpace(hyperLink.Address))
                {
                    u = hyperLink.Address;
                    if (!string.IsNullOrWhiteSpace(hyperLink.SubAddress))
                        u = u + "#" + hyperLink.SubAddress;
                }


                // With no usable address, the display text is returned, or an empty string if that
                // is null too; a failure reading the COM properties also yields "".
                return u ?? (hyperLink.TextToDisplay ?? string.Empty);
            }
            catch { }

            return "";
        }

        #endregion

        #region Public Functions

        public void Select()
        {
            // Highlighting happens only when screen reader mode is not No; otherwise the call does
            // nothing.
            if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.No) return;

            try
            {
                slide.Select();
                if (run == null)
                {
                    parentShape.Select(MsoTriState.msoTrue);
                }
                else
                {
                    run.Select();
                }
                ListBox.Focus();
            }
            catch (Exception e)
            {
                ErrorLogger.LogException(e);
            }
        }

        #endregion

        #region Properties

        public string AltText
        {
            get
            {
                return (hyperLink.GetAttValue(slide, parentShape, run, enMetaTags.Alt));
            }

            set
            {
                 hyperLink.SetAttValue(slide, parentShape, run, enMetaTags.Alt, value);
            }
        }

        public string Language
        {
            get
            {
                return (hyperLink.GetAttValue(slide, parentShape, run, enMetaTags.Lang));
            }

            set
            {
                hyperLink.SetAttValue(slide, parentShape, run, enMetaTags.Lang, value);
                // The part after the first hyphen is stored as the PDF language: "en-US" gives
                // "US"; with no hyphen, IndexOf returns -1, so the whole value, such as "en", is
                // kept.
                var lang = value.Substring(value.IndexOf("-") + 1);
                hyperLink.SetAttValue(slide, parentShape, run, enMetaTags.PDFLanguage, lang);
            }
        }

        public string Lang
        {
            get
            {
                return (hyperLink.GetAttValue(slide, parentShape, run, enMetaTags.PDFLanguage));
            }
        }


        public bool Validated
        {
            get
            {
                // Only the exact stored string "yes" reads as true; "no", a missing value or any
                // other text reads as false.
                return (hyperLink.GetAttValue(slide, parentShape, run, enMetaTags.Validated) == "yes");
            }

        set
            {
                hyperLink.SetAttValue(slide, parentShape, run, enMetaTags.Validated, value ? "yes" : "no");
            }
        }

        #endregion

        #region Static Utility

        /// <summary>
        /// True when any action setting of the shape is a hyperlink or a jump to the first, last,
        /// next or previous slide; a failure reading the settings yields false.
        /// </summary>
        public static bool IsHyperLink(Shape shape)
        {
            try
            {
                foreach (ActionSetting ah in shape.ActionSettings)
                {
                    if (ah.Action == PpActionType.ppActionHyperlink ||
                        ah.Action == PpActionType.ppActionFirstSlide ||
                        ah.Action == PpActionType.ppActionLastSlide ||
                        ah.Action == PpActionType.ppActionNextSlide ||
                        ah.Action == PpActionType.ppActionPreviousSlide)
                    {
                        return true;
                    }
                }
            }
            catch (Exception) { }

            return false;
        }

        public static void AddHyperlinksFromShape(Slide slide, Shape shape, bool dispalyText, ref System.Collections.Generic.List<HyperLinkInfo> result)
        {
            #region Check Whole Shape...Exit if it is a whole shape hyperlink

            try
            {
                // A click hyperlink with an address or sub-address covers the whole shape, so it
                // is added with a null run and the text is not scanned; any failure in this check
                // falls through to the text scan.
                if (!String.IsNullOrWhiteSpace(shape.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.Address) || !String.IsNullOrWhiteSpace(shape.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.SubAddress))
                {
                    result.Add(new HyperLinkInfo(shape.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink, slide, shape, null, dispalyText));
                    return;
                }
            }
            catch { }

            #endregion

            // Any exception ends the whole text scan silently; entries already added stay in the
            // result.
            try
            {
                // Paragraphs, runs and lines are requested by rising index until a range starts
                // where the previous one did, which is how each loop detects it has passed the
                // last item.
                int ParIndex = 1, lastParStart = 0;

                while (shape.HasTextFrame != MsoTriState.msoFalse)
                {
                    #region Loop through all paragraphs

                    TextRange par = shape.TextFrame.TextRange.Paragraphs(ParIndex++, 1);
                    // The start check also ends the scan on a shape with no text, where
                    // every paragraph starts at the same position.
                    if (par.Start == lastParStart)
                        break;
                    lastParStart = par.Start;

                    int RunIndex = 1, lastRunStart = 0;
                    while (true)
                    {
                        TextRange run = par.Runs(RunIndex++, -1);
                        if (run.Start == lastRunStart)
                            break;

                        lastRunStart = run.Start;
                        int LineIndex = 1, LastLineStart = 0;
                        while (true)
                        {
                            TextRange line = run.Lines(LineIndex++, -1);
                            if (line.Start == LastLineStart)
                                break;

                            LastLineStart = line.Start;
                            if (line.Length > 0)
                            {
                                // Empty and whitespace-only lines are skipped, so a link action on
                                // blank text is never listed.
                                if (line.Text.Trim().Length > 0)
                                {
                                    // Each qualifying action setting of the line adds its own
                                    // entry, so one line can give more than one entry.
                                    foreach (ActionSetting ah in line.ActionSettings)
                                    {
                                        if (ah.Action == PpActionType.ppActionHyperlink ||
                                            ah.Action == PpActionType.ppActionFirstSlide ||
                                            ah.Action == PpActionType.ppActionLastSlide ||
                                            ah.Action == PpActionType.ppActionNextSlide ||
                                            ah.Action == PpActionType.ppActionPreviousSlide)
                                        {
                                            Hyperlink hl = ah.Hyperlink;
                                            if (hl != null)
                                                result.Add(new HyperLinkInfo(hl, slide, shape, line, dispalyText));
                                        }
                                    }
                                }
                            }
                        }
                    }

                    #endregion
                }
            }
            catch { }
        }

        public static System.Collections.Generic.List<HyperLinkInfo> GetHyperLinks(bool dispalyText)
        {
            System.Collections.Generic.List<HyperLinkInfo> list = new System.Collections.Generic.List<HyperLinkInfo>();

            // Look thru all visible shapes in all slides for hyperlinks
            var slidesCount_ = PowerPointConverter.PPWin.Presentation.Slides.Count;
            for (int i = 1; i <= slidesCount_; i++)
            {
                Slide slide = null;
                slide = PowerPointConverter.PPWin.Presentation.Slides[i];
                foreach (Shape shape in slide.Shapes)
                {
                    if (shape.Visible == MsoTriState.msoFalse)
                    {
                        continue;
                    }
                    // A table is scanned cell by cell, row by row, through each cell's own shape;
                    // the table shape itself is not passed on.
                    if (shape.HasTable == MsoTriState.msoTrue)
                    {
                        for (int rowNdx = 1; rowNdx <= shape.Table.Rows.Count; rowNdx++)
                        {
                            for (int colNdx = 1; colNdx <= shape.Table.Columns.Count; colNdx++)
                            {
                                Cell cell = shape.Table.Cell(rowNdx, colNdx);
                                AddHyperlinksFromShape(slide, cell.Shape, dispalyText, ref list);
                            }
                        }
                    }
                    else
                    {
                        AddHyperlinksFromShape(slide, shape, dispalyText, ref list);
                    }
                }
            }

            return list;
        }

        #endregion
    }
}
