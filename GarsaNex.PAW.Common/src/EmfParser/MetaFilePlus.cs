/*
 * Scans a GDI+ metafile once, at construction, by enumerating its records against a throwaway 1x1
 * bitmap surface, and notes which kinds of content appear in it. The constructor stores the
 * metafile and runs the enumeration right away, so the three content flags and the two DPI fields
 * are set before the object is returned. The callback sorts each record by its type. Header
 * records supply the logical DPI, image-transfer records set the image flag, shape and path
 * records set the graphics flag, and text-output records set the text flag. The flags are only
 * ever assigned true, so a single matching record anywhere in the file is enough to set one.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace GarsaNex.PAW.EmfParser
{
    public class MetaFilePlus
    {
      
        /// <summary>
        /// The metafile whose records are enumerated, kept for the object's lifetime.
        /// </summary>
        private Metafile _mf;

        /// <summary>
        /// Each flag starts false and stays false when no record of its group is enumerated, for
        /// example in a metafile holding only state records.
        /// </summary>
        private bool _containeImages = false;
        private bool _containeText = false;
        private bool _containeGraphics = false;

        public bool ContaineImages
        {
            get { return _containeImages; }
        }
        public bool ContaineText
        {
            get { return _containeText; }
        }
        public bool ContaineGraphics
        {
            get { return _containeGraphics; }
        }
        /// <summary>
        /// Filled from the Header record and left at 0 when no header is delivered; these are
        /// public fields, so callers can also overwrite them.
        /// </summary>
        public int LogicalDpiY = 0;
        public int LogicalDpiX = 0;
        /// <summary>
        /// All the work happens inside this constructor, so the properties are final as soon as it
        /// returns.
        /// </summary>
        public MetaFilePlus( Metafile mf)
        {          
            this._mf = mf;
            ProcessMetaFile();
        }
       
        private void ProcessMetaFile()
        {
            // The bitmap only provides a Graphics target for the enumeration. Nothing is drawn on
            // it, because the callback never plays back any record.
            using(Graphics graphics = Graphics.FromImage(new Bitmap(1, 1)))
            {
                Graphics.EnumerateMetafileProc callback = new Graphics.EnumerateMetafileProc(EnhMetaFileProc);
                Point destPoint = new Point(0, 0);

                // No user data is passed, because the callback writes its results straight into
                // the instance fields.
                IntPtr callbackData = IntPtr.Zero;

                // Calls EnhMetaFileProc once for each record, in file order, and blocks until the
                // enumeration finishes or the callback returns false.
                graphics.EnumerateMetafile(_mf, destPoint, callback, callbackData);
            }
          
        }
        /// <summary>
        /// The callbackData parameter is the playback delegate, which this method never calls.
        /// Returning true on every path keeps the enumeration running to the end of the file.
        /// </summary>
        private bool EnhMetaFileProc(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
        {
            switch (recordType)
            {
                // The DPI values are read as 32-bit integers at byte offsets 8 and 12 of the
                // header, using BitConverter in machine byte order. For example, on a
                // little-endian machine, bytes 60 00 00 00 at offset 8 give LogicalDpiX = 96.
                case EmfPlusRecordType.Header:
                    byte[] header = null;
                    if (data != IntPtr.Zero)
                    {
                        header = new byte[dataSize];
                        Marshal.Copy(data, header, 0, dataSize);
                    }
                    LogicalDpiX = BitConverter.ToInt32(header, 8);
                    LogicalDpiY = BitConverter.ToInt32(header, 12);
                    break;
                // These are bitmap and raster-transfer records from EMF, WMF and EMF+. Any one of
                // them marks the metafile as containing images.
                case EmfPlusRecordType.EmfStretchBlt:
                case EmfPlusRecordType.EmfPlgBlt:
                case EmfPlusRecordType.EmfStretchDIBits:
                case EmfPlusRecordType.EmfMaskBlt:
                case EmfPlusRecordType.DrawImage:
                case EmfPlusRecordType.DrawImagePoints:
                case EmfPlusRecordType.EmfBitBlt:
                case EmfPlusRecordType.EmfAlphaBlend:
                case EmfPlusRecordType.EmfTransparentBlt:
                case EmfPlusRecordType.WmfPatBlt:
                case EmfPlusRecordType.WmfStretchBlt:
                case EmfPlusRecordType.WmfStretchDib:                    
                case EmfPlusRecordType.WmfBitBlt:
                case EmfPlusRecordType.WmfDibBitBlt:
                case EmfPlusRecordType.WmfDibStretchBlt:
                    _containeImages = true;
                    break;
                // Besides shape, fill and region records, this group also counts path bookkeeping
                // records such as EmfBeginPath and EmfAbortPath, plus EmfMoveToEx,
                // WmfRealizePalette and DrawDriverString. So a metafile can report graphics
                // without having stroked a visible line.
                case EmfPlusRecordType.EmfPolyBezier:
                case EmfPlusRecordType.EmfPolygon:
                case EmfPlusRecordType.EmfPolyline:
                case EmfPlusRecordType.EmfPolyBezierTo:
                case EmfPlusRecordType.EmfPolyLineTo:
                case EmfPlusRecordType.EmfPolyPolyline:
                case EmfPlusRecordType.EmfPolyPolygon:
                case EmfPlusRecordType.EmfPolyBezier16:
                case EmfPlusRecordType.EmfPolygon16:
                case EmfPlusRecordType.EmfPolyline16:
                case EmfPlusRecordType.EmfPolyBezierTo16:
                case EmfPlusRecordType.EmfPolylineTo16:
                case EmfPlusRecordType.EmfPolyPolyline16:
                case EmfPlusRecordType.EmfPolyPolygon16:
                case EmfPlusRecordType.EmfPolyDraw16:
                case EmfPlusRecordType.EmfGradientFill:
                case EmfPlusRecordType.EmfMoveToEx:
                case EmfPlusRecordType.EmfAngleArc:
                case EmfPlusRecordType.EmfEllipse:
                case EmfPlusRecordType.EmfRoundRect:
                case EmfPlusRecordType.EmfRoundArc:
                case EmfPlusRecordType.EmfChord:
                case EmfPlusRecordType.EmfPie:
                case EmfPlusRecordType.EmfExtFloodFill:
                case EmfPlusRecordType.EmfLineTo:
                case EmfPlusRecordType.EmfArcTo:
                case EmfPlusRecordType.EmfPolyDraw:
                case EmfPlusRecordType.EmfBeginPath:
                case EmfPlusRecordType.EmfEndPath:
                case EmfPlusRecordType.EmfFillPath:
                case EmfPlusRecordType.EmfStrokeAndFillPath:
                case EmfPlusRecordType.EmfStrokePath:
                case EmfPlusRecordType.EmfFlattenPath:
                case EmfPlusRecordType.EmfWidenPath:
                case EmfPlusRecordType.EmfAbortPath:
                case EmfPlusRecordType.EmfFillRgn:
                case EmfPlusRecordType.EmfPaintRgn:
                case EmfPlusRecordType.WmfRealizePalette:
                case EmfPlusRecordType.WmfLineTo:
                case EmfPlusRecordType.WmfMoveTo:
                case EmfPlusRecordType.WmfPolygon:
                case EmfPlusRecordType.WmfPolyline:
                case EmfPlusRecordType.WmfFloodFill:
                case EmfPlusRecordType.WmfRectangle:
                case EmfPlusRecordType.WmfPolyPolygon:
                case EmfPlusRecordType.WmfExtFloodFill:
                case EmfPlusRecordType.WmfRoundRect:
                case EmfPlusRecordType.WmfArc:
                case EmfPlusRecordType.WmfPie:
                case EmfPlusRecordType.DrawBeziers:
                case EmfPlusRecordType.DrawPie:
                case EmfPlusRecordType.DrawArc:
                case EmfPlusRecordType.FillPie:
                case EmfPlusRecordType.FillPath:
                case EmfPlusRecordType.DrawPath:
                case EmfPlusRecordType.FillClosedCurve:
                case EmfPlusRecordType.DrawClosedCurve:
                case EmfPlusRecordType.DrawCurve:
                case EmfPlusRecordType.FillRegion:
                case EmfPlusRecordType.FillRects:
                case EmfPlusRecordType.DrawRects:
                case EmfPlusRecordType.FillEllipse:
                case EmfPlusRecordType.DrawEllipse:
                case EmfPlusRecordType.FillPolygon:
                case EmfPlusRecordType.DrawLines:
                case EmfPlusRecordType.DrawDriverString:
                    _containeGraphics = true;
                    break;
                // These are the text-output records of all three formats. DrawDriverString is not
                // among them, because it is counted as graphics above.
                case EmfPlusRecordType.WmfTextOut:
                case EmfPlusRecordType.WmfExtTextOut:
                case EmfPlusRecordType.DrawString:
                case EmfPlusRecordType.EmfSmallTextOut:
                case EmfPlusRecordType.EmfPolyTextOutW:
                case EmfPlusRecordType.EmfPolyTextOutA:
                case EmfPlusRecordType.EmfExtTextOutW:
                case EmfPlusRecordType.EmfExtTextOutA:
                    _containeText = true;
                    break;                
               
                // Every other record type leaves all fields unchanged, including transforms,
                // object creation and state saves.
                default:
                    break;
            }
            return true;
        }
    }

}
