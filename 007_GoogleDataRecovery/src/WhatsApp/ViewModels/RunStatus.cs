/*
 * Run states: None 0, Running 1, Success 2, Fail 3.
 */
namespace WhatsApp.ViewModels
{
    public enum RunStatus
    {
        None,
        Running,
        Success,
        Fail
    }
}
