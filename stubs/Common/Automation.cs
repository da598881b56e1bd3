// Stand-in for torneTec.Common.Automation.STAInvoker: runs calls on the thread that created it.
using System.Threading;

namespace torneTec.Common.Automation
{
    public class STAInvoker
    {
        public delegate void STACallWrapperVoid<T1, T2>(T1 a, T2 b);

        private readonly SynchronizationContext context;
        private readonly Thread thread;

        /// <summary>Create on the UI thread: later calls run there.</summary>
        public STAInvoker()
        {
            context = SynchronizationContext.Current;
            thread = Thread.CurrentThread;
        }

        /// <summary>Runs d(a, b) on the creating thread and returns when it has run.</summary>
        public void Call<T1, T2>(STACallWrapperVoid<T1, T2> d, T1 a, T2 b)
        {
            if (context == null || Thread.CurrentThread == thread)
            {
                d(a, b);
            }
            else
            {
                context.Send(delegate { d(a, b); }, null);
            }
        }
    }
}
