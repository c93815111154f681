/*
 * Host contract passed to IBugSplat.InitBugSplat: it supplies an AppConfig through InitConfig and
 * callbacks for exception-exit messages, restart and a file-modification check before upload.
 */
using AppService.Component;
using System;
using System.Windows;

namespace AppService
{
    public interface ITSApplication
    {
        AppConfig InitConfig();
        /// <summary>
        /// 出现异常后退出程序时的消息提示
        /// </summary>
        void OnExceptionExitMessage(Exception ex);

        /// <summary>
        /// APP提供重启方法进行重启，建议使用异常捕获等方法进行捕获相应错误后，优先使用退出当前程序、重启程序的方式处理
        /// </summary>
        void OnRestart();
        /// <summary>
        /// 启动程序上传bugsplat之前用来检测是否有文件修改
        /// </summary>
        void OnCheckFilesBeModified();
    }
}
