/*
 * Turns one XML element string into an XMLWordObject by reading attributes of the root element
 * only; a missing or unparsable number becomes 0 and a missing string attribute stays null.
 */
using System.Globalization;
using System.Xml.Linq;

namespace GarsaNex.PAW.Converters.Word.CommonClasses;

public static class XMLObjectWordMapper
{
    public static XMLWordObject MapFromXml(string xml)
    {
        // XElement.Parse throws if the string is not well-formed XML, so nothing is returned in
        // that case.
        var xmlElement = XElement.Parse(xml);

        // Bounds use the invariant culture with thousands separators allowed, so "1,204.5" gives
        // 1204.5 on any machine; ID and pageNo parse in the current culture, and attributes such
        // as layer or start are not read, so those properties keep their defaults.
        var result = new XMLWordObject
        {
            GID = xmlElement.Attribute("GID")?.Value,
            ID = int.TryParse(xmlElement.Attribute("ID")?.Value, out var id) ? id : 0,
            PdfTag = xmlElement.Attribute("pdftag")?.Value,
            PageNo = int.TryParse(xmlElement.Attribute("pageNo")?.Value, out var pageNo) ? pageNo : 0,
            Type = xmlElement.Attribute("type")?.Value,

            Left = double.TryParse(xmlElement.Attribute("left")?.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var left) ? left : 0,
            Top = double.TryParse(xmlElement.Attribute("top")?.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var top) ? top : 0,
            Right = double.TryParse(xmlElement.Attribute("right")?.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var right) ? right : 0,
            Bottom = double.TryParse(xmlElement.Attribute("bottom")?.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var bottom) ? bottom : 0
        };

        return result;
    }
}
