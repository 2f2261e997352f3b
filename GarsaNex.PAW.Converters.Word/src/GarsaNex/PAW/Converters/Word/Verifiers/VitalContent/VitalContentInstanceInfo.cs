/*
 * Wraps a Word layout rectangle and fixes its display text once, at construction: the range text
 * if it is non-empty, else the alternative text of the range's shapes when there are any, else
 * null. ToString returns that stored text.
 */
using Rectangle = Microsoft.Office.Interop.Word.Rectangle;

namespace GarsaNex.PAW.Converters.Word.Verifiers.VitalContent
{
    class VitalContentInstanceInfo
    {
        private readonly string _text;

        public bool IsVitalContent { get; set; }
        public Rectangle Rect { get; }

        public VitalContentInstanceInfo(Rectangle rect)
        {
            Rect = rect;
            _text = DetermineTextFromRectangle(Rect);
        }

        /// <summary>
        /// A null rectangle or range gives null. An empty range with no shapes also gives null,
        /// which the scanning code treats as nothing to list.
        /// </summary>
        private static string DetermineTextFromRectangle(Rectangle rect)
        {
            if (rect?.Range != null)
            {
                if (!string.IsNullOrEmpty(rect.Range.Text))
                {
                    return rect.Range.Text;
                }
                if (rect.Range.ShapeRange.Count > 0)
                {
                    return rect.Range.ShapeRange.AlternativeText;
                }
            }
            return null;
        }
        public override string ToString()
        {
            return _text;
        }
    }
}
