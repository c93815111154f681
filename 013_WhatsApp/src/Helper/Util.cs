/*
 * Provides a static helper that cuts an id down to the text before its first '@'.
 */
using System;
using System.Windows;
using System.Xml.Schema;
using Newtonsoft.Json;
using WhatsApp.Models;

namespace WhatsApp.Helper
{
    public static class Util
    {
        public static string SendId2Name(string id)
        {
            try
            {
                if (!string.IsNullOrEmpty(id))
                {
                    // For "abc@x" this gives "abc". With no '@', IndexOf returns -1, Substring
                    // throws, and the id comes back unchanged.
                    return id.Substring(0, id.IndexOf('@'));
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (Exception)
            {
                return id;
            }
        }
    }
}
