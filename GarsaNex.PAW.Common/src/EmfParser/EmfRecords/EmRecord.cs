using System;
using iTextSharp.text.pdf;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.EmfParser.EmfObjects;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
  /// <summary>
  /// Base class for all EMF Records
  /// </summary>
  public abstract class EmRecord :EMFXmlWriter, IDisposable
  {
    #region Abstract methods

    /// <summary>
    /// Method to draw the object in the attached PdfContentByte
    /// </summary>
    /// <returns>Returns true, if an fitting PDF Command was executed, else false</returns>
    protected abstract bool WritePDF ();

    #endregion


    #region Basic Methods

    /// <summary>
    /// Suppresses finalization of this record
    /// </summary>
    public void Dispose ()
    {
      GC.SuppressFinalize (this);
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="parent">Parent XML element</param>
    public EmRecord (EMFXmlWriter parent) : base (parent)
    {
    }

    /// <summary>
    /// Method calls the WritePDF-method of the concrete record
    /// </summary>
    /// <returns>Returns true, if an fitting PDF Command was executed, else false</returns>
    public bool WriteToPDF ()
    {
      // Public entry point that lets callers outside the hierarchy trigger the protected WritePDF.
      return WritePDF ();
    }

    /// <summary>
    /// Determine, if a record can be overridden by another record
    /// </summary>
    /// <param name="cmd">Record, that possibly overrides this record</param>
    /// <returns>Returns true, if cmd overrides this</returns>
    public virtual bool CanOverride (EmRecord cmd)
    {
      return false;
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Methods determines, if a certain record has to be drawed
    /// </summary>
    /// <param name="x1">Left/Right edge</param>
    /// <param name="y1">Top/Bottom edge</param>
    /// <param name="x2">Right/Left edge</param>
    /// <param name="y2">Bottom/Top edge</param>
    /// <returns>Returns true, if supplied Coordinates are not in a relevant area</returns>
    protected virtual bool IsSkipRecord (float x1, float y1, float x2, float y2)
    {
      // Inside a template every record reports skip; callers that must draw there test for
      // templates before calling.
      if (CB is PdfTemplate)
        return true;

      GSObject.Transform (ref x1, ref y1);
      GSObject.Transform (ref x2, ref y2);
      // Page height minus y gives a top-down y for the form tag test, e.g. height 842 and y 800
      // give 42.
      y1 = PDF.writer.PageSize.Height - y1;
      y2 = PDF.writer.PageSize.Height - y2;

      //order x and y
      float xl = Math.Min (x1, x2);
      float yl = Math.Min (y1, y2);
      float xr = Math.Max (x1, x2);
      float yr = Math.Max (y1, y2);
      if (PDF.IsInsideFormTag (xl, yl, xr, yr))
        return true;
      return false;
    }

    /// <summary>
    /// Setup an Object for fields
    /// </summary>
    /// <param name="path">The path class to setup an area for</param>
    protected virtual bool TagAt (EmfPlusPath path)
    {
	    // In PowerPoint, paths with a negative left or top edge get no tag and report false.
	    bool isPowerpoint = Globals.AppType == Globals.enOfficeAppType.PowerPoint;
	    if (isPowerpoint && (path.BoundingBoxLeft < 0 || path.BoundingBoxTop < 0))
	      return false;
      // The box is passed as two corners, with bPath marking it as a path area.
      return TagAt (path.BoundingBoxLeft, path.BoundingBoxTop, path.BoundingBoxLeft + path.BoundingBoxWidth, path.BoundingBoxTop + path.BoundingBoxHeight, true);
    }

    /// <summary>
    /// Tags the rectangle's corners with the default non-path flag.
    /// </summary>
    protected virtual bool TagAt(RectBase rect)
    {
      return TagAt (rect.X1, rect.Y1, rect.X2, rect.Y2);
    }

    /// <summary>
    /// Setup an object for fields
    /// </summary>
    /// <param name="x1">Left/Right edge</param>
    /// <param name="y1">Top/Bottom edge</param>
    /// <param name="x2">Right/Left edge</param>
    /// <param name="y2">Bottom/Top edge</param>
    protected virtual bool TagAt (float x1, float y1, float x2, float y2, bool bPath = false)
    {
      // No tag is started in templates or outside an EMF image, yet true is still returned.
      if (CB is PdfTemplate || !PDF.IsWithinEMFImage())
        return true;

      // Unlike the single-point overload, y stays in transformed coordinates without flipping
      // against the page height.
      GSObject.Transform (ref x1, ref y1);
      GSObject.Transform (ref x2, ref y2);
      //order x and y
      float xl = Math.Min (x1, x2);
      float yl = Math.Min (y1, y2);
      float xr = Math.Max (x1, x2);
      float yr = Math.Max (y1, y2);
      return PDF.StartTagAt (xl, yl, xr, yr, false, bPath);
    }

    protected virtual bool TagAt (float x, float y)
    {
      if (CB is PdfTemplate)
        return true;
      GSObject.Transform (ref x, ref y);
      if (CB is PdfTemplate)
        y = (CB as PdfTemplate).Height - y;
      else
        y = PDF.writer.PageSize.Height - y;
      return PDF.StartTagAt (x, y, false);
    }

    /// <summary>
    /// Callers pair this with TagAt and skip it in templates, where no tag is started.
    /// </summary>
    protected virtual void EndTag()
    {
      PDF.EndTag ();
    }

    #endregion//Protected Methods
  }
}
