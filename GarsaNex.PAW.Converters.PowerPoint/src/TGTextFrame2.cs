/*
 * Tags the text of a TextFrame2 range by range through TGParagraph2 and reports a bounding box
 * built lazily from the range bounds plus ShiftX and ShiftY.
 */
using MsoCore = Microsoft.Office.Core;
using GarsaNex.PAW.Common;


namespace GarsaNex.PAW.Converters.PowerPoint
{
    using PowerPoint = Microsoft.Office.Interop.PowerPoint;

    class TGTextFrame2 : Taggable, ITagGenerator
    {
        PowerPoint.TextFrame2 _textFrame;
        BoundingBox _bb;

        public TGTextFrame2(Taggable parent, PowerPoint.TextFrame2 textFrame) : base(parent)
        {
            _textFrame = textFrame;
        }
        public override GarsaNex.PAW.Common.BoundingBox BoundingBox
        {
            get
            {
                if (_bb == null)
                    _bb = new GarsaNex.PAW.Common.BoundingBox(ShiftX + _textFrame.TextRange.BoundLeft, ShiftY + _textFrame.TextRange.BoundTop, _textFrame.TextRange.BoundWidth, _textFrame.TextRange.BoundHeight, true);

                return _bb;
            }
        }

        public override string ObjectID { get { return "wdTextFrameStory" + Parent.ObjectID; } }

        public override bool Tag()
        {
            int i = 1;
            // Cursor is reset on each call, then set to each range's start as the loop advances.
            Cursor = 0;
            MsoCore.TextRange2 textRange;
            // The body runs at least once. It stops on an empty range at the recorded start, or
            // once the current range reaches the end of the whole text.
            do
            {
                textRange = _textFrame.TextRange[i++];
                if (textRange.Start == Cursor && textRange.Length == 0)
                    break;
                Cursor = textRange.Start;
                new TGParagraph2(this, textRange).Tag();
            } while (textRange.Start + textRange.Length < _textFrame.TextRange.Length);

            return true;
        }
    }
}
