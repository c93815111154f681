using DataRecovery;

namespace DeleteDataRecover.Models
{
    /// <summary>
    /// IsSelected is nullable, so null is a third state beside true and false.
    /// </summary>
    public class SelecteCheckListInfo
    {
        /// <summary>
        /// 选中判断
        /// </summary>
        public bool? IsSelected { get; set; }
        /// <summary>
        /// 数据名字
        /// </summary>
        public string DataName { get; set; }

    }
}
