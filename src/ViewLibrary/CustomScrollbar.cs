namespace torneTec.SignalEditor.ViewLibrary
{
  using System;
  using System.Drawing;
  using System.Windows.Forms;

  /// <summary>
  /// To allow changing cursor during thumb resizing
  /// </summary>
  public class CustomScrollbar : HScrollBar
  {
    #region Events

    public event EventHandler RangeChanged;

    #endregion

    #region Members

    /// <summary>
    /// Truth Value to determime if thumb resize is possible or not
    /// </summary>
    private bool m_bEnableThumbResize = true;

    /// <summary>
    /// Tolerance for grabbing the thumb edges
    /// </summary>
    private double m_lGrabTolerance = 2;

    /// <summary>
    /// Minimum thumb size
    /// </summary>
    private int m_ulMinThumbSize = 1000000;

    /// <summary>
    /// To track the scrollbar hit begin and scrollbar thumb resize direction
    /// </summary>
    private SCROLLBARHITCONSTANT m_sbcSizeFlags;

    /// <summary>
    /// To track whether mouse capture is present or not
    /// </summary>
    private bool m_bCaptureSet = false;

    #endregion

    #region Scrollbar constants

    /// <summary>
    /// Windows Constant used to indicate start of mouse event message range
    /// </summary>
    private const int WM_MOUSEFIRST = 0x0200;

    /// <summary>
    /// Windows Constant used to indicate that the mouse was moved
    /// </summary>
    private const int WM_MOUSEMOVE = 0x0200;

    /// <summary>
    /// Windows Constant for Left Mouse Button Down
    /// </summary>
    private const int WM_LBUTTONDOWN = 0x0201;

    /// <summary>
    /// Windows Constant for Left Mouse Button Up
    /// </summary>
    private const int WM_LBUTTONUP = 0x0202;

    /// <summary>
    /// Windows Constant used to indicate end of mouse event message range
    /// </summary>
    private const int WM_MOUSELAST = 0x020D;

    /// <summary>
    /// Windows Constant for KIll focus message
    /// </summary>
    private const int WM_KILLFOCUS = 0x0008;

    /// <summary>
    /// Windows Constant for Left Mouse Button Pressed
    /// </summary>
    private const int MK_LBUTTON = 0x0001;

    public int Pagevalue;
    #endregion

    /// <summary>
    /// Mono's managed scroll bar needs mouse up to end its auto-repeat and mouse moves to drag the thumb.
    /// </summary>
    private static readonly bool m_bIsMono = Type.GetType("Mono.Runtime") != null;

    public CustomScrollbar()
      : base()
    { }

    #region WndProc
    /// <summary>
    /// To ensure compatibility with mouse messages before raising any handler
    /// </summary>
    /// <param name="m"></param>
    protected override void WndProc(ref Message m)
    {
      // Parsed for every message, not only mouse messages, so for other messages the point holds
      // no meaning and is used only together with a mouse message check.
      Point point = GetMousePosition(m);


      // to release mouse capture and scrollbar resizing flag after mouse up, or kill focus
      if ((WM_LBUTTONUP == m.Msg) || (WM_KILLFOCUS == m.Msg))
      {

        // reset resizing flag
        m_sbcSizeFlags = SCROLLBARHITCONSTANT.SBHIT_NONE;

        // Release mouse capture
        if (this.m_bCaptureSet)
        {
          this.Capture = false;
          this.m_bCaptureSet = false;
        }
      }

      // To set mouse capturing, if mouse down is on either side resize thumb
      if ((WM_LBUTTONDOWN == m.Msg) && ((SCROLLBARHITCONSTANT.SBHIT_NONE != GetHitInfo(point))))
      {

        // Set mouse caputring
        this.Capture = true;
        this.m_bCaptureSet = true;

        // Get hit info and change cursor accordingly, of thumb resizing is allowed
        if (this.m_bEnableThumbResize)
        {
          // With resizing disabled the capture is still taken but the flags stay at none, so no
          // resize drag starts.
          m_sbcSizeFlags = GetHitInfo(point);
        }
      }

      // while dragging, to resize the thumb
      if ((m_sbcSizeFlags == SCROLLBARHITCONSTANT.SBHIT_THUMBRIGHT) || (m_sbcSizeFlags == SCROLLBARHITCONSTANT.SBHIT_THUMBLEFT))
      {
        // Resizing only reacts to moves while the left button is the only flag in WParam; any
        // other combination ends the drag below.
        if (WM_MOUSEMOVE == m.Msg)
        {
          // if mouse button is down, do resize thumb
          if (m.WParam.ToInt32() == MK_LBUTTON)
          {
            HandleMouseMove(point, m_sbcSizeFlags);
          }
          else
          {
            // reset resizing flag, as it is possible due to some reason, the control did not get mouseup, kill focus or mouse tracking events
            m_sbcSizeFlags = SCROLLBARHITCONSTANT.SBHIT_NONE;

            // reset mouse capture flag
            if (this.m_bCaptureSet)
            {
              this.Capture = false;
              this.m_bCaptureSet = false;
            }
          }
        }
      }

      // To allow the base class message handling as the Base class has bug to handle left mouse up when capture is set
      if (m.Msg == WM_LBUTTONUP && !m_bIsMono)
      {
        // Don't pass it along
        return;
      }

      // to trap mouse messages during dragging with respect to the control
      if ((m_sbcSizeFlags == SCROLLBARHITCONSTANT.SBHIT_THUMBRIGHT) || (m_sbcSizeFlags == SCROLLBARHITCONSTANT.SBHIT_THUMBLEFT))
      {
        // During an edge drag every mouse message, from WM_MOUSEFIRST to WM_MOUSELAST, is kept
        // from the base class so it does not move the thumb as well.
        if ((WM_MOUSEFIRST <= m.Msg) && (m.Msg <= WM_MOUSELAST))
        {
          return;
        }
      }

      // Change cursor when mouse moves over resize areas on thumb
      if (m.Msg == WM_MOUSEMOVE)
      {
        // get mouse hit info
        SCROLLBARHITCONSTANT hitInfo = GetHitInfo(point);

        // change cursor
        if ((hitInfo == SCROLLBARHITCONSTANT.SBHIT_THUMBLEFT) || (hitInfo == SCROLLBARHITCONSTANT.SBHIT_THUMBRIGHT))
        {
          this.Cursor = Cursors.SizeWE;
        }
        else
        {
          this.Cursor = Cursors.Default;
        }

        // Don't pass it along
        if (!m_bIsMono)
          return;
      }

      base.WndProc(ref m);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
    }
    #endregion

    #region Methods

    /// <summary>
    /// Method to find mouse hit coordinates
    /// </summary>
    /// <param name="mouseMessage"></param>
    /// <returns></returns>
    public static Point GetMousePosition(Message mouseMessage)
    {
      // Get the hit positions from the mouse mouseMessage
      int lParamInt = unchecked((int)mouseMessage.LParam.ToInt64());
      // Only the low 16 bits hold X; Y is always 0 because hit tests use X alone, and the 1x1
      // intersect test passes for Y 0 only when the client rectangle starts at the top.
      int lParamX = lParamInt & 0xFFFF;
      int lParamY = 0;

      // Generate new coordinates
      return new Point(lParamX, lParamY);
    }

    /// <summary>
    /// To get the inner region of the scroll bar, without the button area
    /// </summary>
    /// <returns></returns>
    private Rectangle GetInnerScrollbarRect()
    {
      Rectangle clientRect = this.ClientRectangle;

      // Calculate the inner rectangle insofar as it pertains to the thumb
      Rectangle workingRect = new Rectangle(clientRect.X + 16, clientRect.Y, clientRect.Width - 32, clientRect.Height);

      return workingRect;
    }

    /// <summary>
    /// Method to Convert mouse coordinates into relative mouse position
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    private double GetRelativeMousePosition(Point point)
    {
      // -1 means no usable width; HandleMouseMove drops any value outside 0..1.
      double result = -1.0;
      Rectangle workingRect = GetInnerScrollbarRect();

      // The point is clamped into the track, so the result is always in 0..1 when the width is
      // positive.
      point.X = Math.Max(point.X, workingRect.Left);
      point.X = Math.Min(point.X, workingRect.Right);

      if (workingRect.Width > 0)
      {
        // Example: Left 16, Width 200, X 116 gives 0.5.
        result = (double)(point.X - workingRect.Left) / (double)workingRect.Width;
      }

      return result;
    }

    /// <summary>
    /// Method to actually resize thumb
    /// </summary>
    /// <param name="point"></param>
    /// <param name="result"></param>
    private void HandleMouseMove(Point point, SCROLLBARHITCONSTANT result)
    {
      double relPos = GetRelativeMousePosition(point);
      System.Console.WriteLine("HandleMouseMove " + point.ToString());
      // Change the position of the selected extremity
      if ((relPos >= 0.0) && (relPos <= 1.0))
      {
        // Maps the fraction onto the Minimum..Maximum range, rounded. Example: Minimum 0, Maximum
        // 999, relPos 0.5 gives 500.
        long position = (long)((Maximum - Minimum + 1) * relPos + 0.5) + Minimum;

        if (m_sbcSizeFlags == SCROLLBARHITCONSTANT.SBHIT_THUMBRIGHT)
        {
          // The right edge stays at least one unit past Value, so the page can never be empty or
          // reversed.
          position = Math.Max(position, this.Value + 1);

          if (this.Value + this.LargeChange != position)
          {

            double pageValue = (double)position - this.Value;
            // The page is never smaller than m_ulMinThumbSize, even when the user drags the edge
            // closer.
            pageValue = Math.Max(pageValue, m_ulMinThumbSize);


            if (RangeChanged != null)
            {
              // Pagevalue is set only when a listener exists; listeners read it from the sender
              // when the event is raised.
              this.Pagevalue = (int)pageValue;
              RangeChanged(this, new EventArgs());
            }
          }
        }
        else if (m_sbcSizeFlags == SCROLLBARHITCONSTANT.SBHIT_THUMBLEFT)
        {
          // The left edge stays at least one unit before the right edge, and the second limit
          // keeps at least m_ulMinThumbSize between them.
          position = Math.Min(position, this.Value + this.LargeChange - 1);
          position = Math.Min(position, this.LargeChange + this.Value - m_ulMinThumbSize);
          if (this.Value != position)
          {
            // The right edge stays fixed, so the page grows by the distance the left edge moves.
            // Example: Value 100, LargeChange 50, position 80 gives 70.
            double pageValue = this.LargeChange + (this.Value - position);
            pageValue = Math.Max(pageValue, m_ulMinThumbSize);
            this.Pagevalue = (int)pageValue;

            if (RangeChanged != null)
            {
              RangeChanged(this, new EventArgs());
            }
          }
        }
      }
    }

    /// <summary>
    /// Method to find from mouse coordinate on scrollbar, which part of scrollbar was touched
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    private SCROLLBARHITCONSTANT GetHitInfo(Point point)
    {
      SCROLLBARHITCONSTANT sbcResult = SCROLLBARHITCONSTANT.SBHIT_NONE;
      double dblThumbLeft, dblThumbRight;

      double iMax = Maximum;
      double iMin = Minimum;
      double iValue = Value;

      Rectangle workingRect = GetInnerScrollbarRect();

      // A range of zero size would divide by zero; points outside the track give no hit.
      if ((iMax - iMin + 1 != 0) && workingRect.IntersectsWith(new Rectangle(point, new Size(1, 1))))
      {
        // Calculate thumb left position
        double dblRelPos = (iValue - iMin) / (iMax - iMin + 1);
        // Example: range 0..999, Value 250, Left 16, Width 200 puts the thumb's left edge at 66.
        dblThumbLeft = (workingRect.Left + dblRelPos * (double)workingRect.Width);

        // Calculate the thumb right position
        double dblPageSize = (double)LargeChange / (iMax - iMin + 1);
        dblThumbRight = dblThumbLeft + dblPageSize * workingRect.Width;
        // The right edge is capped at the last pixel of the track, so a page running past Maximum
        // still stays grabbable.
        dblThumbRight = Math.Min(dblThumbRight, (double)(workingRect.Right - 1));

        // Check to what part of the scrollbar the user actually clicked
        if ((point.X > dblThumbLeft) && (point.X < dblThumbRight))
        {
          sbcResult = SCROLLBARHITCONSTANT.SBHIT_THUMBMIDDLE;
        }

        if (m_bEnableThumbResize)
        {
          // Edge tests run after the middle test and replace it, so an edge inside the thumb wins.
          // With tolerance 2, the left test holds for X from dblThumbLeft-2 to dblThumbLeft+2, not
          // including the ends.
          if (Math.Abs(dblThumbLeft - m_lGrabTolerance - point.X + 2) < m_lGrabTolerance)
          {
            sbcResult = SCROLLBARHITCONSTANT.SBHIT_THUMBLEFT;
          }
          else if (Math.Abs(dblThumbRight + m_lGrabTolerance - point.X - 1) < m_lGrabTolerance)
          {
            sbcResult = SCROLLBARHITCONSTANT.SBHIT_THUMBRIGHT;
          }
        }
      }

      return sbcResult;
    }
    #endregion
  }
}
