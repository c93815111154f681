/*
 * Declares InitBugSplat, which takes the ITSApplication host, plus a HappendBugSplateEvent
 * notification.
 */
using System;
using System.Windows;

namespace AppService.Component
{
    public interface IBugSplat
    {
        event EventHandler HappendBugSplateEvent;
        void InitBugSplat(ITSApplication app);
    }
}
