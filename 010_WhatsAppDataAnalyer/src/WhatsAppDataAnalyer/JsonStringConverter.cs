namespace WhatsAppDataAnalyer
{
    /// <summary>
    /// Json字符串转换类
    /// </summary>
    public class JsonStringConverter
    {
    }
}
