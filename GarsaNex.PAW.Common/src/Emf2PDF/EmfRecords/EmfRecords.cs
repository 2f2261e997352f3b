/*
 * Defines EMF record classes that turn metafile records into PDF output through iTextSharp. Each
 * constructor reads one record's fields from the parent writer's data and stores them as named
 * attributes on the record. WritePDF later replays those attributes against the shared GSObject
 * graphics state and the PDF content byte CB, so a record must be constructed before WriteToPDF is
 * called. Object-creation records register a brush, pen, palette or font in GSObject under the
 * handle the record carries, and EMR_DELETEOBJECT removes one by handle. Bitmap records decode DIB
 * bytes into GDI+ bitmaps and place them as PDF images.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using GarsaNex.PAW.Emf2PDF.EmfObjects;
using iTextSharp.text;
using System.Windows.Forms;
using iTextSharp.text.pdf;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
  /// <summary>
  /// Base for all records: subclasses read their fields in the constructor and implement WritePDF,
  /// whose bool result WriteToPDF hands back unchanged.
  /// </summary>
  public abstract class EmRecord : EMFXmlWriter
  {
    protected abstract	bool			WritePDF();

    public EmRecord( EMFXmlWriter parent ) : base( parent ) { }

    public bool WriteToPDF()
    {
      return WritePDF();
    }

    /// <summary>
    /// Default says this record cannot take the place of another record; subclasses may override it
    /// to allow that.
    /// </summary>
    public virtual bool CanOverride(EmRecord cmd)
    {
      return false;
    }

    /// <summary>
    /// Reports a skip whenever CB is set. Otherwise it maps both corners into page space, flipping
    /// y against PAGEHEIGHT, and returns false.
    /// </summary>
    protected virtual bool IsSkipRecord(float x1, float y1, float x2, float y2)
    {
      if (this.CB != null)
        return true;

      GSObject.Transform(ref x1, ref y1);
      GSObject.Transform(ref x2, ref y2);

      y1 = GSObject.PAGEHEIGHT - y1;
      y2 = GSObject.PAGEHEIGHT - y2;

      float xmin = Math.Min(x1, x2);
      float ymin = Math.Min(y1, y2);
      float xmax = Math.Max(x1, x2);
      float ymax = Math.Max(y1, y2);

      return false;
    }
  }

  /////////////////////////////////////////////////////////////////////////////
  // class EMR_ABORTPATH -- EMR_ABORTPATH Record
  class EMR_ABORTPATH : EmRecord
  {
    public EMR_ABORTPATH( EMFXmlWriter parent ) : base( parent ) { }

    protected override bool WritePDF()
    {
      // Ends the path mode that EMR_BEGINPATH switches on by setting the rendering mode back to 0;
      // EMR_ENDPATH does the same.
      GSObject.textRenderingMode = 0;

      return true;
    }
  }

  class EMR_ALPHABLEND : EmRecord
  {
    public EMR_ALPHABLEND(EMFXmlWriter parent) : base(parent)
    {
       // Fields are read one after another in record order, so moving any Get call would put every
       // later value under the wrong attribute name.
       this["Bounds"] = new RectL(this, "Bounds");
       this["xDest"] = GetInt32();
       this["yDest"] = GetInt32();
       this["cxDest"] = GetInt32();
       this["cyDest"] = GetInt32();
       this["BlendOperation"] = GetByte();
       this["BlendFlags"] =GetByte();
       this["SrcConstantAlpha"] = GetByte();
       this["AlphaFormat"] =GetByte();
       this["xSrc"] = GetInt32();
       this["ySrc"] = GetInt32();
       this["XformSrc"] = new XForm(this, "XformSrc");
       this["BkColorSrc"] = new ColorRef(this, "BkColorSrc");

       enDIBColors colors = (enDIBColors) GetUINT32();

       this.AddEnumAttribute("UsageSrc", colors);
       UInt32 offBmiSrc = GetUINT32();
       this["offBmiSrc"] = offBmiSrc;
       this["cbBmiSrc"] = GetUINT32();
       UInt32 offBitsSrc = GetUINT32();
       this["offBitsSrc"] = offBitsSrc;
       UInt32 cbBitsSrc = GetUINT32();
       this["cbBitsSrc"] = cbBitsSrc;
       this["cxSrc"] = GetInt32();
       this["cySrc"] = GetInt32();
       // EMF offsets count from the start of the record, including its 8-byte type and size
       // header, while Position and DataArray index the data after that header. For example, an
       // offBmiSrc of 108 gives Position 100.
       this.Position = (int) offBmiSrc - 8;

       Win32.BITMAPINFOHEADER header = (Win32.BITMAPINFOHEADER) this.GetStruct(typeof(Win32.BITMAPINFOHEADER));

       // Maps the DIB bit depth to a GDI+ pixel format; any depth other than 4, 8, 16, 24 or 32
       // throws instead of guessing a layout.
       PixelFormat pf = PixelFormat.Format24bppRgb;
       switch(header.biBitCount)
       {
         case 24:
            pf =PixelFormat.Format24bppRgb;
            break;
         case 8:
           pf = PixelFormat.Format8bppIndexed;
           break;
         case 16:
           pf = PixelFormat.Format16bppRgb555;
           break;
         case 32:
           pf = PixelFormat.Format32bppArgb;
           break;
         case 4:
           pf = PixelFormat.Format4bppIndexed;
           break;
         default:
           throw new NotImplementedException();
       }

       Bitmap bmp = new Bitmap(header.biWidth, Math.Abs(header.biHeight), pf);
       BitmapData data = bmp.LockBits(new System.Drawing.Rectangle(0, 0, header.biWidth, Math.Abs(header.biHeight)), ImageLockMode.ReadWrite, pf);				
       // Caps the copy at the locked buffer size. For example, a 10-pixel-wide 24bpp bitmap has a
       // stride of 32 bytes, so 5 rows hold 160 bytes, and a cbBitsSrc of 200 copies only 160.
       long bufferSize = (long)Math.Abs(data.Stride) * data.Height;
       int copyCount = (int)Math.Min((long)cbBitsSrc, bufferSize);
       Marshal.Copy(this.DataArray, (int)offBitsSrc - 8, data.Scan0, copyCount);
       bmp.UnlockBits(data);

       // A positive DIB height means the rows are stored bottom-up. Rotate180FlipX equals a
       // vertical flip, which puts the first row at the top; a negative height is already top-down
       // and is left as it is.
       if (header.biHeight > 0) bmp.RotateFlip(RotateFlipType.Rotate180FlipX);
       this["Bmp"] = bmp;
    }

    protected bool WritePDFOld()
    {
      iTextSharp.text.Image img = iTextSharp.text.Image.GetInstance(this["ImageBytes"] as byte[]);

      float x = this.GetInt32Attribute("xDest");
      float y = this.GetInt32Attribute("yDest");
      float w = this.GetInt32Attribute("cxSrc");
      float h = this.GetInt32Attribute("cySrc");

      RectL rect = this["Bounds"] as RectL;

      float x2 = x + rect.Width;
      float y2 = y + rect.Height;

      x = rect.X1;
      y = rect.Y1;

      x2 = rect.X2;
      y2 = rect.Y2;

      GSObject.Transform(ref x, ref y);
      GSObject.Transform(ref x2, ref y2);
      img.SetAbsolutePosition(0, 0);
      ((PdfContentByte)CB).AddImage(img, Math.Abs(x2 - x), 0, 0, Math.Abs(y2 - y), 0, 0);

      return true;
    }

    protected override bool WritePDF()
    {
      Bitmap bmp = this["Bmp"] as Bitmap;

      int xSrc = this.GetInt32Attribute("xSrc");
      int ySrc = this.GetInt32Attribute("ySrc");
      int cxSrc = this.GetInt32Attribute("cxSrc");
      int cySrc = this.GetInt32Attribute("cySrc");

      float x = this.GetInt32Attribute("xDest");
      float y = this.GetInt32Attribute("yDest");
      float cx = this.GetInt32Attribute("cxDest");
      float cy = this.GetInt32Attribute("cyDest");

      // Cuts the source rectangle out of the decoded bitmap and resamples it to device resolution.
      // For example, with cxSrc 100 and HDPI 144 the cropped image is 200 pixels wide.
      bmp = CropBitmap(bmp, new System.Drawing.Rectangle(xSrc, ySrc, cxSrc, cySrc),
        (int)(cxSrc * GSObject.HDPI / 72f), (int)(cySrc * GSObject.VDPI / 72f));

      iTextSharp.text.Image img = iTextSharp.text.Image.GetInstance(bmp, System.Drawing.Imaging.ImageFormat.Bmp);

      // A ScaledWidth or ScaledHieght of zero means no extra scaling; otherwise the ratio of
      // scaled size to window extent stretches the destination.
      float scalex = GSObject.ScaledWidth == 0 ? 1 : GSObject.ScaledWidth / GSObject.extentWx;
      float scaley = GSObject.ScaledHieght == 0 ? 1 : GSObject.ScaledHieght / GSObject.extentWy;

      // The first matrix scales the unit image square to the destination size and moves it to the
      // destination corner, flipping y against the page height. The second converts logical units
      // to points, for example 72/96 = 0.75 at 96 dpi. The CTM then applies the current world
      // transform.
      EmfParser.Matrix m = new EmfParser.Matrix(scalex * cx, 0, 0, scaley * cy,
        x - GSObject.offsetWx, this.CB.Height - (y - GSObject.offsetWy) - cy * scaley)
        * new EmfParser.Matrix(72f / GSObject.LogicalDpiX, 0, 0, 72f / GSObject.LogicalDpiY, 0, 0)
        * GSObject.CTM;

      ((PdfContentByte)CB).AddImage(img, m[0], m[1], m[2], m[3], m[4], m[5]);

      return true;
    }

    /// <summary>
    /// Draws cropRect of src into a new newWidth by newHeight bitmap with bicubic resampling. The
    /// target is first cleared to BkColorSrc, so any area the source does not cover shows that
    /// colour.
    /// </summary>
    private Bitmap CropBitmap(Bitmap src, System.Drawing.Rectangle cropRect, int newWidth, int newHeight)
    {
      ColorRef colrefSrc = this["BkColorSrc"] as ColorRef;

      Bitmap bmp = new Bitmap(newWidth, newHeight);
      using (Graphics g = Graphics.FromImage(bmp))
      {
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
        g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
        g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
        g.Clear(System.Drawing.Color.FromArgb(colrefSrc.R, colrefSrc.G, colrefSrc.B));
        g.DrawImage(src, new System.Drawing.Rectangle(0, 0, newWidth, newHeight), cropRect, GraphicsUnit.Pixel);
      }
      return bmp;
    }
  }

  /////////////////////////////////////////////////////////////////////////////
  // class EMR_BEGINPATH -- EMR_BEGINPATH Record
  class	EMR_BEGINPATH : EmRecord
  {
    public EMR_BEGINPATH( EMFXmlWriter parent ) : base( parent ) { }

    protected override bool	WritePDF()
    {
      // Switches GSObject into path mode until EMR_ENDPATH or EMR_ABORTPATH resets the mode to 0.
      // The line width is 75 logical units converted at the horizontal logical DPI, for example
      // 75/96 = 0.78125 at 96 dpi.
      GSObject.textRenderingMode = 1;
      GSObject.SetLineWidth(75f / GSObject.LogicalDpiX);

      return true;
    }
  }

  /////////////////////////////////////////////////////////////////////////////
  // class EMR_BITBLT -- EMR_BITBLT Record
  class EMR_BITBLT : EmRecord
  {
    public EMR_BITBLT( EMFXmlWriter parent ) : base( parent )
    {
      this["Bounds"] = new RectL( this, "Bounds" );
      this["xDest"] = GetInt32();
      this["yDest"] = GetInt32();
      this["cxDest"] = GetInt32();
      this["cyDest"] = GetInt32();
      // The raster operation is kept as an enum attribute, and WritePDF later compares its name to
      // decide whether a blit without an image is drawn.
      this.AddEnumAttribute( "BitBltRasterOperation", ( enTernaryRasterOperation ) EMFXmlWriter.GetBits3( GetInt32(),0, 8 ) );
      this["xSrc"] = GetInt32();
      this["ySrc"] = GetInt32();
      this["XformSrc"] = new XForm( this, "XformSrc" );
      this["BkColorSrc"] = new ColorRef( this, "BkColorSrc" );

      enDIBColors colors = (enDIBColors)GetUINT32();

      this.AddEnumAttribute( "UsageSrc", colors );
      UInt32 offBmiSrc = GetUINT32();
      this["offBmiSrc"] = offBmiSrc;
      UInt32 cbBmiSrc = GetUINT32();
      this["cbBmiSrc"] = cbBmiSrc;
      UInt32 offBitsSrc = GetUINT32();
      this["offBitsSrc"] = offBitsSrc;
      UInt32 cbBitsSrc = GetUINT32();
      this["cbBitsSrc"] = cbBitsSrc;

      // ImageBytes is stored only when a bitmap could be built, and WritePDF branches on whether
      // it is present.
      Bitmap image = GetBitmap(colors, offBmiSrc, cbBmiSrc, offBitsSrc, cbBitsSrc);
      if (image != null)
        this["ImageBytes"] = GetImageBytes(image);


    }

    protected override bool WritePDF()
    {
      // With no source bitmap the blit fills the destination rectangle with the current brush. The
      // PSDPSAOXXN operation is returned as handled without drawing anything.
      if (this["ImageBytes"] == null)
      {
        if (this["BitBltRasterOperation"].ToString() == "PSDPSAOXXN")
          return true;

        RectL rectl = this["Bounds"] as RectL;
        float x = this.GetInt32Attribute("xDest");
        float y = this.GetInt32Attribute("yDest");
        // The far corner is origin plus extent. For example, xDest 10, yDest 20, cxDest 30 and
        // cyDest 40 give corners (10,20) and (40,60) before any transform.
        float x2 = x + this.GetInt32Attribute("cxDest");
        float y2 = y + this.GetInt32Attribute("cyDest");

        if (CB == null && IsSkipRecord(x, y, x2, y2)) return true;

        GSObject.Rectangle(x, y, x2, y2);
        GSObject.Fill();
      }
      else
      {
        float x = this.GetInt32Attribute("xDest");
        float y = this.GetInt32Attribute("yDest");
        float w = this.GetInt32Attribute("cxDest");
        float h = this.GetInt32Attribute("cyDest");

        float x2 = x + w;
        float y2 = y + h;

        GSObject.Transform(ref x, ref y);
        GSObject.Transform(ref x2, ref y2);

        // The width and height come from the transformed corners, so a transform that flips an
        // axis still yields positive sizes. AddImage places the image's lower-left corner h below
        // the transformed origin.
        w = Math.Abs(x2 - x);
        h = Math.Abs(y2 - y);

        iTextSharp.text.Image img = iTextSharp.text.Image.GetInstance(this["ImageBytes"] as byte[]);

        ((PdfContentByte)CB).AddImage(img, w, 0 , 0, h, x, y - h);
      }
      return true;
    }
  }

  /////////////////////////////////////////////////////////////////////////////
  // class EMR_COMMENT -- EMR_COMMENT Record
  class	EMR_COMMENT : EmRecord
  {		
    /// <summary>
    /// Marks a document-export comment; any other comment keeps only DataSize.
    /// </summary>
    private const ulong msodocexsignature = 0x50504E55;

    public EMR_COMMENT( EMFXmlWriter parent ) : base( parent )
    {
      ////////////////////////////////////////////////////////////////////////////
      // parse out the data for the EMFSpool_GDIComment type comment

      int dataSize = base.GetInt32();
      this["DataSize"] = dataSize;

      // Stops parsing when the signature does not match, so commentType and the fields that follow
      // are set only for matching comments.
      if( msodocexsignature != (ulong) GetInt32() ) return; // return if this is not a document export comment

      enMSODOCEXCOMMENT commentTypeID = (enMSODOCEXCOMMENT) GetInt32();

      this["commentType"] = commentTypeID;
      this["commentTypeID"] = (int) commentTypeID;

      switch( commentTypeID )
      {
        case enMSODOCEXCOMMENT.msodocexcommentBeginStructNode:
          int idNodeParent = GetInt32();
          this["idNodeParent"] = idNodeParent;
          int iSortOrder = GetInt32();
          this["iSortOrder"] = iSortOrder;
          int idNode = GetInt32();
          this["idNode"] = idNode;
          enMSODOCEXSTRUCTTYPE structType = (enMSODOCEXSTRUCTTYPE) GetInt32();
          this["nodetype"] = structType;
          this["nodetypeID"] = (int) structType;
          this["pwchAltText"] = GetUnicodeString();
          // member structure
          switch( structType )
          {
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypeHeading:
              this["iHeadingLevel"] = GetInt32();
              break;
            case enMSODOCEXSTRUCTTYPE.msodocexStructTypePage:
              this["iPage"] = GetInt32();
              break;
          }

          int fContentNode = GetInt32();
          this["fContentNode"] = fContentNode;
          this["cwchAltText"] = GetUnicodeString();
          break;

        // Both text-run directions share the same layout, so they are parsed by one case.
        case enMSODOCEXCOMMENT.msodocexcommentBeginTextRun:
        case enMSODOCEXCOMMENT.msodocexcommentBeginTextRunRTL:
          int lcid = GetInt32();
          this["lcid"] = lcid;
          int cGlyphIndex = GetInt32();
          this["cGlyphIndex"] = cGlyphIndex;
          int cwchActualText = GetInt32();
          this["cwchActualText"] = cwchActualText;
          break;
      }
    }

    protected override bool	WritePDF()
    {
      // Comments are parsed for their attributes only and produce no PDF output.
      return false;
    }

    /// <summary>
    /// Maps a structure node type to a tag name. Para maps to the short tag "P", and any value not
    /// listed maps to the empty string.
    /// </summary>
    public string GetTagName(enMSODOCEXSTRUCTTYPE type)
    {
      switch (type)
      {
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeAnnotation:
          return "Annotation";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeArticle:
          return "Article";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeArtifact:
          return "Artifact";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeChart:
          return "Chart";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeChartsheet:
          return "Chartsheet";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeDiagram:
          return "Diagram";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeDialogsheet:
          return "Dialogsheet";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeDocument:
          return "Document";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeEndnote:
          return "Endnote";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeExtLink:
          return "ExtLink";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeFigure:
          return "Figure";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeFooter:
          return "Footer";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeFootnote:
          return "Footnote";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeHeader:
          return "Header";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeHeading:
          return "Heading";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeInlineShape:
          return "InlineShape";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeIntLink:
          return "IntLink";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeLinkObjR:
          return "LinkObjR";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeList:
          return "List";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeListBody:
          return "ListBody";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeListItem:
          return "ListItem";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeMacrosheet:
          return "Macrosheet";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeMax:
          return "Max";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeNil:
          return "Nil";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypePage:
          return "Page";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypePara:
          return "P";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeSlide:
          return "Slide";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeSpan:
          return "Span";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeSpanBlock:
          return "SpanBlock";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeTable:
          return "Table";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeTD:
          return "TD";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeTextbox:
          return "Textbox";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeTH:
          return "TH";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeTOC:
          return "TOC";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeTOCI:
          return "TOCI";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeTR:
          return "TR";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeWorkbook:
          return "Workbook";
        case enMSODOCEXSTRUCTTYPE.msodocexStructTypeWorksheet:
          return "Worksheet";
        default:
          return "";
      }
    }
  }

  /////////////////////////////////////////////////////////////////////////////
  // class EMR_CREATEBRUSHINDIRECT -- EMR_CREATEBRUSHINDIRECT Record
  class EMR_CREATEBRUSHINDIRECT : EmRecord
  {
    public EMR_CREATEBRUSHINDIRECT( EMFXmlWriter parent ) : base( parent )
    {
      this["ihBrush"] = GetUINT32();
      this["LogBrush"] = new LogBrushEx( this, "LogBrush" );
    }

    protected override bool	WritePDF()
    {
      // Registers the brush in GSObject under its handle so that later records can refer to it by
      // that number.
      GSObject.AddMetaObject(this.GetUINT32Attribute("ihBrush"), this["LogBrush"] as LogBrushEx, false);
      return true;
    }
  }

  /////////////////////////////////////////////////////////////////////////////
  // class EMR_CREATEDIBPATTERNBRUSHPT -- EMR_CREATEDIBPATTERNBRUSHPT Record
  class EMR_CREATEDIBPATTERNBRUSHPT : EmRecord
  {
    public EMR_CREATEDIBPATTERNBRUSHPT( EMFXmlWriter parent ) : base( parent )
    {
      // The pattern brush is parsed only; its WritePDF returns false and registers nothing.
      this["ihBrush"] = GetUINT32();
      this.AddEnumAttribute( "Usage", ( enDIBColors ) GetUINT32() );
      this["offBmi"] = GetUINT32();
      this["cbBmi"] = GetUINT32();
      this["offBits"] = GetUINT32();
      this["cbBits"] = GetUINT32();
    }

    protected override bool	WritePDF()
    {
      return false;
    }
  }

  class EMR_CREATEMONOBRUSH : EmRecord
  {
    public EMR_CREATEMONOBRUSH(EMFXmlWriter parent) : base(parent)
    {
      // All fields are read into locals first and stored afterwards, so the reading order matches
      // the record layout whatever order the attributes are added in.
      this["ihBrush"] = GetInt32();
      enDIBColors Usage = (enDIBColors)GetInt32();
      UInt32 offBmi = GetUINT32();
      UInt32 cbBmi = GetUINT32();
      UInt32 offBits = GetUINT32();
      UInt32 cbBits = GetUINT32();

      this.AddEnumAttribute("Usage", Usage);
      this["offBmi"] = offBmi;
      this["cbBmi"] = cbBmi;
      this["offBits"] = offBits;
      this["cbBits"] = cbBits;

      // As in EMR_BITBLT, the bitmap bytes are kept only when GetBitmap returns an image; WritePDF
      // does not use them.
      Bitmap image = GetBitmap(Usage, offBmi, cbBmi, offBits, cbBits);
      if (image != null)
        this["ImageBytes"] = GetImageBytes(image);
    }

    protected override bool WritePDF()
    {
      return false;
    }
  }


  ///////////////////////////////////////////////////////////////////////////
  // class EMR_CREATEPALETTE -- EMR_CREATEPALETTE Record
  class EMR_CREATEPALETTE : EmRecord
  {
    public EMR_CREATEPALETTE( EMFXmlWriter parent ) : base( parent )
    {
      this["ihPal"] = GetUINT32();
      this["LogPalette"] = new EmfObjects.LogPalette( this, "LogPalette" );
    }

    protected override bool	WritePDF()
    {
      // The palette is registered under ihPal, yet the method returns false.
      GSObject.AddMetaObject(this.GetUINT32Attribute("ihPal"), this["LogPalette"] as EmBaseObject, false);
      return false;
    }
  }

  ///////////////////////////////////////////////////////////////////////////
  // class EMR_CREATEPEN -- EMR_CREATEPEN Record
  class EMR_CREATEPEN : EmRecord
  {
    public EMR_CREATEPEN( EMFXmlWriter parent ) : base( parent )
    {
      this["ihPen"] = GetUINT32();
      this["LogPen"] = new LogPen( this, "LogPen" );
    }

    protected override bool	WritePDF()
    {
      // Registers the pen under ihPen, to be looked up later by that handle.
      GSObject.AddMetaObject(this.GetUINT32Attribute("ihPen"), this["LogPen"] as EmBaseObject, false);
      return true;
    }
  }
  ///////////////////////////////////////////////////////////////////////////
  // class EMR_DELETEOBJECT -- EMR_DELETEOBJECT Record
  class EMR_DELETEOBJECT : EmRecord
  {
    public EMR_DELETEOBJECT( EMFXmlWriter parent ) : base( parent )
    {
      this["ihObject"] = GetInt32();
    }

    protected override bool	WritePDF()
    {
      // Removes the object stored under this handle from GSObject's table.
      GSObject.DeleteMetaObject(this.GetInt32Attribute("ihObject"));
      return true;
    }
  }
  ///////////////////////////////////////////////////////////////////////////
  // class EMR_ELLIPSE -- EMR_ELLIPSE Record
  class EMR_ELLIPSE : EmRecord
  {
    public EMR_ELLIPSE( EMFXmlWriter parent ) : base( parent )
    {
      this["Box"] = new EmfObjects.RectL( this, "Box" );
    }

    protected override bool	WritePDF()
    {
      // Builds the ellipse from four cubic Bézier curves: it starts at the left midpoint and
      // passes through the top, right and bottom midpoints back to the start. Each control point
      // sits 0.2236 of the full width or height in from a corner. For a box from (0,0) to (100,50)
      // the first curve runs from (0,25) through controls (0,11.18) and (22.36,0) to (50,0).
      RectL rectl = this["Box"] as RectL;

      float xStart = rectl.X1;
      float yStart = rectl.Y1 + rectl.Height/2f;

      float cx1 = rectl.X1;
      float cy1 = rectl.Y1 + rectl.Height * 0.2236f;

      float cx2 = rectl.X1 + rectl.Width * 0.2236f;
      float cy2 = rectl.Y1;

      float x2 = rectl.X1 + rectl.Width/2f;
      float y2 = rectl.Y1;

      GSObject.MoveTo(xStart, yStart);

      GSObject.CurveTo(cx1, cy1, cx2, cy2, x2, y2);

      cx1 = rectl.X2 - rectl.Width * 0.2236f;
      cy1 = rectl.Y1;

      cx2 = rectl.X2;
      cy2 = rectl.Y1 + rectl.Height * 0.2236f;

      x2 = rectl.X2;
      y2 = rectl.Y1 + rectl.Height/2f;

      GSObject.CurveTo(cx1, cy1, cx2, cy2, x2, y2);

      cx1 = rectl.X2;
      cy1 = rectl.Y2 - rectl.Height * 0.2236f;

      cx2 = rectl.X2 - rectl.Width * 0.2236f;
      cy2 = rectl.Y2;

      x2 = rectl.X1 + rectl.Width/2f;
      y2 = rectl.Y2;

      GSObject.CurveTo(cx1, cy1, cx2, cy2, x2, y2);

      cx1 = rectl.X1 + rectl.Width * 0.2236f;
      cy1 = rectl.Y2;

      cx2 = rectl.X1;
      cy2 = rectl.Y2 - rectl.Height * 0.2236f;

      x2 = rectl.X1;
      y2 = rectl.Y1 + rectl.Height/2f;

      GSObject.CurveTo(cx1, cy1, cx2, cy2, x2, y2);
      GSObject.ClosePath();
      // The closed outline is only stroked; no fill is issued.
      GSObject.Strock();

      return true;
    }
  }
  ///////////////////////////////////////////////////////////////////////////
  // class EMR_ENDPATH -- EMR_ENDPATH Record
  class EMR_ENDPATH : EmRecord
  {
    public EMR_ENDPATH( EMFXmlWriter parent ) : base( parent ) { }

    protected override bool	WritePDF()
    {
      GSObject.textRenderingMode = 0;

      return true;
    }
  }
  ///////////////////////////////////////////////////////////////////////////
  // class EMR_EOF -- EMR_EOF Record
  class EMR_EOF : EmRecord
  {
    public EMR_EOF( EMFXmlWriter parent ) : base( parent )
    {
      int palCnt = GetInt32();
      this["nPalEntries"] = palCnt;
      int palEntries = GetInt32();
      this["offPalEntries"] = palEntries;

      // offPalEntries counts from the record start, so 8 is subtracted as for the bitmap offsets.
      // For example, an offset of 16 gives Position 8.
      this.Position = palEntries - 8;

      // Each palette entry is stored as PaletteEntries0, PaletteEntries1 and so on; with
      // nPalEntries 0 the loop does not run.
      for( int i = 0; i < palCnt ; ++i )
      {
        string entryName = "PaletteEntries" + i.ToString();
        this[entryName] = new LogPaletteEntry( this, entryName );
      }

      // SizeLast is the final 4 bytes of the record data, so it is read from DataSize - 4 whatever
      // the palette held.
      this.Position = DataSize - 4;
      this["SizeLast"] = GetInt32();
    }

    protected override bool WritePDF()
    {
      return true;
    }
  }

  ///////////////////////////////////////////////////////////////////////////
  // class EMR_EXCLUDECLIPRECT -- EMR_EXCLUDECLIPRECT Record
  class EMR_EXCLUDECLIPRECT : EmRecord
  {
    public EMR_EXCLUDECLIPRECT( EMFXmlWriter parent ) : base( parent )
    {
      this["Clip"] = new RectL( this, "Bounds" );
    }

    protected override bool WritePDF()
    {
      return false;
    }
  }

  class EMR_EXTCREATEFONTINDIRECTW : EmRecord
  {
    public EMR_EXTCREATEFONTINDIRECTW(EMFXmlWriter parent) : base(parent)
    {
      int ihFonts = GetInt32();
      this["FontID"] = ihFonts;
      EmBaseObject logFont = null;
      // The size of the data after the 4-byte handle picks the font layout: 320 bytes or less is
      // read as LogFont, anything larger as LogFontExDv.
      if(this.DataSize-4 <= 320)
      { // LogFont
        logFont = new LogFont(this, "LogFont");
        logFont.ObjectID = ihFonts;
        this["LogFont"] = logFont;
      }
      else
      { // LogFontExDV
        logFont = new LogFontExDv(this, "LogFontExDv");
        logFont.ObjectID = ihFonts;
        this["LogFontExDv"] = logFont;
      }
    }

    protected override bool WritePDF()
    {
      // Exactly one of the two font attributes was set by the constructor, so whichever is
      // non-null is the font to register.
      EmBaseObject logFont = (this["LogFont"]!= null ? this["LogFont"] : this["LogFontExDv"]) as EmBaseObject;

      // Registers the font under the handle read from the record, which the constructor copied
      // into ObjectID.
      GSObject.AddMetaObject((UInt32)logFont.ObjectID, logFont, false);

      return true;
    }
  }

  ///////////////////////////////////////////////////////////////////////////
  // class EMR_EXTSELECTCLIPRGN -- EMR_EXTSELECTCLIPRGN Record
  class EMR_EXTSELECTCLIPRGN : EmRecord
  {
    enum enRegionMode { RGN_AND = 1, RGN_OR, RGN_XOR, RGN_DIFF, RGN_COPY };

    public EMR_EXTSELECTCLIPRGN( EMFXmlWriter parent ) : base( parent )
    {
      this["RgnDataSize"] = GetUINT32();
      enRegionMode regionMode = (enRegionMode) GetInt32();
      this.AddEnumAttribute( "RegionMode",  regionMode);

      // RGN_COPY is read without region data, so RgnData exists only for the other modes.
      if( regionMode != enRegionMode.RGN_COPY )
      {
        this["RgnData"] = new RegionData( this, "RgnData" );
      }
    }
    protected override bool WritePDF()
    {
      // 5 is RGN_COPY in enRegionMode. The || returns true before SelectRegion can be reached,
      // since no RgnData was read in that mode.
      return (this.GetInt32Attribute("RegionModeID")==5 || (this["RgnData"] as RegionData).SelectRegion());
    }
  }
}
