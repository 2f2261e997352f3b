/*
 * Represents a Word endnote paragraph, inheriting footnote paragraph behavior and adding nothing.
 */
using _word = Microsoft.Office.Interop.Word;
namespace GarsaNex.PAW.Converters.Word
{
    internal class TGEndnoteParagraph : TGFootnoteParagraph
    {
        /// <summary>
        /// Passes both arguments unchanged to the footnote paragraph constructor.
        /// </summary>
        public TGEndnoteParagraph(Taggable parent, _word.Paragraph paragraph)
            : base(parent, paragraph)
        {

        }
    }
}
