using ASAM.HILAPI.Interfaces.Common.Signal.Enum;
using HILAPI.torneTec.Extensions;
using torneTec.SignalEditor.ViewLibrary;
using Xunit;

namespace ViewLibrary.Tests
{
    public class ToolboxTests
    {
        [Fact]
        public void EachSegmentKindIsNamedFromTheResourcesAndMapsBack()
        {
            Host.Run(form =>
            {
                ExtendedSegmentTypes[] kinds = { ExtendedSegmentTypes.Const, ExtendedSegmentTypes.Ramp, ExtendedSegmentTypes.RampSlope,
                    ExtendedSegmentTypes.Sin, ExtendedSegmentTypes.Saw, ExtendedSegmentTypes.Exp, ExtendedSegmentTypes.Idle,
                    ExtendedSegmentTypes.Pulse, ExtendedSegmentTypes.Noise, ExtendedSegmentTypes.SignalValue,
                    ExtendedSegmentTypes.Operation, ExtendedSegmentTypes.Loop };
                foreach (ExtendedSegmentTypes kind in kinds)
                {
                    string name = ViewHelper.GetSegmentString(kind);
                    Assert.False(string.IsNullOrEmpty(name));
                    ExtendedSegmentTypes back;
                    OperationTypes operation;
                    ViewHelper.GetSegmentTypeFromString(name, out back, out operation);
                    Assert.Equal(kind, back);
                }
                Assert.Equal("Ramp Slope", ViewHelper.GetSegmentString(ExtendedSegmentTypes.RampSlope));
            });
        }
    }
}
