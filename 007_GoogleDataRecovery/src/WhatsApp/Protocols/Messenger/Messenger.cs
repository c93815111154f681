using System;

namespace WhatsApp.Protocols.Messenger
{
    /// <summary>
    /// The module's messenger: hands on to MvvmLight's default messenger, so its messages meet
    /// those of AppService.Messenger.
    /// </summary>
    public class Messenger : IMessenger
    {
        public static IMessenger Default { get; } = new Messenger();

        private static GalaSoft.MvvmLight.Messaging.IMessenger Inner => GalaSoft.MvvmLight.Messaging.Messenger.Default;

        public void Register<TMessage>(object recipient, Action<TMessage> action) => Inner.Register(recipient, action);

        public void Register<TMessage>(object recipient, object token, Action<TMessage> action) => Inner.Register(recipient, token, action);

        public void Register<TMessage>(object recipient, bool receiveDerivedMessagesToo, Action<TMessage> action) => Inner.Register(recipient, receiveDerivedMessagesToo, action);

        public void Register<TMessage>(object recipient, object token, bool receiveDerivedMessagesToo, Action<TMessage> action) => Inner.Register(recipient, token, receiveDerivedMessagesToo, action);

        public void Send<TMessage>(TMessage message) => Inner.Send(message);

        public void Send<TMessage, TTarget>(TMessage message) => Inner.Send<TMessage, TTarget>(message);

        public void Send<TMessage>(TMessage message, object token) => Inner.Send(message, token);

        public void Unregister(object recipient) => Inner.Unregister(recipient);

        public void Unregister<TMessage>(object recipient) => Inner.Unregister<TMessage>(recipient);

        public void Unregister<TMessage>(object recipient, Action<TMessage> action) => Inner.Unregister(recipient, action);

        public void Unregister<TMessage>(object recipient, object token) => Inner.Unregister<TMessage>(recipient, token);

        public void Unregister<TMessage>(object recipient, object token, Action<TMessage> action) => Inner.Unregister(recipient, token, action);
    }
}
