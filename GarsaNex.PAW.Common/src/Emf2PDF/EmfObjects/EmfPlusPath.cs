/*
 * Reads a path object field by field through GetInt32/GetInt16 and stores every value as a named
 * attribute, such as "Point3" or "PathPointType3"; every later method works from those attributes,
 * not from the stream. A System.Drawing GraphicsPath and its bounding box are built lazily the
 * first time one of the properties is read. Separately, GetPointsInfo flattens the points into
 * stPathPointInfo structs, and CreatePath replays them as MoveTo, LineTo, CurveTo and ClosePath
 * calls on GSObject. The two line and rectangle helpers emit simple shapes directly, with extra
 * outlines taken from the current pen.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    public class EmfPlusPath : EmBaseObject
    {
        /// <summary>
        /// One flattened point: coordinates, the point type, and the flag bits kept apart from the
        /// type.
        /// </summary>
        public struct stPathPointInfo
        {
            public float X;
            public float Y;
            public enPathPointType Type;
            public int TypeFlags;
        }

        public GraphicsPath GraphicsPath
        {
            get
            {
                if (m_GraphicsPath == null)
                    CreateGraphicPath();

                return m_GraphicsPath;
            }
        }

        public float BoundingBoxWidth
        {
            get
            {
                if (float.IsNaN(m_BoundingBoxWidth))
                    CreateGraphicPath();

                return m_BoundingBoxWidth;
            }
        }

        public float BoundingBoxHeight
        {
            get
            {
                if (float.IsNaN(m_BoundingBoxHeight))
                    CreateGraphicPath();

                return m_BoundingBoxHeight;
            }
        }

        public float BoundingBoxLeft
        {
            get
            {
                if (float.IsNaN(m_BoundingBoxLeft))
                    CreateGraphicPath();

                return m_BoundingBoxLeft;
            }
        }

        public float BoundingBoxTop
        {
            get
            {
                if (float.IsNaN(m_BoundingBoxTop))
                    CreateGraphicPath();

                return m_BoundingBoxTop;
            }
        }
        /// <summary>
        /// NaN means "not computed yet"; each bounding-box getter checks its own field and triggers
        /// CreateGraphicPath, which fills all four at once.
        /// </summary>
        float m_BoundingBoxWidth = float.NaN;
        float m_BoundingBoxHeight = float.NaN;
        float m_BoundingBoxLeft = float.NaN;
        float m_BoundingBoxTop = float.NaN;
        /// <summary>
        /// Null until CreateGraphicPath runs; the GraphicsPath getter builds it on first access.
        /// </summary>
        GraphicsPath m_GraphicsPath;

        private void CreateGraphicPath()
        {
            int nPointCount = GetInt32Attribute("PathPointCount");
            bool bAbsLocation = GetBoolAttribute("absolute_locations");
            bool bRLE = GetBoolAttribute("RLE");
            bool bRelativeToPrevPoint = GetBoolAttribute("relative_to_previous_point");

            //prepare the byte array for point types
            byte[] arPtTypeBytes = new byte[nPointCount];
            // Declared outside the loop so that in RLE mode, where only the first index of each
            // run has an entry, later points in the run reuse the last type read.
            EmfPlusPathPointType ppt = null;
            for (int i = 0; i < nPointCount; i++)
            {
                //RLE types stand only at the start of each run; the run's points share its type
                if (this["PathPointType" + i.ToString()] != null)
                    ppt = bRLE ? (EmfPlusPathPointType)((EmfPlusPathPointTypeRLE)this["PathPointType" + i.ToString()])["PointType"] : (EmfPlusPathPointType)this["PathPointType" + i.ToString()];
                // Only TypeID goes into the byte array, so flag bits are not carried into the
                // GraphicsPath types.
                arPtTypeBytes[i] = (byte)ppt.GetInt32Attribute("TypeID");
            }

            //First calculate the bounding box
            float nBoundingBoxRight = float.MinValue;
            float nBoundingBoxLeft = float.MaxValue;
            float nBoundingBoxBottom = float.MinValue;
            float nBoundingBoxTop = float.MaxValue;

            // The absolute flag picks integer Point entries; otherwise the entries are read as
            // EmfPlusPointF.
            if (bAbsLocation)
            {
                Point[] arPoints = new Point[nPointCount];

                for (int i = 0; i < nPointCount; i++)
                {
                    EmfPlusPoint pt = (EmfPlusPoint)this["Point" + i.ToString()];
                    arPoints[i] = pt.Point;
                    nBoundingBoxLeft = Math.Min(pt.Point.X, nBoundingBoxLeft);
                    nBoundingBoxRight = Math.Max(pt.Point.X, nBoundingBoxRight);
                    nBoundingBoxTop = Math.Min(pt.Point.Y, nBoundingBoxTop);
                    nBoundingBoxBottom = Math.Max(pt.Point.Y, nBoundingBoxBottom);
                }
                //prepare the point for each path
                m_GraphicsPath = new GraphicsPath(arPoints, arPtTypeBytes);
            }
            else
            {
                PointF[] arPoints = new PointF[nPointCount];

                for (int i = 0; i < nPointCount; i++)
                {
                    EmfPlusPointF ptF = (EmfPlusPointF)this["Point" + i.ToString()];
                    arPoints[i] = ptF.Point;
                    nBoundingBoxLeft = Math.Min(ptF.Point.X, nBoundingBoxLeft);
                    nBoundingBoxRight = Math.Max(ptF.Point.X, nBoundingBoxRight);
                    nBoundingBoxTop = Math.Min(ptF.Point.Y, nBoundingBoxTop);
                    nBoundingBoxBottom = Math.Max(ptF.Point.Y, nBoundingBoxBottom);
                }
                //prepare the point for each path
                m_GraphicsPath = new GraphicsPath(arPoints, arPtTypeBytes);
            }

            m_BoundingBoxLeft = nBoundingBoxLeft;
            m_BoundingBoxTop = nBoundingBoxTop;
            // Example: points (2,5), (8,1), (4,9) give left 2, top 1, right 8, bottom 9, so width
            // 6 and height 8.
            m_BoundingBoxWidth = nBoundingBoxRight - nBoundingBoxLeft;
            m_BoundingBoxHeight = nBoundingBoxBottom - nBoundingBoxTop;
        }

        /// <summary>
        /// The reads must stay in this order: version, count, flag word, reserved word, all points,
        /// then all point types, because each Get call consumes the next value.
        /// </summary>
        public EmfPlusPath(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            this["Version"] = new EmfPlusGraphicsVersion(this, "Version");
            int nPointCount = GetInt32();
            this["PathPointCount"] = nPointCount;
            Int16 nAttribute = GetInt16();
            this["PathPointFlags"] = nAttribute;

           
            // Each flag is a single bit taken from the Int16 flag word; they are stored so later
            // methods need not decode the word again.
            bool bAbsLocation = EMFXmlWriter.GetBits3(nAttribute, 14, 1) == 1;
            bool bRLE = EMFXmlWriter.GetBits3(nAttribute, 12, 1) == 1;
            bool bRelativeToPrevPoint = EMFXmlWriter.GetBits3(nAttribute, 11, 1) == 1;

            this["absolute_locations"] = bAbsLocation;
            this["RLE"] = bRLE;
            this["relative_to_previous_point"] = bRelativeToPrevPoint;

            this["Reserved"] = GetInt16();

            // The relative flag is tested first, so when both it and the absolute flag are set,
            // the points are read as EmfPlusPointR.
            if (bRelativeToPrevPoint)
                for (int i = 0; i < nPointCount; i++)
                    this["Point" + i.ToString()] = new EmfPlusPointR(this, "Point" + i.ToString());
            else if (bAbsLocation)
                for (int i = 0; i < nPointCount; i++)
                    this["Point" + i.ToString()] = new EmfPlusPoint(this, "Point" + i.ToString());
            else
                for (int i = 0; i < nPointCount; i++)
                    this["Point" + i.ToString()] = new EmfPlusPointF(this, "Point" + i.ToString());

            if (bRLE)
            {
                // Each RLE entry is stored under the index of the first point in its run, and i
                // advances by RunCount; with runs of 3 and 2, keys are PathPointType0 and
                // PathPointType3.
                int i = 0;
                while (i < nPointCount)
                {
                    EmfPlusPathPointTypeRLE rle = new EmfPlusPathPointTypeRLE(this, "PathPointType" + i.ToString());
                    this["PathPointType" + i.ToString()] = rle;
                    i += rle.GetInt32Attribute("RunCount");
                }
            }
            else
                for (int i = 0; i < nPointCount; i++)
                    this["PathPointType" + i.ToString()] = new EmfPlusPathPointType(this, "PathPointType" + i.ToString());
        }

        /// <summary>
        /// Returns one struct per point in stored order, with integer or float coordinates
        /// according to the absolute flag.
        /// </summary>
        public stPathPointInfo[] GetPointsInfo()
        {
            int nPointCount = GetInt32Attribute("PathPointCount");
            bool bAbsLocation = GetBoolAttribute("absolute_locations");
            bool bRLE = GetBoolAttribute("RLE");
            bool bRelativeToPrevPoint = GetBoolAttribute("relative_to_previous_point");


			// Only plain per-point types and non-relative points are handled; other paths throw
			// here.
			if (bRelativeToPrevPoint || bRLE)
				throw new NotImplementedException();

			stPathPointInfo[] pointInfo = new stPathPointInfo[nPointCount];
			for (int i = 0; i < nPointCount; i++)
			{
				if (bAbsLocation)
				{
					EmfPlusPoint pt = (EmfPlusPoint)this["Point" + i.ToString()];
					pointInfo[i].X = pt.X;
					pointInfo[i].Y = pt.Y;
				}
				else
				{
					EmfPlusPointF ptF = (EmfPlusPointF)this["Point" + i.ToString()];
					pointInfo[i].X = ptF.X;
					pointInfo[i].Y = ptF.Y;
				}

				{
					EmfPlusPathPointType ppt = (EmfPlusPathPointType)this["PathPointType" + i.ToString()];

					pointInfo[i].TypeFlags = ppt.GetInt32Attribute("FlagsID");
					pointInfo[i].Type = (enPathPointType)ppt.GetInt32Attribute("TypeID");
				}
			}

			return pointInfo;
		}

		public override void Select()
		{
		}

		/// <summary>
		/// Emits the path at its stored coordinates.
		/// </summary>
		public void CreatePath()
		{
			CreatePath(false, 0f, 0f);
		}

		/// <summary>
		/// Emits the path with x and y added to each MoveTo and LineTo point.
		/// </summary>
		public void CreatePath(float x, float y)
		{
			CreatePath(true, x, y);
		}

        private void CreatePath(bool bRelative, float x, float y)
		{

			// Called outside the try block, so a NotImplementedException from GetPointsInfo
			// reaches the caller.
			stPathPointInfo[] pointInfo = GetPointsInfo();
			int nPointCount = pointInfo.Length;
			// Any exception inside the loop, such as a Bezier run cut short at the end of the
			// array, stops drawing silently; calls already made on GSObject stay in place.
			try
			{
				for (int i = 0; i < nPointCount; i++)
				{
					switch (pointInfo[i].Type)
					{
						case enPathPointType.PathPointTypeStart:
							if (bRelative)
								GSObject.MoveTo(x + pointInfo[i].X, y + pointInfo[i].Y);
							else
								GSObject.MoveTo(pointInfo[i].X, pointInfo[i].Y);
							break;
						// A Bezier segment consumes this point and the next two; i += 2 plus the
						// loop's i++ moves past all three. For Start, Bezier, Bezier, Bezier,
						// Line: i=0 MoveTo, i=1 CurveTo on points 1 to 3, then i=4 LineTo.
						case enPathPointType.PathPointTypeBezier:
							GSObject.CurveTo(pointInfo[i].X, pointInfo[i].Y, pointInfo[i + 1].X, pointInfo[i + 1].Y, pointInfo[i + 2].X, pointInfo[i + 2].Y);
							i += 2;
							break;
						default:
							if (bRelative)
								GSObject.LineTo(x + pointInfo[i].X, y + pointInfo[i].Y);
							else
								GSObject.LineTo(pointInfo[i].X, pointInfo[i].Y);
							break;
					}

					// After a Bezier this tests the flags of the segment's third point, because i
					// already points at it.
					if (IsContains((uint)pointInfo[i].TypeFlags, enPathPointTypeFlags.PathPointTypeCloseSubpath))
						GSObject.ClosePath();
				}
			}
			catch (Exception)
			{
				//do nothing
			}
		}

		//If this path is for drawing linepath, then create it and return true.
		//Otherwise, return false.
		private bool CreateLinePath(stPathPointInfo[] pointInfo)
		{
			// Only two non-Bezier points that share an X or a Y qualify, meaning a vertical or
			// horizontal segment; anything else is left to the caller.
			if (pointInfo.Length != 2 ||
				(pointInfo.Length == 2 && (pointInfo[0].Type == enPathPointType.PathPointTypeBezier ||
				pointInfo[1].Type == enPathPointType.PathPointTypeBezier)) ||
				(pointInfo.Length == 2 && pointInfo[0].X != pointInfo[1].X &&  pointInfo[0].Y != pointInfo[1].Y))
				return false;

			float[] arComponents = null;
			// Components are taken only from an EmfPlusPen; any other pen leaves them null and a
			// single plain line is drawn.
			if (GSObject.CurrentPen is EmfPlusPen)
				arComponents = (GSObject.CurrentPen as EmfPlusPen).CompnandData;
			float x = pointInfo[0].X;
			float y = pointInfo[0].Y;
			float toX = pointInfo[1].X;
			float toY = pointInfo[1].Y;

			if (arComponents == null)
			{
				GSObject.MoveTo(x, y);
				GSObject.LineTo(toX, toY);
				GSObject.ClosePath();
			}
			else
			{
				float fPenWidth = (GSObject.CurrentPen["PenData"] as EmfPlusPenData).GetFloatAttribute("PenWidth");

				// Entry 0 is skipped. Each later entry adds a rectangle extended by penWidth times
				// that entry across the line: for vertical (3,0)-(3,10), width 2 and entry 0.5,
				// the call is Rectangle(3,0,4,10).
				for (int i = 1; i < arComponents.Length; i++)
				{
					float fOffsetX = (x == toX) ? fPenWidth * arComponents[i] : 0.0f;
					float fOffsetY = (y == toY) ? fPenWidth * arComponents[i] : 0.0f;
					GSObject.Rectangle(x, y, toX + fOffsetX, toY + fOffsetY);
					GSObject.ClosePath();
				}
			}

			return true;
		}

		//If this path is for drawing a rectangle, then create it and return true.
		//Otherwise, return false.
		private bool CreateRectanglePath(stPathPointInfo[] pointInfo)
		{
			// Four points qualify only when consecutive edges alternate horizontal and vertical,
			// starting with either a horizontal or a vertical first edge.
			if (pointInfo.Length != 4)
				return false;

			if (! ((pointInfo[0].Y == pointInfo[1].Y && pointInfo[1].X == pointInfo[2].X && 
				   pointInfo[2].Y == pointInfo[3].Y && pointInfo[3].X == pointInfo[0].X) ||
				   (pointInfo[0].Y == pointInfo[3].Y && pointInfo[0].X == pointInfo[1].X && 
				   pointInfo[1].Y == pointInfo[2].Y && pointInfo[2].X == pointInfo[3].X)))
				return false;

			float[] arComponents = null;
			if (GSObject.CurrentPen is EmfPlusPen)
				arComponents = (GSObject.CurrentPen as EmfPlusPen).CompnandData;

			// Min and max corners make the output independent of the winding order of the four
			// points.
			float nXMin = Math.Min(pointInfo[0].X, Math.Min(pointInfo[1].X, Math.Min(pointInfo[2].X, pointInfo[3].X)));
			float nYMin = Math.Min(pointInfo[0].Y, Math.Min(pointInfo[1].Y, Math.Min(pointInfo[2].Y, pointInfo[3].Y)));
			float nXMax = Math.Max(pointInfo[0].X, Math.Max(pointInfo[1].X, Math.Max(pointInfo[2].X, pointInfo[3].X)));
			float nYMax = Math.Max(pointInfo[0].Y, Math.Max(pointInfo[1].Y, Math.Max(pointInfo[2].Y, pointInfo[3].Y)));

			GSObject.Rectangle(nXMin, nYMin, nXMax, nYMax);

			if (arComponents != null)
			{
				float fPenWidth = (GSObject.CurrentPen["PenData"] as EmfPlusPenData).GetFloatAttribute("PenWidth");
				// Each entry after the first closes the previous rectangle and adds one inset by
				// penWidth times that entry: box (0,0)-(10,6), width 2, entry 0.25 gives
				// Rectangle(0.5,0.5,9.5,5.5).
				for (int i = 1; i < arComponents.Length; i++)
				{
					GSObject.ClosePath();
					float fOffset = fPenWidth * arComponents[i];
					GSObject.Rectangle(nXMin + fOffset, nYMin + fOffset, nXMax - fOffset, nYMax - fOffset);
				}
				// Without components no ClosePath is issued after the single rectangle.
				GSObject.ClosePath();
			}

			return true;
		}
	}
}
