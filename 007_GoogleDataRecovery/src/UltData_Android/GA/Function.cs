/*
 * Function areas: WhatsApp 0, LostData 1, WAB 2, WeChat 3.
 */
namespace UltData_Android.GA
{
    public enum Function
    {
        WhatsApp,
        LostData,
        WAB,
        WeChat
    }
}
