namespace DeleteDataRecover.Models
{
    /// <summary>
    /// 选中数据项
    /// </summary>
    public class SelecteCheckListInfo
    {
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool? IsSelected { get; set; }

        /// <summary>
        /// 数据名字
        /// </summary>
        public string DataName { get; set; }
    }
}
