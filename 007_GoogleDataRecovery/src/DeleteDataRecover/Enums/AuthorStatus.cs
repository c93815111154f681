namespace DeleteDataRecover.Enums
{
    public enum AuthorStatus
    {
        Author1_Waitting, //第一次请求
        Author1_Success, //第一次成功
        Author2_Waitting, //第二次请求
        Author2_Success, //第二次成功
        Author3_Waitting, //第三次请求，认证码
        /// <summary>
        /// Both the first and the second request succeeded, which this enum's comment takes to mean
        /// the password and database key match.
        /// </summary>
        Author_12_Success, //第一次跟第二次同时成功，说明当前的密码跟数据库 key 是匹配的
        Author_Pass1, //只通过了第一次的检测
        Author_SkipAll, //跳过检测
    }
}
