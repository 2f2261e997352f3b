/*
 * Classifies an Open XML element into a Word story type by climbing to the root of its part and
 * matching the root's element type, with an element inside a VML text box taken as a text-frame
 * story first. Header and footer roots need the package: the matching part is found in the main
 * document part, and its relationship id is looked up among the section properties' header and
 * footer references. The type on that reference then picks first-page, even-pages or primary.
 * Anything unmatched falls back to the main text story or to the primary header or footer story.
 */
using System;
using System.Linq;
using W = DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Vml;
using Microsoft.Office.Interop.Word;

public static class OpenXMLStoryTypeHelper
{
    public static WdStoryTypeOpenXML GetStoryType(OpenXmlElement element, WordprocessingDocument document)
    {
        OpenXmlElement rootElement = element;

        // A story is decided by its outermost ancestor, so the walk climbs to the root of the
        // tree; text in a text box is a text-frame story wherever the box stands.
        while (rootElement.Parent != null)
        {
            rootElement = rootElement.Parent;
        }

        // Ancestors starts at the element's parent, so an element that is itself a VML TextBox
        // does not count as inside one.
        if (element.Ancestors<DocumentFormat.OpenXml.Vml.TextBox>().FirstOrDefault() != null)
        {
            return WdStoryTypeOpenXML.wdTextFrameStory;
        }

        if (rootElement is W.Document)
        {
            return WdStoryTypeOpenXML.wdMainTextStory;
        }
        else if (rootElement is W.Header)
        {
            return GetHeaderStoryType(rootElement as W.Header, document);
        }
        else if (rootElement is W.Footer)
        {
            return GetFooterStoryType(rootElement as W.Footer, document);
        }
        else if (rootElement is W.Footnotes)
        {
            return WdStoryTypeOpenXML.wdFootnotesStory;
        }
        else if (rootElement is W.Endnotes)
        {
            return WdStoryTypeOpenXML.wdEndnotesStory;
        }
        else if (rootElement is W.Comments)
        {
            return WdStoryTypeOpenXML.wdCommentsStory;
        }

        // Also reached for an element with no parent whose own type matches none of the roots,
        // such as a loose paragraph, since the element is then its own root.
        return WdStoryTypeOpenXML.wdMainTextStory;
    }

    private static WdStoryTypeOpenXML GetHeaderStoryType(W.Header header, WordprocessingDocument document)
    {
        MainDocumentPart mainPart = document.MainDocumentPart;

        // Parts are matched by comparing each part's loaded Header root with the given element by
        // reference. A header found in no header part of this document is treated as primary.
        foreach (var part in mainPart.HeaderParts)
        {
            if (part.Header == header)
            {
                var headerType = GetHeaderFooterType(mainPart, part);
                // First and Even map to their own stories, and Default or any other value maps to
                // the primary header.
                switch (headerType)
                {
                    case HeaderFooterValues.First:
                        return WdStoryTypeOpenXML.wdFirstPageHeaderStory;
                    case HeaderFooterValues.Even:
                        return WdStoryTypeOpenXML.wdEvenPagesHeaderStory;
                    case HeaderFooterValues.Default:
                    default:
                        return WdStoryTypeOpenXML.wdPrimaryHeaderStory;
                }
            }
        }

        return WdStoryTypeOpenXML.wdPrimaryHeaderStory;
    }

    private static WdStoryTypeOpenXML GetFooterStoryType(W.Footer footer, WordprocessingDocument document)
    {
        MainDocumentPart mainPart = document.MainDocumentPart;

        // Mirrors the header lookup over the footer parts, yielding footer story values.
        foreach (var part in mainPart.FooterParts)
        {
            if (part.Footer == footer)
            {
                var footerType = GetHeaderFooterType(mainPart, part);
                switch (footerType)
                {
                    case HeaderFooterValues.First:
                        return WdStoryTypeOpenXML.wdFirstPageFooterStory;
                    case HeaderFooterValues.Even:
                        return WdStoryTypeOpenXML.wdEvenPagesFooterStory;
                    case HeaderFooterValues.Default:
                    default:
                        return WdStoryTypeOpenXML.wdPrimaryFooterStory;
                }
            }
        }

        return WdStoryTypeOpenXML.wdPrimaryFooterStory;
    }

    private static DocumentFormat.OpenXml.Wordprocessing.HeaderFooterValues GetHeaderFooterType(MainDocumentPart mainPart, OpenXmlPart part)
    {
        // A header or footer is tied to sections only through references carrying this
        // relationship id, so one lookup serves both part kinds.
        var partId = mainPart.GetIdOfPart(part);

        var sectionPropertiesEnumerable = mainPart.Document.Body.Descendants<SectionProperties>();
        var lastSectionProperties = mainPart.Document.Body.Elements<SectionProperties>().LastOrDefault();

        if (lastSectionProperties != null)
            sectionPropertiesEnumerable = sectionPropertiesEnumerable.Concat(new[] { lastSectionProperties });

        foreach (var sectionProperties in sectionPropertiesEnumerable)
        {
            foreach (var headerReference in sectionProperties.Elements<HeaderReference>())
            {
                // A reference without a type attribute counts as Default.
                if (headerReference.Id == partId)
                    return headerReference.Type?.Value ?? HeaderFooterValues.Default;
            }

            foreach (var footerReference in sectionProperties.Elements<FooterReference>())
            {
                if (footerReference.Id == partId)
                    return footerReference.Type?.Value ?? HeaderFooterValues.Default;
            }
        }

        // An id that no reference uses yields Default, so the caller picks the primary story.
        return HeaderFooterValues.Default;
    }
}
