/*
 * Supplies two drop-down property grid editors and a small diamond shape for loop-order drawings.
 * Both editors follow the same path. The grid calls GetEditStyle, then EditValue fills a
 * borderless single-select ListBox, hands it to the editor service, and reads the pick once a
 * click has closed the drop-down. SelEditor takes its choices from a static array, while
 * ConnectedDeviceEditor takes them from the signal generator proxy being edited. LoopDiamond
 * computes its corners once and then only strokes them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using HILAPI.torneTec.Extensions;


namespace torneTec.SignalEditor.ViewLibrary
{
    #region Editors
    /// <summary>
    /// Basic editor for selecting a value from a read only dropdown box
    /// </summary>
    public class SelEditor : UITypeEditor
	{
		/// <summary>
		/// One ListBox per editor instance is reused on every EditValue call, so its items are
		/// cleared and refilled each time.
		/// </summary>
		private System.Windows.Forms.ListBox Box1 = new System.Windows.Forms.ListBox();
		private IWindowsFormsEditorService edSvc;

		/// <summary>
		/// Static and shared by every SelEditor: it must hold the choices before the grid opens the
		/// editor, and every property using this editor shows the same list.
		/// </summary>
		public static string[] strList;
		
		// Constructor
		public SelEditor()
		{
			Box1.BorderStyle = BorderStyle.None;
			Box1.SelectionMode = SelectionMode.One;
			Box1.Click += new EventHandler(Box1_Click);

		}
		/// <summary>
		/// A click ends the modal DropDownControl call in EditValue, which then reads SelectedItem.
		/// </summary>
		private void Box1_Click (object sender, EventArgs e)
		{
			edSvc.CloseDropDown();	
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
            
			Box1.Items.Clear();
			Box1.Items.AddRange(strList);
			// Resized after each refill so the box fits the items just added.
			Box1.Height = Box1.PreferredHeight;
						
			edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if(edSvc != null) 
			{			
				// Blocks until the click handler calls CloseDropDown or the user dismisses the
				// drop-down.
				edSvc.DropDownControl(Box1); 
				// Without a pick the old value stays.
				return Box1.SelectedItem ?? value;
			}
			// Without the editor service no drop-down is shown, so the value comes back unchanged.
			return value;
		}
	}
    public class ConnectedDeviceEditor : UITypeEditor
    {
        private ListBox Box1 = new ListBox();
        private IWindowsFormsEditorService edSvc;
        public ConnectedDeviceEditor()
        {
            Box1.BorderStyle = BorderStyle.None;
            Box1.SelectionMode = SelectionMode.One;
            Box1.Click += new EventHandler(Box1_Click);
        }
        private void Box1_Click(object sender, EventArgs e)
        {
            edSvc.CloseDropDown();
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            Box1.Items.Clear();

            edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (edSvc != null)
            {
                // The grid's context instance is treated as an array of edited objects; the first
                // SignalGeneratorPropertyProxy found supplies the device list, and any other
                // objects are skipped.
                object[] contextObjects = (Object[])context.Instance;
                SignalGeneratorPropertyProxy sgProxy = null;
                foreach (object o in contextObjects)
                {
                    if (o is SignalGeneratorPropertyProxy)
                    {
                        sgProxy = (SignalGeneratorPropertyProxy)o;
                        break;
                    }

                }
                // When no generator proxy is among them, no drop-down opens; the list was cleared,
                // so nothing is selected and the value is returned as is.
                if (sgProxy != null)
                {
                    Box1.Items.AddRange(sgProxy.AvailableDevices);
                    // Mono's preferred height is one font height per item, less than an item.
                    Box1.Height = Math.Max(Box1.PreferredHeight, Box1.ItemHeight * Box1.Items.Count);
                    edSvc.DropDownControl(Box1);
                }
                if (Box1.SelectedItem != null)
                {
                    // The pick is wrapped in a new ConnectedDevice; the grid then assigns it to
                    // the ConnectedDevice property, whose setter performs the mapping change.
                    value = new ConnectedDevice(Box1.SelectedItem.ToString());
                }
            }

            return value;
        }
    }
    #endregion

    #region LocalProxies

    /// <summary>
    /// Diamond used for defining loop order
    /// </summary>
    class LoopDiamond
    {
        /// <summary>
        /// Half width and half height of the diamond in pixels; they are static, so changing them
        /// reshapes every diamond built afterwards.
        /// </summary>
        public static float HDiamondWidht = 8;
        public static float HdiamondHeigh = 8;
        public static Pen loopLinePen = new Pen(Color.DarkBlue, 2);
        static Pen loopDiamondPen = new Pen(Color.Gray, 2);

        // left-top-right-bottom
        private PointF[] Points;
        public PointF Right
        {
            get { return Points[2]; }
        }
        public PointF Left
        {
            get { return Points[0]; }
        }
        public PointF Top
        {
            get { return Points[1]; }
        }
        public PointF Bottom
        {
            get { return Points[3]; }
        }
        /// <summary>
        /// this is the lower point of the diamant. Can be used as start/end point
        /// of connecting lines
        /// </summary>
        public LoopDiamond(float xMiddle, float yBottom)
        {
            // The given point becomes the bottom corner and the shape rises above it. With xMiddle
            // 100, yBottom 50 and both half sizes 8, left is (92,42), top (100,34), right (108,42)
            // and bottom (100,50).
            PointF left = new PointF(xMiddle - HDiamondWidht, yBottom - HdiamondHeigh);
            PointF top = new PointF(xMiddle, left.Y - HdiamondHeigh);
            PointF right = new PointF(xMiddle + HDiamondWidht, left.Y);
            PointF bottom = new PointF(xMiddle, left.Y + HdiamondHeigh);
            // Left is repeated at the end, so the outline runs from left around to left again; the
            // index-based corner properties depend on this order.
            Points = new PointF[] { left, top, right, bottom, left };
        }
        /// <summary>
        /// draw the diamond point
        /// 
        /// |    /\
        ///      |
        ///      |
        ///      \/
        /// </summary>

        public void Draw(Graphics g)
        {
            // Only the outline is stroked, with the static gray pen; nothing is filled.
            if (Points != null)
                g.DrawPolygon(loopDiamondPen, Points);
        }
    }

    #endregion
}
