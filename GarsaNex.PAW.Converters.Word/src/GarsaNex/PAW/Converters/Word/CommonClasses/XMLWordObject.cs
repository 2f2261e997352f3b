using System;
using System.Xml;
using System.Xml.Serialization;
using WordInterop = Microsoft.Office.Interop.Word;

namespace GarsaNex.PAW.Converters.Word.CommonClasses;

/// <summary>
/// One tagged element with its page and bounding box; the XmlAttribute names must match those the
/// mapper reads.
/// </summary>
[Serializable]
public class XMLWordObject
{
    /// <summary>
    /// GID of object, this will match the GID for corresonding DB object for this object
    /// </summary>
    [XmlAttribute("GID")]
    public string GID { get; set; }

    /// <summary>
    /// ID of object, will match element ID within the source XML document
    /// </summary>
    [XmlAttribute("ID")]
    public int ID { get; set; }

    /// <summary>
    /// PDF equivalent tag of XML tag
    /// </summary>
    [XmlAttribute("pdftag")]
    public string PdfTag { get; set; }

    /// <summary>
    /// Refer: PageRange Class
    /// To which page number will object be put, if no will remain 0
    /// </summary>
    [XmlAttribute("pageNo")]
    public int PageNo { get; set; }

    /// <summary>
    /// Type of object as per XML tag
    /// </summary>
    [XmlAttribute("type")]
    public string Type { get; set; }

    /// <summary>
    /// Identify Text Layer for object 1 - Single Layer, 2- 2nd Layer
    /// </summary>
    [XmlAttribute("layer")]
    public int Layer { get; set; }

    /// <summary>
    /// 10 -single line, 20 -multi line
    /// </summary>
    [XmlAttribute("dataType")]
    public string DataType { get; set; }

    /// <summary>
    /// Start position in XML document for text tag
    /// </summary>
    [XmlAttribute("start")]
    public int Start { get; set; }

    /// <summary>
    /// End position in XML document for text tag
    /// </summary>
    [XmlAttribute("end")]
    public int End { get; set; }

    /// <summary>
    /// CSS text alignment output that can be achievable
    /// </summary>
    [XmlAttribute("TextAlignment")]
    public string TextAlignment { get; set; }

    /// <summary>
    /// For Bookmark tag identifies Bookmark name
    /// </summary>
    [XmlAttribute("bookmark")]
    public string Bookmark { get; set; }


    /// <summary>
    /// Identified left bound for object on PDF
    /// </summary>
    [XmlAttribute("left")]
    public double Left { get; set; }

    /// <summary>
    /// Identified top bound for object on PDF
    /// </summary>
    [XmlAttribute("top")]
    public double Top { get; set; }

    /// <summary>
    /// Identified right bound for object on PDF
    /// </summary>
    [XmlAttribute("right")]
    public double Right { get; set; }

    /// <summary>
    ///  Identified bottom bound for object on PDF
    /// </summary>
    [XmlAttribute("bottom")]
    public double Bottom { get; set; }


    /// <summary>
    /// Vertical centre of the box, e.g. top 100 and bottom 110 give 105; it stays 0 when neither
    /// bound was set.
    /// </summary>
    public double MidpointY => (Top + Bottom) / 2;


    /// <summary>
    /// True when objToCompare ends just before this object on the same line. The horizontal test
    /// uses this Left against the other's Right, so swapping the arguments can change the answer.
    /// </summary>
    public bool AreOnSameLine(XMLWordObject objToCompare)
    {
        // Example: midpoints 105 and 106.5 differ by 1.5, within 2, so they count as one line.
        double maxYDiff = 2; // Maximum allowed difference in MidpointY for lines to be considered the same
        // Example: Left 210 against the other's Right 200 is a gap of 10, within 15.
        double maxXGap = 15; // Maximum allowed gap between Left and Right for lines to be considered continuous

        // Objects without coordinates have a midpoint of 0 and never match, even each other.
        if (MidpointY == 0 || objToCompare.MidpointY == 0)
            return false;

        double yDiff = Math.Abs(MidpointY - objToCompare.MidpointY);
        // Math.Abs means an overlap of up to 15 also passes, not only a gap.
        double xGap = Math.Abs(Left - objToCompare.Right);

        return yDiff <= maxYDiff && xGap <= maxXGap;
    }
}
