/*
 * Declares the handler signature for network status change notifications.
 */
using System.Net.Sockets;

namespace GoogleDataRecovery.Helper.Network
{
    public delegate void NetworkStatusChangedHandler(object sender, NetworkStatusChangedArgs e);
}
