using System.Windows.Forms;
using ASAM.HILAPI.Interfaces.Common.ValueContainer;
using HILAPI.torneTec.Extensions;
using ASAM.HILAPI.Interfaces.Common.Signal;
using System.Collections.Generic;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// This interface should be implemented for providing access to general data issues.
    /// </summary>
    public interface IData
    {
        /// <summary>
        /// Get signal value object from drop object
        /// </summary>
        /// <param name="dropObject">drop object</param>
        /// <returns>signal value</returns>
        ISignalValue GetSignalValueFromDropObject(IDataObject dropObject);

        /// <summary>
        /// Check if signal value object can be extracted from drop object
        /// </summary>
        /// <param name="dropObject">drop object</param>
        /// <returns>true/false</returns>
        bool CanExtractSignalValue(IDataObject dropObject);

        /// <summary>
        /// Get variable object from drop object
        /// </summary>
        /// <param name="dropObject">drop object</param>
        /// <param name="variableObject">extracted variable object</param>
        /// <param name="variableName">extracted variable name</param>
        /// <param name="variablePath">extracted variable path</param>
        /// <param name="deviceName">extracted device name</param>
        /// <param name="variableDescriptionFileName">extracted variable description file name</param>
        /// <param name="platformType">extracted platform type</param>
        /// <returns>true/false</returns>
        bool GetVariableInfoFromDropObject(IDataObject dropObject, out object variableObject,
                                           out string variableName, out string variablePath,
                                           out string deviceName, out string variableDescriptionFileName, out string platformType);

        /// <summary>
        /// Check if variable object can be extracted from drop object
        /// </summary>
        /// <param name="dropObject">drop object</param>
        /// <returns>true/false</returns>
        bool CanExtractVariableInfo(IDataObject dropObject);

        ///<summary>
        /// Replaces the Variable Macro's in a string
        ///</summary>
        /// <param name="variableObject">variable object</param>
        /// <param name="macroString">Macro string</param>
        /// <param name="resultString">Result string</param>
        /// <returns>If we were able to replace with stardardMacro's</returns>
        bool ReplaceVariableMacros(
            object variableObject,
            string macroString,
            out string resultString);

        /// <summary>
        /// Give the Variable-Object to a Variable-ID
        /// </summary>
        /// <param name="variableID">variable id</param>
        /// <returns>variable object</returns>
        object GetVariableObjectByID(string variableID);

        /// <summary>
        /// Gives the Variable-ID to a Variable-Object
        /// </summary>
        /// <param name="variableObject">variable object</param>
        /// <returns>variable id</returns>
        string GetVariableIDByObject(object variableObject);

        /// <summary>
        /// Give Platform and VariablePath to a Variable-Object
        /// </summary>
        /// <param name="variableObject">variable object</param>
        /// <param name="platform">platform</param>
        /// <param name="variablePath">variable path</param>
        /// <returns>true/false</returns>
        bool GetAdditionalVariableInfosByObject(object variableObject, out string platform, out string variablePath);

        /// <summary>
        /// Select Variable in the Variable-Browser
        /// </summary>
        /// <param name="variableID">variable id</param>
        /// <returns>true/false</returns>
        bool SelectVariableInBrowser(string variableID);

        /// <summary>
        /// Replaces the Variable Macro's in the SignalName
        /// </summary>
        /// <param name="signal">signal description</param>
        /// <returns>true/false</returns>
        bool UpdateSignalNameByVariableMacros(IDSSignalDescription signal);

        /// <summary>
        /// Gets the platforms for the change platform function.
        /// </summary>
        /// <param name="currentPlatformName">The current active platform.</param>
        /// <param name="mpParentPlatformName">The MP parent platform.</param>
        /// <returns>The list of platform names for the change platform function.</returns>
        List<string> GetPlatformsForChangePlatform(string currentPlatformName, out string mpParentPlatformName);

        /// <summary>
        /// Checks the existing signal generator mapping with the given target platform name.
        /// </summary>
        /// <param name="signalGenerator">Signal generator.</param>
        /// <param name="targetPlatformName">Target platform name.</param>
        /// <returns>List of variable pathes that are not mappable.</returns>
        List<string> CheckCurrentMapping(IDSSignalGenerator signalGenerator, string targetPlatformName);

        /// <summary>
        /// Returns the variable ID for a path on the given device, the inverse direction of
        /// GetVariableObjectByID.
        /// </summary>
        string GetVariableIDFromPath(string variablePath, string deviceName);

        /// <summary>
        /// Gets the platform information.
        /// </summary>
        /// <param name="platformName">Name of the platform.</param>
        /// <param name="platformType">Type of the platform.</param>
        /// <param name="activeVariableDescriptionName">Name of the active variable description.</param>
        /// <param name="isMPSystem">Indicates whether this is a MP system.</param>
        /// <returns><c>true</c> if the platform infomation were received, otherwise <c>false</c>.</returns>
        bool GetPlatformInformation(string platformName, out string platformType, out string activeVariableDescriptionName, out bool isMPSystem);

        /// <summary>
        /// Gets the platform information.
        /// </summary>
        /// <param name="variablePath">The variable path.</param>
        /// <param name="platformName">Name of the platform.</param>
        /// <param name="platformType">Type of the platform.</param>
        /// <param name="activeVariableDescriptionName">Name of the active variable description.</param>
        /// <param name="isMPChildSystem">Indicates whether this is a MP child system.</param>
        /// <param name="mpChildPlatformName">Name of the MP child platform.</param>
        /// <returns><c>true</c> if the platform infomation were received, otherwise <c>false</c>.</returns>
        bool GetPlatformInformationByVariablePath(string variablePath, string platformName, out string platformType, out string activeVariableDescriptionName, out bool isMPChildSystem, out string mpChildPlatformName);

        /// <summary>
        /// Determines whether [is platform MP child system] [the specified platform name].
        /// </summary>
        /// <param name="platformName">Name of the platform.</param>
        /// <param name="parentPlatformName">Name of the parent platform.</param>
        /// <returns><c>true</c> if it is a child platform, otherwise <c>false</c>.</returns>
        bool IsPlatformMPChildSystem(string platformName, out string parentPlatformName);

        /// <summary>
        /// Gets the child platforms.
        /// </summary>
        /// <param name="mpPlatformName">Name of the platform.</param>
        /// <returns>A list with the child system names.</returns>
        List<string> GetMPChildPlatforms(string mpPlatformName);

        /// <summary>
        /// Finds the device by the given signal.
        /// </summary>
        /// <param name="signal">The signal.</param>
        /// <param name="device">The device.</param>
        /// <returns><c>true</c> if the device could be determined, otherwise <c>false</c>.</returns>
        bool FindDeviceBySignal(ISignalDescription signal, out string device);
    }


}
