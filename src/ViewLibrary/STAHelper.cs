/*
 * Process-wide singleton that relays signal-generator change events. It subscribes to the
 * IStimulusEvents source assigned to StimulusEvents. It passes each change through an STAInvoker,
 * which then raises OnSTASignalGeneratorChanged for the editor's listeners.
 */
using torneTec.Common.Automation;
using ASAM.HILAPI.Interfaces.MAPort.Stimulus;
using ASAM.HILAPI.Interfaces.Common.Signal;

namespace torneTec.SignalEditor.ViewLibrary
{
    public class STAHelper
    {

        public event ElementChangedEventHandler<ISignalGenerator> OnSTASignalGeneratorChanged;

        private static STAHelper instance;
        STAInvoker staInvoker;
        /// <summary>
        /// Created on first access; the private constructor leaves this property as the only way to
        /// get an instance.
        /// </summary>
        public static STAHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new STAHelper();
                }
                return instance;
            }
        }

        private STAHelper()
        {
            staInvoker = new STAInvoker();
        }

        private HILAPI.torneTec.Extensions.IStimulusEvents stimulusEvents;

        public HILAPI.torneTec.Extensions.IStimulusEvents StimulusEvents
        {
            get { return stimulusEvents; }
            set 
            { 
                // The handler moves from the old source to the new one, so each event comes once.
                if (stimulusEvents != null)
                {
                    stimulusEvents.OnSignalGeneratorChanged -= new HILAPI.torneTec.Extensions.ObjectChangedEventHandler<ISignalGenerator>(stimulusEvents_OnSignalGeneratorChanged);
                }
                stimulusEvents = value;
                if (stimulusEvents != null)
                {
                    stimulusEvents.OnSignalGeneratorChanged += new HILAPI.torneTec.Extensions.ObjectChangedEventHandler<ISignalGenerator>(stimulusEvents_OnSignalGeneratorChanged);
                }
            }
        }

        void stimulusEvents_OnSignalGeneratorChanged(ISignalGenerator element, string info)
        {
            if (staInvoker != null)
            {
                // The wrapped delegate and its arguments go to staInvoker.Call, which invokes
                // NotifyAboutSignalGeneratorChanged with the same element and info.
                STAInvoker.STACallWrapperVoid<ISignalGenerator, string> d = new STAInvoker.STACallWrapperVoid<ISignalGenerator, string>(NotifyAboutSignalGeneratorChanged);
                staInvoker.Call<ISignalGenerator, string>(d, element, info);
            }
        }

        private void NotifyAboutSignalGeneratorChanged(ISignalGenerator element, string info)
        {
            // With no subscribers the event is null, so the check skips the call.
            if (OnSTASignalGeneratorChanged != null)
            {
                OnSTASignalGeneratorChanged (element, info);
            }
        }

    }
}
