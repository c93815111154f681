/*
 * Builds the bubble for a shared location: a 280 by 150 pixel green rounded card. Its top row, 20%
 * or 30 px of the 150, holds the location name above a divider, and the remaining row holds a
 * centered location icon.
 */
namespace WeChatDataRecover.Helper.ChatSessionSerializer
{
    public class LocationSession : FileSession
    {
        /// <summary>
        /// location becomes Name and is shown; locationMap goes into the base class's size slot.
        /// </summary>
        public LocationSession(string location, string locationMap, string algin) : base(location, locationMap, algin)
        {
            Icon = System.IO.Path.Combine(baseIconPath, "position@2x.png");
        }
        public override Element GetElement()
        {
            DivElement MainDiv = new DivElement();
            MainDiv.SetStyle("background: rgb(255, 255, 255);width:100%;");
            MainDiv.AddAttribute("align", this.Align);
            var MainElement = new DivElement();
            MainElement.SetStyle("display: grid;grid-template-rows: 20% auto; width: 280px;height:150px;background:rgba(231,250,212,1); border-radius: 10px;");
            DivElement LocDiv = new DivElement();
            LocDiv.SetStyle("grid-row:1;display: flex;border-bottom: 1px solid rgb(207, 207, 207);");
            var LocName = new Element("p");
            LocName.SetStyle("font-size:12px");
            LocName.Content = Name;
            LocDiv.AddElement(LocName);
            var LocDesc = new Element("p");
            LocDesc.SetStyle("font-size:11px");
            // The second paragraph is always empty, so the top row shows only the name.
            LocDesc.Content = "";
            LocDiv.AddElement(LocDesc);
            MainElement.AddElement(LocDiv);
            DivElement LocBtnDiv = new DivElement();
            LocBtnDiv.SetStyle("grid-row:2;display: flex;");
            var IconImg = new ImgElement(Icon);
            // Auto margins in the flex row center the icon both ways.
            IconImg.SetStyle("margin: auto;vertical-align:middle;");
            IconImg.AddAttribute("align", "center");
            LocBtnDiv.AddElement(IconImg);
            MainElement.AddElement(LocBtnDiv);
            MainDiv.AddElement(MainElement);
            return MainDiv;
        }
    }
}
