using AppService.Component;
using AppService.Core;
using AppService.Message2;

namespace WhatsApp.Protocols
{
    /// <summary>
    /// Messages this module sends to the rest of the program.
    /// </summary>
    public class Protocols
    {
        /// <summary>
        /// Enables or disables the main window's Home button.
        /// </summary>
        public static void SendChangeHomeButtonEnableMessage(bool isEnable)
        {
            Messenger.Messenger.Default.Send(isEnable, CommonMessageType.HomeEnableMessage);
        }

        public static void SendRequestGA(string category, string action, string label)
        {
            IoC.Get<IGAManager>()?.AsynSendGAReport(category, action, label);
        }
    }
}
