/*
 * Holds the position, size, story and Word objects for one rectangle on a rendered page, with no
 * logic of its own.
 */
using System;
using System.Dynamic;
using Wd = Microsoft.Office.Interop.Word;

namespace GarsaNex.PAW.Converters.Word
{
    public class PageRectInfo
    {
        /// <summary>
        /// Width of the page, in points
        /// </summary>
        public float PageWidth { get; set; }

        /// <summary>
        /// Height of teh page, in points 
        /// </summary>
        public float PageHeight { get; set; }

        public float PageLeft { get; set; }
        public float PageTop { get; set; }
        public Wd.Rectangle Rectangle { get; set; }
        public Wd.Range RectangleRange { get; set; }

        public int RectIndex { get; set; }
        public bool IsValid { get; set; }
        public bool IsRectangleWithinPage { get; set; }
        public Wd.WdRectangleType RectangleType { get; set; }
        public Wd.WdStoryType StoryType { get; internal set; }
        /// <summary>
        /// StoryType, RectBackColor and Page can be set only within this assembly; RectBackColor is
        /// nullable, so it can stay unset.
        /// </summary>
        public int? RectBackColor { get; internal set; }
        public Wd.Page Page { get; internal set; }
        public int RectangleTop { get; set; }
        public int RectangleHeight { get; set; }
        public int RectangleLeft { get; set; }
        public int RectangleWidth { get; set; }
        public int RectangleRangeStart { get; set; }
        public int RectangleRangeEnd { get; set; }
    }
}
