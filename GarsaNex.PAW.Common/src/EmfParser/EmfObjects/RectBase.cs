/*
 * Abstract rectangle whose properties read the Left, Top, Right, Bottom, Width and Height
 * attributes that a subclass stores while parsing. It can add itself as a path and intersect with
 * another rectangle.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
	/// <summary>
	/// Summary description for Rectangle.
	/// </summary>
	public abstract class RectBase : EmBaseObject
	{
		#region property definition
		/// <summary>
		/// These getters need the subclass to have stored each attribute; RectL stores all six,
		/// with Width as Right minus Left and Height as Bottom minus Top.
		/// </summary>
		public float X1
		{
			get
			{
				return this.GetFloatAttribute("Left");
			}
		}

		public float Y1
		{
			get
			{
				return this.GetFloatAttribute("Top");
			}
		}

		public float X2
		{
			get
			{
				return this.GetFloatAttribute("Right");
			}
		}

		public float Y2
		{
			get
			{
				return this.GetFloatAttribute("Bottom");
			}
		}

		public float Width
		{
			get
			{
				return this.GetFloatAttribute("Width");
			}
		}

		public float Height
		{
			get
			{
				return this.GetFloatAttribute("Height");
			}
		}

		#endregion

		public RectBase( EMFXmlWriter parent, string name) : base( parent, name)
		{		
		}									

		public void CreatePath()
		{			
			GSObject.Rectangle(this.X1,this.Y1,this.X2,this.Y2);
		}

		/// <summary>
		/// If the rectangles overlap, the intersection is returned, and otherwise this rectangle is
		/// returned unchanged. For example, (0,0,10,10) and (5,5,10,10), given as X, Y, width and
		/// height, give (5,5,5,5).
		/// </summary>
		public System.Drawing.RectangleF And(RectBase rect)
		{
			System.Drawing.RectangleF regOne = new System.Drawing.RectangleF(this.X1,this.Y1,this.Width,this.Height);
			System.Drawing.RectangleF regTwo = new System.Drawing.RectangleF(rect.X1,rect.Y1,rect.Width,rect.Height);
			if(regOne.IntersectsWith(regTwo) )
			{
				regOne.Intersect(regTwo);
			}
			return regOne;
		}

		/// <summary>
		/// This and the three set operations after it always throw.
		/// </summary>
		public System.Drawing.RectangleF Or(RectBase rect)
		{
			throw new System.Exception("OR operation not supported in rectangles");
		}
		public System.Drawing.RectangleF XOr(RectBase rect)
		{
			throw new System.Exception("XOR operation not supported in rectangles");
		}
		public System.Drawing.RectangleF Exclude(RectBase rect)
		{
			throw new System.Exception("Exclude operation not supported in rectangles");
		}
		public System.Drawing.RectangleF Complement(RectBase rect)
		{
			throw new System.Exception("complement operation not supported in rectangles");
		}
	}
}
