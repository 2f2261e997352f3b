/*
 * Groups the commands of one marked-content block, starting with the block's BDC command, and
 * executes them as a unit. The BDC supplies the container's type, order, footer and leave-empty
 * flags, its starting graphics state, and a bounding rectangle that is kept as a GDI+ Region for
 * overlap tests. getEndState walks a command list while tracking the graphics state through q/Q,
 * matrices, colors and fonts, and gives each nested container the state in effect at its position.
 * encapsulateChanges then wraps the commands in q/Q, replays that saved state unless the
 * state-modified flag is set, and runs PDFCommandOptimizer. Execute skips a container with nothing
 * to draw unless it is marked leave-empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GarsaNex.PAW.EmfParser
{

    class PDFContainerCommand : PDFTextCommand
    {
        /// <summary>
        /// Commands in drawing order. An element may also be a whole ArrayList added by addList,
        /// and executeList, getEndState and listContainsDrawing descend into such lists.
        /// </summary>
        protected ArrayList nestedCommands = new ArrayList();
        /// <summary>
        /// Graphics state in effect before the container starts; it stays null until
        /// setGraphicsStateBefore receives a non-null state.
        /// </summary>
        private BuffGState m_Buff;
        private int m_iOrder;			// container position identifier
        private bool m_bLeaveEmpty;	// all commands must be executed, no matter what is container's content
        protected bool m_bIsFooter;		// does the container belong to footer?
        /// <summary>
        /// Set to null by ReleaseGdiResources, after which IsRectInRegion returns false.
        /// </summary>
        private Region region;			// Container boundaries
        private bool m_bStateModified;		// Flag if the container states are saved from standard
        private string m_sContainerType;

        public bool isLeaveEmpty()
        {
            return m_bLeaveEmpty;
        }

        public String ContainerType
        {
            get
            {
                return m_sContainerType;
            }
        }

        public bool isFooter()
        {
            return m_bIsFooter;
        }

        public PDFContainerCommand(PDFBeginMarkedContentCommand bdc)
        {
            // The BDC becomes the first nested command; GetBoundingRectangle and setOrder later
            // find it by searching the list.
            nestedCommands.Add(bdc);
            m_sContainerType = bdc.getType();
            m_iOrder = bdc.getOrder();
            m_bStateModified = bdc.isStateModified();
            setGraphicsStateBefore(bdc.getGraphicsStateBefore());
            m_bLeaveEmpty = bdc.isLeaveEmpty();
            m_bIsFooter = bdc.isFooter();

            float left = bdc.getBoundingRectangle().Left;
            float top = bdc.getBoundingRectangle().Top;
            float width = bdc.getBoundingRectangle().Width;
            float height = bdc.getBoundingRectangle().Height;

            // The path is only needed to build the Region and is disposed right after.
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddRectangle(new RectangleF(left, top, width, height));
                region = new Region(path);
            }
        }

        public void ReleaseGdiResources()
        {
            if (region != null)
            {
                // Disposal errors are swallowed and the field is cleared, so a second call does
                // nothing.
                try { region.Dispose(); } catch { }
                region = null;
            }
        }
        public RectangleF GetBoundingRectangle()
        {
            // Returns the bounding rectangle of the first BDC in the list, or an all-zero
            // rectangle when there is none; canSwitchWithContainer treats an all-zero rectangle as
            // unknown.
            foreach (object curr in nestedCommands)
            {
                PDFBeginMarkedContentCommand beginMarkedContent = curr as PDFBeginMarkedContentCommand;
                if (beginMarkedContent != null)
                {
                    return beginMarkedContent.getBoundingRectangle();
                }
            }
            return new RectangleF(0, 0, 0, 0);
        }

        public bool IsRectInRegion(RectangleF rect)
        {
            if (region == null)
                return false;
            return region.IsVisible(rect);
        }

        public bool canSwitchWithContainer(PDFContainerCommand cont)
        {
            // Two containers may change places only when they do not overlap. The result is false
            // if either rectangle is all-zero. It is true if cont's rectangle lies wholly outside
            // this region, which includes the case where the region was already released.
            // Otherwise it is true only when the overlap has zero area. Example: with this region
            // at (0,0,100,100) and cont at (50,50,100,100), the overlap is 50 by 50, so the result
            // is false.
            RectangleF rect1 = cont.GetBoundingRectangle();
            if ((rect1.Left == 0) && (rect1.Top == 0) && (rect1.Width == 0) && (rect1.Height == 0))
                return false;
            RectangleF rect2 = GetBoundingRectangle();
            if ((rect2.Left == 0) && (rect2.Top == 0) && (rect2.Width == 0) && (rect2.Height == 0))
                return false;
            if (!IsRectInRegion(rect1))
                return true;
            // Intersecting a copy leaves this container's own region unchanged.
            using (Region region1 = new Region(region.GetRegionData()))
            {
                region1.Intersect(rect1);
                // Region.GetBounds needs a Graphics object, so a 1 by 1 bitmap provides one.
                using (Bitmap bmp = new Bitmap(1, 1))
                {
                    using (Graphics graph = Graphics.FromImage(bmp))
                    {
                        RectangleF rect = region1.GetBounds(graph);
                        return (rect.Width * rect.Height > 0) ? false : true;
                    }
                }
            }
        }

        public int getOrder()
        {
            return m_iOrder;
        }

        public void setOrder(int order)
        {
            m_iOrder = order;
            // Only the first BDC in the list receives the new order.
            foreach (object curr in nestedCommands)
            {
                PDFBeginMarkedContentCommand beginMarkedContent = curr as PDFBeginMarkedContentCommand;
                if (beginMarkedContent != null)
                {
                    beginMarkedContent.setOrder(order);
                    return;
                }
            }
        }

        public void addCommand(PDFCommand cmd)
        {
            nestedCommands.Add(cmd);
        }

        /// <summary>
        /// Add PDFCommands to container
        /// </summary>
        /// <param name="list"></param>
        public void addList(ArrayList list)
        {
            // The list is stored as one nested element; its items are not appended individually.
            nestedCommands.Add(list);
        }

        /// <summary>
        /// Executes the list of nested commands
        /// </summary>
        public override void Execute()
        {
            // A leave-empty container runs every command; any other container runs only when
            // containsExecutableCommand finds something that draws.
            if (m_bLeaveEmpty)
            {
                executeList(nestedCommands);
            }
            else
            {
                if (containsExecutableCommand())
                {
                    executeList(nestedCommands);
                }
            }
        }

        /// <summary>
        /// checks if the container contains at least one command which draws to PDF document
        /// </summary>
        /// <returns></returns>
        public bool containsExecutableCommand()
        {
            bool returnValue = false;
            // A list of exactly two commands, such as a BDC and its EMC, is treated as having
            // nothing to draw without being inspected.
            if (nestedCommands.Count == 2)
                return false;
            foreach (object cmd in nestedCommands)
            {
                // Line-painting commands, such as move, line and curve, and show-text commands
                // count as drawing, whether found directly or in nested lists at any depth. Nested
                // PDFContainerCommand elements are not looked into.
                PDFLinePaintingCommand line = cmd as PDFLinePaintingCommand;
                PDFShowTextCommand text = cmd as PDFShowTextCommand;
                ArrayList arrCmd = cmd as ArrayList;
                if (line != null || text != null || (arrCmd != null && listContainsDrawing(arrCmd)))
                {
                    returnValue = true;
                    break;
                }
            }
            return returnValue;
        }

        private static bool listContainsDrawing(ArrayList list)
        {
            foreach (object curr in list)
            {
                ArrayList arrCmd = curr as ArrayList;
                if (curr is PDFLinePaintingCommand || curr is PDFShowTextCommand || (arrCmd != null && listContainsDrawing(arrCmd)))
                    return true;
            }
            return false;
        }

        public void setGraphicsStateBefore(BuffGState state)
        {
            // A null state leaves the previous m_Buff in place; otherwise a new BuffGState built
            // from the given one is stored instead of the caller's object.
            if (state != null)
            {
                m_Buff = new BuffGState(state);
            }
        }

        /// <summary>
        /// Execute save command and all commands which are necessary to restore state before draw
        /// whole container. At the end restore previous state.
        /// </summary>
        public void encapsulateChanges()
        {
            ArrayList arrList = new ArrayList();
            arrList.Add(new PDFSaveStateCommand());

            // The before-state is replayed only when the state-modified flag is clear and a
            // before-state was set. setGraphicsStateBefore must therefore run before this method
            // for that state to appear inside the q/Q pair.
            if (!isStateModified() && m_Buff != null)
            {
                arrList.AddRange(m_Buff.generateCommands(true));
            }
            arrList.AddRange(nestedCommands);
            arrList.Add(new PDFRestoreStateCommand());
            // Refills the same list object instead of replacing the reference, before the
            // optimizer runs.
            nestedCommands.Clear();
            nestedCommands.AddRange(arrList);
            optimizeCommands();
        }

        protected void optimizeCommands()
        {
            if (!m_bLeaveEmpty)
            {
                // The optimizer can return a new list object, so the field is reassigned;
                // leave-empty containers keep their commands exactly as built.
                nestedCommands = PDFCommandOptimizer.getOptimizedCommandList(nestedCommands);
            }
        }

        /// <summary>
        /// Compares inner states with outer.
        /// </summary>
        /// <returns>True if states are different</returns>
        public bool containerChangesState()
        {

            BuffGState beginState = m_Buff;
            BuffGState endState = getEndState();
            // BuffGState's != compares the states' values (isEqual), so a new end state equal to the
            // start reports no change.
            if (beginState != endState)
            {
                return true;
            }
            return false;
        }

        public BuffGState getEndState()
        {
            // Works on a new BuffGState built from m_Buff rather than on m_Buff itself.
            BuffGState currState = new BuffGState(m_Buff);
            this.getEndState(nestedCommands, ref currState);
            return currState;
        }

        public BuffGState getState(ref Stack<BuffGState> StateStack, BuffGState currentState)
        {
            // Walks only the top-level commands, not nested lists or containers. It uses the
            // caller's stack, so a q in one container can be matched by a Q in a later one. A Q
            // that arrives while the stack is empty makes Stack.Pop throw
            // InvalidOperationException.
            foreach (object curr in nestedCommands)
            {
                if (curr is PDFSaveStateCommand)
                {
                    StateStack.Push(new BuffGState(currentState));
                    continue;
                }
                if (curr is PDFRestoreStateCommand)
                {
                    currentState = StateStack.Pop();
                    continue;
                }
                PDFConcatCTMCommand newMatrix = curr as PDFConcatCTMCommand;
                if (newMatrix != null)
                {
                    currentState.appendMatrix(newMatrix.getMatrix());
                    continue;
                }
                PDFSetTextRenderingModeCommand starter = curr as PDFSetTextRenderingModeCommand;
                if (starter != null)
                {
                    currentState.setTextRenderingMode(starter.m_value);
                    continue;
                }
                PDFRGBFillCommand fill = curr as PDFRGBFillCommand;
                if (fill != null)
                {
                    currentState.setFillColor(fill.Red, fill.Green, fill.Blue);
                    continue;
                }
                PDFRGBStrokeCommand stroke = curr as PDFRGBStrokeCommand;
                if (stroke != null)
                {
                    currentState.setStrokeColor(stroke.Red, stroke.Green, stroke.Blue);
                    continue;
                }

                PDFSetFontAndSizeCommand font = curr as PDFSetFontAndSizeCommand;
                if (font != null)
                {
                    currentState.setFont(font.Font, font.FontSize);
                    continue;
                }
                PDFSetHorizontalScalingCommand horizontalScaling = curr as PDFSetHorizontalScalingCommand;
                if (horizontalScaling != null)
                {
                    currentState.setHorizontalScaling(horizontalScaling.Scale);
                    continue;
                }
                PDFSetGrayFillCommand grayFill = curr as PDFSetGrayFillCommand;
                if (grayFill != null)
                {
                    currentState.setGrayFill(grayFill.m_fValue);
                    continue;
                }
                PDFSetGrayStrokeCommand grayStroke = curr as PDFSetGrayStrokeCommand;
                if (grayStroke != null)
                {
                    currentState.setGrayStroke(grayStroke.m_fValue);
                    continue;
                }
            }
            return currentState;
        }

        /// <summary>
        /// Advances drawing state by passed commands
        /// </summary>
        /// <param name="state">Resulting state.</param>
        /// <param name="drawingCommands">List of commands.</param>
        protected void getEndState(ArrayList drawingCommands, ref BuffGState state)
        {
            // Each call has its own stack, so q and Q are paired only within one list level, while
            // nested lists share the running state through ref currState.
            Stack<BuffGState> st = new Stack<BuffGState>();
            BuffGState currState = state;

            foreach (object curr in drawingCommands)
            {
                ArrayList arrCmd = curr as ArrayList;
                if (arrCmd != null)
                {
                    getEndState(arrCmd, ref currState);
                    continue;
                }

                if (curr is PDFSaveStateCommand)
                {
                    st.Push(new BuffGState(currState));
                }
                if (curr is PDFRestoreStateCommand)
                {
                    currState = st.Pop();
                }

                PDFSetTextRenderingModeCommand starter = curr as PDFSetTextRenderingModeCommand;
                if (starter != null)
                {
                    currState.setTextRenderingMode(starter.m_value);
                }

                PDFConcatCTMCommand ctm = curr as PDFConcatCTMCommand;
                if (ctm != null)
                {
                    currState.appendMatrix(ctm.getMatrix());
                }

                // A nested container is given the state reached at its position, which its
                // encapsulateChanges later replays. The container's own commands are not applied
                // to currState here.
                PDFContainerCommand cont = curr as PDFContainerCommand;
                if (cont != null)
                {
                    cont.setGraphicsStateBefore(currState);
                }

                PDFRGBFillCommand fill = curr as PDFRGBFillCommand;
                if (fill != null)
                {
                    currState.setFillColor(fill.Red, fill.Green, fill.Blue);
                }

                PDFRGBStrokeCommand stroke = curr as PDFRGBStrokeCommand;
                if (stroke != null)
                {
                    currState.setStrokeColor(stroke.Red, stroke.Green, stroke.Blue);
                }
                PDFSetFontAndSizeCommand font = curr as PDFSetFontAndSizeCommand;
                if (font != null)
                {
                    currState.setFont(font.Font, font.FontSize);
                }
                PDFSetHorizontalScalingCommand horizontalScaling = curr as PDFSetHorizontalScalingCommand;
                if (horizontalScaling != null)
                {
                    currState.setHorizontalScaling(horizontalScaling.Scale);
                }
                PDFSetGrayFillCommand grayFill = curr as PDFSetGrayFillCommand;
                if (grayFill != null)
                {
                    currState.setGrayFill(grayFill.m_fValue);
                }
                PDFSetGrayStrokeCommand grayStroke = curr as PDFSetGrayStrokeCommand;
                if (grayStroke != null)
                {
                    currState.setGrayStroke(grayStroke.m_fValue);
                }
            }
            // After a Q, currState is the popped object, and that object is what the caller
            // receives.
            state = currState;
        }

        public ArrayList getNestedCommands()
        {
            return nestedCommands;
        }

        /// <summary>
        /// returns list of commands enclosed with BMC and EMC commands
        /// </summary>
        /// <returns></returns>
        public ArrayList getMarkedCommands()
        {
            PDFEndMarkedContentCommand emc = null;
            ArrayList result = new ArrayList();
            // Keeps every top-level element except BDC and EMC commands, in their original order;
            // the elements are the same objects, and only the list is new.
            foreach (object curr in nestedCommands)
            {
                PDFBeginMarkedContentCommand bmc = curr as PDFBeginMarkedContentCommand;
                emc = curr as PDFEndMarkedContentCommand;
                if (bmc == null && emc == null)
                {
                    result.Add(curr);
                }
            }
            return result;
        }

        public void addToMarkedCommands(ArrayList commands)
        {
            // Inserts the commands just before the first EMC, and adds nothing when there is no
            // EMC. Example: adding [a, b] to [bdc, x, emc] inserts b and then a at index 2, giving
            // [bdc, x, a, b, emc].
            for (int i = 0; i < nestedCommands.Count; i++)
            {
                if (nestedCommands[i] is PDFEndMarkedContentCommand)
                {
                    // preserve commands ordering
                    for (int j = commands.Count - 1; j >= 0; j--)
                    {
                        nestedCommands.Insert(i, commands[j]);
                    }
                    return;
                }
            }
        }
        protected void executeList(ArrayList list)
        {
            // Runs commands in list order and descends into nested lists; elements that are
            // neither a list nor a PDFCommand are skipped.
            foreach (object curr in list)
            {
                ArrayList arrCmd = curr as ArrayList;
                if (arrCmd != null)
                {
                    executeList(arrCmd);
                    continue;
                }
                PDFCommand cmd = curr as PDFCommand;
                if (cmd != null)
                {
                    cmd.Execute();
                }
            }
        }

        public void setStateModified(bool flag)
        {
            // When set, encapsulateChanges does not replay the saved before-state.
            m_bStateModified = flag;
        }

        public bool isStateModified()
        {
            return m_bStateModified;
        }
    }
}
