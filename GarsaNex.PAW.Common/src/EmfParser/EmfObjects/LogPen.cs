/*
 * Reads a logical pen record from the EMF data and, when the pen is selected, applies its dash
 * style, cap, join, width and stroke colour to the PDF output. Each setting goes to CB when CB is
 * a separate content byte from OW.DirectContent, and to OW otherwise.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
	/// <summary>
	/// Summary description for LogPen.
	/// </summary>
	internal class LogPen : PenBase
	{
		public const ulong PS_COSMETIC = 0x00000000;
		public const ulong PS_ENDCAP_ROUND = 0x00000000;
		public const ulong PS_JOIN_ROUND = 0x00000000;
		public const ulong PS_SOLID = 0x00000000;
		public const ulong PS_DASH = 0x00000001;
		public const ulong PS_DOT = 0x00000002;
		public const ulong PS_DASHDOT = 0x00000003;
		public const ulong PS_DASHDOTDOT = 0x00000004;
		public const ulong PS_NULL = 0x00000005;
		public const ulong PS_INSIDEFRAME = 0x00000006;
		public const ulong PS_USERSTYLE = 0x00000007;
		public const ulong PS_ALTERNATE = 0x00000008;
		public const ulong PS_ENDCAP_SQUARE = 0x00000100;
		public const ulong PS_ENDCAP_FLAT = 0x00000200;
		public const ulong PS_JOIN_BEVEL = 0x00001000;
		public const ulong PS_JOIN_MITER = 0x00002000;
		public const ulong PS_GEOMETRIC = 0x00010000;
		public LogPen( EMFXmlWriter parent, string name ) : 
			base( parent, name )
		{			
			// Fields are read from the data in this order: four single bytes, then the width as a
			// PointL, then the colour.
			this["PenStyle"] = GetByte();
			this["PenCap"] = GetByte();
			this["PenJoin"] = GetByte();
			this["Reserved"] = GetByte();			
			this["Width"]=new PointL(this, "Width");
			this["ColorRef"]=new ColorRef(this, "ColorRef");			
		}
		
		public override void Select()
		{
			// Only the X part of the width point is used.
			float lineWidth = (this["Width"] as PointL).X;
			ulong penStyle = GetUINT32Attribute("PenStyle");
			// The cap byte is moved into the 0x0F00 range so it matches the PS_ENDCAP constants: a
			// byte of 1 gives 0x100, square caps (PDF cap 2), and a byte of 2 gives 0x200, flat
			// caps (cap 0).
			ulong penCap = (GetUINT32Attribute("PenCap") << 8) & 0x0F00;
			ulong penJoin = (GetUINT32Attribute("PenCap") << 8) & 0xF000;
			switch( penStyle )
			{
				case LogPen.PS_DASH :
				case LogPen.PS_ALTERNATE :
					// Dashed pens draw 18 units on and 6 off, starting at phase 0.
					if(CB != OW.DirectContent)
						CB.SetLineDash(18,6,0);
					else
						OW.SetLineDash(18,6,0);
					break;
				case LogPen.PS_DASHDOT :
					// A literal PDF dash operator gives the pattern 9 on, 6 off, 3 on, 6 off.
					if(CB != OW.DirectContent)
						CB.SetLiteral("[9 6 3 6]0 d\n");
					else
						OW.SetLiteral("[9 6 3 6]0 d\n");
					break;
				case LogPen.PS_DASHDOTDOT :
					if(CB != OW.DirectContent)
						CB.SetLiteral("[9 3 3 3 3 3]0 d\n");
					else
						OW.SetLiteral("[9 3 3 3 3 3]0 d\n");
					break;
				case LogPen.PS_DOT :
					// Dotted pens use 3 units on and 3 off.
					if(CB != OW.DirectContent)
						CB.SetLineDash(3,0);
					else
						OW.SetLineDash(3,0);	
					break;								
				case LogPen.PS_INSIDEFRAME :
					// A zero-width inside-frame pen is widened to the reciprocal of
					// GSObject.VTransformX(1).
					if( lineWidth == 0)					
						lineWidth = 1 / GSObject.VTransformX(1);
					break;
				case LogPen.PS_NULL :
					// The cap, join, width and colour steps below still run for a null pen; only
					// the flag marks it.
					this.IsNULLPen = true;
					break;
				case LogPen.PS_SOLID :	
					if(CB != OW.DirectContent)
						CB.SetLineJoin(0);
					else
						OW.SetLineJoin(0);
					break;
					
				default :
					break;
			}

			switch( penCap )	
			{
				// PS_COSMETIC, PS_ENDCAP_ROUND and PS_JOIN_ROUND share value 0, so a zero cap value
				// gives round caps (PDF cap 1).
				case LogPen.PS_COSMETIC :
					if(CB != OW.DirectContent)
						CB.SetLineCap(1);
					else
						OW.SetLineCap(1);	
					break;
				case LogPen.PS_ENDCAP_SQUARE :
					if(CB != OW.DirectContent)
						CB.SetLineCap(2);
					else
						OW.SetLineCap(2);	
					break;
				case LogPen.PS_ENDCAP_FLAT :
					if(CB != OW.DirectContent)
						CB.SetLineCap(0);
					else
						OW.SetLineCap(0);	
					break;
				default :
					break;
			}
			switch( penJoin )	
			{
				// A zero join value gives round joins, which overrides the miter join set by the
				// PS_SOLID case above.
				case LogPen.PS_JOIN_ROUND :
					if(CB != OW.DirectContent)
						CB.SetLineJoin(1);
					else
						OW.SetLineJoin(1);	
					break;
				case LogPen.PS_JOIN_BEVEL :
					if(CB != OW.DirectContent)
						CB.SetLineJoin(2);
					else
						OW.SetLineJoin(2);	
					break;
				case LogPen.PS_JOIN_MITER :
					if(CB != OW.DirectContent)
						CB.SetLineJoin(0);
					else
						OW.SetLineJoin(0);	
					break;
				default :
					break;
			}
			// The logical width is scaled by PPI over GSObject.LogicalDpiX, so a width equal to
			// LogicalDpiX becomes PPI.
			GSObject.SetLineWidth( lineWidth * PPI / GSObject.LogicalDpiX );
			ColorRef colRef = this["ColorRef"] as ColorRef;
			GSObject.SetRGBColorStroke(colRef.R,colRef.G,colRef.B);
		}
	}
}
