/*
 * Pairs an ISignalValue with the object shown for it in the property grid and the GraphicSegment
 * it belongs to. The value and display object can be replaced after construction, but the
 * constructor fixes the parent segment. ToString returns the display object's text, so the grid
 * shows that rather than the signal value.
 */
using ASAM.HILAPI.Interfaces.Common.ValueContainer;

using torneTec.Visualization.PropertyGrid;

namespace torneTec.SignalEditor.ViewLibrary
{
    public class EditParameter
    {
        /// <summary>
        /// A simple class that represents the currently displayed parameter and it's value.
        /// It is specifically adapted to signalvalues ( the wrapping values ).
        /// </summary>
        
        private ISignalValue signalValue;
        private object displayObject;
        private GraphicSegment parentSegment;
    
        public ISignalValue SignalValue
        {
            get { return this.signalValue; }
            set { this.signalValue = value; }
        }
        
        public object DisplayObject
        {
            get { return this.displayObject; }
            set { this.displayObject = value; }
        }

        public GraphicSegment ParentSegment
        {
            get { return this.parentSegment; }
        }

        public EditParameter(ISignalValue signalValue, object displayObject, GraphicSegment parentSegment)
        {
            this.signalValue = signalValue;
            this.displayObject = displayObject;
            this.parentSegment = parentSegment;
        }

        public override string ToString()
        {
            // Calls ToString on displayObject directly, so a null display object throws here.
            return this.displayObject.ToString();
        }
    }
}
