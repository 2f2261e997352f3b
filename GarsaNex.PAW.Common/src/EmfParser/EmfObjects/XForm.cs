/*
 * Reads a transform as six floats, M11, M12, M21, M22, Dx and Dy, and exposes them as a Matrix.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
	/// <summary>
	/// Summary description for XForm.
	/// </summary>
	internal class XForm : EmBaseObject
	{
		public XForm( EMFXmlWriter parent, string name) : base( parent, name)
		{			
			float x11 = this.GetFloat();
			float x12 = this.GetFloat();
			float x21 = this.GetFloat();
			float x22 = this.GetFloat();
			float dx = this.GetFloat();
			float dy = this.GetFloat();
#region avoid accumulated errors
			// A value that rounds to exactly -1e-10 at ten decimals, such as -1.2e-10, is set to
			// 0; other values are kept as read.
			if(System.Math.Round(x11,10) == -1e-10)
				x11 = 0;
			if(System.Math.Round(x12,10) == -1e-10)
				x12 = 0;
			if(System.Math.Round(x21,10) == -1e-10)
				x21 = 0;
			if(System.Math.Round(x22,10) == -1e-10)
				x22 = 0;
			if(System.Math.Round(dx,10) == -1e-10)
				dx = 0 ;
			if(System.Math.Round(dy,10) == -1e-10)
				dy = 0;
#endregion
			this["M11"] = x11;
			this["M12"] = x12;
			this["M21"] = x21;
			this["M22"] = x22;
			this["Dx"] = dx;
			this["Dy"] = dy;
		}

		public Matrix Matrix
		{
			// A new Matrix is built from the stored attributes on each access.
			get { return new Matrix((float)this["M11"], (float)this["M12"], (float)this["M21"], (float)this["M22"], (float)this["Dx"], (float)this["Dy"]); }
		}
	}
}
