/*
 * Defines an exporter contract: Export receives a target folder, chat sessions and files keyed by
 * AttactmentType, Stop is offered alongside it, and two events carry a progress double and a file
 * count.
 */
using System.Collections.Generic;
using WhatsAppDataAnalyer;

namespace GoogleDataRecovery.Export
{
    public delegate void ExportProgress(double progress);

    public delegate void ExportFilesChange(int fileCount);

    public interface IChatElementEx
    {
        ElementEx GetElement();
    }

    public interface IExportWhatsApp
    {
        void Export(string targetFolder, List<Chatsession> chatsessions, Dictionary<AttactmentType, List<string>> files);

        void Stop();

        event ExportProgress ExportProgressEvent;

        event ExportFilesChange ExportFilesChangeEvent;
    }
}
