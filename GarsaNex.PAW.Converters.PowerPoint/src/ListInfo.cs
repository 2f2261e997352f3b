/*
 * Plain record for one list range: its bounds, numbering text, object ID, and its level, slide and
 * shape numbers, with -1 meaning unset.
 */
namespace GarsaNex.PAW.Converters.PowerPoint
{
    public class ListInfo
    {
        public int Start;
        public int End;
        public string ListNumbering = string.Empty;
        public string ObjectID = string.Empty;
        public int Level = -1;
        public int SlideNum = -1;
        public int ShapeId = -1;
    }
}
