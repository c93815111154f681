using System.Collections.Generic;
using System.ComponentModel.Composition;
using AppService.Component;
using AppService.Core;
using Xunit;

namespace Tests.AppService
{
    /// <summary>
    /// MEF export, so IoC.Initialize over this assembly finds it. It records the site passed to
    /// Init.
    /// </summary>
    [Export(typeof(IGAManager))]
    public class RecordingGAManager : IGAManager
    {
        public string Site;
        public void Init(string op_id, string product_name, string product_version, string site) { Site = site; }
        public void AsynSendGAReport(string category, string action, string label = "") { }
        public void SendMultiLabelGAReportAsyn(string category, string action, Dictionary<string, string> labels) { }
        public int SendCoreFuncMultiLabelGAReportAsyn(string category, string action, Dictionary<string, string> labels, string coreFunc = "") { return 0; }
        public void SyncSendGAReport(string category, string action, string label = "") { }
        public void SetGATrialState(bool isTrial, string acount, int pid) { }
        public void Disposed() { }
        public string GetDimension() { return null; }
    }

    public interface IDevices { }

    public class Devices : IDevices { }

    public class IoCTests
    {
        [Fact]
        public void HandsOutOneSharedExportAndTheRegisteredInstance()
        {
            IoC.Initialize(new[] { typeof(IoCTests).Assembly });
            var devices = new Devices();
            IoC.Register<IDevices>(devices);

            IoC.Get<IGAManager>().Init("id", "product", "1.0", "net");

            // This passes only if Get hands out one shared instance: a new export on each call
            // would have Site null.
            Assert.Equal("net", ((RecordingGAManager)IoC.Get<IGAManager>()).Site);
            Assert.Same(devices, IoC.Get<IDevices>());
        }
    }
}
