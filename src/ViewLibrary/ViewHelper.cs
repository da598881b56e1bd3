/*
 * Holds shared view settings for a signal editor, together with static helpers that the editor's
 * panes and controls call. A static constructor sets the defaults, builds the option-label table
 * and fills the segment icon tables, keyed by display strings, before any member is used. The
 * mapping helpers resolve, show, create and delete links between signal names and platform
 * variables. Every change to mapping, signals or segments goes through a command object, and the
 * command is pushed to the undo stack only when its Do returns true. The remaining helpers convert
 * between axis ranges and scroll bar positions, build default segments, check drag-and-drop data,
 * evaluate segments for plotting and extend range selections.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ASAM.HILAPI.Interfaces.Common.Signal;
using ASAM.HILAPI.Interfaces.Common.Signal.Enum;
using ASAM.HILAPI.Interfaces.Common.Symbol;
using ASAM.HILAPI.Interfaces.Common.ValueContainer;
using ASAM.HILAPI.Interfaces.MAPort.Stimulus;
using torneTec.Common.MessageHandler;
using torneTec.SignalEditor.Messages;
using ZedGraph;
using HILAPI.torneTec.Extensions;

namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// Used as a lazily created singleton through Instance, although nearly every member is static
    /// and can be called without it.
    /// </summary>
    public class ViewHelper
    {
        /// <summary>
        /// Smallest resolution value, kept as a public constant for callers.
        /// </summary>
        public const double MinimumResolution = 1.0E-06;

        internal const int CtrlKey = 8;

        /// <summary>
        /// Decimal step values, exposed as constants: 0.1 for duty cycle and phase, and 1 for every
        /// other kind of value.
        /// </summary>
        public const decimal DutyCycleIncrement = 0.1M;

        public const decimal PhaseIncrement = 0.1M;

        public const decimal DefaultIncrement = 1M;

        /// <summary>
        /// Assembly name and resource namespace, kept as constants so the resources can be located
        /// by name.
        /// </summary>
        public const string assemblyName = "torneTec.SignalEditor.ViewLibrary";

        public const string ressNamespace = "torneTec.SignalEditor.ViewLibrary.Resources";

        /// <summary>
        /// Backing field for Instance. It stays null until Instance is first read.
        /// </summary>
        private static ViewHelper instance;

        /// <summary>
        /// Image-list keys for the link variants of the segment-signal and operation-signal icons.
        /// Each is built from the tool's display string plus "_Link".
        /// </summary>
        public static string segmentSignalLink;

        public static string operationSignalLink;

        /// <summary>
        /// Icons keyed by display string. They hold one entry per segment type plus the two signal
        /// tools, and are filled once by FillIcons.
        /// </summary>
        public static Dictionary<string, Icon> SegmentIconDict;

        /// <summary>
        /// Large images keyed by segment type. A type that GetSegmentImageBig does not list gets a
        /// null entry.
        /// </summary>
        public static Dictionary<ExtendedSegmentTypes, Bitmap> SegmentBigImageDict;

        /// <summary>
        /// Image list keyed by display string. It holds everything in SegmentIconDict plus extra
        /// entries for mapping types, the watcher and the link icons.
        /// </summary>
        public static ImageList SegmentIconList;

        public static Image WatcherImage;

        public static Image LoopImage;

        /// <summary>
        /// Maps the non-localizable mapping option keys to the labels shown to the user.
        /// GetMappingOptionDisplayString reads it.
        /// </summary>
        private static Dictionary<string, string> MappingOptionDisplayDict;

        /// <summary>
        /// Default view and layout values used by the views. The static constructor sets each one.
        /// </summary>
        public static double DefaultViewPeriod;

        public static float DefaultBaseDimension;

        public static double DefaultResolution;

        public static float DefaultSignalHeigth;

        /// <summary>
        /// Upper bounds on the number of points sampled or shown: 100000 sample steps per segment,
        /// 200 points in view and 1000000 data points per signal.
        /// </summary>
        public static int MaxSegmentSampleSteps;

        public static int MaxDataPointsInView;

        public static bool UseSampleRatePointsCalc;

        /// <summary>
        /// Divisor used to derive a scroll bar's SmallChange from its LargeChange. The value 10
        /// makes one small step a tenth of a page.
        /// </summary>
        private static int _ScrollSmallRatio;

        public static double MaxSignalDataPoints;

        /// <summary>
        /// Virtual span of the scroll bars, set to int.MaxValue. SetScroll and HandleScroll map the
        /// axis range onto 0..span so that scrolling has the finest integer resolution.
        /// </summary>
        private static int _ScrollControlSpan;

        internal static Bitmap imgRestore;

        internal static Bitmap imgMaximize;

        /// <summary>
        /// Modifier key that turns a wheel or drag action into zooming. The default is Control.
        /// </summary>
        public static Keys ZoomKey;

        public static bool UpdateReferencedSignals;

        /// <summary>
        /// Lengths used when drawing segments that cannot be evaluated and segments shown as
        /// blocks.
        /// </summary>
        public static double EvalFailLenght;

        public static double BlockRepresentationLenght;

        /// <summary>
        /// Auto-scroll settings: the size of the edge region that triggers it, the delay before it
        /// starts and the step interval.
        /// </summary>
        public static Size AutoScrollRegion;

        public static int AutoScrollDeleay;

        public static int AutoScrollTime;

        public static bool MultiSelectionEnabled;

        /// <summary>
        /// Default parameters for new segments created by CreateDefaultValueSegment: duration 5,
        /// offset 0, phase 0, value 1, duty 0.5, second value 2, period 1 and amplitude 1.
        /// </summary>
        private static double DefValDur;

        private static double DefValOff;

        private static double DefValPha;

        private static double DefVal1;

        private static double DefValDuty;

        private static double DefVal2;

        private static double DefValPeri;

        private static double DefValAmpl;

        /// <summary>
        /// Default repeat count for new loop segments.
        /// </summary>
        private static uint DefValLoopCount;

        /// <summary>
        /// Creates the single instance on first access and returns the same object afterwards.
        /// </summary>
        public static ViewHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ViewHelper();
                }
                return instance;
            }
        }

        private ViewHelper() { }

        /// <summary>
        /// Assigns the link keys, images, defaults and tables. The order matters because FillIcons,
        /// called last, uses segmentSignalLink, operationSignalLink and all three icon collections,
        /// which must already be set and created.
        /// </summary>
        static ViewHelper()
        {
            ViewHelper.segmentSignalLink = Resources.IDS_Tool_SegmentSignal + "_Link";
            ViewHelper.operationSignalLink = Resources.IDS_Tool_OperationSignal + "_Link";
            ViewHelper.WatcherImage = Resources.IMG_Watcher;
            ViewHelper.LoopImage = Resources.IMG_Loop;
            ViewHelper.DefaultViewPeriod = 10.0;
            ViewHelper.DefaultBaseDimension = 3f;
            ViewHelper.DefaultResolution = 0.01;
            ViewHelper.DefaultSignalHeigth = 200f;
            ViewHelper.MaxSegmentSampleSteps = 100000;
            ViewHelper.MaxDataPointsInView = 200;
            ViewHelper.UseSampleRatePointsCalc = true;
            ViewHelper._ScrollSmallRatio = 10;
            ViewHelper.MaxSignalDataPoints = 1000000.0;
            ViewHelper._ScrollControlSpan = int.MaxValue;
            ViewHelper.imgRestore = Resources.IMG_restore;
            ViewHelper.imgMaximize = Resources.IMG_maximize;
            ViewHelper.ZoomKey = Keys.Control;
            ViewHelper.UpdateReferencedSignals = true;
            ViewHelper.EvalFailLenght = 5.0;
            ViewHelper.BlockRepresentationLenght = 1.0;
            ViewHelper.AutoScrollRegion = new Size(20, 20);
            ViewHelper.AutoScrollDeleay = 800;
            ViewHelper.AutoScrollTime = 20;
            ViewHelper.MultiSelectionEnabled = true;
            ViewHelper.DefValDur = 5.0;
            ViewHelper.DefValOff = 0.0;
            ViewHelper.DefValPha = 0.0;
            ViewHelper.DefVal1 = 1.0;
            ViewHelper.DefValDuty = 0.5;
            ViewHelper.DefVal2 = 2.0;
            ViewHelper.DefValPeri = 1.0;
            ViewHelper.DefValAmpl = 1.0;
            ViewHelper.DefValLoopCount = 2;
            // Each of the three option keys is mapped to its localized label. For example, the
            // device key is shown as the platform name.
            ViewHelper.MappingOptionDisplayDict = new Dictionary<string, string>();
            ViewHelper.MappingOptionDisplayDict[HILAPI.torneTec.Extensions.Resources.NonLocalizable.CommonResources.IDS_Mapping_Option_Device] = Resources.IDS_Mapping_Option_PlatformName;
            ViewHelper.MappingOptionDisplayDict[HILAPI.torneTec.Extensions.Resources.NonLocalizable.CommonResources.IDS_Mapping_Option_PlatformType] = Resources.IDS_Mapping_Option_PlatformType;
            ViewHelper.MappingOptionDisplayDict[HILAPI.torneTec.Extensions.Resources.NonLocalizable.CommonResources.IDS_Mapping_Option_VarDesc] = Resources.IDS_Mapping_Option_VariableDescription;
            ViewHelper.SegmentIconDict = new Dictionary<string, Icon>();
            ViewHelper.SegmentBigImageDict = new Dictionary<ExtendedSegmentTypes, Bitmap>();
            ViewHelper.SegmentIconList = new ImageList();
            FillIcons();
        }

        /// <summary>
        /// Adds one icon entry, one image-list entry and one big-image entry for each value of
        /// ExtendedSegmentTypes, then adds the signal-tool and mapping icons. Dictionary.Add throws
        /// on a duplicate key, so every segment type must map to a distinct display string through
        /// GetSegmentString.
        /// </summary>
        private static void FillIcons()
        {
            ExtendedSegmentTypes[] segmentTypes = (ExtendedSegmentTypes[])Enum.GetValues(typeof(ExtendedSegmentTypes));
            foreach (ExtendedSegmentTypes segmentType in segmentTypes)
            {
                var displayName = GetSegmentString(segmentType);
                var image = GetSegmentImage(segmentType);
                ViewHelper.SegmentIconDict.Add(displayName, image);
                ViewHelper.SegmentIconList.Images.Add(displayName, image);
                ViewHelper.SegmentBigImageDict.Add(segmentType, GetSegmentImageBig(segmentType));
            }
            // The signal tools go into both the dictionary and the image list. The mapping-type,
            // watcher and link icons go only into the image list.
            ViewHelper.SegmentIconDict.Add(Resources.IDS_Tool_OperationSignal, Resources.ICO_OperationSignal);
            ViewHelper.SegmentIconList.Images.Add(Resources.IDS_Tool_OperationSignal, Resources.ICO_OperationSignal);
            ViewHelper.SegmentIconDict.Add(Resources.IDS_Tool_SegmentSignal, Resources.ICO_SegmentSignal);
            ViewHelper.SegmentIconList.Images.Add(Resources.IDS_Tool_SegmentSignal, Resources.ICO_SegmentSignal);
            ViewHelper.SegmentIconList.Images.Add(Resources.IDS_Mapping_Type_Signal, Resources.IMG_Signal);
            ViewHelper.SegmentIconList.Images.Add(Resources.IDS_Mapping_Type_VariableAlias, Resources.IMG_Parameter);
            ViewHelper.SegmentIconList.Images.Add(Resources.IDS_SymbolEdit_Rb_Watcher, Resources.IMG_Watcher);
            ViewHelper.SegmentIconList.Images.Add(ViewHelper.segmentSignalLink, Resources.ICO_SegmentSignal_Link);
            ViewHelper.SegmentIconList.Images.Add(ViewHelper.operationSignalLink, Resources.ICO_OperationSignal_Link);
        }

        /// <summary>
        /// Returns true when the signal's name has an assignment in the generator. In that case
        /// mappedValue holds the displayed variable path and mappingOptions holds one "label:
        /// value" line per mapping option. With a null generator both outputs stay null and the
        /// result is false.
        /// </summary>
        public static bool GetMappingInfos(IDSSignalGenerator generator, IDSSignalDescription signal, out string mappedValue, out string mappingOptions)
        {
            var isMapped = false;
            mappedValue = null;
            mappingOptions = null;
            if (generator != null)
            {
                string platform;
                var assignments = generator.Assignments;
                // signal.Name is read without a null check, so this method needs a non-null
                // signal whenever the generator is non-null.
                if (assignments.TryGetValue(signal.Name, out mappedValue))
                {
                    isMapped = true;
                    // The stored path may be shortened for multi-platform systems, and the
                    // platform name needed for the device line comes back through the out
                    // parameter.
                    mappedValue = GetOrUpdateVariableInfos(signal, mappedValue, generator, out platform);
                    var options = ViewController.Instance.StimulusAccess.GetMappingOptions(generator);
                    var builder = new StringBuilder();
                    foreach (var keyPair in options)
                    {
                        // Each option shows its label. For the device option, the value resolved
                        // from the variable object is shown in place of the stored option value.
                        if (keyPair.Key == HILAPI.torneTec.Extensions.Resources.NonLocalizable.CommonResources.IDS_Mapping_Option_Device)
                        {
                            // For example, if platform is "P1", the device line reads as the
                            // platform-name label followed by ": P1".
                            builder.AppendLine(GetMappingOptionDisplayString(keyPair.Key) + ": " + platform);
                        }
                        else
                        {
                            // An option key without an entry in MappingOptionDisplayDict produces
                            // an empty label, so its line starts with ": ".
                            builder.AppendLine(GetMappingOptionDisplayString(keyPair.Key) + ": " + keyPair.Value);
                        }
                    }
                    mappingOptions = builder.ToString();
                }
            }
            return isMapped;
        }

        /// <summary>
        /// Finds the variable object behind a mapping in one of three ways. With no signal, it
        /// resolves from the generator's device, so currentGenerator must then be non-null. With a
        /// signal that already has MappedVariable, it uses that object. Otherwise it resolves the
        /// path and stores the resulting ID in signal.MappedVariableID. It then reads the platform
        /// from that object and returns the path, shortened when the platform is a multi-platform
        /// child system.
        /// </summary>
        public static string GetOrUpdateVariableInfos(IDSSignalDescription signal, string mappedVariable, IDSSignalGenerator currentGenerator, out string platform)
        {
            platform = string.Empty;
            var offlinePlatform = string.Empty;
            var isMultiPlatform = false;
            object variableObject;
            if (signal == null)
            {
                var platformName = string.Empty;
                // For a multi-platform child system, the out value names the platform used to
                // resolve the path. Otherwise it is passed on as given.
                isMultiPlatform = ViewController.Instance.Adapter.Data.IsPlatformMPChildSystem(currentGenerator.DeviceName, out platformName);
                var variableIDFromPath = ViewController.Instance.Adapter.Data.GetVariableIDFromPath(mappedVariable, platformName);
                variableObject = ViewController.Instance.Adapter.Data.GetVariableObjectByID(variableIDFromPath);
            }
            else if (signal.MappedVariable != null)
            {
                variableObject = signal.MappedVariable;
            }
            else
            {
                var deviceName = "";
                // Without a generator or a path, no lookup happens, and the ID already stored on
                // the signal is used unchanged.
                if ((currentGenerator != null) && (mappedVariable != null))
                {
                    isMultiPlatform = ViewController.Instance.Adapter.Data.IsPlatformMPChildSystem(currentGenerator.DeviceName, out deviceName);
                    // Outside multi-platform systems the device name itself is used for resolving,
                    // and it doubles as the reported platform in case no variable object is found.
                    if (!isMultiPlatform)
                    {
                        deviceName = currentGenerator.DeviceName;
                        platform = deviceName;
                    }
                    signal.MappedVariableID = ViewController.Instance.Adapter.Data.GetVariableIDFromPath(mappedVariable, deviceName);
                }
                variableObject = ViewController.Instance.Adapter.Data.GetVariableObjectByID(signal.MappedVariableID);
            }
            if (variableObject != null)
            {
                // When a variable object exists, the platform reported by it overwrites any
                // platform set above, and the multi-platform check is repeated on that platform.
                ViewController.Instance.Adapter.Data.GetAdditionalVariableInfosByObject(variableObject, out platform, out offlinePlatform);
                string platformName = string.Empty;
                isMultiPlatform = ViewController.Instance.Adapter.Data.IsPlatformMPChildSystem(platform, out platformName);
            }
            // The cut position comes from the first "/" in offlinePlatform and is applied to
            // mappedVariable. When offlinePlatform holds no "/", IndexOf gives -1, the start
            // becomes 0 and the whole path is returned.
            if (isMultiPlatform && !string.IsNullOrEmpty(mappedVariable))
            {
                return mappedVariable.Substring(offlinePlatform.IndexOf("/") + 1);
            }
            return mappedVariable;
        }

        /// <summary>
        /// Returns true only when the symbol's assigned path resolves to a non-empty variable ID on
        /// the generator's device. If resolving fails or the device name is empty, variableID falls
        /// back to the raw assigned value and the result stays false. For an unknown symbol or a
        /// null generator, variableID is "".
        /// </summary>
        public static bool GetVariableID(IDSSignalGenerator signalGenerator, string symbolName, out string variableID)
        {
            variableID = "";
            var isResolved = false;
            if (signalGenerator != null)
            {
                if (signalGenerator.DeviceName != "")
                {
                    string mappedVariable;
                    if (signalGenerator.Assignments.TryGetValue(symbolName, out mappedVariable))
                    {
                        variableID = ViewController.Instance.Adapter.Data.GetVariableIDFromPath(mappedVariable, signalGenerator.DeviceName);
                        isResolved = !string.IsNullOrEmpty(variableID);
                    }
                }
            }
            if (!isResolved && signalGenerator != null)
            {
                string assignedValue;
                var assignments = signalGenerator.Assignments;
                if (assignments.TryGetValue(symbolName, out assignedValue))
                {
                    variableID = assignedValue;
                }
            }
            return isResolved;
        }

        /// <summary>
        /// Links a symbol to a variable through undoable commands. If the generator already carries
        /// a device or variable-description option, the link is made only when that description
        /// matches the given one. Otherwise a wrong-configuration message is shown and nothing
        /// changes. On a generator with no such options, the link is made and the device,
        /// platform-type and variable-description options are then set, each as its own undo step.
        /// </summary>
        public static void DoMapping(ISignalGenerator generator, string name, string value, string deviceName, string variableDescriptionName, string platformType, object variableObject)
        {
            var mappingOptions = ViewController.Instance.StimulusAccess.GetMappingOptions(generator);
            var deviceOption = mappingOptions.GetByName(HILAPI.torneTec.Extensions.Resources.NonLocalizable.CommonResources.IDS_Mapping_Option_Device);
            var variableDescriptionOption = mappingOptions.GetByName(HILAPI.torneTec.Extensions.Resources.NonLocalizable.CommonResources.IDS_Mapping_Option_VarDesc);
            // Checked first, so that one generator never mixes variables from different
            // configurations.
            if ((deviceOption != null) || (variableDescriptionOption != null))
            {
                if (variableDescriptionOption == variableDescriptionName)
                {
                    ICommandObject linkCommand = new ChangeMappingLinkCommand(generator, name, value, variableObject);
                    if (linkCommand.Do())
                    {
                        CommandManager.Instance.AddUndoCommand(linkCommand);
                    }
                    return;
                }

                MessageAdapter.Instance.SendMessageDialog(new W_MAPPINGCONFIGWRONG());
                return;
            }
            // The three option commands run even if the link command's Do returns false.
            ICommandObject command = new ChangeMappingLinkCommand(generator, name, value, variableObject);
            if (command.Do())
            {
                CommandManager.Instance.AddUndoCommand(command);
            }
            DoSetOption(generator, HILAPI.torneTec.Extensions.Resources.NonLocalizable.CommonResources.IDS_Mapping_Option_Device, deviceName);
            DoSetOption(generator, HILAPI.torneTec.Extensions.Resources.NonLocalizable.CommonResources.IDS_Mapping_Option_PlatformType, platformType);
            DoSetOption(generator, HILAPI.torneTec.Extensions.Resources.NonLocalizable.CommonResources.IDS_Mapping_Option_VarDesc, variableDescriptionName);
        }

        /// <summary>
        /// Looks up the display label for an option key. An unknown or null key gives string.Empty,
        /// because the lookup exception is caught.
        /// </summary>
        internal static string GetMappingOptionDisplayString(string optionKey)
        {
            string displayString = string.Empty;
            try
            {
                displayString = ViewHelper.MappingOptionDisplayDict[optionKey];
            }
            catch (Exception)
            {
            }
            return displayString;
        }

        /// <summary>
        /// Removes one symbol's link by running the link command with a null value and a null
        /// object. If no assignments remain afterwards, the generator's whole mapping is cleared as
        /// a further undo step and true is returned. Otherwise the result is false.
        /// </summary>
        internal static bool DeleteMapping(ISignalGenerator iSignalGenerator, string symbolString)
        {
            ICommandObject command = new ChangeMappingLinkCommand(iSignalGenerator, symbolString, null, null);
            if (command.Do())
            {
                CommandManager.Instance.AddUndoCommand(command);
            }
            var assignments = iSignalGenerator.Assignments;
            if (assignments.Count == 0)
            {
                ClearMapping(iSignalGenerator);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the distance from currentPoint to the segment between startPoint and endPoint,
        /// and gives the nearest point on that segment. The nearest point comes from projecting
        /// currentPoint onto the line and clamping the projection to the segment's ends. For
        /// example, start (0,0), end (10,0) and current (4,3) give a ratio of 40/100 = 0.4, a
        /// nearest point of (4,0) and a distance of 3.
        /// </summary>
        public static double ClosestPointToLine(PointF currentPoint, PointF startPoint, PointF endPoint, out PointF shortestPoint)
        {
            PointF direction = new PointF();
            PointF offset = new PointF();
            var dx = direction.X = endPoint.X - startPoint.X;
            var dy = direction.Y = endPoint.Y - startPoint.Y;
            var px = offset.X = currentPoint.X - startPoint.X;
            var py = offset.Y = currentPoint.Y - startPoint.Y;
            var ratio = (dx * dx) + (dy * dy);
            shortestPoint = new PointF();
            // A segment whose squared length is below 1E-15 is treated as a single point, which
            // avoids dividing by zero.
            if (ratio < 1E-15)
            {
                shortestPoint.X = startPoint.X;
                shortestPoint.Y = startPoint.Y;
            }
            else
            {
                // The ratio is the projection's position along the segment: 0 at the start and 1
                // at the end. Values outside 0..1 are clamped to the nearer endpoint.
                ratio = ((dx * px) + (dy * py)) / ratio;
                if (ratio <= 0f)
                {
                    shortestPoint.X = startPoint.X;
                    shortestPoint.Y = startPoint.Y;
                }
                else if (ratio >= 1f)
                {
                    shortestPoint.X = endPoint.X;
                    shortestPoint.Y = endPoint.Y;
                }
                else
                {
                    shortestPoint.X = startPoint.X + (ratio * dx);
                    shortestPoint.Y = startPoint.Y + (ratio * dy);
                }
            }
            return Math.Sqrt(Math.Pow(currentPoint.X - shortestPoint.X, 2.0) + Math.Pow(currentPoint.Y - shortestPoint.Y, 2.0));
        }


        /// <summary>
        /// Sets one mapping option through an undoable command. The command is recorded only if it
        /// applied.
        /// </summary>
        private static void DoSetOption(ISignalGenerator generator, string name, string value)
        {
            ICommandObject command = new ChangeMappingOption(generator, name, value);
            if (command.Do())
            {
                CommandManager.Instance.AddUndoCommand(command);
            }
        }

        /// <summary>
        /// Removes all of a generator's mapping as a single undoable command.
        /// </summary>
        public static void ClearMapping(ISignalGenerator generator)
        {
            ICommandObject command = new ClearMappingCommand(generator);
            if (command.Do())
            {
                CommandManager.Instance.AddUndoCommand(command);
            }
        }

        /// <summary>
        /// Copies the x-axis range and step settings, including their auto flags, from one pane to
        /// another. The min and max are saved beforehand so that the destination's change
        /// notification fires only when its range really moved.
        /// </summary>
        public static void Synchronize(SignalPane sourcePane, SignalPane destPane)
        {
            var sourceScale = sourcePane.XAxis.Scale;
            var destScale = destPane.XAxis.Scale;

            var tempMin = destScale.Min;
            var tempMax = destScale.Max;

            destScale.Min = sourceScale.Min;
            destScale.Max = sourceScale.Max;
            destScale.MajorStep = sourceScale.MajorStep;
            destScale.MinorStep = sourceScale.MinorStep;
            destScale.MinAuto = sourceScale.MinAuto;
            destScale.MaxAuto = sourceScale.MaxAuto;
            destScale.MajorStepAuto = sourceScale.MajorStepAuto;
            destScale.MinorStepAuto = sourceScale.MinorStepAuto;

            if (tempMax != destScale.Max || tempMin != destScale.Min)
            {
                destPane.OnScaleMinMaxChanged();
            }
        }

        /// <summary>
        /// Converts a scroll bar position into a new axis range while keeping the visible width.
        /// Positions 0..span map linearly, in the scale's linearized space, onto start values from
        /// scrollMin up to scrollMax minus the view width. For example, with a view of 2..4 and
        /// scroll limits 0..10, the view width is 2 and the last start is 8, so a value halfway
        /// along the span gives a start of 4 and a view of 4..6.
        /// </summary>
        public static void HandleScroll(Axis axis, int newValue, double scrollMin, double scrollMax, int largeChange, bool reverse)
        {
            if (axis == null)
            {
                return;
            }
            // The scroll limits are widened to include the current view, so the view always fits
            // between them.
            if (scrollMin > axis.Scale.Min)
            {
                scrollMin = axis.Scale.Min;
            }
            if (scrollMax < axis.Scale.Max)
            {
                scrollMax = axis.Scale.Max;
            }
            // The span matches the range SetScroll uses, ending at the highest value a scroll bar
            // can reach with this LargeChange. A span of zero or less leaves the axis unchanged.
            var span = ViewHelper._ScrollControlSpan - largeChange;
            if (span <= 0)
            {
                return;
            }
            // Reversed axes count positions from the other end, matching the flip done in
            // SetScroll.
            if (reverse)
            {
                newValue = span - newValue;
            }
            var scale = axis.Scale;
            var viewRange = scale.Linearize(scale.Max) - scale.Linearize(scale.Min);
            var maxStart = scale.Linearize(scrollMax) - viewRange;
            scrollMin = scale.Linearize(scrollMin);
            var start = scrollMin + (((double)newValue / span) * (maxStart - scrollMin));
            scale.Min = scale.DeLinearize(start);
            scale.Max = scale.DeLinearize(start + viewRange);
        }

        /// <summary>
        /// Scales the visible width by zoomFraction around a center. A fraction below 1 zooms in
        /// and a fraction above 1 zooms out. Fractions outside 0.0001..1000 are ignored. For
        /// example, a view of 0..10 with fraction 0.5 not centered on a point gives a half width of
        /// 2.5 around 5, so the new view is 2.5..7.5. Auto scaling is then switched off so that the
        /// new range stays.
        /// </summary>
        public static void ZoomScale(Axis axis, double zoomFraction, double centerVal, bool isZoomOnCenter)
        {
            var axisLinMin = 0.0;
            var axisLinMax = 0.0;
            var halfAxisdiff = 0.0;
            if ((axis == null) || (zoomFraction <= 0.0001) || (zoomFraction >= 1000.0))
            {
                return;
            }
            var scale = axis.Scale;
            axisLinMin = scale.Linearize(scale.Min);
            axisLinMax = scale.Linearize(scale.Max);
            halfAxisdiff = ((axisLinMax - axisLinMin) * zoomFraction) / 2.0;

            // Without a zoom point, the middle of the current range is used as the center.
            if (!isZoomOnCenter)
            {
                centerVal = (axisLinMax + axisLinMin) / 2.0;
            }
            axis.Scale.Min = centerVal - halfAxisdiff;
            axis.Scale.Max = centerVal + halfAxisdiff;
            axis.Scale.MinAuto = false;
            axis.Scale.MaxAuto = false;
        }

        /// <summary>
        /// Moves the visible range by the distance between two axis values, keeping its width.
        /// Dragging from 5 to 3 gives a delta of 2, so a view of 0..10 becomes 2..12. Auto scaling
        /// is switched off afterwards.
        /// </summary>
        public static void PanScale(Axis axis, double startVal, double endVal)
        {
            if (axis == null)
            {
                return;
            }
            var scale = axis.Scale;
            var delta = scale.Linearize(startVal) - scale.Linearize(endVal);
            var linMin = scale.Linearize(scale.Min);
            var linMax = scale.Linearize(scale.Max);
            scale.Min = linMin + delta;
            scale.Max = linMax + delta;
            scale.MinAuto = false;
            scale.MaxAuto = false;
        }

        /// <summary>
        /// Sets a scroll bar's thumb size, steps and position from the axis view within the given
        /// scroll limits. LargeChange is the view's share of the span. For example, a view of 2..4
        /// in limits 0..10 has a share of 0.2 and a LargeChange of about a fifth of int.MaxValue.
        /// The value is the view's start in the range 0..span-LargeChange: here it is 2/8, so a
        /// quarter of that range.
        /// </summary>
        public static void SetScroll(ScrollBar scrollBar, Axis axis, double scrollMin, double scrollMax, bool alwaysVisible)
        {
            if ((scrollBar == null) || (axis == null))
            {
                return;
            }
            scrollBar.Minimum = 0;
            scrollBar.Maximum = ViewHelper._ScrollControlSpan - 1;
            if (scrollMin > axis.Scale.Min)
            {
                scrollMin = axis.Scale.Min;
            }
            if (scrollMax < axis.Scale.Max)
            {
                scrollMax = axis.Scale.Max;
            }
            var newValue = 0;
            var scale = axis.Scale;
            var linMin = scale.Linearize(scale.Min);
            var linMax = scale.Linearize(scale.Max);
            scrollMin = scale.Linearize(scrollMin);
            scrollMax = scale.Linearize(scrollMax);
            var maxStart = scrollMax - (linMax - linMin);
            // When the whole scroll range already fits in view, the bar is disabled and reset
            // unless the caller asks for it to stay visible.
            if ((scrollMin >= maxStart) && !alwaysVisible)
            {
                scrollBar.Enabled = false;
                scrollBar.Value = 0;
                return;
            }
            var ratio = (linMax - linMin) / (scrollMax - scrollMin);
            var largeChange = (int)((ratio * ViewHelper._ScrollControlSpan) + 0.5);
            // Both change sizes are at least 1, because a scroll bar needs positive step sizes
            // even when the view is tiny compared with the limits.
            if (largeChange < 1)
            {
                largeChange = 1;
            }
            scrollBar.LargeChange = largeChange;
            var smallChange = largeChange / ViewHelper._ScrollSmallRatio;
            if (smallChange < 1)
            {
                smallChange = 1;
            }
            scrollBar.SmallChange = smallChange;
            var range = ViewHelper._ScrollControlSpan - largeChange;
            newValue = (int)((((linMin - scrollMin) / (maxStart - scrollMin)) * range) + 0.5);
            // The position is clamped to 0..range, because rounding or a view partly outside the
            // limits can push it past either end.
            if (newValue < 0)
            {
                newValue = 0;
            }
            else if (newValue > range)
            {
                newValue = range;
            }
            // Flips the value for a y-axis that is not reversed and for an x-axis that is
            // reversed. A bar's top or left end then matches the axis end it shows, and
            // HandleScroll undoes the flip when its reverse flag is set.
            if ((axis is XAxis) == axis.Scale.IsReverse)
            {
                newValue = range - newValue;
            }
            if (newValue < scrollBar.Minimum)
            {
                newValue = scrollBar.Minimum;
            }
            if (newValue > scrollBar.Maximum)
            {
                newValue = scrollBar.Maximum;
            }
            scrollBar.Value = newValue;
            scrollBar.Enabled = true;
        }

        /// <summary>
        /// Formats a point as "( x, y )", using the current culture's number format.
        /// </summary>
        internal static string CreatePointString(double x, double y)
        {
            return "( " + x + ", " + y + " )";
        }

        /// <summary>
        /// Returns every signal of the active view's set except the given signal and the signals it
        /// references, as found by GetReferencedSignals.
        /// </summary>
        public static ISignalDescription[] GetValidSignalDescriptions(ISignalDescription excludedSignal)
        {
            var referencedSignals = new List<ISignalDescription>();
            ViewController.Instance.StimulusAccess.GetReferencedSignals(excludedSignal, ref referencedSignals);
            var activeView = ViewController.Instance.ActiveView;
            var signalDescriptionSet = activeView.SignalDescriptionSet;
            var list = new List<ISignalDescription>();
            foreach (var description in signalDescriptionSet)
            {
                if (!referencedSignals.Contains(description) && (description != excludedSignal))
                {
                    list.Add(description);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Tells whether a signal and, for operation signals, both of its operands, followed
        /// recursively, can be plotted. A segment signal counts only when it is not shown as a
        /// block. Any other type, including null, gives false.
        /// </summary>
        public static bool PreviousSignalsPlotable(ISignalDescription theSignal)
        {
            var signal = theSignal as IDSSegmentSignalDescription;
            if (signal != null)
            {
                return !signal.BlockRepresentation;
            }
            if (theSignal is IOperationSignalDescription)
            {
                var operationSignal = (IOperationSignalDescription)theSignal;
                return PreviousSignalsPlotable(operationSignal.LeftSignal) && PreviousSignalsPlotable(operationSignal.RightSignal);
            }
            return false;
        }

        public static bool HasReferences(ISignalDescriptionSet parentSet, ISignalDescription theSignal, ISignalDescription referencedSignal)
        {
            return true;
        }

        /// <summary>
        /// Removes a signal as an undoable command. Only when the removal applies, a generator is
        /// given and references are not to be kept, does it ask whether the signal's mapping link
        /// should go too. On Yes, the mapping is deleted and the end of the mapping procedure is
        /// announced.
        /// </summary>
        public static void RemoveSignal(ISignalDescription signalDescription, ISignalDescriptionSet signalDescriptionSet, ISignalGenerator generator, bool holdReferences)
        {
            ICommandObject command = new RemoveSignalCommand(signalDescriptionSet, signalDescription);
            if (command.Do())
            {
                CommandManager.Instance.AddUndoCommand(command);
                if ((generator != null) && !holdReferences)
                {
                    var assignments = generator.Assignments;
                    string mappingLink;
                    if (assignments.TryGetValue(signalDescription.Name, out mappingLink))
                    {
                        var dialogResultCode = MessageAdapter.Instance.SendMessageDialog(new torneTec.SignalEditor.Messages.Q_RemoveMapping(mappingLink));
                        if (dialogResultCode == DialogResultCode.Yes)
                        {
                            DeleteMapping(generator, signalDescription.Name);
                            ViewController.Instance.SendOnEndMappingProcedure();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Detaches a segment from its container through the matching command. The container can be
        /// an operation segment, where the side is worked out by comparing with LeftSegment, a
        /// segment signal or a loop. Only the first parent that yields a command is handled, and
        /// the loop stops after it whether or not Do applied. A null segment is ignored.
        /// </summary>
        public static void RemoveSegment(ISignalSegment iSignalSegment)
        {
            if (iSignalSegment == null)
            {
                return;
            }
            var parents = new List<object>();
            ViewController.Instance.StimulusAccess.GetParents(iSignalSegment, ref parents);
            foreach (var parent in parents)
            {
                ICommandObject command = null;
                if (parent is IOperationSegment)
                {
                    var segment = (IOperationSegment)parent;
                    var isLeft = segment.LeftSegment == iSignalSegment;
                    command = new RemoveOperationSegmentCommand(segment, isLeft);
                }
                if (parent is IDSSegmentSignalDescription)
                {
                    command = new RemoveSegmentCommand((IDSSegmentSignalDescription)parent, iSignalSegment);
                }
                if (parent is IDSLoopSegment)
                {
                    command = new RemoveSegmentFromLoopCommand((IDSLoopSegment)parent, iSignalSegment);
                }
                if (command != null)
                {
                    if (command.Do())
                    {
                        CommandManager.Instance.AddUndoCommand(command);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Creates the edit wrapper class that matches the data segment's type. A type without an
        /// editor throws.
        /// </summary>
        public static EditSegment CreateEditSegment(IDSSignalSegment dataSegment, GraphicSegment mainGraphicSegment)
        {
            EditSegment segment = null;
            switch (dataSegment.SegmentType)
            {
            case ExtendedSegmentTypes.RampSlope: segment = new EditRampSlopeSegment(dataSegment, mainGraphicSegment); break;
            case ExtendedSegmentTypes.Ramp: segment = new EditRampSegment(dataSegment, mainGraphicSegment); break;
            case ExtendedSegmentTypes.Const: segment = new EditConstSegment(dataSegment, mainGraphicSegment); break;
            case ExtendedSegmentTypes.Sin: segment = new EditSineSegment(dataSegment, mainGraphicSegment); break;
            case ExtendedSegmentTypes.Saw: segment = new EditSawSegment(dataSegment, mainGraphicSegment); break;
            case ExtendedSegmentTypes.Exp: segment = new EditExpSegment(dataSegment, mainGraphicSegment); break;
            case ExtendedSegmentTypes.Idle: segment = new EditIdleSegment(dataSegment, mainGraphicSegment); break;
            case ExtendedSegmentTypes.Pulse: segment = new EditPulseSegment(dataSegment, mainGraphicSegment); break;
            case ExtendedSegmentTypes.Noise: segment = new EditNoiseSegment(dataSegment, mainGraphicSegment); break;
            case ExtendedSegmentTypes.SignalValue: segment = new EditSignalValueSegment(dataSegment, mainGraphicSegment); break;
            case ExtendedSegmentTypes.Operation: segment = new EditOperationSegment(dataSegment, mainGraphicSegment); break;
            case ExtendedSegmentTypes.Loop: segment = new EditLoopSegment(dataSegment, mainGraphicSegment); break;
            default:
                throw new Exception("No Edit segment for this Type");
            }
            return segment;
        }

        /// <summary>
        /// Maps a segment type to its display string, or "" for an unlisted value. FillIcons and
        /// GetSegmentTypeFromString depend on these strings being distinct.
        /// </summary>
        public static string GetSegmentString(ExtendedSegmentTypes segmentType)
        {
            switch (segmentType)
            {
            case ExtendedSegmentTypes.RampSlope: return Resources.IDS_Segment_RampSlope;
            case ExtendedSegmentTypes.Ramp: return Resources.IDS_Segment_Ramp;
            case ExtendedSegmentTypes.Const: return Resources.IDS_Segment_Const;
            case ExtendedSegmentTypes.Sin: return Resources.IDS_Segment_Sin;
            case ExtendedSegmentTypes.Saw: return Resources.IDS_Segment_Saw;
            case ExtendedSegmentTypes.Exp: return Resources.IDS_Segment_Exp;
            case ExtendedSegmentTypes.Idle: return Resources.IDS_Segment_Idle;
            case ExtendedSegmentTypes.Pulse: return Resources.IDS_Segment_Pulse;
            case ExtendedSegmentTypes.Noise: return Resources.IDS_Segment_Noise;
            case ExtendedSegmentTypes.SignalValue: return Resources.IDS_Segment_SignalValue;
            case ExtendedSegmentTypes.Operation: return Resources.IDS_Segment_Operation;
            case ExtendedSegmentTypes.Loop:
                return Resources.IDS_Segment_Loop;
            }
            return "";
        }

        /// <summary>
        /// Maps a segment type to its help ID, or -1 for an unlisted value.
        /// </summary>
        public static long GetHelpID(ExtendedSegmentTypes segmentType)
        {
            switch (segmentType)
            {
            case ExtendedSegmentTypes.RampSlope:
                return (long)HelpIDs.SegRampeSlope;

            case ExtendedSegmentTypes.Ramp:
                return (long)HelpIDs.SegRamp;

            case ExtendedSegmentTypes.Const:
                return (long)HelpIDs.SegConst;

            case ExtendedSegmentTypes.Sin:
                return (long)HelpIDs.SegSine;

            case ExtendedSegmentTypes.Saw:
                return (long)HelpIDs.SegSaw;

            case ExtendedSegmentTypes.Exp:
                return (long)HelpIDs.SegExp;

            case ExtendedSegmentTypes.Idle:
                return (long)HelpIDs.SegIdle;

            case ExtendedSegmentTypes.Pulse:
                return (long)HelpIDs.SegPulse;

            case ExtendedSegmentTypes.Noise:
                return (long)HelpIDs.SegNoise;

            case ExtendedSegmentTypes.SignalValue:
                return (long)HelpIDs.SegMeasurement;

            case ExtendedSegmentTypes.Operation:
                return (long)HelpIDs.SegOperation;

            case ExtendedSegmentTypes.Loop:
                return (long)HelpIDs.SegLoop;
            }
            return -1;
        }

        /// <summary>
        /// Builds a text for a symbol's value according to its kind: a constant's value, a signal
        /// symbol's signal name, a string symbol's text, or a watcher's condition. Missing signals,
        /// missing strings and unknown symbol kinds give string.Empty.
        /// </summary>
        public static string GetValueString(ISymbol symbol)
        {
            var valueString = string.Empty;
            if (symbol is IConstSymbol)
            {
                var constSymbol = (IConstSymbol)symbol;
                valueString = constSymbol.Value.ToString();
            }
            else if (symbol is ISignalSymbol)
            {
                var signalSymbol = (ISignalSymbol)symbol;
                valueString = signalSymbol.Signal != null ? signalSymbol.Signal.Name : string.Empty;
            }
            else if (symbol is IStringSymbol)
            {
                var stringSymbol = (IStringSymbol)symbol;
                valueString = stringSymbol.Value != null ? stringSymbol.Value : string.Empty;
            }
            else if (symbol is IWatcherSymbol)
            {
                var watcherSymbol = (IWatcherSymbol)symbol;
                valueString = watcherSymbol.Watcher.Condition;
            }
            return valueString;
        }

        /// <summary>
        /// Works like the type-based overload, except that an operation segment shows the add or
        /// multiply tool string according to its operator. Loop segments fall through to "".
        /// </summary>
        public static string GetSegmentString(IDSSignalSegment segment)
        {
            switch (segment.SegmentType)
            {
            case ExtendedSegmentTypes.RampSlope: return Resources.IDS_Segment_RampSlope;
            case ExtendedSegmentTypes.Ramp: return Resources.IDS_Segment_Ramp;
            case ExtendedSegmentTypes.Const: return Resources.IDS_Segment_Const;
            case ExtendedSegmentTypes.Sin: return Resources.IDS_Segment_Sin;
            case ExtendedSegmentTypes.Saw: return Resources.IDS_Segment_Saw;
            case ExtendedSegmentTypes.Exp: return Resources.IDS_Segment_Exp;
            case ExtendedSegmentTypes.Idle: return Resources.IDS_Segment_Idle;
            case ExtendedSegmentTypes.Pulse: return Resources.IDS_Segment_Pulse;
            case ExtendedSegmentTypes.Noise: return Resources.IDS_Segment_Noise;
            case ExtendedSegmentTypes.SignalValue: return Resources.IDS_Segment_SignalValue;
            case ExtendedSegmentTypes.Operation:
                // Any operator other than Plus is shown with the multiply string.
                if (((IOperationSegment)segment).Operation == OperationTypes.Plus)
                {
                    return Resources.IDS_Tool_OperationAdd;
                }
                return Resources.IDS_Tool_OperationMult;
            }
            return "";
        }

        /// <summary>
        /// Returns the small icon for a segment type. Both ramp kinds share one icon, and unlisted
        /// types fall back to the idle icon.
        /// </summary>
        public static Icon GetSegmentImage(ExtendedSegmentTypes segmentType)
        {
            switch (segmentType)
            {
            case ExtendedSegmentTypes.RampSlope: return Resources.ICO_Ramp;
            case ExtendedSegmentTypes.Ramp: return Resources.ICO_Ramp;
            case ExtendedSegmentTypes.Const: return Resources.ICO_Const;
            case ExtendedSegmentTypes.Sin: return Resources.ICO_Sin;
            case ExtendedSegmentTypes.Saw: return Resources.ICO_Saw;
            case ExtendedSegmentTypes.Exp: return Resources.ICO_Exp;
            case ExtendedSegmentTypes.Idle: return Resources.ICO_Idle;
            case ExtendedSegmentTypes.Pulse: return Resources.ICO_Pulse;
            case ExtendedSegmentTypes.Noise: return Resources.ICO_Noise;
            case ExtendedSegmentTypes.SignalValue: return Resources.ICO_Measurement;
            case ExtendedSegmentTypes.Operation: return Resources.ICO_OperationSegment;
            case ExtendedSegmentTypes.Loop:
                return Resources.ICO_LoopSegment;

            default:
                return Resources.ICO_Idle;
            }
        }

        /// <summary>
        /// Returns the large image for a segment type. Loop and any unlisted type give null, so
        /// SegmentBigImageDict holds null for them.
        /// </summary>
        public static Bitmap GetSegmentImageBig(ExtendedSegmentTypes segmentType)
        {
            switch (segmentType)
            {
            case ExtendedSegmentTypes.RampSlope: return Resources.IMG_Big_Ramp;
            case ExtendedSegmentTypes.Ramp: return Resources.IMG_Big_Ramp;
            case ExtendedSegmentTypes.Const: return Resources.IMG_Big_Const;
            case ExtendedSegmentTypes.Sin: return Resources.IMG_Big_Sin;
            case ExtendedSegmentTypes.Saw: return Resources.IMG_Big_Saw;
            case ExtendedSegmentTypes.Exp: return Resources.IMG_Big_Exp;
            case ExtendedSegmentTypes.Idle: return Resources.IMG_Big_Idle;
            case ExtendedSegmentTypes.Pulse: return Resources.IMG_Big_Pulse;
            case ExtendedSegmentTypes.Noise: return Resources.IMG_Big_Noise;
            case ExtendedSegmentTypes.SignalValue: return Resources.IMG_Big_Signal;
            case ExtendedSegmentTypes.Operation:
                return Resources.IMG_Big_Op;
            }
            return null;
        }

        /// <summary>
        /// Gives the add or multiply icon for operation segments, and null for every other segment
        /// type.
        /// </summary>
        public static Icon GetSegmentImage(SegmentTypes segmentType, OperationTypes operationType)
        {
            if (segmentType == SegmentTypes.Operation)
            {
                if (operationType == OperationTypes.Plus)
                {
                    return Resources.ICO_Add;
                }
                return Resources.ICO_Mult;
            }
            return null;
        }

        /// <summary>
        /// Parses a display string back into a segment type and, for the add and multiply tool
        /// strings, an operator. On no match it returns false and leaves Const and Plus in the
        /// outputs. The generic operation string also leaves the operator at Plus.
        /// </summary>
        public static bool GetSegmentTypeFromString(string typestring, out ExtendedSegmentTypes result, out OperationTypes operationType)
        {
            result = ExtendedSegmentTypes.Const;
            operationType = OperationTypes.Plus;
            if (typestring == Resources.IDS_Segment_RampSlope)
            {
                result = ExtendedSegmentTypes.RampSlope;
                return true;
            }
            if (typestring == Resources.IDS_Segment_Ramp)
            {
                result = ExtendedSegmentTypes.Ramp;
                return true;
            }
            if (typestring == Resources.IDS_Segment_Const)
            {
                result = ExtendedSegmentTypes.Const;
                return true;
            }
            if (typestring == Resources.IDS_Segment_Sin)
            {
                result = ExtendedSegmentTypes.Sin;
                return true;
            }
            if (typestring == Resources.IDS_Segment_Saw)
            {
                result = ExtendedSegmentTypes.Saw;
                return true;
            }
            if (typestring == Resources.IDS_Segment_Exp)
            {
                result = ExtendedSegmentTypes.Exp;
                return true;
            }
            if (typestring == Resources.IDS_Segment_Idle)
            {
                result = ExtendedSegmentTypes.Idle;
                return true;
            }
            if (typestring == Resources.IDS_Segment_Pulse)
            {
                result = ExtendedSegmentTypes.Pulse;
                return true;
            }
            if (typestring == Resources.IDS_Segment_Noise)
            {
                result = ExtendedSegmentTypes.Noise;
                return true;
            }
            if (typestring == Resources.IDS_Segment_SignalValue)
            {
                result = ExtendedSegmentTypes.SignalValue;
                return true;
            }
            if (typestring == Resources.IDS_Segment_Operation)
            {
                result = ExtendedSegmentTypes.Operation;
                return true;
            }
            if (typestring == Resources.IDS_Tool_OperationAdd)
            {
                result = ExtendedSegmentTypes.Operation;
                operationType = OperationTypes.Plus;
                return true;
            }
            if (typestring == Resources.IDS_Tool_OperationMult)
            {
                result = ExtendedSegmentTypes.Operation;
                operationType = OperationTypes.Mult;
                return true;
            }
            if (typestring == Resources.IDS_Segment_Loop)
            {
                result = ExtendedSegmentTypes.Loop;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first name from "Signal_0" to "Signal_999" that the set does not hold. If
        /// all are taken, or the set is null, it returns "Signal_" followed by a new GUID.
        /// </summary>
        public static string GenerateNewSignalName(ISignalDescriptionSet parentSet)
        {
            var prefix = "Signal_";
            if (parentSet != null)
            {
                for (var i = 0; i < 1000; i++)
                {
                    var name = prefix + i.ToString();
                    if (!parentSet.Contains(name))
                    {
                        return name;
                    }
                }
            }
            return prefix + Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Numbering starts at 1, and a name that the given signal already holds counts as free, so
        /// renaming a signal can keep its own name. For example, with basename "Speed", where
        /// "Speed_1" belongs to another signal and "Speed_2" is unused, the result is "Speed_2".
        /// </summary>
        public static string GenerateNewSignalName(ISignalDescriptionSet parentSet, string basename, ISignalDescription signal)
        {
            var prefix = basename + "_";
            if (parentSet != null)
            {
                for (var i = 1; i < 1000; i++)
                {
                    var name = prefix + i.ToString();
                    if (!parentSet.Contains(name) || (signal == parentSet.GetByName(name)))
                    {
                        return name;
                    }
                }
            }
            return prefix + Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Recognizes the two signal tool strings. isOperationSignal is set only for the
        /// operation-signal tool.
        /// </summary>
        public static bool IsSignal(string typeString, out bool isOperationSignal)
        {
            isOperationSignal = false;
            if (typeString == Resources.IDS_Tool_OperationSignal)
            {
                isOperationSignal = true;
                return true;
            }
            if (typeString == Resources.IDS_Tool_SegmentSignal)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The parse result is ignored. An unknown string leaves the Const default and so counts as
        /// neither an operation nor a loop segment.
        /// </summary>
        public static bool IsOperationSegment(string typeString)
        {
            ExtendedSegmentTypes segmentType;
            OperationTypes operationType;
            GetSegmentTypeFromString(typeString, out segmentType, out operationType);
            return segmentType == ExtendedSegmentTypes.Operation;
        }

        public static bool IsLoopSegment(string typeString)
        {
            ExtendedSegmentTypes segmentType;
            OperationTypes operationType;
            GetSegmentTypeFromString(typeString, out segmentType, out operationType);
            return segmentType == ExtendedSegmentTypes.Loop;
        }

        /// <summary>
        /// Decides whether dragged content may be dropped onto a segment. Signal values go only
        /// onto signal-value segments. Loops accept operation segments and plain segments.
        /// Operation segments accept only plain segments. Every other target refuses. For example,
        /// dragging a loop onto a loop gives false, and dragging a sine segment onto an operation
        /// gives true.
        /// </summary>
        public static bool IsDropable(DragData dragData, IInteractiveSegment dropTarget)
        {
            var graphicSegment = dropTarget.GetGraphicSegment();
            if (graphicSegment == null)
            {
                return false;
            }
            var isOperationTarget = graphicSegment.DataSegment.SegmentType == ExtendedSegmentTypes.Operation;
            var isLoopTarget = graphicSegment.DataSegment.SegmentType == ExtendedSegmentTypes.Loop;
            var isSignalValueTarget = graphicSegment.DataSegment.SegmentType == ExtendedSegmentTypes.SignalValue;
            var isOperationSegment = dragData.IsOperationSegment;
            var isLoopSegment = dragData.IsLoopSegment;
            var isSignalValue = dragData.IsSignalValue;
            // "Plain" means a segment that is not an operation, not a loop and not a signal value.
            var isPlainSegment = (!isOperationSegment && !isLoopSegment) && !isSignalValue;
            if (isSignalValueTarget && isSignalValue)
            {
                return true;
            }
            if (isLoopTarget)
            {
                return isOperationSegment || isPlainSegment;
            }
            return isOperationTarget && isPlainSegment;
        }

        /// <summary>
        /// Builds a default segment and, if it is an operation segment, sets the requested operator
        /// on it.
        /// </summary>
        public static ISignalSegment CreateDefaultValueSegment(ExtendedSegmentTypes segType, OperationTypes opType)
        {
            var signalSegment = CreateDefaultValueSegment(segType);
            if (signalSegment is IOperationSegment)
            {
                ((IOperationSegment)signalSegment).Operation = opType;
            }
            return signalSegment;
        }

        /// <summary>
        /// Creates a new segment of the given type with the class's default parameters through the
        /// stimulus access. Types not listed give null. Signal-value segments start with no value
        /// and step interpolation.
        /// </summary>
        public static ISignalSegment CreateDefaultValueSegment(ExtendedSegmentTypes segType)
        {
            var stimulusAccess = ViewController.Instance.StimulusAccess;
            ISignalSegment signalSegment = null;
            switch (segType)
            {
            case ExtendedSegmentTypes.Const:
                signalSegment = stimulusAccess.CreateConstSegment(ViewHelper.DefValDur, ViewHelper.DefVal1);
                break;
            case ExtendedSegmentTypes.Sin:
                signalSegment = stimulusAccess.CreateSineSegment(ViewHelper.DefValDur, ViewHelper.DefValAmpl, ViewHelper.DefValPeri, ViewHelper.DefValPha, ViewHelper.DefValOff);
                break;
            case ExtendedSegmentTypes.Saw:
                signalSegment = stimulusAccess.CreateSawSegment(ViewHelper.DefValDur, ViewHelper.DefValAmpl, ViewHelper.DefValPeri, ViewHelper.DefValOff, ViewHelper.DefValPha, ViewHelper.DefVal1);
                break;
            case ExtendedSegmentTypes.Exp:
                signalSegment = stimulusAccess.CreateExpSegment(ViewHelper.DefValDur, ViewHelper.DefValOff, ViewHelper.DefVal2, ViewHelper.DefVal1);
                break;
            case ExtendedSegmentTypes.RampSlope:
                signalSegment = stimulusAccess.CreateRampSlopeSegment(ViewHelper.DefValDur, ViewHelper.DefVal1, ViewHelper.DefValOff);
                break;
            case ExtendedSegmentTypes.Idle:
                signalSegment = stimulusAccess.CreateIdleSegment(ViewHelper.DefValDur);
                break;
            case ExtendedSegmentTypes.Pulse:
                signalSegment = stimulusAccess.CreatePulseSegment(ViewHelper.DefValDur, ViewHelper.DefValAmpl, ViewHelper.DefValPeri, ViewHelper.DefValOff, ViewHelper.DefValDuty, ViewHelper.DefValPha);
                break;
            case ExtendedSegmentTypes.Noise:
                signalSegment = stimulusAccess.CreateNoiseSegment(ViewHelper.DefValDur, ViewHelper.DefValOff, ViewHelper.DefValDuty, ViewHelper.DefVal1);
                break;
            case ExtendedSegmentTypes.Ramp:
                signalSegment = stimulusAccess.CreateRampSegment(ViewHelper.DefValDur, ViewHelper.DefValOff, ViewHelper.DefVal1);
                break;
            case ExtendedSegmentTypes.SignalValue:
                signalSegment = stimulusAccess.CreateSignalValueSegment(null, InterpolationTypes.Step);
                break;
            case ExtendedSegmentTypes.Operation:
                signalSegment = stimulusAccess.CreateSegment(SegmentTypes.Operation);
                break;
            case ExtendedSegmentTypes.Loop:
                signalSegment = stimulusAccess.CreateLoopSegment(ViewHelper.DefValLoopCount);
                break;
            }
            return signalSegment;
        }

        /// <summary>
        /// A signal value counts as usable only when it exists and both its length and its count of
        /// function values are positive.
        /// </summary>
        public static bool CheckSignalValue(ISignalValue val, IDataObject iDataObject)
        {
            return ((val != null) && (val.Length > 0L)) && (val.FcnValues.Count > 0L);
        }

        /// <summary>
        /// Reads the dragged data into a new DragData and stores it as the controller's current
        /// drag data. The data is stored even when nothing is recognized, and the return value
        /// tells whether it was. Formats are checked in a fixed order: toolbox item, extractable
        /// signal value, variable info, segment selection, then signal selection. The first match
        /// wins.
        /// </summary>
        public static bool FillDragData(DragEventArgs e, GraphicSegment gs, SignalDescriptionControl signal)
        {
            var isKnownDrag = false;
            var data = new DragData();
            if (e.Data.GetDataPresent(SignalEditorToolBox.FormatString))
            {
                bool isOperationSignal;
                var typeString = e.Data.GetData(SignalEditorToolBox.FormatString) as string;
                isKnownDrag = true;
                if (IsSignal(typeString, out isOperationSignal))
                {
                    data.SetNewSignal();
                    data.IsOperationSignal = isOperationSignal;
                }
                else
                {
                    data.SetNewSegment(typeString, IsOperationSegment(typeString), IsLoopSegment(typeString));
                }
                // New items clear the current selection. For dragged selections the selection is
                // copied from the context instead, so it has to stay in place.
                CurrentContext.Instance.Clear();
            }
            else if (ViewController.Instance.Adapter.Data.CanExtractSignalValue(e.Data))
            {
                data.SetSignalValue();
                isKnownDrag = true;
                CurrentContext.Instance.Clear();
            }
            else if (ViewController.Instance.Adapter.Data.CanExtractVariableInfo(e.Data))
            {
                data.SetVariable();
                isKnownDrag = true;
                CurrentContext.Instance.Clear();
            }
            else if (e.Data.GetDataPresent(SignalSelection.SegmentFormatString))
            {
                data.SetSegmentSelection(CurrentContext.Instance.GetSelectionObject().Copy());
                isKnownDrag = true;
            }
            else if (e.Data.GetDataPresent(SignalSelection.SignalFormatString))
            {
                data.SetSignalSelection(CurrentContext.Instance.GetSelectionObject().Copy());
                isKnownDrag = true;
            }
            ViewController.Instance.ViewDragData = data;
            return isKnownDrag;
        }

        /// <summary>
        /// Stores a dropped signal value in the segment's "SignalValue" parameter as an undo step.
        /// If the drop holds no usable value, a no-measurement message is shown instead. True only
        /// when the command applied.
        /// </summary>
        public static bool AddSignalValueFromDropObject(ISignalSegment iSignalSegment, IDataObject iDataObject)
        {
            var success = false;
            var val = ViewController.Instance.Adapter.Data.GetSignalValueFromDropObject(iDataObject);
            var measExtractSuccess = CheckSignalValue(val, iDataObject);
            if (measExtractSuccess)
            {
                ICommandObject command = new SetSegmentParameterCommand(iSignalSegment, "SignalValue", val);
                if (command.Do())
                {
                    CommandManager.Instance.AddUndoCommand(command);
                    success = true;
                }
            }
            else
            {
                MessageAdapter.Instance.SendMessageDialog(new E_NOMEASUREMENT());
            }
            return success;
        }

        /// <summary>
        /// Adds shift to every x value in place. The ref array itself is not replaced.
        /// </summary>
        public static void ShiftXPosition(ref double[] xValues, double shift)
        {
            for (var i = 0; i < xValues.Length; i++)
            {
                xValues[i] = xValues[i] + shift;
            }
        }

        /// <summary>
        /// Reports the segment's length, and whether that length is positive. A segment without a
        /// positive length is treated as having a watcher, unless it is a loop, an operation or a
        /// signal-value segment. For example, a constant segment of length 0 gives a watcher and an
        /// incorrect length, and a loop of length 0 gives neither.
        /// </summary>
        public static bool HasSegmentWatcher(ISignalSegment actSegment, out double lenght, out bool correctLeght)
        {
            var hasWatcher = false;
            correctLeght = false;
            lenght = ViewController.Instance.StimulusAccess.GetSegmentLength(actSegment);
            if (!((actSegment is IDSLoopSegment) || (actSegment is IOperationSegment) || (actSegment is ISignalValueSegment)) && !(lenght > 0.0))
            {
                hasWatcher = true;
            }
            if (lenght > 0.0)
            {
                correctLeght = true;
            }
            return hasWatcher;
        }

        /// <summary>
        /// Samples a segment for plotting at its parent set's plot resolution, falling back to
        /// DefaultResolution when that is zero or less. Only segments without a watcher and with a
        /// positive length are evaluated. On success the arrays hold the samples plus one extra
        /// point. A circular-reference error is reported as an internal error, and other stimulus
        /// errors simply give false with empty arrays.
        /// </summary>
        internal static bool EvaluateSegment(ISignalSegment actSegment, out double[] xArray, out double[] yArray, out double lenght, out bool correctLenght, out bool hasWatcher)
        {
            var success = false;
            ISignalValue result = null;
            xArray = new double[0];
            yArray = new double[0];
            var parentResolution = ViewController.Instance.StimulusAccess.GetParentSet(ViewController.Instance.StimulusAccess.GetParentSignal(actSegment)).PlotResolution;
            if (parentResolution <= 0.0)
            {
                parentResolution = ViewHelper.DefaultResolution;
            }
            hasWatcher = ViewHelper.HasSegmentWatcher(actSegment, out lenght, out correctLenght);
            try
            {
                if (!hasWatcher)
                {
                    if (correctLenght)
                    {
                        success = ViewController.Instance.StimulusAccess.EvaluateSegment(actSegment, parentResolution, out result);
                    }
                }
                if (success)
                {
                    var xVector = result.XVector as IFloatVectorValue;
                    var fcnValues = result.FcnValues as IFloatVectorValue;
                    var count = xVector.Count;
                    // The extra point repeats the last y value one resolution step later, so the
                    // final sample is drawn with a width. For example, x 0, 0.01, 0.02 with y 1,
                    // 1, 2 gains x 0.03 with y 2.
                    xArray = new double[count + 1L];
                    yArray = new double[count + 1L];
                    xVector.Value.CopyTo(xArray, 0);
                    fcnValues.Value.CopyTo(yArray, 0);
                    xArray[count] = xArray[count - 1L] + parentResolution;
                    yArray[count] = yArray[count - 1L];
                    correctLenght = true;
                }
            }
            catch (HILAPI.torneTec.MAPort.Error.CircularReferenceException exc)
            {
                MessageAdapter.Instance.SendInternalError(Convert.ToString(0x258), exc.Message);
            }
            catch (HILAPI.torneTec.MAPort.Error.StimulusException)
            {
            }

            return success;
        }

        internal void Init() { }

        /// <summary>
        /// Extends the selection from its first element to the clicked element, both inclusive, in
        /// either direction. This works only between segments in the same loop or segment signal,
        /// or between signals in the same set when that set is the active one. The elements are
        /// then added to the current context. When the two indexes are equal, or the parents
        /// differ, nothing is added.
        /// </summary>
        internal static void SelectRange(ISelectable clickObject)
        {
            var selectionObject = CurrentContext.Instance.GetSelectionObject();
            if (selectionObject.Count > 0)
            {
                var selectable = selectionObject[0];
                var selectables = new List<ISelectable>();
                if ((selectable is ISegmentSelectable) && (clickObject is ISegmentSelectable))
                {
                    var actSegment = ((ISegmentSelectable)selectable).GetDataObject();
                    var clickSegment = ((ISegmentSelectable)clickObject).GetDataObject();
                    var parent = ViewController.Instance.StimulusAccess.GetParentContainer(actSegment);
                    var clickParent = ViewController.Instance.StimulusAccess.GetParentContainer(clickSegment);
                    var signalPane = selectable.GetControl().SignalPane;
                    if (parent == clickParent)
                    {
                        if (parent is IDSLoopSegment)
                        {
                            var loop = (IDSLoopSegment)parent;
                            var index = loop.IndexOf(actSegment);
                            var clickIndex = loop.IndexOf(clickSegment);
                            if (index < clickIndex)
                            {
                                for (var i = index; i <= clickIndex; i++)
                                {
                                    // Segments inside a loop are looked up with the extra true
                                    // argument, unlike segments that sit directly in a signal.
                                    selectables.Add(signalPane.GetAssociatedSegment(loop[i], true));
                                }
                            }
                            else if (index > clickIndex)
                            {
                                for (var j = index; j >= clickIndex; j--)
                                {
                                    selectables.Add(signalPane.GetAssociatedSegment(loop[j], true));
                                }
                            }
                        }
                        else if (parent is IDSSegmentSignalDescription)
                        {
                            var signal = (IDSSegmentSignalDescription)parent;
                            var index = signal.IndexOf(actSegment);
                            var clickIndex = signal.IndexOf(clickSegment);
                            if (index < clickIndex)
                            {
                                for (var i = index; i <= clickIndex; i++)
                                {
                                    selectables.Add(signalPane.GetAssociatedSegment(signal[i]));
                                }
                            }
                            else if (index > clickIndex)
                            {
                                for (var j = index; j >= clickIndex; j--)
                                {
                                    selectables.Add(signalPane.GetAssociatedSegment(signal[j]));
                                }
                            }
                        }
                    }
                }
                else if ((selectable is ISignalSelectable) && (clickObject is ISignalSelectable))
                {
                    var actSignal = ((ISignalSelectable)selectable).GetDataObject();
                    var clickSignal = ((ISignalSelectable)clickObject).GetDataObject();
                    var parentSet = ViewController.Instance.StimulusAccess.GetParentSet(actSignal);
                    var clickSet = ViewController.Instance.StimulusAccess.GetParentSet(clickSignal);
                    if ((parentSet == clickSet) && (clickSet == ViewController.Instance.ActiveSignalDescriptionSet))
                    {
                        var index = clickSet.IndexOf(actSignal);
                        var clickIndex = clickSet.IndexOf(clickSignal);
                        if (index < clickIndex)
                        {
                            for (var i = index; i <= clickIndex; i++)
                            {
                                // Signal controls come from the active view's signal dictionary,
                                // so every signal in the range must have an entry there.
                                selectables.Add(ViewController.Instance.ActiveView.SignalDict[clickSet[i]]);
                            }
                        }
                        else if (index > clickIndex)
                        {
                            for (var j = index; j >= clickIndex; j--)
                            {
                                selectables.Add(ViewController.Instance.ActiveView.SignalDict[clickSet[j]]);
                            }
                        }
                    }
                }
                CurrentContext.Instance.AddElements(selectables);
            }
        }

        /// <summary>
        /// A signal can be selected in the variable browser only when it is a data signal
        /// description with a non-empty mapped variable ID.
        /// </summary>
        internal static bool IsSelectableInVarBrowser(ISignalDescription iSignalDescription)
        {
            var description = iSignalDescription as IDSSignalDescription;
            if (description != null)
            {
                var mappedVariableID = description.MappedVariableID;
                if (!string.IsNullOrEmpty(mappedVariableID))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Shows the signal's mapped variable in the variable browser. The same checks as
        /// IsSelectableInVarBrowser apply, and a signal that fails them is left alone.
        /// </summary>
        internal static void SelectInVarBrowser(ISignalDescription iSignalDescription)
        {
            var description = iSignalDescription as IDSSignalDescription;
            if (description != null)
            {
                var mappedVariableID = description.MappedVariableID;
                if (!string.IsNullOrEmpty(mappedVariableID))
                {
                    ViewController.Instance.Adapter.Data.SelectVariableInBrowser(mappedVariableID);
                }
            }
        }
    }
}
