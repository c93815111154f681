/*
 * Builds the bubble for a voice message as a single-line card: the voice icon sits in the 20% left
 * column with the name beside it, on a grey or green background chosen by side.
 */
namespace WeChatDataRecover.Helper.ChatSessionSerializer
{
    public class YuYinSession : FileSession
    {
        public YuYinSession(string name, string size, string algin) : base(name, size, algin)
        {
            // Icon is set once here; GetElement reads it each time it builds the bubble.
            this.Icon = System.IO.Path.Combine(baseIconPath, "yuyin.png");
        }

        public override Element GetElement()
        {
            var MainDiv = new DivElement();
            MainDiv.SetStyle("background: rgb(255, 255, 255);width:100%;");
            MainDiv.AddAttribute("align", this.Align);
            var div = new DivElement();
            string color = string.Empty;
            // The comparison is exact and case-sensitive, so "Right" matches neither branch and
            // gets no background.
            if (this.Align == "left")
            {
                color = "background: #F2F2F2";
            }
            else if (this.Align == "right")
            {
                color = "background: #E7FAD4";
            }
            div.SetStyle($"display: grid;grid-template-columns: 20% auto; width: 280px;{color}; border-radius: 10px;");
            var divIcon = new DivElement();
            divIcon.SetStyle($"grid-column:1;height:100%;display: flex;");
            var img = new ImgElement(this.Icon);
            img.SetStyle("margin: auto;vertical-align:middle;height:50%;");
            img.AddAttribute("align", "center");
            divIcon.AddElement(img);
            div.AddElement(divIcon);

            var divContent = new DivElement();
            // A single text row without a fixed height, so the card grows to fit the one-line name
            // plus its 10 px margins.
            divContent.SetStyle("grid-column:2; display: grid; margin: 10px;");
            var fileName = new DivElement();
            fileName.SetStyle("grid-row:1;text-align: left;overflow : hidden;text-overflow: ellipsis;-webkit-line-clamp: 1;-webkit-box-orient: vertical;height: fit-content;white-space: nowrap;");
            fileName.Content = this.Name;
            // Adds an align attribute of center to the name div alongside the left text-align in
            // its style.
            fileName.AddAttribute("align", "center");
            divContent.AddElement(fileName);
            div.AddElement(divContent);

            MainDiv.AddElement(div);
            return MainDiv;
        }
    }
}
