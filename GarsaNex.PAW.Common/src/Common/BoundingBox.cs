using System;
using System.Xml.Serialization;


namespace GarsaNex.PAW.Common
{
    /// <summary>
    /// This class represents a bounding box.
    /// </summary>
    public class BoundingBox
    {
        /// <summary>
        /// Y grows downward here: Contains and Union assume Top is not greater than Bottom and Left
        /// is not greater than Right.
        /// </summary>
        private float _left;
        private float _top;
        private float _right;
        private float _bottom;
        /// <summary>
        /// Width and Height are cached. Edge setters and most constructors recompute them as
        /// absolute differences, so they stay non-negative; the extent constructor stores Hd and Vd
        /// as given.
        /// </summary>
        private float _width;
        private float _height;

        public int PageNumber; //since PDF has no concept of page so from ITextSharp lib, I set it myself

        #region Properties

        /// <summary>
        /// The left value of the bounding box.
        /// </summary>
        public float Left 
        { 
            get { return _left; }
            // Recomputed on each edge change, so setting Left 10 and Right 40 leaves Width 30 in
            // either order.
            set { _left = value; _width = Math.Abs(_left - _right); }
        }

        /// <summary>
        /// The top value of the bounding box.
        /// </summary>
        public float Top
        {
            get { return _top; }
            set { _top = value; _height = Math.Abs(_top - _bottom); }
        }
        
        /// <summary>
        /// The right value of the bounding box.
        /// </summary>
        public float Right
        {
            get { return _right; }
            set { _right = value; _width = Math.Abs(_left - _right); }
        }

        /// <summary>
        /// The bottom value of the bounding box.
        /// </summary>
        public float Bottom
        {
            get { return _bottom; }
            set { _bottom = value; _height = Math.Abs(_top - _bottom); }
        }

        /// <summary>
        /// The width value of the bounding box.
        /// </summary>
        public float Width 
        {
            get { return _width; }
        }
        
        /// <summary>
        /// The height value of the bounding box.
        /// </summary>
        public float Height
        {
            get { return _height; }
        }
        #endregion
        
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the BoundingBox class. As the values are
        /// corner values.
        /// </summary>
        /// <param name="left">The left value.</param>
        /// <param name="top">The top value.</param>
        /// <param name="right">The right value.</param>
        /// <param name="bottom">The bottom value.</param>
        public BoundingBox(float left, float top, float right, float bottom)
        {
            _left = left; _top = top; _right = right; _bottom = bottom;
            _height = Math.Abs(_bottom - _top); _width = Math.Abs(_right - _left);
        }

        /// <summary>
        /// Initializes a new instance of the BoundingBox class. As the values are
        /// corner values.</summary>
        /// <param name="left">The left value.</param>
        /// <param name="top">The top value.</param>
        /// <param name="Horizontal">The Horizontal value.</param>
        /// <param name="Vertical">The Vertical value maybe lower left coordinate or extent value.</param>
        ///<param name="extent">If true use extents for Horizontal and Vertical else use as are</param>
        public BoundingBox(float left, float top, float Hd, float Vd, bool extent)
        {
            // Extent form: Hd and Vd are sizes added to left and top, so (10, 20, 30, 5, true)
            // gives Right 40, Bottom 25, Width 30, Height 5.
            if (extent == true)
            {
                _left = left;
                _top = top;
                _right = left + Hd;
                _bottom = top + Vd;
                _height = Vd;
                _width = Hd;
            }
            else
            {
                // Corner form: Hd and Vd are the right and bottom edges, as in the four-value
                // constructor.
                _left = left; _top = top; _right = Hd; _bottom = Vd;
                _height = Math.Abs(_bottom - _top); _width = Math.Abs(_right - _left);
            }
        }

        /// <summary>
        /// Initializes a new instance of the BoundingBox class. As the values are
        /// corner values.
        /// </summary>
        /// <param name="left">The BoundingBox</param>

        public BoundingBox(BoundingBox bbox)
        {
            // A null source yields an all-zero box rather than throwing.
            if (bbox == null)
            {
                _left = _top = _right = _bottom = _height = _width = 0;
                return;
            }
            this._left = bbox.Left; this._top = bbox.Top; 
            this._right = bbox.Right; this._bottom = bbox.Bottom;
            _height = Math.Abs(_bottom - _top); _width = Math.Abs(_right - _left);
        }

		/// <summary>
		/// Initializes a new instance of the BoundingBox class.
		/// Extent not supported. No tolerance either
		/// </summary>
		/// <param name="xpath">The xpath definition.</param>
        /// <param name="ypath">The ypath definition.</param>
		public BoundingBox(string xpath, string ypath)
		{
			// Edges start at opposite infinities so the first value sets both minimum and maximum;
			// a single value leaves Left equal to Right.
			_left = float.PositiveInfinity; _right = float.NegativeInfinity;
			_top = float.PositiveInfinity; _bottom = float.NegativeInfinity;
			string[] points = xpath.Split(new char[] { ',' });
			foreach (string p in points)
			{
                // Parsed with the invariant culture, as BoundingPolygon writes the lists, and
                // truncated toward zero by the int cast, so "12.9" gives 12 and "-3.5" gives -3;
                // text that does not parse throws FormatException.
                int val = (int)Convert.ToDecimal(p, System.Globalization.CultureInfo.InvariantCulture);
				if (val < _left) _left = val;
				if (val > _right) _right = val;
			}

			points = ypath.Split(new char[] { ',' });
			foreach (string p in points)
			{
                int val = (int)Convert.ToDecimal(p, System.Globalization.CultureInfo.InvariantCulture);
				if (val < _top) _top = val;
				if (val > _bottom) _bottom = val;
			}
			_height = Math.Abs(_bottom - _top); _width = Math.Abs(_right - _left);
		}

        /// <summary>
        /// Initializes a new instance of the BoundingBox class.
        /// </summary>

        public BoundingBox()
        {
            _left = _top = _right = _bottom = _height = _width = 0;
        }
        #endregion

        #region Instance methods
        /// <summary>
        /// To check whether the bounding box is intersecting with another bounding box or not.
        /// </summary>
        /// <param name="bBox">The bounding box for intersection.</param>
        /// <returns>True if intersecting, False otherwise.</returns>

        public bool IntersectsWith(BoundingBox bBox, double tolerance)
        {
            // Shrinks this box inward by tolerance times its own width and height on each side,
            // then tests overlap with bBox; touching edges count. With Left 0, Right 100 and
            // tolerance 0.1, bBox must overlap 10 to 90 horizontally.
            return !(_right - tolerance * _width < bBox.Left ||
               _bottom - tolerance * _height < bBox.Top ||
               _left + tolerance * _width > bBox.Right ||
               _top + tolerance * _height > bBox.Bottom);
             
        }
        /// <summary>
        /// To check whether the bounding box contains a point
        /// </summary>
        /// <param name="x">The left value for point.</param>
        /// <param name="y">The top value for point.</param>
        /// <returns>True if containing, False otherwise.</returns>
        /// 
        public bool Contains(float x, float y)
        {
            // Edges are inclusive: a point on the border is contained.
            return _left <= x && _right >= x && _top <= y && _bottom >= y;
        }

        /// <summary>
        /// To check whether the bounding box contains a bounding box.
        /// </summary>
        /// <param name="box">The bounding box.</param>
        /// <returns>True if containing, False otherwise.</returns>
        /// 
        public bool Contains(BoundingBox box)
        {
            return _left <= box.Left && _right >= box.Right && _top <= box.Top && _bottom >= box.Bottom;
        }


        /// <summary>
        /// Create a union of the two bounding boxes. The result will replace the instance values
        /// </summary>
        /// <param name="bb"></param>
        /// 
        public void Union(BoundingBox bb)
        {
            // Assigns through the properties so Width and Height are recomputed after each edge
            // changes.
            this.Left = Math.Min(bb.Left, this.Left);
            this.Top = Math.Min(bb.Top, this.Top);
            this.Right = Math.Max(bb.Right, this.Right);
            this.Bottom = Math.Max(bb.Bottom, this.Bottom);
        }

		/// <summary>
		/// Returns the xpath
		/// </summary>

		public string XPath()
		{
			// Read with YPath entry by entry, the pairs trace the corners top-left, top-right,
			// bottom-right, bottom-left.
			return _left.ToString() + "," + _right.ToString() + "," + _right.ToString() + "," + _left.ToString();
		}

        /// <summary>
		/// Returns the ypath.
		/// </summary>

		public string YPath()
		{
			return _top.ToString() + "," + _top.ToString() + "," + _bottom.ToString() + "," + _bottom.ToString();
		}

        /// <summary>Returns the distance between this object
        /// and the targetBBox</summary>
        /// <param name="targetBBox"></param>
        /// <returns>float</returns>
        /// <remarks></remarks>
        public float GetDistance(BoundingBox targetBBox)
        {
            // A null target counts as infinitely far away.
            if (targetBBox == null)
                return float.PositiveInfinity;
            float dx = float.PositiveInfinity, dy = float.PositiveInfinity;
            // Horizontal gap between facing edges, clamped to 0 when the boxes overlap on that
            // axis; the vertical gap below works the same way.
            if (_left < targetBBox.Left)
            {
                dx = targetBBox.Left - _right;
                if (dx < 0)
                    dx = 0;
            }
            else
            {
                dx = _left - targetBBox.Right;
                if (dx < 0)
                    dx = 0;
            }

            if (_top < targetBBox.Top)
            {
                dy = targetBBox.Top - _bottom;
                if (dy < 0)
                    dy = 0;
            }
            else
            {
                dy = _top - targetBBox.Bottom;
                if (dy < 0)
                    dy = 0;
            }

            // Euclidean distance between the nearest edges: gaps of 3 and 4 give 5, and
            // overlapping boxes give 0.
            return (float)Math.Sqrt(Math.Pow(dx, 2) + Math.Pow(dy, 2));
        }

        public override string ToString()
		{
			return this.Left.ToString() + "," + this.Top.ToString() + "," + this.Right.ToString() + "," + this.Bottom.ToString();
		}

        #endregion
    }
}
