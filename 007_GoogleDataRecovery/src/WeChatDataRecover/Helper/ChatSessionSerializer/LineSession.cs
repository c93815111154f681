/*
 * Builds the bubble for a shared link: a grey rounded card with the title on top and the link text
 * below it. A link icon sits in the bottom corner, wrapped in an anchor whose href is the type
 * string given to the constructor.
 */
namespace WeChatDataRecover.Helper.ChatSessionSerializer
{
    public class LineSession : FileSession
    {
        private string typeStr = string.Empty;
        /// <summary>
        /// title is passed into the base class's size slot and comes back as Size, which GetElement
        /// shows as the link body.
        /// </summary>
        public LineSession(string name, string title, string algin, string typeString) : base(name, title, algin)
        {
            typeStr = typeString;
            this.Icon = System.IO.Path.Combine(baseIconPath, "lianjie.png");
        }

        public override Element GetElement()
        {
            DivElement MainDiv = new DivElement();
            MainDiv.SetStyle($"background:rgba(255,255,255,1);width:100%;");
            MainDiv.AddAttribute("align", this.Align);
            DivElement div = new DivElement();
            div.SetStyle($"display:grid; grid-template-rows: 10% 90% 30; grid-template-columns: 97% 30;background: rgba(242, 242, 242, 1); border-radius: 10px; ");
            DivElement div_titleName = new DivElement();
            div_titleName.SetStyle($"grid-row:1; grid-column:1;display:grid;text-align: left;margin-left: 10px;");
            div_titleName.Content = Name;
            div.AddElement(div_titleName);
            DivElement div_linkContent = new DivElement();
            // Breaks long unbroken strings such as URLs at any character, so the card keeps its
            // width.
            div_linkContent.SetStyle($"grid-row:2; grid-column:1;display:grid;text-align: left;margin-left: 10px;word-break: break-all;word-wrap: break-word;height: auto;overflow: overlay;");
            div_linkContent.Content = Size;
            div.AddElement(div_linkContent);
            DivElement div_btn = new DivElement();
            div_btn.SetStyle("grid-row:3; grid-column:2;display: grid;");
            var aJump = new Element("a");
            // typeStr is used as the href exactly as passed.
            aJump.AddAttribute("href", typeStr);
            ImgElement img = new ImgElement(Icon);
            img.SetStyle("align-self: center;");
            img.AddAttribute("align", "center");
            aJump.AddElement(img);
            div_btn.AddElement(aJump);
            div.AddElement(div_btn);
            MainDiv.AddElement(div);
            return MainDiv;
        }
    }
}
