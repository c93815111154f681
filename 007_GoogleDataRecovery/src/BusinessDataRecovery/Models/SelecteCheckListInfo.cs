/*
 * Pairs a display name with a nullable selection flag.
 */
namespace BusinessDataRecovery.Models
{
    public class SelecteCheckListInfo
    {
        public bool? IsSelected { get; set; }

        public string DataName { get; set; }
    }
}
