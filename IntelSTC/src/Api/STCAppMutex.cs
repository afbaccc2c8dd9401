using System.Threading;

namespace Intel.STC.Api
{
    /// <summary>
    /// A named mutex that only its first holder gets: a second holder of the same name, in this
    /// process or another, finds GotMutex false until the first one releases it.
    /// </summary>
    public class STCAppMutex
    {
        private Mutex mutex;

        public STCAppMutex(string name)
        {
            bool createdNew;
            mutex = new Mutex(false, name, out createdNew);
            GotMutex = createdNew;
        }

        public bool GotMutex { get; private set; }

        public void releaseMutex()
        {
            if (mutex != null)
            {
                mutex.Close();
                mutex = null;
            }
            GotMutex = false;
        }
    }
}
