/*
 * Selectable list entry: a name and a three-state selection flag.
 */
using DataEngineTs;

namespace WeChatDataRecover.Models
{
    public class SelecteCheckListInfo
    {
        public bool? IsSelected { get; set; } // 当查找删除数据时，使用滚动条设置IsSelected=true,滚动到底部时由于找到所有已删除数据时会设置 IsSelected=false  所以使用Nullable<bool> 变量
        public string DataName { get; set; }
    }
}
