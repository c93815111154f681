namespace WhatsApp.Protocols.Messenger
{
    using System;

    /// <summary>
    /// The Messenger is a class allowing objects to exchange messages.
    /// </summary>
    public interface IMessenger
    {
        /// <summary>
        /// Registers a recipient for a type of message TMessage.
        /// The action parameter will be executed when a message of type TMessage is sent.
        /// </summary>
        /// <param name="recipient">
        /// Where this message type will be received.
        /// </param>
        /// <param name="action">
        /// The action that will be executed when a message of type TMessage is sent.
        /// </param>
        void Register<TMessage>(object recipient, Action<TMessage> action);

        /// <summary>
        /// Registers a recipient for a type of message TMessage.
        /// </summary>
        /// <param name="recipient">
        /// The action parameter will be executed when a message of type TMessage is sent.
        /// </param>
        /// <param name="token">
        /// Use this token to differentiate messages
        /// that have the same type but that should be dealt with differently.
        /// Using a string or an enum
        /// for instance is a good practice, since those don't need to be
        /// registered before use, unlike the MessageToken class.
        /// </param>
        /// <param name="action">
        /// The action that will be executed when a message of type TMessage is sent.
        /// </param>
        void Register<TMessage>(object recipient, object token, Action<TMessage> action);

        /// <summary>
        /// Registers a recipient for a type of message TMessage.
        /// </summary>
        /// <param name="recipient">
        /// The action parameter will be executed when a message of type TMessage is sent.
        /// </param>
        /// <param name="receiveDerivedMessagesToo">
        /// If true, message types deriving from TMessage will also be transmitted to
        /// the recipient.
        /// </param>
        /// <param name="action">
        /// The action that will be executed when a message of type TMessage is sent.
        /// </param>
        void Register<TMessage>(object recipient, bool receiveDerivedMessagesToo, Action<TMessage> action);

        /// <summary>
        /// Registers a recipient for a type of message TMessage.
        /// The action parameter will be executed when a message of type TMessage is sent.
        /// </summary>
        /// <param name="recipient">
        /// Where this message type will be received.
        /// </param>
        /// <param name="token">
        /// Use this token to differentiate messages
        /// that have the same type but that should be dealt with differently.
        /// Using a string or an enum
        /// for instance is a good practice, since those don't need to be
        /// registered before use, unlike the MessageToken class.
        /// </param>
        /// <param name="receiveDerivedMessagesToo">
        /// If true, message types deriving from TMessage will also be transmitted to
        /// the recipient.
        /// </param>
        /// <param name="action">
        /// The action that will be executed when a message of type TMessage is sent.
        /// </param>
        void Register<TMessage>(object recipient, object token, bool receiveDerivedMessagesToo, Action<TMessage> action);

        /// <summary>
        /// Sends a message to registered recipients. The message will
        /// reach recipients registered for this message type using one of the
        /// Register methods.
        /// </summary>
        /// <typeparam name="TMessage"></typeparam>
        /// <param name="message">The message to send to registered recipients.</param>
        void Send<TMessage>(TMessage message);

        /// <summary>
        /// Sends a message to registered recipients. The message will
        /// reach only recipients that registered for this message type using one of the
        /// Register methods, and that are of the targetType.
        /// </summary>
        /// <typeparam name="TMessage"></typeparam>
        /// <typeparam name="TTarget">The type of recipients that will receive
        /// the message. The message won't be sent to other recipients.</typeparam>
        /// <param name="message">The message to send to registered recipients.</param>
        void Send<TMessage, TTarget>(TMessage message);

        /// <summary>
        /// Sends a message to registered recipients. The message will
        /// reach recipients registered for this message type using one of the
        /// Register methods, and that are
        /// registered with this particular token.
        /// </summary>
        /// <typeparam name="TMessage"></typeparam>
        /// <param name="message">The message to send to registered recipients.</param>
        /// <param name="token">Use this token to send a message only to registered recipients
        /// that asked to receive it with the same token. To do so, recipients must use
        /// one of the Register methods that allow a token to be passed as a parameter.</param>
        void Send<TMessage>(TMessage message, object token);

        /// <summary>
        /// Unregisters a messager recipient completely. After this method is executed, the recipient will
        /// not receive any messages anymore.
        /// </summary>
        /// <param name="recipient">The recipient that must be unregistered.</param>
        void Unregister(object recipient);

        /// <summary>
        /// Unregisters a message recipient for a given type of messages only. After this method is executed,
        /// the recipient will not receive messages of type TMessage anymore, but will
        /// still receive other message types (if it registered for them previously).
        /// </summary>
        /// <typeparam name="TMessage">The type of messages that the recipient wants
        /// to unregister from.</typeparam>
        /// <param name="recipient">The recipient that must be unregistered.</param>
        void Unregister<TMessage>(object recipient);

        /// <summary>
        /// Unregisters a message recipient for a given type of messages and for
        /// a given action only. Other message types will still be transmitted to the
        /// recipient (if it registered for them previously). Other actions that have
        /// been registered for the message type TMessage and for the given recipient (if
        /// available) will also remain available.
        /// </summary>
        /// <typeparam name="TMessage">The type of messages that the recipient wants
        /// to unregister from.</typeparam>
        /// <param name="recipient">The recipient that must be unregistered.</param>
        /// <param name="action">The action that must be unregistered for
        /// the recipient and for the message type TMessage.</param>
        void Unregister<TMessage>(object recipient, Action<TMessage> action);

        /// <summary>
        /// Unregisters a message recipient for a given type of messages and for
        /// a given token. Other message types will still be transmitted to the
        /// recipient (if it registered for them previously). Other tokens that have
        /// been registered for the message type TMessage and for the given recipient (if
        /// available) will also remain available.
        /// </summary>
        /// <typeparam name="TMessage">The type of messages that the recipient wants
        /// to unregister from.</typeparam>
        /// <param name="recipient">The recipient that must be unregistered.</param>
        /// <param name="token">Use this token to send a message only to registered recipients
        /// that asked to receive it with the same token. To do so, recipients must use
        /// one of the Register methods that allow a token to be passed as a parameter.</param>
        void Unregister<TMessage>(object recipient, object token);

        /// <summary>
        /// Unregisters a message recipient for a given type of messages, for
        /// a given action and a given token. Other message types will still be to the
        /// recipient (if it registered for them previously). Other actions that have
        /// been registered for the message type TMessage, for the given recipient and other
        /// tokens (if available) will also remain available.
        /// </summary>
        /// <typeparam name="TMessage">The type of messages that the recipient wants
        /// to unregister from.</typeparam>
        /// <param name="recipient">The recipient that must be unregistered.</param>
        /// <param name="action">The action that must be unregistered for
        /// the recipient and for the message type TMessage.</param>
        /// <param name="token">Use this token to send a message only to registered recipients
        /// that asked to receive it with the same token. To do so, recipients must use
        /// one of the Register methods that allow a token to be passed as a parameter.</param>
        void Unregister<TMessage>(object recipient, object token, Action<TMessage> action);
    }
}
