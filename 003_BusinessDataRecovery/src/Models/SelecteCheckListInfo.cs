/*
 * Pairs a data category name with a nullable, tri-state selection flag.
 */
namespace BusinessDataRecovery.Models
{
    public class SelecteCheckListInfo
    {
        public bool? IsSelected { get; set; }
        public string DataName { get; set; }
    }
}
