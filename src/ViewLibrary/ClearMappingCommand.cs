/*
 * Undoable command that wipes a signal generator's whole mapping: all Assignments links, every
 * signal's mapped variable and ID, and all mapping options. Do first takes a snapshot of each part
 * into dictionaries, then clears the live state. Undo copies the snapshots back and then empties
 * them. Failures are reported through MessageAdapter and return false, so a failure part way
 * through leaves whatever steps already ran in place.
 */
using System;
using System.Collections.Generic;
using ASAM.HILAPI.Interfaces.MAPort.Stimulus;
using HILAPI.torneTec.Extensions;
using torneTec.Common.Automation;
using HILAPI.torneTec.MAPort.Error;


namespace torneTec.SignalEditor.ViewLibrary
{
    class ClearMappingCommand: CommandObject, ICommandObject
    {
        ISignalGenerator generator;
        /// <summary>
        /// Snapshots keyed by link name, option name and signal name; Do fills them, and a
        /// successful Undo empties them.
        /// </summary>
        Dictionary<string,string> oldLinks;
        Dictionary<string, string> oldOptions;
        Dictionary<string, object> oldVariableObjects;
        Dictionary<string, string> oldVariableIds;

        public ClearMappingCommand(ISignalGenerator generator)
        {
            this.generator = generator;
            this.oldLinks = new Dictionary<string, string>();
            this.oldOptions = new Dictionary<string, string>();
            this.oldVariableObjects = new Dictionary<string, object>();
            this.oldVariableIds = new Dictionary<string, string>();
        }
        #region ICommandObject Members

        public bool Do()
        {
            try
            {
                // Emptying the snapshots first makes a repeated Do record only the state present
                // at that moment.
                oldLinks.Clear();
                oldOptions.Clear();
                oldVariableObjects.Clear();
                oldVariableIds.Clear();

                IDictionary<string, string> links = generator.Assignments;

                foreach (KeyValuePair<string, string> kvp in links)
                {
                    // String.Copy stores separate string instances with the same text as the live
                    // keys and values.
                    oldLinks.Add(String.Copy(kvp.Key), String.Copy(kvp.Value));
                }

                // Clearing comes after the loop because changing a dictionary while enumerating it
                // throws.
                links.Clear();

                // The foreach casts every entry to IDSSignalDescription; signal names serve as
                // snapshot keys, so two signals sharing a name make Add throw and the general
                // catch reports it.
                foreach (IDSSignalDescription signal in generator.SignalDescriptionSet)
                {
                    oldVariableObjects.Add(signal.Name, signal.MappedVariable);
                    oldVariableIds.Add(signal.Name, signal.MappedVariableID);
                    signal.MappedVariable = null;
                    signal.MappedVariableID = null;
                }

               IMappingOptions options = ViewController.Instance.StimulusAccess.GetMappingOptions(generator);
               foreach (KeyValuePair<string, string> opt in options)
               {
                   oldOptions.Add(String.Copy(opt.Key), String.Copy(opt.Value));
               }

               // Options, like links, are cleared only after the enumeration over them has
               // finished.
               options.RemoveAll();
               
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
                MessageAdapter.Instance.SendInternalError(Convert.ToString(508), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            
            return false;
        }

        public bool Undo()
        {
            try
            {
               IDictionary<string, string> links = generator.Assignments;

                // Links are added onto the dictionary Do cleared; a key present again by then
                // would make Add throw.
                foreach (KeyValuePair<string, string> kvp in oldLinks)
                {
                    links.Add(kvp.Key, kvp.Value);
                }

                object variable = null;
                string variableId = null;
                foreach (IDSSignalDescription signal in generator.SignalDescriptionSet)
                {
                    // Reset per signal; a signal missing from the snapshot, such as one added
                    // after Do, ends up with a null mapping.
                    variable = null;
                    variableId = null;
                    oldVariableObjects.TryGetValue(signal.Name, out variable);
                    signal.MappedVariable = variable;
                    oldVariableIds.TryGetValue(signal.Name, out variableId);
                    signal.MappedVariableID = variableId;
                }

                IMappingOptions options = ViewController.Instance.StimulusAccess.GetMappingOptions(generator);
                foreach (KeyValuePair<string, string> opt in oldOptions)
                {
                    options.Add(opt.Key, opt.Value);
                }

                // With the snapshots emptied, a second Undo without a new Do restores no links or
                // options and sets every signal's mapping to null.
                oldOptions.Clear();
                oldVariableObjects.Clear();
                oldVariableIds.Clear();
                oldLinks.Clear();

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
                MessageAdapter.Instance.SendInternalError(Convert.ToString(508), ex.Message);
                MessageAdapter.Instance.SendLogError(ex.ToString());
            }
            
            return false;
        }

        #endregion
    }
}
