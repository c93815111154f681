/*
 * Name and value pair that Element renders as one HTML attribute.
 */
using System;

namespace WhatsApp.Helper
{
    public class Attribute
    {
        public string Name;
        public string Value;
    }
}
