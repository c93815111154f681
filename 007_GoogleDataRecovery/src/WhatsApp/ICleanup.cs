/*
 * Single-method contract for releasing an object's resources.
 */
namespace WhatsApp
{
    public interface ICleanup
    {
        //清理函数接口； 如果类实现该接口，则需要在WindowCleanup函数清理对象资源
        void Cleanup();

    }
}
