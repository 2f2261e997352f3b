/*
 * Lets tables of contents and tables of figures be handled the same way: each wrapper holds one
 * Word table with its page number and rectangle, and its Process hands all of these to
 * MSWordUtility.AddTOC along with the caller's XML target and ID counter.
 */
using System.Xml;
using Microsoft.Office.Interop.Word;
using GarsaNex.PAW.Common;

namespace GarsaNex.PAW.Converters.Word.CommonClasses
{
    public abstract class TableOfContentBase
    {
        public Rectangle Rect { get; set; }
        public int PageNo { get; set; }

        /// <summary>
        /// uniqueID is passed by ref, so any change AddTOC makes to it carries over to the caller's
        /// next Process call.
        /// </summary>
        public abstract void Process(XmlDocManager xdoc, XmlNode xroot, ref int uniqueID);
    }

    public class TableOfContentsWrapper : TableOfContentBase
    {
        public TableOfContents TOC { get; set; }

        public override void Process(XmlDocManager xdoc, XmlNode xroot, ref int uniqueID)
        {
            MSWordUtility.AddTOC(xdoc, xroot, TOC, PageNo, Rect, ref uniqueID);
        }
    }

    public class TableOfFiguresWrapper : TableOfContentBase
    {
        public TableOfFigures TOF { get; set; }

        public override void Process(XmlDocManager xdoc, XmlNode xroot, ref int uniqueID)
        {
            // Uses the same AddTOC call as the contents wrapper, passing a table of figures
            // instead.
            MSWordUtility.AddTOC(xdoc, xroot, TOF, PageNo, Rect, ref uniqueID);
        }
    }
}
