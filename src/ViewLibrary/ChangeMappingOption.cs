/*
 * Undoable command that sets, replaces or removes one named entry in a signal generator's mapping
 * options. Do saves the entry's previous value, and Undo puts it back. Each call fetches the
 * options afresh through ViewController's StimulusAccess. Failures are reported through
 * MessageAdapter, and the method returns false.
 */
using System;
using System.Collections.Generic;
using ASAM.HILAPI.Interfaces.MAPort.Stimulus;
using torneTec.Common.Automation;
using HILAPI.torneTec.MAPort.Error;
using HILAPI.torneTec.Extensions;


namespace torneTec.SignalEditor.ViewLibrary
{
    class ChangeMappingOption : CommandObject, ICommandObject
    {
        ISignalGenerator generator;
        string name;
        string oldValue;
        string newValue;

        /// <summary>
        /// A null value turns the command into a plain removal of the named option.
        /// </summary>
        public ChangeMappingOption(ISignalGenerator generator, string name, string value)
        {
            this.generator = generator;
            this.name = name;
            this.newValue = value; 
        }
        #region ICommandObject Members

        public bool Do()
        {
            try
            {
                IMappingOptions options = ViewController.Instance.StimulusAccess.GetMappingOptions(generator);
                // GetByName's result doubles as the existence test: a non-null value is removed so
                // Add meets no duplicate, and it stays in oldValue for Undo.
                oldValue = options.GetByName(name);
                if (oldValue != null)
                {
                    options.Remove(name);
                }

                if (newValue != null)
                {
                    options.Add(name, newValue); 
                }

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
                // Do and Undo share the fixed code 517 for general failures.
                MessageAdapter.Instance.SendInternalError(Convert.ToString(517), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }

        public bool Undo()
        {
            try
            {
                IMappingOptions options = ViewController.Instance.StimulusAccess.GetMappingOptions(generator);
                // Remove precedes Add so restoring over the current value does not hit a
                // duplicate name; an option that did not exist before is only removed.
                options.Remove(name);
                if (oldValue != null)
                {
                    options.Add(name, oldValue);
                }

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
                MessageAdapter.Instance.SendInternalError(Convert.ToString(517), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }

        #endregion
    }
}
