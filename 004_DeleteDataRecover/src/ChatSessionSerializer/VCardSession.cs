/*
 * Builds a contact-card bubble: a 280×120px grey grid. Its top row shows the contact icon beside
 * the name and number, and its bottom 30% row shows a caption supplied by the caller. The base
 * class stores the name as Name and the number as Size, so the inherited fields are reused under
 * file-message names.
 */
using System;
using System.IO;

namespace ChatSessionSerializer
{
    public class VCardSession : FileSession
    {
        /// <summary>
        /// Caption text for the bottom row, set once from typeString in the constructor.
        /// </summary>
        string typeStr = String.Empty;
        public VCardSession(string name, string number, string algin, string typeString) : base(name, number, algin)
        {
            typeStr = typeString;
            // Replaces the file icon chosen by the base constructor, which has already run.
            this.Icon = Path.Combine(baseIconPath, "user@2x.png");
        }

        public override Element GetElement()
        {
            var root = new DivElement();
            root.SetStyle("background:rgba(255,255,255,1);width:100%;");
            root.AddAttribute("align", Align, false);
            //容器
            var div = new DivElement();
            div.SetStyle("display: grid; vertical-align:middle; grid-template-rows: auto 30%; width: 280px; height: 120px; background: rgba(242, 242, 242, 1); border-radius: 10px; ");

            var showDiv = new DivElement();
            // The top row is itself a 20%/auto column grid, matching the file bubble's
            // icon-plus-text split.
            showDiv.SetStyle("grid-row:1;" +
                "grid-template-columns: 20% auto;" +
                "display: grid;" +
                "border-bottom: 1px solid rgb(207, 207, 207);");


            var iconDiv = new DivElement();
            iconDiv.SetStyle("grid-column: 1;display: flex;");

            ImgElement imgElement = new ImgElement(this.Icon);
            imgElement.SetStyle("height: 50%;" +
                "align-self: center;" +
                "margin-left: 10px;");

            iconDiv.AddElement(imgElement);
            showDiv.AddElement(iconDiv);

            //Name and Phone
            var namePhoneDiv = new DivElement();
            // A nested grid gives the name and number equal halves. The name aligns to the bottom
            // of its half, so the two lines sit together around the middle.
            namePhoneDiv.SetStyle("grid-column: 2;display: grid;" +
                                        "grid-template-rows: 50% 50%;" +
                                        "text-align: left;" +
                                        "margin-left: 10px;");

            // Name
            
            var namediv = new DivElement();
            namediv.SetStyle("grid-row: 1;height:auto;align-self: end;");
            namediv.Content = this.Name;
            namePhoneDiv.AddElement(namediv);
            

            var phonediv = new DivElement();
            phonediv.SetStyle("grid-row: 2;height:auto");
            phonediv.Content = this.Size;

            namePhoneDiv.AddElement(phonediv);
            showDiv.AddElement(namePhoneDiv);
            div.AddElement(showDiv);

            var userInfoDiv = new DivElement();
            userInfoDiv.SetStyle("grid-row:2;display: flex;margin-left: 10px;align-self: center;");
            userInfoDiv.Content = typeStr;
            div.AddElement(userInfoDiv);
            root.AddElement(div);

            return root;
        }
    }
}
