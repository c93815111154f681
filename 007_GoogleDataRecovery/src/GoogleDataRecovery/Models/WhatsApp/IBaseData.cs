/*
 * Minimal selectable item: a read-only name and a settable selection flag.
 */
namespace GoogleDataRecovery.Models.WhatsApp
{
    public interface IBaseData
    {
        bool IsSelected { get; set; }
        string Name { get; }
    }
}
