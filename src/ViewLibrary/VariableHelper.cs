/*
 * Keeps one lazily created shared instance plus a public static description string. The private
 * constructor means Instance is the only way to obtain an object.
 */
using ASAM.HILAPI.Interfaces.Common.Signal;

namespace torneTec.SignalEditor.ViewLibrary
{
    class VariableHelper
    {
        public static string variableDescription = "torneTec Variable Description Element";

        private static VariableHelper instance;
        public static VariableHelper Instance
        {
            get
            {
                // The first read creates the object, and every later read returns that same one.
                if (instance == null)
                {
                    instance = new VariableHelper();
                }
                return instance;
            }
        }

        private VariableHelper()
        {
            
        }

    }
}
