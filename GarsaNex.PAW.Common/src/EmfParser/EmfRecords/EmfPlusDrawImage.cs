/*
 * Parses an image-drawing record and places the referenced image in the PDF, scaled to a
 * destination rectangle. The constructor reads the attributes ID, source unit, source rectangle
 * and destination rectangle in stream order. WritePDF fetches the image and attribute objects by
 * ID, transforms the destination corners and crops the image to the source area as a PdfTemplate.
 * It then adds the template inside a tag on whichever content byte the parent is writing to.
 */
using GarsaNex.PAW.EmfParser.EmfObjects;
using iTextSharp.text.pdf;
using System;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    class EmfPlusDrawImage : EmRecord
    {
        public EmfPlusDrawImage(EMFXmlWriter parent)
            :
            base(parent)
        {
            Boolean C = GetBits3(Flags, 14, 1) == 1;
            this["C"] = C;
            // The image object ID comes from the low 8 bits of the flags, while the attributes ID
            // is a separate UInt32 read from the record.
            Byte ObjectId = (Byte)GetBits3(Flags, 0, 8);
            this["ObjectID"] = ObjectId;
            this["ImageAttributesID"] = GetUINT32();
            this["SrcUnit"] = (enUnitType)GetInt32();
            this["SrcRect"] = new EmfPlusRectF(this, "SrcRect");

            if (C)
            {
                this["RectData"] = new EmfPlusRect(this, "RectData");
            }
            else
            {
                this["RectData"] = new EmfPlusRectF(this, "RectData");
            }
        }

        protected override Boolean WritePDF()
        {
            EmfPlusImage image = (EmfPlusImage)(object)GSObject.GetMetaObject(GetUINT32Attribute("ObjectID"), true);
            RectBase rect = this["RectData"] as RectBase;
            Single x1 = rect.X1;
            Single x2 = rect.X2;
            Single y1 = rect.Y1;
            Single y2 = rect.Y2;

            EmfPlusImageAttribute imgAttr = (EmfPlusImageAttribute)(object)GSObject.GetMetaObject(GetUINT32Attribute("ImageAttributesID"), true);
            if ((object)imgAttr != null)
            {
                imgAttr.WriteImageAttributesToPDF();
            }

            EmfPlusRectF srcRect = (EmfPlusRectF)this["SrcRect"];
            GSObject.Transform(ref x1, ref y1);
            GSObject.Transform(ref x2, ref y2);

            var maxWidth = x2 - x1;
            var maxHeight = Math.Abs(y2 - y1);

            // Min and max normalise the source corners, so the Rectangle gets left below right and
            // bottom below top even when the record stores them reversed.
            float srcLeft = Math.Min(srcRect.X1, srcRect.X2);
            float srcBottom = Math.Min(srcRect.Y1, srcRect.Y2);
            float srcRight = Math.Max(srcRect.X1, srcRect.X2);
            float srcTop = Math.Max(srcRect.Y1, srcRect.Y2);
            iTextSharp.text.Rectangle srcArea = new iTextSharp.text.Rectangle(srcLeft, srcBottom, srcRight, srcTop);
            PdfTemplate template = image.GetImageTemplate(srcArea);
            float templateWidth = template.Width;
            float templateHeight = template.Height;

            float tagLeft = x1;
            // templateWidth * (maxWidth / templateWidth) reduces to maxWidth, so the tag spans the
            // transformed destination size. When that area already lies inside a form tag, nothing
            // is drawn.
            float tagRight = tagLeft + templateWidth * (maxWidth / templateWidth);
            float tagTop = PDF.writer.PageSize.Height - y1;
            float tagBottom = tagTop + templateHeight * (maxHeight / templateHeight);

            if (PDF.IsInsideFormTag(tagLeft, tagTop, tagRight, tagBottom))
            {
                return true;
            }

            PDF.StartTagAt(tagLeft, tagTop, tagRight, tagBottom, false, false);

            float scaleX = maxWidth / templateWidth;
            float scaleY = maxHeight / templateHeight;
            // The two scales are tied together only when the rounded aspect ratios differ by more
            // than 2. For example, a 400x100 template placed in a 100x100 area gives ratios of 4
            // and 1; since 400/100 > 100/100, both scales become 0.25 and the image is drawn
            // 100x25.
            if (Math.Abs(Math.Round((double)(templateWidth / templateHeight), 1) - Math.Round((double)(maxWidth / maxHeight), 1)) > 2)
            {
                // keep the aspect ratio of the image
                if (templateWidth / maxWidth > templateHeight / maxHeight)
                {
                    scaleY = scaleX;
                }
                else
                {
                    scaleX = scaleY;
                }
            }

            if ((object)Parent.CB != (object)Parent.OW.DirectContent)
            {
                Parent.CB.AddTemplate(template, scaleX, 0f, 0f, scaleY, x1, y1 - maxHeight);
            }
            else
            {
                Parent.OW.AddTemplate(template, scaleX, 0f, 0f, scaleY, x1, y1 - maxHeight);
            }

            PDF.EndTag();

            return true;
        }
    }
}
