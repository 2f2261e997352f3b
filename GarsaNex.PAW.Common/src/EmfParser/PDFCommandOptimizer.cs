/*
 * Rewrites a list of PDF drawing commands into a shorter list that draws the same thing, before
 * the list is executed. getOptimizedCommandList chains the passes: removeEmptyText runs first,
 * removeRedundantSetRendingMode runs last, and each pass takes the previous pass's output.
 * rearrangeFillColorCommands and the removeUnneccesary* passes change the list they are given in
 * place and return it, while the other passes build a new list. Callers must therefore use the
 * returned list and must not rely on the input being unchanged. Most passes decide by looking at
 * adjacent commands, or at one pending command that is held back until a command that uses it
 * appears.
 */
using System.Collections;
using System.Collections.Generic;

namespace GarsaNex.PAW.EmfParser
{
    class PDFCommandOptimizer
    {
        public static ArrayList getOptimizedCommandList(ArrayList nestedCommands)
        {
            // Order matters here. rearrangeFillColorCommands must run before checkPathSyntax, so
            // that a fill color lying between a move and its fill is moved in front of the move.
            // checkPathSyntax does not accept a fill color inside an open path. If the color were
            // still there, it would insert a new-path command before the color, and the later fill
            // would no longer have that path to fill.
            return removeRedundantSetRendingMode(
                removeEmptyPath(
                removeSaveRestore(
                removeUnneccesaryStrokeColors(
                removeUnneccesaryFillColors(
                removeUnneccesaryMatrices(
                removeUnneccesaryFonts(
                checkPathSyntax(
                rearrangeFillColorCommands(
                removeRedundantBeginEndText(
                removeEmptyText(
                    nestedCommands)))))))))));
        }

        /// <summary>
        /// Removes set text rendering mode commands mode commands which have the previous set mode command, as their direct parent
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static ArrayList removeRedundantSetRendingMode(ArrayList list)
        {
            ArrayList resultList = new ArrayList();
            if (list.Count == 0)
            {
                return resultList;
            }

            // Drops list[i] when it and the next command are both rendering-mode commands with the
            // same m_value, so in a run of equal modes only the last one survives. Example: [mode
            // 0, mode 0, mode 1] skips index 0 and keeps index 1 and the last command, giving
            // [mode 0, mode 1].
            for (int i = 0; i < list.Count - 1; ++i)
            {
                PDFSetTextRenderingModeCommand cmd1 = list[i] as PDFSetTextRenderingModeCommand;
                PDFSetTextRenderingModeCommand cmd2 = list[i + 1] as PDFSetTextRenderingModeCommand;
                if (cmd1 != null && cmd2 != null)
                {
                    if (cmd1.m_value == cmd2.m_value)
                    {
                        continue;
                    }
                }
                resultList.Add(list[i]);
            }
            // The loop stops one element short, so the last command is never compared with a
            // successor and is always kept.
            resultList.Add(list[list.Count - 1]);

            return resultList;
        }

        /// <summary>
        /// Removes a BT or ET command that is directly followed by another command of the same kind
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static ArrayList removeRedundantBeginEndText(ArrayList list)
        {
            ArrayList resultList = new ArrayList();
            // With an empty list the loop does not run and there is no last element to add.
            for (int i = 0; i < list.Count - 1; ++i)
            {
                // Of two adjacent BT commands the first is dropped and the second kept, and the
                // same holds for two adjacent ET commands. Example: [BT, BT, show text, ET, ET]
                // becomes [BT, show text, ET].
                PDFBeginTextCommand cmd1 = list[i] as PDFBeginTextCommand;
                PDFBeginTextCommand cmd2 = list[i + 1] as PDFBeginTextCommand;
                if (cmd1 != null && cmd2 != null)
                {
                    continue;
                }
                PDFEndTextCommand cmd3 = list[i] as PDFEndTextCommand;
                PDFEndTextCommand cmd4 = list[i + 1] as PDFEndTextCommand;
                if (cmd3 != null && cmd4 != null)
                {
                    continue;
                }
                resultList.Add(list[i]);
            }
            if (list.Count > 0)
            {
                resultList.Add(list[list.Count - 1]);
            }
            return resultList;
        }

        /// <summary>
        /// An append a new path command to path drawing command sequences, which do not have it.
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static ArrayList checkPathSyntax(ArrayList list)
        {
            // Holds the move command that opened the current path, or null when no path is open;
            // the following commands are checked only while it is set.
            PDFMoveCommand moveCmd = null;
            ArrayList result = new ArrayList();

            foreach (object curr in list)
            {
                PDFMoveCommand currMove = curr as PDFMoveCommand;
                if (currMove != null)
                {
                    result.Add(curr);
                    // A further move while a path is open simply restarts tracking from that move.
                    moveCmd = currMove;
                    continue;
                }
                if (moveCmd != null)
                {
                    PDFStrokeCommand currStroke = curr as PDFStrokeCommand;
                    PDFCommandClosePathStroke currCloseStroke = curr as PDFCommandClosePathStroke;
                    PDFFillCommand currFill = curr as PDFFillCommand;
                    PDFEoFillCommand currEoFill = curr as PDFEoFillCommand;
                    PDFNewPathCommand currNew = curr as PDFNewPathCommand;
                    PDFEoClipCommand currEoClip = curr as PDFEoClipCommand;
                    PDFCommandClip currClip = curr as PDFCommandClip;
                    PDFArcCommand currArcCommand = curr as PDFArcCommand;
                    PDFClosePathCommand currClosePath = curr as PDFClosePathCommand;
                    PDFCurveToCommand currCurveTo = curr as PDFCurveToCommand;
                    PDFLineToCommand currLineTo = curr as PDFLineToCommand;
                    PDFRectangleCommand currRect = curr as PDFRectangleCommand;
                    PDFRGBStrokeCommand currRGB = curr as PDFRGBStrokeCommand;
                    PDFSetGrayStrokeCommand currGray = curr as PDFSetGrayStrokeCommand;
                    PDFClosePathFillStrokeCommand currCloseFillStroke = curr as PDFClosePathFillStrokeCommand;
                    PDFClosePathEoFillStrokeCommand currCloseEoFillStroke = curr as PDFClosePathEoFillStrokeCommand;

                    // These commands end the path, either by painting it or by discarding it with
                    // a new-path command, so tracking stops and they pass through unchanged.
                    if (currNew != null || currEoFill != null || currFill != null || currStroke != null || currCloseStroke != null
                        || currCloseFillStroke != null || currCloseEoFillStroke != null)
                    {
                        moveCmd = null;
                        result.Add(curr);
                    }
                    else
                        if (currClip != null || currEoClip != null || currArcCommand != null || currCurveTo != null || currLineTo != null || currRect != null
                            || currClosePath != null || currRGB != null || currGray != null)
                    {
                        // Path construction commands, clipping commands and stroke color settings
                        // (RGB or gray) are accepted inside an open path and keep it open.
                        result.Add(curr);
                    }
                    else
                    {
                        // Any other command that arrives while a path is open is preceded by an
                        // inserted new-path command, which ends the path first. Example: [move,
                        // line, show text] becomes [move, line, new path, show text].
                        result.Add(new PDFNewPathCommand());
                        result.Add(curr);
                        moveCmd = null;
                    }
                    continue;
                }
                // Outside a path every command is copied as is; a path still open at the end of
                // the list gets no new-path command.
                result.Add(curr);
            }
            return result;
        }

        /// <summary>
        /// Rearranges fill command sequences that can be removed by removeUnNeccessaryFillColors
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static ArrayList rearrangeFillColorCommands(ArrayList list)
        {
            // Index of the latest move command that no path-ending command has followed yet, or -1
            // when no path is open.
            int moveCommandIndex = -1;

            for (int i = 0; i < list.Count - 1; ++i)
            {
                PDFMoveCommand curr = list[i] as PDFMoveCommand;
                PDFRGBFillCommand currFillCmd = list[i] as PDFRGBFillCommand;
                PDFSetGrayFillCommand currSetGrayFillCmd = list[i] as PDFSetGrayFillCommand;
                PDFFillCommand currFill = list[i + 1] as PDFFillCommand;
                PDFEoFillCommand currEoFill = list[i + 1] as PDFEoFillCommand;
                PDFClosePathFillStrokeCommand currCloseFillStrokeCmd = list[i + 1] as PDFClosePathFillStrokeCommand;
                PDFClosePathEoFillStrokeCommand currCloseEoFillStrokeCmd = list[i + 1] as PDFClosePathEoFillStrokeCommand;
                if (curr != null)
                {
                    moveCommandIndex = i;
                    continue;
                }
                // A painting or new-path command ends the path, so no later color is moved in
                // front of that move.
                if (list[i] is PDFFillCommand || list[i] is PDFEoFillCommand || list[i] is PDFClosePathFillStrokeCommand
                    || list[i] is PDFClosePathEoFillStrokeCommand || list[i] is PDFStrokeCommand
                    || list[i] is PDFCommandClosePathStroke || list[i] is PDFNewPathCommand)
                {
                    moveCommandIndex = -1;
                }
                if (currFillCmd != null)
                {
                    if (currFill != null || currEoFill != null || currCloseEoFillStrokeCmd != null || currCloseFillStrokeCmd != null)
                    {
                        // An RGB fill color directly followed by a fill-type painting command
                        // inside an open path is removed from i and reinserted at the move's
                        // index, ahead of the path. Example: [move, line, fill color, fill]
                        // becomes [fill color, move, line, fill]. Removing at 2 shifts the fill to
                        // 2, and inserting at 0 shifts it back to 3, so the fill still sits at i +
                        // 1.
                        if (moveCommandIndex != -1)
                        {
                            list.RemoveAt(i);
                            list.Insert(moveCommandIndex, currFillCmd);
                            continue;
                        }
                    }
                }
                if (currSetGrayFillCmd != null)
                {
                    if (currFill != null || currEoFill != null || currCloseEoFillStrokeCmd != null || currCloseFillStrokeCmd != null)
                    {
                        if (moveCommandIndex != -1)
                        {
                            // Same move for a gray fill color directly followed by a fill-type
                            // painting command.
                            list.RemoveAt(i);
                            list.Insert(moveCommandIndex, currSetGrayFillCmd);
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// removes BT/ET sequence, if BT doesn't have any text command after it
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static ArrayList removeEmptyText(ArrayList list)
        {
            // A BT held back until the next command shows whether the text object is empty.
            PDFBeginTextCommand currBT = null;
            ArrayList result = new ArrayList();

            foreach (object curr in list)
            {
                // A BT directly followed by ET is dropped together with that ET. Example: [BT, ET,
                // BT, show text, ET] becomes [BT, show text, ET].
                if (curr is PDFEndTextCommand && currBT != null)
                {
                    currBT = null;
                    continue;
                }
                if (currBT != null)
                {
                    // The command that follows a held BT is copied straight through, even if it is
                    // another BT, so [BT, BT, ET] stays unchanged here.
                    // removeRedundantBeginEndText, which runs next in getOptimizedCommandList,
                    // then drops the first BT.
                    result.Add(currBT);
                    currBT = null;
                    result.Add(curr);
                    continue;
                }
                currBT = curr as PDFBeginTextCommand;
                if (currBT == null)
                {
                    result.Add(curr);
                }
            }
            // A BT that is the last element is still held when the loop ends and is not added.
            return result;
        }

        /// <summary>
        /// Drops a CTM command that is not followed by a line painting or begin text command
        /// </summary>
        /// <param name="nestedCommands"></param>
        /// <returns></returns>
        public static ArrayList removeUnneccesaryMatrices(ArrayList nestedCommands)
        {
            // Commands are regrouped in newList and copied back into nestedCommands at the end, so
            // the caller's list object is changed in place.
            ArrayList newList = new ArrayList();
            ArrayList postponed = new ArrayList();
            // The first matrix command seen since the last flush. Later commands, including later
            // matrix commands, wait in postponed until a line-painting command or BT shows that
            // the matrix is used.
            PDFConcatCTMCommand currConcat = null;
            foreach (PDFCommand cmd in nestedCommands)
            {
                PDFBeginTextCommand beginText = cmd as PDFBeginTextCommand;
                if (cmd is PDFLinePaintingCommand || beginText != null)
                {
                    // Flush: the held matrix, then postponed, then this command. This keeps the
                    // original order, because the held matrix came before everything in postponed.
                    if (currConcat != null)
                    {
                        newList.Add(currConcat);
                    }
                    newList.AddRange(postponed);
                    postponed.Clear();
                    newList.Add(cmd);
                    currConcat = null;
                    continue;
                }
                PDFConcatCTMCommand newConcat = cmd as PDFConcatCTMCommand;
                if (newConcat != null)
                {
                    if (currConcat == null)
                    {
                        currConcat = newConcat;
                    }
                    else
                    {
                        postponed.Add(cmd);
                    }
                    continue;
                }
                if (currConcat != null)
                {
                    postponed.Add(cmd);
                }
                else
                {
                    newList.Add(cmd);
                }
            }
            // When no later line-painting or BT command follows, the postponed commands are still
            // kept but the held matrix is dropped. Example: [matrix 1, q, matrix 2, Q] becomes [q,
            // matrix 2, Q].
            if (postponed.Count > 0)
            {
                newList.AddRange(postponed);
            }
            nestedCommands.Clear();
            nestedCommands.AddRange(newList);
            return nestedCommands;
        }

        /// <summary>
        /// Drops font commands that are not followed by text painting
        /// </summary>
        /// <param name="nestedCommands"></param>
        /// <returns></returns>
        public static ArrayList removeUnneccesaryFonts(ArrayList nestedCommands)
        {
            ArrayList newList = new ArrayList();
            ArrayList postponed = new ArrayList();
            // The latest font command not yet followed by text; the commands after it wait in
            // postponed.
            PDFSetFontAndSizeCommand currFont = null;
            foreach (PDFCommand cmd in nestedCommands)
            {
                PDFSetFontAndSizeCommand font = cmd as PDFSetFontAndSizeCommand;
                if (font != null)
                {
                    // A new font command replaces the held one, which is dropped, after the
                    // commands postponed behind the old font have been flushed so their position
                    // is kept. Example: [font 1, X, font 2, move text] becomes [X, font 2, move
                    // text] when X is not a text command.
                    if (currFont != null)
                    {
                        newList.AddRange(postponed);
                        postponed.Clear();
                    }
                    if (font != null)
                    {
                        currFont = (font);
                    }
                    continue;
                }

                PDFTextCommand paintingTextCmd = cmd as PDFTextCommand;
                PDFBeginMarkedContentCommand bdcCmd = cmd as PDFBeginMarkedContentCommand;
                PDFEndMarkedContentCommand emcCmd = cmd as PDFEndMarkedContentCommand;
                PDFEndTextCommand etCmd = cmd as PDFEndTextCommand;
                // Any PDFTextCommand other than BDC, EMC or ET counts as text that needs the font.
                // This includes move-text commands and nested PDFContainerCommand objects, which
                // both derive from PDFTextCommand.
                if (paintingTextCmd != null && !(bdcCmd != null || emcCmd != null || etCmd != null))
                {
                    if (currFont != null)
                    {
                        newList.Add(currFont);
                    }
                    newList.AddRange(postponed);
                    postponed.Clear();
                    newList.Add(cmd);
                    currFont = null;
                    continue;
                }
                if (currFont != null)
                {
                    postponed.Add(cmd);
                }
                else
                {
                    newList.Add(cmd);
                }
            }
            // A font still held at the end of the list is dropped, but its postponed commands are
            // kept.
            if (postponed.Count > 0)
            {
                newList.AddRange(postponed);
            }
            nestedCommands.Clear();
            nestedCommands.AddRange(newList);
            return nestedCommands;
        }

        /// <summary>
        /// Drops RGBfillColor commands that are not followed by a paint command
        /// </summary>
        /// <param name="nestedCommands"></param>
        /// <returns></returns>
        public static ArrayList removeUnneccesaryFillColors(ArrayList nestedCommands)
        {
            ArrayList newList = new ArrayList();
            ArrayList postponed = new ArrayList();
            // The latest RGB fill color not yet used by a fill or by text.
            PDFRGBFillCommand currFillColor = null;
            foreach (PDFCommand cmd in nestedCommands)
            {
                PDFFillCommand fill = cmd as PDFFillCommand;
                PDFEoFillCommand eofill = cmd as PDFEoFillCommand;
                PDFBeginTextCommand beginText = cmd as PDFBeginTextCommand;
                PDFClosePathEoFillStrokeCommand closeEoFillStroke = cmd as PDFClosePathEoFillStrokeCommand;
                PDFClosePathFillStrokeCommand closeFillStroke = cmd as PDFClosePathFillStrokeCommand;

                // Fill-type painting commands count as uses of the fill color. BT counts as a use
                // too, because text in the default rendering mode is painted with the fill color.
                if (fill != null || eofill != null || beginText != null || closeEoFillStroke != null || closeFillStroke != null)
                {
                    if (currFillColor != null)
                    {
                        newList.Add(currFillColor);
                    }
                    newList.AddRange(postponed);
                    postponed.Clear();
                    newList.Add(cmd);
                    currFillColor = null;
                    continue;
                }
                PDFRGBFillCommand newFillColor = cmd as PDFRGBFillCommand;
                if (newFillColor != null)
                {
                    // A second color that arrives before any use replaces the first, which is
                    // dropped after its postponed commands are flushed. Example: [color 1, rect,
                    // color 2, rect, fill] becomes [rect, color 2, rect, fill].
                    if (currFillColor == null)
                    {
                        currFillColor = newFillColor;
                        continue;
                    }
                    else
                    {
                        newList.AddRange(postponed);
                        postponed.Clear();
                        currFillColor = newFillColor;
                    }
                }
                else
                {
                    if (currFillColor != null)
                    {
                        postponed.Add(cmd);
                    }
                    else
                    {
                        newList.Add(cmd);
                    }
                }
            }
            // A color still unused at the end of the list is dropped. Gray fill colors are not
            // handled here and pass through like any other command.
            if (postponed.Count > 0)
            {
                newList.AddRange(postponed);
            }
            nestedCommands.Clear();
            nestedCommands.AddRange(newList);
            return nestedCommands;
        }

        /// <summary>
        /// Removes empty paths
        /// </summary>
        /// <param name="nestedCommands"></param>
        /// <returns></returns>
        public static ArrayList removeEmptyPath(ArrayList nestedCommands)
        {
            ArrayList newList = new ArrayList();
            // Only a list of exactly three commands is checked, and then every new-path command in
            // it is removed: [q, n, Q] becomes [q, Q]. removeSaveRestore ran earlier in
            // getOptimizedCommandList, so that q/Q pair is left in place. Lists of any other
            // length are returned as given.
            if (nestedCommands.Count == 3)
            {
                foreach (PDFCommand cmd in nestedCommands)
                {
                    PDFNewPathCommand file = cmd as PDFNewPathCommand;
                    if (file == null)
                    {
                        newList.Add(cmd);
                    }
                }
                return newList;
            }
            return nestedCommands;
        }

        /// <summary>
        /// Drops RGBstroke commands that are not followed by a stroke command
        /// </summary>
        /// <param name="nestedCommands"></param>
        /// <returns></returns>
        public static ArrayList removeUnneccesaryStrokeColors(ArrayList nestedCommands)
        {
            ArrayList newList = new ArrayList();
            ArrayList postponed = new ArrayList();
            PDFRGBStrokeCommand currStrokeColor = null;
            foreach (PDFCommand cmd in nestedCommands)
            {
                PDFStrokeCommand stroke = cmd as PDFStrokeCommand;
                PDFCommandClosePathStroke closeStroke = cmd as PDFCommandClosePathStroke;
                PDFClosePathEoFillStrokeCommand closeEoFillStroke = cmd as PDFClosePathEoFillStrokeCommand;
                PDFClosePathFillStrokeCommand closeFillStroke = cmd as PDFClosePathFillStrokeCommand;
                PDFShowTextCommand showTxtCmd = cmd as PDFShowTextCommand;
                // Stroking painting commands and show-text count as uses of the stroke color, but
                // fill-only painting does not. So an RGB stroke color followed only by [move,
                // line, fill] is dropped, and those three commands are kept.
                if (stroke != null || closeEoFillStroke != null || closeFillStroke != null || closeStroke != null || showTxtCmd != null)
                {
                    if (currStrokeColor != null)
                    {
                        newList.Add(currStrokeColor);
                    }
                    newList.AddRange(postponed);
                    postponed.Clear();
                    newList.Add(cmd);
                    currStrokeColor = null;
                    continue;
                }
                PDFRGBStrokeCommand newStrokeColor = cmd as PDFRGBStrokeCommand;
                if (newStrokeColor != null)
                {
                    // As in removeUnneccesaryFillColors, a second color that arrives before any
                    // use replaces the first, and the first is dropped.
                    if (currStrokeColor == null)
                    {
                        currStrokeColor = newStrokeColor;
                        continue;
                    }
                    else
                    {
                        newList.AddRange(postponed);
                        postponed.Clear();
                        currStrokeColor = newStrokeColor;
                    }
                }
                else
                {
                    if (currStrokeColor != null)
                    {
                        postponed.Add(cmd);
                    }
                    else
                    {
                        newList.Add(cmd);
                    }
                }
            }
            // A stroke color still unused at the end is dropped; its postponed commands are kept.
            if (postponed.Count > 0)
            {
                newList.AddRange(postponed);
            }
            nestedCommands.Clear();
            nestedCommands.AddRange(newList);
            return nestedCommands;
        }

        /// <summary>
        /// Removes redundant save/restore state commands. It means, for example, that (q) pair, which doesn't have commands between.
        /// </summary>
        /// <param name="list">command list</param>
        /// <returns>command list without redundant pairs.</returns>
        public static ArrayList removeSaveRestore(ArrayList list)
        {
            ArrayList returnList = new ArrayList();
            int i = 0;
            // Only a q immediately followed by Q is removed, in a single pass, so [q, q, Q, Q]
            // becomes [q, Q]; an outer pair that becomes empty this way is left in place.
            for (; i < list.Count - 1; i++)
            {
                if (list[i] is PDFSaveStateCommand)
                {
                    if (list[i + 1] is PDFRestoreStateCommand)
                    {
                        // Skips the Q as well. When that Q is the last element, i ends at Count,
                        // so the check after the loop adds nothing.
                        i++;
                        continue;
                    }
                }
                returnList.Add(list[i]);
            }
            // Adds the last element unless it was consumed by a removed pair. For an empty list, i
            // is 0 and Count - 1 is -1, so nothing is added.
            if (i == list.Count - 1)
            {
                returnList.Add(list[i]);
            }
            return returnList;
        }
    }
}
