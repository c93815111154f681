/*
 * Sends device reports through the IGAManager taken from IoC. One report gives the device's root
 * state under the feature module that asked; the other goes under DeviceIdentifErrors with the
 * caller's action string. Each report carries the device's maker, model, Android version, Pid and
 * Vid as numbered labels.
 */
using AndroidProc;
using AppService.Component;
using AppService.Core;
using System.Collections.Generic;
using UltData_Android.Functions.DeleteDataRecover.Models;
using UltData_Android.GA;

namespace UltData_Android.GA
{
    public class CommonGA
    {

        /// <summary>
        /// GA统计 手机Root状态
        /// </summary>
        public static void SendRoot(Function module, DeviceBaseInfo device)
        {
            // With no device, nothing is sent.
            if (device == null)
            {
                return;
            }
            AdbService dv = new AdbService(device);
            bool isRoot = false;
            // result is the call's error code; isRoot is read only when the code is SUCCESS.
            var result = dv.IsRootDevice(out isRoot);
            IGAManager ga = IoC.Get<IGAManager>();
            // Modules other than the four listed keep the action "null".
            string label1 = "null";
            // OSVersion is appended directly, so "10" gives "Android10".
            string label3 = "Android" + device.OSVersion;
            string label4 = result.ToString();
            
            switch (module)
            {
                case Function.LostData:
                    label1 = "Root_LostData";
                    break;
                case Function.WhatsApp:
                    label1 = "Root_WhatsApp";
                    break;
                case Function.WAB:
                    label1 = "Root_WAB";
                    break;
                case Function.WeChat:
                    label1 = "Root_WeChat";
                    break;
            }
            // On success label4 becomes "Root" or "NoRoot"; otherwise it keeps the error code's
            // name as its text.
            if (result == AdbSdkError.SUCCESS)
            {
                label4 = isRoot ? "Root" : "NoRoot";
            }

            string value = device.Manufacture + "_" + device.Model + "_" + label3 + "_" + label4 + "_" + device.Pid + "_" + device.Vid;
            // Category "Root", the action from the module, and six labels in the order maker,
            // model, version, root state, Pid, Vid.
            ga.SendMultiLabelGAReportAsyn("Root", label1, new Dictionary<string, string>()
            {
                { "Label1",device.Manufacture},
                { "Label2",device.Model },
                { "Label3",label3 },
                { "Label4",label4 },
                { "Label5",device.Pid },
                { "Label6",device.Vid }
            });
        }

        /// <summary>
        /// GA 设备识别
        /// </summary>
        public static void SendDeviceIdentifErrors(string ac,DeviceBaseInfo device)
        {
            IGAManager ga = IoC.Get<IGAManager>();
            string label3 = "Android" + device.OSVersion;
            
            string value = device.Manufacture + "_" + device.Model + "_" + label3 + "_" + device.Pid + "_" + device.Vid+"_"+device.Serial+"_"+device.Status.ToString();

            // The action is the caller's ac string; the seven labels add Serial and the name of
            // Status to the other device fields.
            ga.SendMultiLabelGAReportAsyn("DeviceIdentifErrors", ac, new Dictionary<string, string>()
            {
                { "Label1",device.Manufacture},
                { "Label2",device.Model },
                { "Label3",label3 },
                { "Label4",device.Pid },
                { "Label5",device.Vid },
                { "Label6",device.Serial },
                { "Label7",device.Status.ToString()}
            });
        }
    }
}
