/*
 * Builds the HTML bubble for a file attachment and serves as the base for audio, location, contact
 * and video messages. The constructor resolves the icons folder under the application's base
 * directory and picks the default file icon. Subclass constructors run after it and replace Icon
 * or add their own icons. GetElement emits a full-width white row aligned by Align, holding a
 * 280px two-column grid with the icon on the left and Name over Size on the right.
 */
using System;
using System.IO;

namespace ChatSessionSerializer
{
    public class FileSession : IChatElement
    {
        public string Name { get; set; }
        public string Size { get; set; }
        public string Align { get; set; }

        protected string baseIconPath ;
        protected string Icon;
        public FileSession(string name, string size, string align)
        {
            baseIconPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "icons");
            Name = name;
            Size = size;
            Align = align;
            Icon = Path.Combine(baseIconPath, "file@2x.png");
        }

        public virtual Element GetElement()
        {
            var root = new DivElement();
            root.SetStyle("background: rgb(255, 255, 255);width:100%;");
            root.AddAttribute("align", Align, false);

            var div = new DivElement();
            string colorString = String.Empty;
            // "left" gets a grey background and "right" a green one. Any other Align leaves
            // colorString empty, so the bubble has no background colour.
            if (Align == "left")
            {
                colorString = "background: #F2F2F2";
            }
            else if (Align == "right")
            {
                colorString = "background: #E7FAD4";
            }
            div.SetStyle("display: grid;grid-template-columns: 20% auto; " +
                "width: 280px;" + colorString + "; border-radius: 10px;");

            //File Icon
            var graphicsDiv = new DivElement();
            graphicsDiv.SetStyle("grid-column:1;height:100%;display: flex;");
            var filePathEle = new ImgElement(Icon);
            filePathEle.SetStyle("margin: auto;vertical-align:middle;height:50%;");
            filePathEle.AddAttribute("align", "center", false);
            graphicsDiv.AddElement(filePathEle);
            div.AddElement(graphicsDiv);
            //File name and size
            var nameandsizeDiv = new DivElement();
            nameandsizeDiv.SetStyle("grid-column:2; " +
                "display: grid;grid-template-rows: 50% 50%; height:53px;" +
                "margin: 10px;");

            var namediv = new DivElement();
            // The name is kept to one line and clipped with an ellipsis, so a long file name
            // doesn't widen the bubble or push past the 53px text area.
            namediv.SetStyle("grid-row:1;" +
                "text-align: left;" +
                "overflow : hidden;" +
                "text-overflow: ellipsis;" +
                "-webkit-line-clamp: 1;" +
                "-webkit-box-orient: vertical;" +
                "height: fit-content;" +
                "white-space: nowrap;");
            namediv.Content = Name;
            nameandsizeDiv.AddElement(namediv);

            var sizediv = new DivElement();

            sizediv.SetStyle("grid-row:2; text-align: left;");
            sizediv.Content = this.Size;
            nameandsizeDiv.AddElement(sizediv);

            div.AddElement(nameandsizeDiv);
            root.AddElement(div);
            return root;
        }
    }
}
