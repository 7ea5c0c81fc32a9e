using System.Threading;

namespace AlraLioCore
{
    /// <summary>
    /// A named mutex, so every process of the product shares the storage lock.
    /// </summary>
    public sealed class SyncObjectMutex : ISyncObject
    {
        private Mutex _mutex;

        public void Create(string name)
        {
            _mutex = new Mutex(false, name);
        }

        public bool WaitOne(int timeoutMilliseconds = -1)
        {
            try
            {
                return _mutex.WaitOne(timeoutMilliseconds);
            }
            catch (AbandonedMutexException)
            {
                // The owner ended without releasing it; the mutex now belongs to this thread.
                return true;
            }
        }

        public void Release()
        {
            _mutex.ReleaseMutex();
        }

        public void Dispose()
        {
            if (_mutex != null)
            {
                _mutex.Close();
                _mutex = null;
            }
        }
    }
}
