/*
 * Display modes None, Chat, Image and Grid, numbered 0 to 3.
 */
namespace GoogleDataRecovery.Models.WhatsApp
{
    public enum ShowDataType
    {
        None,
        Chat,
        Image,
        Grid
    }
}
