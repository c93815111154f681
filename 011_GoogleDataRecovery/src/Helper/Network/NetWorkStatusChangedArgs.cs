/*
 * Event data telling whether the network is available, fixed at construction and exposed read-only
 * through IsAvailable.
 */
using System;

namespace GoogleDataRecovery.Helper.Network
{
    public class NetworkStatusChangedArgs : EventArgs
    {
        public NetworkStatusChangedArgs(bool isAvailable)
        {
            this.isAvailable = isAvailable;
        }

        private bool isAvailable;

        public bool IsAvailable
        {
            get
            {
                return isAvailable;
            }
        }
    }
}
