/*
 * Plays a GDI+ metafile through Graphics.EnumerateMetafile so that every record reaches one
 * callback. The callback sets flags that say whether the metafile holds pictures, drawn shapes or
 * text, and it reads two logical DPI values from the header record. All of this runs inside the
 * constructor, so the flags and DPI fields are settled once it returns. Each flag only moves from
 * false to true, so one matching record of a kind is enough to set it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace GarsaNex.PAW.Emf2PDF
{
    /// <summary>
    /// Enhanced MetaFile
    /// </summary>
    public class MetaFilePlus
    {
        /// <summary>
        /// Metafile given to the constructor; it is enumerated once, during construction.
        /// </summary>
        private Metafile _mf;
        /// <summary>
        /// Set to true by the callback when any picture record is seen; stays false otherwise.
        /// </summary>
        private bool _containeImages;
        private bool _containeText;
        /// <summary>
        /// Set to true by the callback for any path, shape, line or region record.
        /// </summary>
        private bool _containeGraphics;
        /// <summary>
        /// Public fields filled from the header record; they stay zero if no header record reaches
        /// the callback.
        /// </summary>
        public int LogicalDpiY;
        public int LogicalDpiX;

        /// <summary>
        /// True once at least one picture record has been enumerated.
        /// </summary>
        public bool ContaineImages
        {
            get
            {
                return _containeImages;
            }
        }
        public bool ContaineText
        {
            get
            {
                return _containeText;
            }
        }
        public bool ContaineGraphics
        {
            get
            {
                return _containeGraphics;
            }
        }

        /// <summary>
        /// Enumeration runs synchronously here, so the three properties and DPI fields are ready as
        /// soon as construction finishes.
        /// </summary>
        public MetaFilePlus(Metafile mf)
        {
            _mf = mf;
            ProcessMetaFile();
        }

        private void ProcessMetaFile()
        {
            // A 1x1 bitmap is enough because playback only gives EnumerateMetafile a Graphics to
            // work on; nothing drawn is kept.
            Graphics g = Graphics.FromImage(new Bitmap(1, 1));
            Graphics.EnumerateMetafileProc proc = new Graphics.EnumerateMetafileProc(EnhMetaFileProc);
            Point pt = new Point(0, 0);
            IntPtr callbackdata = IntPtr.Zero;
            // Each record is handed to EnhMetaFileProc in file order, with the metafile placed at
            // the origin and no callback data.
            g.EnumerateMetafile(_mf, pt, proc, callbackdata);
        }
        /// <summary>
        /// Sorts one record into a content group by its type alone, ignoring flags and payload
        /// except for the header, and always returns true.
        /// </summary>
        private bool EnhMetaFileProc(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
        {
            switch (recordType)
            {
                case EmfPlusRecordType.Header: //HEADER
                    byte[] dataArray = null;

                    // When data is zero, dataArray stays null and the ToInt32 calls below throw
                    // ArgumentNullException; a record shorter than 16 bytes makes them throw
                    // ArgumentException instead.
                    if (data != IntPtr.Zero)
                    {
                        // Copy the unmanaged record to a managed byte buffer.
                        dataArray = new byte[dataSize];
                        Marshal.Copy(data, dataArray, 0, dataSize);
                    }
                    // Reads 32-bit integers at byte offsets 8 and 12 of the header payload in
                    // machine byte order; on a little-endian machine the bytes 60 00 00 00 at
                    // offset 8 give LogicalDpiX = 96.
                    LogicalDpiX = BitConverter.ToInt32(dataArray, 8);
                    LogicalDpiY = BitConverter.ToInt32(dataArray, 12);

                    break;

                // Records that copy or stretch bitmaps count as pictures. This covers both the EMF
                // and the WMF forms, plus the EMF+ DrawImage and DrawImagePoints records.
                case EmfPlusRecordType.EmfAlphaBlend:
                case EmfPlusRecordType.EmfBitBlt:
                case EmfPlusRecordType.EmfMaskBlt:
                case EmfPlusRecordType.EmfPlgBlt:
                case EmfPlusRecordType.EmfStretchBlt:
                case EmfPlusRecordType.EmfStretchDIBits:
                case EmfPlusRecordType.EmfTransparentBlt:
                case EmfPlusRecordType.DrawImage:
                case EmfPlusRecordType.DrawImagePoints:
                case EmfPlusRecordType.WmfPatBlt:
                case EmfPlusRecordType.WmfBitBlt:
                case EmfPlusRecordType.WmfDibBitBlt:
                case EmfPlusRecordType.WmfStretchBlt:
                case EmfPlusRecordType.WmfDibStretchBlt:
                case EmfPlusRecordType.WmfStretchDib: //IMAGE
                    _containeImages = true;
                    break;

                // Path, shape, line and region records count as drawn shapes. DrawDriverString is
                // counted here as a shape, not as text.
                case EmfPlusRecordType.EmfAngleArc:
                case EmfPlusRecordType.EmfArcTo:
                case EmfPlusRecordType.EmfBeginPath:
                case EmfPlusRecordType.EmfAbortPath:
                case EmfPlusRecordType.EmfChord:
                case EmfPlusRecordType.EmfEllipse:
                case EmfPlusRecordType.EmfEndPath:
                case EmfPlusRecordType.EmfExtFloodFill:
                case EmfPlusRecordType.EmfFillPath:
                case EmfPlusRecordType.EmfFillRgn:
                case EmfPlusRecordType.EmfFlattenPath:
                case EmfPlusRecordType.EmfGradientFill:
                case EmfPlusRecordType.EmfLineTo:
                case EmfPlusRecordType.EmfMoveToEx:
                case EmfPlusRecordType.EmfPaintRgn:
                case EmfPlusRecordType.EmfPie:
                case EmfPlusRecordType.EmfPolyBezier:
                case EmfPlusRecordType.EmfPolyBezier16:
                case EmfPlusRecordType.EmfPolyBezierTo:
                case EmfPlusRecordType.EmfPolyBezierTo16:
                case EmfPlusRecordType.EmfPolyDraw:
                case EmfPlusRecordType.EmfPolyDraw16:
                case EmfPlusRecordType.EmfPolygon:
                case EmfPlusRecordType.EmfPolygon16:
                case EmfPlusRecordType.EmfPolyline:
                case EmfPlusRecordType.EmfPolyline16:
                case EmfPlusRecordType.EmfPolyLineTo:
                case EmfPlusRecordType.EmfPolylineTo16:
                case EmfPlusRecordType.EmfPolyPolygon:
                case EmfPlusRecordType.EmfPolyPolygon16:
                case EmfPlusRecordType.EmfPolyPolyline:
                case EmfPlusRecordType.EmfPolyPolyline16:
                case EmfPlusRecordType.EmfRoundArc:
                case EmfPlusRecordType.EmfRoundRect:
                case EmfPlusRecordType.EmfStrokeAndFillPath:
                case EmfPlusRecordType.EmfStrokePath:
                case EmfPlusRecordType.EmfWidenPath:
                case EmfPlusRecordType.FillRects:
                case EmfPlusRecordType.DrawRects:
                case EmfPlusRecordType.FillPolygon:
                case EmfPlusRecordType.DrawLines:
                case EmfPlusRecordType.FillEllipse:
                case EmfPlusRecordType.DrawEllipse:
                case EmfPlusRecordType.FillPie:
                case EmfPlusRecordType.DrawPie:
                case EmfPlusRecordType.DrawArc:
                case EmfPlusRecordType.FillRegion:
                case EmfPlusRecordType.FillPath:
                case EmfPlusRecordType.DrawPath:
                case EmfPlusRecordType.FillClosedCurve:
                case EmfPlusRecordType.DrawClosedCurve:
                case EmfPlusRecordType.DrawCurve:
                case EmfPlusRecordType.DrawBeziers:
                case EmfPlusRecordType.DrawDriverString:
                case EmfPlusRecordType.WmfArc:
                case EmfPlusRecordType.WmfExtFloodFill:
                case EmfPlusRecordType.WmfFloodFill:
                case EmfPlusRecordType.WmfLineTo:
                case EmfPlusRecordType.WmfMoveTo:
                case EmfPlusRecordType.WmfPie:
                case EmfPlusRecordType.WmfPolygon:
                case EmfPlusRecordType.WmfPolyline:
                case EmfPlusRecordType.WmfPolyPolygon:
                case EmfPlusRecordType.WmfRealizePalette:
                case EmfPlusRecordType.WmfRoundRect:
                case EmfPlusRecordType.WmfRectangle: //GRAPHICS
                    _containeGraphics = true;
                    break;

                // ANSI and wide-character EMF text records, the small and poly text records, EMF+
                // DrawString and the two WMF text records set the text flag.
                case EmfPlusRecordType.EmfExtTextOutA:
                case EmfPlusRecordType.EmfExtTextOutW:
                case EmfPlusRecordType.EmfSmallTextOut:
                case EmfPlusRecordType.EmfPolyTextOutA:
                case EmfPlusRecordType.EmfPolyTextOutW:
                case EmfPlusRecordType.DrawString:
                case EmfPlusRecordType.WmfExtTextOut:
                case EmfPlusRecordType.WmfTextOut: //TEXT
                    _containeText = true;
                    break;

                // Any other record type leaves all three flags and both DPI fields unchanged.
                default: break;
            }
            // Returning true lets enumeration continue to the next record; returning false would
            // stop playback at this record and leave later content unchecked.
            return true;
        }
    }
}
