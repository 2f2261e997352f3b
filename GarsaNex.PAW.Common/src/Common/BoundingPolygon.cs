/*
 * Represents a polygon as an ordered point list with a running bounding box in which Y grows
 * downward, so the top edge is the smallest Y. It can cut a rectangle out of that outline and
 * write the coordinates out as comma-separated text. Clip stores the rectangle's edges in fields
 * that the intersection, inside-test and edge-finding helpers all read, so those fields must be
 * set before the helpers run. The same file also holds static helpers that count active minutes
 * with a shared stopwatch and read a date online or from a local file, plus an installer that
 * registers an event log source.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace GarsaNex.PAW.Common
{
#region BoundingPolygon

public class BoundingPolygon
{
  /// <summary>
  /// Set only by Clip; while it is null, the clipping helpers return null, false or an undefined
  /// edge.
  /// </summary>
  private BoundingBox _clippingRect = null;
  private List<PolyPoint> _points = new List<PolyPoint>();

  /// <summary>
  /// The extents start at opposite infinities so that the first point added sets all four; a
  /// polygon with no points reports Top and Left as +infinity and Right and Bottom as -infinity.
  /// </summary>
  private float _topEdge = float.PositiveInfinity;
  private float _rightEdge = float.NegativeInfinity;
  private float _leftEdge = float.PositiveInfinity;
  private float _bottomEdge = float.NegativeInfinity;

  /// <summary>
  /// -1 marks "not set"; every clipping check treats any negative edge as no rectangle, so a
  /// rectangle with a negative coordinate turns clipping off.
  /// </summary>
  private float _topClippingEdge = -1;
  private float _bottomClippingEdge = -1;
  private float _leftClippingEdge = -1;
  private float _rightClippingEdge = -1;
  #region Defaut_constructor
  public BoundingPolygon()
  {
  }
  #endregion

  #region Another_constructor
  /// <summary>
  /// Copies the points and widens the extents in a single pass over the same list.
  /// </summary>
  private BoundingPolygon(List<PolyPoint> points)
  {
    _points.AddRange(points);
    foreach (PolyPoint p in points)
    {
      if (p.X > _rightEdge) {_rightEdge = p.X;}
      if (p.X < _leftEdge) {_leftEdge = p.X;}
      if (p.Y < _topEdge) {_topEdge = p.Y;}
      if (p.Y > _bottomEdge) {_bottomEdge = p.Y;}
    }
  }
  #endregion

  #region CloneConstructor
  /// <summary>
  /// The point objects are shared with the source polygon because List.AddRange copies references;
  /// the clipping fields are not copied, so the new polygon starts with no rectangle.
  /// </summary>
  public BoundingPolygon(BoundingPolygon clone)
  {
    _points.AddRange(clone._points);
    _rightEdge = clone._rightEdge;
    _leftEdge = clone._leftEdge;
    _topEdge = clone._topEdge;
    _bottomEdge = clone._bottomEdge;
  }
  #endregion

  #region CreateFromBoundingBox
  /// <summary>
  /// The corners go in the order top-left, top-right, bottom-right, bottom-left, and the extents
  /// are taken straight from the box.
  /// </summary>
  public BoundingPolygon(BoundingBox bbox)
  {
    _points.Add(new PolyPoint(bbox.Left,bbox.Top));
    _points.Add(new PolyPoint(bbox.Right,bbox.Top));
    _points.Add(new PolyPoint(bbox.Right,bbox.Bottom));
    _points.Add(new PolyPoint(bbox.Left,bbox.Bottom));

    _rightEdge = bbox.Right;
    _leftEdge = bbox.Left;
    _topEdge = bbox.Top;
    _bottomEdge = bbox.Bottom;
  }
  #endregion

  #region AddPoint
  /// <summary>
  /// Widens the extents as points arrive; for example, adding (2,5) and then (7,1) gives Left 2,
  /// Right 7, Top 1, Bottom 5.
  /// </summary>
  public void AddPoint(float x, float y)
  {
    _points.Add(new PolyPoint(x,y));
    if (x > _rightEdge) {_rightEdge = x;}
    if (x < _leftEdge) {_leftEdge = x;}
    if (y < _topEdge) {_topEdge = y;}
    if (y > _bottomEdge) {_bottomEdge = y;}
  }
  #endregion

  #region InsertPoint
  /// <summary>
  /// List.Insert throws when the index is outside 0..Count.
  /// </summary>
  private void InsertPoint(int index, PolyPoint point)
  {
    _points.Insert(index,point);
    if (point.X > _rightEdge) {_rightEdge = point.X;}
    if (point.X < _leftEdge) {_leftEdge = point.X;}
    if (point.Y < _topEdge) {_topEdge = point.Y;}
    if (point.Y > _bottomEdge) {_bottomEdge = point.Y;}
  }
  #endregion

  #region AddPoint
  /// <summary>
  /// Stores the given instance with its clipping tag intact; this is how Clip's second pass can
  /// tell crossing points from original vertices.
  /// </summary>
  private void AddPoint(PolyPoint point)
  {
    _points.Add(point);
    if (point.X > _rightEdge) {_rightEdge = point.X;}
    if (point.X < _leftEdge) {_leftEdge = point.X;}
    if (point.Y < _topEdge) {_topEdge = point.Y;}
    if (point.Y > _bottomEdge) {_bottomEdge = point.Y;}
  }
  #endregion

  #region RemovePoint
  /// <summary>
  /// List.Remove matches with Equals, which PolyPoint does not override, so the same instance must
  /// be passed; the extents are left as they were.
  /// </summary>
  private void RemovePoint(PolyPoint point)
  {
    _points.Remove(point);
  }
  #endregion RemovePoint

  #region GetPoint
  private PolyPoint GetPoint(int index)
  {
    // Returns null instead of throwing for an out-of-range index.
    if (_points == null || index < 0 || index >= _points.Count) {return null;}
    return _points[index];
  }
  #endregion GetPoint

  #region TopEdge
  public float TopEdge
  {
    get {return _topEdge;}
  }
  #endregion

  #region RightEdge
  public float RightEdge
  {
    get {return _rightEdge;}
  }
  #endregion

  #region LeftEdge
  public float LeftEdge
  {
    get {return _leftEdge;}
  }
  #endregion

  #region BottomEdge
  public float BottomEdge
  {
    get {return _bottomEdge;}
  }
  #endregion

  #region GetIntersectionPoint
  /// <summary>
  /// Linear interpolation along the line through p1 and nextPoint to the chosen edge; with the top
  /// edge at y=10, p1=(0,0) and nextPoint=(20,20), x = 0 + (10-0)*(20-0)/(20-0) = 10, which gives
  /// (10,10).
  /// </summary>
  private PolyPoint GetIntersectionPoint(PawRectangleEdge rectEdge, PolyPoint p1, PolyPoint nextPoint)
  {
    PolyPoint point = null;

    if (_clippingRect == null ||
        _topClippingEdge < 0 ||
        _rightClippingEdge < 0 ||
        _leftClippingEdge < 0  ||
        _bottomClippingEdge < 0)
    {
      return null;
    }
    switch (rectEdge)
    {
      case PawRectangleEdge.PawTopEdge:
        point = new PolyPoint(p1.X + (_topClippingEdge - p1.Y) * (nextPoint.X - p1.X)/(nextPoint.Y - p1.Y), _topClippingEdge);
        break;
      case PawRectangleEdge.PawBottomEdge:
        point = new PolyPoint(p1.X + (_bottomClippingEdge - p1.Y) * (nextPoint.X - p1.X)/(nextPoint.Y - p1.Y), _bottomClippingEdge);
        break;
      case PawRectangleEdge.PawRightEdge:
        point = new PolyPoint(_rightClippingEdge, p1.Y + (_rightClippingEdge - p1.X) * (nextPoint.Y - p1.Y)/(nextPoint.X - p1.X));
        break;
      case PawRectangleEdge.PawLeftEdge:
        point = new PolyPoint(_leftClippingEdge, p1.Y + (_leftClippingEdge - p1.X) * (nextPoint.Y - p1.Y)/(nextPoint.X - p1.X));
        break;
    }

    // The tag records which side of the rectangle the point lies on; Clip's second pass uses it to
    // choose which corners to insert.
    point.DefineAsClippingPoint(rectEdge);

    return point;
  }
  #endregion GetIntersectionPoint

  #region IsInsideClippingRectangle
  /// <summary>
  /// The bounds are inclusive on all four sides, so a point lying on the border counts as inside
  /// and is dropped by Clip.
  /// </summary>
  private bool IsInsideClippingRectangle(PolyPoint point)
  {
    if (_clippingRect == null ||
        _topClippingEdge < 0 ||
        _rightClippingEdge < 0 ||
        _leftClippingEdge < 0  ||
        _bottomClippingEdge < 0)
    {
      return false;
    }

    return (point.Y >= _topClippingEdge && point.Y <= _bottomClippingEdge) &&
           (point.X <= _rightClippingEdge && point.X >= _leftClippingEdge);
  }
  #endregion IsInsideClippingRectangle

  #region GetFirstIntersectingClippingEdge
  /// <summary>
  /// Returns the rectangle side that is met first when moving from p1 toward p2, or
  /// PawUndefinedEdge. Equal Y values are handled as a horizontal segment; any other segment is
  /// handled as vertical at p1.X. For example, going from (0,5) to (50,5) with left 10, right 30,
  /// top 0 and bottom 20 gives Left, and the reverse call gives Right.
  /// </summary>
  private PawRectangleEdge GetFirstIntersectingClippingEdge(PolyPoint p1, PolyPoint p2)
  {
    PawRectangleEdge edge = PawRectangleEdge.PawUndefinedEdge;
    if (p1.Y == p2.Y)
    { //** Horizontal
      if (p1.Y < _topClippingEdge || p1.Y > _bottomClippingEdge) {return PawRectangleEdge.PawUndefinedEdge;} //** No point of this segment inside the rectangle
      if (p1.X < p2.X)
      {
        // The start side uses a strict test, so a segment that begins exactly on the left edge is
        // not reported as entering there and falls through to the right-edge test.
        if (_leftClippingEdge > p1.X && _leftClippingEdge <= p2.X) {edge = PawRectangleEdge.PawLeftEdge;}
        else if (_rightClippingEdge >= p1.X && _rightClippingEdge <= p2.X) {edge = PawRectangleEdge.PawRightEdge;}
      }
      else
      {
        if (_rightClippingEdge < p1.X && _rightClippingEdge >= p2.X) {edge = PawRectangleEdge.PawRightEdge;}
        else if (_leftClippingEdge <= p1.X && _leftClippingEdge >= p2.X) {edge = PawRectangleEdge.PawLeftEdge;}
      }
    }
    else
    { //** Vertical
      if (p1.X < _leftClippingEdge || p1.X > _rightClippingEdge) {return PawRectangleEdge.PawUndefinedEdge;} //** No point of this segment inside the rectangle
      // Decreasing Y means moving up, so the bottom edge is reached before the top.
      if (p1.Y > p2.Y)
      {
        if (_bottomClippingEdge < p1.Y && _bottomClippingEdge >= p2.Y) {edge = PawRectangleEdge.PawBottomEdge;}
        else if (_topClippingEdge <= p1.Y && _topClippingEdge >= p2.Y) {edge = PawRectangleEdge.PawTopEdge;}
      }
      else
      {
        if (_topClippingEdge > p1.Y && _topClippingEdge <= p2.Y) {edge = PawRectangleEdge.PawTopEdge;}
        else if (_bottomClippingEdge >= p1.Y && _bottomClippingEdge <= p2.Y) {edge = PawRectangleEdge.PawBottomEdge;}
      }
    }
    return edge;
  }
  #endregion GetFirstIntersectingClippingEdge

  #region Clip
  /// <summary>
  /// Returns this unchanged when there is no rectangle, when any edge is negative, or when there
  /// are fewer than three points. A four-point polygon whose top and bottom equal the rectangle's
  /// is cut directly into a box. Otherwise a first pass keeps the outside vertices and the border
  /// crossings, and a second pass adds rectangle corners between consecutive crossings.
  /// </summary>
  public BoundingPolygon Clip(BoundingBox clippingRect, PawClipSide clipSide)
  {
    // These fields stay set after Clip returns, so later helper calls on this instance use the
    // last rectangle given.
    _clippingRect = clippingRect;
    if (_clippingRect != null)
    {
      _topClippingEdge = _clippingRect.Top;
      _bottomClippingEdge = _clippingRect.Bottom;
      _leftClippingEdge = _clippingRect.Left;
      _rightClippingEdge = _clippingRect.Right;
    }

    if (_clippingRect == null ||
        _topClippingEdge < 0 ||
        _rightClippingEdge < 0 ||
        _leftClippingEdge < 0  ||
        _bottomClippingEdge < 0)
    {
      return this;
    }

    if (_points.Count < 3) {return this;}

    BoundingPolygon clone = new BoundingPolygon();
    BoundingPolygon clone1 = new BoundingPolygon();

    int pointCount = _points.Count;

    // Exact float equality is used. With a polygon box spanning x 0 to 100 and a rectangle
    // spanning x 40 to 60 at the same height, PawLeftClip builds its box from the rectangle's
    // Right (60) to the polygon's right edge (100); the other side builds from the polygon's left
    // edge (0) to the rectangle's Left (40).
    if (pointCount == 4 && clippingRect.Top == _topEdge && clippingRect.Bottom == _bottomEdge)
    {//** Chart image

      if (clipSide == PawClipSide.PawLeftClip)
      {
        return new BoundingPolygon(new BoundingBox(clippingRect.Right,_topEdge,_rightEdge,_bottomEdge));
      }
      else
      {
        return new BoundingPolygon(new BoundingBox(_leftEdge,_topEdge,clippingRect.Left,_bottomEdge));
      }
    }

    try
    {
      // Each edge runs from point i to point i+1, and the modulo wraps the last point back to the
      // first.
      for (int i = 0; i < pointCount; i++)
      {
        PolyPoint p1 = GetPoint(i);
        PolyPoint p2 = GetPoint((i+1) % pointCount);

        // Vertices inside the rectangle are dropped; only the outline outside it is kept.
        if (!IsInsideClippingRectangle(p1))
        {
          clone.AddPoint(p1);
        }

        if (IsInsideClippingRectangle(p1) && IsInsideClippingRectangle(p2))
        {
          //** Both points inside the rectangle
        }
        else
        {
          // The forward call finds where the edge enters the rectangle and the reverse call finds
          // the side met first from p2. A different side means the edge passes through the
          // rectangle, so both crossings are added in order from p1 to p2; the same side means
          // only one crossing, which is added once.
          PawRectangleEdge clippingEdge = GetFirstIntersectingClippingEdge(p1,p2);
          if (clippingEdge != PawRectangleEdge.PawUndefinedEdge)
          {
            PolyPoint intersectionPoint = GetIntersectionPoint(clippingEdge,p1,p2);
            clone.AddPoint(intersectionPoint);
            PawRectangleEdge secondClippingEdge = GetFirstIntersectingClippingEdge(p2,p1);
            if (secondClippingEdge != PawRectangleEdge.PawUndefinedEdge && secondClippingEdge != clippingEdge)
            {
              intersectionPoint = GetIntersectionPoint(secondClippingEdge,p1,p2);
              clone.AddPoint(intersectionPoint);
            }
          }
        }
      }

      // Copies each point by its coordinates, so the tags do not reach the result. Two consecutive
      // crossing points mean the dropped outline between them ran inside the rectangle, and the
      // corners added here route it along the rectangle's border instead.
      pointCount = clone._points.Count;
      for (int i = 0; i < pointCount; i++)
      {
        PolyPoint p1 = clone.GetPoint(i);
        PolyPoint p2 = clone.GetPoint((i+1) % pointCount);

        clone1.AddPoint(p1.X,p1.Y);

        if (p1.IsClippingPoint && p2.IsClippingPoint)
        {
          PawRectangleEdge p1ClippingEdge = p1.ClippingEdge;
          switch (p1ClippingEdge)
          {
            case PawRectangleEdge.PawTopEdge:
              switch (p2.ClippingEdge)
              {
                case PawRectangleEdge.PawBottomEdge:
                  // Top to bottom crosses opposite sides. The left corners are used when the
                  // rectangle's left edge lies strictly within the polygon's horizontal extent:
                  // with the polygon spanning 0 to 100 and the left edge at 40, it adds (40,top)
                  // and then (40,bottom).
                  if (_leftClippingEdge > _leftEdge && _leftClippingEdge < _rightEdge)
                  {
                    clone1.AddPoint(new PolyPoint(_leftClippingEdge,_topClippingEdge));
                    clone1.AddPoint(new PolyPoint(_leftClippingEdge,_bottomClippingEdge));
                  }
                  else
                  {
                    clone1.AddPoint(new PolyPoint(_rightClippingEdge,_topClippingEdge));
                    clone1.AddPoint(new PolyPoint(_rightClippingEdge,_bottomClippingEdge));
                  }
                  break;

                // Sides that share a corner need only that single corner.
                case PawRectangleEdge.PawRightEdge:
                  clone1.AddPoint(new PolyPoint(_rightClippingEdge,_topClippingEdge));
                  break;

                case PawRectangleEdge.PawLeftEdge:
                  clone1.AddPoint(new PolyPoint(_leftClippingEdge,_topClippingEdge));
                  break;
              }
              break;

            case PawRectangleEdge.PawBottomEdge:
              switch (p2.ClippingEdge)
              {
                case PawRectangleEdge.PawTopEdge:
                  if (_leftClippingEdge > _leftEdge && _leftClippingEdge < _rightEdge)
                  {
                    clone1.AddPoint(new PolyPoint(_leftClippingEdge,_bottomClippingEdge));
                    clone1.AddPoint(new PolyPoint(_leftClippingEdge,_topClippingEdge));
                  }
                  else
                  {
                    clone1.AddPoint(new PolyPoint(_rightClippingEdge,_bottomClippingEdge));
                    clone1.AddPoint(new PolyPoint(_rightClippingEdge,_topClippingEdge));
                  }
                  break;

                case PawRectangleEdge.PawRightEdge:
                  clone1.AddPoint(new PolyPoint(_rightClippingEdge,_bottomClippingEdge));
                  break;

                case PawRectangleEdge.PawLeftEdge:
                  clone1.AddPoint(new PolyPoint(_leftClippingEdge,_bottomClippingEdge));
                  break;
              }
              break;

            case PawRectangleEdge.PawRightEdge:
              switch (p2.ClippingEdge)
              {
                case PawRectangleEdge.PawLeftEdge:
                  // The top corners are used when the rectangle's top lies below the polygon's top
                  // and above the rectangle's bottom; otherwise the bottom corners are used.
                  if (_topClippingEdge > _topEdge && _topClippingEdge < _bottomClippingEdge)
                  {
                    clone1.AddPoint(new PolyPoint(_rightClippingEdge,_topClippingEdge));
                    clone1.AddPoint(new PolyPoint(_leftClippingEdge,_topClippingEdge));
                  }
                  else
                  {
                    clone1.AddPoint(new PolyPoint(_rightClippingEdge,_bottomClippingEdge));
                    clone1.AddPoint(new PolyPoint(_leftClippingEdge,_bottomClippingEdge));
                  }
                  break;

                case PawRectangleEdge.PawTopEdge:
                  clone1.AddPoint(new PolyPoint(_rightClippingEdge,_topClippingEdge));
                  break;

                case PawRectangleEdge.PawBottomEdge:
                  clone1.AddPoint(new PolyPoint(_rightClippingEdge,_bottomClippingEdge));
                  break;
              }
              break;

            case PawRectangleEdge.PawLeftEdge:
              switch (p2.ClippingEdge)
              {
                case PawRectangleEdge.PawRightEdge:
                  if (_topClippingEdge > _topEdge && _topClippingEdge < _bottomClippingEdge)
                  {
                    clone1.AddPoint(new PolyPoint(_leftClippingEdge,_topClippingEdge));
                    clone1.AddPoint(new PolyPoint(_rightClippingEdge,_topClippingEdge));
                  }
                  else
                  {
                    clone1.AddPoint(new PolyPoint(_leftClippingEdge,_bottomClippingEdge));
                    clone1.AddPoint(new PolyPoint(_rightClippingEdge,_bottomClippingEdge));
                  }
                  break;

                case PawRectangleEdge.PawTopEdge:
                  clone1.AddPoint(new PolyPoint(_leftClippingEdge,_topClippingEdge));
                  break;

                case PawRectangleEdge.PawBottomEdge:
                  clone1.AddPoint(new PolyPoint(_leftClippingEdge,_bottomClippingEdge));
                  break;
              }
              break;
          }
        }
      }
    }
    catch (Exception ex)
    {
      throw ex;
    }

    // Returns a new polygon; this instance's points are left unchanged.
    return clone1;
  }
  #endregion Clip

  #region XPath
  /// <summary>
  /// Comma-separated X values in point order, with the trailing comma removed. For example,
  /// (1,2),(3.5,4) gives "1,3.5". Values are formatted with the invariant culture.
  /// </summary>
  public string XPath()
  {
    string path = "";

    foreach (PolyPoint p in _points)
    {
      path += p.X.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
    }

    // With no points nothing is appended, so the test fails and the path stays empty.
    if (path.EndsWith(","))
    {
      path = path.Substring(0,path.Length - 1);
    }

    return path;
  }
  #endregion XPath

  #region YPath
  /// <summary>
  /// Same format as XPath, but built from the Y values in point order.
  /// </summary>
  public string YPath()
  {
    string path = "";

    foreach (PolyPoint p in _points)
    {
      path += p.Y.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
    }

    if (path.EndsWith(","))
    {
      path = path.Substring(0,path.Length - 1);
    }

    return path;
  }
  #endregion YPath

  #region PolyPoint
  /// <summary>
  /// Coordinates are fixed once built; the clipping tag can be set but is never cleared.
  /// </summary>
  internal class PolyPoint
  {
    private float _x;
    private float _y;
    private bool _isClippingPoint = false;
    private PawRectangleEdge _clippingEdge = PawRectangleEdge.PawUndefinedEdge;

    #region X
    public float X
    {
      get {return _x;}
    }
    #endregion

    #region Y
    public float Y
    {
      get {return _y;}
    }
    #endregion

    #region PolyPoint
    public PolyPoint(float x, float y)
    {
      _x = x;
      _y = y;
    }
    #endregion PolyPoint

    #region operator_==
    /// <summary>
    /// Compares the coordinates exactly; because Equals and GetHashCode are not overridden,
    /// collections still compare PolyPoints by reference.
    /// </summary>
    public static bool operator == (PolyPoint p1, PolyPoint p2)
    {
      return (p1._x == p2._x && p1._y == p2._y);
    }
    #endregion operator_==

    #region operator_!=
    public static bool operator != (PolyPoint p1, PolyPoint p2)
    {
      return (p1._x != p2._x || p1._y != p2._y);
    }
    #endregion operator_!=

    #region IsClippingPoint
    public bool IsClippingPoint
    {
      get {return _isClippingPoint;}
    }
    #endregion IsClippingPoint

    #region ClippingEdge
    public PawRectangleEdge ClippingEdge
    {
      get
      {
        // Untagged points report PawUndefinedEdge, whatever edge is stored.
        if (!_isClippingPoint) {return PawRectangleEdge.PawUndefinedEdge;}
        return _clippingEdge;
      }
    }
    #endregion ClippingEdge

    #region DefineAsClippingPoint
    public void DefineAsClippingPoint(PawRectangleEdge clippingEdge)
    {
      _isClippingPoint = true;
      _clippingEdge = clippingEdge;
    }
    #endregion DefineAsClippingPoint

  }
  #endregion PolyPoint

  #region PawClipSide
  /// <summary>
  /// Read only by Clip's four-point shortcut, where it picks which side of the rectangle is kept.
  /// </summary>
  public enum PawClipSide
  {PawRightClip, PawLeftClip}
  #endregion PawClipSide

  #region PawRectangleEdge
  public enum PawRectangleEdge
  {PawUndefinedEdge, PawTopEdge, PawLeftEdge, PawBottomEdge, PawRightEdge}
  #endregion PawRectangleEdge
}
#endregion BoundingPolygon

    /// <summary>
    /// Static, so every caller in the process shares one stopwatch and its accumulated time.
    /// </summary>
    public class LicenseManagerImplementation
    {
        private static System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();

        public static void StartStopWatch()
        {
            // Stopwatch.Start resumes without resetting, so time from earlier start and stop
            // cycles keeps adding up.
            LicenseManagerImplementation.stopwatch.Start();
        }

        public static int GetCurrentMinutesStopWatch()
        {
            int minutes;

            // The cast truncates, so 2 minutes 59 seconds gives 2.
            minutes = (int)LicenseManagerImplementation.stopwatch.Elapsed.TotalMinutes;

            return minutes;
        }


        /// <summary>
        /// Stops the shared stopwatch; for example, currentMinutes 30 with 12 minutes 40 seconds
        /// elapsed gives 42.67 minutes, which is truncated to 42.
        /// </summary>
        public static int StopStopWatch(int currentMinutes)
        {
            int minutes;

            LicenseManagerImplementation.stopwatch.Stop();

            // The carried-over minutes are added to the elapsed time.
            minutes = (int)new TimeSpan(0, currentMinutes, 0).Add(LicenseManagerImplementation.stopwatch.Elapsed).TotalMinutes;


            return minutes;
        }

        /// <summary>
        /// Reads the first line of the response from the URL in the application settings and parses
        /// it as DateTime ticks. Any exception yields -1. A reply that does not parse makes
        /// long.TryParse store 0, so 0 is returned in that case.
        /// </summary>
        private static long GetTodayDateOnline()
        {
            string res = string.Empty;
            long dateTicks = -1;
            try
            {
                // 12288 is TLS 1.3
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12 |
                (System.Net.SecurityProtocolType)12288;

                System.Net.WebRequest sr = System.Net.WebRequest.Create(
                    new Uri(String.Format(GarsaNex.PAW.Common.Properties.Settings.Default.GetDateURL)));

                // 120000 ms is a two-minute timeout.
                sr.Timeout = 120000;

                using (System.IO.Stream data = sr.GetResponse().GetResponseStream())
                using (System.IO.StreamReader reader = new System.IO.StreamReader(data, System.Text.Encoding.ASCII))
                {
                    res = reader.ReadLine();
                    reader.Close();
                    data.Close();
                    long.TryParse(res, out dateTicks);
                }

            }
            catch (Exception)
            {
                dateTicks = -1;
            }
            return dateTicks;
        }

        /// <summary>
        /// A -1 from the online call becomes DateTime.MaxValue, which compares later than every
        /// other date.
        /// </summary>
        public static DateTime GetTodayDateTimeOnline()
        {
            long DateInTicks = GetTodayDateOnline();
            DateTime PDate;
            if (DateInTicks != -1)
            {
                PDate = new DateTime(DateInTicks);
                return PDate;
            }
            else
            {
                return DateTime.MaxValue;
            }
        }

        public static DateTime GetDateTimeOffline(DateTime LastDateTime, int NumberOfActiveMinutes)
        {
            // For example, a last date plus 90 active minutes is that date an hour and a half
            // later.
            return LastDateTime.AddMinutes(NumberOfActiveMinutes);
        }


        /// <summary>
        /// Falls back to the current local time when the file is missing, is empty, or its first
        /// line does not decode to exactly 14 characters.
        /// </summary>
        public static DateTime GetActivationDateInBinFile()
        {
            System.DateTime LastDateTime = System.DateTime.Now;

            string filename = GarsaNex.PAW.Common.LicenseManager.LicenseManager.ExpiryBinFile;

            if (System.IO.File.Exists(filename))
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(filename);

                using (System.IO.StreamReader reader = fi.OpenText())
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        int keywordpos = line.IndexOf(",");
                        // Takes the text between the first comma and the first semicolon; the
                        // length is the semicolon index minus the comma index minus one.
                        string decryptKeyword = DecryptValue(line.Substring(keywordpos + 1, line.IndexOf(";") - 1 - keywordpos).Trim());


                        // The 14 characters are read as 4 for the year and then 2 each for month,
                        // day, hour, minute and second.
                        if (decryptKeyword.Length == 14)
                        {
                            int year1 = Convert.ToInt32(decryptKeyword.Substring(0, 4));
                            int month1 = Convert.ToInt32(decryptKeyword.Substring(4, 2));
                            int day1 = Convert.ToInt32(decryptKeyword.Substring(6, 2));
                            int hour1 = Convert.ToInt32(decryptKeyword.Substring(8, 2));
                            int min1 = Convert.ToInt32(decryptKeyword.Substring(10, 2));
                            int sec1 = Convert.ToInt32(decryptKeyword.Substring(12, 2));

                            LastDateTime = new System.DateTime(year1, month1, day1, hour1, min1, sec1);
                        }

                        // Only the first line is ever examined.
                        break;

                    }

                    reader.Close();
                }
            }

            return LastDateTime;
        }

        public static bool IsOfflineDateRight(DateTime LastDateTime, int NumberOfActiveMinutes)
        {
            bool state = false;

            // True once the current time is at or past LastDateTime plus the active minutes.
            if (System.DateTime.Now >= GetDateTimeOffline(LastDateTime, NumberOfActiveMinutes))
            {
                state = true;
            }

            return state;
        }

        /// <summary>
        /// Each character has 'A' subtracted and then a position offset: the 1-based position for
        /// odd indexes, or the count of characters after it for even indexes. The resulting integer
        /// is appended as decimal text. For a 4-character input, the offsets are 3, 2, 1 and 4.
        /// </summary>
        private static string DecryptValue(String sEncVal)
        {
            String decVal = "", sTmp;
            Int32 iTmp;
            int datalength = sEncVal.Length;
            int currentPosition = 1;
            int nextPosition = 1;

            for (int counter = 0; counter < datalength; counter++)
            {
                iTmp = sEncVal[counter];
                iTmp -= 'A';
                currentPosition = counter + 1;
                nextPosition = datalength - currentPosition;

                if ((counter % 2) != 0)
                {
                    iTmp -= currentPosition;
                }
                else
                {
                    iTmp -= nextPosition;
                }

                // A negative or multi-digit value adds more than one character, which changes the
                // length tested by the caller.
                sTmp = Convert.ToString(iTmp);
                decVal += sTmp;
            }
            return (decVal);
        }

    }


    /// <summary>
    /// RunInstaller(true) lets installer tools find this class; installing it creates an event
    /// source in the Application log, and uninstalling removes it.
    /// </summary>
    [System.ComponentModel.RunInstaller(true)]
    public class CLOfficeEvLogInstaller : System.Configuration.Install.Installer
    {
        private System.Diagnostics.EventLogInstaller myEventLogInstaller;
        private System.ComponentModel.IContainer components = null;

        public CLOfficeEvLogInstaller()
        {
            // Runs first so that components exists before Dispose can be called.
            InitializeComponent();

            // Create Instance of EventLogInstaller
            myEventLogInstaller = new System.Diagnostics.EventLogInstaller();

            // Set the Source of Event Log, to be created.
            myEventLogInstaller.Source = "CommonLook Office Accessibility Wizard";

            // Set the Log that source is created, in this case, Application.
            myEventLogInstaller.Log = "Application";
            Installers.Add(myEventLogInstaller);
        }

        public static void Main()
        {
            // Builds the installer and its list, then returns without calling Install.
            new CLOfficeEvLogInstaller();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only when disposing is true, and the base class is
            // disposed in both cases.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);

        }


        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
