using System;
using System.Collections.Generic;
using System.Linq;

using ASAM.HILAPI.Interfaces.Common;
using ASAM.HILAPI.Interfaces.Common.Signal;
using ASAM.HILAPI.Interfaces.Common.Symbol;
using ASAM.HILAPI.Interfaces.Common.WatcherHandling;
using HILAPI.torneTec.Extensions;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// Base class for all undo and redo command
    /// </summary>
    abstract class CommandObject   
    {
        /// <summary>
        /// Referece to the Stimulus create object to push the Undo Redo command
        /// </summary>
        public IStimulusAccess StiCreator
        {
            get
            {
                return creator;
            }
        }
        /// <summary>
        /// Field initializers run before any constructor body, so each command captures the
        /// stimulus access that is current when it is created, and derived constructors such as
        /// SetSegmentSymbolCommand's can already use StiCreator.
        /// </summary>
        IStimulusAccess creator = ViewController.Instance.StimulusAccess;


        protected CommandObject()
        {
            
        }
    }

    /// <summary>
    /// Add signal from StimulusSet , undoable command
    /// </summary>

    class AddSignalCommand : CommandObject, ICommandObject 
    {
         #region private fields

        private ISignalDescriptionSet signalSet;
        private ISignalDescription signal;

        #endregion

        #region constructor
        /// <summary>
        /// Add signal from StimulusSet , undoable command
        /// </summary>
        /// <param name="signalSet">Signal set from which signal holder need to removed</param>
        /// <param name="signal">Signal holder object that need to be added</param>
        public AddSignalCommand(ISignalDescriptionSet signalSet, ISignalDescription newSignal)
        {
            this.signalSet = signalSet;
            this.signal = newSignal;
        }

        #endregion

        #region ICommandObject Members

        /// <summary>
        /// Every failure is reported and then returns false, so CommandManager does not move the
        /// command to the other stack.
        /// </summary>
        public bool  Do()
        {
            try
            {
                signalSet.Add(signal);
                return true;
            }
            catch (HILAPI.torneTec.MAPort.Error.StimulusException ex)
            {
                // A StimulusException carries its own code; its inner exception, when present,
                // goes only to the log.
                MessageAdapter.Instance.SendInternalError(ex.Code.ToString(), ex.Message);
                if (ex.InnerException != null)
                    MessageAdapter.Instance.SendLogError(ex.InnerException.ToString());
            }
            catch (Exception ex)
            {
                // Unexpected exceptions are reported under this class's fixed code, which Do and
                // Undo share; each command class has its own code.
                MessageAdapter.Instance.SendInternalError(Convert.ToString(501), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }

        public bool Undo()
        {
            try
            {
                // Removal is by name, so it relies on the name still identifying the added signal
                // within the set.
                signalSet.RemoveByName(signal.Name);
                return true;
            }
            catch (HILAPI.torneTec.MAPort.Error.StimulusException ex)
            {
                MessageAdapter.Instance.SendInternalError(ex.Code.ToString(), ex.Message);
                if (ex.InnerException != null)
                    MessageAdapter.Instance.SendLogError(ex.InnerException.ToString());
            }
            catch (Exception ex)
            {
                MessageAdapter.Instance.SendInternalError(Convert.ToString(501), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }

        #endregion
    }

    /// <summary>
    /// Insert signal into StimulusSet , undoable command
    /// </summary>

    class InsertSignalCommand : CommandObject, ICommandObject 
    {
        #region private fields

        private ISignalDescriptionSet signalSet;
        private int insertPosition;
        private ISignalDescription signal;

        #endregion

        #region constructor
        /// <summary>
        /// Insert signal into StimulusSet , undoable command
        /// </summary>
        /// <param name="signalSet">Signal set from which signal holder need to removed</param>
        /// <param name="signal">Signal holder object that need to be added</param>
        /// <param name="position"> Position from which signal holder needs to be inserted</param>
        public InsertSignalCommand(ISignalDescriptionSet signalSet, ISignalDescription newSignal, int position)
        {
            this.signalSet = signalSet;
            this.signal = newSignal;
            this.insertPosition = position;
        }

        #endregion

        #region ICommandObject Members

        public bool Do()
        {
            try
            {
                // insertPosition is passed to Insert unchecked, so the signal set's own range
                // rules apply.
                signalSet.Insert(signal,insertPosition);
                return true;
            }
            catch (HILAPI.torneTec.MAPort.Error.StimulusException ex)
            {
                MessageAdapter.Instance.SendInternalError(ex.Code.ToString(), ex.Message);
                if (ex.InnerException != null)
                    MessageAdapter.Instance.SendLogError(ex.InnerException.ToString());
            }
            catch (Exception ex)
            {
                MessageAdapter.Instance.SendInternalError(Convert.ToString(502), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }

        public bool Undo()
        {
            try
            {
                // Removal is by name rather than by insertPosition, so the signal is still found
                // if other signals were inserted before it in the meantime.
                signalSet.RemoveByName(signal.Name);
                return true;
            }
            catch (HILAPI.torneTec.MAPort.Error.StimulusException ex)
            {
                MessageAdapter.Instance.SendInternalError(ex.Code.ToString(), ex.Message);
                if (ex.InnerException != null)
                    MessageAdapter.Instance.SendLogError(ex.InnerException.ToString());
            }
            catch (Exception ex)
            {
                MessageAdapter.Instance.SendInternalError(Convert.ToString(502), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }

        #endregion
    }

    /// <summary>
    /// Remove signal from StimulusSet , undoable command
    /// </summary>

    class RemoveSignalCommand : CommandObject, ICommandObject 
    {
        #region private fields

        private ISignalDescriptionSet signalSet;
        private ISignalDescription signal;
        private int position;

        #endregion

        #region constructor

        /// <summary>
        /// Remove signal from StimulusSet , undoable command
        /// </summary>
        /// <param name="signalSet">Signal set from which signal holder need to removed</param>
        /// <param name="signal">Signal holder object that need to be removed</param>
        public RemoveSignalCommand(ISignalDescriptionSet signalSet, ISignalDescription signal)
        {
            this.signalSet = signalSet;
            this.signal = signal;
        }

        #endregion

        #region ICommandObject Members

        public bool Do()
        {
            try
            {
                // Only the name is used to remove; the signal object itself and its index stay
                // referenced by this command so that Undo can insert it back there.
                position = ((IDSSignalDescriptionSet)signalSet).IndexOf(signal);
                signalSet.RemoveByName(signal.Name);
                return true;
            }
            catch (HILAPI.torneTec.MAPort.Error.StimulusException ex)
            {
                MessageAdapter.Instance.SendInternalError(ex.Code.ToString(), ex.Message);
                if (ex.InnerException != null)
                    MessageAdapter.Instance.SendLogError(ex.InnerException.ToString());
            }
            catch (Exception ex)
            {
                MessageAdapter.Instance.SendInternalError(Convert.ToString(509), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }

        public bool Undo()
        {
            try
            {
                // The same signal instance that Do removed is inserted back.
                signalSet.Insert(signal, position);
                return true;
            }
            catch (HILAPI.torneTec.MAPort.Error.StimulusException ex)
            {
                MessageAdapter.Instance.SendInternalError(ex.Code.ToString(), ex.Message);
                if (ex.InnerException != null)
                    MessageAdapter.Instance.SendLogError(ex.InnerException.ToString());
            }
            catch (Exception ex)
            {
                MessageAdapter.Instance.SendInternalError(Convert.ToString(509), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }

        #endregion
    }

    /// <summary>
    /// Add segment into signal progress , undoable command
    /// </summary>

    class AddSegmentCommand : CommandObject, ICommandObject
    {
        #region private fields

        IDSSegmentSignalDescription signal;
        ISignalSegment segment;
    
        #endregion

        #region constructor
        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="signal">A signal which added the segment</param>
        /// <param name="segment">A Segment that is added to the signal</param>
        public AddSegmentCommand(IDSSegmentSignalDescription signal, ISignalSegment segment)
        {
            this.signal = signal;
            this.segment = segment;
        }

        #endregion

        #region ICommandObject Members

        public bool Do()
        {
            // The field is typed IDSSegmentSignalDescription; the cast reaches the Add and
            // RemoveByIndex members of ISegmentSignalDescription.
            try
            {
                ((ISegmentSignalDescription)signal).Add(segment);
                return true;
            }
            catch (HILAPI.torneTec.MAPort.Error.StimulusException ex)
            {
                MessageAdapter.Instance.SendInternalError(ex.Code.ToString(), ex.Message);
                if (ex.InnerException != null)
                    MessageAdapter.Instance.SendLogError(ex.InnerException.ToString());
            }
            catch (Exception ex)
            {
                MessageAdapter.Instance.SendInternalError(Convert.ToString(503), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }

        public bool Undo()
        {
            try
            {
                // IndexOf runs before the removal. The segment returned by RemoveByIndex replaces
                // the stored one, so a later Redo adds back exactly the object that was taken out.
                segment = ((ISegmentSignalDescription)signal).RemoveByIndex(signal.IndexOf(segment));
                return true;
            }
            catch (HILAPI.torneTec.MAPort.Error.StimulusException ex)
            {
                MessageAdapter.Instance.SendInternalError(ex.Code.ToString(), ex.Message);
                if (ex.InnerException != null)
                    MessageAdapter.Instance.SendLogError(ex.InnerException.ToString());
            }
            catch (Exception ex)
            {
                MessageAdapter.Instance.SendInternalError(Convert.ToString(503), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }
        #endregion
    }

    /// <summary>
    /// Remove segment from signal , undoable command
    /// </summary>

    class RemoveSegmentCommand : CommandObject, ICommandObject
    {
        #region private fields

        IDSSegmentSignalDescription signal;
        ISignalSegment segment;
        int position;

        #endregion

        #region constructor
        /// <summary>
        /// Remove segment from signal , undoable command
        /// </summary>
        /// <param name="signal">Signal holder object from which segment need to removed</param>
        /// <param name="segment">Segment that need to be removed from the signal holder</param>
        public RemoveSegmentCommand(IDSSegmentSignalDescription signal, ISignalSegment segment)
        {
            this.signal = signal;
            this.segment = segment;
        }

        #endregion

        #region ICommandObject Members

        public bool Do()
        {
            try
            {
                // Same pattern as AddSegmentCommand.Undo: the index is looked up first, and the
                // returned segment is kept so that Undo can insert it back at that index.
                segment = ((ISegmentSignalDescription)signal).RemoveByIndex(position = signal.IndexOf(segment));
                return true;
            }
            catch (HILAPI.torneTec.MAPort.Error.StimulusException ex)
            {
                MessageAdapter.Instance.SendInternalError(ex.Code.ToString(), ex.Message);
                if (ex.InnerException != null)
                    MessageAdapter.Instance.SendLogError(ex.InnerException.ToString());
            }
            catch (Exception ex)
            {
                MessageAdapter.Instance.SendInternalError(Convert.ToString(510), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }

        public bool Undo()
        {
            try
            {
                ((ISegmentSignalDescription)signal).Insert(segment, position);
                return true;
            }
            catch (HILAPI.torneTec.MAPort.Error.StimulusException ex)
            {
                MessageAdapter.Instance.SendInternalError(ex.Code.ToString(), ex.Message);
                if (ex.InnerException != null)
                    MessageAdapter.Instance.SendLogError(ex.InnerException.ToString());
            }
            catch (Exception ex)
            {
                MessageAdapter.Instance.SendInternalError(Convert.ToString(510), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }
        #endregion
    }

    /// <summary>
    /// Add segment into signal progress , undoable command
    /// </summary>

    class InsertSegmentCommand : CommandObject, ICommandObject
    {
        #region private fields

        ISegmentSignalDescription signal;
        ISignalSegment segment;
        int position;

        #endregion

        #region constructor
        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="signal">A signal which added the segment</param>
        /// <param name="segment">A Segment that is added to the signal</param>
        /// <param name="position">Position from which new segment needs to be inserted</param>
        public InsertSegmentCommand(ISegmentSignalDescription signal, ISignalSegment segment, int position)
        {
            this.signal = signal;
            this.segment = segment;
            this.position = position;
        }

        #endregion

        #region ICommandObject Members

        public bool Do()
        {
            try
            {
                // position is passed to Insert unchecked, so the signal's own range rules apply.
                signal.Insert(segment, position);
                return true;
            }
            catch (HILAPI.torneTec.MAPort.Error.StimulusException ex)
            {
                MessageAdapter.Instance.SendInternalError(ex.Code.ToString(), ex.Message);
                if (ex.InnerException != null)
                    MessageAdapter.Instance.SendLogError(ex.InnerException.ToString());
            }
            catch (Exception ex)
            {
                MessageAdapter.Instance.SendInternalError(Convert.ToString(504), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }

        public bool Undo()
        {
            try
            {
                // The segment was inserted at position, so it is taken out there again.
                segment = signal.RemoveByIndex(position);
                return true;
            }
            catch (HILAPI.torneTec.MAPort.Error.StimulusException ex)
            {
                MessageAdapter.Instance.SendInternalError(ex.Code.ToString(), ex.Message);
                if (ex.InnerException != null)
                    MessageAdapter.Instance.SendLogError(ex.InnerException.ToString());
            }
            catch (Exception ex)
            {
                MessageAdapter.Instance.SendInternalError(Convert.ToString(504), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }
        #endregion
    }

    /// <summary>
    /// Set symbol to segment, undoable command
    /// </summary>

    class SetSegmentSymbolCommand : CommandObject, ICommandObject
    {
        #region private fields

        IDSSignalSegment segment;
        ISymbol oldSymbol;
        ISymbol newSymbol;
        string parameter;
        System.Reflection.PropertyInfo propertyInfo;

        #endregion

        #region constructor
        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="segment">Segment whose symbol need to be set</param>
        /// <param name="parameter">parameter in the segment to which symbol the needs to be set</param>
        /// <param name="value">Value of the new symbol</param>
        public SetSegmentSymbolCommand(IDSSignalSegment segment,string parameter,object value)
        {
            this.segment = segment;
            this.parameter = parameter;
            // Reflection looks up the public property named by parameter on the runtime type.
            // GetProperty returns null when no such property exists, and the next line then throws
            // from the constructor.
            propertyInfo = segment.GetType().GetProperty(parameter);
            // The old symbol is read when the command is built, so Undo restores the value from
            // construction time, not the value present when Do ran.
            oldSymbol = (ISymbol)propertyInfo.GetValue(segment, null);
            // These are exact type checks, so a boxed int or float matches neither double nor
            // string. A value that matches none of the four kinds leaves newSymbol null, and Do
            // then writes null to the property.
            if (value.GetType() == typeof(double))
            {
                 this.newSymbol = StiCreator.CreateConstSymbol((double)value);
            }
            else if (value.GetType() == typeof(string))
            {
                this.newSymbol = StiCreator.CreateStringSymbol((string)value);
            }
            else if (value is ISignalDescription)
            {
                this.newSymbol = StiCreator.CreateSignalSymbol((ISignalDescription)value);
            }
            else if (value is IWatcher)
            {
                this.newSymbol = StiCreator.CreateWatcherSymbol((IConditionWatcher)value);
            }
        }

        #endregion

        #region ICommandObject Members

        public bool Do()
        {
            try
            {
                // The null third argument means the property takes no index parameters.
                propertyInfo.SetValue(segment,newSymbol,null);
                return true;
            }
            catch (HILAPI.torneTec.MAPort.Error.StimulusException ex)
            {
                MessageAdapter.Instance.SendInternalError(ex.Code.ToString(), ex.Message);
                if (ex.InnerException != null)
                    MessageAdapter.Instance.SendLogError(ex.InnerException.ToString());
            }
            catch (Exception ex)
            {
                MessageAdapter.Instance.SendInternalError(Convert.ToString(505), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }

        public bool Undo()
        {
            try
            {
                // Writes back the symbol captured in the constructor through the same
                // PropertyInfo.
                propertyInfo.SetValue(segment, oldSymbol, null);

                return true;
            }
            catch (HILAPI.torneTec.MAPort.Error.StimulusException ex)
            {
                MessageAdapter.Instance.SendInternalError(ex.Code.ToString(), ex.Message);
                if (ex.InnerException != null)
                    MessageAdapter.Instance.SendLogError(ex.InnerException.ToString());
            }
            catch (Exception ex)
            {
                MessageAdapter.Instance.SendInternalError(Convert.ToString(505), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }
        #endregion
    }

    /// <summary>
    /// Set segment in to OperationSegment, undoable command
    /// </summary>

    class SetOperationSegmentCommand : CommandObject, ICommandObject
    {
        #region private fields

        IOperationSegment operationSegment;
        ISignalSegment newSegment;
        ISignalSegment oldSegment;
        int position;

        #endregion

        #region constructor
        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="operationSegment">Operation segment to which a new segment needs to be set</param>
        /// <param name="childSegment">A segment object that needs to be set into operation segment</param>
        /// <param name="position">Position whether the segment needs to set either left or right segment of operation segment</param>
        public SetOperationSegmentCommand(IOperationSegment operationSegment, ISignalSegment childSegment, int position)
        {
            this.operationSegment = operationSegment;
            this.newSegment = childSegment;
            this.position = position;
        }

        #endregion

        #region ICommandObject Members

        public bool Do()
        {
            try
            {
                // position 0 selects the left child; any other value, not only 1, selects the
                // right child.
                if (position == 0)
                {
                        oldSegment = operationSegment.LeftSegment;
                        operationSegment.LeftSegment = newSegment;
                }
                else
                {
                    oldSegment = operationSegment.RightSegment;
                    operationSegment.RightSegment = newSegment;
                }
                return true;
            }
            catch (HILAPI.torneTec.MAPort.Error.StimulusException ex)
            {
                MessageAdapter.Instance.SendInternalError(ex.Code.ToString(), ex.Message);
                if (ex.InnerException != null)
                    MessageAdapter.Instance.SendLogError(ex.InnerException.ToString());
            }
            catch (Exception ex)
            {
                MessageAdapter.Instance.SendInternalError(Convert.ToString(511), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }

        public bool Undo()
        {
            try
            {
                // Tested with the same rule as Do, so Undo gives the slot that Do filled back the
                // child that held it before Do.
                if (position != 0)
                {
                    operationSegment.RightSegment = oldSegment;
                }
                else
                {
                    operationSegment.LeftSegment = oldSegment;
                }
                return true;
            }
            catch (HILAPI.torneTec.MAPort.Error.StimulusException ex)
            {
                MessageAdapter.Instance.SendInternalError(ex.Code.ToString(), ex.Message);
                if (ex.InnerException != null)
                    MessageAdapter.Instance.SendLogError(ex.InnerException.ToString());
            }
            catch (Exception ex)
            {
                MessageAdapter.Instance.SendInternalError(Convert.ToString(511), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }
        #endregion
    }

    /// <summary>
    /// Remove segment from Loop Segment,undoable command
    /// </summary>

    class RemoveSegmentFromLoopCommand : CommandObject, ICommandObject
    {
        #region private fields

        IDSLoopSegment loopSegment;
        ISignalSegment childSegment;
        /// <summary>
        /// -1 means Do has not yet recorded a position.
        /// </summary>
        int oldPosition = -1;

        #endregion

        #region constructor

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="loopSegment">Loop Segment from which segment needs to be removed</param>
        /// <param name="segment">Segment that needs to be removed</param>
        public RemoveSegmentFromLoopCommand(IDSLoopSegment loopSegment, ISignalSegment segment)
        {
            this.loopSegment = loopSegment;
            this.childSegment = segment;
        }
        #endregion

        #region ICommandObject Members

        /// <summary>
        /// Do
        /// <returns> bool true if success and false otherwise</returns>
        /// </summary>
        public bool Do()
        {
            try
            {
                // The index must be read before Remove, because afterwards the segment is no
                // longer part of the loop.
                oldPosition = loopSegment.IndexOf(childSegment);
                loopSegment.Remove(childSegment);
                return true;
            }
            catch (HILAPI.torneTec.MAPort.Error.StimulusException ex)
            {
                MessageAdapter.Instance.SendInternalError(ex.Code.ToString(), ex.Message);
                if (ex.InnerException != null)
                    MessageAdapter.Instance.SendLogError(ex.InnerException.ToString());
            }
            catch (Exception ex)
            {
                MessageAdapter.Instance.SendInternalError(Convert.ToString(512), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Undo
        ///  <returns> bool true if success and false otherwise</returns>
        /// </summary>
        public bool Undo()
        {
            try
            {
                if (oldPosition != -1)
                {
                    // Reinserting at the recorded index restores the loop's order from before Do.
                    loopSegment.Insert(childSegment, oldPosition);
                    return true;
                }
                else
                { //should not come to this else part
                    loopSegment.Add(childSegment);
                    return true;
                }
            }
            catch (HILAPI.torneTec.MAPort.Error.StimulusException ex)
            {
                MessageAdapter.Instance.SendInternalError(ex.Code.ToString(), ex.Message);
                if (ex.InnerException != null)
                    MessageAdapter.Instance.SendLogError(ex.InnerException.ToString());
            }
            catch (Exception ex)
            {
                MessageAdapter.Instance.SendInternalError(Convert.ToString(512), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }
        #endregion
    }

    /// <summary>
    /// Add segment into Loop segment , undoable command
    /// </summary>
    class AddSegmentToLoopCommand : CommandObject, ICommandObject
    {
        #region private fields

        IDSLoopSegment loopSegment;
        ISignalSegment childSegment;
        int position;

        #endregion

        #region constructor

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="loopSegment">Loop Segment to which the new segment needs to be inserted</param>
        /// <param name="segment">New Segment</param>
        /// <param name="position">Position from which new segment needs to be inserted</param>
        public AddSegmentToLoopCommand(IDSLoopSegment loopSegment, ISignalSegment segment, int position)
        {
            this.loopSegment = loopSegment;
            this.childSegment = segment;
            this.position = position;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loopSegment">oop Segment to which the new segment needs to be inserted</param>
        /// <param name="segment">New Segment</param>
        public AddSegmentToLoopCommand(IDSLoopSegment loopSegment, ISignalSegment segment)
        {
            this.loopSegment = loopSegment;
            this.childSegment = segment;
            // -1 tells Do to append with Add instead of inserting.
            this.position = -1;
        }

        #endregion

        #region ICommandObject Members

        /// <summary>
        /// Do
        /// <returns> bool true if success and false otherwise</returns>
        /// </summary>
        public bool Do()
        {
            try
            {
                // -1 appends with Add; any other value is passed to Insert unchecked.
                if (position != -1)
                {
                    loopSegment.Insert(childSegment, position);
                    return true;
                }
                else
                {
                    loopSegment.Add(childSegment);
                    return true;
                }

            }
            catch (HILAPI.torneTec.MAPort.Error.StimulusException ex)
            {
                MessageAdapter.Instance.SendInternalError(ex.Code.ToString(), ex.Message);
                if (ex.InnerException != null)
                    MessageAdapter.Instance.SendLogError(ex.InnerException.ToString());
            }
            catch (Exception ex)
            {
                MessageAdapter.Instance.SendInternalError(Convert.ToString(514), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Undo
        ///  <returns> bool true if success and false otherwise</returns>
        /// </summary>
        public bool Undo()
        {
            try
            {
                // Removal is by object, so it works whether Do inserted at a position or appended.
                loopSegment.Remove(childSegment);
                return true;
            }
            catch (HILAPI.torneTec.MAPort.Error.StimulusException ex)
            {
                MessageAdapter.Instance.SendInternalError(ex.Code.ToString(), ex.Message);
                if (ex.InnerException != null)
                    MessageAdapter.Instance.SendLogError(ex.InnerException.ToString());
            }
            catch (Exception ex)
            {
                MessageAdapter.Instance.SendInternalError(Convert.ToString(514), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }
        #endregion
    }
}
