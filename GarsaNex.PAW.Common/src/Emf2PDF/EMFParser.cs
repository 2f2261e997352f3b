/*
 * Converts a metafile into PDF output. GDI+ enumerates the metafile's records into a callback,
 * which turns each EMF or EMF+ record into a record object built around the parent writer. Each
 * record then passes through three stages of buffering before it writes itself. Records between a
 * begin-path and its end are held in a path list. Records outside a path go through a save/restore
 * buffer that drops a save/restore pair when only records named in the ignore list sit between
 * them. The records that remain pass through a one-record lookahead, where a newer record may
 * replace the pending one. An unhandled record type stops enumeration and comes out as an
 * unsupported-feature exception.
 */
namespace GarsaNex.PAW.Emf2PDF
{
	using System;
	using System.Xml;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Runtime.InteropServices;
	using System.Collections;
	using GarsaNex.PAW.Exceptions;
	using GarsaNex.PAW.Emf2PDF.EmfRecords;
	using GarsaNex.PAW.Common;
	using log4net;

	/// <summary>
	/// Enumerates the records of a metafile and writes them to PDF.
	/// </summary>
	public class EMFParser
	{
        private static readonly ILog log = LogManager.GetLogger(typeof(EMFParser));

        private int m_EMFRecordCount = 0;
		private int m_CurrentEMFNo = 0;

		/// <summary>
		/// XML node under which each record exports itself; when null, no XML export happens.
		/// </summary>
		private XmlNode m_xParentNode = null;

		/// <summary>
		/// Record held back by WritePDF until the next record shows whether it is written or
		/// replaced; null when nothing is pending.
		/// </summary>
		private EmfRecords.EmRecord BufferdCommand = null;
		/// <summary>
		/// Set when an AbortingException passes through the callback, so ProcessMetaFile can report
		/// an abort whatever exception reaches it; reset at the start of each ProcessMetaFile call.
		/// </summary>
		private bool bAborting = false;

		/// <summary>
		/// Writer handed to every record object; it also carries the SkippedRecords and Error flags
		/// that this class sets and reads.
		/// </summary>
		private EMFXmlWriter m_parent = null;

		/// <summary>
		/// A single instance overwritten for every record in the callback, so its contents describe
		/// only the record being processed.
		/// </summary>
		EMFRecordData m_recordData = new EMFRecordData();

		/// <summary>
		/// Gets the recordData.
		/// </summary>
		public EMFRecordData RecordData
		{
			get {return m_recordData;}
		}

			
		/// <summary>
		/// ProcessMetaFile and the callback dereference parent, so it must not be null; xParent may
		/// be null to skip XML export.
		/// </summary>
		public EMFParser(EMFXmlWriter parent,XmlNode xParent)
		{
			m_parent = parent;
			m_xParentNode = xParent;
		}

		/// <summary>
		/// Runs the whole metafile through EnhMetaFileProc synchronously, and then checks whether
		/// any record type was left unhandled.
		/// </summary>
		public void ProcessMetaFile(Metafile meta)
		{
			try
			{
				// The 1x1 bitmap only supplies a Graphics for EnumerateMetafile; the callback
				// never plays records back, so nothing is drawn on it.
				Image img = new Bitmap(1,1);

				bAborting = false;
				
				Graphics g = Graphics.FromImage(img);
				Graphics.EnumerateMetafileProc dele = new Graphics.EnumerateMetafileProc(EnhMetaFileProc);
				Point destPoint = new Point(0,0);
				IntPtr callbackData = IntPtr.Zero;
				
				// EnumerateMetafile calls EnhMetaFileProc once per record and stops early when the
				// callback returns false.
				g.EnumerateMetafile(meta, destPoint, dele, callbackData);

				// SkippedRecords is set by the callback's default branch, so an unhandled record
				// becomes this exception after enumeration; the handler below catches it and
				// rethrows it like any other exception.
				if (m_parent.SkippedRecords)
					throw new PAWUnsupportedFeatureException(ResourceManager.GetString("ERROR_UNSUPPORTED"));
			}
			catch(Exception ex)
            {
                log.Error(ex);

                // Matched by exact message text, so this branch runs only for exceptions carrying
                // exactly that message; they are logged and rethrown.
                if (ex.Message == "Function was ended.")
				{
					ErrorLogger.LogException(ex);
					throw ex;
				}

				else if (bAborting)
				{
					throw new AbortingException();
				}
				else
				{
					ErrorLogger.LogException(ex);
					throw ex;
				}
			}
		}

        /// <summary>
        /// Pairs of record class names: column 0 opens a saved state and column 1 is the record
        /// that closes it; row 0 covers GDI save/restore and row 1 the EMF+ ones.
        /// </summary>
        readonly string[,] XType =
              { { "EMR_SAVEDC", "EMR_RESTOREDC" }, { "EmfPlusSave", "EmfPlusRestore" } };
        /// <summary>
        /// Class names of records that may sit between a save and its restore without forcing
        /// buffered records out; they are deferred only while a save is pending.
        /// </summary>
        readonly string[] XIgnoreType =
              { "EmfPlusGetDC", "EMR_COMMENT", "EMR_INTERSECTCLIPRECT", "EmfPlusResetWorldTransform",
                "EmfPlusSetWorldTransform", "EmfPlusResetWorldTransform", "EmfPlusObject", "EmfPlusSetClipRect",
                "EmfPlusSetClipRegion", "EmfPlusSetAntiAliasMode", "EmfPlusSetInterpolationMode", "EMR_SELECTOBJECT",
              "EMR_SETWINDOWORGEX", "EMR_SETWINDOWEXTEX",
              "EMR_SETTEXTALIGN", "EMR_SETBKMODE" , "EMR_SETVIEWPORTORGEX", "EmfPlusSetTextRenderingHint", "EmfPlusSetPageTransform", "EmfPlusSetPixelOffsetMode", "EMR_SETTEXTALIGN", "EMR_SETTEXTCOLOR", "EMR_EXTSELECTCLIPRGN","EMR_SETMETARGN","EMR_SETBKCOLOR","EMR_SETROP2"};
        /// <summary>
        /// Save/restore buffer of stXMatch entries in arrival order, used only by
        /// ProcessSmartBuffer.
        /// </summary>
        readonly ArrayList buffer = new ArrayList();
        /// <summary>
        /// Records collected since the last begin-path while isPath is true; how the path ends
        /// decides whether they are flushed or discarded.
        /// </summary>
        ArrayList PathCommands = new ArrayList();
        bool isPath = false;
        /// <summary>
        /// Buffer entry: m_TypeName holds the closing record name for a save entry and an empty
        /// string for a deferred ignorable record.
        /// </summary>
        struct stXMatch
        {
            public string m_TypeName;
            public EmfRecords.EmRecord m_record;
            public stXMatch(string name, EmfRecords.EmRecord record)
            {
                m_record = record;
                m_TypeName = name;
            }
}
        
		/// <summary>
		/// Fills m_recordData, maps the record type to a record object, routes it through path
		/// handling and ProcessSmartBuffer, then exports it to XML; returns true to continue
		/// enumeration and false to stop it.
		/// </summary>
		private bool EnhMetaFileProc( EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData )
		{
			try
			{
				m_recordData.RecordType = recordType;
				m_recordData.Flags = flags;
				m_recordData.DataSize = dataSize;
				
				if( data != IntPtr.Zero )
				{
					// Copies the record data into a new managed array of exactly dataSize bytes.
					m_recordData.DataArray = new Byte[ dataSize ];
					Marshal.Copy( data, m_recordData.DataArray, 0, dataSize );
				}

				m_recordData.Position = 0;

				EmfRecords.EmRecord emRecord = null;
				// Each handled type gets its own record object built around m_parent; the path
				// cases also update isPath and PathCommands before the record is routed below.
				switch (recordType)
				{
					case EmfPlusRecordType.EmfHeader:
						emRecord = new EmfRecords.EMR_HEADER(m_parent);
						break;
					case EmfPlusRecordType.EmfRectangle:
						emRecord = new EmfRecords.EMR_RECTANGLE(m_parent);
						break;
					case EmfPlusRecordType.EmfSetWindowExtEx:
						emRecord = new EmfRecords.EMR_SETWINDOWEXTEX(m_parent);
						break;
					case EmfPlusRecordType.EmfSetWindowOrgEx:
						emRecord = new EmfRecords.EMR_SETWINDOWORGEX(m_parent);
						break;
					case EmfPlusRecordType.EmfSetViewportExtEx:
						emRecord = new EmfRecords.EMR_SETVIEWPORTEXTEX(m_parent);
						break;
					case EmfPlusRecordType.EmfSetViewportOrgEx:
						emRecord = new EmfRecords.EMR_SETVIEWPORTORGEX(m_parent);
						break;
					case EmfPlusRecordType.EmfSetBrushOrgEx:
						emRecord = new EmfRecords.EMR_SETBRUSHORGEX(m_parent);
						break;
					case EmfPlusRecordType.EmfEof:
						emRecord = new EmfRecords.EMR_EOF(m_parent);
						break;
					case EmfPlusRecordType.EmfSetMapMode:
						emRecord = new EmfRecords.EMR_SETMAPMODE(m_parent);
						break;
					case EmfPlusRecordType.EmfSetBkMode:
						emRecord = new EmfRecords.EMR_SETBKMODE(m_parent);
						break;
					case EmfPlusRecordType.EmfSetPolyFillMode:
						emRecord = new EmfRecords.EMR_SETPOLYFILLMODE(m_parent);
						break;
					case EmfPlusRecordType.EmfSetROP2:
						emRecord = new EmfRecords.EMR_SETROP2(m_parent);
						break;
					case EmfPlusRecordType.EmfSetStretchBltMode:
						emRecord = new EmfRecords.EMR_SETSTRETCHBLTMODE(m_parent);
						break;
					case EmfPlusRecordType.EmfSetTextAlign:
						emRecord = new EmfRecords.EMR_SETTEXTALIGN(m_parent);
						break;
					case EmfPlusRecordType.EmfSetTextColor:
						emRecord = new EmfRecords.EMR_SETTEXTCOLOR(m_parent);
						break;
					case EmfPlusRecordType.EmfSetBkColor:
						emRecord = new EmfRecords.EMR_SETBKCOLOR(m_parent);
						break;
					case EmfPlusRecordType.EmfMoveToEx:
						emRecord = new EmfRecords.EMR_MOVETOEX(m_parent);
						break;
					case EmfPlusRecordType.EmfSetMetaRgn:
						emRecord = new EmfRecords.EMR_SETMETARGN(m_parent);
						break;
					case EmfPlusRecordType.EmfExcludeClipRect:
						emRecord = new EmfRecords.EMR_EXCLUDECLIPRECT(m_parent);
						break;
					case EmfPlusRecordType.EmfIntersectClipRect:
						emRecord = new EmfRecords.EMR_INTERSECTCLIPRECT(m_parent);
						break;
					case EmfPlusRecordType.EmfScaleViewportExtEx:
						emRecord = new EmfRecords.EMR_SCALEVIEWPORTEXTEX(m_parent);
						break;
					case EmfPlusRecordType.EmfSaveDC:
						emRecord = new EmfRecords.EMR_SAVEDC(m_parent);
						break;
					case EmfPlusRecordType.EmfRestoreDC:
						emRecord = new EmfRecords.EMR_RESTOREDC(m_parent);
						break;
					// The GDI world-transform record uses the EMF+ class, so ProcessSmartBuffer
					// sees it under that class name, which is in the ignore list.
					case EmfPlusRecordType.EmfSetWorldTransform:
						emRecord = new EmfRecords.EmfPlusSetWorldTransform(m_parent);
						break;
					case EmfPlusRecordType.EmfModifyWorldTransform:
						emRecord = new EmfRecords.EMR_MODIFYWORLDTRANSFORM(m_parent);
						break;
					case EmfPlusRecordType.EmfSelectObject:
						emRecord = new EmfRecords.EMR_SELECTOBJECT(m_parent);
						break;
					case EmfPlusRecordType.EmfCreatePen:
						emRecord = new EmfRecords.EMR_CREATEPEN(m_parent);
						break;
					case EmfPlusRecordType.EmfCreateBrushIndirect:
						emRecord = new EmfRecords.EMR_CREATEBRUSHINDIRECT(m_parent);
						break;
					case EmfPlusRecordType.EmfDeleteObject:
						emRecord = new EmfRecords.EMR_DELETEOBJECT(m_parent);
						break;
					case EmfPlusRecordType.EmfEllipse:
						emRecord = new EmfRecords.EMR_ELLIPSE(m_parent);
						break;
					case EmfPlusRecordType.EmfRoundRect:
						emRecord = new EmfRecords.EMR_ROUNDRECT(m_parent);
						break;
					case EmfPlusRecordType.EmfPie:
						emRecord = new EmfRecords.EMR_PIE(m_parent);
						break;
					case EmfPlusRecordType.EmfSelectPalette:
						emRecord = new EmfRecords.EMR_SELECTPALETTE(m_parent);
						break;
					case EmfPlusRecordType.EmfCreatePalette:
						emRecord = new EmfRecords.EMR_CREATEPALETTE(m_parent);
						break;
					case EmfPlusRecordType.EmfRealizePalette:
						emRecord = new EmfRecords.EMR_REALIZEPALETTE(m_parent);
						break;
					case EmfPlusRecordType.EmfLineTo:
						emRecord = new EmfRecords.EMR_LINETO(m_parent);
						break;
					case EmfPlusRecordType.EmfSetMiterLimit:
						emRecord = new EmfRecords.EMR_SETMITERLIMIT(m_parent);
						break;
					case EmfPlusRecordType.EmfBeginPath:
                        // A begin-path while a path is still open discards the records collected
                        // for the earlier path, including that path's begin-path record.
                        if (isPath)
                            PathCommands.Clear();
                        isPath = true;

                        emRecord = new EmfRecords.EMR_BEGINPATH(m_parent);
						break;
					case EmfPlusRecordType.EmfEndPath:
                        // Clearing isPath makes the routing below flush the collected begin-path
                        // and body records through ProcessSmartBuffer, followed by this end-path
                        // record.
                        isPath = false;
						emRecord = new EmfRecords.EMR_ENDPATH(m_parent);
						break;
					// These cases, like flatten, widen and abort below, drop every collected path
					// record and put an abort-path record in their place, so the path body never
					// reaches ProcessSmartBuffer.
					case EmfPlusRecordType.EmfCloseFigure:
					case EmfPlusRecordType.EmfFillPath:
					case EmfPlusRecordType.EmfStrokeAndFillPath:
                        isPath = false;
                        PathCommands.Clear();
                        emRecord = new EmfRecords.EMR_ABORTPATH(m_parent);
						break;
					// Stroke-path leaves isPath unchanged, so inside an open path it is collected
					// like any other record.
					case EmfPlusRecordType.EmfStrokePath:
						emRecord = new EmfRecords.EMR_STROKEPATH(m_parent);
						break;
					case EmfPlusRecordType.EmfFlattenPath:
                        isPath = false;
                        PathCommands.Clear();
                        emRecord = new EmfRecords.EMR_ABORTPATH(m_parent);
                        break;
					case EmfPlusRecordType.EmfWidenPath:
                        isPath = false;
                        PathCommands.Clear();
                        emRecord = new EmfRecords.EMR_ABORTPATH(m_parent);
                        break;
					case EmfPlusRecordType.EmfAbortPath:
                        isPath = false;
                        PathCommands.Clear();
                        emRecord = new EmfRecords.EMR_ABORTPATH(m_parent);
                        break;
					case EmfPlusRecordType.EmfGdiComment:
						emRecord = new EmfRecords.EMR_COMMENT(m_parent);
						break;
					case EmfPlusRecordType.EmfExtSelectClipRgn:
						emRecord = new EmfRecords.EMR_EXTSELECTCLIPRGN(m_parent);
						break;
					case EmfPlusRecordType.EmfBitBlt:
						emRecord = new EmfRecords.EMR_BITBLT(m_parent);
						break;
					case EmfPlusRecordType.EmfStretchBlt:
						emRecord = new EmfRecords.EMR_STRETCHBLT(m_parent);
						break;
					case EmfPlusRecordType.EmfStretchDIBits:
						emRecord = new EmfRecords.EMR_STRETCHDIBITS(m_parent);
						break;
					case EmfPlusRecordType.EmfExtCreateFontIndirect:
						emRecord = new EmfRecords.EMR_EXTCREATEFONTINDIRECTW(m_parent);
						break;
					case EmfPlusRecordType.EmfExtTextOutW:
						emRecord = new EmfRecords.EMR_EXTTEXTOUTW(m_parent);
						break;
					case EmfPlusRecordType.EmfPolygon16:
						emRecord = new EmfRecords.EMR_POLYGON16(m_parent);
						break;
					case EmfPlusRecordType.EmfPolyline16:
						emRecord = new EmfRecords.EMR_POLYLINE16(m_parent);
						break;
					case EmfPlusRecordType.EmfPolylineTo16:
						emRecord = new EmfRecords.EMR_POLYLINETO16(m_parent);
						break;
					case EmfPlusRecordType.EmfPolyPolygon16:
						emRecord = new EmfRecords.EMR_POLYPOLYGON16(m_parent);
						break;
					case EmfPlusRecordType.EmfCreateMonoBrush:
						emRecord = new EmfRecords.EMR_CREATEMONOBRUSH(m_parent);
						break;
					case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
						emRecord = new EmfRecords.EMR_CREATEDIBPATTERNBRUSHPT(m_parent);
						break;
					// Extended pens are passed over without a record object and without marking
					// the metafile as skipped; enumeration continues.
					case EmfPlusRecordType.EmfExtCreatePen:
						return true;
					case EmfPlusRecordType.EmfSetIcmMode:
						emRecord = new EmfRecords.EMR_SETICMMODE(m_parent);
						break;

					case EmfPlusRecordType.EmfAlphaBlend:
						emRecord = new EmfRecords.EMR_ALPHABLEND(m_parent);
						break;

					case EmfPlusRecordType.EmfSetLayout:
						emRecord = new EmfRecords.EMR_SETLAYOUT(m_parent);
						break;

					case EmfPlusRecordType.EmfSetTextJustification:
						emRecord = new EmfRecords.EMR_SETTEXTJUSTIFICATION(m_parent);
						break;

					case EmfPlusRecordType.Header:
						emRecord = new EmfRecords.EmfPlusHeader(m_parent);
						break;
					case EmfPlusRecordType.EndOfFile:
						emRecord = new EmfRecords.EmfPlusEndOfFile(m_parent);
						break;
					case EmfPlusRecordType.GetDC:
						emRecord = new EmfRecords.EmfPlusGetDC(m_parent);
						break;
					case EmfPlusRecordType.SetAntiAliasMode:
						emRecord = new EmfRecords.EmfPlusSetAntiAliasMode(m_parent);
						break;
					case EmfPlusRecordType.SetPageTransform:
						emRecord = new EmfRecords.EmfPlusSetPageTransform(m_parent);
						break;
					case EmfPlusRecordType.SetWorldTransform:
						emRecord = new EmfRecords.EmfPlusSetWorldTransform(m_parent);
						break;
					case EmfPlusRecordType.SetClipRect:
						emRecord = new EmfRecords.EmfPlusSetClipRect(m_parent);
						break;
					case EmfPlusRecordType.FillRects:
						emRecord = new EmfRecords.EmfPlusFillRects(m_parent);
						break;
					case EmfPlusRecordType.DrawRects:
                        emRecord = new EmfRecords.EmfPlusDrawRects(m_parent);
						break;
					case EmfPlusRecordType.FillPolygon:
						emRecord = new EmfRecords.EmfPlusFillPolygon(m_parent);
						break;
					case EmfPlusRecordType.DrawLines:
						emRecord = new EmfRecords.EmfPlusDrawLines(m_parent);
						break;
					case EmfPlusRecordType.FillEllipse:
						emRecord = new EmfRecords.EmfPlusFillEllipse(m_parent);
						break;
					case EmfPlusRecordType.DrawEllipse:
						emRecord = new EmfRecords.EmfPlusDrawEllipse(m_parent);
						break;
					case EmfPlusRecordType.FillPie:
						emRecord = new EmfRecords.EmfPlusFillPie(m_parent);
						break;
					case EmfPlusRecordType.DrawPie:
						emRecord = new EmfRecords.EmfPlusDrawPie(m_parent);
						break;
					case EmfPlusRecordType.DrawArc:
						emRecord = new EmfRecords.EmfPlusDrawArc(m_parent);
						break;
					case EmfPlusRecordType.DrawBeziers:
						emRecord = new EmfRecords.EmfPlusDrawBeziers(m_parent);
						break;
					case EmfPlusRecordType.DrawImage:
						emRecord = new EmfRecords.EmfPlusDrawImage(m_parent);
						break;
					case EmfPlusRecordType.DrawImagePoints:
						emRecord = new EmfRecords.EmfPlusDrawImagePoints(m_parent);
						break;
					case EmfPlusRecordType.DrawString:
						emRecord = new EmfRecords.EmfPlusDrawString(m_parent);
						break;
					// Passed over like extended pens: no record is created and enumeration
					// continues.
					case EmfPlusRecordType.SetRenderingOrigin:
						return true;
					case EmfPlusRecordType.SetTextRenderingHint:
						emRecord = new EmfRecords.EmfPlusSetTextRenderingHint(m_parent);
						break;
					case EmfPlusRecordType.FillPath:
						emRecord = new EmfRecords.EmfPlusFillPath(m_parent);
						break;
					case EmfPlusRecordType.DrawPath:
						emRecord = new EmfRecords.EmfPlusDrawPath(m_parent);
						break;
					case EmfPlusRecordType.SetInterpolationMode:
						emRecord = new EmfRecords.EmfPlusSetInterpolationMode(m_parent);
						break;
					case EmfPlusRecordType.SetPixelOffsetMode:
						emRecord = new EmfRecords.EmfPlusSetPixelOffsetMode(m_parent);
						break;
					case EmfPlusRecordType.SetCompositingQuality:
						emRecord = new EmfRecords.EmfPlusSetCompositingQuality(m_parent);
						break;
					case EmfPlusRecordType.Save:
						emRecord = new EmfRecords.EmfPlusSave(m_parent);
						break;
					case EmfPlusRecordType.Restore:
						emRecord = new EmfRecords.EmfPlusRestore(m_parent);
						break;
					case EmfPlusRecordType.BeginContainerNoParams:
						emRecord = new EmfRecords.EmfPlusBeginContainerNoParams(m_parent);
						break;
					case EmfPlusRecordType.EndContainer:
						emRecord = new EmfRecords.EmfPlusEndContainer(m_parent);
						break;
					case EmfPlusRecordType.ResetWorldTransform:
						emRecord = new EmfRecords.EmfPlusResetWorldTransform(m_parent);
						break;
					case EmfPlusRecordType.MultiplyWorldTransform:
						emRecord = new EmfRecords.EmfPlusMultiplyWorldTransform(m_parent);
						break;
					case EmfPlusRecordType.SetClipRegion:
						emRecord = new EmfRecords.EmfPlusSetClipRegion(m_parent);
						break;
					case EmfPlusRecordType.SetClipPath:
						emRecord = new EmfRecords.EmfPlusSetClipPath(m_parent);
						break;
					case EmfPlusRecordType.Object:
						emRecord = new EmfRecords.EmfPlusObject(m_parent);
						break;
					// Any other type is logged and flags the writer, and returning false stops
					// enumeration; ProcessMetaFile then throws the unsupported-feature exception.
					default:
						ErrorLogger.LogError("Unhandled record: " + recordType.ToString() + ".");
						m_parent.SkippedRecords = true;
						return false;
				}
                // Example: BeginPath, MoveTo and LineTo are held as three records and released
                // together when EndPath arrives, followed by EndPath; if FillPath arrives instead,
                // the three are cleared and only the abort-path record is processed.
                if (isPath)
                {
                    PathCommands.Add(emRecord);
                } else
                {
                    foreach (EmfRecords.EmRecord r in PathCommands)
                    {
                        ProcessSmartBuffer(r);
                    }
                    PathCommands.Clear();
                    ProcessSmartBuffer(emRecord);
                    
                }

				// Export happens as each record arrives, even for records still held in the path
				// or buffer stages or later discarded.
				if (m_xParentNode != null)
				{
					// The GDI header is exported under the EMF+ header's type name; all other
					// records use their own enum name.
					string recName = recordType == EmfPlusRecordType.EmfHeader ? EmfPlusRecordType.Header.ToString() : recordType.ToString();
					emRecord.ExportToEXML(recName,m_xParentNode);
				}
			}
			catch(AbortingException aex)
			{
				// Marks the abort for ProcessMetaFile before rethrowing.
				bAborting = true;
				throw aex;
			}
			catch(Exception ex)
            {
                // Other failures set the writer's Error flag and propagate out of the enumeration.
                log.Error(ex);
                ErrorLogger.LogError("Error processing record " + recordType.ToString() + ".\n" + ex.Message);
				m_parent.Error = true;
				
				throw ex;
			}

			return true;
		}
		
		/// <summary>
		/// Passes records to WritePDF in arrival order and drops save/restore pairs that enclose
		/// only ignorable records; returns WritePDF's result, or true when the record was buffered
		/// or dropped.
		/// </summary>
		bool  ProcessSmartBuffer(EmfRecords.EmRecord record)
        {
            try
            {
                string RecordType = record.GetType().Name;
                // While no save is pending, ignorable records fall through and are written
                // directly.
                if (buffer.Count > 0)
                {
                    foreach (string sIgnore in XIgnoreType)
                    {
                        if (sIgnore == RecordType)
                        {
                            buffer.Add(new stXMatch("", record));
                            return true;
                        }
                    }


                }
                // A save record is always buffered, tagged with the name of the restore that would
                // cancel it, so nested saves stack up in the buffer.
                for (int index = 0; index < XType.GetLength(0); index++)
                {
                    if (XType[index, 0] == RecordType)
                    {
                        buffer.Add(new stXMatch(XType[index, 1], record));
                        return true;
                    }
                }
                // Example: with a buffer of EMR_SAVEDC and EMR_SETTEXTCOLOR, an EMR_RESTOREDC
                // makes the backward scan skip the empty-named entry, match at 0 and remove both,
                // so none of the three is written. If EMR_RECTANGLE came instead, both buffered
                // records would be written before the rectangle.
                if (buffer.Count > 0)
                {
                    // Only the most recent save is compared, because the first non-empty name ends
                    // the scan either way.
                    for (int index = buffer.Count - 1; index >= 0; index--)
                    {
                        string Name = ((stXMatch)buffer[index]).m_TypeName;
                        if (Name != "")
                        {
                            if (Name == RecordType)
                            {
                                // Removes the matching save and everything after it, and the
                                // restore itself is not written; an outer save stays buffered.
                                buffer.RemoveRange(index, buffer.Count - index);
                                return true;
                            }
                            else
                                break;
                        }
                    }
                    // Any other record flushes the whole buffer in order first, so output order
                    // matches arrival order.
                    for (int i = 0; i < buffer.Count; i++)
                    {
                        stXMatch rec = (stXMatch)buffer[i];
                        WritePDF(rec.m_record);
                    }
                    buffer.Clear();
                }
                return WritePDF(record);
            }
            catch (Exception ex)
            {
                log.Error(ex);
                throw ex;
            }



        }



        /// <summary>
        /// Each record waits in BufferdCommand until the next one either replaces it (CanOverride
        /// true, and the held record is never written) or pushes it out to WriteToPDF; returns true
        /// when the call only buffers.
        /// </summary>
        bool WritePDF(EmfRecords.EmRecord newCmd)
        {
            try
            {


                // Stays true when the call only buffers, so buffering counts as success.
                bool bWrote = true;

                // check for last record
                if (BufferdCommand != null && newCmd.GetType().Name == "EMR_EOF")
                {
                    // process the last buffered command
                    bWrote = BufferdCommand.WriteToPDF()
                        && newCmd.WriteToPDF();
                    // Nothing stays pending after EOF; because of the &&, the EOF record's
                    // WriteToPDF is skipped when the held record's write returns false.
                    BufferdCommand = null;
                }
                // check for first record
                else if (BufferdCommand == null)
                {
                    // buffer the command
                    BufferdCommand = newCmd;
                }
                else if (newCmd.CanOverride(BufferdCommand))
                {
                    // buffer the command
                    BufferdCommand = newCmd;
                }
                else
                {
                    // write
                    try
                    {
                        // The finally block makes the new record the held one even when this write
                        // throws, so the failed record is not written again.
                        bWrote = BufferdCommand.WriteToPDF();
                    }
                    catch (Exception ex)
                    {
                        ErrorLogger.LogException(ex);
                        throw;
                    }
                    finally
                    {
                        // buffer the command
                        BufferdCommand = newCmd;
                    }
                }
                return bWrote;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                throw ex;
            }


        }
    }
}
