/*
 * Builds the bubble for a money transfer: a 280 by 120 pixel grey card. Its upper row holds the
 * transfer icon, the name and the amount, and its lower row, 30% or 36 px high, holds the type
 * string passed in. The outer full-width row carries Align as its align attribute, which places
 * the card left or right.
 */
namespace WeChatDataRecover.Helper.ChatSessionSerializer
{
    public class MoneySession : FileSession
    {
        private string typeStr = string.Empty;
        /// <summary>
        /// title lands in the base class's size slot and is read back as Size for the second text
        /// line.
        /// </summary>
        public MoneySession(string name, string title, string algin,string typeString) : base(name, title, algin)
        {
            typeStr = typeString;
            this.Icon = System.IO.Path.Combine(baseIconPath, "zhuan.png");
        }

        public override Element GetElement()
        {
            DivElement MainDiv = new DivElement();
            MainDiv.SetStyle($"background:rgba(255,255,255,1);width:100%;");
            MainDiv.AddAttribute("align", this.Align);
            DivElement div = new DivElement();
            div.SetStyle($"display: grid; vertical-align:middle; grid-template-rows: auto 30%; width: 280px; height: 120px; background: rgba(242, 242, 242, 1); border-radius: 10px; ");
            DivElement div_up = new DivElement();
            // The icon column is 30% of the card width, 84 px of 280; the text column takes the
            // rest.
            div_up.SetStyle($"grid-row:1;grid-template-columns: 30% auto;display: grid;border-bottom: 1px solid rgb(207, 207, 207);");
            DivElement div_icon = new DivElement();
            div_icon.SetStyle($"grid-column: 1;display: flex;");
            ImgElement img = new ImgElement(Icon);
            img.SetStyle($"height: 50%;align-self: center;margin-left: 10px;");
            div_icon.AddElement(img);
            div_up.AddElement(div_icon);
            DivElement div_text = new DivElement();
            // Two equal rows: the name is aligned to the bottom of the first and Size starts at
            // the top of the second, so the two lines meet in the middle.
            div_text.SetStyle($"grid-column: 2;display: grid;grid-template-rows: 50% 50%;text-align: left;margin-left: 10px;");
            DivElement div_up_names = new DivElement();
            div_up_names.SetStyle($"grid-row: 1;height:auto;align-self: end;");
            div_up_names.Content = Name;
            div_text.AddElement(div_up_names);
            DivElement div_up_price = new DivElement();
            div_up_price.SetStyle($"grid-row: 2;height:auto");
            div_up_price.Content = Size;
            div_text.AddElement(div_up_price);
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
