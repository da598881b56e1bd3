/*
 * Undoable command that relinks one named signal of a signal generator. It rewrites that name's
 * entry in the generator's Assignments dictionary. When the generator's signal description set
 * holds a signal of that name, it also swaps the mapped variable object and its ID on that signal.
 * Do saves the previous link, variable and ID in fields, and Undo writes them back, so Undo is
 * only meaningful after a Do. Both methods report failures through MessageAdapter and return false
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using ASAM.HILAPI.Interfaces.MAPort.Stimulus;
using torneTec.Common.Automation;
using HILAPI.torneTec.MAPort.Error;
using HILAPI.torneTec.Extensions;

namespace torneTec.SignalEditor.ViewLibrary
{
    class ChangeMappingLinkCommand : CommandObject, ICommandObject
    {
        /// <summary>
        /// Fields from oldValue down are filled by Do and read by Undo; the constructor sets only
        /// generator, name, newValue and newVariableObject.
        /// </summary>
        ISignalGenerator generator;
        string name;
        string oldValue;
        string newValue;
        object newVariableObject;
        object oldVariableObject;
        string oldVariableId;


        /// <summary>
        /// A null value makes Do remove the link without adding a new one; variable is the object
        /// whose ID Do looks up through the adapter's data.
        /// </summary>
        public ChangeMappingLinkCommand(ISignalGenerator generator, string name, string value, object variable)
        {
            this.generator = generator;
            this.name = name;
            this.newValue = value;
            this.newVariableObject = variable; 
        }
        #region ICommandObject Members

        public bool Do()
        {
            try
            {
                IDictionary<string, string> links = generator.Assignments;
                // TryGetValue both saves the old link for Undo and tests for it; removing before
                // Add keeps Add from throwing on an existing key, and with no link oldValue comes
                // back null, so Undo later only removes.
                if (links.TryGetValue(name, out oldValue))
                {
                    links.Remove(name);
                }

                if (newValue != null)
                {
                    links.Add(name, newValue); 
                }

                IDSSignalDescription dsSignal = null;
                if (generator.SignalDescriptionSet.Contains(name))
                {
                    dsSignal = generator.SignalDescriptionSet.GetByName(name) as IDSSignalDescription;
                    // The signal's current mapping is read before it is overwritten, since Undo
                    // has no other source for it.
                    oldVariableObject = dsSignal.MappedVariable;
                    oldVariableId = dsSignal.MappedVariableID;
                    dsSignal.MappedVariableID = ViewController.Instance.Adapter.Data.GetVariableIDByObject(newVariableObject);
                    dsSignal.MappedVariable = newVariableObject;
                    // Called after both mapping fields are set, so it sees the new mapping.
                    ViewController.Instance.Adapter.Data.UpdateSignalNameByVariableMacros(dsSignal);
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
                MessageAdapter.Instance.SendInternalError(Convert.ToString(507), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }

        public bool Undo()
        {
            try
            {
                IDictionary<string, string> links = generator.Assignments;
                string currentValue;
                // currentValue only tests for an existing link; whatever link is there is
                // discarded.
                if (links.TryGetValue(name, out currentValue))
                {
                    links.Remove(name);
                }

                if (oldValue != null)
                {
                    links.Add(name, oldValue); 
                }

                IDSSignalDescription dsSignal = null;
                if (generator.SignalDescriptionSet.Contains(name))
                {
                    dsSignal = generator.SignalDescriptionSet.GetByName(name) as IDSSignalDescription;
                    // Restores the ID and object Do saved; if Do found no signal of this name,
                    // both fields are still null and the mapping is cleared.
                    dsSignal.MappedVariableID = oldVariableId;
                    dsSignal.MappedVariable = oldVariableObject;
                    ViewController.Instance.Adapter.Data.UpdateSignalNameByVariableMacros(dsSignal);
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
                // Do and Undo report general failures under the same fixed code, 507, plus the
                // full exception text in the log.
                MessageAdapter.Instance.SendInternalError(Convert.ToString(507), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            return false;
        }

        #endregion
    }
}
