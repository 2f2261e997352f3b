using System;
using System.Linq;
using System.Windows.Forms;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using GarsaNex.PAW.Common;

namespace GarsaNex.PAW.Converters.Word.CommonClasses
{
    /// <summary>
    /// HyperLink class of OpenXml which will house all the HyperLink related
    /// information from the OpenXml, including the address, whether or not
    /// it is broken, and display text.
    /// </summary>
    public class HyperLinkInfoOpenXML : VerifiableHyperLink
    {
        // Public member variables and properties
        public object HyperLink;

        // Private member variables
        private readonly Hyperlink hyperLink;
        private readonly Endnote endNote;
        private readonly Footnote footNote;
        public int listIndex;
        private readonly ListBox parentList;
        private readonly MainDocumentPart _mainPart;
        private string _resolvedAddress;
        private const int ReservedNoteId = 0;

        /// <summary>
        /// Constructor to store the Hyperlink and the Endnote/Footnote that corresponds to it.
        /// </summary>
        /// <param name="hyperLink">The hyperlink to store.</param>
        /// <param name="list">The parent list to associate the EndNote with.</param>
        /// <param name="mainPart">Needs reference to the mainPart to resolve the hyperlinks</param> 
        public HyperLinkInfoOpenXML(object hyperLink, ListBox list, MainDocumentPart mainPart)
        {
              // A null main part is rejected up front because resolving addresses, checking
              // bookmarks and numbering notes all read from it.
              _mainPart = mainPart ?? throw new ArgumentNullException(nameof(mainPart));

            string innerText = "";
            if (hyperLink is Hyperlink ol)
            {
                this.hyperLink = ol;
                innerText = ol.InnerText;
                // The relationship id is resolved once here, so Address and IsBroken work from
                // this cached value until the Address setter replaces it.
                _resolvedAddress = ResolveHyperlinkAddress(ol.Id?.Value);
            }
            else if (hyperLink is Endnote ote)
            {
                endNote = ote;
                innerText = ote.InnerText;
            }
            else if (hyperLink is Footnote ofn)
            {
                footNote = ofn;
                innerText = ofn.InnerText;
            }

            parentList = list;
            HyperLink = hyperLink;

            //Set the meta att only when it not set. Warning, if you change alt text after this point, it will not get saved to meta att
            var metaAtt = Microsoft.Office.Interop.Word.ObjectExtension.GetMetaAtt(hyperLink, System.Xml.enMetaTags.ALTTEXT);
            // An existing alt text tag is never overwritten, so edits made to the tag elsewhere
            // survive re-wrapping the same element.
            if (string.IsNullOrEmpty(metaAtt)) 
             {
                 // Links seed the tag from DisplayText, which falls back to a placeholder string;
                 // notes seed it with their raw inner text.
                 Microsoft.Office.Interop.Word.ObjectExtension.SetMetaAtt(hyperLink, System.Xml.enMetaTags.ALTTEXT, this.hyperLink != null ? DisplayText : innerText);
             }
        }

        private string ResolveHyperlinkAddress(string relationshipId)
        {
            // A hyperlink with no id points to a bookmark, not an external address, so there is
            // nothing to resolve.
            if (string.IsNullOrEmpty(relationshipId))
                return null;

            try
            {
                // Look up the hyperlink relationship in the main document part
                HyperlinkRelationship relationship = _mainPart.HyperlinkRelationships
                    .FirstOrDefault(r => r.Id == relationshipId);

                // Returns null when no relationship has this id; the caller then treats the link
                // as internal or text-only.
                return relationship?.Uri?.ToString();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                return null;
            }
        }
        protected override bool IsLocalDestinationBrokenLink(string url, ref string errorString)
        {
            try
            {
                // Search for a bookmark whose Name matches the target URL
                BookmarkStart bookmark = _mainPart.Document.Body
                    .Descendants<BookmarkStart>()
                    .FirstOrDefault(b => b.Name?.Value == url);

                // A link counts as broken only when no bookmark anywhere in the body has exactly
                // this name.
                return bookmark == null;
            }
            catch (Exception ex)
            {
                errorString = ex.Message;
                ErrorLogger.LogException(ex);
                return true; // Consider it broken if there's an exception
            }
        }
        public override bool IsBroken
        {
            get
            {
                // The result is computed once and cached through the setter, so later calls never
                // repeat a network or bookmark check.
                if (bBrokenSet) return bBroken;
                if (hyperLink != null)
                {
                    string errorString = string.Empty;

                    // The external address wins over the anchor when both exist; a link with
                    // neither stays not broken.
                    if (!string.IsNullOrEmpty(_resolvedAddress))
                    {
                        // External hyperlink - check the URL
                        IsBroken = base.IsURLBrokenLink(_resolvedAddress, ref errorString);
                    }
                    else if (!string.IsNullOrEmpty(hyperLink.Anchor?.Value))
                    {
                        // Internal bookmark link - check if bookmark exists
                        IsBroken = IsLocalDestinationBrokenLink(hyperLink.Anchor.Value, ref errorString);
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
                        // For external hyperlinks, return the resolved URL
                        if (!string.IsNullOrEmpty(_resolvedAddress))
                            return _resolvedAddress;

                        // For internal bookmark links, return the anchor
                        if (!string.IsNullOrEmpty(hyperLink.Anchor?.Value))
                            return hyperLink.Anchor.Value;

                        // When there is neither an address nor an anchor, the link's own text
                        // stands in as its address.
                        return hyperLink.InnerText;
                    }
                }
                catch (Exception ex)
                {
                    ErrorLogger.LogException(ex);
                }

                return ResourceManager.GetString("MSG_HYPERLINK");
            }
            set
            {
                // Only relationship-backed links can be readdressed; anchor-only links and notes
                // ignore the new value.
                if (hyperLink == null || string.IsNullOrEmpty(hyperLink.Id?.Value))
                    return;

                try
                {
                    // Remove the existing relationship (if possible - it might have multiple hyperlinks pointing to it)
                    // Create a new relationship with the new URL
                    string relationshipId = hyperLink.Id.Value;
                    // new Uri throws on a relative or malformed value; the catch then logs it and
                    // leaves the old address cached.
                    Uri newUri = new Uri(value);
                    // The same id is deleted and re-added so the w:id already on the hyperlink
                    // element keeps resolving to the new address.
                    _mainPart.DeleteReferenceRelationship(relationshipId);
                    _mainPart.AddHyperlinkRelationship(newUri, true, relationshipId);
                    _resolvedAddress = value;
                }
                catch (Exception ex)
                {
                    ErrorLogger.LogException(ex);
               }
            }
        }
        /// <summary>
        /// Display text, analogous to that found in Word, if the HyperLink address is null
        /// we are using the Range's text for the display.
        /// </summary>
        public string DisplayText
        {
            get
            {
                string displayText = string.Empty;

                if (hyperLink != null)
                {
                    // Check for image/drawing content
                    bool hasDrawing = hyperLink.Descendants<DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline>().Any()||
                                      hyperLink.Descendants<DocumentFormat.OpenXml.Drawing.Wordprocessing.Anchor>().Any();

                    // Image links report the no-display-text string even when the hyperlink also
                    // holds runs of text.
                    if (hasDrawing)
                        return ResourceManager.GetString("DIALOG_LINK_NO_DISPLAY_TEXT");

                    // InnerText concatenates all <w:t> text in the hyperlink
                    displayText = hyperLink.InnerText;

                    if (string.IsNullOrWhiteSpace(displayText))
                        displayText = ResourceManager.GetString("DIALOG_LINK_NO_DISPLAY_TEXT");
                }
                else if (endNote != null)
                {
                    // Notes have no text of their own to show, so the label is the note's number
                    // in the document's chosen style.
                    var (numberFormat, startingNumber) = GetEndnoteNumberingInfo();
                    displayText = Taggable.GetNumbringText(numberFormat, startingNumber, GetEndnoteIndex(endNote));
                }
                else if (footNote != null)
                {
                    var (numberFormat, startingNumber) = GetFootnoteNumberingInfo();
                    displayText = Taggable.GetNumbringText(numberFormat, startingNumber, GetFootnoteIndex(footNote));
                }

                return displayText;
            }
        }

        private (NumberFormatValues numberFormat, int startingNumber) GetEndnoteNumberingInfo()
        {
            try
            {
                // Access numbering settings from DocumentSettingsPart
                var settings = _mainPart.DocumentSettingsPart
                    ?.Settings
                    .Descendants<EndnoteDocumentWideProperties>()
                    .FirstOrDefault();

                // With no document-wide endnote setting, numbering falls back to lower Roman
                // starting at 1, as endnotes default to.
                var numberFormat = settings?.NumberingFormat?.Val?.Value ?? NumberFormatValues.LowerRoman;
                var startingNumber = (int)(settings?.NumberingStart?.Val?.Value ?? 1);

                return (numberFormat, startingNumber);
            }
            catch
            {
                // Fallback to default values
                return (NumberFormatValues.LowerRoman, 1);
            }
        }

        private (NumberFormatValues numberFormat, int startingNumber) GetFootnoteNumberingInfo()
        {
            try
            {
                // Access numbering settings from DocumentSettingsPart
                var settings = _mainPart.DocumentSettingsPart
                    ?.Settings
                    .Descendants<FootnoteDocumentWideProperties>()
                    .FirstOrDefault();

                // Footnotes fall back to decimal numbering starting at 1.
                var numberFormat = settings?.NumberingFormat?.Val?.Value ?? NumberFormatValues.Decimal;
                var startingNumber = (int)(settings?.NumberingStart?.Val?.Value ?? 1);

                return (numberFormat, startingNumber);
            }
            catch
            {
                // Fallback to default values
                return (NumberFormatValues.Decimal, 1);
            }
        }
        private int GetEndnoteIndex(Endnote note)
        {
            try
            {
                // Get all endnotes in document order and find the index of this note
                var allEndnotes = _mainPart.EndnotesPart
                    ?.Endnotes
                    .Elements<Endnote>()
                    .Where(e => (e.Id?.Value ?? 0) > ReservedNoteId) // Skip reserved separator notes
                    .OrderBy(e => e.Id?.Value)
                    .ToList();

                // IndexOf compares references, so the note must come from this same Endnotes part;
                // an unrelated note is labelled 1.
                var index = allEndnotes?.IndexOf(note) ?? -1;
                // For example, the third real endnote has index 2 and is shown with number 3
                // before the starting number is applied.
                return index >= 0 ? index + 1 : 1; // Convert to 1-based numbering
            }
            catch
            {
                return 1;
            }
        }

        private int GetFootnoteIndex(Footnote note)
        {
            try
            {
                // Get all footnotes in document order and find the index of this note
                var allFootnotes = _mainPart.FootnotesPart
                    ?.Footnotes
                    .Elements<Footnote>()
                    .Where(f => (f.Id?.Value ?? 0) > ReservedNoteId) // Skip reserved separator notes
                    .OrderBy(f => f.Id?.Value)
                    .ToList();

                var index = allFootnotes?.IndexOf(note) ?? -1;
                return index >= 0 ? index + 1 : 1; // Convert to 1-based numbering
            }
            catch
            {
                return 1;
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
        /// Select the entry in the parent list
        /// </summary>
        public void Select()
        {
           try
           {
               parentList.Focus();
               // listIndex has to be set by whoever fills the list before Select is called.
               parentList.SelectedIndex = listIndex;
           }
           catch (Exception ex)
           {
               ErrorLogger.LogException(ex);
           }
        }
    }
}
