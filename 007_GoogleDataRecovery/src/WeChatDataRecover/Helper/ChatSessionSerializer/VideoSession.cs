/*
 * Builds the bubble for a video file: the video icon sits on the left in a 20% column, with the
 * file name and size stacked on the right, in a 280-pixel card coloured by side.
 */
namespace WeChatDataRecover.Helper.ChatSessionSerializer
{
    public class VideoSession : FileSession
    {
        public VideoSession(string name, string size, string algin) : base(name, size, algin)
        {
            this.Icon = System.IO.Path.Combine(baseIconPath, "video@2x.png");
        }

        public override Element GetElement()
        {
            var MainDiv = new DivElement();
            MainDiv.SetStyle("background: rgb(255, 255, 255);width:100%;");
            MainDiv.AddAttribute("align", this.Align);
            var div = new DivElement();
            string color = string.Empty;
            // Only the exact strings "left" and "right" set a background; other values leave the
            // card uncoloured.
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
            // A fixed 53 px height split 50/50 gives each line about 26 px, and fileName clips to
            // one line, so a long name cannot push the size line down.
            divContent.SetStyle("grid-column:2; display: grid;grid-template-rows: 50% 50%; height:53px;margin: 10px;");
            var fileName = new DivElement();
            fileName.SetStyle("grid-row:1;text-align: left;overflow : hidden;text-overflow: ellipsis;-webkit-line-clamp: 1;-webkit-box-orient: vertical;height: fit-content;white-space: nowrap;");
            // The name is cut to one line with an ellipsis when it is wider than the column.
            fileName.Content = Name;
            divContent.AddElement(fileName);
            var fileSize = new DivElement();
            fileSize.SetStyle("grid-row:2; text-align: left;");
            fileSize.Content = Size;
            divContent.AddElement(fileSize);
            div.AddElement(divContent);

            MainDiv.AddElement(div);
            return MainDiv;
        }
    }
}
