/*
 * Login page choices; Null is the last value, 2.
 */
using System;

namespace UltData_Android.Functions.GoogleDataRecovery.Enum
{
    public enum PageType
    {
        GoogleLoginBeginView,
        GoogleDriveLoginView,
        Null
    }
}
