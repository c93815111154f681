/*
 * Builds the bubble for a shared contact card: a 280 by 120 pixel grey card with the user icon
 * beside the contact name and number, above a caption row showing the type string. It has the same
 * structure as the money and red-packet bubbles except for a narrower icon column.
 */
namespace WeChatDataRecover.Helper.ChatSessionSerializer
{
    public class VCardSession : FileSession
    {
        private string typeStr = string.Empty;
        /// <summary>
        /// number is handed to the base class as its size value and read back as Size for the
        /// second line.
        /// </summary>
        public VCardSession(string name, string number, string algin,string typeString) : base(name, number, algin)
        {
            typeStr = typeString;
            Icon = System.IO.Path.Combine(baseIconPath, "user@2x.png");
        }

        public override Element GetElement()
        {
            DivElement MainDiv = new DivElement();
            MainDiv.SetStyle($"background:rgba(255,255,255,1);width:100%;");
            MainDiv.AddAttribute("align", this.Align);
            DivElement div = new DivElement();
            div.SetStyle($"display: grid; vertical-align:middle; grid-template-rows: auto 30%; width: 280px; height: 120px; background: rgba(242, 242, 242, 1); border-radius: 10px; ");
            DivElement div_up = new DivElement();
            // The icon column is 20% (56 px of 280), narrower than the 30% used by the payment
            // bubbles.
            div_up.SetStyle($"grid-row:1;grid-template-columns: 20% auto;display: grid;border-bottom: 1px solid rgb(207, 207, 207);");
            DivElement div_icon = new DivElement();
            div_icon.SetStyle($"grid-column: 1;display: flex;");
            ImgElement img = new ImgElement(Icon);
            img.SetStyle($"height: 50%;align-self: center;margin-left: 10px;");
            div_icon.AddElement(img);
            div_up.AddElement(div_icon);
            DivElement div_text = new DivElement();
            div_text.SetStyle($"grid-column: 2;display: grid;grid-template-rows: 50% 50%;text-align: left;margin-left: 10px;");
            DivElement div_up_names = new DivElement();
            div_up_names.SetStyle($"grid-row: 1;height:auto;align-self: end;");
            div_up_names.Content = Name;
            div_text.AddElement(div_up_names);
            DivElement div_up_number = new DivElement();
            div_up_number.SetStyle($"grid-row: 2;height:auto");
            // The number sits in the lower half of the text grid, right under the name, which is
            // pinned to the bottom of the upper half.
            div_up_number.Content = Size;
            div_text.AddElement(div_up_number);
            div_up.AddElement(div_text);
            div.AddElement(div_up);
            DivElement div_btn = new DivElement();
            div_btn.SetStyle("grid-row:2;display: flex;margin-left: 10px;align-self: center;");
            div_btn.Content = typeStr;
            div.AddElement(div_btn);
            MainDiv.AddElement(div);
            return MainDiv;
        }
    }
}
