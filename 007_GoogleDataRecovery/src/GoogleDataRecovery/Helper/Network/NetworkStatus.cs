/*
 * Tracks whether the machine can reach the internet and raises AvailabilityChanged when that
 * answer flips. A check first requires a running adapter, other than tunnel or loopback, that has
 * both sent and received IPv4 bytes. It then races three probes against the same host: a ping, the
 * WinINet InternetCheckConnection call and an HTTP GET. Rechecks run every 10 seconds from a timer
 * started in the static constructor, and also on OS address or availability changes while at least
 * one handler is subscribed. The cached result starts as true.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Timers;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace GoogleDataRecovery.Helper.Network
{
    public static class NetworkStatus
    {
        /// <summary>
        /// In WinINet, flag 1 asks InternetCheckConnection to force a connection attempt to the
        /// given URL.
        /// </summary>
        [DllImport("winInet.dll")]
        private static extern bool InternetCheckConnection(string url, int flag, int ReservedValue);
        /// <summary>
        /// Starts as true, so the first check that fails raises AvailabilityChanged with false.
        /// </summary>
        private static bool? _isAvailable = true;
        private static NetworkStatusChangedHandler handler;
        private static System.Timers.Timer _timer;
        /// <summary>
        /// The OS events are hooked when the first handler subscribes and unhooked when the last
        /// one leaves. Synchronized on static accessors locks on the type, so add and remove do not
        /// interleave.
        /// </summary>
        public static event NetworkStatusChangedHandler AvailabilityChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                if (handler == null)
                {
                    NetworkChange.NetworkAvailabilityChanged += new NetworkAvailabilityChangedEventHandler(DoNetworkAvailabilityChanged);
                    NetworkChange.NetworkAddressChanged += new NetworkAddressChangedEventHandler(DoNetworkAddressChanged);
                }
                handler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                try
                {
                    handler -= value;
                    if (handler == null)
                    {
                        NetworkChange.NetworkAvailabilityChanged -= new NetworkAvailabilityChangedEventHandler(DoNetworkAvailabilityChanged);
                        NetworkChange.NetworkAddressChanged -= new NetworkAddressChangedEventHandler(DoNetworkAddressChanged);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(String.Format("remove web:" + ex.Message, ex));
                }
            }
        }
        /// <summary>
        /// The timer runs for the life of the process whether or not anyone has subscribed. Every
        /// tick refreshes the cached value.
        /// </summary>
        static NetworkStatus()
        {
            _timer = new System.Timers.Timer(10000);
            _timer.AutoReset = true;
            _timer.Elapsed += new ElapsedEventHandler(OnTimer);
            _timer.Start();
        }

        /// <summary>
        /// Returns the cached result from the last signalled check rather than probing again. A
        /// fresh check runs only when the cache has no value.
        /// </summary>
        public static bool IsAvailable
        {
            get
            {
                if (!_isAvailable.HasValue)
                {
                    return CheckNetwork();
                }
                return _isAvailable.Value;
            }
        }

        /// <summary>
        /// Any status other than Success, or any exception such as a failed name lookup, gives
        /// false.
        /// </summary>
        public static bool NetworkPing(string url)
        {
            bool pingFlag = true;
            Ping checkPing = new Ping();
            try
            {
                PingReply pReply = checkPing.Send(url);
                if (pReply.Status != IPStatus.Success)
                {
                    pingFlag = false;
                }
            }
            catch
            {
                pingFlag = false;
            }
            return pingFlag;
        }

        /// <summary>
        /// True only when some adapter is up, is not a tunnel or loopback, and has both received
        /// and sent IPv4 bytes. An idle but connected adapter with zero traffic does not count.
        /// </summary>
        private static bool IsNetworkAvailable()
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                return false;
            }

            NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface adapter in adapters)
            {
                if (adapter.OperationalStatus != OperationalStatus.Up)
                    continue;

                if (adapter.NetworkInterfaceType != NetworkInterfaceType.Tunnel &&
                    adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                {
                    IPv4InterfaceStatistics statistics = adapter.GetIPv4Statistics();
                    if ((statistics.BytesReceived > 0) && (statistics.BytesSent > 0))
                        return true;
                }
            }
            return false;
        }
        static void OnTimer(object sender, ElapsedEventArgs e)
        {
            SignalAvailabilityChange(sender);
        }
        static void DoNetworkAddressChanged(object sender, EventArgs e)
        {
            SignalAvailabilityChange(sender);
        }

        static void DoNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            SignalAvailabilityChange(sender);
        }

        /// <summary>
        /// The cache is updated before handlers run. Handlers run on the timer or OS notification
        /// thread, with that source as sender.
        /// </summary>
        private static void SignalAvailabilityChange(object sender)
        {
            bool isAvailable = CheckNetwork();
            if (isAvailable != _isAvailable)
            {
                _isAvailable = isAvailable;
                if (handler != null)
                {
                    NetworkStatusChangedArgs e = new NetworkStatusChangedArgs(isAvailable);
                    handler(sender, e);
                }
            }
        }

        /// <summary>
        /// Each call starts three probe tasks. Example: if the ping fails fast and the WinINet call
        /// succeeds, the loop wakes on the second signal, sees check2 true and returns true while
        /// the HTTP probe is still running.
        /// </summary>
        public static bool CheckNetwork()
        {
            bool isAvailable = false;
            if (IsNetworkAvailable())//先检查电脑的可用的工作网络
            {
                // An AutoResetEvent remembers only one Set when no one is waiting. The loop
                // therefore re-reads done and the results after every wake-up instead of counting
                // signals.
                AutoResetEvent AutoReset = new AutoResetEvent(false);
                bool check1 = false;
                bool check2 = false;
                bool check3 = false;
                int done = 0;
                Task.Factory.StartNew(() =>
                {
                    check1 = NetworkPing("www.google.com");
                    Interlocked.Increment(ref done);
                    AutoReset.Set();
                },
                    CancellationToken.None,
                    TaskCreationOptions.DenyChildAttach,
                    TaskScheduler.Default);
                Task.Factory.StartNew(() =>
                {
                    check2 = CheckNetworkWithApi();
                    Interlocked.Increment(ref done);
                    AutoReset.Set();
                },
                    CancellationToken.None,
                    TaskCreationOptions.DenyChildAttach,
                    TaskScheduler.Default);
                Task.Factory.StartNew(() =>
                {
                    check3 = CheckNetworkWithWebClint();
                    Interlocked.Increment(ref done);
                    AutoReset.Set();
                },
                    CancellationToken.None,
                    TaskCreationOptions.DenyChildAttach,
                    TaskScheduler.Default);
                // Wait until one probe succeeds or all three have finished.
                while (!(check1 || check2 || check3) && Interlocked.CompareExchange(ref done, 0, 0) < 3)
                {
                    AutoReset.WaitOne();
                }
                // Tasks still running after a success write their results later, and those
                // writes are ignored.
                isAvailable = check1 || check2 || check3;
            }
            return isAvailable;
        }

        private static bool CheckNetworkWithApi()
        {
            string strTestUrl = "http://www.google.com/";
            if (InternetCheckConnection(strTestUrl, 1, 0))
            {
                return true;
            }
            else
                return false;
        }

        private static bool CheckNetworkWithWebClint()
        {
            try
            {
                string myUrl = "http://www.google.com";
                using (WebClient myWebClient = new WebClient())
                {
                    Console.WriteLine("Sending an HTTP GET request to " + myUrl);
                    // The stream is opened and closed without reading, so a successful connection
                    // and response is enough. Any exception makes the probe return false.
                    Stream streamResponse = myWebClient.OpenRead(myUrl);
                    StreamReader streamRead = new StreamReader(streamResponse);
                    streamResponse.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
    /// <summary>
    /// Carries the new availability value to AvailabilityChanged handlers.
    /// </summary>
    public class NetworkStatusChangedArgs : EventArgs
    {
        public NetworkStatusChangedArgs(bool isAvailable)
        {
            this.isAvailable = isAvailable;
        }

        public bool IsAvailable
        {
            get { return isAvailable; }
        }

        private bool isAvailable;
    }
}
