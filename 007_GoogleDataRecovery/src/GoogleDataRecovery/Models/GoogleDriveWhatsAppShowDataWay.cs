/*
 * Display modes None, Chat, Image and Grid, valued 0 to 3.
 */
namespace GoogleDataRecovery.Models
{
    public enum GoogleDriveWhatsAppShowDataWay
    {
        None,
        Chat,
        Image,
        Grid
    }
}
