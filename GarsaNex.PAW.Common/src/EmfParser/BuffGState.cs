/*
 * Caches one PDF graphics state (CTM, font, horizontal scaling, the fill and stroke paint, text
 * rendering mode, line width and collected clipping commands) and turns it into lists of
 * PDFCommand objects. Each fill or stroke setter resets the other paint kinds of the same side to
 * their unset markers (-1, NaN or null), so at most one paint source per side produces commands.
 * createAdjustmentCommands emits the commands needed to go from an earlier state to this one.
 * generateCommands emits every value that is set, as for a fresh content stream. The copy
 * constructor snapshots a state for push and pop, and == compares states field by field.
 */
using System;
using iTextSharp.text.pdf;
using System.Collections;
using iTextSharp.text;

namespace GarsaNex.PAW.EmfParser
{
	/// <summary>
	/// Buffers current properties of the pdf graphics state so that I can optimize 
	/// and reduce the amount of PDFSetColorStrokeRGB & PDFSetColorFillRGB commands
	/// </summary>
	public class BuffGState
	{
		/// <summary>
		/// RGB stroke components; -1 means unset, and a stroke RGB command is only produced when
		/// none of the three is -1.
		/// </summary>
		int m_iSRed = -1;
		int m_iSGreen = -1;
		int m_iSBlue = -1;
		/// <summary>
		/// RGB fill components, with the same -1 rule as the stroke components.
		/// </summary>
		int m_iFRed = -1;
		int m_iFGreen = -1;
		int m_iFBlue = -1;
		/// <summary>
		/// Current font; while it is null neither generator emits a font command.
		/// </summary>
		BaseFont m_bf;
		/// <summary>
		/// Current transformation matrix; it starts as the 3x3 identity, which generateCommands
		/// then skips.
		/// </summary>
		Matrix m_Matrix = Matrix.IdentityMatrix(3,3);
		float m_size = 1.0F;
		/// <summary>
		/// NaN means no gray value is set; isEqual compares them with Equals, so two unset gray
		/// values count as equal.
		/// </summary>
		float m_fGrayFillValue = float.NaN;
		float m_fGrayStrokeValue = float.NaN;
		/// <summary>
		/// Shading and pattern objects per side; every comparison of these is by reference.
		/// </summary>
		PdfShadingPattern m_sShading;
		PdfShadingPattern m_fShading;
		PdfPatternPainter m_sPattern;
		PdfPatternPainter m_fPattern;
		/// <summary>
		/// Set to -1 if the line width should not be changed
		/// </summary>
		float m_fLineWidth = -1F;
		/// <summary>
		/// Stroke and fill colors as BaseColor; when set, they are emitted on every call of either
		/// generator, even if unchanged.
		/// </summary>
		BaseColor m_sColor;
		BaseColor m_fColor;
		/// <summary>
		/// -1 means no text rendering mode command is generated.
		/// </summary>
		int m_iTextRenderingMode = -1;
		/// <summary>
		/// Percent value as used by the PDF horizontal scaling operator, so 100 means glyphs keep
		/// their width.
		/// </summary>
		float m_fHorizontalScaling = 100F;

		/// <summary>
		/// Store predecessor clipping commands
		/// </summary>
		System.Collections.Generic.List<PDFCommand> m_ClippingOperations = new  System.Collections.Generic.List<PDFCommand>();

		/// <summary>
		/// Needed to "push" and "pop" the graphic state
		/// </summary>
		public BuffGState(BuffGState gs)
		{
			// Font, shadings, patterns and BaseColor values are shared with the source by
			// reference, not cloned.
			m_Matrix = new Matrix(gs.m_Matrix);
			m_size = gs.m_size;
			m_bf = gs.m_bf;
			m_iSRed = gs.m_iSRed;
			m_iSGreen = gs.m_iSGreen;
			m_iSBlue = gs.m_iSBlue;
			m_iFRed = gs.m_iFRed;
			m_iFGreen = gs.m_iFGreen;
			m_iFBlue = gs.m_iFBlue;
			m_fGrayFillValue = gs.m_fGrayFillValue;
			m_fGrayStrokeValue = gs.m_fGrayStrokeValue;
			m_sShading = gs.m_sShading;
			m_fShading = gs.m_fShading;
			m_fPattern = gs.m_fPattern;
			m_sPattern = gs.m_sPattern;
			m_sColor = gs.m_sColor;
			m_fColor = gs.m_fColor;
			m_fHorizontalScaling = gs.m_fHorizontalScaling;
			// The copy gets its own list holding the same command objects, so later addClipping
			// calls on either state leave the other's list alone.
			m_ClippingOperations.AddRange(gs.m_ClippingOperations);
			m_iTextRenderingMode = gs.m_iTextRenderingMode;
			m_fLineWidth = gs.m_fLineWidth;
		}

		/// <summary>
		/// Returns horizontal scalling
		/// </summary>
		public float HorizontalScaling
		{
			get {return m_fHorizontalScaling;}
		}

		/// <summary>
		/// Returns the font size
		/// </summary>
		public float FontSize
		{
			get {return m_size;}
		}

		/// <summary>
		/// Sets the line width. Use -1 if the line width should not be changed
		/// </summary>
		public void setLineWidth(float value)
		{
			m_fLineWidth = value;
		}

		public BuffGState()
		{
		}



		/// <summary>
		/// Clipping commands only accumulate here; no member of this class removes them.
		/// </summary>
		public void addClipping(System.Collections.Generic.List<PDFCommand>clip)
		{
			m_ClippingOperations.AddRange(clip);
		}

		/// <summary>
		/// Sets the text rendering mode. Use values defined in PdfContentByte.TEXT_RENDER_MODE_XXXX
		/// </summary>
		public void setTextRenderingMode(int value)
		{
			m_iTextRenderingMode = value;
		}


		/// <summary>
		/// Choosing RGB stroke clears gray, pattern, shading and BaseColor stroke, so only this
		/// paint source is emitted for strokes.
		/// </summary>
		public void setStrokeColor(int red, int green, int blue)
		{
			m_iSRed = red;
			m_iSGreen = green;
			m_iSBlue = blue;
			m_fGrayStrokeValue = float.NaN;
			m_sPattern = null;
			m_sShading = null;
			m_sColor = null;
		}

		/// <summary>
		/// Sets the horizontal scaling value
		/// </summary>
		public   void setHorizontalScaling(float scaling)
		{
			m_fHorizontalScaling = scaling;
		}


		/// <summary>
		/// Setting a BaseColor stroke marks the RGB triple as -1 and gray as NaN, so neither of
		/// those stroke commands is produced any more.
		/// </summary>
		public void setStrokeColor(BaseColor color)
		{
			m_sColor = color;
			m_iSRed = -1;
			m_iSGreen = -1;
			m_iSBlue = -1;
			m_fGrayStrokeValue = float.NaN;
			m_sPattern = null;
			m_sShading = null;
		}

		public void setFillColor(int red, int green, int blue)
		{
			m_iFRed = red;
			m_iFGreen = green;
			m_iFBlue = blue;
			m_fGrayFillValue = float.NaN;
			m_fPattern = null;
			m_fShading = null;
			m_fColor = null;
		}

		public void setFillColor(BaseColor color)
		{
			m_fColor = color;
			m_iFRed = -1;
			m_iFGreen = -1;
			m_iFBlue = -1;
			m_fGrayFillValue = float.NaN;
			m_fPattern = null;
			m_fShading = null;
		}

		public void setMatrix(Matrix mat)
		{
			m_Matrix = mat;
		}

		/// <summary>
		/// Appends a matrix to the internal matrix. 
		/// Applies to the current transformation matrix, not to the VM matrix
		/// </summary>
		public void appendMatrix(Matrix  mat)
		{
			// The product does not replace the matrix in place; m_Matrix then refers to the result
			// of mat * m_Matrix.
			m_Matrix = mat* m_Matrix; 
		}

		/// <summary>
		/// Gray fill clears RGB, pattern, shading and BaseColor fill; stroke values stay as they
		/// are.
		/// </summary>
		public void setGrayFill (float value)
		{
			m_fGrayFillValue = value;
			m_iFBlue = -1;
			m_iFGreen = -1;
			m_iFRed = -1;
			m_fPattern = null;
			m_fShading = null;
			m_fColor = null;
		}

		public void setGrayStroke (float value)
		{
			m_fGrayStrokeValue = value;
			m_iSBlue = -1;
			m_iSGreen = -1;
			m_iSRed = -1;
			m_sPattern = null;
			m_sShading = null;
			m_sColor = null;
		}

		public void SetPatternStroke (PdfPatternPainter p)
		{
			m_sPattern = p;
			m_fGrayStrokeValue = float.NaN;
			m_iSBlue = -1;
			m_iSGreen = -1;
			m_iSRed = -1;
			m_sShading = null;
			m_sColor = null;
		}

		public void SetPatternFill (PdfPatternPainter p)
		{
			m_fPattern = p;
			m_fGrayFillValue = float.NaN;
			m_iFBlue = -1;
			m_iFGreen = -1;
			m_iFRed = -1;
			m_fShading = null;
			m_fColor = null;
		}

		public void SetShadingStroke(PdfShadingPattern s)
		{
			m_sShading = s;
			m_fGrayStrokeValue = float.NaN;
			m_iSBlue = -1;
			m_iSGreen = -1;
			m_iSRed = -1;
			m_sPattern = null;
			m_sColor = null;

		}

		public void SetShadingFill(PdfShadingPattern s)
		{
			m_fShading = s;
			m_fColor = null;
			m_fGrayFillValue = float.NaN;
			m_iFBlue = -1;
			m_iFGreen = -1;
			m_iFRed = -1;
			m_fPattern = null;
		}

		public void setFont (BaseFont bf, float size)
		{
			m_bf = bf;
			m_size = size;

		}

		/// <summary>
		/// buff is the state already in effect; the result moves the output from buff to this
		/// state, and bGenerateClipping decides whether the collected clipping is added.
		/// </summary>
		public ArrayList createAdjustmentCommands (BuffGState buff,bool bGenerateClipping)
		{
			ArrayList al = new ArrayList();


			// A font command is only produced when this state has a font; changing from a font to
			// null emits nothing.
			if ((m_size != buff.m_size) || (m_bf != buff.m_bf	))
			{
				if (m_bf != null)
					{
					al.Add(new PDFSetFontAndSizeCommand(m_bf,m_size));
					}
			}


			if (m_fHorizontalScaling != buff.m_fHorizontalScaling)
			{
				al.Add(new PDFSetHorizontalScalingCommand(m_fHorizontalScaling));
			}

			// PDF concatenates matrices, so the command carries m_Matrix times the inverse of the
			// old matrix; for translations by (10,0) before and (15,0) now, it concatenates a
			// translation by (5,0).
			if (m_Matrix != buff.m_Matrix)
			{
				Matrix back = buff.m_Matrix;
				back = back.Inverse ();
				back = m_Matrix * back;
				al.Add(new PDFConcatCTMCommand(back));
			}


			// A changed triple that is now -1 emits nothing here, because the new paint kind, such
			// as gray, produces its own command further down.
			if (((m_iSBlue != buff.m_iSBlue)|| (m_iSGreen != buff.m_iSGreen) || (m_iSRed != buff.m_iSRed)))
			{
				if ((m_iSBlue != - 1) && (m_iSGreen != - 1) && (m_iSRed != - 1))
				{
					al.Add(new PDFRGBStrokeCommand(m_iSRed, m_iSGreen, m_iSBlue));
				}
			}

			if (((m_iFBlue != buff.m_iFBlue)|| (m_iFGreen != buff.m_iFGreen) || (m_iFRed != buff.m_iFRed)))
			{
				if ((m_iFBlue != - 1) && (m_iFGreen != - 1) && (m_iFRed != - 1))
				{
					al.Add(new PDFRGBFillCommand(m_iFRed, m_iFGreen, m_iFBlue));
				}
			}


			// In C# NaN != NaN is true, so two unset gray values still enter this block; the IsNaN
			// check keeps them from producing a command.
			if (m_fGrayFillValue != buff.m_fGrayFillValue )
			{
				if (!float.IsNaN(m_fGrayFillValue))
				{
					al.Add( new PDFSetGrayFillCommand(m_fGrayFillValue));
				}
			}

			if (m_fGrayStrokeValue != buff.m_fGrayStrokeValue)
			{
				if (!float.IsNaN(m_fGrayStrokeValue))
				{
					al.Add(new PDFSetGrayStrokeCommand(m_fGrayStrokeValue));
				}
			}


			// Shadings and patterns are emitted only when the reference differs and the new one is
			// not null.
			if ((m_fShading != buff.m_fShading) && (m_fShading != null))
			{
				al.Add (new PDFSetShadingFillCommand(m_fShading));
			}

			if ((m_sShading != buff.m_sShading) && (m_sShading != null))
			{
				al.Add (new PDFSetShadingStrokeCommand(m_sShading));
			}

			if ((m_fPattern != buff.m_fPattern) && (m_fPattern != null))
			{
				al.Add (new PDFSetPatternFillCommand(m_fPattern));

			}

			if ((m_sPattern != buff.m_sPattern) && (m_sPattern != null))
			{
				al.Add(new PDFSetPatternStrokeCommand(m_sPattern));
			}

			// Unlike the values above, BaseColor colors, text rendering mode, clipping and line
			// width are emitted whenever set, without comparing to buff.
			if (m_sColor != null)
			{
				al.Add(new PDFCommandSetColorStroke(m_sColor));
			}


			if (m_iTextRenderingMode != -1)
			{
				al.Add(new PDFSetTextRenderingModeCommand(m_iTextRenderingMode));
			}

			if (m_fColor != null)
			{
				al.Add(new PDFSetColorFillCommand(m_fColor));
			}

			if ((m_ClippingOperations.Count > 0) && (bGenerateClipping))
			{
				al.AddRange(getOptimizedClipping ());
			}

		   if (m_fLineWidth != -1F)
		   {
				al.Add(new PDFSetLineWidthCommand( m_fLineWidth ));
		   }

			return al;

		}

		/// <summary>
		/// Emits every set value without reference to any earlier state; clipping is included only
		/// when bGenerateClipping is true.
		/// </summary>
		public ArrayList generateCommands(bool bGenerateClipping)
		{
			ArrayList al = new ArrayList();

			if (m_Matrix != Matrix.IdentityMatrix(3,3))
			{
				al.Add(new PDFConcatCTMCommand(m_Matrix));
			}

			if ((m_iFBlue != - 1) && (m_iFGreen != - 1) && (m_iFRed != - 1))
			{
				al.Add(new PDFRGBFillCommand(m_iFRed, m_iFGreen, m_iFBlue));
			}

			if ((m_iSBlue != - 1) && (m_iSGreen != - 1) && (m_iSRed != - 1))
			{
				al.Add(new PDFRGBStrokeCommand(m_iSRed, m_iSGreen, m_iSBlue));
			}


			// Horizontal scaling is only emitted together with a font, so a scaling set without a
			// font produces no command here.
			if (m_bf != null)
			{
				al.Add(new PDFSetFontAndSizeCommand(m_bf,m_size));
				al.Add( new PDFSetHorizontalScalingCommand(m_fHorizontalScaling));
			}

			if (!float.IsNaN(m_fGrayFillValue) )
			{
				al.Add(new PDFSetGrayFillCommand(m_fGrayFillValue));
			}

			if (!float.IsNaN(m_fGrayStrokeValue))
			{
				al.Add(new PDFSetGrayStrokeCommand(m_fGrayStrokeValue));
			}

			if (m_fShading != null)
			{
				al.Add (new PDFSetShadingFillCommand(m_fShading));
			}

			if (m_sShading != null)
			{
				al.Add (new PDFSetShadingStrokeCommand(m_sShading));
			}

			if (m_fPattern != null)
			{
				al.Add (new PDFSetPatternFillCommand(m_fPattern));
			}

			if (m_sPattern != null)
			{
				al.Add(new PDFSetPatternStrokeCommand(m_sPattern));
			}

			if (m_sColor != null)
			{
				al.Add(new PDFCommandSetColorStroke(m_sColor));
			}

			if (m_fColor  != null)
			{
				al.Add(new PDFSetColorFillCommand(m_fColor));
			}

			// Here clipping comes before the text rendering mode, the reverse of the order in
			// createAdjustmentCommands.
			if ((m_ClippingOperations.Count > 0) && (bGenerateClipping))
			{
				al.AddRange(getOptimizedClipping());
			}

			if (m_iTextRenderingMode != -1)
			{
				al.Add(new PDFSetTextRenderingModeCommand(m_iTextRenderingMode));
			}

			if (m_fLineWidth != -1F)
			{
				al.Add(new PDFSetLineWidthCommand( m_fLineWidth ));
			}

			return al;

		}

		/// <summary>
		/// Backs both equality operators; the ReferenceEquals calls avoid entering the overloaded
		/// == operator again for the null checks.
		/// </summary>
		private static bool isEqual (BuffGState gs1,BuffGState gs2)
		{
			if (ReferenceEquals(gs1, null) && ReferenceEquals(gs2, null))
			{
				return true;
			}
			else if (ReferenceEquals(gs1, null) || ReferenceEquals(gs2, null))
			{
				return false;
			}

			if (gs1.m_Matrix != gs2.m_Matrix)
			{
				return false;
			}

			if (gs1.m_bf != gs2.m_bf)
			{
				return false;
			}		

			if (gs1.m_size != gs2.m_size)
			{
				return false;
			}

			if ((gs1.m_iSBlue != gs2.m_iSBlue) || (gs1.m_iSGreen != gs2.m_iSGreen)|| (gs1.m_iSRed != gs2.m_iSRed))
			{
				return false;
			}

			if ((gs1.m_iFBlue != gs2.m_iFBlue) || (gs1.m_iFGreen != gs2.m_iFGreen)|| (gs1.m_iFRed != gs2.m_iFRed))
			{
				return false;
			}

			// Equals is used for the gray values so that two NaN values count as equal, which !=
			// would not do.
			if (!gs1.m_fGrayFillValue.Equals(gs2.m_fGrayFillValue))
			{
				return false;
			}

			if (!gs1.m_fGrayStrokeValue.Equals(gs2.m_fGrayStrokeValue))
			{
				return false;
			}

			if (gs1.m_sPattern != gs2.m_sPattern)
			{
				return false;
			}

			if (gs1.m_fPattern != gs2.m_fPattern)
			{
				return false;
			}

			if (gs1.m_sShading != gs2.m_sShading)
			{
				return false;
			}

			if (gs1.m_fShading != gs2.m_fShading)
			{
				return false;
			}

			if (gs1.m_fHorizontalScaling != gs2.m_fHorizontalScaling )
			{
				return false;
			}



			if (gs1.m_sColor != gs2.m_sColor)
			{
				return false;
			}

			if (gs1.m_fColor != gs2.m_fColor)
			{
				return false;
			}


			if (gs1.m_iTextRenderingMode != gs2.m_iTextRenderingMode)
			{
				return false;
			}

			if (gs1.m_fLineWidth != gs2.m_fLineWidth)
			{
				return false;
			}

			// Clipping lists must hold the same number of commands in the same order, each
			// compared by reference.
			if (gs1.m_ClippingOperations.Count != gs2.m_ClippingOperations.Count)
			{
				return false;
			}
			if (gs1.m_ClippingOperations.Count != 0)
			{
				PDFCommand [] temp1 = gs1.m_ClippingOperations.ToArray() ;
				PDFCommand [] temp2 = gs2.m_ClippingOperations.ToArray() ;
				
				for (int i = 0; i < gs1.m_ClippingOperations.Count; i++)
				{
					PDFCommand c1 = temp1[i];
					PDFCommand c2 = temp2[i];
					if (c1 != c2)
					{
						return false;
					}
				}
			}


			return true;
		}

		public static bool operator == (BuffGState gs1, BuffGState gs2)
		{
			return isEqual (gs1,gs2);
		}

		public static bool operator != (BuffGState gs1, BuffGState gs2)
		{
			return !isEqual (gs1,gs2);
		}


		public Matrix getMatrix ()
		{
			return m_Matrix;
		}

		/// <summary>
		/// Merges a clip list made only of begin-clip markers, clip region markers, rectangles,
		/// clip operators and new-path commands into one intersected rectangle; any other command,
		/// or a mix of even-odd and nonzero clips, returns m_ClippingOperations itself.
		/// </summary>
		protected System.Collections.Generic.List<PDFCommand> getOptimizedClipping()
		{
			System.Drawing.RectangleF rect = new System.Drawing.RectangleF();
			System.Collections.Generic.List<PDFCommand> list = new System.Collections.Generic.List<PDFCommand>();
			bool bEO = false;
			bool bNonZero = false;
			bool bHaveRect = false;
			foreach(PDFCommand c in m_ClippingOperations)
			{
				if (((c as PDFBeginClipCommand) == null)&&
					((c as PDFClipRegionMarker) == null)&&
					((c as PDFRectangleCommand) == null)&&
					((c as PDFEoClipCommand) == null)&&
					((c as PDFCommandClip) == null)&&
					((c as PDFNewPathCommand) == null))
				{
					return m_ClippingOperations;
				}

				if (((c as PDFEoClipCommand) != null))
				{
					bEO = true;
				}

				if (((c as PDFCommandClip) != null))
				{
					bNonZero = true;
				}

				if ((bEO)&&(bNonZero))
				{
					return m_ClippingOperations;
				}
				
				// Rectangles are intersected in turn; for (0,0,100,100) and (50,50,100,100) the
				// result is (50,50,50,50), and RectangleF.Intersect gives an empty rectangle when
				// they do not overlap.
				if ((c as PDFRectangleCommand) != null)
				{
					if (!bHaveRect)
					{
						rect = normalizedRect((PDFRectangleCommand)c);
						bHaveRect = true;
					}
					else
					{
						System.Drawing.RectangleF rect2 = normalizedRect((PDFRectangleCommand)c);
						rect.Intersect(rect2);
					}

				}
			}
			// Markers and begin-clip commands are dropped; with no rectangle in the list, the
			// rectangle emitted is the default (0,0,0,0).
			PDFRectangleCommand clip = new PDFRectangleCommand(rect.X,rect.Y,rect.Width,rect.Height);
			list.Add(clip);

			// The list holds at most one clip operator, because a mix of both kinds has already
			// returned early.
			if (bEO)
			{
				list.Add(new PDFEoClipCommand());
			}
			else if (bNonZero)
			{
				list.Add(new PDFCommandClip());
			}


			list.Add (new PDFNewPathCommand());
			
			return list;

		}

		/// <summary>
		/// Turns a negative width or height into a positive one by moving the origin; X=10 and W=-4
		/// give x=6 and width 4.
		/// </summary>
		private static System.Drawing.RectangleF normalizedRect(PDFRectangleCommand r)
		{
			float x = r.W < 0 ? r.X + r.W : r.X;
			float y = r.H < 0 ? r.Y + r.H : r.Y;
			return new System.Drawing.RectangleF(x, y, Math.Abs(r.W), Math.Abs(r.H));
		}
	}
}
