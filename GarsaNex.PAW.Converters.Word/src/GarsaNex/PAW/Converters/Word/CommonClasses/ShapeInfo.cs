using System;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Office.Interop.Word;
using GarsaNex.PAW.Common;
using Range = Microsoft.Office.Interop.Word.Range;
using TaggedObject = System.Object;

namespace GarsaNex.PAW.Converters.Word.CommonClasses
{
    /// <summary>
    /// This class contains all of the selectable shape information
    /// </summary>
    public class ShapeInfo
    {
        // Public member variables
        public object shape;
        public int listIndex;
        private ListBox parentList;
        private object oMissing = Type.Missing;

        /// <summary>
        /// The document's pictures, as the picture checkpoints list them: inline pictures of the
        /// main text, then floating pictures.
        /// </summary>
        public static System.Collections.Generic.List<ShapeInfo> GetImages(ListBox list)
        {
            var images = new System.Collections.Generic.List<ShapeInfo>();
            foreach (InlineShape inline in WordConverter.WDoc.Content.InlineShapes)
                if (inline.Type == WdInlineShapeType.wdInlineShapePicture || inline.Type == WdInlineShapeType.wdInlineShapeLinkedPicture)
                    images.Add(new ShapeInfo(inline, list));
            foreach (Shape floating in WordConverter.WDoc.Shapes)
                if (floating.Type == Microsoft.Office.Core.MsoShapeType.msoPicture || floating.Type == Microsoft.Office.Core.MsoShapeType.msoLinkedPicture)
                    images.Add(new ShapeInfo(floating, list));
            return images;
        }

        public ShapeInfo(object shape, ListBox list)
        {
            this.shape = shape;
            parentList = list;
            //Set the meta att only when it not set. Warning, if you change alt text after this point, it will not get saved to meta att
            if ((shape as TaggedObject).GetMetaAtt(enMetaTags.ALTTEXT) == null) (shape as TaggedObject).SetMetaAtt(enMetaTags.ALTTEXT, AlternativeText);
            if ((shape as TaggedObject).GetMetaAtt(enMetaTags.ACTUALTEXT) == null) (shape as TaggedObject).SetMetaAtt(enMetaTags.ACTUALTEXT, AlternativeText);
        }

        /// <summary>
        /// Alternative text of the shape
        /// </summary>
        public string AlternativeText
        {
            get
            {
                try
                {
                    if (shape is Microsoft.Office.Interop.Word.Shape)
                    {
                        return ((Microsoft.Office.Interop.Word.Shape)shape).AlternativeText;
                    }
                    else
                    {
                        return ((Microsoft.Office.Interop.Word.InlineShape)shape).AlternativeText;
                    }
                }
                catch
                {
                    // A shape whose alt text cannot be read, or that is neither Shape nor
                    // InlineShape, reports null.
                    return null;
                }
            }
            set
            {
                // Writes happen only when the value differs, which avoids a needless change to the
                // document.
                if (shape is Microsoft.Office.Interop.Word.Shape)
                {
                    if (((Microsoft.Office.Interop.Word.Shape)shape).AlternativeText != value)
                        ((Microsoft.Office.Interop.Word.Shape)shape).AlternativeText = value;
                }
                else
                {
                    // A null value is ignored for inline shapes but written through for floating
                    // shapes.
                    if (value != null)
                        if (((Microsoft.Office.Interop.Word.InlineShape)shape).AlternativeText != value)
                            ((Microsoft.Office.Interop.Word.InlineShape)shape).AlternativeText = value;
                }
            }
        }


        /// <summary>
        /// String representation of the shape, value returned will be stored in the 
        /// metadata for the field
        /// </summary>
        public override string ToString()
        {
            // Blank or whitespace alt text is shown as an explicit no-alt-text label inside the
            // braces.
            if (AlternativeText == null || AlternativeText.Trim() == "")
            {
                return ResourceManager.GetString("DIALOG_IMAGE") + "{" +
                       ResourceManager.GetString("DIALOG_IMAGE_NO_ALT_TEXT") + "}";
            }
            else
            {
                return ResourceManager.GetString("DIALOG_IMAGE") + "{" + AlternativeText + "}";
            }
        }

        /// <summary>
        /// Select the field in the Word content control
        /// </summary>
        public void Select()
        {
            if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.No)
                return;
            object o = true;
            if (shape is Microsoft.Office.Interop.Word.Shape)
            {
                Microsoft.Office.Interop.Word.Shape s = shape as Microsoft.Office.Interop.Word.Shape;
                // Selecting the anchor first moves the view to the paragraph the floating shape is
                // attached to.
                s.Anchor.Select();
                WordConverter.WWin.ScrollIntoView(s,ref o);
                s.Select(ref oMissing);
            }
            else if (shape is Microsoft.Office.Interop.Word.InlineShape)
            {
                Microsoft.Office.Interop.Word.InlineShape s = shape as Microsoft.Office.Interop.Word.InlineShape;
                WordConverter.WWin.ScrollIntoView(s, ref o);
                s.Select();
                // The inline shape's range is selected after the shape, so the selection ends on
                // the range.
                s.Range.Select();
            }
            
            parentList.Focus();
            parentList.SelectedIndex = listIndex;
        }
    }
}
