/*
 * Maps a requested data type to a command-line token, then fetches the matching data by running
 * GenerateAuxiliaryData.exe from an AuxiliaryData folder beside this assembly. CommonProcessBase
 * gathers the tool's standard output, and it is returned unchanged. A missing tool or an unhandled
 * type returns an empty string, and it is only logged.
 */
using System;
using System.IO;
using System.Reflection;
using TSFetchDependvalue.Hepler;
using TSFetchDependvalue.Models;

namespace TSFetchDependvalue.Services
{
    public class FetchResourceServices
    {
        /// <summary>
        /// Tokens sent to the tool after the DataType: prefix, one for each fetchable enum value.
        /// </summary>
        private static readonly string _systemInstall = "DataType_System_Install";
        private static readonly string _userRunTime = "DataType_User_Runtime";
        private static readonly string _allRunTime = "DataType_All_Runtime";        

        /// <summary>
        /// The tool path is checked first, so a missing executable returns empty before the type is
        /// looked at. Each valid call starts a fresh process and waits for it to exit.
        /// </summary>
        public static string FatchSpecifiedData(FerchDataType dataType)
        {
            string resourceValue = string.Empty;
            try
            {
                string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string exefilepath = Path.Combine(path, "AuxiliaryData", "GenerateAuxiliaryData.exe");
                if (!File.Exists(exefilepath))
                {
                    AidedBase.LogProt?.Info(string.Format("Exe is not exists,path is:{0}", exefilepath));
                    return resourceValue;
                }
                switch (dataType)
                {
                    // None and unrecognised values, such as an enum cast from 7, only log and
                    // leave the result empty.
                    case FerchDataType.DataTypeNone:
                        AidedBase.LogProt?.Info(string.Format("This type of data section exists:{0}", dataType.ToString()));
                        break;
                    case FerchDataType.DataTypeSystemInstall:
                        AidedBase.LogProt?.Info(string.Format("Fatch Type:{0} start", dataType.ToString()));
                        resourceValue = CommonProcessBase.GetInstance().StartFatchProcess(exefilepath, _systemInstall);
                        break;
                    case FerchDataType.DataTypeUserRunTime:
                        AidedBase.LogProt?.Info(string.Format("Fatch Type:{0} start", dataType.ToString()));
                        resourceValue = CommonProcessBase.GetInstance().StartFatchProcess(exefilepath, _userRunTime);
                        break;
                    case FerchDataType.DataTypeAllRunTime:
                        AidedBase.LogProt?.Info(string.Format("Fatch Type:{0} start", dataType.ToString()));
                        resourceValue = CommonProcessBase.GetInstance().StartFatchProcess(exefilepath, _allRunTime);

                        break;
                    default:
                        AidedBase.LogProt?.Info(string.Format("This type of data section exists:{0}", dataType.ToString()));
                        break;
                }
                // Empty output is logged but still returned as the empty string, so a caller
                // cannot tell a missing tool from a tool that printed nothing.
                if (string.IsNullOrEmpty(resourceValue))
                {
                    AidedBase.LogProt?.Info(string.Format("Fatch Data is null,type:{0};", dataType.ToString()));
                }
            }
            catch (Exception ex)
            {
                AidedBase.LogProt?.Error(string.Format("StartFatchProcess error:{0};code:{1};datatype:{2}", ex.Message, ex.HResult,dataType.ToString()), ex);
            }
            return resourceValue;
        }
    }
}
