/*
 * Connects the host to the signal-editor library through one object that serves as its adapter,
 * property access, data access, feature check and help access, with each accessor returning the
 * object itself. Browser variables are indexed once, at construction, by their "device:path" ID,
 * and every later lookup by ID goes through that index. Drag-and-drop data is read either as an
 * ISignalValue measurement or as a HostVariable, whose name and block also fill the variable
 * macros. Selections for the property grid pass through a SelectionDescriptor bound to the same
 * grid, and help ids are recorded and shown in the title of the grid's form.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ASAM.HILAPI.Interfaces.Common.Signal;
using ASAM.HILAPI.Interfaces.Common.ValueContainer;
using HILAPI.torneTec.Extensions;
using torneTec.SignalEditor.ViewLibrary;

namespace SignalEditorExample
{
    /// <summary>
    /// A variable of the host's variable browser: a path on a device.
    /// </summary>
    public class HostVariable
    {
        public string Path;
        public string Device;

        public HostVariable(string path, string device)
        {
            Path = path;
            Device = device;
        }

        /// <summary>
        /// Same "device:path" form as GetVariableIDFromPath, so an ID built from a path and a
        /// device matches a key of the adapter's index, for example "Platform:Model/Engine/Speed".
        /// </summary>
        public string ID { get { return Device + ":" + Path; } }
        /// <summary>
        /// The text after the last '/', so "Model/Engine/Speed" gives "Speed"; a path with no '/'
        /// gives LastIndexOf -1, start index 0 and the whole path.
        /// </summary>
        public string Name { get { return Path.Substring(Path.LastIndexOf('/') + 1); } }
        /// <summary>
        /// Everything before the last '/', so "Model/Engine/Speed" gives "Model/Engine"; a path
        /// without '/' has no block and gives "".
        /// </summary>
        public string Block { get { int i = Path.LastIndexOf('/'); return i < 0 ? "" : Path.Substring(0, i); } }
        /// <summary>
        /// Derived from the device alone: device "Platform" gives "Platform.sdf", the same for
        /// every variable of that device.
        /// </summary>
        public string VariableDescription { get { return Device + ".sdf"; } }
    }

    /// <summary>
    /// The host's part of the library: its property grid, its variable browser and measurement
    /// source, its licence check and its help.
    /// </summary>
    public class HostAdapter : IAdapter, IProperties, IData, ICheckFeature, IHelpAccess
    {
        private readonly PropertyGrid grid;
        private readonly SelectionDescriptor gridSelection;
        /// <summary>
        /// Keyed by HostVariable.ID and filled only in the constructor; all ID lookups below read
        /// it.
        /// </summary>
        private readonly Dictionary<string, HostVariable> variables = new Dictionary<string, HostVariable>();

        /// <summary>The help id last shown, and the variable last selected in the browser.</summary>
        public int ShownHelpID;
        public string SelectedVariableID;

        public HostAdapter(PropertyGrid grid, IEnumerable<HostVariable> browser)
        {
            this.grid = grid;
            this.gridSelection = new SelectionDescriptor(grid);
            foreach (HostVariable variable in browser)
            {
                // The indexer is used, not Add, so a second variable with the same ID replaces the
                // first instead of throwing.
                variables[variable.ID] = variable;
            }
        }

        /// <summary>
        /// All four accessors return this object, so the library reaches each role through one
        /// instance.
        /// </summary>
        public IProperties Properties { get { return this; } }
        public IData Data { get { return this; } }
        public ICheckFeature CheckFeature { get { return this; } }
        public IHelpAccess HelpAccess { get { return this; } }

        #region IProperties

        /// <summary>
        /// A null or empty selection clears the grid; otherwise the array itself becomes the grid's
        /// selected object.
        /// </summary>
        public void SelectObjects(object[] selection)
        {
            gridSelection.Show(selection);
        }

        void IProperties.BringToFront()
        {
            grid.Focus();
        }

        void IProperties.Refresh()
        {
            grid.Refresh();
        }

        /// <summary>
        /// Passing null makes the SelectionDescriptor clear the grid.
        /// </summary>
        public void ShutDown()
        {
            gridSelection.Show(null);
        }

        #endregion

        #region ICheckFeature: stand-in for the licence server, which always refuses

        /// <summary>
        /// Only read-only handling is granted; full handling and the licence check return false.
        /// </summary>
        public bool CheckFeatureReadOnlyHandling()
        {
            return true;
        }

        public bool CheckFeatureFullHandling()
        {
            return false;
        }

        public bool CheckSignalEditorLicense()
        {
            return false;
        }

        #endregion

        public void DisplayHelp(int helpID, int hwnd)
        {
            ShownHelpID = helpID;
            // The id is kept in ShownHelpID and written into the title of the form that holds the
            // grid, so id 5 gives "Signal Editor - help 5".
            grid.FindForm().Text = "Signal Editor - help " + helpID;
        }

        #region IData: variables are HostVariable objects, measurements ISignalValue objects

        public ISignalValue GetSignalValueFromDropObject(IDataObject dropObject)
        {
            // The data format is the full type name of ISignalValue as a string; null comes back
            // if that format is absent or holds another type.
            return dropObject.GetData(typeof(ISignalValue).FullName) as ISignalValue;
        }

        public bool CanExtractSignalValue(IDataObject dropObject)
        {
            // Checks the same format name that GetSignalValueFromDropObject reads.
            return dropObject.GetDataPresent(typeof(ISignalValue).FullName);
        }

        public bool GetVariableInfoFromDropObject(IDataObject dropObject, out object variableObject,
                                                  out string variableName, out string variablePath,
                                                  out string deviceName, out string variableDescriptionFileName, out string platformType)
        {
            // Unlike the signal value, the variable is looked up with the HostVariable type as
            // format; if it is absent every out value is null and the result is false, otherwise
            // platformType is "Offline".
            HostVariable variable = dropObject.GetData(typeof(HostVariable)) as HostVariable;
            variableObject = variable;
            variableName = variable != null ? variable.Name : null;
            variablePath = variable != null ? variable.Path : null;
            deviceName = variable != null ? variable.Device : null;
            variableDescriptionFileName = variable != null ? variable.VariableDescription : null;
            platformType = variable != null ? "Offline" : null;
            return variable != null;
        }

        public bool CanExtractVariableInfo(IDataObject dropObject)
        {
            // Checks the same type format that GetVariableInfoFromDropObject reads.
            return dropObject.GetDataPresent(typeof(HostVariable));
        }

        public bool ReplaceVariableMacros(object variableObject, string macroString, out string resultString)
        {
            HostVariable variable = variableObject as HostVariable;
            // Assigned before the checks, so a failed call returns false with the input string
            // unchanged.
            resultString = macroString;
            if (variable == null || macroString == null)
                return false;
            // Both macros are replaced case-sensitively; for Model/Engine/Speed,
            // "{%BLOCK%}/{%VARIABLE%}" becomes "Model/Engine/Speed".
            resultString = macroString.Replace("{%VARIABLE%}", variable.Name).Replace("{%BLOCK%}", variable.Block);
            return true;
        }

        public object GetVariableObjectByID(string variableID)
        {
            HostVariable variable;
            // The null test comes first because Dictionary.TryGetValue throws on a null key; an
            // unknown ID gives null.
            return variableID != null && variables.TryGetValue(variableID, out variable) ? variable : null;
        }

        public string GetVariableIDByObject(object variableObject)
        {
            HostVariable variable = variableObject as HostVariable;
            // Inverse of GetVariableObjectByID for any HostVariable, whether it is in the index or
            // not.
            return variable != null ? variable.ID : null;
        }

        public bool GetAdditionalVariableInfosByObject(object variableObject, out string platform, out string variablePath)
        {
            HostVariable variable = variableObject as HostVariable;
            // Failure gives empty strings here, not the nulls that GetVariableInfoFromDropObject
            // gives.
            platform = variable != null ? variable.Device : string.Empty;
            variablePath = variable != null ? variable.Path : string.Empty;
            return variable != null;
        }

        public bool SelectVariableInBrowser(string variableID)
        {
            // Only an ID in the index is selected; an unknown ID clears the selection and returns
            // false.
            SelectedVariableID = variables.ContainsKey(variableID) ? variableID : null;
            return SelectedVariableID != null;
        }

        /// <summary>
        /// The macros of a signal's name are replaced; the example's names hold none.
        /// </summary>
        public bool UpdateSignalNameByVariableMacros(IDSSignalDescription signal)
        {
            // Nothing is changed, so false is returned.
            return false;
        }

        public string GetVariableIDFromPath(string variablePath, string deviceName)
        {
            // Built without a lookup, so an ID is returned even when no such variable is in the
            // index.
            return deviceName + ":" + variablePath;
        }

        public bool IsPlatformMPChildSystem(string platformName, out string parentPlatformName)
        {
            // No platform is treated as a child of another, and the parent name is empty.
            parentPlatformName = string.Empty;
            return false;
        }

        // Not asked for by the library.
        public List<string> GetPlatformsForChangePlatform(string currentPlatformName, out string mpParentPlatformName)
        {
            // Null here, where IsPlatformMPChildSystem gives an empty string.
            mpParentPlatformName = null;
            return new List<string>();
        }

        public List<string> CheckCurrentMapping(IDSSignalGenerator signalGenerator, string targetPlatformName)
        {
            // An empty list reports nothing about the mapping.
            return new List<string>();
        }

        public bool GetPlatformInformation(string platformName, out string platformType, out string activeVariableDescriptionName, out bool isMPSystem)
        {
            // No platform information is known, so all out values are null or false.
            platformType = activeVariableDescriptionName = null;
            isMPSystem = false;
            return false;
        }

        public bool GetPlatformInformationByVariablePath(string variablePath, string platformName, out string platformType, out string activeVariableDescriptionName, out bool isMPChildSystem, out string mpChildPlatformName)
        {
            platformType = activeVariableDescriptionName = mpChildPlatformName = null;
            isMPChildSystem = false;
            return false;
        }

        public List<string> GetMPChildPlatforms(string mpPlatformName)
        {
            // No child platforms are returned, for any name.
            return new List<string>();
        }

        public bool FindDeviceBySignal(ISignalDescription signal, out string device)
        {
            // No device is found for any signal.
            device = null;
            return false;
        }

        #endregion
    }
}
