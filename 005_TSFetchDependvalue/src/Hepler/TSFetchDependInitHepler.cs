using TS.Base;

namespace TSFetchDependvalue.Hepler
{
    /// <summary>
    /// 接口依赖初始化类
    /// </summary>
    public class TSFetchDependInitHepler
    {        
        /// <summary>
        /// 初始化日志
        /// </summary>
        /// <param name="logBase"></param>
        public static void InitLogger(ILogBase logBase)
        {
            // Replaces any earlier logger; passing null turns logging off.
            AidedBase.LogProt = logBase;
        }
    }
}
