/*
 * Adapts the base function type to the Google Drive WhatsApp enums by passing their integer values
 * to the base constructor, with Grid as the default display way.
 */
namespace GoogleDataRecovery.Models
{
    public class GoogleDriveWhatsAppFunctionDataType : GoogleDataRecovery.Models.WhatsApp.BaseFunctionDataType
    {
        public GoogleDriveWhatsAppFunctionDataType(string name,
                                          GoogleDriveWhatsAppDataType dataType,
                                          GoogleDriveWhatsAppShowDataWay showDataType = GoogleDriveWhatsAppShowDataWay.Grid)
            : base(name, (int)dataType, (int)showDataType)
        {
        }
    }
}
