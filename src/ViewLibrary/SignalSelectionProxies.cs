/*
 * Tracks what the user has selected in the signal editor and shows it in the property grid through
 * wrapper objects. CurrentContext is a singleton created on first use that holds one kind of
 * selection at a time: signal generators, signal description sets, or selectable signal items. The
 * first element added after Clear fixes that kind. ShowInPropertyGrid wraps generators and sets in
 * the proxy classes below, whose attributes drive grid labels, help and editors, while signal
 * items display themselves. DoCommand and IsCommandAllowed route edit commands by the active kind,
 * and the proxies validate names, clamp plot resolutions and record device changes as undoable
 * commands.
 */
using torneTec.SignalEditor.Messages;
using torneTec.Visualization.PropertyGrid;
using HILAPI.torneTec.Extensions.Resources.NonLocalizable;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using HILAPI.torneTec.Extensions;
using torneTec.Visualization;

namespace torneTec.SignalEditor.ViewLibrary
{
    
    #region Signal Selection Proxies

    public class CurrentContext
    {
        #region public static

        /// <summary>
        /// Created on the first read and reused afterwards; ShutDown empties its fields but keeps
        /// this instance.
        /// </summary>
        public static CurrentContext Instance
        {
            get { if (instance == null)
                    instance = new CurrentContext();
                return instance;
            }
        }
        private static CurrentContext instance = null;
        #endregion

        #region public

        public SignalSelection GetSelectionObject()
        {
            return clipboardSignalSelection;
        }
        #endregion

        #region private lists

        /// <summary>
        /// List of Selected Signal Generators
        /// </summary>
        private System.Collections.Generic.List<HILAPI.torneTec.Extensions.IDSSignalGenerator> signalGeneratorList;

        /// <summary>
        /// List of Selected Signal SignalDescriptionSet
        /// </summary>
        private System.Collections.Generic.List<HILAPI.torneTec.Extensions.IDSSignalDescriptionSet> signalDescriptionSetList;

        #endregion

        #region private/protected Members

        private SignalSelection clipboardSignalSelection;

        /// <summary>
        /// None means nothing is held yet; each Is... property below also accepts None, so the
        /// first AddElement of any kind succeeds.
        /// </summary>
        private enum CurrentContextType
        {
            None, SignalGenerator, SignalSet, SignalSelection
        }

        private CurrentContextType activeContextType;
        #endregion

        #region Ctors
        private CurrentContext()
        {
            this.clipboardSignalSelection = new SignalSelection();
            this.signalGeneratorList = new System.Collections.Generic.List<HILAPI.torneTec.Extensions.IDSSignalGenerator>();
            this.signalDescriptionSetList = new System.Collections.Generic.List<HILAPI.torneTec.Extensions.IDSSignalDescriptionSet>();
        }
        /// <summary>
        /// Gives the help ID of the single selected signal item, or -1 when another kind is active
        /// or the selection holds zero or several items.
        /// </summary>
        public Int64 GetContextHelpID()
        {
            Int64 ret = -1;
            if (IsSignalSelection && clipboardSignalSelection.Count == 1)
            {
                ret = clipboardSignalSelection[0].HelpID;
            }
            return ret;
        }

        #endregion

        #region Miscellaneous methods
        /// <summary>
        /// Drops all three collections, so no other member should run afterwards; each one that
        /// touches a list would dereference null.
        /// </summary>
        public void ShutDown()
        {
            this.clipboardSignalSelection = null;
            this.signalGeneratorList = null;
            this.signalDescriptionSetList = null;
        }
        /// <summary>
        /// Clears the current context and adds the signal generator to it
        /// </summary>
        /// <param name="signalGenerator"></param>
        public void SelectSignalGenerator(HILAPI.torneTec.Extensions.IDSSignalGenerator signalGenerator)
        {
            // Clearing first resets the kind to None, which lets AddElement accept the generator,
            // and ShowInPropertyGrid then shows only that generator.
            Clear();
            AddElement(signalGenerator);
            ShowInPropertyGrid();
        }
        /// <summary>
        /// Clears the current context and adds the signal description set to it
        /// </summary>
        /// <param name="signalDescriptionSet"></param>
        public void SelectSignalDescriptionSet(HILAPI.torneTec.Extensions.IDSSignalDescriptionSet signalDescriptionSet)
        {
            // Same sequence as SelectSignalGenerator, with the set becoming the only element and
            // fixing the kind to SignalSet.
            Clear();
            AddElement(signalDescriptionSet);
            ShowInPropertyGrid();
        }
        /// <summary>
        /// Hilighting case
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public bool AddElement(Object element)
        {
            // The first branch whose type and kind both match wins, so the active kind only
            // changes away from None. Example: after Clear, adding a generator sets the kind to
            // SignalGenerator; adding a description set next fails the IsSignalSet test and
            // returns false with nothing stored.
            bool success = false;
            if (element is HILAPI.torneTec.Extensions.IDSSignalDescriptionSet && IsSignalSet)
            {
                signalDescriptionSetList.Add((HILAPI.torneTec.Extensions.IDSSignalDescriptionSet)element);
                activeContextType = CurrentContextType.SignalSet;
                success = true;
            }
            else if (element is HILAPI.torneTec.Extensions.IDSSignalGenerator && IsGenerator)
            {
                signalGeneratorList.Add((HILAPI.torneTec.Extensions.IDSSignalGenerator)element);
                activeContextType = CurrentContextType.SignalGenerator;
                success = true;
            }
            else if (element is ISelectable && IsSignalSelection)
            {
                // Success is whatever the selection's own AddItem reports, but the kind switches
                // to SignalSelection even when that result is false.
                success = clipboardSignalSelection.AddItem((ISelectable)element);
                activeContextType = CurrentContextType.SignalSelection;
            }
            return success;
        }
        public bool AddElements(System.Collections.Generic.List<ISelectable> emlements)
        {
            // Unlike AddElement, this skips the kind check and always switches to SignalSelection,
            // leaving any listed generators or sets in their lists.
            bool success = clipboardSignalSelection.AddItems(emlements);
            activeContextType = CurrentContextType.SignalSelection;
            return success;
        }
        /// <summary>
        /// Removes only when the element matches the active kind; the kind stays set even when the
        /// last element goes, and only Clear returns it to None.
        /// </summary>
        public void RemoveElement(Object element)
        {
            if (element is HILAPI.torneTec.Extensions.IDSSignalDescriptionSet && IsSignalSet)
            {
                signalDescriptionSetList.Remove((HILAPI.torneTec.Extensions.IDSSignalDescriptionSet)element);
            }
            else if (element is HILAPI.torneTec.Extensions.IDSSignalGenerator && IsGenerator)
            {
                signalGeneratorList.Remove((HILAPI.torneTec.Extensions.IDSSignalGenerator)element);
            }
            else if (element is ISelectable && IsSignalSelection)
            {
                clipboardSignalSelection.Remove((ISelectable)element);
            }
        }
        public bool ContainsSignalSelection(ISelectable item)
        {
            return clipboardSignalSelection.Contains(item);
        }
        /// <summary>
        /// Resets all three stores and the kind, so the next AddElement may start any kind.
        /// </summary>
        public void Clear()
        {
            clipboardSignalSelection.Clear();
            signalGeneratorList.Clear();
            signalDescriptionSetList.Clear();
            activeContextType = CurrentContextType.None;
        }

        private CurrentContextType ActiveContextType
        {
            get { return activeContextType; }
        }
        /// <summary>
        /// Each of these three is true for its own kind and for None, so with nothing held all
        /// three are true at once.
        /// </summary>
        private bool IsGenerator
        {
            get { return (activeContextType == CurrentContextType.SignalGenerator || activeContextType == CurrentContextType.None); }
        }
        private bool IsSignalSet
        {
            get { return (activeContextType == CurrentContextType.SignalSet || activeContextType == CurrentContextType.None); }
        }
        private bool IsSignalSelection
        {
            get { return (activeContextType == CurrentContextType.SignalSelection || activeContextType == CurrentContextType.None); }
        }


        /// <summary>
        /// Shows selected signal generators in plain Proprty Grid
        /// </summary>
        public void ShowInPropertyGrid()
        {
            // The branches are tested in this order, so with kind None the generator branch runs
            // and the grid gets an array built from the generator list, which Clear leaves empty.
            if (IsGenerator)
            {
                System.Object[] genList = new System.Object[signalGeneratorList.Count]; ;
                for (int i = 0; i < signalGeneratorList.Count; i++)
                {
                    // Each generator is wrapped in a new proxy, so the grid shows the proxy's
                    // attributed properties and writes pass through the proxy's checks.
                    genList[i] = new SignalGeneratorPropertyProxy(signalGeneratorList[i]);
                }
                ViewController.Instance.Adapter.Properties.SelectObjects(genList);
            }
            else if (IsSignalSet)
            {
                System.Object[] genList = new System.Object[signalDescriptionSetList.Count];
                for (int i = 0; i < signalDescriptionSetList.Count; i++)
                {
                    genList[i] = new SignalDescriptionSetPropertyProxy(signalDescriptionSetList[i]);
                }
                ViewController.Instance.Adapter.Properties.SelectObjects(genList);
            }
            else if (IsSignalSelection)
            {
                // Signal items are shown through the selection object itself rather than through a
                // proxy array.
                clipboardSignalSelection.SetSelection();
            }
        }
        #endregion

        #region DoCommand methods
        public void DoCommand(CommandIDs commandID)
        {
            // With kind None this branch runs as well.
            if (IsSignalSelection)
            {
                switch (commandID)
                {
                    #region Copy
                    case CommandIDs.Copy:
                        clipboardSignalSelection.SaveSelectionData();
                        break;
                    #endregion

                    #region Cut
                    // Cut is Copy followed by the same removal as Delete; saving comes first so
                    // the data is kept before the objects are removed, and the context is then
                    // cleared.
                    case CommandIDs.Cut:
                        clipboardSignalSelection.SaveSelectionData();
                        clipboardSignalSelection.RemoveSelectedObjects(false);
                        CurrentContext.Instance.Clear();
                        break;
                    #endregion

                    #region Paste
                    case CommandIDs.Paste:
                        // Paste goes to the one selected item as its target; with zero or several
                        // items nothing happens.
                        if(clipboardSignalSelection.Count==1)
                            clipboardSignalSelection[0].DoCommand(commandID);
                        break;
                    #endregion

                    #region Delete
                    case CommandIDs.Delete:
                        clipboardSignalSelection.RemoveSelectedObjects(false);
                        CurrentContext.Instance.Clear();
                        break;
                    #endregion

                    #region Multi selection Commands
                    // These display commands go to every selected item instead of requiring a
                    // single one.
                    case CommandIDs.DisplayParameters:
                    case CommandIDs.DisplaySyncXAxis:
                    case CommandIDs.DisplayBlockRepr:
                    case CommandIDs.DisplayGrid:
                        foreach (ISelectable item in clipboardSignalSelection)
                        {
                            item.DoCommand(commandID);
                        }
                        break;
                    #endregion

                    #region Default singleSelection
                    // Any other command is forwarded only when exactly one item is selected.
                    default:
                        if (clipboardSignalSelection.Count == 1)
                            clipboardSignalSelection[0].DoCommand(commandID);
                        break;
                        #endregion
                }
            }
            else if (IsSignalSet)
            {
                // Only the first listed set is compared, and the command reaches the active view
                // only if that set is the one the view controller has active; otherwise it is
                // dropped.
                if (this.signalDescriptionSetList[0] == ViewController.Instance.ActiveSignalDescriptionSet)
                    ViewController.Instance.ActiveView.DoCommand(commandID);
            }
            else if (IsGenerator)
            {
                // Same rule for generators: the first listed generator must be the active one.
                if (this.signalGeneratorList[0] == ViewController.Instance.ActiveSignalGenerator)
                    ViewController.Instance.ActiveView.DoCommand(commandID);
            }
        }
        #endregion

        #region Querry
        public bool IsCommandAllowed(CommandIDs commandID)
        {
            bool isAllowed = true;
            // This test must come first: the Is... properties count None as a match, so without it
            // an empty context would fall into the signal selection branch.
            if (ActiveContextType == CurrentContextType.None)
                return false;

            // When the read-only feature check reports true, every command is refused.
            if (ViewController.Instance.Adapter.CheckFeature.CheckFeatureReadOnlyHandling())
            {
                return false;
            }

            if (IsSignalSelection)
            {
                isAllowed = clipboardSignalSelection.IsCommandAllowed(commandID);
            }
            else if (IsGenerator || IsSignalSet)
            {
                // For generators and sets, Cut, Copy and Delete are refused, Paste depends on the
                // selection's IsSignalSelection(true) result, and any other command stays allowed.
                switch (commandID)
                {
                    case CommandIDs.Cut:
                        isAllowed = false;
                        break;
                    case CommandIDs.Copy:
                        isAllowed = false;
                        break;
                    case CommandIDs.Delete:
                        isAllowed = false;
                        break;
                    case CommandIDs.Paste:
                        isAllowed = clipboardSignalSelection.IsSignalSelection(true);
                        break;
                }
            }
            return isAllowed;
        }
        #endregion

    }
    #endregion

    #region Signal sellection Element proxies
    /// <summary>
    /// Base class for Property grid proxy classes
    /// </summary>
    public abstract class SignalItemPropertyProxy
    {


        /// <summary>
        /// Directory source for the length check in ValidateRename; a subclass must set it before
        /// calling that method.
        /// </summary>
        protected string fileName = "";

        private string INVALID_CHARS = @"!\\""" + "\"" + @"§$%&/()=?²³{[]}´`,;.:-*~'#<>|@°^µ";

        /// <summary>
        /// Sends an error message and fails when the name contains any forbidden character, is
        /// empty or is a single space, or when directory length plus twice the name length plus 6
        /// exceeds 259. Example: with a 200-character directory, a 26-character name gives 258 and
        /// passes, while 27 characters gives 260 and fails.
        /// </summary>
        protected bool ValidateRename(String newName)
        {
            if (ContainsOneOf(newName, INVALID_CHARS) || newName == "" || newName == " ")
            {
                MessageAdapter.Instance.SendMessage(new E_RENAME_INVALID_CHARS());
                return false;
            }
            if (Path.GetDirectoryName(fileName).Length + 2 * newName.Length + 6 > 259)
            {
                MessageAdapter.Instance.SendMessage(new E_RENAME_MAXCHARS());

                return false;
            }
            return true;
        }
        private bool ContainsOneOf(String baseString, String compareChars)
        {
            // Tests each forbidden character in turn and stops at the first one found; an empty
            // compare string yields false.
            for (int i = 0; i < compareChars.Length; i++)
            {
                if (baseString.Contains(compareChars.Substring(i, 1)))
                {
                    return true;
                }
            }
            return false;
        }
    }


    public class SignalGeneratorPropertyProxy : SignalItemPropertyProxy
    {

        /// <summary>
        /// The wrapped generator; properties read and write through it, except the device and
        /// membership values captured in the constructor.
        /// </summary>
        private HILAPI.torneTec.Extensions.IDSSignalGenerator dataSignalGenerator;
        #region Signal Set Props
        
        [LocalizableCategory("IDS_Category_Signal_General", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary", 10)]

        [LocalizableDisplayName("IDS_Display_Name_SignalSet_Name", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [HelpID(578814052)]
        [LocalizableDescription("IDS_Description_SignalSet_Name", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]

        public string Name
        {
            get { return dataSignalGenerator.Name; }
            set {
                // The generator's file name is copied in first, so the path-length check measures
                // that file's directory.
                this.fileName = dataSignalGenerator.FileName;
                // A rejected name leaves the generator unchanged; ValidateRename has already
                // reported the error.
                if (ValidateRename(value))
                {
                    dataSignalGenerator.Name = value;
                }

                }
        }
        [LocalizableCategory("IDS_Category_Signal_General", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary", 10)]

        [LocalizableDisplayName("IDS_Display_Name_Signal_Comment", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [HelpID(578813952)]
        [LocalizableDescription("IDS_Description_Signal_Comment", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        public string Comment
        {
            // The comment belongs to the generator's description set, so editing it here changes
            // that set's comment.
            get { return dataSignalGenerator.SignalDescriptionSet.Comment; }
            set { dataSignalGenerator.SignalDescriptionSet.Comment = value; }
        }
        private String connectedDeviceName="";
        private String connectedDeviceID="";
        private ConnectedDevice connectedDevice;

        [Browsable(false)]
        public string[] AvailableDevices
        {
            // Hidden from the grid; ConnectedDeviceEditor reads it to fill its drop-down.
            get { return dataSignalGenerator.AvailableDevices; }
        }

        [DependencyInvokeBinding("IsMPMember", true)]
        [LocalizableCategory("IDS_Category_Signal_General", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary", 10)]
        [LocalizableDescription("IDS_Description_SignalSet_ConnectedDeviceName", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [HelpID(578814050)]
        [LocalizableDisplayName("IDS_Display_Name_SignalSet_ConnectedDeviceName", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [Editor(typeof(ConnectedDeviceEditor), typeof(UITypeEditor))]
        public ConnectedDevice ConnectedDevice
        {
            get { 
                return connectedDevice; 
            }
            set { 
                // The mapping change is tried first. Only when Do returns true is the new device
                // kept, the command pushed for undo, and the end of the mapping procedure
                // announced. On failure the old device stays and no undo entry is added.
                ChangeMappingOption cmo = new ChangeMappingOption(dataSignalGenerator, HILAPI.torneTec.Extensions.Resources.NonLocalizable.CommonResources.IDS_Mapping_Option_Device, value.DeviceName);
                if(cmo.Do())
                {
                    this.connectedDevice = value;
                    CommandManager.Instance.AddUndoCommand(cmo);
                    ViewController.Instance.SendOnEndMappingProcedure();
                }
            }
        }


        /// <summary>
        /// Captured once in the constructor, so later changes on the generator don't show here.
        /// </summary>
        private bool isMPMember=false;
        [Browsable(false)]
        public bool IsMPMember
        {
            get { return isMPMember; }
        }


        [LocalizableCategory("IDS_Category_Signal_Display", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary", 10)]
        [LocalizableDisplayName("IDS_Display_Name_SignalSet_PlotResolution", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [LocalizableDescription("IDS_Description_SignalSet_PlotResolution", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [HelpID(578814051)]
        [SortOrder(9)]
        [SpinButtonIncrement(0.95, 1.0, 0.000001, 1.0)]
        [Unit("s")]
        [Browsable(true)]
        public double PlotResolution
        {
            get
            {
                double plotResolution = -1;
                // A stored value of zero or less stands for the default resolution, which the grid
                // then shows.
                if (((HILAPI.torneTec.Extensions.IDSSignalDescriptionSet)this.dataSignalGenerator.SignalDescriptionSet).PlotResolution <= 0)
                {
                    plotResolution = ViewHelper.DefaultResolution;
                }
                else
                {
                    plotResolution = ((HILAPI.torneTec.Extensions.IDSSignalDescriptionSet)this.dataSignalGenerator.SignalDescriptionSet).PlotResolution;
                }
                return plotResolution;
            }
            set
            {
                // Setting the default or a negative value stores 0, so the getter keeps following
                // ViewHelper.DefaultResolution; positive values below 0.000001 are raised to
                // 0.000001. Example: 0.0000005 stores 0.000001, and so does 0 unless it equals the
                // default, since 0 isn't negative.
                if (value == ViewHelper.DefaultResolution || value < 0)
                {
                    ((HILAPI.torneTec.Extensions.IDSSignalDescriptionSet)this.dataSignalGenerator.SignalDescriptionSet).PlotResolution = 0;
                }
                else
                {
                    if (value < 0.000001)
                    {
                        ((HILAPI.torneTec.Extensions.IDSSignalDescriptionSet)this.dataSignalGenerator.SignalDescriptionSet).PlotResolution = 0.000001;
                    }
                    else
                    {
                        ((HILAPI.torneTec.Extensions.IDSSignalDescriptionSet)this.dataSignalGenerator.SignalDescriptionSet).PlotResolution = value;
                    }
                }
            }
        }
        #endregion

        public SignalGeneratorPropertyProxy(HILAPI.torneTec.Extensions.IDSSignalGenerator dataSignalGenerator)
        {
            this.dataSignalGenerator = dataSignalGenerator;
            connectedDeviceName = this.dataSignalGenerator.DeviceName;
            // The device shown in the grid is a snapshot of the generator's device name;
            // afterwards it changes only through a successful ConnectedDevice set.
            this.connectedDevice = new ConnectedDevice(this.dataSignalGenerator.DeviceName);
            connectedDeviceID = this.dataSignalGenerator.DeviceConnectionID;
            isMPMember = this.dataSignalGenerator.IsMPMember;
        }
    }

    public class SignalDescriptionSetPropertyProxy:SignalItemPropertyProxy
    {
        private HILAPI.torneTec.Extensions.IDSSignalDescriptionSet dataSignalSet;
        #region Signal Set Props
        [LocalizableCategory("IDS_Category_Signal_General", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary", 10)]

        [LocalizableDescription("IDS_Description_SignalSet_Name", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [HelpID(578814053)]
        [LocalizableDisplayName("IDS_Display_Name_SignalSet_Name", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        public string Name
        {
            // Read-only here, so a set is never renamed through this proxy and its fileName stays
            // empty.
            get { return dataSignalSet.Name; }
        }

        [LocalizableCategory("IDS_Category_Signal_General", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary", 10)]

        [LocalizableDescription("IDS_Description_Signal_Comment", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [HelpID(578813952)]
        [LocalizableDisplayName("IDS_Display_Name_Signal_Comment", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        public string Comment
        {
            // Writes go straight to the description set with no checks.
            get { return dataSignalSet.Comment; }
            set { dataSignalSet.Comment = value; }
        }

        [LocalizableCategory("IDS_Category_Signal_Display", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary", 10)]

        [HelpID(578814051)]
        [SpinButtonIncrement(0.95, 1.0, 0.000001, 1.0)]
        [Unit("s")]
        [Browsable(true)] 
        [LocalizableDisplayName("IDS_Display_Name_SignalSet_PlotResolution", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [LocalizableDescription("IDS_Description_SignalSet_PlotResolution", "torneTec.SignalEditor.ViewLibrary.Resources", "torneTec.SignalEditor.ViewLibrary")]
        [SortOrder(9)]
        public double PlotResolution
        {
            get
            {
                double plotResolution = -1;
                // Same rules as the generator proxy, applied directly to the set: zero or less
                // reads as the default.
                if (this.dataSignalSet.PlotResolution <= 0)
                {
                    plotResolution = ViewHelper.DefaultResolution;
                }
                else
                {
                    plotResolution = this.dataSignalSet.PlotResolution;
                }
                return plotResolution;
            }
            set
            {
                // The default or a negative value stores 0, positive values under 0.000001 are
                // raised to it, and anything else is stored as given.
                if (value == ViewHelper.DefaultResolution || value < 0)
                {
                    this.dataSignalSet.PlotResolution = 0;
                }
                else
                {
                    if (value < 0.000001)
                    {
                        this.dataSignalSet.PlotResolution = 0.000001;
                    }
                    else
                    {
                        this.dataSignalSet.PlotResolution = value;
                    }
                }
            }
        }
        #endregion

        public SignalDescriptionSetPropertyProxy(HILAPI.torneTec.Extensions.IDSSignalDescriptionSet dataSignalSet)
        {
            this.dataSignalSet = dataSignalSet;
        }
    }

    /// <summary>
    /// Device a signal generator is connected to
    /// </summary>
    public class ConnectedDevice
    {
        private string deviceName;

        public string DeviceName
        {
            get { return deviceName; }
            set { deviceName = value; }
        }

        public ConnectedDevice(string deviceName)
        {
            this.deviceName = deviceName;
        }

        /// <summary>
        /// Returning the name lets the property grid show the device as plain text.
        /// </summary>
        public override string ToString()
        {
            return deviceName;
        }
    }
    #endregion
}
