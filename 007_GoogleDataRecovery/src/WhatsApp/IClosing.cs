/*
 * Window-closing hook that returns a bool decision.
 */
namespace WhatsApp
{
    public interface IClosing
    {
        //关闭窗体判断
        bool OnWindowClosing();

    }
}
