/*
 * Pairs a data name with a nullable selected flag.
 */
namespace DeleteDataRecover.Models
{
    public class SelecteCheckListInfo
    {
        public bool? IsSelected { get; set; }
        public string DataName { get; set; }
    }
}
