/*
 * Parses an image-drawing record: the image object id from the flags, then an image-attributes id,
 * a source unit, a source rectangle and a destination rectangle. On output, any attributes object
 * writes its settings first. The destination corners are then transformed, and the source
 * rectangle selects a template. The template is stretched to the destination, or scaled uniformly
 * when the aspect ratios differ widely.
 */
using System;

using GarsaNex.PAW.Emf2PDF;
using GarsaNex.PAW.Emf2PDF.EmfObjects;

using GarsaNex.PAW.EmfParser;

using iTextSharp.text;
using iTextSharp.text.pdf;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
  class EmfPlusDrawImage : EmRecord
  {
    public EmfPlusDrawImage(GarsaNex.PAW.Emf2PDF.EMFXmlWriter parent)
      : base(parent)
    {
      UInt32 flgC = EMFXmlWriter.GetBits3(this.Flags, 14, 1);
      bool c = flgC == 1;
      this["C"] = c;
      
      byte objId = (byte)EMFXmlWriter.GetBits3(this.Flags, 0, 8);
      this["ObjectID"] = objId;

      this["ImageAttributesID"] = this.GetUINT32();
      this["SrcUnit"] = (enUnitType)this.GetInt32();
      this["SrcRect"] = new EmfPlusRectF(this, "SrcRect");
      if (c)
      {
        this["RectData"] = new EmfPlusRect(this, "RectData");
      }
      else
      {
        this["RectData"] = new EmfPlusRectF(this, "RectData");
      }
    }

    protected override bool WritePDF()
    {

      EmfPlusImage img = (EmfPlusImage)this.GSObject.GetMetaObject(this.GetUINT32Attribute("ObjectID"), true);
      RectBase smb = this["RectData"] as RectBase;
      float x = smb.X1, x2 = smb.X2, y, y2 = smb.Y2;
      y = smb.Y1;

      EmfPlusImageAttribute iai 
        = (EmfPlusImageAttribute)this.GSObject.GetMetaObject(this.GetUINT32Attribute("ImageAttributesID"), true);
      if (iai != null)
      {
        iai.WriteImageAttributesToPDF();
      }

      EmfPlusRectF rf = (EmfPlusRectF)this["SrcRect"];

      GSObject.Transform(ref x, ref y);
      GSObject.Transform(ref x2, ref y2);
      float width = x2 - x;
      float height = Math.Abs(y2 - y);

      {
        // Min/max ordering gives the source Rectangle its lower-left and upper-right corners,
        // whatever order the record's corners come in.
        float x1 = Math.Min(rf.X1, rf.X2);
        float y1 = Math.Min(rf.Y1, rf.Y2);
        float x3 = Math.Max(rf.X1, rf.X2);
        float y3 = Math.Max(rf.Y1, rf.Y2);
        Rectangle source = new Rectangle(x1, y1, x3, y3);

        PdfTemplate te = img.GetImageTemplate(source);
        
        float wwidth  = te.Width;
        float wheight = te.Height;
        
        // Uniform scaling happens only when the rounded aspect ratios differ by more than 2. A
        // 400×100 template placed into a 100×100 area gives 4.0 against 1.0; since 400/100 >
        // 100/100, both axes use 0.25, leaving a 100×25 image.
        if (Math.Abs(Math.Round(wwidth / wheight, 1) - Math.Round(width / height, 1)) > 2)
        {
          if (wwidth / width > wheight / height)
          {
            CB.AddTemplate(te, width / wwidth, 0, 0, width / wwidth, x, y - height);
          }
          else
          {
            CB.AddTemplate(te, height / wheight, 0, 0, height / wheight, x, y - height);
          }
        }
        else
        {
          CB.AddTemplate(te, width / wwidth, 0, 0, height / wheight, x, y - height);
        }
      }
      return (true);
    }
  }
}
