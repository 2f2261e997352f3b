/*
 * Pairs a start and end position, zero by default, with list numbering text.
 */
namespace GarsaNex.PAW.Converters.Word
{
    public class ListInfo
    {
        public int Start = 0, End = 0;
        public string ListNumbering = string.Empty;
    }
}
