/*
 * Pairs a style with the ranges that use it; the list starts sized for 1024.
 */
using System.Collections.Generic;

namespace GarsaNex.PAW.Converters.Word.OpenXMLProcessors
{
    public sealed class StyleUsageOpenXML
    {
        public StyleUtilityOpenXML Style { get; set; }

        public List<RangeInfoOpenXML> StyleRangeList { get; } = new List<RangeInfoOpenXML>(1024);
    }
}
