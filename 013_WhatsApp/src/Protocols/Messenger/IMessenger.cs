/*
 * Register overloads take a recipient and an Action for a message type, optionally with a token
 * and a receiveDerivedMessagesToo flag. Send overloads take a message plus an optional token or
 * target type. Unregister overloads narrow removal by message type, token and action.
 */
using System;

namespace WhatsApp.Protocols.Messenger
{
	public interface IMessenger
	{
		void Register<TMessage>(object recipient, Action<TMessage> action);
		void Register<TMessage>(object recipient, bool receiveDerivedMessagesToo, Action<TMessage> action);
		void Register<TMessage>(object recipient, object token, Action<TMessage> action);
		void Register<TMessage>(object recipient, object token, bool receiveDerivedMessagesToo, Action<TMessage> action);
		void Send<TMessage>(TMessage message);
		void Send<TMessage, TTarget>(TMessage message);
		void Send<TMessage>(TMessage message, object token);
		void Unregister(object recipient);
		void Unregister<TMessage>(object recipient);
		void Unregister<TMessage>(object recipient, Action<TMessage> action);
		void Unregister<TMessage>(object recipient, object token);
		void Unregister<TMessage>(object recipient, object token, Action<TMessage> action);
	}
}
