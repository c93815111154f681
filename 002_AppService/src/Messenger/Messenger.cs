using GalaSoft.MvvmLight.Messaging;

namespace AppService.Messenger
{
    /// <summary>
    /// The app-wide messenger: MvvmLight's, whose Register/Send/Unregister deliver by message type
    /// and token.
    /// </summary>
    public static class Messenger
    {
        public static IMessenger Default
        {
            get { return GalaSoft.MvvmLight.Messaging.Messenger.Default; }
        }
    }
}
