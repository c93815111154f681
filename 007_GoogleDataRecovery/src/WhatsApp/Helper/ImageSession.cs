/*
 * Renders an image message as an img tag capped at 40% of its container.
 */
namespace WhatsApp.Helper
{
    public class ImageSession : IChatElement
    {
        public ImageSession(string imgPath)
        {
            Path = "file:///" + imgPath;
        }
        public string Path
        {
            get; set;
        }
        public Element GetElement()
        {
            DivElement divElement = new DivElement();
            divElement.SetStyle("background: rgb(255, 255, 255);");
            ImgElement imgElement = new ImgElement(Path);
            imgElement.SetStyle("max-width: 40%;max-height: 40%;");
            divElement.AddElement(imgElement);
            return divElement;
        }
    }
}
