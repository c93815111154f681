#region

using AccountCommon.Models;
using AccountCommon.ViewModels;
using AndroidAgent;
using AndroidAgent.AgentTypes;
using AndroidAgent.Messaging;
using AndroidProc;
using AppService.InvokeControl;
using AppService.IoCs;
using AppService.Messenger;
using AppService.Ui.All;
using AppService.Ui.Base;
using AppService.Ui.Dispatcher;
using AppService.UserLoging;
using Commons;
using DataRecovery;
using DataRecovery.Helper.PhoneDb;
using DeleteDataRecover.Models;
using DeleteDataRecover.Properties;
using DeleteDataRecover.RealizeEntity;
using InterfaceTip;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using RegisterAndLog;
using RegisterAndLog.ConfirmRegister;

using System.Management;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DeleteDataRecover.Command;
using DeleteDataRecover.Manager;
using DeleteDataRecover.Message;
using Microsoft.CSharp.RuntimeBinder;

using Themes;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

#endregion
namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
    }
}
