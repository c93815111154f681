/*
 * Keeps a static, process-wide record of the data functions the user picked, each with an optional
 * cached JSON path, so later steps can ask whether a given function was chosen. Entries are
 * appended without a duplicate check and stay until ClearAll empties the list.
 */
using AppService.Component;
using GoogleDataRecovery.Manager;
using log4net;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Windows;

namespace GoogleDataRecovery.Models
{
    public class CheckDataListModel
    {
        /// <summary>
        /// 点击“Get Deleted Data" 按钮后，把用户选择的功能放到此列表
        /// </summary>
        public static List<CheckDataArray> CheckDataList = new List<CheckDataArray>();
        /// <summary>
        /// 添加选中的功能到列表
        /// </summary>
        /// <param name="funType"></param>
        public static void AddFunction(FunType funType)
        {
            CheckDataList.Add(new CheckDataArray(funType));
        }

        public static void AddFunction(FunType funType, string json)
        {
            CheckDataList.Add(new CheckDataArray(funType, json));
        }
        /// <summary>
        /// 指定功能是否选中
        /// </summary>
        /// <param name="funType"></param>
        /// <returns></returns>
        public static bool HasFunType(FunType funType)
        {
            // An empty list also gives false. When duplicates exist, any single match is enough.
            if (null == CheckDataList || !CheckDataList.Any())
            {
                return false;
            }

            var target = CheckDataList.FirstOrDefault(o => o.TypeName == funType);
            return null != target;
        }

        public static void ClearAll()
        {
            CheckDataList.Clear();
        }


    }

    /// <summary>
    /// 把选中的功能存储到此对象中
    /// </summary>
    public class CheckDataArray
    {
        /// <summary>
        /// 功能名称
        /// </summary>
        public FunType TypeName { get; set; }
        /// <summary>
        /// 缓存的数据库路径
        /// </summary>
        public string JsonPath { get; set; }
        /// <summary>
        /// 进度条的显示状态
        /// </summary>
        public Visibility CheckVisibi { get; set; }

        /// <summary>
        /// JsonPath stays null here, and CheckVisibi starts as Visibility.Visible, which is the
        /// enum's zero value.
        /// </summary>
        public CheckDataArray(FunType funType)
        {
            TypeName = funType;
        }

        public CheckDataArray(FunType funType, string jsonPath) : this(funType)
        {
            JsonPath = jsonPath;
        }
    }
}
