/*
 * Parses the custom line cap, optional cap path, custom start cap and dashed-line parts of an EMF+
 * pen and turns them into PDF drawing through iTextSharp. The custom cap constructor must store
 * its flag attribute before it builds EmfPlusCustomLineCapOptionalData, which reads that attribute
 * back from its parent to decide which paths to parse. DrawCap renders the cap path once into a
 * PdfTemplate cached in m_Cap, pointing CB and GSObject at the template while it does so. It then
 * stamps that template at every matching subpath end with a rotate-scale-translate matrix. Select
 * on dashed-line data turns the dash array into a PDF dash pattern with round caps.
 */
using System;
using System.Linq;
using System.IO;
using System.Drawing;

using GarsaNex.PAW.Common;
using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfRecords;


using iTextSharp.text;
using iTextSharp.text.pdf;

#pragma warning disable 1591

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
	#region EmfPlusCustomLineCapData

	/// <summary>
	/// 2.2.1.3 EmfPlusCustomLineCapData Object
	/// </summary>

	internal class EmfPlusCustomLineCapData : EmBaseObject,iCustomCap
	{
		#region Fields

		/// <summary>
		/// m_Cap holds the cap drawing once it is built; CB checks it to choose between the
		/// parent's content and m_CB.
		/// </summary>
		PdfTemplate m_Cap;
		PdfContentByte m_CB;
		GraphicStateObject m_GSObject;

		#endregion

		#region Properties

		/// <summary>
		/// Before the template exists this is the parent's content; afterwards it is m_CB, which
		/// DrawCap sets back to the parent content it captured on the first call.
		/// </summary>
		public override PdfContentByte CB
		{
			get
			{
				if (m_Cap == null) return Parent.CB;
				else return m_CB;
			}
		}
		public override GraphicStateObject GSObject
		{
			get
			{
				return m_GSObject ?? Parent.GSObject;
			}
			set { m_GSObject = value; }
		}

		#endregion

		#region Constructor

		public EmfPlusCustomLineCapData(EMFXmlWriter parent, string name)
			: base(parent, name)
		{
			uint flag = GetUINT32();

			// Stored before OptionalData is built at the end, because that constructor reads this
			// attribute through its parent to choose which paths to parse.
			this["CustomLineCapDataFlagsID"] = flag;
			string val = "";
			if (IsContains(flag, enCustomLineCapData.CustomLineCapDataFillPath)) val += "CustomLineCapDataFillPath ";
			if (IsContains(flag, enCustomLineCapData.CustomLineCapDataLinePath)) val += "CustomLineCapDataLinePath";
			this["CustomLineCapDataFlags"] = val;

			AddEnumAttribute("BaseCap", (enLineCapType)GetInt32());
			this["BaseInset"] = GetFloat();
			AddEnumAttribute("StrokeStartCap", (enLineCapType)GetInt32());
			AddEnumAttribute("StrokeEndCap", (enLineCapType)GetInt32());
			AddEnumAttribute("StrokeJoin", (enLineJoinType)GetInt32());
			this["StrokeMiterLimit"] = GetFloat();
			this["WidthScale"] = GetFloat();
			this["FillHotSpot"] = new EmfPlusPointF(this, "FillHotSpot");
			this["LineHotSpot"] = new EmfPlusPointF(this, "LineHotSpot");
			this["OptionalData"] = new EmfPlusCustomLineCapOptionalData(this, "OptionalData");
		}

		#endregion

		#region Methods

		/// <summary>
		/// Draws cap.		
		/// </summary>
		/// <param name="position">Start cap or End cap</param>
		/// <param name="path">path which required cap</param>
		public void DrawCap(enCapPosition position, EmfPlusPath path)
		{
			// The pen width comes from the nearest EmfPlusPen ancestor's PenData and scales the
			// cap both in the template extents and at drawing time.
			var PENObject = GetGrandParent("EmfPlusPen") as EmfPlusPen;
			var PenWidth = (PENObject["PenData"] as EmfPlusPenData).GetFloatAttribute("PenWidth");

			// The cap template is built only on the first call and reused for every later cap
			// drawn through this object.
			if (m_Cap == null)
			{
				var OLDGSObject = GSObject;
				var OLDCB = CB;

				// A fresh state object keeps the template drawing apart from the caller's
				// transform; the old state and content are kept so they can be restored
				// afterwards.
				m_GSObject = new GraphicStateObject(this);
				var FillData = (this["OptionalData"] as EmfPlusCustomLineCapOptionalData)["FillData"] as EmfPlusFillPath;
				var OutlineData = (this["OptionalData"] as EmfPlusCustomLineCapOptionalData)["OutlineData"] as EmfPlusLinePath;

				// The fill path wins over the outline path when both are present; with neither,
				// there is nothing to draw and an exception is thrown.
				if ((object)FillData == null && (object)OutlineData == null) throw new Exception("Invalid Custom Cap Data.");
				var CPath = (object)FillData != null ? FillData.Path : OutlineData.Path;

				var PenWidthX = OLDGSObject.TransformX(PenWidth);
				// Extents cover the truncated bounding box plus the rounded-up pen width in device
				// units, e.g. a 10.7 by 6.2 box with pen width 1.3 gives 12 by 8.
				GSObject.extentWx = (int)CPath.BoundingBoxWidth + (int)Math.Ceiling(PenWidthX);
				GSObject.extentWy = (int)CPath.BoundingBoxHeight + (int)Math.Ceiling(PenWidthX);
				GSObject.LogicalDpiX = (int)PPI;
				GSObject.LogicalDpiY = (int)PPI;

				// The template is sized to the path's bounding box and created from the parent's
				// content, since m_Cap is still null at this point.
				m_Cap = CB.CreateTemplate((float)CPath.BoundingBoxWidth, (float)CPath.BoundingBoxHeight);

				/// Modify Coordination to img
				m_GSObject.SetCTM(1, 0, 0, 1, -CPath.BoundingBoxLeft, -CPath.BoundingBoxTop - 1);

				// From here CB returns the template, so the path and the fill or stroke below are
				// written into it instead of the page.
				m_CB = m_Cap;
				m_Cap.SaveState();
								
				var BRUSHObject = PENObject["BrushObject"] as EmfPlusBrush;

				// The line style comes from the cap's own base cap, join and miter limit, with a
				// fixed thin line width for outline caps.
				GSObject.SetLineCap((enLineCapType)GetInt32Attribute("BaseCapID"));
				GSObject.SetLineJoin((enLineJoinType)GetInt32Attribute("StrokeJoinID"));
				GSObject.SetMiterLimit(GetFloatAttribute("StrokeMiterLimit"));
				GSObject.SetLineWidth(0.99f);

				// Only a brush with TypeID 0 sets the fill colour, from BrushData read as an ARGB
				// value; any other brush leaves the current fill colour.
				if (BRUSHObject.GetInt32Attribute("TypeID") == 0)
				{
					var Color = BRUSHObject["BrushData"] as EmfPlusARGB;
					GSObject.SetRGBColorFill(Color.Red, Color.Green, Color.Blue);
				}

				CPath.CreatePath();

				if ((object)FillData != null) GSObject.Fill();
				else GSObject.Strock();

				m_Cap.RestoreState();

				// Assigning GSObject puts the captured parent state into m_GSObject, and m_CB
				// becomes the parent content, so later calls reach the page again while m_Cap
				// stays cached.
				GSObject = OLDGSObject;
				m_CB = OLDCB;

			}

			#region Draw Cap

			// Cap size scales with the pen, e.g. WidthScale 1.5 and pen width 2 give 3 world
			// units, which are converted to device units below.
			var Width = GetFloatAttribute("WidthScale") * PenWidth;

			var RPoints = path.GetPointsInfo();
			for (int i = 0; i < RPoints.Length; i++)
			{
				bool isfind = false;
				float x1 = 0, y1 = 0, x2 = 0, y2 = 0;

				switch (position)
				{
					case enCapPosition.StartCap:
						// A start cap belongs to the first point and to each point that follows a
						// closing point; the direction runs from the next point back to this one,
						// so the cap faces outward.
						if (i == 0 || IsContains((uint)RPoints[i - 1].TypeFlags, enPathPointTypeFlags.PathPointTypeCloseSubpath))
						{
							x1 = RPoints[i + 1].X;
							x2 = RPoints[i].X;
							y1 = RPoints[i + 1].Y;
							y2 = RPoints[i].Y;
							isfind = true;
						}
						break;
					case enCapPosition.EndCap:
						// An end cap belongs to each closing point and to the last point; the
						// direction runs from the previous point to this one.
						if (IsContains((uint)RPoints[i].TypeFlags, enPathPointTypeFlags.PathPointTypeCloseSubpath) || i + 1 == RPoints.Length)
						{
							x1 = RPoints[i - 1].X;
							x2 = RPoints[i].X;
							y1 = RPoints[i - 1].Y;
							y2 = RPoints[i].Y;
							isfind = true;
						}
						break;
				}

				if (isfind)
				{
					GSObject.Transform(ref x2, ref y2);
					GSObject.Transform(ref x1, ref y1);

					// Y values are flipped against the page height before the angle is measured,
					// and a quarter turn is added; e.g. a total angle of pi/2 makes c 0 and s 1,
					// so StandardDegree becomes a quarter turn scaled by CapWidth.
					var rAngle = MathUtility.GetAngle(x1, (GSObject.PAGEHEIGHT - y1), x2, (GSObject.PAGEHEIGHT - y2)) + (Math.PI / 2);

					var CapWidth = GSObject.VTransformX(Width);

					var s = (float)Math.Sin(rAngle);
					var c = (float)Math.Cos(rAngle);

					// Anchor shifts the template left by half its width and by one unit in y
					// before it is rotated and scaled, and Position then moves it to the end
					// point.
					Matrix Anchor = new Matrix(1, 0, 0, 1, (-m_Cap.Width / 2), -1);
					Matrix StandardDegree = new Matrix(c * CapWidth, s * CapWidth, -s * CapWidth, c * CapWidth, 0, 0);
					Matrix Position = new Matrix(1, 0, 0, 1, x2, y2);

					Matrix TransformMat = Anchor * StandardDegree * Position;

					// When CB is OW.DirectContent the template goes through OW.AddTemplate,
					// otherwise straight into CB, each time with the six entries of the combined
					// matrix.
					if (CB == OW.DirectContent) OW.AddTemplate(m_Cap, TransformMat[0], TransformMat[1], TransformMat[2], TransformMat[3], TransformMat[4], TransformMat[5]);
					else CB.AddTemplate(m_Cap, TransformMat[0], TransformMat[1], TransformMat[2], TransformMat[3], TransformMat[4], TransformMat[5]);
				}
			}

			#endregion

		}

		/// <summary>
		/// [EMF MS Rule Not Support] This method has rarely use.. please check method DrawCap.
		/// </summary>
		/// <param name="position">Start cap or End cap</param>
		/// <param name="path">path which required cap</param>
		public void DrawCapX(enCapPosition position, EmfPlusPath path)
		{
			var PENObject = GetGrandParent("EmfPlusPen") as EmfPlusPen;
			var PenWidth = (PENObject["PenData"] as EmfPlusPenData).GetFloatAttribute("PenWidth");

			if (m_Cap == null)
			{
				var OLDGSObject = GSObject;
				var OLDCB = CB;

				m_GSObject = new GraphicStateObject(this);
				var FillData = (this["OptionalData"] as EmfPlusCustomLineCapOptionalData)["FillData"] as EmfPlusFillPath;
				var OutlineData = (this["OptionalData"] as EmfPlusCustomLineCapOptionalData)["OutlineData"] as EmfPlusLinePath;

				if ((object)FillData == null && (object)OutlineData == null) throw new Exception("Invalid Custom Cap Data.");
				var CPath = (object)FillData != null ? FillData.Path : OutlineData.Path;

				var PenWidthX = OLDGSObject.TransformX(PenWidth);
				// Unlike DrawCap, this variant also sets the window offset to the bounding box
				// origin, and it draws the template without SaveState and RestoreState around it.
				GSObject.offsetWy = (int)CPath.BoundingBoxTop;
				GSObject.offsetWx = (int)CPath.BoundingBoxLeft;
				GSObject.extentWx = (int)CPath.BoundingBoxWidth + (int)Math.Ceiling(PenWidthX);
				GSObject.extentWy = (int)CPath.BoundingBoxHeight + (int)Math.Ceiling(PenWidthX);
				GSObject.LogicalDpiX = (int)PPI;
				GSObject.LogicalDpiY = (int)PPI;

				m_Cap = CB.CreateTemplate((float)CPath.BoundingBoxWidth, (float)CPath.BoundingBoxHeight);


				/// Modify Coordination to img
				m_GSObject.SetCTM(1, 0, 0, 1, -CPath.BoundingBoxLeft, -CPath.BoundingBoxTop);
				m_CB = m_Cap;

				var BRUSHObject = PENObject["BrushObject"] as EmfPlusBrush;

				GSObject.SetLineCap((enLineCapType)GetInt32Attribute("BaseCapID"));
				GSObject.SetLineJoin((enLineJoinType)GetInt32Attribute("StrokeJoinID"));
				GSObject.SetMiterLimit(GetFloatAttribute("StrokeMiterLimit"));
				GSObject.SetLineWidth(0.99f);

				if (BRUSHObject.GetInt32Attribute("TypeID") == 0)
				{

					var Color = BRUSHObject["BrushData"] as EmfPlusARGB;
					GSObject.SetRGBColorFill(Color.Red, Color.Green, Color.Blue);
				}

				CPath.CreatePath();
				if ((object)FillData != null) GSObject.Fill();
				else GSObject.Strock();

				GSObject = OLDGSObject;
				m_CB = OLDCB;
			}


			#region Draw Cap


			var Width = GetFloatAttribute("WidthScale") * PenWidth;

			var RPoints = path.GetPointsInfo();
			for (int i = 0; i < RPoints.Length; i++)
			{
				bool isfind = false;
				float x1 = 0, y1 = 0, x2 = 0, y2 = 0;

				switch (position)
				{
					case enCapPosition.StartCap:
						if (i == 0 || IsContains((uint)RPoints[i - 1].TypeFlags, enPathPointTypeFlags.PathPointTypeCloseSubpath))
						{
							x1 = RPoints[i].X;
							x2 = RPoints[i + 1].X;
							y1 = RPoints[i].Y;
							y2 = RPoints[i + 1].Y;
							isfind = true;
						}
						break;
					case enCapPosition.EndCap:
						if (IsContains((uint)RPoints[i].TypeFlags, enPathPointTypeFlags.PathPointTypeCloseSubpath) || i + 1 == RPoints.Length)
						{
							x1 = RPoints[i - 1].X;
							x2 = RPoints[i].X;
							y1 = RPoints[i - 1].Y;
							y2 = RPoints[i].Y;
							isfind = true;
						}
						break;
				}

				if (isfind)
				{
					// Here the angle is taken from the untransformed coordinates, without the
					// page-height flip, before the points are transformed.
					var rAngle = MathUtility.GetAngle(x1, y1, x2, y2) + (Math.PI / 2);

					GSObject.Transform(ref x2, ref y2);
					GSObject.Transform(ref x1, ref y1);

					var s = (float)Math.Sin(rAngle);
					var c = (float)Math.Cos(rAngle);
					var CapWidth = GSObject.TransformX(Width);
					// Anchor centres the template in both axes, and CapWidth comes from TransformX
					// rather than VTransformX.
					Matrix Anchor = new Matrix(1, 0, 0, 1, (-m_Cap.Width / 2), (-m_Cap.Height / 2));
					Matrix StandardDegree = new Matrix(c * CapWidth, s * CapWidth, -s * CapWidth, c * CapWidth, 0, 0);

					// A start cap is placed at x1, which here holds the subpath's first point,
					// while an end cap is placed at the closing or last point.
					Matrix Position = position == enCapPosition.StartCap ? new Matrix(1, 0, 0, 1, x1, y1) : new Matrix(1, 0, 0, 1, x2, y2);
					Matrix TransformMat = Anchor * StandardDegree * Position;

					if (CB == OW.DirectContent) OW.AddTemplate(m_Cap, TransformMat[0], TransformMat[1], TransformMat[2], TransformMat[3], TransformMat[4], TransformMat[5]);
					else CB.AddTemplate(m_Cap, TransformMat[0], TransformMat[1], TransformMat[2], TransformMat[3], TransformMat[4], TransformMat[5]);
				}
			}

			#endregion
		}

		#endregion

	}

	#endregion

	#region EmfPlusCustomLineCapOptionalData

	/// <summary>
	/// 2.2.1.4 EmfPlusCustomLineCapOptionalData Object
	/// </summary>
	internal class EmfPlusCustomLineCapOptionalData : EmBaseObject
	{
		#region Constructor
		/// <summary>
		/// The flags are read back from the parent, so the parent must store
		/// CustomLineCapDataFlagsID before building this object; when both bits are set, the fill
		/// path is read before the line path.
		/// </summary>
		public EmfPlusCustomLineCapOptionalData(EMFXmlWriter parent, string name)
			: base(parent, name)
		{
			//Navigate to EmfPlusCustomLineCapData
			uint flag = parent.GetUINT32Attribute("CustomLineCapDataFlagsID");

			if (IsContains(flag, enCustomLineCapData.CustomLineCapDataFillPath))
			{
				this["FillData"] = new EmfPlusFillPath(this, "FillData");
			}
			if (IsContains(flag, enCustomLineCapData.CustomLineCapDataLinePath))
			{
				this["OutlineData"] = new EmfPlusLinePath(this, "OutlineData");
			}
		}

		#endregion
	}

	#endregion

	#region EmfPlusCustomStartCapData

	/// <summary>
	/// 2.2.1.5 EmfPlusCustomStartCapData Object
	/// </summary>
	internal class EmfPlusCustomStartCapData : EmBaseObject
	{
		#region Constructor
		/// <summary>
		/// Reads a 32-bit size, which is only stored as an attribute, then parses the cap that
		/// follows it.
		/// </summary>
		public EmfPlusCustomStartCapData(EMFXmlWriter parent, string name)
			: base(parent, name)
		{
			this["CustomStartCapSize"] = GetInt32();
			this["CustomStartCap"] = new EmfPlusCustomLineCap(this, "CustomStartCap");
		}

		#endregion
	}

	#endregion

	#region EmfPlusDashedLineData

	/// <summary>
	/// 2.2.1.6 EmfPlusDashedLineData Object
	/// </summary>
	internal class EmfPlusDashedLineData : EmBaseObject
	{
		#region Constructor
		public EmfPlusDashedLineData(EMFXmlWriter parent, string name)
			: base(parent, name)
		{
			int size = GetInt32();

			this["DashedLineDataSize"] = size;
			this["DashedLineData"] = GetFloatArray(size);
		}
		/// <summary>
		/// Does nothing for a missing or empty dash array; otherwise sets round caps and a dash
		/// pattern with phase 0 on the current content.
		/// </summary>
		public override void Select()
		{
			var DashInfo = GetFloatArrayAttribute("DashedLineData");
			if (DashInfo == null || DashInfo.Length == 0) return;

			var LineWidth = GSObject.currentLineWidth;
			// Line widths at or below 0.1 are treated as 1.
			if (LineWidth <= 0.1f) LineWidth = 1;

			var InfoCount = DashInfo.Length;
			// An odd-length array is repeated once so the entries form on-off pairs, e.g. [3]
			// gives two entries that are both derived from 3.
			var Count = ((InfoCount % 2) != 0) ? InfoCount * 2 : InfoCount;

			var WidthInfo = new float[Count];

			bool isoverone = DashInfo.Any(v => v <= 1);

			for (int i = 0; i < Count; i++)
			{
				var um = DashInfo[i % InfoCount] * (float)(LineWidth);

				// Odd entries are gaps of at least 2.2 and at least 2.2 times the width, while
				// even entries are dashes fixed at a tenth of the width; e.g. [3, 1] at width 2
				// gives [0.2, 4.4].
				if (i % 2 == 1)
				{
					//$ Apply Calculated Value  + Scale
					WidthInfo[i] = Math.Max(um, Math.Max(2.2f, LineWidth * 2.2f));
				}
				else
				{
					WidthInfo[i] = (float)(LineWidth) * 0.1f;
				}
			}

			// The code falls back to CB only when it is not null; when neither branch applies, no
			// dash pattern is set.
			if (CB == OW.DirectContent)
			{
				OW.SetLineCap(PdfContentByte.LINE_CAP_ROUND);
				OW.SetLineDash(WidthInfo, 0);
			}
			else if (CB != null)
			{
				CB.SetLineCap(PdfContentByte.LINE_CAP_ROUND);
				CB.SetLineDash(WidthInfo, 0);
			}
		}

		#endregion
	}

	#endregion
}
