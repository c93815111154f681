namespace WhatsApp.Protocols
{
    /// <summary>
    /// Result codes of the JSON record files (same scheme as WhatsAppSerializerToJson: 0 success,
    /// negative failure).
    /// </summary>
    public enum RetCode
    {
        SerializeSuccess = 0,
        SerializeFailed = -1,
        SerializeOpenJsonFileError = -2,
        SerializeObjJsonToObjError = -3,
    }
}
