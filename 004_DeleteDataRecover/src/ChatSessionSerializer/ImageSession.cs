/*
 * Shows a local picture as an img capped at 40% of its container.
 */
namespace ChatSessionSerializer
{
    public class ImageSession : IChatElement
    {
        public ImageSession(string imgPath)
        {
            Path = "file:///" + imgPath;
        }

        public string Path { get; set; }

        public Element GetElement()
        {
            var root = new DivElement();
            root.SetStyle("background: rgb(255, 255, 255);");
            //内容
            var img = new ImgElement(this.Path);
            img.SetStyle("max-width: 40%;max-height: 40%;");

            root.AddElement(img);

            return root;
        }
    }
}
