/*
 * GA report contract: Init takes an id, product name and version; reports carry category, action
 * and optional label, sent async or sync.
 */
namespace AppService.Component
{
    public interface IGAManager
    {
        void Init(string op_id, string product_name, string product_version);
        void AsynSendGAReport(string category, string action, string label = "");
        void SyncSendGAReport(string category, string action, string label = "");
        void SetGATrialState(bool isTrial);
        void Disposed();
    }
}
