/*
 * Declares the contract for chat items that can hand back an Element, so callers fetch each item's
 * Element uniformly.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using WhatsApp.Models;
using Messenger = WhatsApp.Protocols.Messenger.Messenger;
using WhatsApp.Helper;
using WhatsApp.Views;
using ChatSessionSerializer;
using WhatsApp.Views.Content;

namespace ChatSessionSerializer
{
  public interface IChatElement
  {
    Element GetElement();
  }
}
