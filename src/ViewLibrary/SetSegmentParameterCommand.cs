/*
 * Undoable command that sets one property of a signal segment, named by a string, through
 * reflection. The constructor looks up the property on the segment's runtime type and reads its
 * current value. Do writes the new value and Undo writes the saved value, both through that same
 * PropertyInfo. Failures are reported under the fixed code 516, and the method returns false.
 */
using System;
using ASAM.HILAPI.Interfaces.Common.Signal;
using torneTec.Common.Automation;
using HILAPI.torneTec.MAPort.Error;
using System.Reflection;

namespace torneTec.SignalEditor.ViewLibrary
{
    class SetSegmentParameterCommand : CommandObject, ICommandObject
    {
        ISignalSegment segment;
        object oldValue;
        object newValue;
        string parameter;

        PropertyInfo propertyInfo;

        public SetSegmentParameterCommand(ISignalSegment segment, string parameter, object value)
        {
            this.segment = segment;
            this.parameter = parameter;

            // The lookup uses the runtime type, so any public property of the concrete segment can
            // be set, not only those on ISignalSegment.
            propertyInfo = segment.GetType().GetProperty(parameter);
            // The value saved for Undo is the one at construction time, not when Do runs, so
            // changes made between the two are overwritten by Undo.
            oldValue = propertyInfo.GetValue(segment, null);
            newValue = value; 
        }

        #region ICommandObject Members

        public bool Do()
        {
            try
            {
               // SetValue with a null index sets a plain property; a value of the wrong type
               // throws and is reported by the general catch.
               propertyInfo.SetValue(segment, newValue, null);
                return true;
            }
            catch (StimulusException sex)
            {
                MessageAdapter.Instance.SendInternalError(sex.Code.ToString(), sex.Message);
                if (sex.InnerException != null)
                {
                    MessageAdapter.Instance.SendLogError(sex.InnerException.ToString());
                }
            }
            catch (System.Exception ex)
            {
                MessageAdapter.Instance.SendInternalError(Convert.ToString(516), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }

        public bool Undo()
        {
            try
            {
                propertyInfo.SetValue(segment, oldValue, null);
                return true;
            }
            catch (StimulusException sex)
            {
                MessageAdapter.Instance.SendInternalError(sex.Code.ToString(), sex.Message);
                if (sex.InnerException != null)
                {
                    MessageAdapter.Instance.SendLogError(sex.InnerException.ToString());
                }
            }
            catch (System.Exception ex)
            {
                MessageAdapter.Instance.SendInternalError(Convert.ToString(516), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }

        #endregion
    }
}
