/*
 * Exception type carrying only a message, created by FlashBackCollect to tag crash reports.
 */
using System;

namespace System
{
    public class FlashBackException : Exception
    {
        public FlashBackException(string msg) : base(msg)
        {

        }
    }
}
