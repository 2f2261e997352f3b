using System.Xml;
using Microsoft.Office.Interop.Word;
using GarsaNex.PAW.Common;

namespace GarsaNex.PAW.Converters.Word
{
  /// <summary>
  /// OOXML TagGenerator for a Word List that has List object as the container
  /// </summary>
  internal class TGList : Taggable
  {
    /// <summary>
    /// Reference to the OOXML List
    /// </summary>
    private readonly Microsoft.Office.Interop.Word.List _List = null;

    /// <summary>
    /// Last known Rectangle
    /// </summary>
    private Microsoft.Office.Interop.Word.Rectangle _rect = null;

    /// <summary>
    /// List's containing Range
    /// </summary>
    private readonly Range _range = null; //used for tagging

    /// <summary>
    /// Property override for getting a list's Word rectangle
    /// Gets most resilient Word Rectangle representing the list
    /// </summary>
    public override Microsoft.Office.Interop.Word.Rectangle Rectangle
    {
      get
      {
        try
        {
          // Same stale-rectangle handling as for header rectangles: a valid cache is reused,
          // otherwise the page is searched again.
          if (MSWordUtility.IsValidRect(_rect)) return _rect;
          refreshRectangle();
        }
        catch (System.Exception ex) { refreshRectangle(); } //handle RPC server error related to trying to get the rectangle from Word
        return _rect;
      }
    }

    /// <summary>
    /// Forces refreshing a list's Word Rectangle and place it in the _rect member
    /// </summary>
    protected void refreshRectangle()
    {
        Page page = null;
        // The page lookup sits outside the try, so a bad page number or an RPC failure here
        // escapes from the getter's catch.
        page = WordConverter.WWin.Panes[1].Pages[PageNumber];
        try
        {

          //instead of always a loop through the rectangles try to get using startPos - should be strongest, then go back to option 2
          try
          {
            // Exact match on geometry, type and range bounds, with errors swallowed so the looser
            // pass can still run.
            foreach (Microsoft.Office.Interop.Word.Rectangle rn in page.Rectangles)
            {
              if (MSWordUtility.IsValidRect(rn))
              {
                Range rectRange = rn.Range;
                if ((rn.Left == rectLeft) && (rn.Top == rectTop) && (rn.Height == rectHeight) && (rectWidth == rn.Width) && (rn.GetRectangleType() == rectType) && (rectRangeStart == rectRange.Start) && (rectRange.End == rectRangeEnd))
                {
                  _rect = rn;
                  return;
                }
              }
            }
          }
          catch
          { }


          //try to find on page by left, top, height, width and type
          foreach (Microsoft.Office.Interop.Word.Rectangle rn in page.Rectangles)
          {
            if (MSWordUtility.IsValidRect(rn))
            {
              if ((rn.Left == rectLeft) && (rn.Top == rectTop) && (rn.Height == rectHeight) && (rectWidth == rn.Width) && (rn.GetRectangleType() == rectType))
              {
                _rect = rn;
                return;
              }
            }
          }


        }
        catch
        { }
      
      // Reached only when neither pass finds a match.
      _rect = null;
    }

    /// <summary>
    /// The page number given to the constructor, with or without a valid rectangle.
    /// </summary>
    private int _pageNo;
    /// <summary>
    /// Overrides the TGList's page number with the page number given when the list was created.
    /// </summary>
    public override int CurrentPageNo
    {
      get { return _pageNo; }
    }

    /// <summary>
    /// OOXML TagGenerator for a Word list container
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="pageNo"></param>
    /// <param name="list"></param>
    /// <param name="rect"></param>
    public TGList(Taggable parent, int pageNo, Microsoft.Office.Interop.Word.List list, Microsoft.Office.Interop.Word.Rectangle rect)
      : base(parent)
    {
      _List = list;
      _rect = rect;
      _pageNo = pageNo;
      // With no valid rectangle, the range and cached metrics stay unset; Tag still runs using the
      // list's own range.
      if (rect == null || !MSWordUtility.IsValidRect(rect)) return;

      _range = rect.Range; //used for tagging
      //set values to use for refreshRectangle if the PRIMARY metric for comparison, the range object is null
      rectTop = rect.Top; rectWidth = rect.Width; rectHeight = rect.Height; rectLeft = rect.Left; rectRangeEnd = _range.End; rectRangeStart = _range.Start;
      rectType = rect.GetRectangleType();
    }

    /// <summary>
    /// Tag the list and its content
    /// </summary>
    /// <returns></returns>
    public bool Tag()
    {
      // AddList takes ids from this counter by reference and advances it; writing it back keeps
      // later ids unique.
      var id = int.Parse(Taggable.UniqueId);
      Range lr = _List.Range;
      int start = lr.Start;
      int end = lr.End;
      MSWordUtility.AddList(_tagsDoc, _rootStructsNode, _List, CurrentPageNo, Rectangle, start, end, ref id);
      Taggable.UniqueId = id.ToString();
      return true;
    }
  }
}
