/*
 * Holds style usages keyed by style name; keys are matched ordinally, ignoring case.
 */
using System;
using System.Collections.Generic;


namespace GarsaNex.PAW.Converters.Word.OpenXMLProcessors
{
    public sealed class DocumentStylesOpenXML
    {

        public Dictionary<string, StyleUsageOpenXML> Styles { get; set; } = new Dictionary<string, StyleUsageOpenXML>(StringComparer.OrdinalIgnoreCase);
    }
}
