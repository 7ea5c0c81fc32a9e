/*
 * Declares a disposable named sync object with Create, WaitOne with a default -1 timeout, and
 * Release.
 */
using System;

namespace AlraLioCore
{
    /// <summary>
    /// Interface ISyncObject
    /// </summary>
    public interface ISyncObject : IDisposable
    {
        #region Method

        void Create(string name);

        bool WaitOne(int timeoutMilliseconds = -1);

        void Release();

        #endregion
    }

}
