/*
 * Tags the text of a PowerPoint TextFrame paragraph by paragraph and supplies the frame's
 * geometry. Tag first asks the root presentation to register the frame's lists. It then passes
 * each paragraph range to TGParagraph and stores each paragraph's start in the field that backs
 * Cursor. BoundingBox and Rotation come from the text range and the frame orientation.
 * GetNearestLeftElemetEndPostionTo walks paragraphs, runs and lines to find the nearest text end
 * left of a position.
 */
using System;
using System.Collections.Generic;

using MsoCore = Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using GarsaNex.PAW.Common;

namespace GarsaNex.PAW.Converters.PowerPoint
{
    using PowerPoint = Microsoft.Office.Interop.PowerPoint;

    internal class TGTextFrame : Taggable, ITagGenerator
    {
        PowerPoint.TextFrame _textFrame;
        BoundingBox _bb;

        /// <summary>
        /// Start of the latest paragraph handed out by Tag; it is also what Cursor reads and
        /// writes.
        /// </summary>
        private int cursor;

        public List<BoundingBox> _TextSections = new List<BoundingBox>();

        public override List<BoundingBox> TextSections
        {

            get
            {
                return _TextSections;

            }
        }


        public TGTextFrame(Taggable parent, PowerPoint.TextFrame textFrame) : base(parent)
        {
            _textFrame = textFrame;
        }

        // Exposure properties
        public PowerPoint.TextFrame TextFrame { get { return _textFrame; } }

        public override GarsaNex.PAW.Common.BoundingBox BoundingBox
        {
            get
            {
                // Computed on first use from the text range bounds, offset by ShiftX and ShiftY,
                // then cached, so later text changes don't move it.
                if(_bb == null)
                    _bb = new GarsaNex.PAW.Common.BoundingBox(ShiftX + _textFrame.TextRange.BoundLeft, ShiftY + _textFrame.TextRange.BoundTop, _textFrame.TextRange.BoundWidth, _textFrame.TextRange.BoundHeight, true);

                return _bb;
            }
        }

        override public string ObjectID { get { return "wdTextFrameStory" + Parent.ObjectID; } }


        public override bool Tag()
        {
            // The frame's lists come first, so its paragraphs are placed in them.
            Taggable root = this;
            // Climbs to the top of the parent chain; AddLists runs only if that root is a
            // TGPresentation.
            while (root.Parent != null)
                root = root.Parent;
            (root as TGPresentation)?.AddLists(ObjectID);
            int par = 1;
            // Paragraphs are fetched one at a time. The loop ends when a request returns an empty
            // range at the start already recorded, which marks the end of the paragraphs.
            while (true)
            {
                PowerPoint.TextRange pTextRange = _textFrame.TextRange.Paragraphs(par++, 1);
                if (pTextRange.Start == cursor && pTextRange.Length == 0)
                    break;
                cursor = pTextRange.Start;

                new TGParagraph(this, pTextRange).Tag();
            }
            return true;
        }

        public override int Cursor
        {
            get
            {
                return cursor;
            }

            set
            {
                cursor = value;
            }
        }
        
        public override float Rotation
        {
            get
            {
                // Downward adds 90 degrees to the parent's rotation and Upward and Vertical
                // subtract 90; Horizontal and any other orientation keep the parent's rotation.
                switch (_textFrame.Orientation)
                {
                    case MsoCore.MsoTextOrientation.msoTextOrientationDownward:
                        return Parent.Rotation + 90;    // !!! We assume this textrame is an only paragraph
                    case MsoCore.MsoTextOrientation.msoTextOrientationUpward:
                        return Parent.Rotation - 90;    // !!! We assume this textrame is an only paragraph
                    case MsoCore.MsoTextOrientation.msoTextOrientationVertical:
                        return Parent.Rotation - 90;    // !!! We assume this textrame is an only paragraph
                    case MsoCore.MsoTextOrientation.msoTextOrientationHorizontal:
                    default:
                        return Parent.Rotation;
                }
            }
        }

        #region PointPerfect

        /// <summary>
        /// Returns the largest right edge of a non-blank line that lies strictly between the
        /// parent's answer and posQ, or the parent's answer if no line does. Example: with posQ
        /// 300, a parent answer of 100 and lines ending at 150, 280 and 320, the result is 280.
        /// </summary>
        public override float GetNearestLeftElemetEndPostionTo(float posQ)
        {
            float posA = Parent.GetNearestLeftElemetEndPostionTo(posQ);

            int prevStart = 0;
            try
            {
                int par = 1;
                while (true)
                {
                   PowerPoint.TextRange tRange = _textFrame.TextRange.Paragraphs(par++, 1);

                    if (tRange.Start == prevStart && tRange.Length == 0)
                        break;                
                    prevStart = tRange.Start;

 
                    int run = 1;
                    int prevRunStart = 0;
                    while (true)
                    {
                      // Runs and lines are requested with -1 as the length; each loop stops when a
                      // request returns the same start as the previous one.
                      PowerPoint.TextRange runTR = tRange.Runs(run++, -1);

                        if (runTR.Start == prevRunStart)
                            break;
                        prevRunStart = runTR.Start;

                        int lineInd = 1; // Start line numbering with 1
                        int prevStartLine = 0;
                        while (true)
                        {
                           PowerPoint.TextRange line = runTR.Lines(lineInd++, -1);

                            if (line.Start == prevStartLine)
                                break;
                            prevStartLine = line.Start;

                            if (line.Length > 0)
                            {
                                // Lines that hold only whitespace are ignored.
                                if (line.Text.Trim().Length > 0)
                                {
                                    float curPosA = line.BoundLeft + line.BoundWidth;
                                    if (curPosA > posA && curPosA < posQ)
                                        posA = curPosA;
                                }
                            }
                        } // end while lines
                    } // end while runs
                } // end while paragraphs
            }
            catch (Exception)
            {
                // Can not get needed characters ...
                throw;
            }
            return posA;
        }

        #endregion PointPerfect

    }
}
