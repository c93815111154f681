/*
 * Builds the HTML bubble for a voice message on top of the file-message base. It reuses the base
 * class's Name and Align but swaps in a pair of left- and right-facing voice icons. GetElement
 * wraps everything in a full-width white row whose align attribute carries Align. Inside is a
 * fixed 280px by 60px green grid with two cells, the icon and Name. The branch on Align only
 * mirrors the cell order and the icon, and the bubble shows only Name.
 */
using System.IO;

namespace ChatSessionSerializer
{
    public class AudioSession : FileSession
    {
        /// <summary>
        /// Icon path used when Align is "left". It is built from baseIconPath, which the base
        /// constructor has already filled in by the time this constructor body runs.
        /// </summary>
        protected string iconL;
        protected string iconR;
        public AudioSession(string name, string size, string algin) : base(name, size, algin)
        {
            iconL = Path.Combine(baseIconPath, "voice_left@2x.png");
            iconR = Path.Combine(baseIconPath, "voice_right@2x.png");
        }
        public override Element GetElement()
        {
            var root = new DivElement();
            root.SetStyle("background: rgb(255, 255, 255);width:100%;");
            root.AddAttribute("align", Align, false);

            // Only the exact string "left" takes this branch. "right", null or any other value
            // falls through to the mirrored layout with the right-facing icon.
            if (Align == "left")
            {
                var div = new DivElement();
                // 20% of the 280px width (56px) goes to the icon column and the rest to the text.
                div.SetStyle("display: grid;" +
                    "grid-template-columns: 20% auto;" +
                    "width: 280px;" +
                    "background:rgba(231,250,212,1);" +
                    "border-radius: 10px;" +
                    "height: 60px;");


                //语音图标
                var graphicsDiv = new DivElement();
                graphicsDiv.SetStyle("grid-column:1;align-self: center;" +
                                        "text-align: left;" +
                                        "margin-left: 10px;");

                ImgElement imgElement = new ImgElement(iconL);
                imgElement.SetStyle("height:50%;");
                imgElement.AddAttribute("align", "center", false);

                graphicsDiv.AddElement(imgElement);
                div.AddElement(graphicsDiv);
                //语音内容
                var nameandsizeDiv = new DivElement();
                nameandsizeDiv.SetStyle("grid-column:2;text-align: left;align-self: center;");
                nameandsizeDiv.Content = Name;

                div.AddElement(nameandsizeDiv);
                root.AddElement(div);
            }
            else
            {
                var div = new DivElement();

                // Mirror of the left layout: the text comes first and the icon sits in the last
                // 20% column.
                div.SetStyle("display: grid;" +
                    "grid-template-columns: auto 20%;" +
                    "width: 280px;" +
                    "background:rgba(231,250,212,1);" +
                    "border-radius: 10px;" +
                    "height: 60px;");

                //语音内容
                var nameandsizeDiv = new DivElement();
                nameandsizeDiv.SetStyle("grid-column:1;text-align: right;align-self: center;");
                nameandsizeDiv.Content = Name;
                div.AddElement(nameandsizeDiv);
                //语音图标
                var graphicsDiv = new DivElement();
                graphicsDiv.SetStyle("grid-column:2;align-self: center;" +
                                        "text-align: right;" +
                                        "margin-right: 10px;");


                ImgElement imgElement = new ImgElement(iconR);
                imgElement.SetStyle("height:50%;");
                imgElement.AddAttribute("align", "center", false);
                graphicsDiv.AddElement(imgElement);
                div.AddElement(graphicsDiv);

                root.AddElement(div);
            }

            return root;
        }
    }
}
