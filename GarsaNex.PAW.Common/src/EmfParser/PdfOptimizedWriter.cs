/*
 * Writes iTextSharp page content in one of two modes, chosen by DisableOptimization. In the first,
 * calls go straight to DirectContent. In the second, they are buffered and restructured before
 * output. In buffered mode, ShowText, MoveText and SetTextMatrix collect consecutive text pieces
 * and the small gaps between them, and writeText turns each such run into one text-showing
 * operation, with character spacing, word spacing and TJ adjustments derived by optimizeString.
 * Drawing and state calls are recorded as PDFCommand objects, with one nested list per SaveState
 * level, and most of them first close any open text object through flushExisitingTextBuffer. When
 * flushGraphicsBuffer runs, it closes open save levels, resets DirectContent and prunes levels
 * that paint nothing. If saves and restores then balance, seperateCommands flattens the commands,
 * wraps untagged painting in artifact containers, rebuilds clipping and save levels per container
 * and sorts containers by order before they are replayed.
 */
using System;
using System.Drawing;
using System.Collections;
using System.IO;
using iTextSharp.text.pdf;
using System.Collections.Generic;
using GarsaNex.PAW.Common;

namespace GarsaNex.PAW.EmfParser
{
    /// <summary>
    /// Holds two kinds of per-writer state: the pending text run (m_sActiveText, m_sTmpBuffer and
    /// m_textArray, plus the move and matrix fields) and the recorded command tree rooted at
    /// m_DrawingCommands. Most path and state methods flush the run before they record, so text and
    /// path commands land in separate BT...ET blocks in the recorded list.
    /// </summary>
    public class PdfOptimizedWriter : PdfWriter
    {
        /// <summary>
        /// X where the piece now held in m_sActiveText started. ShowText adds that piece's width to
        /// it to find where the next piece should begin. -1 means no run is open; writeText and
        /// reset() put it back to -1.
        /// </summary>
        float m_fcurrentXPos = -1;

        /// <summary>
        /// Coordinates of the latest MoveText call in buffered mode, with -1 marking a coordinate
        /// not yet seen. MoveText compares new values against it to detect X and Y changes, and
        /// ShowText uses its X as the actual start of the new piece.
        /// </summary>
        PointF m_LastMove;
        /// <summary>
        /// Move at which the current run began. writeText turns it into the Td offset for the run
        /// and sets it back to (-1,-1) afterwards, so the next MoveText defines the next run's
        /// start.
        /// </summary>
        PointF m_FirstMove;

        /// <summary>
        /// When true, almost every method below writes straight to DirectContent and records
        /// nothing; SetHorizontalScaling records in both modes. GetInstance sets this to false.
        /// </summary>
        public bool DisableOptimization
        {
            get 
            {
                return m_bDisableOpt;    
            }
            set 
            {
                m_bDisableOpt = value;    
            }
        }

        /// <summary>
        /// String to accumulate characters if they have the same Matrix and not were moved
        /// </summary>
        string m_sActiveText = "";

        public List<RectangleF> m_tmpRects = new List<RectangleF>();
        /// <summary>
        /// The Matrix of the current accumulated string
        /// </summary>
        Matrix m_LastTextMatrix;

        /// <summary>
        /// Is this the first text string to draw?
        /// </summary>
        bool m_bFirstText = true;

        /// <summary>
        /// The matrix of the movement string from ShowText was done
        /// </summary>
        PointF m_LastPrintedMove;

        /// <summary>
        /// The matrix of the move string when ShowText was done the last time
        /// </summary>
        Matrix m_LastPrintedMatrix;

        /// <summary>
        /// Buffer for changed matrix was written
        /// </summary>
        bool m_bWriteMatrixForBeginText = false;

        /// <summary>
        /// Text matrix changed
        /// </summary>
        bool m_bMatrixChanged = false;

        /// <summary>
        /// Move y changed
        /// </summary>
        bool m_bMoveYChanged = false;

        /// <summary>
        /// Move X changed
        /// </summary>
        bool m_bMoveXChanged = false;

        /// <summary>
        /// true to disable the text optimization
        /// </summary>
        public bool m_bDisableOpt = false;

        /// <summary>
        /// true if the first initialization was done
        /// </summary>
        bool m_bInitialized = false;

        /// <summary>
        /// The last Basefont
        /// </summary>
        BaseFont m_LastBf;

        /// <summary>
        /// the last used font size
        /// </summary>
        float m_fLastFontsize;

        /// <summary>
        /// The string to be written
        /// </summary>
        string m_sTmpBuffer = "";

        /// <summary>
        /// contains the string components for file output
        /// </summary>
        ArrayList m_textArray = null;

        /// <summary>
        /// The buffer for detecting space differences
        /// </summary>
        PdfTextArray m_buffer = null;

        /// <summary>
        /// result of kerning between two letters
        /// </summary>
        float m_fCharSpacing = 0;

        /// <summary>
        /// the calculated word spacing (-1 if none)
        /// </summary>
        float m_fWordSpacing = -1;

        /// <summary>
        /// length of results array
        /// </summary>
        int m_iNumBufferElements = 0;


        /// <summary>
        /// Maps each annotation to the reference of its structure element. Hashtable.Add throws
        /// ArgumentException if the same annotation is added twice.
        /// </summary>
        Hashtable annotationParents = new Hashtable();

        /// <summary>
        /// true if the font has to be written again
        /// </summary>
        bool bEmptyfont = true;

        /// <summary>
        /// Filled by detectPotentialReflowProblemPages and removeCommandsOutsideContainersAndSort
        /// with the current page number whenever container order numbers cannot be kept.
        /// </summary>
        public ArrayList PagesWithReflowProblems
        {
            get { return m_PagesWithReflowProblems;  }
        }
        /// <summary>
        /// flag if a BT was already written 
        /// </summary>
        bool m_bTextOpen;

        /// <summary>
        /// Root of the recorded command tree for the page. Items are PDFCommand objects or nested
        /// ArrayLists, one per SaveState level. Each nested list starts with its save command and,
        /// once RestoreState has run, ends with its restore command.
        /// </summary>
        ArrayList m_DrawingCommands = new ArrayList();
        /// <summary>
        /// Parent lists of the open save levels. RestoreState pops back to the list that was active
        /// before the matching SaveState.
        /// </summary>
        Stack m_DrawingCommandsStack = new Stack();
        /// <summary>
        /// List that new commands are appended to. It starts as the root and moves down and up with
        /// SaveState and RestoreState.
        /// </summary>
        ArrayList m_ActiveDrawingCommands;
        /// <summary>
        /// Copies of m_currentGState pushed by SaveState, one per open save level. RestoreState
        /// brings the copy back, and flushGraphicsBuffer keeps restoring while any remain.
        /// </summary>
        Stack m_GraphicalStates = new Stack();
        /// <summary>
        /// Tracked font, size, horizontal scaling and CTM of the recorded commands. optimizeString
        /// reads the font size and scaling from it, and SaveState snapshots it.
        /// </summary>
        BuffGState m_currentGState = new BuffGState();
        /// <summary>
        /// Order value for the next artifact container built by markUntaggedElementsAsArtifacts. It
        /// grows by one per artifact and is not reset between pages, so those artifacts get
        /// -100000, -99999 and so on, which reorderArtifactsBasedOnPosition later renumbers.
        /// </summary>
        int m_iArtifactOrder = -100000;

        /// <summary>
        /// User warned about the main order
        /// </summary>
        bool m_bUserWarned = false;

        /// <summary>
        /// MoveTo commands waiting for a following path operation. addBufferedCommands moves them
        /// into the active list, while convertMoveToMoveText drops them when text comes next.
        /// </summary>
        ArrayList m_TempCommandList = new ArrayList();

        /// <summary>
        /// Static, so every writer instance reads the same value. detectPotentialReflowProblemPages
        /// and removeCommandsOutsideContainersAndSort take the current page number from it.
        /// </summary>
        private static AccessiblePDFDoc currentDocument = null;

        /// <summary>
        /// The document of the most recently created writer (embedded metafiles draw for it).
        /// </summary>
        public static AccessiblePDFDoc CurrentDocument { get { return currentDocument; } }
        
        /// <summary>
        /// True while writeTextToBuffer is drawing into a template. optimizeString then uses the
        /// scaled gap tx itself as each TJ entry instead of getTJ's result.
        /// </summary>
        public bool m_isTemplate = false;

        ArrayList m_PagesWithReflowProblems = new ArrayList();

        /// <summary>
        /// Sorting the containers/reordering them when false will mean that the user will be warned about
        /// a reflow problem if necessary
        /// </summary>
        bool m_bSortContainers;

        /// <summary>
        /// Read by removeCommandsOutsideContainersAndSort. When true, a container is inserted at
        /// its order position even if canSwitchWithContainer refuses a swap; when false, such a
        /// container is appended in arrival order instead.
        /// </summary>
        public bool SortContainers
        {
            get
            {
                return m_bSortContainers;
            }
            set
            {
                m_bSortContainers = value;
            }
        }

        bool m_bOrderDisplayWarning;

        public bool DisplayOrderWarning
        {
            get
            {
                return m_bOrderDisplayWarning;
            }
            set
            {
                m_bOrderDisplayWarning = value;
            }
        }
        public PdfOptimizedWriter(PdfDocument document, Stream os)
            : base(document, os)
        {
            m_textArray = new ArrayList();
            m_LastTextMatrix = new Matrix();

            // (-1,-1) marks both moves as unset, and MoveText tests each coordinate against -1 to
            // record the run's first move.
            m_LastMove = new PointF(-1, -1);
            m_FirstMove = new PointF(-1, -1);

            m_LastPrintedMatrix = new Matrix();
            m_LastPrintedMove = new PointF(-1, -1);

            // Commands recorded before any SaveState go straight into the root list.
            m_ActiveDrawingCommands = m_DrawingCommands;
          }

        /// <summary>
        ///  writes the string to the pdf file and handels all text optimations
        /// </summary>
        /// <param name="matrix">used matrix</param>
        /// <param name="x">x-position where the text strart</param>
        /// <param name="y">y-position where the text starts</param>
        /// <param name="sText">The text to be printed</param>
        public void writeTextToBuffer( Matrix textMatrix, float scaling, float x, float y, PdfTemplate template, string sText, float[] seperators)
        {
            // Draws one string whose per-character advances are given in seperators. It splits the
            // string into separate text objects wherever the font's own advance differs from the
            // requested one by more than one unit. With a template, every operator goes to the
            // template at once; otherwise the string goes through this writer's buffered text
            // methods, and the pieces between breaks become TJ arrays.
            float dy;
            float dx;
            //reset delta x
            float fDeltaX = 0;

            //write the active text
            writeText();

            //was a template set as parameter
            if (template != null)
            {
                //set the template flag
                m_isTemplate = true;

                //print directly to the template and ignore the optimizations
                template.BeginText();
                // Template path: BT, Tm and Td go straight into the template, bypassing the run
                // buffer and the recorded commands. Horizontal scaling is given as a percentage,
                // so a factor of 0.9 becomes 90.
                template.SetTextMatrix(textMatrix[0, 0], textMatrix[0, 1], textMatrix[1, 0], textMatrix[1, 1], x, y);
                template.MoveText(0, 0);
                template.SetHorizontalScaling(scaling * 100);
            }
            else
            {
                //set the template flag
                m_isTemplate = false;
            
                //we go direct to the content
                BeginText();
                // Buffered path: these calls update the run state rather than writing at once. A
                // changed matrix flushes the previous run through SetTextMatrix, and MoveText(0,
                // 0) sets the run's first move.
                SetTextMatrix(textMatrix[0, 0], textMatrix[0, 1], textMatrix[1, 0], textMatrix[1, 1], x, y);
                SetHorizontalScaling(scaling * 100);                    
                MoveText(0, 0);
            }

            //check the size of the seperators
            //if smaller as 1 we need not seperate them
            //if greater the content contains strings with spaces ==> print for every seperator a new entry
            int iActText = 0;
            // An empty string with no separators draws nothing.
            if (seperators.Length != 0 || sText.Length != 0)
            {
                // Works on Unicode scalar values, so a character outside the basic plane is one
                // entry. seperators[i] is paired with scalarArray[i] in the loop below.
                int[] scalarArray = StringUtility.ExtractScalars(sText);

                // The run starts with the first character as the piece being measured.
                m_sActiveText = (char.ConvertFromUtf32(scalarArray[0]));
                // A single character, or text without separators, needs no gap computation and is
                // shown as one string.
                if (scalarArray.Length == 1 || seperators.Length == 0)
                {
                    // The whole string is shown in one operation. writeText sees a single piece,
                    // so optimizeString yields one element and the plain string m_sTmpBuffer is
                    // written.
                    m_sTmpBuffer = sText;

              
                    if (template != null)
                    {
                        // After showing, the template's run buffers and its character and word
                        // spacing are reset, so the next call starts from zero spacing.
                        template.ShowText(m_sTmpBuffer);
                        template.EndText();
                        m_buffer = new PdfTextArray();
                        m_textArray = new ArrayList();
                        m_sActiveText = "";
                        m_sTmpBuffer = "";
                        template.SetCharacterSpacing(0);
                        template.SetWordSpacing(0);
                    }
                    else
                    {
                        writeText();
                    }
                    return;
                }
                // fDeltaX is the sum of the advances before character i, so it is where character
                // i starts relative to x.
                for (int i = 0; i < seperators.Length; fDeltaX += seperators[i], i++)
                {
                    float dStringWidth = template != null ? template.GetEffectiveStringWidth(m_sActiveText, false) :   GetEffectiveStringWidth(m_sActiveText, false);
                    float fCurrentPosition = dStringWidth + fDeltaX;
                    // fMove reduces to seperators[i] minus the measured width of character i. For
                    // example, a requested advance of 6.0 for a glyph 5.5 wide leaves a gap of 0.5
                    // to place with TJ.
                    float fMove = seperators[i] + fDeltaX - fCurrentPosition;

                    // A zero-width glyph, or a gap of more than one unit either way, ends the run.
                    // The characters since iActText are written, and a new text object starts at
                    // the next character.
                    if (dStringWidth == 0 || Math.Abs(fMove) > 1)
                    {
                        m_sTmpBuffer = "";
                        // Collects characters iActText through i, the part of the string the
                        // current text object covers.
                        for (int iAct = iActText; iAct <= i; iAct++)
                        {
                            m_sTmpBuffer += char.ConvertFromUtf32(scalarArray[iAct]);
                        }


                        if (template == null)
                        {
                            writeText();
                        }
                        else
                        {
                            // The template branch repeats writeText's work against the template:
                            // it finishes the piece list, derives spacing, and shows either the TJ
                            // array or the plain string, then closes the text object.
                            if (m_sActiveText.Length > 0)
                                m_textArray.Add(m_sActiveText);
                            optimizeString();
                            template.SetWordSpacing(m_fWordSpacing);
                            template.SetCharacterSpacing(m_fCharSpacing);

                            if (m_iNumBufferElements > 1)
                            {
                                template.ShowText(m_buffer);
                            }
                            else
                            {
                                template.ShowText(m_sTmpBuffer);
                            }
                            template.EndText();
                            m_buffer = new PdfTextArray();
                            m_textArray = new ArrayList();
                            m_sActiveText = "";
                            template.SetCharacterSpacing(0);
                            template.SetWordSpacing(0);                            
                        }

                        // The next run starts after character i.
                        iActText = i + 1;
                        m_sTmpBuffer = "";
                        // Position of character i+1: the accumulated advance along the text
                        // matrix's first row. For example, x=100, a=1, b=0, fDeltaX=20 and
                        // seperators[i]=30 give dx=150 and dy=y.
                        dx = (x + ((fDeltaX + seperators[i]) * textMatrix[0, 0]));
                        dy = (y + ((fDeltaX + seperators[i]) * textMatrix[0, 1]));
                        if (template == null)
                        {
                            BeginText();
                                SetTextMatrix(textMatrix[0, 0], textMatrix[0, 1], textMatrix[1, 0], textMatrix[1, 1], dx, dy);
                            MoveText(0, 0);
                            
                        }
                        else
                        {
                            template.BeginText();
                            template.SetTextMatrix(dx,dy);
                            template.MoveText(0, 0);
                        }

                        // At the last character nothing is left to measure, so the loop stops with
                        // an empty active piece.
                        if (i < scalarArray.Length - 1)
                        {
                            m_sActiveText = char.ConvertFromUtf32(scalarArray[i + 1]);
                        }
                        else
                        {
                            m_sActiveText = "";
                            break;
                        }

                    }
                    else
                    {
                        // Small gap: the character and its gap stay in the piece list for
                        // optimizeString, and the next character becomes the piece being measured.
                        m_textArray.Add(m_sActiveText);
                        m_textArray.Add(fMove);                        
                        if (i < scalarArray.Length - 1)
                        {
                            m_sActiveText = char.ConvertFromUtf32(scalarArray[i + 1]);
                        }
                        else
                        {
                            m_sActiveText = "";
                            break;
                        }
                    }

                }
                // Template: whatever piece list is left is turned into a TJ array, shown, and the
                // text object closed.
                if (template != null)
                {
                    if (m_sActiveText.Length > 0)
                        m_textArray.Add(m_sActiveText);
                    optimizeString();

                    template.ShowText(m_buffer);
                    template.EndText();
                    m_buffer = new PdfTextArray();
                    m_textArray = new ArrayList();
                    m_sActiveText = "";
                    template.SetWordSpacing(0);
                    template.SetCharacterSpacing(0);
                    return;
                }
                else
                {
                    // Buffered path: the characters from the last break to the end become the
                    // run's text. Its pieces and gaps already sit in m_textArray, so writeText can
                    // emit them as one TJ array.
                    string remain = "";
                    for (int iAct = iActText; iAct < scalarArray.Length; iAct++)
                    {
                        remain += char.ConvertFromUtf32(scalarArray[iAct]);
                    }
                    sText = remain;
                    m_sTmpBuffer = sText;
                    writeText();
                }
            }
           
        }


        /// <summary>
        /// Set the horizontal scaling
        /// </summary>
        /// <param name="scaling">API-TwipsMode</param>
        public void SetHorizontalScaling(float scaling)
        {
            // Runs in both modes. The tracked state feeds optimizeString, DirectContent keeps
            // GetEffectiveStringWidth in step, and the recorded command reproduces the scaling on
            // replay.
            m_currentGState.setHorizontalScaling(scaling);
            DirectContent.SetHorizontalScaling(scaling);
            addToActiveCommands(new PDFSetHorizontalScalingCommand(scaling));
        }

        private void addToActiveCommands(PDFCommand command)
        {
            // Appends to the innermost open save level, or to the root list when none is open.
            m_ActiveDrawingCommands.Add(command);
        }

        /// <summary>
        /// Sets the text matrix
        /// </summary>
        /// <param name="a">a component</param>
        /// <param name="b">b component</param>
        /// <param name="c">c component</param>
        /// <param name="d">d component</param>
        /// <param name="x">x coordinate</param>
        /// <param name="y">y coordinate</param>
        public void SetTextMatrix(float a, float b, float c, float d, float x, float y)
        {
            if (m_bDisableOpt)
            {
                DirectContent.SetTextMatrix(a, b, c, d, x, y);
                return;
            }

            // A different matrix, by the Matrix type's != operator, ends the current run. After
            // the first ShowText, the pending text is flushed under the old matrix, and
            // m_bMatrixChanged tells the next ShowText to start afresh. Before any text, the
            // matrix is only stored.
            Matrix newMatrix = new Matrix(a, b, c, d, x, y);
            if (newMatrix != m_LastTextMatrix)
            {
                if (m_bInitialized)
                {
                    writeText();
                    m_bMatrixChanged = true;
                }
                //otherwise currentTextMatrix might be too used in the case of a created page
                m_LastTextMatrix = newMatrix;
            }
            
        }


        /// <summary>
        /// begin a text block
        /// </summary>
        public void BeginText()
        {
            // Any MoveTo waiting in the temporary list is dropped, since text follows instead of a
            // path. In buffered mode no BT is written here; writeText opens one when it first has
            // text to show.
            convertMoveToMoveText();
            if (m_bDisableOpt)
            {
                DirectContent.BeginText();
                return;
            }
        }


        /// <summary>
        /// end a text block
        /// </summary>
        public void EndText()
        {
            // In buffered mode ET is not written here; flushExisitingTextBuffer and
            // EndMarkedContentSequence close the text object instead.
            if (m_bDisableOpt)
            {
                DirectContent.EndText();
                return;
            }
        }

        /// <summary>
        /// save the current text position
        /// </summary>
        /// <param name="x">x-position</param>
        /// <param name="y">y-crop position</param>
        public void MoveText(float x, float y)
        {
            if (m_bDisableOpt)
            {
                DirectContent.MoveText(x, y);
                return;
            }
                    
            //save the initial move values
            if (m_FirstMove.X == -1)
            {
                // The first move after a flush fixes where the run starts; writeText turns it into
                // Td.
                m_FirstMove.X = x;
                m_fcurrentXPos = x;
            }
            if (m_FirstMove.Y == -1)
            {
                m_FirstMove.Y = y;
            }

            //check if y has changed
            if (m_LastMove.Y != y)
            {
                // A new baseline ends the run. The pending text is flushed, the run restarts at
                // (x, y), and ShowText is told to start a new piece list.
                m_LastMove.Y = y;
                if (m_bInitialized)
                {
                    //draw the text
                    writeText();
                    m_FirstMove.X = x;
                    m_FirstMove.Y = y;
                    m_fcurrentXPos = x;
                    m_bMoveYChanged = true;
                }
            }

            //check for x-changes
            if (m_LastMove.X != x)
            {
                // A horizontal move alone keeps the run; ShowText decides from the gap whether the
                // next piece joins it.
                m_LastMove.X = x;

                if (m_bInitialized)
                {
                    m_bMoveXChanged = true;
                }
            }
        }


        /// <summary>
        /// write the text with show text method and backup it for optimatiom
        /// </summary>
        /// <param name="text">text to be printed</param>
        public void ShowText(string text)
        {
            // Pending MoveTo commands are dropped before text.
            convertMoveToMoveText();
            if (m_bDisableOpt)
            {
                DirectContent.ShowText(text);
                
                return;
            }

            // The first text since construction or reset() only fills the buffers. m_bInitialized
            // then lets later matrix and move changes flush.
            if (m_bFirstText)
            {
                m_bFirstText = false;
                m_sActiveText = text;
                m_sTmpBuffer = text;
                m_bInitialized = true;
                return;
            }

            // SetTextMatrix already flushed the previous run, so this text opens a new run and
            // clears all move flags.
            if (m_bMatrixChanged)
            {
                m_sActiveText = text;
                m_sTmpBuffer = text;
                m_bMatrixChanged = false;
                m_bMoveYChanged = false;
                m_bMoveXChanged = false;
                return;
            }

            // MoveText already flushed on the Y change, so this text opens a new run.
            if (m_bMoveYChanged)
            {
                m_sActiveText = text;
                m_sTmpBuffer = text;
                m_bMoveYChanged = false;
                return;
            }

            if (m_bMoveXChanged)
            {
                //calculat the move between the last string and the current
                float dStringWidth = GetEffectiveStringWidth(m_sActiveText,false);
                // The expected start of the new piece is where the previous piece started plus its
                // width, and fMove is the distance to the actual move. For example, start 10 and
                // width 7 with a move to 17.4 give 0.4, which joins the run. A move to 20 gives 3
                // and starts a new run at 20. Negative gaps of any size join.
                float fCurrentPosition = dStringWidth + m_fcurrentXPos;
                float fMove = m_LastMove.X - fCurrentPosition;
                    
                if (dStringWidth == 0 || fMove > 1 )
                {
                    writeText();
                    m_FirstMove.X = m_LastMove.X;
                    m_FirstMove.Y = m_LastMove.Y;
                    m_sActiveText = text;

                }
                else
                {
                    // Joining: the previous piece and its gap go into m_textArray, and the new
                    // text becomes the piece being measured.
                    m_textArray.Add(m_sActiveText);
                    m_textArray.Add(fMove);
                    m_sActiveText = text;

                }
                // m_sTmpBuffer holds the whole run's text. After a flush, writeText had emptied
                // it, so it now holds just the new text.
                m_sTmpBuffer += text;
                m_fcurrentXPos = m_LastMove.X;
                m_bMoveXChanged = false;
            }
        }

   
        protected void reset() 
        {
            // Returns the text state to its initial values, including turning optimization back
            // on. The recorded command tree, the graphics state stack and the cached font are left
            // as they are. m_fCharSpacing becomes -1 here, unlike 0 at construction;
            // optimizeString sets it again before use.
            m_LastMove = new PointF(-1, -1);
            m_FirstMove = new PointF(-1, -1);
            m_fcurrentXPos = -1;
            m_LastTextMatrix = new Matrix();
            m_sActiveText = "";

            m_bMatrixChanged = false;
            m_bMoveYChanged = false;
            m_bMoveXChanged = false;
            m_bFirstText = true;
            m_textArray = new ArrayList();
            m_buffer = null;
            m_fCharSpacing = -1;
            m_bDisableOpt = false;
            m_bInitialized = false;
            m_sTmpBuffer = "";
        }

    
        /// <summary>
        /// write the text with show text method and backup it for optimatiom
        /// </summary>
        /// <param name="text">text to be printed</param>
        public void ShowText(PdfTextArray text)
        {
            if (m_bDisableOpt)
            {
                DirectContent.ShowText(text);
                return;
            }
            // A prebuilt TJ array bypasses the run buffers and is recorded as is. Pending text
            // from ShowText(string) is not flushed first.
            addToActiveCommands(new PDFShowTextCommand(text));
        }

        /// <summary>
        ///  sets the font and fontsize
        /// </summary>
        /// <param name="bf">the font</param>
        /// <param name="size">the font size</param>
        public void SetFontAndSize(BaseFont bf, float size)
        {
            // Snaps sizes within 0.1 of a whole number: 11.95 becomes 12, 12.05 becomes 12, and
            // 12.5 stays. For negative sizes the fraction is negative and always takes the second
            // branch, so -3.5 becomes -3.
            float main = (float)Math.Truncate(size);
            float sub = size - main;
            if (sub >= 0.9)
            {
                size = size - sub;
                size = size + 1;
            }
            else if(sub <= 0.1)
            {
                size = size - sub;
            }

            // Pending MoveTo commands are dropped, as for text.
            convertMoveToMoveText();
            if (m_bDisableOpt)
            {
                DirectContent.SetFontAndSize(bf, size);
                return;
            }

            // bEmptyfont forces the write after RestoreState or a page flush even when font and
            // size match. A real change flushes the run first, since one text-showing operation
            // uses one font. The change is also written to DirectContent so that width
            // measurements use the new font.
            if (m_LastBf != bf || m_fLastFontsize != size || bEmptyfont)
            {
                writeText();
                DirectContent.SetFontAndSize(bf, size);
                addToActiveCommands(new PDFSetFontAndSizeCommand(bf, size));
                m_LastBf = bf;
                m_fLastFontsize = size;
                bEmptyfont = false;
                m_currentGState.setFont(bf, size);
            }
        }

        /// <summary>
        /// end the optimization for a string and create the simplyfied representation for printing.
        /// <br />The simpleeified string is saved in m_buffer
        /// </summary>
        private void optimizeString()
        {
            // Turns m_textArray, a sequence of strings and float gaps, into m_buffer: a TJ array
            // plus derived m_fCharSpacing and m_fWordSpacing. It sets m_iNumBufferElements so
            // writeText can choose between the array and the plain string. Any exception, for
            // example a gap measured before any font was set so m_LastBf is null, is swallowed and
            // leaves m_buffer as far as it was built.
            try
            {
                Matrix textMatrix = m_LastTextMatrix * m_currentGState.getMatrix();
                // Gaps are divided by the font size below, and a size of 0 is treated as 1 so the
                // division stays finite.
                float factor = m_currentGState.FontSize;
                if (0 ==factor)
                    factor = 1;
                    
                float dMode = float.PositiveInfinity;

                ArrayList tmpText = new ArrayList();
                ArrayList deltas = new ArrayList();

                //create a new buffer for to the m_buffer for the new calculated ane simplefied text string
                m_buffer = new PdfTextArray();
                m_fCharSpacing = 0;
                m_iNumBufferElements = 0;
                bool bAfterSpace = false;
                string lastStr = "";

                // With several entries, the most common gap that does not follow a string ending
                // in a space becomes the character spacing. Gaps after spaces are left for the
                // word-spacing pass.
                if (m_textArray.Count != 1)
                {
                    foreach (object o in m_textArray)
                    {
                        if (!(o is string))
                        {
                            float currentValue = (float)o;
                            if (!bAfterSpace)
                                deltas.Add(currentValue);
                            continue;
                        }
                        else if (((string)o).EndsWith(" "))
                            bAfterSpace = true;
                        else
                            bAfterSpace = false;
                    }
                    dMode = findMode(deltas.ToArray());

                    // For example, gaps 0.25, 0.25 and 0.75 at size 10 give a findMode result of
                    // 0.25, so the character spacing is 0.025.
                    dMode = dMode / factor;

                    m_fCharSpacing = dMode;
                    string tmpStr = "";
                    // Adjacent strings are concatenated and each gap has the character spacing
                    // subtracted, so tmpText alternates merged pieces and remaining gaps.
                    foreach (object o in m_textArray)
                    {
                        if (!(o is string))
                        {
                            float currentValue = (float)o;
                            tmpText.Add(tmpStr);
                            tmpText.Add((currentValue - m_fCharSpacing));
                            tmpStr = "";
                            m_iNumBufferElements++;
                        }
                        else
                        {
                            tmpStr += o.ToString();
                           
                        }
                    }
                    if (tmpStr.Length > 0)
                    {
                        m_iNumBufferElements++;
                        tmpText.Add(tmpStr);
                    }
                }
                else
                {
                    // A single entry is copied as is and counts as one element.
                    foreach (object o in m_textArray)
                    {
                        tmpText.Add(o.ToString());
                        m_iNumBufferElements++;
                    }
                }
              
                float delta = 0;
                bAfterSpace = false;
                dMode = float.PositiveInfinity;
                // Counts are rebuilt from zero by the emit loops below, so only pieces followed by
                // a non-zero adjustment, and the trailing piece, are counted.
                m_iNumBufferElements = 0;
                ArrayList wordSpaceList = new ArrayList();

                // Gaps that follow a piece ending in a space are the candidates for word spacing.
                foreach (object o in tmpText)
                {
                    if (!(o is string))
                    {
                        float currentValue = (float)o;
                        if (bAfterSpace)
                        {
                            wordSpaceList.Add(currentValue);

                            if (currentValue < dMode)
                            {
                                dMode = currentValue;
                            }
                        }
                    }
                    else if (((string)o).EndsWith(" "))
                        bAfterSpace = true;
                    else
                        bAfterSpace = false;
                }

                m_fWordSpacing = -1;
                // findMode returns 0 for an empty list, so without such gaps the word spacing
                // comes out as 0 rather than staying -1.
                dMode = findMode(wordSpaceList.ToArray());

                dMode = (dMode / factor);


                //only calculate new spaces if we don't get negative words spaces            
                if (dMode < float.PositiveInfinity)
                {
                    // Word spacing applies only to gaps after a space-ending piece; other gaps get
                    // no word-spacing term.
                    bAfterSpace = false;
                    delta = dMode;
                    m_fWordSpacing = delta;
                    string tmpBeforeText = "";
                    foreach (object o in tmpText)
                    {
                        if (!(o is string))
                        {
                            float currentValue = (float)o;
                            if (!bAfterSpace)
                            {
                                delta = (float)0;
                            }

                            else
                            {
                                delta = (float)m_fWordSpacing;
                            }


                            // cw is the width of the whole preceding piece. The cw, Tc and Tw
                            // terms cancel inside getTJ, so the entry equals minus the gap times
                            // 1000 divided by the font size, truncated toward zero. A remaining
                            // gap of 0.5 at size 10 gives about -50.
                            float cw = (float)m_LastBf.GetWidthPoint(lastStr, m_currentGState.FontSize);
                            float tx = (currentValue + m_fCharSpacing + m_LastBf.GetWidthPoint(lastStr, m_currentGState.FontSize) + ((lastStr == " ") ? delta : 0f)) * m_currentGState.HorizontalScaling / 100;

                            int iDelta = (int)Math.Truncate(getTJ(cw, tx, m_currentGState.HorizontalScaling / 100, m_fCharSpacing, (lastStr == " ") ? delta : 0, factor));

                            // Template output uses the scaled gap directly as the entry.
                            if (m_isTemplate)
                                iDelta = (int) tx;
                            // A zero entry would shift nothing, so the piece is merged into the
                            // next one and no array element is spent on it.
                            if (iDelta != 0)
                            {
                                m_buffer.Add(tmpBeforeText);
                                m_buffer.Add((float)iDelta);
                                tmpBeforeText = "";
                                m_iNumBufferElements++;
                            }

                        }
                        else
                        {
                            tmpBeforeText += o.ToString();
                            lastStr = o.ToString();
                            if (tmpBeforeText.EndsWith(" "))
                                bAfterSpace = true;
                            else
                                bAfterSpace = false;
                        }
                    }

                    // The trailing piece, if any, closes the array and counts as one more element.
                    if (tmpBeforeText.Length > 0)
                    {
                        m_iNumBufferElements++;
                        m_buffer.Add(tmpBeforeText);
                    }
                }
                else
                {
                    // Branch without word spacing: the same emission as above with no word-spacing
                    // term, and without the template override.
                    delta = (float)0;
                    m_iNumBufferElements = 0;
                    string tmpBeforeText = "";
                    foreach (object o in tmpText)
                    {
                        if (!(o is string))
                        {
                            float currentValue = (float)o;

                            float cw = (float)m_LastBf.GetWidthPoint(lastStr, m_currentGState.FontSize);
                            float tx = (currentValue + m_fCharSpacing + m_LastBf.GetWidthPoint(lastStr, m_currentGState.FontSize) + ((lastStr == " ") ? delta : 0f)) * m_currentGState.HorizontalScaling / 100;

                            int iDelta = (int)Math.Truncate(getTJ(cw, tx, m_currentGState.HorizontalScaling / 100, m_fCharSpacing, (lastStr == " ") ? delta : 0, factor));

                            if (iDelta != 0)
                            {
                                m_buffer.Add(tmpBeforeText);
                                m_buffer.Add((float)iDelta);
                                tmpBeforeText = "";
                                m_iNumBufferElements++;
                            }
                        }
                        else
                        {
                            tmpBeforeText += o.ToString();
                            lastStr = o.ToString();
                        }
                    }

                    if (tmpBeforeText.Length > 0)
                    {
                        m_iNumBufferElements++;
                        m_buffer.Add(tmpBeforeText);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Write text to the buffer
        /// </summary>
        protected void writeText()
        {
            
            //if empty do not write it
            if (0 != m_sTmpBuffer.Length)
            {
                // Only one BT is kept open at a time. The matching ET is written by
                // flushExisitingTextBuffer or EndMarkedContentSequence. Without optimisation the
                // caller's BeginText has already written BT, and its EndText closes it.
                if (!m_bTextOpen && !m_bDisableOpt)
                {
                    DirectContent.BeginText();
                    addToActiveCommands(new PDFBeginTextCommand());
                    m_bTextOpen = true;
                    m_bWriteMatrixForBeginText = true;
                }
                // The last measured piece joins the list before optimizeString; otherwise the
                // final characters would be missing from the TJ array.
                if (m_sActiveText.Length > 0)
                    m_textArray.Add(m_sActiveText);
                optimizeString();

                //only write the text matrix if the last text printet is not 
                //apropriate
                PointF mP;

                //always save the newTextMatrix
                //print the matrix if this is the 
                //after a new BT command
                if (m_bWriteMatrixForBeginText || m_LastPrintedMatrix != m_LastTextMatrix)
                {
                    //write the new calculated matrix
                    DirectContent.SetTextMatrix(m_LastTextMatrix[0,0], m_LastTextMatrix[0,1], m_LastTextMatrix[1,0], m_LastTextMatrix[1,1], m_LastTextMatrix[2,0], m_LastTextMatrix[2,1]);
                    // Every operator written to DirectContent here is also recorded, because
                    // flushGraphicsBuffer resets DirectContent and replays only the recorded
                    // commands. After a fresh BT or a matrix change, the full Tm is written and
                    // the run's first move becomes a Td relative to it.
                    addToActiveCommands(new PDFSetTextMatrixCommand(m_LastTextMatrix[0, 0], m_LastTextMatrix[0, 1], m_LastTextMatrix[1, 0], m_LastTextMatrix[1, 1], m_LastTextMatrix[2, 0], m_LastTextMatrix[2, 1]));
                    //use TD for the new position
                    mP = new PointF(m_FirstMove.X, m_FirstMove.Y);

                    m_bWriteMatrixForBeginText = false;
                }
                else
                {
                    // Same matrix as the last shown run: only the offset from the last printed
                    // move is written. The two translations compose to FirstMove minus
                    // LastPrintedMove, so going from (10,700) to (10,686) gives Td 0 -14.
                    Matrix m = new Matrix(1, 0, 0, 1, -1 * m_LastPrintedMove.X, -1 * m_LastPrintedMove.Y);
                    Matrix m2 = new Matrix(1, 0, 0, 1, m_FirstMove.X, m_FirstMove.Y);
                    Matrix x = m * m2;

                    mP = new PointF((float)x[2,0], (float)x[2,1]);
                }
            
                // The run's derived spacing is set before each show. A word spacing of -1 means
                // none was derived, and 0 is written instead.
                DirectContent.SetCharacterSpacing(m_fCharSpacing);
                addToActiveCommands(new PDFSetCharacterSpacingCommand(m_fCharSpacing));
                if (m_fWordSpacing != -1)
                {
                    DirectContent.SetWordSpacing(m_fWordSpacing);
                    addToActiveCommands(new PDFSetWordSpacingCommand(m_fWordSpacing));
                }
                else
                {
                    DirectContent.SetWordSpacing(0);
                    addToActiveCommands(new PDFSetWordSpacingCommand(0));
                }
                
                // A zero offset writes no Td.
                if (mP.X != 0 || mP.Y != 0)
                {
                    DirectContent.MoveText(mP.X, mP.Y);
                    addToActiveCommands(new PDFMoveTextCommand(mP.X,mP.Y));

                }

                // More than one element means adjustments survived optimization, so the TJ array
                // is shown. Otherwise the run's whole text is shown as a plain string.
                if (m_iNumBufferElements > 1)
                {
                    DirectContent.ShowText(m_buffer);
                    addToActiveCommands(new PDFShowTextCommand(m_buffer));
                }
                else
                {
                    DirectContent.ShowText(m_sTmpBuffer);
                    addToActiveCommands(new PDFShowTextCommand(m_sTmpBuffer));
                }

                // Kept so the next run can be positioned relative to this one.
                m_LastPrintedMatrix = m_LastTextMatrix;
                m_LastPrintedMove = m_FirstMove;
            }
            // The run state is cleared whether or not anything was written, so a call with an
            // empty run also discards the pieces and moves collected so far.
            m_textArray = null;
            m_textArray = new ArrayList();

            m_sTmpBuffer = "";
            m_sActiveText = "";
            m_FirstMove = new PointF(-1,-1);
            
            m_fcurrentXPos = -1;

            //reset all moving flags
            m_bMoveXChanged = false;
            m_bMoveYChanged = false;
            // DirectContent's spacing goes back to 0 without recording commands. Later
            // GetEffectiveStringWidth calls, which include the content's character and word
            // spacing, then measure plain widths.
            DirectContent.SetCharacterSpacing(0);
            DirectContent.SetWordSpacing(0);
        }

        /// <summary>
        /// Begin a marked content section
        /// </summary>
        /// <param name="struc">the structure value</param>
        /// <param name="rect">the content rect</param>
        public void BeginMarkedContentSequence(RectangleF rect, PdfStructureElement struc, int id, bool bLeaveEmpty)
        {
            // Buffered: pending text is flushed so that it stays outside the new sequence, and the
            // begin command is recorded with id scaled by 1000.
            if (!m_bDisableOpt)
            {
                if (m_sActiveText.Length > 0)
                    writeText();

                addToActiveCommands(new PDFBeginMarkedContentCommand(rect, struc, id * 1000, bLeaveEmpty));
                return;
            }
            // Without optimization the BDC goes straight to DirectContent, and rect, id and
            // bLeaveEmpty are not used.
            DirectContent.BeginMarkedContentSequence(struc);
        }


        /// <summary>
        /// Begins a marked content sequence for artifacts
        /// (type/sutbtype can be left empty
        /// </summary>
        public void BeginArtifact(RectangleF rect, String type, String subType, int id)
        {
            // The property dictionary is built only for a non-empty type, with Subtype added only
            // when that is given too; otherwise the artifact has no properties. The sequence is
            // marked inline and goes through the five-argument overload.
            ExtendedPdfDictionary tmpDict = null;
            if (type != null && type.Length != 0)
            {
                tmpDict = new ExtendedPdfDictionary();
                tmpDict.Put(PdfName.TYPE, new PdfName(type));

                if (subType != null && subType.Length != 0)
                {
                    tmpDict.Put(PdfName.Subtype, new PdfName(subType));
                }

            }

            BeginMarkedContentSequence(rect, new PdfName("Artifact"), tmpDict, true, id);
        }

        /// <summary>
        /// Begin a marked content section
        /// </summary>
        /// <param name="struc">the structure value</param>
        /// <param name="rect">the content rect</param>
        public void BeginMarkedContentSequence(RectangleF rect, PdfName tag, int id)
        {
            if (m_bDisableOpt)
            {
                DirectContent.BeginMarkedContentSequence(tag);
                return;
            }

            if (m_sActiveText.Length > 0)
                writeText();

            // Same flush-then-record pattern as the other overloads, with id scaled by 1000.
            addToActiveCommands(new PDFBeginMarkedContentCommand(rect, tag, id * 1000));


        }


        /// <summary>
        /// Begin a marked content section
        /// </summary>
        /// <param name="struc">the structure value</param>
        /// <param name="rect">the content rect</param>
        public void BeginMarkedContentSequence(RectangleF rect, PdfName tag, PdfDictionary property, bool inline, int id)
        {
            if (m_bDisableOpt)
            {
                DirectContent.BeginMarkedContentSequence(tag, property, inline);
                return;
            }

            if (m_sActiveText.Length > 0)
                writeText();

            // Records the property dictionary and the inline flag with the begin command; the last
            // argument is passed as false.
            addToActiveCommands(new PDFBeginMarkedContentCommand(rect, tag, property, inline, id * 1000, false));
        }

        /// <summary>
        /// add the buffered move commands to the active commands
        /// </summary>
        protected void addBufferedCommands()
        {
            // Moves waiting from MoveTo join the path only when a path or paint call arrives, and
            // most such calls call this first.
            foreach (PDFCommand command in m_TempCommandList)
            {
                addToActiveCommands(command);
            }

            m_TempCommandList.Clear();


        }

        /// <summary>
        /// discards the buffered move commands
        /// </summary>
        protected void convertMoveToMoveText()
        {
            // Called before text operations, so a MoveTo followed by text instead of a path never
            // reaches the command list.
            m_TempCommandList.Clear();
        }


        /// <summary>
        /// restore the current graphics state
        /// </summary>
        public void RestoreState()
        {
            if (m_bDisableOpt)
            {
                DirectContent.RestoreState();
                return;
            }

            // Text is closed first, since PDF does not allow a restore inside a text object.
            flushExisitingTextBuffer();

            // With no open save level, nothing is written or recorded.
            if (m_GraphicalStates.Count > 0)
            {
                DirectContent.RestoreState();
                // The restore is recorded in the nested list opened by the matching SaveState, so
                // each nested list runs from its save to its restore before the parent becomes
                // active again.
                addToActiveCommands(new PDFRestoreStateCommand());
                m_currentGState = m_GraphicalStates.Pop() as BuffGState;

                if (m_DrawingCommandsStack.Count > 0)
                {
                    m_ActiveDrawingCommands = m_DrawingCommandsStack.Pop() as ArrayList;
                }
            }
            // The restored state may carry a different font, so the next SetFontAndSize writes
            // again.
            bEmptyfont = true;
        }

        /// <summary>
        /// save the current graphics state
        /// </summary>
        public void SaveState()
        {
            if (m_bDisableOpt)
            {
                DirectContent.SaveState();
                return;
            }
            // Text is closed for the same reason as in RestoreState.
            flushExisitingTextBuffer();
            DirectContent.SaveState();
            ArrayList command;
            if (m_ActiveDrawingCommands != null)
            {
                m_DrawingCommandsStack.Push(m_ActiveDrawingCommands);
                command = m_ActiveDrawingCommands;
            }
            else
            {
                m_DrawingCommandsStack.Push(m_DrawingCommands);
                command = m_DrawingCommands;
            }
            // Opens a nested list for the new level. It starts with the save command, is added as
            // one item to the parent list, and then becomes the active list. The state copy lets
            // RestoreState return to the values in effect here.
            m_ActiveDrawingCommands = new ArrayList();
            addToActiveCommands(new PDFSaveStateCommand());
            command.Add(m_ActiveDrawingCommands);
            m_GraphicalStates.Push(new BuffGState(m_currentGState));
        }


        /// <summary>
        /// Finish the current marked content sequence
        /// </summary>
        public void EndMarkedContentSequence()
        {
            if (m_bDisableOpt)
            {
                DirectContent.EndMarkedContentSequence();
                return;
            }
            if (m_sActiveText.Length > 0)
            {
                writeText();
            }

            // ET comes before EMC, so the text object ends inside the sequence it began in.
            if (m_bTextOpen)
            {
                DirectContent.EndText();
                addToActiveCommands(new PDFEndTextCommand());
                m_bTextOpen = false;
            }

            addToActiveCommands(new PDFEndMarkedContentCommand());
        }

        /// <summary>
        /// Get the effective width of a string
        /// </summary>
        public float GetEffectiveStringWidth(string text, bool kerned)
        {
            // Measures with DirectContent's current font, spacing and horizontal scaling, which
            // the buffered methods keep in step for this purpose.
            return DirectContent.GetEffectiveStringWidth(text, kerned);
        }

        /// <summary>
        /// set the new characterpspacing at the current graphics state
        /// </summary>
        /// <param name="value"></param>
        public void SetCharacterSpacing(float value)
        {
            // Writes to DirectContent only, without a recorded command. In buffered mode,
            // optimizeString replaces the field the next time it runs.
            m_fCharSpacing = value;
            
            DirectContent.SetCharacterSpacing(m_fCharSpacing);
        }

        /// <summary>
        /// Get current chracter spacing
        /// </summary>
        public float CharacterSpacing
        {
            get
            {
                // Returns DirectContent's value, which writeText sets back to 0 after each run,
                // not the derived m_fCharSpacing.
                return DirectContent.CharacterSpacing;
            }
        }


        /// <summary>
        /// flush the current sring buffer if there's one available
        /// </summary>
        public void flushExisitingTextBuffer()
        {
            // PDF allows no path or state operators inside BT...ET, so graphics methods call this
            // first. It writes any pending run, records the ET and marks the text object as
            // closed.
            if (!m_bDisableOpt)
            {
                if (m_sActiveText.Length > 0)
                    writeText();

                if (m_bTextOpen)
                {
                    DirectContent.EndText();
                    addToActiveCommands(new PDFEndTextCommand());
                    m_bTextOpen = false;
                    m_bWriteMatrixForBeginText = false;
                }
            }
        }



        public virtual void AddImage(iTextSharp.text.Image image, float a, float b, float c, float d, float e, float f)
        {
            //for the AGG Background Image we need to destroy the list, since the images content will be part
            //of the final graphics in every case
            addBufferedCommands();
            flushExisitingTextBuffer();
            // The image is drawn to DirectContent in both modes; buffered mode also records it for
            // the replay.
            DirectContent.AddImage(image, a, b, c, d, e, f);
            if (m_bDisableOpt)
                return;
            addToActiveCommands(new PDFAddImageCommand(image, a, b, c, d, e, f));
        }

        /// <summary>
        /// Sets the clipping region
        /// </summary>
        public virtual void SetClippingRegion(float top, float left, float width, float height)
        {
            // Without optimization nothing is written at all. The recorded marker lets
            // handleClipping end earlier clipping levels.
            if (m_bDisableOpt)
                return;

            addToActiveCommands(new PDFClipRegionMarker(top, left, width, height));
        }
        /// <summary>
        /// Start performing clipping on the following path
        /// (Painting functions finish)
        /// </summary>
        public virtual void BeginClipping()
        {
            // handleClipping opens an extra save level in front of each of these markers.
            if (m_bDisableOpt)
                return;
            addToActiveCommands(new PDFBeginClipCommand());
        }

        /// <summary>
        /// Concatenate CTM
        /// </summary>
        public void ConcatCTM(float a, float b, float c, float d, float e, float f)
        {
            // The CTM is tracked in both modes, so optimizeString and the state snapshots taken by
            // SaveState see it.
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.ConcatCtm(a, b, c, d, e, f);
            }
            else
            {
                addToActiveCommands(new PDFConcatCTMCommand(a, b, c, d, e, f));
            }
            // The tracked matrix is updated after the command is written or recorded.
            m_currentGState.appendMatrix(new Matrix(a, b, c, d, e, f));
        }
        /// <summary>
        /// </summary>
        public void Arc(float x1, float y1, float x2, float y2, float startAng, float extent)
        {
            // Like the other path and paint calls: pending moves join first, then text is closed,
            // then the command is passed through or recorded.
            addBufferedCommands();
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.Arc(x1, y1, x2, y2, startAng, extent);
                return;
            }
            addToActiveCommands(new PDFArcCommand(x1, y1, x2, y2, startAng, extent));
        }



        /// <summary>
        /// </summary>
        public void MoveTo(float x, float y, float textX, float textY)
        {
             
            // textX and textY are kept only in the recorded command; without optimization the move
            // goes straight out with x and y.
            if (m_bDisableOpt)
            {
                GraphicsContent.MoveTo(x, y);
                return;
            }
            // Held back in the temporary list until a path call keeps it or a text call drops it.
            m_TempCommandList.Add(new PDFMoveCommand(x, y, textX,textY));
        }

        /// <summary>
        /// </summary>
        public void Clip()
        {
            addBufferedCommands();
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.Clip();
                return;
            }
            addToActiveCommands(new PDFCommandClip());
        }


        /// <summary>
        /// 
        /// </summary>
        public void SetColorStroke(iTextSharp.text.BaseColor color)
        {
            addBufferedCommands();
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.SetColorStroke(color);
                return;
            }
            addToActiveCommands(new PDFCommandSetColorStroke(color));
        }

        /// <summary>
        /// 
        /// </summary>
        public void ClosePathStroke()
        {
            addBufferedCommands();
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.ClosePathStroke();
                return;
            }
            addToActiveCommands(new PDFCommandClosePathStroke());
        }

        /// <summary>
        /// 
        /// </summary>
        public void ClosePath()
        {
            addBufferedCommands();
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.ClosePath();
                return;
            }
            addToActiveCommands(new PDFClosePathCommand());
        }

        /// <summary>
        /// 
        /// </summary>
        public void CurveTo(float x1, float y1, float x2, float y2, float x3, float y3)
        {
            addBufferedCommands();
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.CurveTo(x1, y1, x2, y2, x3, y3);
                return;
            }
            addToActiveCommands(new PDFCurveToCommand(x1, y1, x2, y2, x3, y3));
        }
        
        /// <summary>
        /// 
        /// </summary>
        public void CurveTo(float x1, float y1, float x2, float y2)
        {
            addBufferedCommands();
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.CurveTo(x1, y1, x2, y2);
                return;
            }
            addToActiveCommands(new PDFCurveToCommand(x1, y1, x2, y2));
        }
        

        /// <summary>
        /// 
        /// </summary>
        public void EoClip()
        {
            addBufferedCommands();
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.EoClip();
                return;
            }
            addToActiveCommands(new PDFEoClipCommand());
        }

        /// <summary>
        /// 
        /// </summary>
        public void EoFill()
        {
            addBufferedCommands();
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.EoFill();
                return;
            }
            addToActiveCommands(new PDFEoFillCommand());
        }


        /// <summary>
        /// 
        /// </summary>
        public void Fill()
        {
            addBufferedCommands();
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.Fill();
                return;
            }
            addToActiveCommands(new PDFFillCommand());
        }

        /// <summary>
        /// 
        /// </summary>
        public void SetRGBColorFill(int red, int green, int blue)
        {
            addBufferedCommands();
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.SetRgbColorFill(red, green, blue);
                return;
            }
            // findLastMoveOrBeginText returns the list's count, so the insert appends at the end.
            // The colour is also written to DirectContent.
            int index = findLastMoveOrBeginText(m_ActiveDrawingCommands);

            m_ActiveDrawingCommands.Insert(index, new PDFRGBFillCommand(red, green, blue));
            DirectContent.SetRgbColorFill(red, green, blue);
        }

        /// <summary>
        /// 
        /// </summary>
        public virtual void SetRGBColorStroke(int red, int green, int blue)
        {
            addBufferedCommands();
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.SetRgbColorStroke(red, green, blue);
                return;
            }
            // Recorded and also written to DirectContent, which flushGraphicsBuffer resets before
            // replaying.
            addToActiveCommands(new PDFRGBStrokeCommand(red, green, blue));
            DirectContent.SetRgbColorStroke(red, green, blue);
        }

        /// <summary>
        /// 
        /// </summary>
        public virtual void SetColorFill(iTextSharp.text.BaseColor value)
        {
            addBufferedCommands();
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.SetColorFill(value);
                return;
            }

            int index = findLastMoveOrBeginText(m_ActiveDrawingCommands);

            m_ActiveDrawingCommands.Insert(index, new PDFSetColorFillCommand(value));
            DirectContent.SetColorFill(value);
        }


        /// <summary>
        /// 
        /// </summary>
        public void SetPdfGState(PdfGState value)
        {
            addBufferedCommands();
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.SetGState(value);
                return;
            }
            addToActiveCommands(new PDFSetGState(value));
        }

        /// <summary>
        /// 
        /// </summary>
        public void SetLineCap(int value)
        {
            addBufferedCommands();
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.SetLineCap(value);
                return;
            }
            addToActiveCommands(new PDFSetLineCapCommand(value));
        }


        /// <summary>
        /// 
        /// </summary>
        public void SetLineJoin(int value)
        {
            addBufferedCommands();
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.SetLineJoin(value);
                return;
            }
            addToActiveCommands(new PDFSetLineJoinCommand(value));
        }



        /// <summary>
        /// 
        /// </summary>
        public void SetLineWidth(float value)
        {
            addBufferedCommands();
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.SetLineWidth(value);
                return;
            }
            addToActiveCommands(new PDFSetLineWidthCommand(value));
        }

        /// <summary>
        /// Set the current Miter limit
        /// </summary>
        public void SetMiterLimit(float value)
        {
            addBufferedCommands();
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.SetMiterLimit(value);
                return;
            }
            addToActiveCommands(new PDFSetMiterLimitCommand(value));
        }

        /// <summary>
        /// 
        /// </summary>
        public void SetLineDash(float[] array, float phase)
        {
            addBufferedCommands();
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.SetLineDash(array, phase);
                return;
            }
            addToActiveCommands(new PDFSetLineDashCommand(array, phase));
        }


        /// <summary>
        /// 
        /// </summary>
        public void SetLineDash(float unitsOn, float phase)
        {
            addBufferedCommands();
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.SetLineDash(unitsOn, phase);
                return;
            }
            addToActiveCommands(new PDFSetLineDashCommand(unitsOn, phase));
        }



        /// <summary>
        /// 
        /// </summary>
        public void SetLineDash(float unitsOn, float unitsOff, float phase)
        {
            addBufferedCommands();
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.SetLineDash(unitsOn, unitsOff, phase);
                return;
            }
            addToActiveCommands(new PDFSetLineDashCommand(unitsOn, unitsOff, phase));
        }

        public void SetLineDash(float value)
        {
            addBufferedCommands();
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.SetLineDash(value);
                return;
            }
            addToActiveCommands(new PDFSetLineDashCommand(value));
        }
        /// <summary>
        /// 
        /// </summary>
        public void NewPath()
        {
            // Unlike most path calls, this one does not pull in buffered moves; they stay in the
            // temporary list for the next call.
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.NewPath();
                return;
            }
            addToActiveCommands(new PDFNewPathCommand());
        }


        /// <summary>
        /// 
        /// </summary>
        public void ClosePathFillStroke()
        {
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.ClosePathFillStroke();
                return;
            }
            addToActiveCommands(new PDFClosePathFillStrokeCommand());
        }


        /// <summary>
        /// 
        /// </summary>
        public void SetTextRenderingMode(int value)
        {
            // Text is not flushed here. The pending run is recorded later, after this command, so
            // the mode also applies to it on replay.
            if (m_bDisableOpt)
            {
                GraphicsContent.SetTextRenderingMode(value);
                return;
            }
            addToActiveCommands(new PDFSetTextRenderingModeCommand(value));
        }

        /// <summary>
        ///  
        /// </summary>
        public void RoundRectangle(float x, float y, float w, float h, float r)
        {
            addBufferedCommands();
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.RoundRectangle(x, y, w, h, r);
                return;
            }
            addToActiveCommands(new PDFRoundRectangleCommand(x, y, w, h, r));
        }


        /// <summary>
        /// 
        /// </summary>
        public void LineTo(float x, float y)
        {
            addBufferedCommands();
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.LineTo(x, y);
                return;
            }
            addToActiveCommands(new PDFLineToCommand(x, y));
        }

        /// <summary>
        /// 
        /// </summary>
        public void Rectangle(float x, float y, float w, float h)
        {
            addBufferedCommands();
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.Rectangle(x, y, w, h);
                return;
            }

            addToActiveCommands(new PDFRectangleCommand(x, y, w, h));
        }



        /// <summary>
        /// 
        /// </summary>
        public void SetGrayFill(float value)
        {
            addBufferedCommands();
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.SetGrayFill(value);
                return;
            }
            addToActiveCommands(new PDFSetGrayFillCommand(value));
        }

        /// <summary>
        /// 
        /// </summary>
        public void Stroke()
        {
            addBufferedCommands();
            flushExisitingTextBuffer();
            if (m_bDisableOpt)
            {
                GraphicsContent.Stroke();
                return;
            }
            addToActiveCommands(new PDFStrokeCommand());
        }

        public PdfContentByte GraphicsContent
        {
            get {
                // The same object as DirectContent, used by the pass-through branches of the path
                // calls.
                return DirectContent;    
            }
        }

        /// <summary>
        /// Optimize the buffered graphicscommands. At the end all buffered commands will be written
        /// to the pdf stream
        /// </summary>
        public void flushGraphicsBuffer()
        {
            // Moves still waiting are added to the command list before anything else.
            addBufferedCommands();
            if (m_bDisableOpt)
            {
                return;
            }

            // Saves still open at the end of the page are restored, so the page's commands
            // balance and no nested list stays active for the next page.
            while (m_GraphicalStates.Count > 0)
                RestoreState();
            // DirectContent received the text, font and colour operators written while buffering.
            // Reset clears them, so the replay of the recorded commands is the only content.
            DirectContent.Reset();
            // Save levels that paint nothing are pruned first.
            optimizeGraphicsBuffer(ref m_DrawingCommands);

            if (m_DrawingCommands.Count > 0)
            {
                // Both counters start at zero, because getSaveRestore adds to them across the
                // whole tree.
                int iSave = 0;
                int iRestore = 0;
                // The buffered commands are replayed only when saves and restores balance.
                if (getSaveRestore(m_DrawingCommands, ref iSave, ref iRestore))
                {
                    seperateCommands(ref m_DrawingCommands);

                    ExecuteGraphicsCommands(ref m_DrawingCommands);
                }
            }
            // Font and graphics state start fresh for the next page.
            bEmptyfont = true;
            m_GraphicalStates.Clear();
            m_currentGState = new BuffGState();
        }

        /// <summary>
        /// Executes the graphic commands in the given arraylist
        /// </summary>
        /// <param name="drawingCommands">list of commands to execute</param>
        public void ExecuteGraphicsCommands(ref ArrayList drawingCommands)
        {
            // Replays in order, and a nested list is replayed in place by recursion. An exception
            // from one command is swallowed so the rest still run; only AccessViolationException
            // is logged.
            foreach (object o in drawingCommands)
            {
                //PDFCommand one is a pdfcommand
                PDFCommand command = o as PDFCommand;

                try
                {
                    if (command != null)
                    {
                        command.Execute();
                    }
                    else
                    {
                        ArrayList innerList = o as ArrayList;

                        //nested command list
                        if (innerList != null)
                        {
                            ExecuteGraphicsCommands(ref innerList);
                        }

                    }
                }

                //possible when no to Gdiplus printing is performed
                catch (System.Exception ex)
                {
                    if (ex is System.AccessViolationException)
                    {
                        ErrorLogger.LogException(ex);
                    }
                }
                // After replay, each container releases its GDI resources, and any failure there
                // is ignored.
                PDFContainerCommand containerCommand = o as PDFContainerCommand;

                if (containerCommand != null)
                {
                    try
                    {
                        containerCommand.ReleaseGdiResources();
                    }
                    catch
                    {
                        //just to be save (there are case where the Resources are still used
                    }
                }
            }
            // The list is emptied once everything has been replayed.
            drawingCommands.Clear();
        }

        /// <summary>
        /// Get the number of save and restore states available
        /// </summary>
        /// <param name="drawingCommands">The drawingcommands</param>
        /// <param name="iSave">the number of save commands so far</param>
        /// <param name="iRestore">the number of restore commands so far</param>
        /// <returns></returns>
        public bool getSaveRestore(ArrayList drawingCommands, ref int iSave, ref int iRestore)
        {

            // Counters accumulate across the recursion, so the result compares totals for the
            // whole tree: [save, [save, restore], restore] gives 2 and 2 and returns true. The
            // nested calls' own results are ignored.
            foreach (object o in drawingCommands)
            {
                ArrayList currList = o as ArrayList;
                if (currList != null)
                {
                    getSaveRestore(currList, ref iSave, ref iRestore);
                }
                else if (o is PDFSaveStateCommand)
                {
                    iSave++;
                }
                else if (o is PDFRestoreStateCommand)
                {
                    iRestore++;
                }
            }
            if (iSave == iRestore)
                return true;
            return false;
        }

        /// <summary>
        /// try to optimize the buffered graphics commands (remove all unusable save and restore commands)
        /// </summary>
        /// <param name="drawingCommands">graphics commands in this container can be others or restore commands</param>
        public void optimizeGraphicsBuffer(ref ArrayList drawingCommands)
        {
            //determine if text is printed - from removig all or nothing
            bool bTextFlag = false;
            bool bListContainsReflowElements = false;

            // Nested lists are pruned first. A level counts as painting when it holds a text or
            // line-painting command, or a nested list that still has items after pruning.
            foreach (object o in drawingCommands)
            {
                //check if there's a nested array
                ArrayList arr = o as ArrayList;
                if (arr != null)
                {
                    //go into the nested arrays
                    optimizeGraphicsBuffer(ref arr);
                    bListContainsReflowElements |= arr.Count > 0;
                    continue;
                }

                //check if something can be drawn
                else if (o is PDFTextCommand)
                {
                    bTextFlag = true;
                    continue;
                }
                else if (o is PDFLinePaintingCommand)
                {
                    bTextFlag = true;
                    continue;
                }

            }

            //the reverse array list for the removing
            ArrayList arReversedCommandsDecimated = new ArrayList();
            

            //generate a new drawing commands array with removed array list on the first level
            foreach (object o in drawingCommands)
            {
                // The rebuilt list drops nested lists that pruning emptied.
                ArrayList alTmpCommands = o as ArrayList;
                if (alTmpCommands != null)
                {
                    //avoid adding empty arrays
                    if (alTmpCommands.Count > 0)
                        arReversedCommandsDecimated.Add(alTmpCommands);
                }
                //non array entries will be added
                else
                {
                    arReversedCommandsDecimated.Add(o);
                }
            }

            //If nothing will be plottet or there's not content for the reflow
            //we need to cleare the complete buffer
            if (!bTextFlag && !bListContainsReflowElements)
            {


                //fetch save and restore states
                int i = 0;
                // A level that paints nothing is emptied only when its saves and restores balance
                // and there is at least one. For example, a nested list [save, colour, restore] is
                // cleared here and then dropped by its parent. An unbalanced or save-free list
                // keeps its items.
                int j = 0;
                if (!getSaveRestore(drawingCommands, ref i, ref j))
                    return;

                //no need to add something
                if (i == j && i == 0)
                    return;

                drawingCommands.Clear();
                return;
               }

            // A painting level keeps everything except its emptied nested lists.
            drawingCommands.Clear();
            drawingCommands.AddRange(arReversedCommandsDecimated);
        }

        /// <summary>
        /// find the insert position for commands in the current context
        /// </summary>
        /// <returns>the number of commands in the current drawing command list</returns>
        protected int findLastMoveOrBeginText(ArrayList drawingList)
        {
            // Counts every item, so the result equals drawingList.Count and callers insert at the
            // end.
            int index = 0;
            foreach (object o in drawingList)
            {
                index++;
            }

            return index;

        }

        /// <summary>
        /// Moves all End Marked Content Commands after one or more RestoreCommands
        /// since no content will be printed using this commands no resulting differences
        /// might be introduced. Since the RestoreState command is part of the restore state
        /// and the End marked content is not linked to it the position in the output file might
        /// be different
        /// </summary>
        /// <param name="drawingCommands">The drawing commands in the current context</param>
        protected void moveEndContainersAfterRestore(ref ArrayList drawingCommands)
        {
           // Expects a flat list, since the foreach casts each item to PDFCommand. An
           // end-marked-content command followed by restores, with no painting between, is moved
           // behind them: [begin, text, end, restore] becomes [begin, text, restore, end].
           // iLastEMC is the end command's index in savedCommands, so several restores in a row
           // push it further back. A line or text command cancels the move.
           ArrayList savedCommands = new ArrayList();
           int iLastEMC = -1;
           int i = 0;
           PDFEndMarkedContentCommand endMarkedCommand = null;
           foreach (PDFCommand command in drawingCommands)
           {
               PDFEndMarkedContentCommand currEndMarkedContentCommand = command as PDFEndMarkedContentCommand;
               PDFTextCommand text = command as PDFTextCommand;
               PDFLinePaintingCommand lineCommand = command as PDFLinePaintingCommand;
               PDFSetFontAndSizeCommand setFont = command as PDFSetFontAndSizeCommand;
               //
               if (currEndMarkedContentCommand != null)
               {
                   iLastEMC = i;
                   endMarkedCommand = currEndMarkedContentCommand;
               }
               i++;

               PDFRestoreStateCommand restoreCommand = command as PDFRestoreStateCommand;

               //
               if (restoreCommand != null)
               {
                   //restore but have no EMC till now
                   if (iLastEMC == -1)
                   {
                       savedCommands.Add(command);
                       continue;
                   }

                   //remvove possible last Restore command and add them in the same order to be sure they're same as EMC
                   savedCommands.RemoveAt(iLastEMC);
                   savedCommands.Add(restoreCommand);
                   savedCommands.Add(endMarkedCommand);

                   //set reset values
                   iLastEMC = savedCommands.Count - 1;
                   i = savedCommands.Count;
                   continue;
               }

               //cancle this if a graphicscommand was spotted
               if (iLastEMC > -1)
               {
                   //if another paint or text command
                   if (lineCommand != null || (text != null && setFont == null && currEndMarkedContentCommand==null))
                   {
                       iLastEMC = -1;
                   }
               }

               //add to the dest list
               savedCommands.Add(command);

           }

           drawingCommands.Clear();
           drawingCommands.AddRange(savedCommands);
        }

        protected void moveBeginContainersBeforeSave(ref ArrayList drawingCommands)
        {
            // Mirror of the method above, also on a flat list. A begin-marked-content command is
            // moved in front of the first save seen since the last move, provided no line or text
            // command came between: [save, cm, begin] becomes [begin, save, cm]. Each input
            // command is added once, so iFirstSC stays a valid index into savedCommands.
            ArrayList savedCommands = new ArrayList();
            int iFirstSC = -1;
            int i = 0;
            foreach (PDFCommand command in drawingCommands)
            {
                PDFSaveStateCommand currStartContainerCommand = command as PDFSaveStateCommand;
                PDFTextCommand text = command as PDFTextCommand;
                PDFLinePaintingCommand lineCommand = command as PDFLinePaintingCommand;
                PDFSetFontAndSizeCommand setFont = command as PDFSetFontAndSizeCommand;

                if (currStartContainerCommand != null && iFirstSC == -1)
                {
                    iFirstSC = i;
                }

                i++;

                //if another container remove all commands before
                if ((command as PDFBeginMarkedContentCommand) != null)
                {
                    //no save layer since last call
                    if (iFirstSC == -1)
                    {
                        savedCommands.Add(command);
                    }
                    else
                    {
                        savedCommands.Insert(iFirstSC, command);
                        iFirstSC = -1;

                    }
                    continue;
                }

                //cancel this if a graphicscommand was spotted
                if (iFirstSC > -1)
                {
                    //if another paint or text command
                        if (lineCommand != null || (text != null && setFont == null))
                        {
                            iFirstSC = -1;
                        }
                }

                //add to the dest list
                savedCommands.Add(command);
                
            }
            drawingCommands.Clear();
            drawingCommands.AddRange(savedCommands);
        }

        /// <summary>
        /// Look for drawing commands outside containers and put them into containers
        /// </summary>
        /// <param name="drawingCommands">The command list</param>
        protected void movePathsOutsideTextContainers(ref ArrayList drawingCommands)
        {
            // Splits non-figure, non-artifact containers so that path drawing inside them ends up
            // in separate Artifact containers while the text keeps its tag. Each split adds 10 per
            // piece to the container's order: a container with order 5000 gives its text at 5000,
            // an artifact at 5010, and the text again at 5020.
            ArrayList sortedDrawingCommands = new ArrayList();
            int i = 0;
            int iMovedElements = 0;
            while (i < drawingCommands.Count)
            {
                //fetch the container type (Artifact or figure usually)
                PDFBeginMarkedContentCommand containerCommand = drawingCommands[i] as PDFBeginMarkedContentCommand;
                if (containerCommand != null)
                {
                    //ignor artifacts and figures
                    if (containerCommand.getType() == "Figure" || containerCommand.getType() == "Artifact")
                    {
                        // Figure and Artifact containers are copied unchanged up to and including
                        // their end command.
                        i++;
                        sortedDrawingCommands.Add(containerCommand);
                        iMovedElements++;
                        //skip but save until the container is closed
                        PDFEndMarkedContentCommand marked = drawingCommands[i] as PDFEndMarkedContentCommand;
                        while (marked == null && i < drawingCommands.Count)
                        {
                            sortedDrawingCommands.Add(drawingCommands[i]);
                            i++;
                            iMovedElements++;
                            if (i < drawingCommands.Count)
                                marked = drawingCommands[i] as PDFEndMarkedContentCommand;
                        }

                        if (marked == null)
                            break;
                        sortedDrawingCommands.Add(marked);
                        i++;
                        iMovedElements++;
                        continue;
                    }

                    //ok now we know as soon as we plot something we might go outside
                    //the page frame and out of the cliping region - in the current concept
                    //we expect all the following drawing commands to be hidden in clipping
                    //area

                    
                    int iMovedElementsBackup = iMovedElements;
                    int iLastTextContainerEnd = -1;
                    i++;
                    iMovedElements++;
                    // Commands between the begin command and the first BT are moved in front of
                    // the begin command, so the container starts at its text.
                    PDFBeginTextCommand containsText = drawingCommands[i] as PDFBeginTextCommand;
                    PDFEndMarkedContentCommand currEndMarkedContentCommand = drawingCommands[i] as PDFEndMarkedContentCommand;
                    //goto the first content element (move or text expected
                    while (containsText == null && currEndMarkedContentCommand == null && i < drawingCommands.Count)
                    {
                        sortedDrawingCommands.Add(drawingCommands[i]);
                        i++;
                        iMovedElements++;
                        if (i < drawingCommands.Count)
                        {
                            containsText = drawingCommands[i] as PDFBeginTextCommand;
                            currEndMarkedContentCommand = drawingCommands[i] as PDFEndMarkedContentCommand;
                        }
                    }

                    if (containsText != null)
                    {
                        sortedDrawingCommands.Add(containerCommand);
                        sortedDrawingCommands.Add(containsText);
                    }
                    else if (currEndMarkedContentCommand != null)
                    {
                        // No text at all: the begin command goes back to where the container
                        // started, and the walk stops here.
                        sortedDrawingCommands.Insert(iMovedElementsBackup, containerCommand);
                        sortedDrawingCommands.Add(currEndMarkedContentCommand);
                        break;
                    }

                    i++;
                    iMovedElements++;
                    if (i >= drawingCommands.Count)
                        break;
                    currEndMarkedContentCommand = drawingCommands[i] as PDFEndMarkedContentCommand;
                    PDFEndTextCommand currEndTextCommand = drawingCommands[i] as PDFEndTextCommand;
                    PDFNewPathCommand newPath = drawingCommands[i] as PDFNewPathCommand;
                    PDFLinePaintingCommand graficalCommand = drawingCommands[i] as PDFLinePaintingCommand;
                    int iArtifactCounter = 1;
                    //goto the first content element (move or text expected
                    while (currEndMarkedContentCommand == null && i < drawingCommands.Count)
                    {
                        if (currEndTextCommand != null)
                        {
                            // Remembers where the last ET landed, so the container's end can go
                            // right after it when no path follows.
                            iLastTextContainerEnd = iMovedElements;
                        }
                        //add a Marked Container grouping below the previous element ends with the path or line drawing command
                        if (newPath != null || graficalCommand != null)
                        {
                            //cancel removal if line draw or path operation happens
                            iLastTextContainerEnd = -1;

                            //add the artifact
                            sortedDrawingCommands.Add(new PDFEndMarkedContentCommand());
                            // A path or painting command inside the container closes it and opens
                            // an Artifact container at the next order step, which then takes the
                            // path command.
                            iMovedElements++;
                            sortedDrawingCommands.Add(new PDFBeginMarkedContentCommand(new RectangleF(0, 0, 0, 0), new iTextSharp.text.pdf.PdfName("Artifact"), containerCommand.getOrder()+10*iArtifactCounter));
                            iArtifactCounter++;
                            iMovedElements++;
                            //add the path/line command
                            sortedDrawingCommands.Add(drawingCommands[i]);
                            //move forward
                            i++;

                            //invalid input stream
                            if (i >= drawingCommands.Count)
                                break;

                            
                            iMovedElements++;
                            containsText = drawingCommands[i] as PDFBeginTextCommand;
                            currEndMarkedContentCommand = drawingCommands[i] as PDFEndMarkedContentCommand;
                            //goto the first content element (move or text expected
                            while (currEndMarkedContentCommand == null && containsText == null && i < drawingCommands.Count)
                            {
                                sortedDrawingCommands.Add(drawingCommands[i]);
                                i++;
                                iMovedElements++;
                                if (i >= drawingCommands.Count)
                                {
                                    break;
                                }
                                containsText = drawingCommands[i] as PDFBeginTextCommand;
                                currEndMarkedContentCommand = drawingCommands[i] as PDFEndMarkedContentCommand;
                            }
                            //add a Marked Container grouping below the previous element ends with the beginning Text command
                            if (containsText != null)
                            {
                                //add end marked content command

                                sortedDrawingCommands.Add(new PDFEndMarkedContentCommand());
                                iMovedElements++;
                                // Back at text: the artifact closes, and a copy of the original
                                // container reopens at the next order step with the same
                                // rectangle, structure element and leave-empty flag.
                                sortedDrawingCommands.Add(new PDFBeginMarkedContentCommand(containerCommand.getBoundingRectangle(),containerCommand.getStructureElement(), containerCommand.getOrder() + 10 * iArtifactCounter, containerCommand.isLeaveEmpty()));
                                iArtifactCounter++;
                                iMovedElements++;
                                //add missed marked text element
                                sortedDrawingCommands.Add(containsText);
                            }
                            else
                            {
                                continue;
                            }

                        //copy the content of the container to the restore container
                        }
                        else
                        {
                            
                            sortedDrawingCommands.Add(drawingCommands[i]);
                        }
                        i++;
                        if (i >= drawingCommands.Count)
                            break;
                        iMovedElements++;

                        currEndTextCommand = drawingCommands[i] as PDFEndTextCommand;
                        currEndMarkedContentCommand = drawingCommands[i] as PDFEndMarkedContentCommand;
                        newPath = drawingCommands[i] as PDFNewPathCommand;
                        graficalCommand = drawingCommands[i] as PDFLinePaintingCommand;
                    }

                    if (currEndMarkedContentCommand == null)
                    {
                        break;
                    }
                    // If text ended after the last path, the end command goes right after that ET;
                    // otherwise it goes last.
                    if (iLastTextContainerEnd > 0)
                    {
                        sortedDrawingCommands.Insert(iLastTextContainerEnd+1, currEndMarkedContentCommand);
                    }
                    else
                    {
                        sortedDrawingCommands.Add(currEndMarkedContentCommand);
                    }

                    i++;
                    iMovedElements++;
                    continue;
                }
                sortedDrawingCommands.Add(drawingCommands[i]);
                i++;
                iMovedElements++;
            }
            drawingCommands.Clear();
            drawingCommands.AddRange(sortedDrawingCommands);
        }

        public bool detect(ref ArrayList drawingCommands)
        {
            // Returns true when, inside one marked-content sequence whose structure type is
            // /Figure, an image or template is followed by a line-painting command. Each end
            // command resets the search. Expects a flat list of PDFCommand.
            bool bText = false;
            bool bImage = false;

            foreach (PDFCommand command in drawingCommands)
            {
                PDFBeginMarkedContentCommand begincut = command as PDFBeginMarkedContentCommand;
                if (begincut != null)
                {
                    //is after removing the common restore commands there a common drawing operator left
                    if (((PdfDictionary)begincut.getStructureElement()).GetAsName(PdfName.S).ToString().CompareTo("/Figure") == 0)
                        bText = true;
                }


                PDFAddImageCommand imageCommand = command as PDFAddImageCommand;
                PDFAddTemplateCommand templateCommand = command as PDFAddTemplateCommand;

                //is after removing the common restore commands there a common drawing operator left
                if ((imageCommand != null || templateCommand != null) & bText)
                    bImage = true;

                PDFLinePaintingCommand commandPaint = command as PDFLinePaintingCommand;
                if (bImage && bText)
                {
                    if (commandPaint != null)
                        return true;
                }
                if (command is PDFEndMarkedContentCommand)
                {
                    bText = false;
                    bImage = false;
                }

            }
            return false;
        }

        protected void detectPotentialReflowProblemPages(ref ArrayList drawingCommands)
        {
            // Records the current page once when a non-artifact container with something
            // executable has a smaller order than the previous such container. Orders 3000, 5000,
            // 4000 trigger it at 4000. Nothing is recorded when no document is set.
            int iOrder = int.MinValue;
            foreach (PDFCommand command in drawingCommands)
            {
                PDFContainerCommand containerCommand = command as PDFContainerCommand;
                if (containerCommand != null)
                {
                    bool bContainsExecutableCommand = containerCommand.ContainerType != "Artifact" && containerCommand.containsExecutableCommand();
                    if (containerCommand.getOrder() < iOrder && bContainsExecutableCommand)
                    {
                        //we have a sorting problem which destroys the accessible order
                        if (currentDocument != null) {
                            m_PagesWithReflowProblems.Add(currentDocument.CurrentPageNumber);
                        }
                        return;
                    }
                    else
                    {
                        if (bContainsExecutableCommand)
                            iOrder = containerCommand.getOrder();
                    }
                }
                
            }
        }

        /// <summary>
        /// Begine the detections, that the commands are meet to be printed to
        /// the accessible output stream
        /// </summary>
        /// <param name="drawingCommands">The complete command list ususally from
        /// m_DrawingCommands</param>
        protected void seperateCommands(ref ArrayList drawingCommands)
        {
            // Flattens the save-level lists into one command stream, since every later pass walks
            // a flat list.
            removeLists(ref drawingCommands);
            //some readers (e.g. AdobeReader) will crash with different fonts size output at EMR_EXTSBIT without visible content
            //therefor we remove text only regions which are not used
            removeBeginAndEndTextBeforeGraphicalMove(ref drawingCommands);
            // First grouping: begin...end spans become containers, so the commands outside every
            // span can be found.
            createContainers(ref drawingCommands);


            //all containers without a Role will be recognized as Artifacts
            //there are no other containers therefor everything is an artifact which has no role
            markUntaggedElementsAsArtifacts(ref drawingCommands);

            BuffGState graphicsState = new BuffGState();
            // Containers are opened up again, so clipping and save levels can be rebuilt on a flat
            // stream.
            expandContainers(ref drawingCommands);
           
            //Because clipping to null is not allowed we have to set this clipping "properly"
            handleClipping(ref drawingCommands);

            //handle clipping
            divideSaveRestore(ref drawingCommands);

            // Second grouping over the rebuilt stream gives the containers that are renumbered,
            // sorted and replayed.
            createContainers(ref drawingCommands);

            //sort the cut Output
            reorderArtifactsBasedOnPosition(ref drawingCommands);
            // Last step: containers are sorted by order and stray commands dropped.
            removeCommandsOutsideContainersAndSort(ref drawingCommands);
        }

        protected string getStringRepresentation(ArrayList drawingCommands, int level)
        {
            // Builds a text dump of the command tree, one command per line, indented by save
            // depth. A restore steps out before it is printed and a save steps in after, so both
            // print at the outer depth. Container contents are dumped through getNestedCommands.
            string restult = "";

            foreach (object o in drawingCommands)
            {
                ArrayList innerList = o as ArrayList;
                PDFContainerCommand container = o as PDFContainerCommand;
                PDFSaveStateCommand tmp = o as PDFSaveStateCommand;

                if (o is PDFRestoreStateCommand)
                    level--;
                if (innerList != null)
                {
                    restult += getStringRepresentation(innerList, level);
                }
                if (container != null)
                {
                    restult += getStringRepresentation(container.getNestedCommands(), level);
                }
                else
                {
                    for (int i = 0; i < level; i++)
                    {
                        restult += "\t";
                    }
                    restult += o.ToString()+"\r\n";
                }

                if (tmp != null)
                    level++;
            }
                

            return restult;
        }


        protected void reorderArtifactsBasedOnPosition(ref ArrayList drawingCommands)
        {
            // Gives non-positive orders, such as the negative orders of generated artifacts, a
            // place right after the content before them. Orders 3000, -99999, 4000 become 3000,
            // 3001, 4000. If the next positive container also has 3000, the artifact gets 3000
            // instead. Later ones continue the count: 3000, -5, -4 give 3001, 3002. Before any
            // positive order, a negative order becomes 1. Footers with positive orders do not
            // change iLast.
            ArrayList result = new ArrayList();
            PDFContainerCommand container = null;
            int iLast = Int32.MinValue;

            for (int i = 0; i < drawingCommands.Count; i++)
            {
                container = drawingCommands[i] as PDFContainerCommand;

                if (container != null)
                {
                    int currOrder = container.getOrder();
                    //positive sequence artifact reading order
                    if (currOrder > 0 && !container.isFooter())
                    {
                        iLast = currOrder;
                    }
                    //negativ artifact and artifact has to be put directly before the last inserted artifact
                    //but position is less or equal to the last parsed content
                    else if (iLast > 0 && currOrder <= 0)
                    {
                        if (i + 1 < drawingCommands.Count)
                        {
                            for (int iAct = i + 1; iAct < drawingCommands.Count; iAct++)
                            {
                                PDFContainerCommand actContainer = null;
                                actContainer = drawingCommands[iAct] as PDFContainerCommand;

                                if (actContainer != null)
                                {
                                    if (actContainer.getOrder() == iLast)
                                    {
                                        iLast--;
                                        break;
                                    }
                                    else if (actContainer.getOrder() > 0)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        container.setOrder(++iLast);
                    }
                    else if (currOrder < 0)
                    {
                        iLast = 0;
                        container.setOrder(++iLast);
                    }
                }

                result.Add(drawingCommands[i]);
            }

            drawingCommands.Clear();
            drawingCommands.AddRange(result);
        }
        protected void mergeContainers(ref ArrayList drawingCommands)
        {
            // Folds a container into the last kept container when both have the same order and
            // type and neither is leave-empty. Its marked commands are appended to the earlier one
            // and it is not added itself. Commands between containers are kept, and comparison is
            // always against the last kept container.
            ArrayList result = new ArrayList();
            PDFContainerCommand container = null;
            PDFContainerCommand containerRemove = null;
            int iLastOrder = int.MinValue;
            string sLast = "";
            for (int i = 0; i < drawingCommands.Count; i++)
            {
                if (container != null)
                {
                    containerRemove = drawingCommands[i] as PDFContainerCommand;
                    if (containerRemove != null)
                    {
                        if (containerRemove.getOrder() == iLastOrder && containerRemove.ContainerType == sLast && !container.isLeaveEmpty() && ! containerRemove.isLeaveEmpty())
                        {
                            container.addToMarkedCommands(containerRemove.getMarkedCommands());
                        }
                        else
                        {
                            iLastOrder = containerRemove.getOrder();
                            sLast = containerRemove.ContainerType;
                            container = containerRemove;
                            result.Add(container);
                            containerRemove = null;
                        }
                    }
                    else
                    {   
                        result.Add(drawingCommands[i]);
                    }
                } 
                else
                {
                    container = drawingCommands[i] as PDFContainerCommand;
                    if (container != null)
                    {
                        iLastOrder = container.getOrder();
                        sLast = container.ContainerType;
                    }
                    result.Add(drawingCommands[i]);
                }

            }

            drawingCommands.Clear();
            drawingCommands.AddRange(result);
        }

        /// <summary>
        /// remove all moveto commands and following line draw commands before text without
        /// using any textwriting instructions iside
        /// </summary>
        /// <param name="drawingCommands"></param>
        protected void removeBeginAndEndTextBeforeGraphicalMove(ref ArrayList drawingCommands)
        {
            // For a BT followed directly by line-painting commands, the BT is dropped and the
            // painting commands are kept; an ET right after them is dropped too, so [BT, line,
            // line, ET] becomes [line, line]. The loop stops one short of the end so that iAct + 1
            // is a valid index, and the last command is appended afterwards.
            ArrayList result = new ArrayList();
            for (int iAct = 0; iAct < drawingCommands.Count-1; iAct++)
            {
                //see if we find a text command
                if (drawingCommands[iAct] is PDFBeginTextCommand)
                {
                    PDFLinePaintingCommand lineCommand = drawingCommands[iAct + 1] as PDFLinePaintingCommand;
                    while (lineCommand != null)
                    {
                        //save them for later
                        iAct++;
                        result.Add(drawingCommands[iAct]);

                        iAct++;
                        lineCommand = drawingCommands[iAct] as PDFLinePaintingCommand;
                    }

                    if (drawingCommands[iAct] is PDFEndTextCommand)
                    {
                        continue;
                    }else{
                        result.Add(drawingCommands[iAct]);
                    }
                }
                else
                {
                    result.Add(drawingCommands[iAct]);
                }
                
            }

            if (drawingCommands.Count > 0)
                result.Add(drawingCommands[drawingCommands.Count -1]);
            
            drawingCommands.Clear();
            drawingCommands.AddRange(result);
        }


        /// <summary>
        /// expand all containers
        /// </summary>
        /// <param name="drawingCommands">List of current drawing commands</param>
        protected void expandContainers(ref ArrayList drawingCommands)
        {
            // Replaces each container with its nested commands, giving one flat stream again;
            // every item must be a PDFCommand.
            ArrayList  expandedList= new ArrayList();

            foreach (PDFCommand command in drawingCommands)
            {
                PDFContainerCommand container = command as PDFContainerCommand;

                if (container != null)
                {
                    expandedList.AddRange(container.getNestedCommands());
                }
                else{
                    expandedList.Add(command);
                }
            }
            drawingCommands.Clear();
            drawingCommands.AddRange(expandedList);
        }

        /// <summary>
        /// - Transform clipping regions to simple save/ restore instructions
        /// - Replace the graphical state
        /// - Thus write all commands to be printed above the actives state save
        /// </summary>
        /// <param name="drawingCommands">The current drawing commands</param>
        protected void handleClipping(ref ArrayList drawingCommands)
        {
            // Rewrites clipping into save levels. Each begin-clip marker gets an extra save in
            // front of it, counted in postfix. When a clip-region marker arrives while such saves
            // are open, all of them are closed, because PDF can only narrow the clip and a restore
            // is the way back to a wider one. The ordinary levels still open are then rebuilt, and
            // one fresh clipping level opens with the current state. Any clipping levels left open
            // are closed at the end.
            ArrayList prefixedCommands = new ArrayList();
            BuffGState state = new BuffGState();
            Stack<BuffGState> states = new Stack<BuffGState>();
            int i = 0;
            List<PDFCommand> strokeCandidates = new List<PDFCommand>();

            int postfix = 0;
            foreach (PDFCommand command in drawingCommands)
            {
                PDFBeginClipCommand beginClip = command as PDFBeginClipCommand;
                PDFClipRegionMarker clipMarker = command as PDFClipRegionMarker;

                if (beginClip != null)
                {
                    postfix++;
                    prefixedCommands.Add(new PDFSaveStateCommand());
                }
                else if (clipMarker != null && postfix > 0)
                {
                    while (postfix > 0)
                    {
                        postfix--;
                        prefixedCommands.Add(new PDFRestoreStateCommand());
                    }

                    // The stack is reversed into backupStates so the i open levels can be replayed
                    // from outermost to innermost. Each level emits its full state, or its
                    // difference to the level before, followed by a save.
                    int count = i;
                    Stack<BuffGState> backupStates = new Stack<BuffGState>();
                    while (count > 0)
                    {
                        count--;
                        backupStates.Push(states.Pop());
                    }

                    BuffGState nextState =  state;

                    count = i;
                    BuffGState oldState = null;
                    while (count > 0)
                    {
                        count--;
                        nextState = backupStates.Pop();
                        states.Push(nextState);
                        if (oldState == null)
                        {
                            prefixedCommands.AddRange(nextState.generateCommands(false));
                        }
                        else
                        {
                            prefixedCommands.AddRange(nextState.createAdjustmentCommands(oldState,false));
                        }
                        oldState = nextState;
                        prefixedCommands.Add(new PDFSaveStateCommand());
                    }
                    if (i > 0)
                    {
                        if (oldState == null)
                        {
                            prefixedCommands.AddRange(state.generateCommands(false));
                        }
                        else
                        {
                            prefixedCommands.AddRange(state.createAdjustmentCommands(oldState,false));
                        }
                    }
                    postfix++;
                    prefixedCommands.Add(new PDFSaveStateCommand());

                    if (oldState == null)
                    {
                        prefixedCommands.AddRange(state.generateCommands(false));
                    }
                    else
                    {
                        prefixedCommands.AddRange(state.createAdjustmentCommands(oldState,false));
                    }

                }

                // Ordinary saves and restores keep the tracked state in step, and i counts the
                // ordinary levels open at this point.
                if (command is PDFSaveStateCommand)
                {
                    states.Push(new BuffGState(state));
                    prefixedCommands.Add(command);
                    i++;
                }
                else if (command is PDFRestoreStateCommand)
                {
                    i--;
                    state =  states.Pop();
                    prefixedCommands.Add(command);
                }
                else
                {
                    // Each state-setting command is copied and applied to the tracked state, so
                    // the rebuilt levels carry the right colours, widths, fonts, scaling and CTM.
                    PDFRGBFillCommand rgbfill = command as PDFRGBFillCommand;
                    if (rgbfill != null)
                    {
                        prefixedCommands.Add(command);
                        state.setFillColor(rgbfill.Red, rgbfill.Green, rgbfill.Blue);
                        continue;
                    }
                    PDFSetLineWidthCommand pdfLineWidth = command as PDFSetLineWidthCommand;
                    if (pdfLineWidth != null)
                    {
                        prefixedCommands.Add(command);
                        state.setLineWidth(pdfLineWidth.m_fValue);
                        continue;
                    }
                    PDFSetTextRenderingModeCommand pdfRender = command as PDFSetTextRenderingModeCommand;
                    if (pdfRender != null)
                    {
                        prefixedCommands.Add(command);
                        state.setTextRenderingMode(pdfRender.m_value);
                        continue;
                    }

                    PDFSetColorFillCommand pdfCCFillC = command as PDFSetColorFillCommand;
                    if (pdfCCFillC != null)
                    {
                        prefixedCommands.Add(command);
                        state.setFillColor(pdfCCFillC.m_value);
                        continue;
                    }

                    PDFRGBStrokeCommand pdfStroke = command as PDFRGBStrokeCommand;
                    if (pdfStroke != null)
                    {
                        prefixedCommands.Add(command);
                        state.setStrokeColor(pdfStroke.Red, pdfStroke.Green, pdfStroke.Blue);
                        continue;
                    }

                    PDFCommandSetColorStroke pdfStrokeC = command as PDFCommandSetColorStroke;
                    if (pdfStrokeC != null)
                    {
                        prefixedCommands.Add(command);
                        state.setStrokeColor(pdfStrokeC.color);
                        continue;
                    }

                    PDFSetGrayFillCommand pdfGrayFill = command as PDFSetGrayFillCommand;
                    if (pdfGrayFill != null)
                    {
                        prefixedCommands.Add(command);
                        state.setGrayFill(pdfGrayFill.m_fValue);
                        continue;
                    }

                    PDFSetGrayStrokeCommand pdfGrayStroke = command as PDFSetGrayStrokeCommand;
                    if (pdfGrayStroke != null)
                    {
                        prefixedCommands.Add(command);
                        state.setGrayStroke(pdfGrayStroke.m_fValue);
                        continue;
                    }
                    
                    PDFSetShadingFillCommand pdfShadingFill = command as PDFSetShadingFillCommand;
                    if (pdfShadingFill != null)
                    {
                        prefixedCommands.Add(command);
                        state.SetShadingFill(pdfShadingFill.m_psp);
                        continue;
                    }

                    PDFSetShadingStrokeCommand pdfShadingStroke = command as PDFSetShadingStrokeCommand;
                    if (pdfShadingStroke != null)
                    {
                        prefixedCommands.Add(command);
                        state.SetShadingStroke(pdfShadingStroke.m_shading);
                        continue;
                    }

                    PDFSetPatternFillCommand pdfPatternFill = command as PDFSetPatternFillCommand;
                    if (pdfPatternFill != null)
                    {
                        prefixedCommands.Add(command);
                        state.SetPatternFill(pdfPatternFill.m_p);
                        continue;
                    }


                    PDFSetPatternStrokeCommand pdfPatternStroke = command as PDFSetPatternStrokeCommand;
                    if (pdfPatternStroke != null)
                    {
                        prefixedCommands.Add(command);
                        state.SetPatternStroke(pdfPatternStroke.p);
                        continue;
                    }
                    
                    PDFSetFontAndSizeCommand pdfSetFont = command as PDFSetFontAndSizeCommand;
                    if (pdfSetFont != null)
                    {
                        prefixedCommands.Add(command);
                        state.setFont(pdfSetFont.Font, pdfSetFont.FontSize);
                        continue;
                    }
                    
                    PDFSetHorizontalScalingCommand scaleHori = command as PDFSetHorizontalScalingCommand;
                    if (scaleHori != null)
                    {
                        prefixedCommands.Add(command);
                        state.setHorizontalScaling(scaleHori.Scale);
                        continue;
                    }


                    PDFConcatCTMCommand concatCTM = command as PDFConcatCTMCommand;
                    if (concatCTM != null)
                    {
                        prefixedCommands.Add(command);
                        state.appendMatrix(concatCTM.getMatrix());
                        continue;
                    }

                    // Other commands, including both clip markers themselves, are copied
                    // unchanged.
                    prefixedCommands.Add(command);
                }
                
            }

            // Closes the clipping levels still open, so the extra saves are balanced.
            while (postfix > 0)
            {
                postfix--;
                prefixedCommands.Add(new PDFRestoreStateCommand());
            }

            drawingCommands.Clear();
            drawingCommands.AddRange(prefixedCommands);
        }

        /// <summary>
        /// try to optimize the buffered graphics commands (remove all unusable save and restore commands)
        /// </summary>
        /// <param name="drawingCommands">graphics commands in this container can be others or restore commands</param>
        protected void divideSaveRestore(ref ArrayList drawingCommands)
        {
            // Makes each marked-content container stand alone with respect to save levels. At an
            // end command every open level is closed before it, and after a begin command nested
            // inside levels those levels are rebuilt from the saved states. Clipping paths are
            // moved from the stream into the tracked state.
            ArrayList NewList = new ArrayList();

            //for the images
            try
            {
            
                BuffGState state = new BuffGState();
                Stack<BuffGState> states = new Stack<BuffGState>();
                int level = 0;
                List<PDFCommand> strokeCandidates = new List<PDFCommand>();

                foreach (PDFCommand command in drawingCommands)
                {
                    if (command is PDFSaveStateCommand)
                    {
                        states.Push(new BuffGState(state));
                        NewList.Add(command);
                        level++;
                    }
                    else if (command is PDFRestoreStateCommand)
                    {
                        level--;
                        state = states.Pop();
                        NewList.Add(command);
                        strokeCandidates.Clear();
                    }
                    else
                    {
                        //collect the clipping path and add it to the graphics state
                        if (command is PDFClippingOperation)
                        {
                            // Clipping-path commands are held back. At Clip or EoClip they go,
                            // with a NewPath, into the tracked state through addClipping instead
                            // of the output. A non-clipping command that arrives first releases
                            // them unchanged, and a restore discards them.
                            strokeCandidates.Add(command);
                            PDFCommandClip clip = command as PDFCommandClip;
                            PDFEoClipCommand eoClip = command as PDFEoClipCommand;
                            if (clip != null || eoClip != null)
                            {
                                strokeCandidates.Add(new PDFNewPathCommand());
                                state.addClipping(strokeCandidates);
                                strokeCandidates.Clear();
                            }
                            continue;
                        }

                        if (strokeCandidates.Count > 0)
                        {
                            NewList.AddRange(strokeCandidates);
                            strokeCandidates.Clear();
                        }

                        PDFSetLineWidthCommand pdfLineWidth = command as PDFSetLineWidthCommand;
                        if (pdfLineWidth != null)
                        {
                            NewList.Add(command);
                            state.setLineWidth(pdfLineWidth.m_fValue);
                            continue;
                        }
                        PDFRGBFillCommand rgbfill = command as PDFRGBFillCommand;
                        if (rgbfill != null)
                        {
                            NewList.Add(command);
                            state.setFillColor(rgbfill.Red, rgbfill.Green, rgbfill.Blue);
                            continue;
                        }
                        PDFSetColorFillCommand pdfSetColor = command as PDFSetColorFillCommand;
                        if (pdfSetColor != null)
                        {
                            NewList.Add(command);
                            state.setFillColor(pdfSetColor.m_value);
                            continue;

                        }

                        PDFRGBStrokeCommand pdfStroke = command as PDFRGBStrokeCommand;
                        if (pdfStroke != null)
                        {
                            NewList.Add(command);
                            state.setStrokeColor(pdfStroke.Red, pdfStroke.Green, pdfStroke.Blue);
                            continue;
                        }

                        PDFSetTextRenderingModeCommand pdfRender = command as PDFSetTextRenderingModeCommand;
                        if (pdfRender != null)
                        {
                            NewList.Add(command);
                            state.setTextRenderingMode(pdfRender.m_value);
                            continue;
                        }

                        PDFCommandSetColorStroke pdfStrokeC = command as PDFCommandSetColorStroke;
                        if (pdfStrokeC != null)
                        {
                            NewList.Add(command);
                            state.setStrokeColor(pdfStrokeC.color);
                            continue;
                        }

                        PDFSetGrayFillCommand pdfGrayFill = command as PDFSetGrayFillCommand;
                        if (pdfGrayFill != null)
                        {
                            NewList.Add(command);
                            state.setGrayFill(pdfGrayFill.m_fValue);
                            continue;
                        }

                        PDFSetGrayStrokeCommand pdfGrayStroke = command as PDFSetGrayStrokeCommand;
                        if (pdfGrayStroke != null)
                        {
                            NewList.Add(command);
                            state.setGrayStroke(pdfGrayStroke.m_fValue);
                            continue;
                        }


                        PDFSetShadingFillCommand pdfShadingFill = command as PDFSetShadingFillCommand;
                        if (pdfShadingFill != null)
                        {
                            NewList.Add(command);
                            state.SetShadingFill(pdfShadingFill.m_psp);
                            continue;
                        }

                        PDFSetShadingStrokeCommand pdfShadingStroke = command as PDFSetShadingStrokeCommand;
                        if (pdfShadingStroke != null)
                        {
                            NewList.Add(command);
                            state.SetShadingStroke(pdfShadingStroke.m_shading);
                            continue;
                        }

                        PDFSetPatternFillCommand pdfPatternFill = command as PDFSetPatternFillCommand;
                        if (pdfPatternFill != null)
                        {
                            NewList.Add(command);
                            state.SetPatternFill(pdfPatternFill.m_p);
                            continue;
                        }


                        PDFSetPatternStrokeCommand pdfPatternStroke = command as PDFSetPatternStrokeCommand;
                        if (pdfPatternStroke != null)
                        {
                            NewList.Add(command);
                            state.SetPatternStroke(pdfPatternStroke.p);
                            continue;
                        }

                        PDFSetFontAndSizeCommand pdfSetFont = command as PDFSetFontAndSizeCommand;
                        if (pdfSetFont != null)
                        {
                            NewList.Add(command);
                            state.setFont(pdfSetFont.Font, pdfSetFont.FontSize);
                            continue;
                        }

                        PDFSetHorizontalScalingCommand scaleHori = command as PDFSetHorizontalScalingCommand;
                        if (scaleHori != null)
                        {
                            NewList.Add(command);
                            state.setHorizontalScaling(scaleHori.Scale);
                            continue;
                        }


                        PDFConcatCTMCommand concatCTM = command as PDFConcatCTMCommand;
                        if (concatCTM != null)
                        {
                            NewList.Add(command);
                            state.appendMatrix(concatCTM.getMatrix());
                            continue;
                        }

                        if (command is PDFEndMarkedContentCommand)
                        {
                            // Closes every open level before the end command. level is not
                            // lowered, so the next begin command rebuilds the same depth.
                            int iCount = level;
                            while (iCount-- > 0)
                            {
                                NewList.Add(new PDFRestoreStateCommand());
                            }
                            NewList.Add(command);
                            continue;
                        }

                        PDFBeginMarkedContentCommand container = command as PDFBeginMarkedContentCommand;
                        if (container != null)
                        {
                            NewList.Add(command);

                            // At depth 0 the container only takes a copy of the state in effect
                            // and nothing is emitted.
                            if (level == 0)
                            {
                                //container is already the direct output for StartPage such we don't nee to print something 
                                container.setGraphicsStateBefore(state);
                            }
                            else
                            {
                                // Inside save levels the container is flagged as modified, and the
                                // levels are rebuilt after its begin command, outermost first,
                                // each followed by a save.
                                int i = level;
                                if (i > 0)
                                {
                                    container.setStateModified(true);
                                }
                                Stack<BuffGState> backupStates = new Stack<BuffGState>();
                                while (i > 0)
                                {
                                    i--;
                                    backupStates.Push(states.Pop());
                                }

                                BuffGState nextState = state;

                                i = level;
                                BuffGState oldState = null;
                                while (i > 0)
                                {
                                    i--;
                                    nextState = backupStates.Pop();
                                    states.Push(nextState);
                                    if (oldState == null)
                                    {
                                        NewList.AddRange(nextState.generateCommands(true));
                                    }
                                    else
                                    {
                                        NewList.AddRange(nextState.createAdjustmentCommands(oldState, true));
                                    }
                                    oldState = nextState;
                                    NewList.Add(new PDFSaveStateCommand());
                                }
                                if (level > 0)
                                {
                                    if (oldState == null)
                                    {
                                        NewList.AddRange(state.generateCommands(true));
                                    }
                                    else
                                    {
                                        NewList.AddRange(state.createAdjustmentCommands(oldState,true));
                                    }
                                }
                            }

                            continue;
                        }
                        NewList.Add(command);
                    }
                }

            }
            catch (Exception e)
            {
                // Any exception ends the walk, and the list is then replaced by the commands
                // produced so far.
                string strerror = e.Message;
            }
            
           
            drawingCommands.Clear();
            drawingCommands.AddRange(NewList);
        }

        /// <summary>
        /// Marks outut elements which are not inside marked content with the artifact 
        /// tag. As a result only correct tagged elements remain
        /// </summary>
        /// <param name="drawingCommands"></param>
        protected void markUntaggedElementsAsArtifacts(ref ArrayList drawingCommands)
        {
            // Wraps painting that lies outside every container in generated Artifact containers. A
            // painting command (NewPath, line painting, or text other than font and rendering-mode
            // settings) with no artifact open starts one. The commands since the nearest earlier
            // save move into it, so the artifact begins at that save. The artifact closes at the
            // next container or at the end of the list.
            ArrayList newList = new ArrayList();
            PDFContainerCommand curCommand = null;
            int iCurLastPdfOrder = -1;
            foreach (PDFCommand command in drawingCommands)
            {
                PDFNewPathCommand newPath = command as PDFNewPathCommand;
                PDFLinePaintingCommand pathCommand = command as PDFLinePaintingCommand;
                PDFTextCommand textCommand = command as PDFTextCommand;
                PDFContainerCommand currContainerCommand = command as PDFContainerCommand;

                //save biggest (footer does not count) container command until next artifact
                if (currContainerCommand != null && currContainerCommand.getOrder() > iCurLastPdfOrder && !currContainerCommand.isFooter())
                {
                    iCurLastPdfOrder = currContainerCommand.getOrder();
                }
                PDFSetFontAndSizeCommand setFont = command as PDFSetFontAndSizeCommand;
                PDFSetTextRenderingModeCommand setTextRenderingModeCommand = command as PDFSetTextRenderingModeCommand;
                if (newPath != null || pathCommand != null || (textCommand != null && currContainerCommand == null && setFont == null && setTextRenderingModeCommand == null))
                {
                    if (curCommand == null)
                    {
                        // Each artifact takes the next value of m_iArtifactOrder.
                        curCommand = new PDFContainerCommand(new PDFBeginMarkedContentCommand(new RectangleF(0, 0, 0, 0), new PdfName("Artifact"), m_iArtifactOrder++));
                        //look backward for last content operation
                        //reposition it always at the place of the closing state
                        int iLastRestore = 0;
                        // Looks back for a save. A container in between, or a save at index 0,
                        // leaves the earlier commands where they are.
                        for (int i = newList.Count - 1; i >= 0; i--)
                        {
                            iLastRestore = i;
                            if (newList[i] is PDFSaveStateCommand)
                            {
                                break;
                            }
                            else if (newList[i] is PDFContainerCommand)
                            {
                                iLastRestore = 0;
                                break;
                            }
                            else
                            {
                                continue;
                            }
                        }

                        if (iLastRestore != 0)
                        {
                            for (int i = iLastRestore; i < newList.Count; i++)
                            {
                                curCommand.addCommand((PDFCommand)newList[i]);
                            }
                            newList.RemoveRange(iLastRestore, newList.Count - iLastRestore);
                        }
                    }
                }

                // A container closes the open artifact first, so the two never overlap.
                PDFContainerCommand endMarkedContainer = command as PDFContainerCommand;
                if (endMarkedContainer != null)
                {
                    int iOrder = endMarkedContainer.getOrder();

                    if (curCommand != null)
                    {
                        curCommand.addCommand(new PDFEndMarkedContentCommand());
                        newList.Add(curCommand);
                        curCommand = null;
                    }
                    newList.Add(endMarkedContainer);
                }
                else if (curCommand != null)
				{
					curCommand.addCommand( command );
				} else
				{
					newList.Add( command );
				}
            }


            // An artifact still open at the end is closed and added.
            if ( curCommand != null )
            {
                curCommand.addCommand( new PDFEndMarkedContentCommand() );
                newList.Add( curCommand );
            }
            drawingCommands.Clear();
            drawingCommands.AddRange(newList);
        }

        /// <summary>
        /// Adjust the commands that they are sorted (order number) and that 
        /// every element is inside an artefact or a container
        /// </summary>
        /// <param name="drawingCommands">List of drawing commands</param>
        protected void removeCommandsOutsideContainersAndSort(ref ArrayList drawingCommands)
        {
            // Keeps only containers plus stroke colour, line cap and line join commands; all other
            // commands outside containers are dropped. The kept commands come first, followed by
            // the containers sorted by order.
            ArrayList newList = new ArrayList();
            ArrayList containerList = new ArrayList();
            bool bReflowProblemDetected = false;
            foreach (PDFCommand command in drawingCommands)
            {
                bool bProblemDetected = false;

                PDFContainerCommand containerCommand = command as PDFContainerCommand;

                if (containerCommand != null)
                {
                    containerCommand.encapsulateChanges();
                    // The insertion point is after every container whose order is not greater than
                    // this one, so equal orders keep their arrival order.
                    int i = 0;
                    foreach (PDFContainerCommand con in containerList)
                    {
                        if (con.getOrder() > containerCommand.getOrder())
                            break;
                        i++;
                    }

                    //check if the container may be placed before all following containers
                    for (int iAct = i; iAct < containerList.Count; iAct++)
                    {
                        // The first refusal ends the check and records the current page, once per
                        // call to this method.
                        PDFContainerCommand aCon = containerList[iAct] as PDFContainerCommand;
                        if (!containerCommand.canSwitchWithContainer(aCon))
                        {
                            //report the page only once
                            if (!bReflowProblemDetected)
                            {
                                m_PagesWithReflowProblems.Add(currentDocument.CurrentPageNumber);
                            }
                            bReflowProblemDetected = true;
                            bProblemDetected = true;
                            break;
                        }
                    }

                    // SortContainers decides what follows a refusal: insert at the order position
                    // anyway, or append in arrival order.
                    if (m_bSortContainers || !bProblemDetected)
                    {
                        containerList.Insert(i, containerCommand);
                    }
                    else
                    {
                        containerList.Add(containerCommand);
                    }
                }
                else if (command is PDFRGBStrokeCommand)
                {
                    newList.Add(command);
                }
                else if (command is PDFSetLineCapCommand)
                {
                    newList.Add(command);
                }
                else if (command is PDFSetLineJoinCommand)
                {
                    newList.Add(command);
                }


                //else ignore
            }

            drawingCommands.Clear();
            drawingCommands.AddRange(newList);
            drawingCommands.AddRange(containerList);
        }

        protected void removeLists(ref ArrayList drawingCommands)
        {
            // Flattens recursively. Nested lists are flattened in place as well, so the caller's
            // tree changes too.
            ArrayList newList = new ArrayList();
            foreach (object o in drawingCommands)
            {

                ArrayList innerList = o as ArrayList;

                if (innerList != null)
                {
                    removeLists(ref innerList);
                    newList.AddRange(innerList);
                }
                else
                {
                    newList.Add(o);
                }
            }

            drawingCommands.Clear();
            drawingCommands.AddRange(newList);
        }

        /// <summary>
        /// This methode detects Begin Marked Container commands and adds all element until 
        /// an End marked content command is spotted
        /// </summary>
        /// <param name="drawingCommands">the List of drawing commands</param>
        protected void createContainers(ref ArrayList drawingCommands)
        {
            // Groups each begin...end span into one PDFContainerCommand. A nested list met inside
            // a span is grouped recursively and added to the container as a list; outside a span
            // it stays in place. A begin met while a span is open is added as an ordinary command,
            // so spans do not nest.
            ArrayList asCommands = new ArrayList();
            PDFContainerCommand cur = null;
            foreach (object o in drawingCommands)
            {

                ArrayList innerList = o as ArrayList;
                if (innerList != null)
                {
                    createContainers(ref innerList);
                
                }
                
                if (cur != null)
                {
                    if (innerList != null)
                    {
                        cur.addList(innerList);
                        continue;
                    }
                    PDFCommand command = o as PDFCommand;
                    cur.addCommand(command);
                    if (command is PDFEndMarkedContentCommand)
                    {
                        asCommands.Add(cur);
                        cur = null;
                    }
                    continue;
                }

                if (innerList != null)
                {
                    asCommands.Add(innerList);
                    continue;
                }



                PDFBeginMarkedContentCommand beginContainer = o as PDFBeginMarkedContentCommand;


                if (beginContainer != null)
                {
                    cur = new PDFContainerCommand(beginContainer);
                }
                else
                {
                    asCommands.Add(o);
                }
            }

            drawingCommands.Clear();
            drawingCommands.AddRange(asCommands);
        }

        /// <summary>
        /// Tracks the graphics state through the commands and passes it to the containers
        /// </summary>
        /// <param name="drawingCommands"></param>
        protected void setGraphicStatesForContainers(ref ArrayList drawingCommands, ref BuffGState state)
        {
            // Walks the tree in order while tracking the graphics state. Each container gets the
            // state in effect before it, and the walk continues with the state getState returns.
            // Nested lists are flattened into the result. BuffGState is a reference type, so the
            // object passed in can be changed in place as well as returned.
            Stack<BuffGState> oStates = new Stack<BuffGState>();
            BuffGState oState = state;
            ArrayList asCommands = new ArrayList();

            foreach (object command in drawingCommands)
            {
                ArrayList innerList = command as ArrayList;
                if (innerList != null)
                {
                    setGraphicStatesForContainers(ref innerList, ref oState);
                    asCommands.AddRange(innerList);
                    continue;
                }

                asCommands.Add(command);
                
                PDFConcatCTMCommand concatCTM = command as PDFConcatCTMCommand;
                if (concatCTM != null)
                {
                    oState.appendMatrix(concatCTM.getMatrix());
                    continue;
                }

                PDFContainerCommand container = command as PDFContainerCommand;
                //when the map contains the key
                if (container != null)
                {
                    container.setGraphicsStateBefore(oState);
                    oState = container.getState(ref oStates, oState);
                    continue;
                }



                PDFSetLineWidthCommand pdfLineWidth = command as PDFSetLineWidthCommand;
                if (pdfLineWidth != null)
                {
                    oState.setLineWidth(pdfLineWidth.m_fValue);
                    continue;
                }


                
                PDFRGBFillCommand rgbfill = command as PDFRGBFillCommand;
                if (rgbfill != null)
                {
                    oState.setFillColor(rgbfill.Red,rgbfill.Green,rgbfill.Blue);
                    continue;
                }


                PDFSetTextRenderingModeCommand pdfRender = command as PDFSetTextRenderingModeCommand;
                if (pdfRender != null)
                {
                    oState.setTextRenderingMode(pdfRender.m_value);
                    continue;
                }

                PDFSetColorFillCommand pdfCCFillC = command as PDFSetColorFillCommand;
                if (pdfCCFillC != null)
                {
                    oState.setFillColor(pdfCCFillC.m_value);
                    continue;
                }

                PDFRGBStrokeCommand pdfStroke = command as PDFRGBStrokeCommand;
                if (pdfStroke != null)
                {
                    oState.setStrokeColor(pdfStroke.Red,pdfStroke.Green,pdfStroke.Blue);
                    continue;
                }

                
                PDFCommandSetColorStroke pdfStrokeC = command as PDFCommandSetColorStroke;
                if (pdfStrokeC != null)
                {
                    oState.setStrokeColor(pdfStrokeC.color);
                    continue;
                }
                
                PDFSetFontAndSizeCommand pdfSetFont = command as PDFSetFontAndSizeCommand;
                if (pdfSetFont != null)
                {
                    oState.setFont(pdfSetFont.Font, pdfSetFont.FontSize);
                    continue;
                }
                
                PDFSetHorizontalScalingCommand scaleHori = command as PDFSetHorizontalScalingCommand;
                if (scaleHori != null)
                {
                    oState.setHorizontalScaling(scaleHori.Scale);
                    continue;
                }
                
                PDFSetGrayFillCommand pdfGrayFill = command as PDFSetGrayFillCommand;
                if (pdfGrayFill != null)
                {
                    oState.setGrayFill(pdfGrayFill.m_fValue);
                    continue;
                }

                PDFSetGrayStrokeCommand pdfGrayStroke = command as PDFSetGrayStrokeCommand;
                if (pdfGrayStroke != null)
                {
                    oState.setGrayStroke(pdfGrayStroke.m_fValue);
                    continue;
                }
                
                PDFSetShadingFillCommand pdfShadingFill = command as PDFSetShadingFillCommand;
                if (pdfShadingFill != null)
                {
                    oState.SetShadingFill(pdfShadingFill.m_psp);
                    continue;
                }

                PDFSetShadingStrokeCommand pdfShadingStroke = command as PDFSetShadingStrokeCommand;
                if (pdfShadingStroke != null)
                {
                    oState.SetShadingStroke(pdfShadingStroke.m_shading);
                    continue;
                }

                PDFSetPatternFillCommand pdfPatternFill = command as PDFSetPatternFillCommand;
                if (pdfPatternFill != null)
                {
                    oState.SetPatternFill(pdfPatternFill.m_p);
                    continue;
                }


                PDFSetPatternStrokeCommand pdfPatternStroke = command as PDFSetPatternStrokeCommand;
                if (pdfPatternStroke != null)
                {
                    oState.SetPatternStroke(pdfPatternStroke.p);
                    continue;
                }

                //XObjects do not have states since they are enclosed by a save and restore state




            }

            drawingCommands.Clear();
            drawingCommands.AddRange(asCommands);
            state = oState;
        }



        public void addAnnotation(PdfAnnotation annot, PdfStructureElement struc)
        {
            // Throws if the same annotation is added twice, since Hashtable.Add does not replace
            // keys.
            annotationParents.Add(annot, struc.Reference);
        }

        /// <summary>
        /// find the most frequent value in the given array
        /// (the value closest to zero if every value appears only once)
        /// </summary>
        /// <param name="values">the array of values</param>
        /// <returns>the mode</returns>
        protected float findMode(object[] values)
        {
            // Keys are the values times 1000, truncated toward zero, so 0.2501 and 0.2509 both
            // count as 0.25. The most frequent key wins; when every key occurs once, the key
            // nearest zero wins, so 0.3, -0.1, 0.7 give -0.1. An empty array gives 0. Among
            // equally frequent keys, the Hashtable's enumeration order picks one.
            float dReturn = 0.0f;
            int iMode = 0;
            Hashtable m_ht = new Hashtable();
            float iFactor = 1000;
            for (int i = 0; i < values.Length; i++)
            {
                //use a factor of 1000 to get a bether resolution
                //for spacing calculations
                float key = (float)Math.Truncate((float)values[i] * iFactor);

                if (!m_ht.ContainsKey(key))
                {
                    m_ht[key] = 1;
                }
                else 
                {
                    int count = (int)m_ht[key];
                    count++;
                    m_ht[key] = count;
                }
            }

            //if nmothing is taken
            iMode = 0;
            //start with a huge min value
            float tmp = float.PositiveInfinity;

            foreach (object key in m_ht.Keys)
            {
                if ((int)m_ht[key] > iMode)
                {
                    iMode = (int)m_ht[key];
                    dReturn = (float)key;
                }
                if (Math.Abs((float)key) < Math.Abs(tmp))
                    tmp = (float)key;
            }

            //use of less resolution string seperation (for simplification)
            if (iMode == 1)
                dReturn = tmp;

            return dReturn / iFactor;
        }

        protected float findAbsoluteMinimum(object[] values)
        {
            // Returns the smallest strictly positive value; zero and negatives are skipped, and
            // positive infinity comes back when none is positive.
            float dReturn = float.PositiveInfinity;
            for (int i = 0; i < values.Length; i++)
            {
                //find the minimumum, since minus results are forced up
                if ((float)values[i] > 0 && (float)values[i] < dReturn)
                    dReturn = (float)values[i];
            }

            return dReturn;
        }

        public void setDocumentLanguage(string lang)
        {
            // A null or empty value leaves the catalog without /Lang; otherwise the string is
            // written as Unicode text into the extra catalog entries.
            if (lang != null && lang.Length > 0)
            {
                ExtraCatalog.Put(PdfName.Lang, new PdfString(lang, PdfObject.TEXT_UNICODE));
            }
        }

        /// <summary>
        /// calculate the tj value to not move the cursor to far
        /// </summary>
        public float getTJ(float w0, float tx, float Th, float Tc, float Tw, float Tfs)
        {
            // TJ numbers are thousandths of a text-space unit, subtracted from the position. The
            // result is w0 minus the unscaled advance tx/Th without its spacing terms, over the
            // font size, times 1000. For example, w0=5, tx=5.5, Th=1, Tc=0, Tw=0 and Tfs=10 give
            // -50.
            return (w0 - (tx / (Th) - Tc - Tw)) / Tfs*1000f;
        }

        /// <summary>
        /// Set the pattern for filling
        /// </summary>
        public void SetPatternFill(PdfPatternPainter p)
        {
            // Like the other pattern and shading setters, this does not close pending text or pull
            // in buffered moves first.
            if (m_bDisableOpt)
            {
                GraphicsContent.SetPatternFill(p);
                return;
            }

            addToActiveCommands(new PDFSetPatternFillCommand(p));
        }

        /// <summary>
        /// Create a pattern
        /// </summary>
        /// <param name="width">with of the pattern</param>
        /// <param name="height">height of the pattern</param>
        /// <returns>the created pattern</returns>
        public PdfPatternPainter CreatePattern(float width, float height)
        {
            // The pattern is created on DirectContent in both modes and returned to the caller;
            // buffered mode also records its size.
            PdfPatternPainter pp = GraphicsContent.CreatePattern(width, height);
            if (!m_bDisableOpt)
                addToActiveCommands(new PDFCreatePatternCommand(width, height));

            return pp;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="shading"></param>
        public void SetShadingFill(PdfShadingPattern shading)
        {
            if (m_bDisableOpt)
            {
                GraphicsContent.SetShadingFill(shading);
                return;
            }
            
            addToActiveCommands(new PDFSetShadingFillCommand(shading));
        }

        public void SetLiteral(string s)
        {
            // Raw content passes through unchanged without optimization; buffered mode records it
            // in order for the replay.
            if (m_bDisableOpt)
            {
                DirectContent.SetLiteral(s);
                return;
            }
            addToActiveCommands(new PDFSetLiteralCommand(s));
        }

        /// <summary>
        /// 
        /// </summary>
        public void SetPatternStroke(PdfPatternPainter p)
        {
            if (m_bDisableOpt)
            {
                GraphicsContent.SetPatternStroke(p);
                return;
            }
            
            addToActiveCommands(new PDFSetPatternStrokeCommand(p));
        }

        /// <summary>
        /// 
        /// </summary>
        public void SetShadingStroke(PdfShadingPattern shading)
        {
            if (m_bDisableOpt)
            {
                GraphicsContent.SetShadingStroke(shading);
                return;
            }
            
            addToActiveCommands(new PDFSetShadingStrokeCommand(shading));
        }

        /// <summary>
        /// 
        /// </summary>
        public void ClosePathEoFillStroke()
        {
            if (m_bDisableOpt)
            {
                GraphicsContent.ClosePathEoFillStroke();
                return;
            }
            
            addToActiveCommands(new PDFClosePathEoFillStrokeCommand());
        }

        /// <summary>
        /// 
        /// </summary>
        public void SetGrayStroke(float value)
        {
            if (m_bDisableOpt)
            {
                GraphicsContent.SetGrayStroke(value);
                return;
            }
            
            addToActiveCommands(new PDFSetGrayStrokeCommand(value));
        }

        /// <summary>
        /// 
        /// </summary>
        public void AddTemplate(PdfTemplate template, float a, float b, float c, float d, float e, float f)
        {
            // Drawn to DirectContent in both modes, like AddImage, but without flushing text or
            // pending moves first.
            DirectContent.AddTemplate(template, a, b, c, d, e, f);
            if (m_bDisableOpt)
                return;
            addToActiveCommands(new PDFAddTemplateCommand(template, a, b, c, d, e, f));
        }

        public static PdfOptimizedWriter GetInstance(iTextSharp.text.Document document, Stream os)
        {

            // The PdfDocument is created through its non-public constructor and registered as a
            // listener of document, so the document's events reach it.
            PdfDocument pdfDoc = (PdfDocument)Activator.CreateInstance(typeof(PdfDocument), true);
            document.AddDocListener(pdfDoc);
            PdfOptimizedWriter writer = new PdfOptimizedWriter(pdfDoc, os);
            writer.DisableOptimization = false;


            // AddWriter is non-public in PdfDocument, so it is found and invoked by reflection
            // with the new writer.
            typeof(PdfDocument).GetMethod("AddWriter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(pdfDoc, new object[] { writer });
            // Static fields: the most recent writer and document replace earlier ones for all code
            // that reads them.
            PDFCommand.writer = writer;

            // document must be an AccessiblePDFDoc; any other Document type makes this cast throw
            // InvalidCastException.
            currentDocument = (AccessiblePDFDoc)document;

            


            return writer;
        }
    }
}
