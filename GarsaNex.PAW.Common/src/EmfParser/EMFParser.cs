/*
 * Converts the records of an enhanced metafile into output by handing each record to a per-type
 * record object, driven either by GDI+ enumeration of a Metafile or by a managed walk over raw EMF
 * bytes; both routes call the same callback. For each record the callback copies its bytes into
 * one shared EMFRecordData, picks a record class by type, and stops with an unsupported-feature
 * error when there is no class. Records between begin-path and end-path are held back and released
 * together. Each released record passes a save/restore filter and then a one-record lookahead
 * before WriteToPDF runs. When a parent node is given, each record is also exported to XML.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.EmfParser.EmfRecords;
using GarsaNex.PAW.Exceptions;
using System.Xml;

namespace GarsaNex.PAW.EmfParser
{
	/// <summary>
	/// Holds per-run state across callbacks (path collection, save/restore buffer, pending write),
	/// so one instance walks one metafile at a time, and its records come in file order.
	/// </summary>
	public class EMFParser
	{
		public EMFRecordData RecordData
		{
			get { return this.m_recordData; }
		}

		/// <summary>
		/// One record-data object is reused for every record; its type, flags, size, bytes and
		/// position are overwritten at the start of each callback.
		/// </summary>
		private readonly EMFRecordData m_recordData = new EMFRecordData();

		/// <summary>
		/// When null, records are not exported to XML; their nested writers are disposed instead.
		/// </summary>
		private readonly XmlNode m_xParentNode = null;
		/// <summary>
		/// Set when an AbortingException passes through the callback, so ProcessRecords can turn
		/// whatever exception enumeration then raises back into an AbortingException.
		/// </summary>
		bool bAborting = false;
		private readonly EMFXmlWriter m_parent;
		/// <summary>
		/// True from a begin-path record until end-path, fill, flatten, widen or abort-path; while
		/// true, created records are collected instead of written.
		/// </summary>
		private bool isPath = false;
		/// <summary>
		/// Records collected while a path is open, in arrival order, the begin-path record
		/// included.
		/// </summary>
		private ArrayList PathCommands = new ArrayList();



		/// <summary>
		/// The one record held back by WritePDF: it is written only when a later record arrives
		/// that cannot replace it, or at EMR_EOF.
		/// </summary>
		EmRecord BufferdCommand = null;

		/// <summary>
		/// Each row pairs a start class name with the class name that closes it; ProcessSmartBuffer
		/// matches on record class names, not on the metafile record type.
		/// </summary>
		string[,] XType = new string[,]
		{
			{
				"EMR_SAVEDC",
				"EMR_RESTOREDC"
			},
			{
				"EmfPlusSave",
				"EmfPlusRestore"
			}
		};
		/// <summary>
		/// Class names of state-only records that may sit inside an open save/restore group without
		/// ending it. They are only checked while the buffer already holds something.
		/// </summary>
		string[] XIgnoreType = new string[]
		{
			"EmfPlusGetDC",
			"EMR_COMMENT",
			"EMR_INTERSECTCLIPRECT",
			"EmfPlusResetWorldTransform",
			"EmfPlusSetWorldTransform",
			"EmfPlusResetWorldTransform",
			"EmfPlusObject",
			"EmfPlusSetClipRegion",
			"EmfPlusSetAntiAliasMode",
			"EmfPlusSetInterpolationMode",
			"EMR_SELECTOBJECT",
			"EMR_SETWINDOWORGEX",
			"EMR_SETWINDOWEXTEX",
			"EMR_SETTEXTALIGN",
			"EMR_SETBKMODE",
			"EMR_SETVIEWPORTORGEX",
			"EmfPlusSetTextRenderingHint",
			"EmfPlusSetPageTransform",
			"EmfPlusSetPixelOffsetMode",
			"EMR_SETTEXTALIGN",
			"EMR_SETTEXTCOLOR",
			"EMR_EXTSELECTCLIPRGN",
			"EMR_SETMETARGN",
			"EMR_SETBKCOLOR",
			"EMR_SETROP2"
		};
		/// <summary>
		/// A buffered record plus the class name that would close it; the name is empty for records
		/// taken from the ignore list, which close nothing.
		/// </summary>
		private struct stXMatch
		{
			public string m_TypeName;
			public EmRecord m_record;
			public stXMatch(string name, EmRecord record)
			{
				this.m_record = record;
				this.m_TypeName = name;
			}
		}
		/// <summary>
		/// Stack of stXMatch entries, opened by a save-type record and holding the records that
		/// follow it until the matching restore or any other record arrives.
		/// </summary>
		private ArrayList buffer = new ArrayList();

		/// <summary>
		/// The writer is passed to every record object that is created; the XML node decides
		/// whether records are exported.
		/// </summary>
		public EMFParser(EMFXmlWriter parent, XmlNode xParent)
		{
			m_parent = parent;
			m_xParentNode = xParent;
		}

		/// <summary>
		/// Lets GDI+ parse the metafile and calls EnhMetaFileProc once per record.
		/// </summary>
		public void ProcessMetaFile(Metafile meta)
		{
			ProcessRecords(() =>
			{
				// A 1x1 bitmap only supplies a Graphics object to enumerate against; nothing is
				// drawn to it, and both are disposed when enumeration ends.
				using (Bitmap bitmap = new Bitmap(1, 1))
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					Graphics.EnumerateMetafileProc enumerateProc = EnhMetaFileProc;
					Point destPoint = new Point(0, 0);
					IntPtr callbackData = IntPtr.Zero;
					graphics.EnumerateMetafile(meta, destPoint, enumerateProc, callbackData);
				}
			});
		}

		/// <summary>
		/// The same from the bytes of an EMF file, walked without GDI+ (which Mono lacks).
		/// </summary>
		public void ProcessMetaFile(byte[] emf)
		{
			// The managed enumerator gets the same callback, so path, buffer and pending-write
			// state behave the same on both routes.
			ProcessRecords(() => MetafileEnumerator.EnumerateMetafile(emf, EnhMetaFileProc));
		}

		/// <summary>
		/// Runs one enumeration and maps its failures: abort becomes AbortingException, skipped
		/// records become an unsupported-feature error, anything else is logged and rethrown.
		/// </summary>
		private void ProcessRecords(Action enumerate)
		{
			try
			{
				// Reset for each run, so an abort from an earlier run does not affect this one.
				bAborting = false;
				enumerate();
				// The callback returns false on the first record type without a class, which ends
				// enumeration; this flag turns that early stop into an error after enumeration
				// returns.
				if (m_parent.SkippedRecords)
					throw new PAWUnsupportedFeatureException(ResourceManager.GetString("ERROR_UNSUPPORTED"));
			}
			catch (Exception ex)
			{
				// An exception whose message is exactly this text is shown to the user in a
				// topmost message box and then becomes an abort.
				if (ex.Message == "Function was ended.")
				{
					ErrorLogger.LogException(ex);
					TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_NOT_SUPPORTED"), ResourceManager.GetString("APPLICATION_NAME"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					throw new AbortingException();
				}

				// The exception that reaches here may not be the AbortingException itself, so the
				// flag is needed to recognise the abort.
				if (bAborting)
				{
					throw new AbortingException();
				}

				// Covers every other failure, including the unsupported-feature exception thrown
				// just above inside the same try.
				ErrorLogger.LogException(ex);
				throw;
			}
		}

		/// <summary>
		/// Called once per record. It fills the shared record data, builds a record object for the
		/// type, routes it through path collection and the smart buffer, exports it, checks for
		/// abort and disposes it. Returning false stops enumeration.
		/// </summary>
		private bool EnhMetaFileProc(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
		{
			//---------------------------------------------------
			// Step 1: Populate the EM_RECORD structure and get the EmRecord for this record type
			//---------------------------------------------------
			try
			{
				m_recordData.RecordType = recordType;
				m_recordData.Flags = flags;
				m_recordData.DataSize = dataSize;

				// Only records that carry data get an array of exactly dataSize bytes; otherwise
				// DataArray stays null, because the finally block below clears it after every
				// record.
				if (data != IntPtr.Zero)
				{
					m_recordData.DataArray = new byte[dataSize];
					Marshal.Copy(data, m_recordData.DataArray, 0, dataSize);
				}
				// The read position restarts at zero for each record.
				m_recordData.Position = 0;
				EmRecord record = null;
				//---------------------------------------------------
				// Step2: let the EMRRecord process the record and create XML objects
				//---------------------------------------------------
				switch (recordType)
				{
					#region EMF+ Record handling
					case EmfPlusRecordType.EmfHeader:
						record = new EMR_HEADER(m_parent);
						break;
					// Each case that only breaks leaves record null, so that type is logged as
					// unhandled, marks SkippedRecords and ends enumeration.
					case EmfPlusRecordType.EmfPolyBezier:
						break;
					case EmfPlusRecordType.EmfPolygon:
						break;
					case EmfPlusRecordType.EmfPolyline:
						break;
					case EmfPlusRecordType.EmfPolyBezierTo:
						break;
					case EmfPlusRecordType.EmfPolyLineTo:
						break;
					case EmfPlusRecordType.EmfPolyPolyline:
						break;
					case EmfPlusRecordType.EmfPolyPolygon:
						break;
					case EmfPlusRecordType.EmfSetWindowExtEx:
						record = new EMR_SETWINDOWEXTEX(m_parent);
						break;
					case EmfPlusRecordType.EmfSetWindowOrgEx:
						record = new EMR_SETWINDOWORGEX(m_parent);
						break;
					case EmfPlusRecordType.EmfSetViewportExtEx:
						record = new EMR_SETVIEWPORTEXTEX(m_parent);
						break;
					case EmfPlusRecordType.EmfSetViewportOrgEx:
						record = new EMR_SETVIEWPORTORGEX(m_parent);
						break;
					case EmfPlusRecordType.EmfSetBrushOrgEx:
						record = new EMR_SETBRUSHORGEX(m_parent);
						break;
					case EmfPlusRecordType.EmfEof:
						record = new EMR_EOF(m_parent);
						break;
					case EmfPlusRecordType.EmfSetPixelV:
						break;
					case EmfPlusRecordType.EmfSetMapperFlags:
						break;
					case EmfPlusRecordType.EmfSetMapMode:
						record = new EMR_SETMAPMODE(m_parent);
						break;
					case EmfPlusRecordType.EmfSetBkMode:
						record = new EMR_SETBKMODE(m_parent);
						break;
					case EmfPlusRecordType.EmfSetPolyFillMode:
						record = new EMR_SETPOLYFILLMODE(m_parent);
						break;
					case EmfPlusRecordType.EmfSetROP2:
						record = new EMR_SETROP2(m_parent);
						break;
					case EmfPlusRecordType.EmfSetStretchBltMode:
						record = new EMR_SETSTRETCHBLTMODE(m_parent);
						break;
					case EmfPlusRecordType.EmfSetTextAlign:
						record = new EMR_SETTEXTALIGN(m_parent);
						break;
					case EmfPlusRecordType.EmfSetColorAdjustment:
						break;
					case EmfPlusRecordType.EmfSetTextColor:
						record = new EMR_SETTEXTCOLOR(m_parent);
						break;
					case EmfPlusRecordType.EmfSetBkColor:
						record = new EMR_SETBKCOLOR(m_parent);
						break;
					case EmfPlusRecordType.EmfOffsetClipRgn:
						break;
					case EmfPlusRecordType.EmfMoveToEx:
						record = new EMR_MOVETOEX(m_parent);
						break;
					case EmfPlusRecordType.EmfSetMetaRgn:
						record = new EMR_SETMETARGN(m_parent);
						break;
					case EmfPlusRecordType.EmfExcludeClipRect:
						record = new EMR_EXCLUDECLIPRECT(m_parent);
						break;
					case EmfPlusRecordType.EmfIntersectClipRect:
						record = new EMR_INTERSECTCLIPRECT(m_parent);
						break;
					case EmfPlusRecordType.EmfScaleViewportExtEx:
						record = new EMR_SCALEVIEWPORTEXTEX(m_parent);
						break;
					case EmfPlusRecordType.EmfScaleWindowExtEx:
						break;
					case EmfPlusRecordType.EmfSaveDC:
						record = new EMR_SAVEDC(m_parent);
						break;
					case EmfPlusRecordType.EmfRestoreDC:
						record = new EMR_RESTOREDC(m_parent);
						break;
					// The EMF world-transform record uses the same class as the EMF+ one, so the
					// smart buffer sees the class name EmfPlusSetWorldTransform for both and
					// ignores either inside a save/restore group.
					case EmfPlusRecordType.EmfSetWorldTransform:
						record = new EmfPlusSetWorldTransform(m_parent);
						break;
					case EmfPlusRecordType.EmfModifyWorldTransform:
						record = new EMR_MODIFYWORLDTRANSFORM(m_parent);
						break;
					case EmfPlusRecordType.EmfSelectObject:
						record = new EMR_SELECTOBJECT(m_parent);
						break;
					case EmfPlusRecordType.EmfCreatePen:
						record = new EMR_CREATEPEN(m_parent);
						break;
					case EmfPlusRecordType.EmfCreateBrushIndirect:
						record = new EMR_CREATEBRUSHINDIRECT(m_parent);
						break;
					case EmfPlusRecordType.EmfDeleteObject:
						record = new EMR_DELETEOBJECT(m_parent);
						break;
					case EmfPlusRecordType.EmfAngleArc:
						break;
					case EmfPlusRecordType.EmfEllipse:
						record = new EMR_ELLIPSE(m_parent);
						break;
					case EmfPlusRecordType.EmfRectangle:
						record = new EMR_RECTANGLE(m_parent);
						break;
					case EmfPlusRecordType.EmfRoundRect:
						record = new EMR_ROUNDRECT(m_parent);
						break;
					case EmfPlusRecordType.EmfRoundArc:
						break;
					case EmfPlusRecordType.EmfChord:
						break;
					case EmfPlusRecordType.EmfPie:
						record = new EMR_PIE(m_parent);
						break;
					case EmfPlusRecordType.EmfSelectPalette:
						record = new EMR_SELECTPALETTE(m_parent);
						break;
					case EmfPlusRecordType.EmfCreatePalette:
						record = new EMR_CREATEPALETTE(m_parent);
						break;
					case EmfPlusRecordType.EmfSetPaletteEntries:
						break;
					case EmfPlusRecordType.EmfResizePalette:
						break;
					case EmfPlusRecordType.EmfRealizePalette:
						record = new EMR_REALIZEPALETTE(m_parent);
						break;
					case EmfPlusRecordType.EmfExtFloodFill:
						break;
					case EmfPlusRecordType.EmfLineTo:
						record = new EMR_LINETO(m_parent);
						break;
					case EmfPlusRecordType.EmfArcTo:
						break;
					case EmfPlusRecordType.EmfPolyDraw:
						break;
					case EmfPlusRecordType.EmfSetArcDirection:
						break;
					case EmfPlusRecordType.EmfSetMiterLimit:
						record = new EMR_SETMITERLIMIT(m_parent);
						break;
					case EmfPlusRecordType.EmfBeginPath:
						// A second begin-path while a path is still open discards the records
						// collected so far and starts again.
						if (isPath)
						{
							PathCommands.Clear();
						}
						isPath = true;
						record = new EMR_BEGINPATH(m_parent);
						break;
					case EmfPlusRecordType.EmfEndPath:
						// Clearing the flag here means the end-path record itself triggers the
						// flush below: the collected records go first, then end-path.
						isPath = false;
						record = new EMR_ENDPATH(m_parent);
						break;
					// Returning here skips export, smart buffer and abort check for this record;
					// the finally block still clears its bytes.
					case EmfPlusRecordType.EmfCloseFigure:
						// Ignored for now; the open path and its collected records are kept.
						return true;
					// These drop whatever path is still being collected and are handled as an
					// abort-path record. After a normal end-path the list is already empty.
					case EmfPlusRecordType.EmfFillPath:
					case EmfPlusRecordType.EmfStrokeAndFillPath:
						isPath = false;
						PathCommands.Clear();
						record = new EMR_ABORTPATH(m_parent);
						break;
					// Stroke-path leaves isPath as it is, so it is collected if a path is open and
					// written directly otherwise.
					case EmfPlusRecordType.EmfStrokePath:
						record = new EMR_STROKEPATH(m_parent);
						break;
					case EmfPlusRecordType.EmfFlattenPath:
					case EmfPlusRecordType.EmfWidenPath:
						isPath = false;
						PathCommands.Clear();
						record = new EMR_ABORTPATH(m_parent);
						break;
					case EmfPlusRecordType.EmfSelectClipPath:
						break;
					// Discards the collected path; the abort-path record then flushes an empty
					// list and goes to the smart buffer itself.
					case EmfPlusRecordType.EmfAbortPath:
						isPath = false;
						PathCommands.Clear();
						record = new EMR_ABORTPATH(m_parent);
						break;
					case EmfPlusRecordType.EmfReserved069:
						break;
					case EmfPlusRecordType.EmfGdiComment:
						record = new EMR_COMMENT(m_parent);
						break;
					case EmfPlusRecordType.EmfFillRgn:
						break;
					case EmfPlusRecordType.EmfFrameRgn:
						break;
					case EmfPlusRecordType.EmfInvertRgn:
						break;
					case EmfPlusRecordType.EmfPaintRgn:
						break;
					case EmfPlusRecordType.EmfExtSelectClipRgn:
						record = new EMR_EXTSELECTCLIPRGN(m_parent);
						break;
					case EmfPlusRecordType.EmfBitBlt:
						record = new EMR_BITBLT(m_parent);
						break;
					case EmfPlusRecordType.EmfStretchBlt:
						record = new EMR_STRETCHBLT(m_parent);
						break;
					case EmfPlusRecordType.EmfMaskBlt:
						break;
					case EmfPlusRecordType.EmfPlgBlt:
						break;
					case EmfPlusRecordType.EmfSetDIBitsToDevice:
						break;
					case EmfPlusRecordType.EmfStretchDIBits:
						record = new EMR_STRETCHDIBITS(m_parent);
						break;
					case EmfPlusRecordType.EmfExtCreateFontIndirect:
						record = new EMR_EXTCREATEFONTINDIRECTW(m_parent);
						break;
					case EmfPlusRecordType.EmfExtTextOutA:
						break;
					case EmfPlusRecordType.EmfExtTextOutW:
						record = new EMR_EXTTEXTOUTW(m_parent);
						break;
					case EmfPlusRecordType.EmfPolyBezier16:
						break;
					case EmfPlusRecordType.EmfPolygon16:
						record = new EMR_POLYGON16(m_parent);
						break;
					case EmfPlusRecordType.EmfPolyline16:
						record = new EMR_POLYLINE16(m_parent);
						break;
					case EmfPlusRecordType.EmfPolyBezierTo16:
						break;
					case EmfPlusRecordType.EmfPolylineTo16:
						record = new EMR_POLYLINETO16(m_parent);
						break;
					case EmfPlusRecordType.EmfPolyPolyline16:
						break;
					case EmfPlusRecordType.EmfPolyPolygon16:
						record = new EMR_POLYPOLYGON16(m_parent);
						break;
					case EmfPlusRecordType.EmfPolyDraw16:
						break;
					case EmfPlusRecordType.EmfCreateMonoBrush:
						record = new EMR_CREATEMONOBRUSH(m_parent);
						break;
					case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
						record = new EMR_CREATEDIBPATTERNBRUSHPT(m_parent);
						break;
					// Unlike the null-record cases, this type neither sets SkippedRecords nor
					// stops enumeration.
					case EmfPlusRecordType.EmfExtCreatePen:
						// Ignored for now
						return true;
					case EmfPlusRecordType.EmfPolyTextOutA:
						break;
					case EmfPlusRecordType.EmfPolyTextOutW:
						break;
					case EmfPlusRecordType.EmfSetIcmMode:
						record = new EMR_SETICMMODE(m_parent);
						break;
					case EmfPlusRecordType.EmfCreateColorSpace:
						break;
					case EmfPlusRecordType.EmfSetColorSpace:
						break;
					case EmfPlusRecordType.EmfDeleteColorSpace:
						break;
					case EmfPlusRecordType.EmfGlsRecord:
						break;
					case EmfPlusRecordType.EmfGlsBoundedRecord:
						break;
					case EmfPlusRecordType.EmfPixelFormat:
						break;
					case EmfPlusRecordType.EmfDrawEscape:
						break;
					case EmfPlusRecordType.EmfExtEscape:
						break;
					case EmfPlusRecordType.EmfStartDoc:
						break;
					case EmfPlusRecordType.EmfSmallTextOut:
						break;
					case EmfPlusRecordType.EmfForceUfiMapping:
						break;
					case EmfPlusRecordType.EmfNamedEscpae:
						break;
					case EmfPlusRecordType.EmfColorCorrectPalette:
						break;
					case EmfPlusRecordType.EmfSetIcmProfileA:
						break;
					case EmfPlusRecordType.EmfSetIcmProfileW:
						break;
					case EmfPlusRecordType.EmfAlphaBlend:
						record = new EMR_ALPHABLEND(m_parent);
						break;
					case EmfPlusRecordType.EmfSetLayout:
						record = new EMR_SETLAYOUT(m_parent);
						break;
					case EmfPlusRecordType.EmfTransparentBlt:
						break;
					case EmfPlusRecordType.EmfReserved117:
						break;
					case EmfPlusRecordType.EmfGradientFill:
						break;
					case EmfPlusRecordType.EmfSetLinkedUfis:
						break;
					case EmfPlusRecordType.EmfSetTextJustification:
						record = new EMR_SETTEXTJUSTIFICATION(m_parent);
						break;
					case EmfPlusRecordType.EmfColorMatchToTargetW:
						break;
					case EmfPlusRecordType.EmfCreateColorSpaceW:
						break;
					case EmfPlusRecordType.EmfPlusRecordBase:
						break;
					case EmfPlusRecordType.Header:
						record = new EmfPlusHeader(m_parent);
						break;
					case EmfPlusRecordType.EndOfFile:
						record = new EmfPlusEndOfFile(m_parent);
						break;
					case EmfPlusRecordType.Comment:
						break;
					case EmfPlusRecordType.GetDC:
						record = new EmfPlusGetDC(m_parent);
						break;
					case EmfPlusRecordType.MultiFormatStart:
						break;
					case EmfPlusRecordType.MultiFormatSection:
						break;
					case EmfPlusRecordType.MultiFormatEnd:
						break;
					case EmfPlusRecordType.Object:
						record = new EmfPlusObject(m_parent);
						break;
					case EmfPlusRecordType.Clear:
						break;
					case EmfPlusRecordType.FillRects:
						record = new EmfPlusFillRects(m_parent);
						break;
					case EmfPlusRecordType.DrawRects:
						record = new EmfPlusDrawRects(m_parent);
						break;
					case EmfPlusRecordType.FillPolygon:
						record = new EmfPlusFillPolygon(m_parent);
						break;
					case EmfPlusRecordType.DrawLines:
						record = new EmfPlusDrawLines(m_parent);
						break;
					case EmfPlusRecordType.FillEllipse:
						record = new EmfPlusFillEllipse(m_parent);
						break;
					case EmfPlusRecordType.DrawEllipse:
						record = new EmfPlusDrawEllipse(m_parent);
						break;
					case EmfPlusRecordType.FillPie:
						record = new EmfPlusFillPie(m_parent);
						break;
					case EmfPlusRecordType.DrawPie:
						record = new EmfPlusDrawPie(m_parent);
						break;
					case EmfPlusRecordType.DrawArc:
						record = new EmfPlusDrawArc(m_parent);
						break;
					case EmfPlusRecordType.FillRegion:
						break;
					case EmfPlusRecordType.FillPath:
						record = new EmfPlusFillPath(m_parent);
						break;
					case EmfPlusRecordType.DrawPath:
						record = new EmfPlusDrawPath(m_parent);
						break;
					case EmfPlusRecordType.FillClosedCurve:
						break;
					case EmfPlusRecordType.DrawClosedCurve:
						break;
					case EmfPlusRecordType.DrawCurve:
						break;
					case EmfPlusRecordType.DrawBeziers:
						record = new EmfPlusDrawBeziers(m_parent);
						break;
					case EmfPlusRecordType.DrawImage:
						record = new EmfPlusDrawImage(m_parent);
						break;
					case EmfPlusRecordType.DrawImagePoints:
						record = new EmfPlusDrawImagePoints(m_parent);
						break;
					case EmfPlusRecordType.DrawString:
						record = new EmfPlusDrawString(m_parent);
						break;
					case EmfPlusRecordType.SetRenderingOrigin:
						break;
					case EmfPlusRecordType.SetAntiAliasMode:
						record = new EmfPlusSetAntiAliasMode(m_parent);
						break;
					case EmfPlusRecordType.SetTextRenderingHint:
						record = new EmfPlusSetTextRenderingHint(m_parent);
						break;
					case EmfPlusRecordType.SetTextContrast:
						break;
					case EmfPlusRecordType.SetInterpolationMode:
						record = new EmfPlusSetInterpolationMode(m_parent);
						break;
					case EmfPlusRecordType.SetPixelOffsetMode:
						record = new EmfPlusSetPixelOffsetMode(m_parent);
						break;
					case EmfPlusRecordType.SetCompositingMode:
						break;
					case EmfPlusRecordType.SetCompositingQuality:
						record = new EmfPlusSetCompositingQuality(m_parent);
						break;
					case EmfPlusRecordType.Save:
						record = new EmfPlusSave(m_parent);
						break;
					case EmfPlusRecordType.Restore:
						record = new EmfPlusRestore(m_parent);
						break;
					case EmfPlusRecordType.BeginContainer:
						break;
					case EmfPlusRecordType.BeginContainerNoParams:
						record = new EmfPlusBeginContainerNoParams(m_parent);
						break;
					case EmfPlusRecordType.EndContainer:
						record = new EmfPlusEndContainer(m_parent);
						break;
					case EmfPlusRecordType.SetWorldTransform:
						record = new EmfPlusSetWorldTransform(m_parent);
						break;
					case EmfPlusRecordType.ResetWorldTransform:
						record = new EmfPlusResetWorldTransform(m_parent);
						break;
					case EmfPlusRecordType.MultiplyWorldTransform:
						record = new EmfPlusMultiplyWorldTransform(m_parent);
						break;
					case EmfPlusRecordType.TranslateWorldTransform:
						break;
					case EmfPlusRecordType.ScaleWorldTransform:
						break;
					case EmfPlusRecordType.RotateWorldTransform:
						break;
					case EmfPlusRecordType.SetPageTransform:
						record = new EmfPlusSetPageTransform(m_parent);
						break;
					case EmfPlusRecordType.ResetClip:
						break;
					case EmfPlusRecordType.SetClipRect:
						record = new EmfPlusSetClipRect(m_parent);
						break;
					case EmfPlusRecordType.SetClipPath:
						record = new EmfPlusSetClipPath(m_parent);
						break;
					case EmfPlusRecordType.SetClipRegion:
						record = new EmfPlusSetClipRegion(m_parent);
						break;
					case EmfPlusRecordType.OffsetClip:
						break;
					case EmfPlusRecordType.DrawDriverString:
						break;
					case EmfPlusRecordType.Total:
						break;
					#endregion
					#region WMF RecordType handling
					case EmfPlusRecordType.WmfRecordBase:
						break;
					case EmfPlusRecordType.WmfSaveDC:
						break;
					case EmfPlusRecordType.WmfRealizePalette:
						break;
					case EmfPlusRecordType.WmfSetPalEntries:
						break;
					case EmfPlusRecordType.WmfCreatePalette:
						break;
					case EmfPlusRecordType.WmfSetBkMode:
						break;
					case EmfPlusRecordType.WmfSetMapMode:
						break;
					case EmfPlusRecordType.WmfSetROP2:
						break;
					case EmfPlusRecordType.WmfSetRelAbs:
						break;
					case EmfPlusRecordType.WmfSetPolyFillMode:
						break;
					case EmfPlusRecordType.WmfSetStretchBltMode:
						break;
					case EmfPlusRecordType.WmfSetTextCharExtra:
						break;
					case EmfPlusRecordType.WmfRestoreDC:
						break;
					case EmfPlusRecordType.WmfInvertRegion:
						break;
					case EmfPlusRecordType.WmfPaintRegion:
						break;
					case EmfPlusRecordType.WmfSelectClipRegion:
						break;
					case EmfPlusRecordType.WmfSelectObject:
						break;
					case EmfPlusRecordType.WmfSetTextAlign:
						break;
					case EmfPlusRecordType.WmfResizePalette:
						break;
					case EmfPlusRecordType.WmfDibCreatePatternBrush:
						break;
					case EmfPlusRecordType.WmfSetLayout:
						break;
					case EmfPlusRecordType.WmfDeleteObject:
						break;
					case EmfPlusRecordType.WmfCreatePatternBrush:
						break;
					case EmfPlusRecordType.WmfSetBkColor:
						break;
					case EmfPlusRecordType.WmfSetTextColor:
						break;
					case EmfPlusRecordType.WmfSetTextJustification:
						break;
					case EmfPlusRecordType.WmfSetWindowOrg:
						break;
					case EmfPlusRecordType.WmfSetWindowExt:
						break;
					case EmfPlusRecordType.WmfSetViewportOrg:
						break;
					case EmfPlusRecordType.WmfSetViewportExt:
						break;
					case EmfPlusRecordType.WmfOffsetWindowOrg:
						break;
					case EmfPlusRecordType.WmfOffsetViewportOrg:
						break;
					case EmfPlusRecordType.WmfLineTo:
						break;
					case EmfPlusRecordType.WmfMoveTo:
						break;
					case EmfPlusRecordType.WmfOffsetCilpRgn:
						break;
					case EmfPlusRecordType.WmfFillRegion:
						break;
					case EmfPlusRecordType.WmfSetMapperFlags:
						break;
					case EmfPlusRecordType.WmfSelectPalette:
						break;
					case EmfPlusRecordType.WmfScaleWindowExt:
						break;
					case EmfPlusRecordType.WmfScaleViewportExt:
						break;
					case EmfPlusRecordType.WmfExcludeClipRect:
						break;
					case EmfPlusRecordType.WmfIntersectClipRect:
						break;
					case EmfPlusRecordType.WmfEllipse:
						break;
					case EmfPlusRecordType.WmfFloodFill:
						break;
					case EmfPlusRecordType.WmfRectangle:
						break;
					case EmfPlusRecordType.WmfSetPixel:
						break;
					case EmfPlusRecordType.WmfFrameRegion:
						break;
					case EmfPlusRecordType.WmfAnimatePalette:
						break;
					case EmfPlusRecordType.WmfTextOut:
						break;
					case EmfPlusRecordType.WmfPolyPolygon:
						break;
					case EmfPlusRecordType.WmfExtFloodFill:
						break;
					case EmfPlusRecordType.WmfRoundRect:
						break;
					case EmfPlusRecordType.WmfPatBlt:
						break;
					case EmfPlusRecordType.WmfEscape:
						break;
					case EmfPlusRecordType.WmfCreateRegion:
						break;
					case EmfPlusRecordType.WmfArc:
						break;
					case EmfPlusRecordType.WmfPie:
						break;
					case EmfPlusRecordType.WmfChord:
						break;
					case EmfPlusRecordType.WmfBitBlt:
						break;
					case EmfPlusRecordType.WmfDibBitBlt:
						break;
					case EmfPlusRecordType.WmfExtTextOut:
						break;
					case EmfPlusRecordType.WmfStretchBlt:
						break;
					case EmfPlusRecordType.WmfDibStretchBlt:
						break;
					case EmfPlusRecordType.WmfSetDibToDev:
						break;
					case EmfPlusRecordType.WmfStretchDib:
						break;
					default:
						break;
						#endregion
				}
				// Types without a record class end the walk at once. ProcessRecords then raises
				// the unsupported-feature error from SkippedRecords.
				if (record == null)
				{
					ErrorLogger.LogError("Unhandled record: " + recordType + ".");
					m_parent.SkippedRecords = true;
					return false;
				}
				else
				{
					//----------------------------------------------
					// Step 3: Apply the record into a Smart buffer filter. 
					//----------------------------------------------
					if (isPath)
					{
						// The record is held back until a record arrives while isPath is false,
						// for example end-path.
						this.PathCommands.Add(record);
					}
					else
					{
						//buffered records are the Path commands of a path
						foreach (EmRecord rec in PathCommands)
						{
							ProcessSmartBuffer(rec);
						}
						// Clearing after the flush means each collected record reaches the smart
						// buffer once, before the record that closed the path.
						PathCommands.Clear();
						ProcessSmartBuffer(record);
					}

					//----------------------------------------------
					// Step 4: Export the record
					//----------------------------------------------
					if (m_xParentNode != null)
					{
						// The EMF header record is exported under the EMF+ header's enum name, so
						// both header kinds share one element name. Every other record uses its
						// own enum name.
						string type = recordType == EmfPlusRecordType.EmfHeader ? EmfPlusRecordType.Header.ToString() : recordType.ToString();
						record
						.ExportToEXML(type, this.m_xParentNode);
					}
					else
					{
						// Without an XML target the nested writers are still released, so each
						// exported or unexported record ends the same way.
						record.DisposeNestedWriters();
					}

					//----------------------------------------------
					// Check if gets aborted by main application (IPC channel timeout!)
					//----------------------------------------------
					if (m_parent.ProgressDialog.IsAborting)
						throw new AbortingException();

					// Reached only when no abort was requested. The abort check sits just above,
					// after export, so an abort takes effect between records.
					record.Dispose();
				}

			}
			catch (AbortingException ex)
			{
				// Flags the abort before rethrowing, because enumeration may surface it as a
				// different exception to ProcessRecords.
				bAborting = true;
				throw ex;
			}
			catch (Exception ex)
			{
				ErrorLogger.LogError("Error processing record " + recordType + ".\n" + ex.Message);
				// Marks the writer as failed before the exception ends enumeration.
				m_parent.Error = true;
				throw;
			}
			finally
			{
				// Runs on every exit, including the early returns and exceptions. It zeroes the
				// copied bytes and drops the array, so a later record without data never sees
				// stale bytes.
				if (m_recordData.DataArray != null)
				{
					Array.Clear(m_recordData.DataArray, 0, m_recordData.DataArray.Length);
					m_recordData.DataArray = null;
				}
			}
			// True lets enumeration continue with the next record.
			return true;
		}

		/// <summary>
		/// Filters out save/restore groups that contain only ignorable state records. Example:
		/// SAVEDC, SETBKMODE, RESTOREDC leaves nothing to write, but SAVEDC, ELLIPSE writes SAVEDC
		/// and then ELLIPSE.
		/// </summary>
		private bool ProcessSmartBuffer(EmRecord record)
		{
			// Matching is by record class name, so the class chosen in the switch, not the
			// metafile record type, decides how a record is treated here.
			string recordType = record.GetType().Name;

			// Is there something in the buffer?
			if (buffer.Count > 0)
			{
				// Check if it is on the "match anyhow" list
				for (int i = 0; i < this.XIgnoreType.Length; i++)
					if (XIgnoreType[i] == recordType)
					{
						// Ignorable records inside an open group are stored with an empty closing
						// name, so the reverse scan below skips them.
						this.buffer.Add(new stXMatch("", record));
						return true;
					}
			}

			// Now check the Types that are waiting for a matching end tag
			for (int i = 0; i < this.XType.GetLength(0); i++)
			{
				// A save-type record is always buffered, even when the buffer is empty, so it
				// opens a new group or nests inside the current one.
				if (XType[i, 0] == recordType)
				{
					// The entry stores the class name that must arrive to close this group, for
					// example EMR_RESTOREDC for EMR_SAVEDC.
					this.buffer.Add(new stXMatch(XType[i, 1], record));
					return true;
				}
			}

			// is there a match in the buffer?
			if (this.buffer.Count > 0)
			{
				// Scans from the newest entry for the innermost open group and skips empty-name
				// entries. Only that group can be closed; if the record is not its closer, the
				// scan stops.
				for (int i = buffer.Count - 1; i >= 0; i--)
				{
					if (((stXMatch)buffer[i]).m_TypeName != "")
					{
						if (((stXMatch)buffer[i]).m_TypeName == recordType)
						{
							// Drops the opening record, everything after it and the restore record
							// itself, so none of them is written. Outer groups stay buffered.
							// Example: [Save, SAVEDC, SETBKMODE] plus EMR_RESTOREDC leaves [Save].
							this.buffer.RemoveRange(i, this.buffer.Count - i);

							return true;
						}
						else
							break;
					}
				}

				// Process all items in the buffer
				for (int i = 0; i < buffer.Count; i++)
				{
					// Any other record releases the whole buffer in arrival order, outer saves
					// first, before the record itself is written.
					stXMatch tmp = (stXMatch)buffer[i];
					if (tmp.m_record != null)
						WritePDF(tmp.m_record);
				}
				// After a flush no group is open, so later ignorable records are written at once
				// instead of being buffered.
				buffer.Clear();
			}


			// Records that reach here while the buffer is empty go straight to the lookahead,
			// including a restore with no open save.
			return WritePDF(record);
		}

		/// <summary>
		/// Keeps one record pending. A newer record may replace it through CanOverride, in which
		/// case the pending record is never written. Otherwise the pending record is written and
		/// the newer one waits.
		/// </summary>
		private bool WritePDF(EmRecord newCmd)
		{
			bool bResult = true;
			// EMR_EOF writes the pending record and then itself. The && stops at the first false,
			// so EOF is not written if the pending write fails. BufferdCommand is then reset.
			if (BufferdCommand != null && newCmd.GetType().Name == "EMR_EOF")
			{
				bResult = BufferdCommand.WriteToPDF() && newCmd.WriteToPDF();
				BufferdCommand = null;
			}
			else if (BufferdCommand == null)
			{
				// The first record of a run is only stored; nothing is written until the next
				// record. An EMR_EOF arriving with nothing pending is also just stored.
				BufferdCommand = newCmd;
			}
			else
			{
				// CanOverride is asked of the newer record, with the pending one as argument; on
				// true the pending record is dropped without calling WriteToPDF.
				if (newCmd.CanOverride(BufferdCommand))
				{
					BufferdCommand = newCmd;
					return bResult;
				}

				try
				{
					bResult = BufferdCommand.WriteToPDF();
				}
				catch (Exception ex)
				{
					ErrorLogger.LogException(ex);
					throw;
				}
				finally
				{
					// The new record becomes pending even when writing the old one throws, so the
					// old one is not written a second time.
					BufferdCommand = newCmd;
				}
			}
			// Reports only the outcome of the write done in this call; true when the record was
			// only stored.
			return bResult;
		}
	}
}
