/*
 * Declares the handler signature for network status changes: a sender plus
 * NetworkStatusChangedArgs.
 */
using System.Windows.Threading;

namespace GoogleDataRecovery.Helper.Network
{
    public delegate void NetworkStatusChangedHandler(object sender, NetworkStatusChangedArgs e);
}
