/*
 * Parses an image record that places its image through three destination points. The C and P flags
 * choose integer, float or relative point types, and the image-attributes id, source unit, source
 * rectangle and count are read from the body. WritePDF hands off to WritePDF1, which turns the
 * points into an axis-aligned box, writes any image attributes, cuts a template from the source
 * rectangle and adds it through CB. It uses a simple scale when the CTM is the identity and a full
 * matrix otherwise. WritePDF1old and WritePDFXX are further placement routines working on the same
 * parsed data.
 */
using System;

using GarsaNex.PAW.Emf2PDF;
using GarsaNex.PAW.Emf2PDF.EmfObjects;
using GarsaNex.PAW.EmfParser;

using iTextSharp.text;
using iTextSharp.text.pdf;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
  class EmfPlusDrawImagePoints : EmRecord
  {
    public EmfPlusDrawImagePoints(GarsaNex.PAW.Emf2PDF.EMFXmlWriter parent)
      : base(parent)
    {
      UInt32 flgC = EMFXmlWriter.GetBits3(this.Flags, 14, 1);
      bool c = flgC == 1;
      this["C"] = c;

      UInt32 flgE = EMFXmlWriter.GetBits3(this.Flags, 13, 1);
      bool e = flgE == 1;
      this["E"] = e;

      UInt32 flgP = EMFXmlWriter.GetBits3(this.Flags, 11, 1);
      bool p = flgP == 1;
      this["P"] = p;

      byte objId = (byte)EMFXmlWriter.GetBits3(this.Flags, 0, 8);
      this["ObjectID"] = objId;

      this["ImageAttributesID"] = this.GetUINT32();
      this["SrcUnit"] = (enUnitType)this.GetInt32();
      this["SrcRect"] = new EmfPlusRectF(this, "SrcRect");
      // Count is stored, but exactly three points are read after it, whatever its value.
      UInt32 count = this.GetUINT32();
      this["Count"] = count;
      // P takes priority: relative EmfPlusPointR points are read whenever P is set, and only
      // otherwise does C choose between EmfPlusPoint and EmfPlusPointF.
      if (p == true)
      {
        this["Point1"] = new EmfPlusPointR(this, "Point1");
        this["Point2"] = new EmfPlusPointR(this, "Point2");
        this["Point3"] = new EmfPlusPointR(this, "Point3");
      }
      else
      {
        if (c == true)
        {
          this["Point1"] = new EmfPlusPoint(this, "Point1");
          this["Point2"] = new EmfPlusPoint(this, "Point2");
          this["Point3"] = new EmfPlusPoint(this, "Point3");
        }
        else
        {
          this["Point1"] = new EmfPlusPointF(this, "Point1");
          this["Point2"] = new EmfPlusPointF(this, "Point2");
          this["Point3"] = new EmfPlusPointF(this, "Point3");
        }
      }
    }

    protected bool WritePDF1()
    {
      EmfPlusImage img = (EmfPlusImage)this.GSObject.GetMetaObject(this.GetUINT32Attribute("ObjectID"), true);
      float leftX, bottomY, rightX, topY;

      // The type of Point1 decides how all three points are cast. Point1 gives the left X and one
      // Y, Point2 only the right X, and Point3 only the other Y, so the result is an axis-aligned
      // box. Relative points end in NotSupportedException.
      if (this["Point1"] is EmfPlusPoint)
      {
        leftX = (this["Point1"] as EmfPlusPoint).X;
        bottomY = (this["Point1"] as EmfPlusPoint).Y;
        rightX = (this["Point2"] as EmfPlusPoint).X;
        topY = (this["Point3"] as EmfPlusPoint).Y;
      }
      else if (this["Point1"] is EmfPlusPointF)
      {
        leftX = (this["Point1"] as EmfPlusPointF).X;
        bottomY = (this["Point1"] as EmfPlusPointF).Y;
        rightX = (this["Point2"] as EmfPlusPointF).X;
        topY = (this["Point3"] as EmfPlusPointF).Y;
      }
      else
      {
        throw new NotSupportedException("Relative image points are not supported.");
      }

      // Swapping by min/max makes leftX ≤ rightX and bottomY ≤ topY in record space, so the sizes
      // computed below are never negative.
      float xt = Math.Max(leftX, rightX);
      leftX = Math.Min(leftX, rightX);
      rightX = xt;

      float yt = Math.Max(bottomY, topY);
      bottomY = Math.Min(bottomY, topY);
      topY = yt;

      // height and recordWidth are record-space sizes, used by the matrix branch; width and
      // height1 below are the sizes after GSObject.Transform, used by the identity branch.
      float height = topY - bottomY;
      float recordWidth = rightX - leftX;

      float x, y;
      x = leftX;
      y = bottomY;

      //prepare all the parameters
      EmfPlusImageAttribute iai =
        (EmfPlusImageAttribute)this.GSObject.GetMetaObject(this.GetUINT32Attribute("ImageAttributesID"), true);
      if (iai != null)
      {
        iai.WriteImageAttributesToPDF();
      }

      EmfPlusRectF rf = (EmfPlusRectF)this["SrcRect"];
      float ex1 = Math.Min(rf.X1, rf.X2);
      float ey1 = Math.Min(rf.Y1, rf.Y2);
      float ex2 = Math.Max(rf.X1, rf.X2);
      float ey2 = Math.Max(rf.Y1, rf.Y2);

      Rectangle source = new Rectangle(ex1, ey1, ex2, ey2);

      PdfTemplate te = img.GetImageTemplate(source);
      // Here the scale divisors come from the source rectangle, whereas DrawImage and WritePDFXX
      // divide by the template's own width and height.
      float wwidth = source.Width;
      float wheight = source.Height;

      GSObject.Transform(ref leftX, ref bottomY);
      GSObject.Transform(ref rightX, ref topY);
      float width = rightX - leftX;
      float height1 = Math.Abs(topY - bottomY);

      float pw = GSObject.PAGEWIDTH;
      float ph = GSObject.PAGEHEIGHT;
      GSObject.VCTM.Inverse().Transform(ref pw, ref ph);
      // For a flipped result, the template's lower edge is bottomY − height1; for example,
      // transformed Y values of 700 and 600 give 600.
      float bottomYXXX = bottomY > topY ? bottomY - height1 : bottomY;
      float sy = bottomY > topY ? -1 : 1; // Flip the image, bottomY > topY means it was enverted

      // With an identity CTM the transformed box is used directly: each axis is scaled from source
      // size to box size, and the template sits at the box's lower-left corner.
      if (GSObject.CTM.Equals(new Matrix(1, 0, 0, 1, 0, 0)))
      {
        CB.AddTemplate(te, width / wwidth, 0, 0, height1 / wheight, leftX, bottomYXXX);
      }
      else
      {
        // The first matrix scales the template to the record size; the next three flip it about
        // its own vertical centre. Example: height
        // 50 maps y=0 to 50 and y=50 to 0. The result is then moved to the record position, mapped
        // by VCTM and flipped into PDF page coordinates, where Y grows upward.
        Matrix m = new Matrix(recordWidth / wwidth, 0, 0, height / wheight, 0, 0)
          * new Matrix(1, 0, 0, 1, 0, -height / 2)
          * new Matrix(1, 0, 0, sy, 0, 0)
          * new Matrix(1, 0, 0, 1, 0, height / 2)
          * new Matrix(1, 0, 0, 1, x, y)
          * GSObject.VCTM
          * new Matrix(1, 0, 0, -1, 0, GSObject.PAGEHEIGHT);
        
        // m[0] to m[5] fill AddTemplate's a–f parameters, so the combined scale, flip, translation
        // and VCTM reach the template in one call.
        CB.AddTemplate(te, m[0], m[1], m[2], m[3], m[4], m[5]);
      }
      return (true);
    }

    /// <summary>
    /// Normalises and transforms the points like WritePDF1, then builds S*T1*R*T2*T0. This scales
    /// the template to the box, moves its centre to the origin, rotates it, moves it back and
    /// translates it onto the page.
    /// </summary>
    protected bool WritePDF1old()
    {
      EmfPlusImage img = (EmfPlusImage)this.GSObject.GetMetaObject(this.GetUINT32Attribute("ObjectID"), true);
      float leftX, bottomY, rightX, topY;

      if (this["Point1"] is EmfPlusPoint)
      {
        leftX = (this["Point1"] as EmfPlusPoint).X;
        bottomY = (this["Point1"] as EmfPlusPoint).Y;
        rightX = (this["Point2"] as EmfPlusPoint).X;
        topY = (this["Point3"] as EmfPlusPoint).Y;
      }
      else if (this["Point1"] is EmfPlusPointF)
      {
        leftX = (this["Point1"] as EmfPlusPointF).X;
        bottomY = (this["Point1"] as EmfPlusPointF).Y;
        rightX = (this["Point2"] as EmfPlusPointF).X;
        topY = (this["Point3"] as EmfPlusPointF).Y;
      }
      else
      {
        throw new NotSupportedException("Relative image points are not supported.");
      }

      float xt = Math.Max(leftX, rightX);
      leftX = Math.Min(leftX, rightX);
      rightX = xt;
      
      float yt = Math.Max(bottomY, topY);
      bottomY = Math.Min(bottomY, topY);
      topY = yt;

      //prepare all the parameters
      EmfPlusImageAttribute iai =
        (EmfPlusImageAttribute)this.GSObject.GetMetaObject(this.GetUINT32Attribute("ImageAttributesID"), true);
      if (iai != null)
      {
        iai.WriteImageAttributesToPDF();
      }

      EmfPlusRectF rf = (EmfPlusRectF)this["SrcRect"];
      float ex1 = Math.Min(rf.X1, rf.X2);
      float ey1 = Math.Min(rf.Y1, rf.Y2);
      float ex2 = Math.Max(rf.X1, rf.X2);
      float ey2 = Math.Max(rf.Y1, rf.Y2);

      Rectangle source = new Rectangle(ex1, ey1, ex2, ey2);

      PdfTemplate te = img.GetImageTemplate(source);
      float wwidth = source.Width;
      float wheight = source.Height;

      GSObject.Transform(ref leftX, ref bottomY);
      GSObject.Transform(ref rightX, ref topY);
      float width = rightX - leftX;
      float height = Math.Abs(topY - bottomY);
      
      // Y is measured down from CB.Height: ay = CB.Height − bottomY, and ay1 sits height above it.
      float ax = leftX;
      float ax1 = leftX + width;
      float ay = CB.Height - bottomY;
      float ay1 = ay + height;

      float rotate = 0;
      // y3 ends up as the box width and height1 as the box height: for ay=100 and height 40, x3 is
      // 140 and height1 is 140 − 100 = 40.
      float x1 = ax;
      float y2 = ay;
      float x3 = ay1;
      float y3 = ax1 - x1;
      float height1 = x3 - y2;

      // rotateAngle converts rotate from degrees to radians with its sign negated; with rotate at
      // 0, R is the identity.
      float rotateAngle = -(float)Math.PI * rotate / 180;
      Matrix T0 = new Matrix(1, 0, 0, 1, x1, GSObject.PAGEHEIGHT - x3);
      Matrix S = new Matrix(y3 / wwidth, 0, 0, height1 / wheight, 0, 0);
      Matrix T1 = new Matrix(1, 0, 0, 1, -y3 / 2, -height1 / 2);
      Matrix R = rotate == 0 ? new Matrix(1, 0, 0, 1, 0, 0) 
        : new Matrix((float)Math.Cos(rotateAngle), (float)Math.Sin(rotateAngle), -(float)Math.Sin(rotateAngle), (float)Math.Cos(rotateAngle), 0, 0);
      Matrix T2 = new Matrix(1, 0, 0, 1, y3 / 2, height1 / 2);
      Matrix M = S * T1 * R * T2 * T0;
      CB.AddTemplate(te, M[0], M[1], M[2], M[3], M[4], M[5]);

      return (true);
    }
    
    /// <summary>
    /// Record output is produced by WritePDF1.
    /// </summary>
    protected override bool WritePDF()
    {
      return WritePDF1();
    }

    /// <summary>
    /// Places the image like DrawImage.WritePDF: it normalises and transforms the three-point box,
    /// keeps the template's aspect ratio when the rounded ratios differ by more than 2, and
    /// measures Y from PAGEHEIGHT.
    /// </summary>
    protected bool WritePDFXX()
    {
      EmfPlusImage img = (EmfPlusImage)this.GSObject.GetMetaObject(this.GetUINT32Attribute("ObjectID"), true);
      float x, y, x2, y2;
      if (this["Point1"] is EmfPlusPoint)
      {
        x = (this["Point1"] as EmfPlusPoint).X;
        y = (this["Point1"] as EmfPlusPoint).Y;
        x2 = (this["Point2"] as EmfPlusPoint).X;
        y2 = (this["Point3"] as EmfPlusPoint).Y;
      }
      else if (this["Point1"] is EmfPlusPointF)
      {
        x = (this["Point1"] as EmfPlusPointF).X;
        y = (this["Point1"] as EmfPlusPointF).Y;
        x2 = (this["Point2"] as EmfPlusPointF).X;
        y2 = (this["Point3"] as EmfPlusPointF).Y;
      }
      else
      {
        throw new NotSupportedException("Relative image points are not supported.");
      }

      float xt = Math.Max(x, x2);
      x = Math.Min(x, x2);
      x2 = xt;
      float yt = Math.Max(y, y2);
      y = Math.Min(y, y2);
      y2 = yt;

      //prepare all the parameters
      EmfPlusImageAttribute iai = 
        (EmfPlusImageAttribute)this.GSObject.GetMetaObject(this.GetUINT32Attribute("ImageAttributesID"), true);
      if (iai != null)
      {
        iai.WriteImageAttributesToPDF();
      }

      EmfPlusRectF rf = (EmfPlusRectF)this["SrcRect"];
      float ex1 = Math.Min(rf.X1, rf.X2);
      float ey1 = Math.Min(rf.Y1, rf.Y2);
      float ex2 = Math.Max(rf.X1, rf.X2);
      float ey2 = Math.Max(rf.Y1, rf.Y2);
      
      Rectangle source = new Rectangle(ex1, ey1, ex2, ey2);

      GSObject.Transform(ref x, ref y);
      GSObject.Transform(ref x2, ref y2);
      float width = x2 - x;
      float height = Math.Abs(y2 - y);

      PdfTemplate te = img.GetImageTemplate(source);
      float wwidth = te.Width;
      float wheight = te.Height;

      if (Math.Abs(Math.Round(wwidth / wheight, 1) - Math.Round(width / height, 1)) > 2) 
      {
        if (wwidth / width > wheight / height)
        {
          // Y is placed at PAGEHEIGHT − |y − height|; for PAGEHEIGHT 800, y 100 and height 40 that
          // gives 740.
          CB.AddTemplate(te, width / wwidth, 0, 0, width / wwidth, x, GSObject.PAGEHEIGHT - Math.Abs(y - height));
        }
        else
        {
          CB.AddTemplate(te, height / wheight, 0, 0, height / wheight, x, GSObject.PAGEHEIGHT - Math.Abs(y - height));
        }
      }
      else
      {
        Parent.CB.AddTemplate(te, width / wwidth, 0, 0, height / wheight, x, GSObject.PAGEHEIGHT - Math.Abs(y - height));
      }
      return (true);
    }
  }
}
