/*
 * Builds the chat bubble for an audio message: a 280-pixel-wide, 60-pixel-high green rounded card
 * inside a full-width white row whose align attribute is the message's Align. The voice icon and
 * the name swap places depending on the side, so the icon sits on the outer edge of the bubble.
 */
namespace WeChatDataRecover.Helper.ChatSessionSerializer
{
    public class AudioSession : FileSession
    {
        /// <summary>
        /// Icon paths for the two sides, resolved once from baseIconPath in the constructor; they
        /// are protected so subclasses can reuse them.
        /// </summary>
        protected string iconL;
        protected string iconR;
        public AudioSession(string name, string size, string algin) : base(name,size,algin)
        {
            this.iconL = System.IO.Path.Combine(baseIconPath, "voice_left@2x.png");
            this.iconR = System.IO.Path.Combine(baseIconPath, "voice_right@2x.png");
        }

        public override Element GetElement()
        {
            var MainDiv = new DivElement();
            MainDiv.SetStyle("background: rgb(255, 255, 255);width:100%;");
            MainDiv.AddAttribute("align", this.Align);
            // Only the exact string "left" gets the left layout; "right" and any other value, such
            // as "Left" or empty, fall to the mirrored layout.
            if (this.Align == "left")
            {
                DivElement div = new DivElement();
                // The icon column takes 20% (56 px of 280) and the name fills the rest.
                div.SetStyle("display: grid;grid-template-columns: 20% auto;width: 280px;background:rgba(231,250,212,1);border-radius: 10px;height: 60px;");
                DivElement divIcon = new DivElement();
                divIcon.SetStyle("grid-column:1;align-self: center;text-align: left;margin-left: 10px;");
                var img = new ImgElement(this.iconL);
                img.SetStyle("height:50%;");
                img.AddAttribute("align", "center");
                divIcon.AddElement(img);
                div.AddElement(divIcon);
                DivElement divName = new DivElement();
                divName.SetStyle("grid-column:2;text-align: left;align-self: center;");
                divName.Content = Name;
                div.AddElement(divName);
                MainDiv.AddElement(div);
            }
            else
            {
                DivElement div = new DivElement();
                // Mirror of the left grid: the name column comes first, the 20% icon column comes
                // last, and the text is right-aligned.
                div.SetStyle("display: grid;grid-template-columns: auto 20%;width: 280px;background:rgba(231,250,212,1);border-radius: 10px;height: 60px;");
                DivElement divName = new DivElement();
                divName.SetStyle("grid-column:1;text-align: right;align-self: center;");
                divName.Content = Name;
                div.AddElement(divName);
                DivElement divIcon = new DivElement();
                divIcon.SetStyle("grid-column:2;align-self: center;text-align: right;margin-right: 10px;");
                var img = new ImgElement(this.iconR);
                img.SetStyle("height:50%;");
                img.AddAttribute("align", "center");
                divIcon.AddElement(img);
                div.AddElement(divIcon);
                MainDiv.AddElement(div);
            }
            return MainDiv;
        }
    }
}
