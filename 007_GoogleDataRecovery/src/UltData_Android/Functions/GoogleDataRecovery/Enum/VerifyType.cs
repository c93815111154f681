/*
 * Verify page variants combining phone, SMS and device, valued 0 to 4.
 */
using System;

namespace UltData_Android.Functions.GoogleDataRecovery.Enum
{
    /// <summary>
    /// 二次认证页面类型
    /// </summary>
    public enum VerifyType
    {
        PhoneOrDevice,
        Phone,
        SmsOrDevice,
        Sms,
        SmsOrPhone,
    }
}
