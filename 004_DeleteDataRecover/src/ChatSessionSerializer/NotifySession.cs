/*
 * Renders a system notice as a centred paragraph of the inherited Text, without the base class's
 * colour styling or word-wrap rules.
 */
namespace ChatSessionSerializer
{
    /// <summary>
    /// 通知记录
    /// </summary>
    public class NotifySession : TextSession
    {

        public override Element GetElement()
        {
            var root = new DivElement();
            root.SetStyle("text-align: center;margin:20px;");

            //内容
            var text = new Element("p");
            text.Content = this.Text;

            root.Elements.Add(text);
            return root;
        }
    }
}
