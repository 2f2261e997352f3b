using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using GarsaNex.PAW.Common;
using TaggedObject = System.Object;

namespace GarsaNex.PAW.Converters.Word.CommonClasses
{
    /// <summary>
    /// HyperLink class which will house all the HyperLink related 
    /// information from the DOM, including the address, whether or not
    /// it is broken, and display text.  Like HTML Image, this class will
    /// call up Word's HyperLink validation to determine if the link is broken
    /// </summary>
    public class HyperLinkInfo : VerifiableHyperLink
    {
        // Public member variables and properties
        public object HyperLink;

        // Private member variables
        private Microsoft.Office.Interop.Word.Hyperlink hyperLink;
        private Endnote endNote;
        private Footnote footNote;
        private XmlNode xCheckpoint;
        public int listIndex;
        private object oMissing = System.Reflection.Missing.Value;
        private ListBox parentList;

        /// <summary>
        /// Constructor to store the Hyperlink, Endnote or Footnote that corresponds to this HyperLink
        /// </summary>
        /// <param name="hyperLink">The hyperlink, endnote or footnote to store.</param>
        /// <param name="xCheckpoint">The checkpoint node.</param>
        /// <param name="list">The parent list.</param>
        public HyperLinkInfo(object hyperLink, XmlNode xCheckpoint, ListBox list)
        {
            // Any other object type leaves all three fields null, and DisplayText then reaches
            // footNote without a check.
            if (hyperLink is Microsoft.Office.Interop.Word.Hyperlink)
                this.hyperLink = hyperLink as Microsoft.Office.Interop.Word.Hyperlink;
            else if (hyperLink is Endnote)
                this.endNote = hyperLink as Endnote;
            else if (hyperLink is Footnote)
                this.footNote = hyperLink as Footnote;

            parentList = list;
            this.xCheckpoint = xCheckpoint;
            HyperLink = hyperLink;

            //Set the meta att only when it not set. Warning, if you change alt text after this point, it will not get saved to meta att
            var metaAtt = (hyperLink as TaggedObject).GetMetaAtt(enMetaTags.ALTTEXT);
            // The tag is written only when it is missing, so alt text changed after construction
            // is not copied into it.
            if (metaAtt == null || metaAtt == "")
            {
                if (this.hyperLink != null)
                {
                    (hyperLink as TaggedObject).SetMetaAtt(enMetaTags.ALTTEXT, DisplayText);
                }
                else
                {
                    (hyperLink as TaggedObject).SetMetaAtt(enMetaTags.ALTTEXT, endNote != null ? endNote.Range.Text : footNote.Range.Text);
                }
            }
        }

        public override bool IsBroken
        {
            get
            {
                if (bBrokenSet) return bBroken;
                if (hyperLink != null)
                {
                    // A null Address means the link targets a location inside the document, which
                    // is checked through SubAddress.
                    if (hyperLink.Address != null)
                    {
                        string errorString = string.Empty;
                        IsBroken = base.IsURLBrokenLink(hyperLink.Address, ref errorString);
                    }
                    else
                    {
                        string errorString = string.Empty;
                        IsBroken = IsLocalDestinationBrokenLink(hyperLink.SubAddress, ref errorString);
                    }
                }
                return bBroken;
            }
            set
            {
                bBroken = value;
                bBrokenSet = true;
            }
        }

        /// <summary>
        /// The address of the hyperlink
        /// </summary>
        public string Address
        {
            get
            {
                try
                {
                    if (hyperLink != null)
                    {
                        if (hyperLink.Address != null)
                            return hyperLink.Address;
                        if (hyperLink.SubAddress != null)
                            return hyperLink.SubAddress;
                    }
                }
                catch
                {
                    // Reading Address or SubAddress can throw through COM, so the link's range
                    // text is used as the fallback.
                    try
                    {
                        if (hyperLink != null)
                            return hyperLink.Range.Text;
                        else
                            return ResourceManager.GetString("MSG_HYPERLINK");
                    }
                    catch (Exception ex)
                    {
                        ErrorLogger.LogException(ex);
                    }
                }
                return ResourceManager.GetString("MSG_HYPERLINK");
            }
            set
            {
                if (hyperLink != null)
                    hyperLink.Address = value;
            }
        }

        /// <summary>
        /// Display text, this is teh same as what is displayed in the Word
        /// UI in wddialoginsertHyperlink as the DisplayText property.
        /// It may be MsoHyperLinkType.msoHyperlinkShape, .msoHyperlinkInlineShape, 
        /// or .msoHyperlinkRange.
        /// </summary>
        public string DisplayText
        {
            get
            {
                string displayText = string.Empty;
                if (hyperLink != null)
                {
                    // Shape links start with the placeholder, but non-empty text found below still
                    // replaces it.
                    if (hyperLink.Type == MsoHyperlinkType.msoHyperlinkShape ||
                        hyperLink.Type == MsoHyperlinkType.msoHyperlinkInlineShape)
                        displayText = ResourceManager.GetString("DIALOG_LINK_NO_DISPLAY_TEXT");

                    try
                    {
                        if (!String.IsNullOrWhiteSpace(hyperLink.TextToDisplay))
                        {
                            displayText = hyperLink.TextToDisplay;
                        }
                        else if (hyperLink.Range != null)
                        {
                            displayText = hyperLink.Range.Text;
                        }
                    }
                    catch (COMException )
                    {
                        if (!String.IsNullOrWhiteSpace(hyperLink.Name))
                            displayText = hyperLink.Name;
                    }

                    if (String.IsNullOrWhiteSpace(displayText))
                        displayText = ResourceManager.GetString("DIALOG_LINK_NO_DISPLAY_TEXT");
                }
                else
                {
                    if (endNote != null)
                    {
                        // Word supplies the note's numbering style, start and index, so the label
                        // matches the reference mark.
                        displayText = Taggable.GetNumbringText(endNote.Reference.EndnoteOptions.NumberStyle, endNote.Reference.EndnoteOptions.StartingNumber, endNote.Index);
                    }
                    else
                    {
                        try
                        {
                            displayText = Taggable.GetNumbringText(footNote.Reference.FootnoteOptions.NumberStyle, footNote.Reference.FootnoteOptions.StartingNumber, footNote.Index);
                        }
                        catch
                        {
                            displayText = ResourceManager.GetString("DIALOG_LINK_NO_DISPLAY_TEXT");
                        }
                    }
                }

                return displayText;
            }
        }

        /// <summary>
        /// Simply returns the display text for the toString() method.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return DisplayText;
        }

        /// <summary>
        /// Select the field in the Word content control
        /// </summary>
        public void Select()
        {
            // Moving the document selection happens only in screen reader mode; otherwise the list
            // entry is not selected either.
            if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.No)
                return;
            try
            {
                if (hyperLink != null)
                {
                    try
                    {
                        // Links in headers and footers are skipped, because selecting them would
                        // leave the main document view.
                        if (MSWordUtility.IsHeaderStory(hyperLink.Range) || MSWordUtility.IsFooterStory(hyperLink.Range))
                            return;
                    }
                    catch (COMException) { }


                    if (hyperLink.Type == MsoHyperlinkType.msoHyperlinkShape)
                    {
                        object o = true;
                        hyperLink.Shape.Select(ref o);
                        try
                        {
                            // Selecting the anchor first brings the shape's page into view before
                            // the scroll and the final selection.
                            hyperLink.Shape.Anchor.Select();
                            WordConverter.WWin.ScrollIntoView(hyperLink.Shape,ref o);
                            hyperLink.Shape.Select(ref oMissing);
                        }
                        catch { }
                    }
                    else if (hyperLink.Type == MsoHyperlinkType.msoHyperlinkRange)
                    {
                        hyperLink.Range.Select();
                    }
                }
                else
                {
                    if (endNote != null)
                        endNote.Reference.Select();
                    else
                        footNote.Reference.Select();
                }

                parentList.Focus();
                parentList.SelectedIndex = listIndex;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
            }
        }
    }
}
