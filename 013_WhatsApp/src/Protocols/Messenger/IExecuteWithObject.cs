/*
 * Untyped action contract: exposes a target, runs with an object and can be marked for deletion.
 */
namespace WhatsApp.Protocols.Messenger
{
    public interface IExecuteWithObject
    {
        object Target
        {
            get;
        }

        void ExecuteWithObject(object parameter);

        void MarkForDeletion();
    }
}
