using AppService.Message2;
using Xunit;
using Messenger = AppService.Messenger.Messenger;

namespace Tests.AppService
{
    public class MessengerTests
    {
        [Fact]
        public void DeliversByTokenOnly()
        {
            var recipient = new object();
            var received = new System.Collections.Generic.List<bool>();
            Messenger.Default.Register<bool>(recipient, CommonMessageType.HomeEnableMessage, received.Add);

            Messenger.Default.Send(false, "RegisterLimitMessage");
            Messenger.Default.Send(true, CommonMessageType.HomeEnableMessage);
            Messenger.Default.Unregister(recipient);
            Messenger.Default.Send(false, CommonMessageType.HomeEnableMessage);

            Assert.Equal(new[] { true }, received);
        }
    }
}
