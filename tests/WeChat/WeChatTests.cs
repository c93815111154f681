using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using AndroidProc;
using WeChatDataRecover.Helper;
using WeChatDataRecover.Helper.ChatSessionSerializer;
using WeChatDataRecover.ViewModels;
using Xunit;

namespace Tests.WeChat
{
    public class WeChatTests
    {
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic;

        // The start page's choice of backup approach by maker, model and Android version (false:
        // refused); the device stand-in answers no HarmonyOS and no MIUI region.
        [Theory]
        [InlineData("samsung", "SM-S901", "12", 0, false, "Notsupport")]
        [InlineData("samsung", "SM-G973", "11.0", 0, true, "Downgrade")]
        [InlineData("samsung", "SM-G973", "1", 1, true, "Notsupport")]
        [InlineData("OPPO", "OPPO R11", "9", 0, false, "Notsupport")]
        [InlineData("HUAWEI", "P30", "10", 0, true, "Old")]
        [InlineData("HUAWEI", "P40", "11", 0, true, "Downgrade")]
        [InlineData("Xiaomi", "Mi 11", "12", 0, true, "Notsupport")]
        [InlineData("vivo", "X60", "11", 0, true, "Downgrade")]
        public void StartScanPicksTheApproachByMakerAndOs(string maker, string model, string version, int versionResult,
            bool supported, string expected)
        {
            var vm = new WeChatStartViewModel();
            var device = new DeviceBaseInfo { Manufacture = maker, Model = model, Serial = "S1" };
            typeof(WeChatStartViewModel).GetField("device", Any).SetValue(vm, device);
            typeof(ViewModelBase).GetField("_adbService", Any).SetValue(null, new AdbService(device));

            object result = typeof(WeChatStartViewModel).GetMethod("ChooseProgrammeType", Any).Invoke(vm, new object[] { version, versionResult });

            Assert.Equal(supported, (bool)result);
            if (supported)
                Assert.Equal(expected, typeof(WeChatStartViewModel).GetField("wechatProgrammeType", Any).GetValue(vm).ToString());
        }

        // The downgrade page's decrypt flag: the phone's major Android version is 10 or higher, as
        // in the vanilla flow; a failed version query gives false.
        [Theory]
        [InlineData("11.0.1", 0, true)]
        [InlineData("10", 0, true)]
        [InlineData("9", 0, false)]
        [InlineData("12", 1, false)]
        public void DowngradeDecryptFlagFollowsAndroidVersion(string version, int versionResult, bool expected)
        {
            object result = typeof(DowngradeWechatBackupViewModel).GetMethod("IsAndroidTenOrAbove", Any)
                .Invoke(new DowngradeWechatBackupViewModel(), new object[] { version, versionResult });

            Assert.Equal(expected, (bool)result);
        }

        // The red-packet bubble of the messages' HTML export (text and location bubbles carry WPF
        // brushes and do not run here).
        [Fact]
        public void RedPacketMessageExportsAsHtmlCard()
        {
            var body = new Body();
            body.AddElement(new RedPackSession("Best wishes", "Red packet", "right", "Personal red packet").GetElement());

            string html = new Document { HtmlBody = body }.ToString();

            Assert.StartsWith("<!doctype html>", html);
            Assert.Contains("align=\"right\"", html);
            Assert.Contains(">Best wishes", html);
            Assert.Contains(">Red packet", html);
            Assert.Contains(">Personal red packet", html);
            Assert.Contains("hongbao.png", html);
        }

        // A forced folder removal whose shell writes many error lines (many locked files) still
        // returns. The shell is a stand-in cmd.exe put first on the path.
        [Fact]
        public void ForcedRemovalReturnsWhenTheShellWritesManyErrorLines()
        {
            string dir = Path.Combine(Path.GetTempPath(), "wechat_cmd_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string shell = Path.Combine(dir, "cmd.exe");
            File.WriteAllText(shell, "#!/bin/sh\nread line\nyes 'Access is denied.' | head -n 20000 >&2\necho done\n");
            Process.Start("chmod", "+x " + shell).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", dir + Path.PathSeparator + path);
            try
            {
                string output = null;
                var run = Task.Run(() => FileHelper.RunCmd("rmdir /s/q \"D:\\Android_WeChat\"", out output));

                Assert.True(run.Wait(TimeSpan.FromSeconds(30)));
                Assert.Contains("done", output);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                Directory.Delete(dir, true);
            }
        }
    }
}
