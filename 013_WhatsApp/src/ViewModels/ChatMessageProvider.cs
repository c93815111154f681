/*
 * Serves chat messages from an in-memory list to a data-virtualizing items control. FetchCount
 * gives the total, and FetchRange copies one window of messages, tracing each message's text or
 * type.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;

using AppService.VVM.DataVirtualization;
using WhatsAppDataAnalyer;

namespace WhatsApp.ViewModels
{
    public class ChatMessageProvider : IItemsProvider<ChatMessage>
	{
        private List<ChatMessage> allData;
	
		public ChatMessageProvider(List<ChatMessage> datas)
		{
            this.allData = datas;
		}
	
		public int FetchCount()
		{
            return this.allData.Count;
		}
	
		public IList<ChatMessage> FetchRange(int startIndex, int count)
        {
            List<ChatMessage> result = new List<ChatMessage>();
            if (this.allData != null)
            {
                try
                {
                    Trace.WriteLine(string.Format("Get data startIndex = {0}, count = {1}", startIndex, count));
                    // The loop stops at the end of the list, so a window past the end is cut
                    // short: with 10 messages, startIndex 8 and count 5 return items 8 and 9.
                    for (int i = startIndex; i < startIndex + count && i < this.allData.Count; i++)
                    {
                        var temp = this.allData[i];
                        if (temp.Type == ChatMsgType.TEXT)
                        {
                            Trace.WriteLine("Get data " + temp.Content);
                        }
                        else
                        {
                            Trace.WriteLine("Get data " + temp.Type);
                        }
                        
                        result.Add(this.allData[i]);
                    }
                    return result;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            // Reached only when no list was supplied.
            return null;
        }
    }
}
