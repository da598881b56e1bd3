using System.Text;
using System.ComponentModel;

using ASAM.HILAPI.Interfaces.Common.Symbol;
using ASAM.HILAPI.Interfaces.Common.ValueContainer;

using torneTec.Visualization.PropertyGrid;

using torneTec.SignalEditor.Messages;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// The parameter object for the propertygrid.
    /// </summary>
    [TypeConverter(typeof(SymbolConverter))]
    public class EditSymbol
    {
        /// <summary>
        /// Null when the wrapper was built without a symbol; isEmpty then records that case.
        /// </summary>
        private ISymbol displayObject;
        /// <summary>
        /// Step size used by the symbol editor, 1 unless set.
        /// </summary>
        private decimal increment = 1;
        /// <summary>
        /// A default range (0,0) counts as undefined, so constructors without a range accept every
        /// value.
        /// </summary>
        private AllowedRange allowedRange;
        private string propertyName;
        private bool isEmpty = false;
        private GraphicSegment parentSegment;
        private AllowedSymbolTypes allowedSymbols;

        /// <summary>
        /// Holds the value chosen in the drop-down editor until a segment command applies it.
        /// </summary>
        private object resultObject;

        /// <summary>
        /// Returns the increment for this symbol.
        /// </summary>
        public decimal Increment
        {
            get { return this.increment; }
            set { this.increment = value; }
        }

        /// <summary>
        /// Returns the symbol.
        /// </summary>
        public ISymbol DisplayObject
        {
            get { return this.displayObject; }
            set { this.displayObject = value; }
        }
        
        /// <summary>
        /// Returns the allowed range for this symbol.
        /// </summary>
        public AllowedRange AllowedRange
        {
            get { return this.allowedRange; }
        }

        /// <summary>
        /// Returns the property name for the properties window.
        /// </summary>
        public string PropertyName
        {
            get { return this.propertyName; }
        }

        /// <summary>
        /// Returns true, if the currently displayed symbol is empty.
        /// </summary>
        public bool IsEmpty
        {
            get { return this.isEmpty; }
        }

        public GraphicSegment ParentSegment
        {
            get { return this.parentSegment; }
        }

        public AllowedSymbolTypes AllowedSymbols
        {
            get { return this.allowedSymbols; }
        }
        
        /// <summary>
        /// Initializes a new instance of a EditSymbol class.
        /// </summary>
        /// <param name="dataSymbol">the symbol</param>
        /// <param name="propertyName">the property name</param>
        /// <param name="allowedSymbols">the set of symbols allowed at this place</param>
        public EditSymbol(ISymbol dataSymbol, string propertyName, AllowedSymbolTypes allowedSymbols)
        {
            // A null symbol marks the wrapper empty and leaves displayObject null.
            if (dataSymbol == null)
            {
                this.isEmpty = true;
            }
            else
            {
                this.displayObject = dataSymbol;
            }
            this.propertyName = propertyName;
            this.allowedSymbols = allowedSymbols;
        }

        /// <summary>
        /// Initializes a new instance of a EditSymbol class.
        /// </summary>
        /// <param name="dataSymbol">the symbol</param>
        /// <param name="propertyName">the property name</param>
        /// <param name="allowedSymbols">the set of symbols allowed at this place</param>
        /// <param name="allowedRange">the range of the symbol</param>
        public EditSymbol(ISymbol dataSymbol, string propertyName, AllowedSymbolTypes allowedSymbols, AllowedRange allowedRange)
            : this(dataSymbol, propertyName, allowedSymbols)
        {
            this.allowedRange = allowedRange;
        }

        /// <summary>
        /// Initializes a new instance of a EditSymbol class.
        /// </summary>
        /// <param name="dataSymbol">the symbol</param>
        /// <param name="propertyName">the property name</param>
        /// <param name="allowedSymbols">the set of symbols allowed at this place</param>
        /// <param name="parentSegment">The graphicSegment this symbol is contained in</param>
        public EditSymbol(ISymbol dataSymbol, string propertyName, AllowedSymbolTypes allowedSymbols, GraphicSegment parentSegment)
            : this(dataSymbol, propertyName, allowedSymbols)
        {
            this.parentSegment = parentSegment;
        }

        /// <summary>
        /// Initializes a new instance of a EditSymbol class.
        /// </summary>
        /// <param name="dataSymbol">the symbol</param>
        /// <param name="propertyName">the property name</param>
        /// <param name="allowedSymbols">the set of symbols allowed at this place</param>
        /// <param name="parentSegment">The graphicSegment this symbol is contained in</param>
        /// <param name="allowedRange">the range of the symbol</param>
        public EditSymbol(ISymbol dataSymbol, string propertyName, AllowedSymbolTypes allowedSymbols, GraphicSegment parentSegment, AllowedRange allowedRange)
            : this(dataSymbol, propertyName, allowedSymbols, parentSegment)
        {
            this.allowedRange = allowedRange;
        }

        public object ResultObject
        {
            get { return this.resultObject; }
            set { this.resultObject = value; }
        }

        /// <summary>
        /// Returns a string containing all symbols.
        /// </summary>
        /// <returns>a string containing all symbols</returns>
        public string GetParameterString()
        {
            string symbolString = ViewHelper.GetValueString(this.displayObject);

            // The label comes from the resource key "IDS_Display_Name_Segment_" plus the property
            // name, the same keys the segments use for their display names; for Duration the key
            // is IDS_Display_Name_Segment_Duration.
            string label = Resources.ResourceManager.GetString(EditSegment.dispSegment + this.propertyName, Resources.Culture);
            return label + " = " + symbolString;
        }

        /// <summary>
        /// Returns a value indicating the symbol's validity.
        /// </summary>
        /// <returns>a value indicating the symbol's validity</returns>
        public bool IsValid()
        {
            bool retVal = true;
            // A null result is invalid; a non-double result is valid without any range check.
            if (this.resultObject != null)
            {
                if (this.resultObject is double)
                {
                    // Only double results are checked against the range; other numeric types skip
                    // the check.
                    retVal = this.allowedRange.InRange((double)this.resultObject);
                }
            }
            else
            {
                // ---- result is null
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Shows the symbol's value text; the grid label comes from the converter instead.
        /// </summary>
        public override string ToString()
        {
            // -- the display name in the properties window is determined by the converter and thus the resource file is used
            return ViewHelper.GetValueString(this.displayObject);
        }
    }
}
