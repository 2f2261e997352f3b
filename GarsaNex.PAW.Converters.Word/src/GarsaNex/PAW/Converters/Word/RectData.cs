/*
 * A plain data holder for a page number, a Word story type, a story chain index and a start and
 * end character offset, with no behavior of its own.
 */
namespace GarsaNex.PAW.Converters.Word
{
    public class RectData
    {
        public int Page;
        public Microsoft.Office.Interop.Word.WdStoryType Story;
        public int StoryChainIndex;
        public int OffsetStart;
        public int OffsetEnd;
    }
}
