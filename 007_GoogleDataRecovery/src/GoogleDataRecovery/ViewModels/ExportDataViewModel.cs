using AppService.Core;
using GoogleDataRecovery.Export;
using TS.UI.Presentations;

namespace GoogleDataRecovery.ViewModels
{
    /// <summary>
    /// Progress of the running WhatsApp export, shown by ExportDialog.
    /// </summary>
    public class ExportDataViewModel : PropertyChangedBase
    {
        public static ExportDataViewModel Instance { get; } = new ExportDataViewModel();

        /// <summary>
        /// The export that StopCommand stops.
        /// </summary>
        public IExportWhatsApp Exporter { get; set; }

        private double _exportProgress;
        /// <summary>
        /// From 0 to 1.
        /// </summary>
        public double ExportProgress
        {
            get { return _exportProgress; }
            set
            {
                _exportProgress = value;
                NotifyOfPropertyChange("ExportProgress");
            }
        }

        private int _exportCount;
        public int ExportCount
        {
            get { return _exportCount; }
            set
            {
                _exportCount = value;
                NotifyOfPropertyChange("ExportCount");
            }
        }

        public RelayCommand StopCommand => new RelayCommand(p => Exporter?.Stop());
    }
}
