namespace GarsaNex.PAW.EmfParser
{
	using System.Drawing;
	using System.Collections;
	using iTextSharp.text;
	using EmfObjects;
	using EmfRecords;
	using iTextSharp.text.pdf;

	/// <summary>
	/// MetaState contains all of the information obout the current metafile
	/// state. Parts of the state (e.g. pen, brush, palette) are stored in the
	/// state stack and can be referred later by index. It also handles a
	/// dictionary of handles to objects, many of which are pushed on the stack.
	/// We've shortcutted a bit here, in that pen, brush and font are not "off
	/// the stack", but are instead separate instances. I don't believe there is
	/// any way in the metafile semantics for them to be stored off the stack. In
	/// addition, some things, such as Rop2, TextColor and BackgroundColors are
	/// simple ints, and not sub-classed out. This could be reversed if you
	/// needed more information about these states, or if there were additional
	/// operations that operated on them.
	/// </summary>
	public class MetaState
	{
			#region Variable Declarations
		/// <summary>
		/// Shared, not copied, by the MetaState copy constructor and the metaState setter.
		/// </summary>
		protected System.Collections.Stack savedStates = null;
		protected System.Collections.Hashtable metaObjects = null;
		protected System.Collections.Hashtable metaObjectsPlus = null;
		protected Point currentPoint;
		protected PenBase currentPen;
		protected EmBaseObject currentBrush;
		protected EmBaseObject currentFont;
		/// <summary>
		/// Black until a pen or colour record changes it; the fill colour has no default and stays
		/// null until set.
		/// </summary>
		protected iTextSharp.text.BaseColor currentStrockColor = iTextSharp.text.BaseColor.Black;

		public iTextSharp.text.BaseColor currentFillColor;
		protected iTextSharp.text.BaseColor currentTextColor = iTextSharp.text.BaseColor.Black;
		protected PdfPatternPainter currentPatternPainter = null;
		protected float currentFontOrientation = 0;
		public float currentLineWidth = 1;
  
		protected enBackgroundMode backgroundMode = enBackgroundMode.OPAQUE;
		protected enPolygonFillMode polyFillMode = enPolygonFillMode.ALTERNATE;
		/// <summary>
		/// Line cap 0 and round joins are the start values in PDF terms, as PdfContentByte
		/// constants.
		/// </summary>
		protected int   m_LineCap         = 0;
		protected int   m_lineJoin        = PdfContentByte.LINE_JOIN_ROUND;
		protected float m_miterLimit;
		protected float currentFontSize = 1.0F;

		protected uint textAlign;
		protected enTextRenderingHint textRendering;
		public int textRenderingMode = 0;

		/// <summary>
		/// Window offset and extents start at 0 and 1, so a mapping that divides by an extent never
		/// sees zero before a record sets one.
		/// </summary>
		public int offsetWx = 0;
		public int offsetWy = 0;
		public int extentWx = 1;
		public int extentWy = 1;
		public int extentVx = 0;
		public int extentVy = 0;
		public int origVx = 0;
		public int origVy = 0;
		public float scalingX;
		public float scalingY;
		/// <summary>
		/// Anisotropic mapping is assumed until a map mode record says otherwise.
		/// </summary>
		public enMapMode MapMode = enMapMode.MM_ANISOTROPIC;
		/// <summary>
		/// X starts at 0 while Y starts at 600; callers that need the X resolution must set it
		/// first.
		/// </summary>
		private int m_LogicalDpiX = 0;
		private int m_LogicalDpiY = 600;
		protected EMFXmlWriter m_parent = null;
			#endregion
		
		#region Property Methods
		/// <summary>
		/// Get/Set the current text align mode
		/// </summary>
		public uint TextAlign
		{
			get { return textAlign; }
			set { textAlign = value; }
		}

		public float CurrentFontSize
		{
			get { return currentFontSize; }
		}
		/// <summary>
		/// Save the MetaObject cache for playback - not for conversion!
		/// </summary>
		public Hashtable MetaObjectTable
		{
			get { return metaObjects; }
		}
		/// <summary>
		/// Save the MetaObjectPlus cache for playback - not for conversion!
		/// </summary>
		public Hashtable MetaObjectPlusTable
		{
			get { return metaObjectsPlus; }
		}

		public int LogicalDpiY
		{
			get { return m_LogicalDpiY; }
			set { m_LogicalDpiY = value; }
		}

		public int LogicalDpiX
		{
			get { return m_LogicalDpiX; }
			set { m_LogicalDpiX = value; }
		}



		#endregion

		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		public MetaState(EMFXmlWriter parent)

		{
			m_parent = parent;
			savedStates = new System.Collections.Stack();
			metaObjects = new System.Collections.Hashtable();
			metaObjectsPlus = new System.Collections.Hashtable();
		}

		/// <summary>
		/// The copy shares the saved-state stack and both object tables with the source, so handles
		/// created at any level stay visible to all levels.
		/// </summary>
		public MetaState(MetaState state, int level)
		{
			metaState = state;
			m_level = level;
		}
		#endregion

		#region assignment method

		/// <summary>
		/// Copies every field by reference or value; the stack, tables, pen, brush, font and matrix
		/// are shared with the source, not cloned.
		/// </summary>
		public MetaState metaState
		{
			set
			{
				savedStates = value.savedStates;
				metaObjects = value.metaObjects;
				metaObjectsPlus = value.metaObjectsPlus;
				currentPoint = value.currentPoint;
				currentPen = value.currentPen ;
				currentBrush = value.currentBrush;
				currentFont = value.currentFont;
				currentFillColor = value.currentFillColor;
				currentStrockColor = value.currentStrockColor;
				currentTextColor = value.currentTextColor;
				currentPatternPainter = value.currentPatternPainter;
				currentFontOrientation = value.currentFontOrientation;
				currentLineWidth = value.currentLineWidth;
				currentFontSize = value.currentFontSize;
				backgroundMode = value.backgroundMode;
				polyFillMode = value.polyFillMode;
				textAlign = value.textAlign;
				textRendering = value.textRendering;
				m_lineJoin = value.m_lineJoin;
				m_miterLimit = value.m_miterLimit;
				textRenderingMode = value.textRenderingMode ;
				m_parent = value.m_parent;
				m_LogicalDpiX = value.m_LogicalDpiX;
				m_LogicalDpiY = value.m_LogicalDpiY;
				m_LineCap = value.m_LineCap;
				_CTM = value._CTM;
				m_level = value.m_level;
				offsetWx = value.offsetWx;
				offsetWy = value.offsetWy;
				extentWx = value.extentWx;
				extentWy = value.extentWy;
				scalingX = value.scalingX;
				scalingY = value.scalingY;
				origVx = value.origVx;
				origVy = value.origVy;
				 extentVx = value.extentVx ;
				 extentVy = value.extentVy ;
				 MapMode = value.MapMode;
			}
		}
		#endregion

		#region Property Methods

		/// <summary>
		/// Property for current point. The MoveTo operations set this value
		/// </summary>
		public Point CurrentPoint
		{
			get	{ return currentPoint; }
			set { 
				currentPoint =value;
			}
		}

		/// <summary>
		/// Property for current brush. Contains the brush of a fill operation.
		/// It is not changed by the SelectObject operation - only perhaps reset from
		/// the metaObjects hash.
		/// </summary>
		public EmBaseObject CurrentBrush
		{
			get	{ return currentBrush; }
		}

		/// <summary>
		/// Property for current pen. Contains the pen of a line/curve/rectangle 
		/// /ellipse stroke operation. 
		/// It is not changed by the SelectObject operation - only perhaps reset from
		/// the metaObjects hash.
		/// </summary>
		public PenBase CurrentPen
		{
			get { return currentPen; }
		}

		/// <summary>
		/// Property for current font. Contains the font of a text out operation
		/// It is not changed by the SelectObject operation - only perhaps reset from
		/// the metaObjects hash.
		/// </summary>
		public EmBaseObject CurrentFont
		{
			get { return currentFont; }
		}

	
		/// <summary>
		/// Property for foregound color used in text outs and graphics
		/// </summary>
		public iTextSharp.text.BaseColor CurrentTextColor
		{
			get { return currentTextColor; }
			set { currentTextColor =value; }
		}

		/// <summary>
		/// Property for fontorientation. Sets the rotation of a font
		/// </summary>
		public float CurrentFontOrientation
		{
			get { return currentFontOrientation; }
			set { currentFontOrientation =value; }
		}

		public	enBackgroundMode BackgroundMode
		{
			get { return backgroundMode; }
			set { backgroundMode =value; }
		}

		public	enPolygonFillMode PolyFillMode
		{
			get { return polyFillMode; }
			set { polyFillMode =value; }
		}

		#endregion	
		/// <summary>
		/// Starts as a fresh matrix per instance, but the metaState setter shares the same object
		/// between copies.
		/// </summary>
		public Matrix _CTM = new Matrix();

		/// <summary>
		/// Nesting depth of this state; copies take the level given to the constructor.
		/// </summary>
		public int m_level = 0;
	}
}
