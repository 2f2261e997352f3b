/*
 * Holds the drawing state used while turning metafile records into PDF: current pen, brush, font,
 * colours, line and text settings, window and viewport mapping, DPI and a CTM, plus tables of
 * created objects. A root state built from an EMFXmlWriter creates a fresh save stack and the two
 * object tables. A state built from another state copies the fields through the metaState setter,
 * sharing the stack and tables by reference, and then takes its own level. Most other members are
 * plain accessors.
 */
using System.Collections;
using System.Drawing;

using GarsaNex.PAW.Emf2PDF.EmfObjects;
using GarsaNex.PAW.EmfParser;

using iTextSharp.text;
using iTextSharp.text.pdf;

using log4net;

namespace GarsaNex.PAW.Emf2PDF
{
  /// <summary>
  /// The MetaState is the CanvasContext for a ContentStream.
  /// 
  /// It can be manipulated by PDF operators using SaveState, SetXXX, and RestoreState.
  /// </summary>
  public class MetaState
  {
    #region stuff to save
    /// <summary>
    /// Shared by reference with each state copied through metaState.
    /// </summary>
    protected System.Collections.Stack savedStates;
    /// <summary>
    /// Object tables for EMF and EMF+ records; copies made through metaState share these Hashtable
    /// instances, so entries added through one state are visible in the others.
    /// </summary>
    protected System.Collections.Hashtable metaObjects;
    protected System.Collections.Hashtable metaObjectsPlus;

    protected System.Drawing.Point currentPoint;
    protected GarsaNex.PAW.Emf2PDF.EmfObjects.PenBase currentPen;
    protected GarsaNex.PAW.Emf2PDF.EmfObjects.EmBaseObject currentBrush;
    protected GarsaNex.PAW.Emf2PDF.EmfObjects.EmBaseObject currentFont;

    /// <summary>
    /// The fill colour starts as null, while the stroke and text colours start as black.
    /// </summary>
    public iTextSharp.text.Color currentFillColor;		//texture fill
    protected iTextSharp.text.Color currentStrockColor   = iTextSharp.text.Color.BLACK;		//color fill
    protected iTextSharp.text.Color currentTextColor     = iTextSharp.text.Color.BLACK;		//color fill

    protected PdfPatternPainter currentPatternPainter;		//texture fill
    protected float currentFontOrientation;
    		
    public float currentLineWidth = -1;
    /// <summary>
    /// The background mode starts as OPAQUE and the polygon fill mode as ALTERNATE.
    /// </summary>
    protected GarsaNex.PAW.Emf2PDF.EmfRecords.enBackgroundMode backgroundMode
      = GarsaNex.PAW.Emf2PDF.EmfRecords.enBackgroundMode.OPAQUE;

    protected GarsaNex.PAW.Emf2PDF.EmfRecords.enPolygonFillMode polyFillMode
      = GarsaNex.PAW.Emf2PDF.EmfRecords.enPolygonFillMode.ALTERNATE;

    protected int m_LineCap;
    /// <summary>
    /// Line join starts at 1, while line cap and miter limit start at 0.
    /// </summary>
    protected int m_lineJoin = 1;
    protected float m_miterLimit;
    protected float currentFontSize = 1;

    protected uint textAlign;
    protected GarsaNex.PAW.Emf2PDF.EmfRecords.enTextRenderingHint textRendering;

    public int textRenderingMode;
    
    public int offsetWx = 0;		//Window offset
    public int offsetWy = 0;

    /// <summary>
    /// Window extents default to 1 and viewport extents to 0.
    /// </summary>
    public int extentWx = 1;		//Window Scale
    public int extentWy = 1;

    public int extentVx;		//Viewport Scale
    public int extentVy;

    public int origVx = 0;		//Viewport Offset
    public int origVy = 0;

    public float scalingX;		//Scale to Window or Viewport
    public float scalingY;    

    public GarsaNex.PAW.Emf2PDF.EmfRecords.enMapMode MapMode = GarsaNex.PAW.Emf2PDF.EmfRecords.enMapMode.MM_ANISOTROPIC;

    private int m_LogicalDpiX;
    /// <summary>
    /// Logical DPI starts at 600 vertically but at 0 horizontally until LogicalDpiX is set.
    /// </summary>
    private int m_LogicalDpiY = 600;

    /// <summary>
    /// Starts as a new Matrix() and is assigned straight across by the metaState setter.
    /// </summary>
    public Matrix _CTM = new Matrix();
    
    /// <summary>
    /// Get or Set the TextAlignment, used in InternalTextOut
    /// </summary>
    public uint TextAlign
    {
      get
      {
        return textAlign;
      }
      set
      {
        textAlign = value;
      }
    }

    /// <summary>
    /// Read-only here; it starts at 1.
    /// </summary>
    public float CurrentFontSize
    {
      get
      {
        return currentFontSize;
      }
    }

    public System.Collections.Hashtable MetaObjectTable
    {
      get { return metaObjects; }
    }

    public System.Collections.Hashtable MetaObjectPlusTable
    {
      get
      {
        return metaObjectsPlus;
      }
    }

    public int LogicalDpiY
    {
      get
      {
        return m_LogicalDpiY;
      }
      set
      {
        m_LogicalDpiY = value;
      }
    }

    public int LogicalDpiX
    {
      get
      {
        return m_LogicalDpiX;
      }
      set
      {
        m_LogicalDpiX = value;
      }
    }

    #endregion stuff to save
    public int m_level;
    protected EMFXmlWriter m_parent;

    /// <summary>
    /// Root state: the only constructor that creates the save stack and the object tables.
    /// </summary>
    public MetaState(EMFXmlWriter parent)
    {
      m_parent = parent;

      //initialize the stack to be used for the saving and restoring the state
      savedStates = new  Stack();

      //initialize the currentFontTable
      metaObjects = new System.Collections.Hashtable();
      metaObjectsPlus = new System.Collections.Hashtable();
    }

    /// <summary>
    /// Create a new State to be manipulated by BeginContinaer
    /// </summary> 
    public MetaState(MetaState state, int level)
    {
      // The setter also copies value.m_level, so level must be assigned afterwards to take effect;
      // for a source at level 2 and a level argument of 3, the new state ends at 3.
      metaState = state;
      m_level = level;
    }

    /// <summary>
    /// Write-only: assigning a state copies its fields into this one. Value-type fields such as
    /// currentPoint and the numeric settings become independent, while the stack and tables remain
    /// the same instances.
    /// </summary>
    public MetaState metaState
    {
      set
      {
        savedStates = value.savedStates;
        metaObjects = value.metaObjects;
        metaObjectsPlus = value.metaObjectsPlus;

        currentPoint = value.currentPoint;
        currentPen = value.currentPen;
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
        textRenderingMode = value.textRenderingMode;
        // m_parent is taken over as well, so a container state refers to the same EMFXmlWriter as
        // its source.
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
        extentVx = value.extentVx;
        extentVy = value.extentVy;

        MapMode = value.MapMode; 
      }
    }    

    #region MetaState management routines
    /// <summary>
    /// System.Drawing.Point is a struct, so callers get and set a copy; modifying a fetched copy
    /// does not change the stored point.
    /// </summary>
    public System.Drawing.Point CurrentPoint
    {
      get
      {
        return currentPoint;
      }
      set
      {
        this.currentPoint = value;
      }
    }

    /// <summary>
    /// Brush, pen and font have getters only; they change only through the protected fields, for
    /// example in derived classes, or through the metaState setter.
    /// </summary>
    public GarsaNex.PAW.Emf2PDF.EmfObjects.EmBaseObject CurrentBrush
    {
      get { return currentBrush; }
    }

    public GarsaNex.PAW.Emf2PDF.EmfObjects.PenBase CurrentPen
    {
      get
      {
        return currentPen;
      }
    }

    public GarsaNex.PAW.Emf2PDF.EmfObjects.EmBaseObject CurrentFont
    {
      get
      {
        return currentFont;
      }
    }

    public iTextSharp.text.Color CurrentTextColor
    {
      get
      {
        return this.currentTextColor;
      }
      set
      {
        this.currentTextColor = value;
      }
    }

    public float CurrentFontOrientation
    {
      get
      {
        return currentFontOrientation;
      }
      set
      {
        currentFontOrientation = value;
      }
    }

    public GarsaNex.PAW.Emf2PDF.EmfRecords.enBackgroundMode BackgroundMode
    {
      get
      {
        return backgroundMode;
      }
      set
      {
        backgroundMode = value;
      }
    }

    public GarsaNex.PAW.Emf2PDF.EmfRecords.enPolygonFillMode PolyFillMode
    {
      get
      {
        return polyFillMode;
      }
      set
      {
        polyFillMode = value;
      }
    }
    #endregion MetaState management routines

  }
}
