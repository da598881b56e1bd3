/*
 * Keeps the editor's current set of selected signal or segment items. It holds one kind of item at
 * a time, and segments must all come from the same control. Adding or clearing items sets their
 * selected state, grows or resets the bounding area, repaints the active view and sends matching
 * edit objects to the property display. SaveSelectionData and CopySelection sort the items by
 * their index in their parents and store their data objects, or copies of them, in saved lists.
 * GetSignalPosition, IsSegmentSelection(true) and CheckSegmentTypes(true) read those saved lists,
 * and a position marker is tracked apart from the selection.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using ASAM.HILAPI.Interfaces.Common.Signal;
using System.Drawing;
using System.Windows.Forms;
using HILAPI.torneTec.Extensions;

namespace torneTec.SignalEditor.ViewLibrary
{
    public class SignalSelection : ICollection<ISelectable>
    {
        public static string SegmentFormatString = "SignalEditor_Segment";
        public static string SignalFormatString = "SignalEditor_Signal";
    
    
        /// <summary>
        /// Receives the current items when Clear runs, so UpdateViews still visits them. AddItem
        /// empties it again before the next item is added.
        /// </summary>
        private List<ISelectable> oldSelectionList;
        private List<ISelectable> selectionList;
        private ISelectable positionElement;
        /// <summary>
        /// Filled only by SaveSelectionData or CopySelection, and rebuilt from scratch on each
        /// call, so it reflects the last snapshot rather than the live selection.
        /// </summary>
        private List<ISignalSegment> savedSegmentList;
        private List<ISignalDescription> savedSignalList;
        /// <summary>
        /// Union of the bounds of every item added since the last Clear. RectangleF.Empty means
        /// nothing has been added yet. Remove does not shrink it.
        /// </summary>
        private RectangleF selectedArea;
        /// <summary>
        /// Control that was active when SaveSelectionData last ran. CopySelection does not update
        /// it.
        /// </summary>
        private SignalDescriptionControl savedSelectionControl;
        private SignalDescriptionControl selectionControl;

        /// <summary>
        /// One static pen is shared by all instances and used to draw a 4-pixel outline in the
        /// system highlight color.
        /// </summary>
        private static Pen selectedPen = new Pen(SystemColors.Highlight, 4);


        public List<ISignalSegment> SavedSegments
        {
            get { return savedSegmentList; }
        }

        public List<ISignalDescription> SavedSignals
        {
            get { return savedSignalList; }
        }

        public RectangleF SelectedArea
        {
            get { return selectedArea; }
            set { selectedArea = value; }
        }

        public SignalDescriptionControl SavedSelectionControl
        {
            get { return savedSelectionControl; }
        }

        public SignalDescriptionControl SelectionControl
        {
            get { return selectionControl; }
        }

        public SignalSelection() 
        {
            selectionList = new List<ISelectable>();
            savedSegmentList = new List<ISignalSegment>();
            savedSignalList = new List<ISignalDescription>();
            selectedArea = RectangleF.Empty;
            oldSelectionList = new List<ISelectable>();
        }

        /// <summary>
        /// The array must hold at least one element, because its first item supplies the selection
        /// control. An empty array throws an index exception. Items are taken as given, without the
        /// kind checks that AddItem applies.
        /// </summary>
        public SignalSelection(ISelectable[] selectedObjects)
            : this()
        {
            selectionList.AddRange(selectedObjects);
            selectionControl = selectedObjects[0].GetControl();
        }


        public SignalSelection Copy()
        {
            // This is a shallow copy that shares the same selectable items. The saved lists and
            // the selected area are not carried over. An empty selection gives an empty copy.
            return selectionList.Count > 0 ? new SignalSelection(selectionList.ToArray()) : new SignalSelection();
        }

        /// <summary>
        /// A help id is returned only when exactly one item is selected. With zero or several items
        /// the result is -1.
        /// </summary>
        public long GetContextHelpID()
        {
            long id = -1;
            if (Count == 1)
            {
                id = this[0].HelpID;
            }
            return id;
        }
              
        /// <summary>
        /// Calls RemoveDataObject on each selected item in list order. The items themselves stay in
        /// the selection.
        /// </summary>
        public void RemoveSelectedObjects(bool holdReferences)
        {
            foreach (ISelectable item in this)
            {
                item.RemoveDataObject(holdReferences);
            }
        }

   
       
        /// <summary>
        /// Marks each item selected and builds a parallel array of edit objects for the property
        /// display. Segment items produce edit segments and signal items produce edit signals. An
        /// item of neither kind leaves a null slot at its index. Any exception is reported as an
        /// internal error instead of propagating.
        /// </summary>
        public void SetSelection()
        {
            try
            {
                object[] selectionCollection = new object[selectionList.Count];

                for (int i = 0; i < selectionList.Count; ++i)
                {
                    ISelectable element = selectionList[i];

                    element.OnSetSelected(true);

                    if (element is ISegmentSelectable)
                    {
                        selectionCollection[i] = ((ISegmentSelectable)element).CreateEditSegment();
                    }
                    else if (element is ISignalSelectable)
                    {
                        selectionCollection[i] = ((ISignalSelectable)element).CreateEditSignal();
                    }
                }

                if (ViewController.Instance.Adapter.Properties != null)
                {

                    ViewController.Instance.Adapter.Properties.SelectObjects(selectionCollection);
                }
            }
            catch (Exception ex)
            {
                MessageAdapter.Instance.SendInternalError("2343", ex.ToString());

            }

        }

        /// <summary>
        /// Returns the highest index any saved signal has in the parent set of the first saved
        /// signal. For example, saved signals at indexes 2 and 5 give 5. With no saved signals the
        /// loop never runs and -1 is returned.
        /// </summary>
        public int GetSignalPosition()
        {
            int position = -1;

            IDSSignalDescriptionSet parentSet = null;

            if (savedSignalList.Count > 0)
            {
                parentSet = ViewController.Instance.StimulusAccess.GetParentSet(savedSignalList[0]);
            }

            foreach (ISignalDescription signalDescription in savedSignalList)
            {
                position = Math.Max(parentSet.IndexOf(signalDescription), position);
            }

            return position;
        }

        /// <summary>
        /// Clears the previous marker before storing and flagging the new item, so only one element
        /// shows the position state at a time.
        /// </summary>
        public void SetPosition(ISelectable item)
        {
            ClearPosition();
            positionElement = item;
            item.OnSetPosition(true);
        }

        public void ClearPosition()
        {
            if (positionElement != null)
            {
                positionElement.OnSetPosition(false);
            }
        }

        #region ICollection<ISelectable> Members

        public void Add(ISelectable item)
        {
            AddItem(item);
        }

        /// <summary>
        /// Without checkSaved, the answer comes from the kind of the first live item, and an empty
        /// selection gives false. With checkSaved, the live result is discarded and only the saved
        /// segment list counts. IsSignalSelection follows the same pattern for signals.
        /// </summary>
        public bool IsSegmentSelection(bool checkSaved)
        {
            bool retVal = false;

            if (selectionList.Count > 0)
            {
                ISelectable element = selectionList[0];
                retVal = element is ISegmentSelectable;
            }
            if (checkSaved)
            {
                retVal = savedSegmentList.Count > 0;
            }
            return retVal;
        }

        public bool IsSignalSelection(bool checkSaved)
        {
            bool retVal = false;

            if (selectionList.Count > 0)
            {
                ISelectable element = selectionList[0];
                retVal = element is ISignalSelectable;
            }
            if (checkSaved)
            {
                retVal = savedSignalList.Count > 0;
            }
            return retVal;
        }

        /// <returns>true just if the item is corectly added.</returns>
        public bool AddItem(ISelectable item)
        {
            ISelectable element;

            if (selectionList.Count > 0)
            {
                element = selectionList[0];
                if (!(item is ISegmentSelectable && element is ISegmentSelectable && element.GetControl() == item.GetControl()) && !(item is ISignalSelectable && element is ISignalSelectable))
                {
                    return false;
                }
            }

            oldSelectionList.Clear();
            // The control is taken from the newest item even when that item is already selected.
            selectionControl = item.GetControl();
            if (!Contains(item))
            {
                selectionList.Add(item);
            }

            RectangleF bounds = item.GetBoundsRectangle(HighlightArea.All);
            // Empty marks an unset area. Union with it would start the rectangle at the origin, so
            // the first bounds are taken as they are.
            if (selectedArea == RectangleF.Empty)
            {
                selectedArea = bounds;
            }
            else
            {
                selectedArea = RectangleF.Union(selectedArea, bounds);
            }

            UpdateViews();
            SetSelection();

            return true;
        }

       

        /// <summary>
        /// Adds a list of items in one pass and refreshes the views and the property display once
        /// at the end. A mismatching item returns false immediately, but the items before it stay
        /// added.
        /// </summary>
        internal bool AddItems(List<ISelectable> elements)
        {
            ISelectable element = null;

            if (selectionList.Count > 0)
            {
                element = selectionList[0];
                if (element == null)
                {
                    return false;
                }
            }

            foreach (ISelectable item in elements)
            {
                if (!(item is ISegmentSelectable && element is ISegmentSelectable) && !(item is ISignalSelectable && element is ISignalSelectable))
                {
                    return false;
                }

                if (!Contains(item))
                {
                    selectionList.Add(item);
                }

                RectangleF bounds = item.GetBoundsRectangle(HighlightArea.All);
                if (selectedArea == RectangleF.Empty)
                {
                    selectedArea = bounds;
                }
                else
                {
                    selectedArea = RectangleF.Union(selectedArea, bounds);
                }
            }

            UpdateViews();
            SetSelection();

            return true;
        }

        /// <summary>
        /// Walks both the live and the old items, then invalidates the active view and its children
        /// so the highlights are redrawn. Nothing happens when there is no active view.
        /// </summary>
        public void UpdateViews()
        {
            SignalDescriptionControl newControl = null;

        

            foreach (ISelectable item in selectionList)
            {
                SignalDescriptionControl control = item.GetControl();
                if (newControl != control)
                {
                    newControl = control;
                }
            }

            foreach (ISelectable item in oldSelectionList)
            {
                SignalDescriptionControl control = item.GetControl();
                if (newControl != control)
                {
                    newControl = control;
                }
            }


            if (ViewController.Instance.ActiveView != null)
            {
                ViewController.Instance.ActiveView.Invalidate(true);
            }
        }
      

        /// <summary>
        /// The old item list is filled before clearing so UpdateViews can still reach the items
        /// that lost their selection. Passing null to the property display empties it.
        /// </summary>
        public void Clear()
        {
            oldSelectionList.AddRange(selectionList);
            foreach (ISelectable item in this)
            {
                item.OnSetSelected(false);
            }
            selectionList.Clear();

            if (ViewController.Instance.Adapter.Properties != null)
            {
                ViewController.Instance.Adapter.Properties.SelectObjects(null);
            }
            selectedArea = RectangleF.Empty;
            UpdateViews();
        }

        /// <summary>
        /// Deselects the item even when it is not in the list. The selected area is left unchanged.
        /// </summary>
        public bool Remove(ISelectable item)
        {
            item.OnSetSelected(false);
            bool result = selectionList.Remove(item);
            UpdateViews();
            return result;
        }

        public bool Contains(ISelectable item)
        {
            return selectionList.Contains(item);
        }

        /// <summary>
        /// A null array is silently ignored instead of throwing.
        /// </summary>
        public void CopyTo(ISelectable[] array, int arrayIndex)
        {
            if (array != null)
            {
                selectionList.CopyTo(array, arrayIndex);
            }
        }

        public int Count
        {
            get
            {
                return selectionList.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Allowed only if every item allows the command, and an empty selection allows everything.
        /// Because &amp;&amp; short-circuits, AllowCommand is not called on any item after the
        /// first refusal.
        /// </summary>
        public bool IsCommandAllowed(CommandIDs commandID)
        {
            bool allowed = true;
            foreach (ISelectable item in this)
            {
                allowed = allowed && item.AllowCommand(commandID);
            }
            return allowed;
        }
        #endregion

        #region IEnumerable<ISelectable> Members

        public IEnumerator<ISelectable> GetEnumerator()
        {
            return (IEnumerator<ISelectable>)selectionList.GetEnumerator();
        }

        public ISelectable this[int index]
        {
            get
            {
                return selectionList[index];
            }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return (IEnumerator)selectionList.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Sorts the live selection in place and then stores each item's own data object, not a
        /// copy. Segments and signals go into separate lists in sorted order.
        /// </summary>
        public void SaveSelectionData()
        {
            savedSegmentList.Clear();
            savedSignalList.Clear();
            SortSelection();
            savedSelectionControl = selectionControl;
            foreach (ISelectable selectable in this)
            {
                if (selectable is ISegmentSelectable)
                {
                    savedSegmentList.Add(((ISegmentSelectable)selectable).GetDataObject());
                }
                else if (selectable is ISignalSelectable)
                {
                    savedSignalList.Add(((ISignalSelectable)selectable).GetDataObject());
                }
            }
        }

        private void SortSelection()
        {
            selectionList.Sort(CompareSelectedObjects);
        }

        /// <summary>
        /// Nulls sort first. Two signals compare by their index in their own parent sets, and two
        /// segments by their index in their parent signals. For example, a segment at index 1 sorts
        /// before one at index 3, even when the two belong to different signals. A signal and a
        /// segment compare as equal.
        /// </summary>
        private static int CompareSelectedObjects(ISelectable x, ISelectable y)
        {
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }

                return -1;
            }

            if (y == null)
            {
                return 1;
            }

            int retval = 0;
            int indexX, indexY;

            if (x is ISignalSelectable && y is ISignalSelectable)
            {
                ISignalDescription sig1 = ((ISignalSelectable)x).GetDataObject();
                IDSSignalDescriptionSet parentSetX = ViewController.Instance.StimulusAccess.GetParentSet(sig1);
                indexX = parentSetX.IndexOf(sig1);
                ISignalDescription sig2 = ((ISignalSelectable)y).GetDataObject();
                IDSSignalDescriptionSet parentSetY = ViewController.Instance.StimulusAccess.GetParentSet(sig2);
                indexY = parentSetY.IndexOf(sig2);
                if (indexX < indexY)
                {
                    retval = -1;
                }
                else if (indexX > indexY)
                {
                    retval = 1;
                }
            }
            else if (x is ISegmentSelectable && y is ISegmentSelectable)
            {
                IDSSegmentSignalDescription parentSignalX;
                ISignalSegment segment1 = ((ISegmentSelectable)x).GetDataObject();
                parentSignalX = ViewController.Instance.StimulusAccess.GetParentSignal(segment1);
                indexX = parentSignalX.IndexOf(segment1);
                
                ISignalSegment segment2 = ((ISegmentSelectable)y).GetDataObject();
                IDSSegmentSignalDescription parentSignalY = ViewController.Instance.StimulusAccess.GetParentSignal(segment2);
                indexY = parentSignalY.IndexOf(segment2);
                if (indexX < indexY)
                {
                    retval = -1;
                }
                else if (indexX > indexY)
                {
                    retval = 1;
                }
            }
            return retval;
        }

        /// <summary>
        /// Like SaveSelectionData, but the saved lists receive new copies made through the stimulus
        /// access, and the saved selection control is left unchanged. The setReferences flag is
        /// passed to each copy call.
        /// </summary>
        public void CopySelection(bool setReferences)
        {
            savedSegmentList.Clear();
            savedSignalList.Clear();
            SortSelection();
            foreach (ISelectable selectable in this)
            {
                if (selectable is ISegmentSelectable)
                {
                    savedSegmentList.Add(ViewController.Instance.StimulusAccess.CopySegment(
                    ((ISegmentSelectable)selectable).GetDataObject(), setReferences));
                     
                }
                else if (selectable is ISignalSelectable)
                {
                        bool setRef = setReferences;
                        ISignalDescription signalDescription = ((ISignalSelectable)selectable).GetDataObject();
                        
                     // An operation signal keeps references only when both its left and right
                     // operands exist. Otherwise it is copied with setReferences forced to false.
                     if (signalDescription is IOperationSignalDescription)
                     {
                        IOperationSignalDescription opDescr = (IOperationSignalDescription)signalDescription;
                        setRef &=
                            opDescr.LeftSignal != null
                            && opDescr.RightSignal != null;
                     }

                        ISignalDescription sigDes = ViewController.Instance.StimulusAccess.CopySignalDescription(
                      signalDescription,
                      setRef);
                        savedSignalList.Add(sigDes);
                }
            }
        }

        /// <summary>
        /// Outlines each selected item that belongs to the given control, rounding its bounds to
        /// whole pixels. Before a segment is drawn, the clip is set to the chart rectangle, which
        /// keeps its outline inside the chart.
        /// </summary>
        internal void PaintSelection(Graphics graphics, SignalDescriptionControl signalDescriptionControl)
        {

            foreach (ISelectable item in this)
            {
                if (item.GetControl() == signalDescriptionControl)
                {
                    RectangleF bounds = item.GetBoundsRectangle(HighlightArea.All);
                    if (item is ISegmentSelectable)
                    {
                        graphics.SetClip(signalDescriptionControl.SignalPane.Chart.Rect);
                    }
                    graphics.DrawRectangle(selectedPen, Rectangle.Round(bounds));
                }
            }
        }


        /// <summary>
        /// Reports whether any loop segment and any operation segment are present, either among the
        /// live items or, with checkSavedSegments, in the saved segment list. Non-segment items are
        /// skipped, and an empty source gives false for both outputs.
        /// </summary>
        internal void CheckSegmentTypes(bool checkSavedSegments, out bool isLoopSegment, out bool isOperationSegment)
        {
            bool hasLoopSegm = false;
            bool hasOperSegm = false;

            if (!checkSavedSegments)
            {
                foreach (ISelectable item in this)
                {
                    ISegmentSelectable segment = item as ISegmentSelectable;
                    if (segment != null)
                    {
                        ExtendedSegmentTypes type = segment.GetDataObject().SegmentType;
                        hasLoopSegm |= (type == ExtendedSegmentTypes.Loop);
                        hasOperSegm |= (type == ExtendedSegmentTypes.Operation);
                    }

                }
            }
            else
            {
                foreach (ISignalSegment segment in savedSegmentList)
                {
                    // Saved entries are cast to IDSSignalSegment to read their type, so each saved
                    // segment must implement that interface or the cast throws.
                    ExtendedSegmentTypes type = ((IDSSignalSegment)segment).SegmentType;
                    hasLoopSegm |= (type == ExtendedSegmentTypes.Loop);
                    hasOperSegm |= (type == ExtendedSegmentTypes.Operation);  
                }
            }

            isLoopSegment = hasLoopSegm;
            isOperationSegment = hasOperSegm;
        }


    }
}
