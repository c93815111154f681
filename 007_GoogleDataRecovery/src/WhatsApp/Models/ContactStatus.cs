namespace WhatsApp.Models
{
    /// <summary>
    /// The deleted flag of a chat or message, written as its name ("deleted").
    /// </summary>
    public enum ContactStatus
    {
        deleted,
    }
}
