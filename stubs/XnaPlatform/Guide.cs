// Stand-in for XNA 3.1's Microsoft.Xna.Framework.GamerServices.Guide, which MonoGame does not have.
// There is no store here: the game always runs as an unpaid trial unless a test sets SimulateTrialMode.
using System;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        /// <summary>Only a test's own call changes this; the game never does.</summary>
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode { get { return SimulateTrialMode; } }

        /// <summary>No system overlay exists on this platform.</summary>
        public static bool IsVisible { get { return false; } }

        /// <summary>There is one device, picked at once.</summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            IAsyncResult result = new CompletedResult(state);
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return new StorageDevice();
        }

        private class CompletedResult : IAsyncResult
        {
            private readonly ManualResetEvent handle = new ManualResetEvent(true);

            public CompletedResult(object state) { AsyncState = state; }

            public object AsyncState { get; private set; }
            public WaitHandle AsyncWaitHandle { get { return handle; } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }
}
