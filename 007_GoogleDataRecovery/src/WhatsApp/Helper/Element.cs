/*
 * Defines a small HTML tree in which Element holds a tag name, attributes, raw content and
 * children, and ToString renders it recursively. The subclasses only fix the tag name, and
 * ImgElement also sets src. The session classes build their markup from these nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace WhatsApp.Helper
{
    public class Element
    {
        public string Name { get; set; }
        public string Content { get; set; }
        public Element Parent { get; set; }
        public List<Attribute> Attributes { get; set; }
        public List<Element> Elements { get; set; }
        public Element()
        {
            Attributes = new List<Attribute>();
            Elements = new List<Element>();
        }
        public Element(string name)
        {
            Name = name;
            Attributes = new List<Attribute>();
            Elements = new List<Element>();
        }
        public void SetId(string value) => AddAttribute("id", value);
        public void SetStyle(string value) => AddAttribute("style", value);
        public void SetIlass(string value) => AddAttribute("class", value);
        /// <summary>
        /// Unless allowDuplicate is set, an existing key (compared case-sensitively) has its value
        /// replaced, so calling SetStyle twice keeps only the second style.
        /// </summary>
        public void AddAttribute(string key, string value, bool allowDuplicate = false)
        {
            if (allowDuplicate)
            {
                Attributes.Add(new Attribute() { Name = key, Value = value });
                return;
            }
            Attribute temp = Attributes.Find(p => p.Name == key);
            if (temp == null)
            {
                Attributes.Add(new Attribute() { Name = key, Value = value });
            }
            else
            {
                temp.Value = value;
            }
        }
        public void AddElement(Element child)
        {
            // Contains uses reference equality, so adding the same node twice is ignored. Callers
            // that use Elements.Add directly skip both this check and the Parent link.
            if (!Elements.Contains(child))
            {
                child.Parent = this;
                Elements.Add(child);
            }
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<" + Name);
            foreach (Attribute attribute in Attributes)
            {
                // Attribute values are HTML-encoded here, but Content below is written as is, so
                // callers must encode text themselves.
                sb.Append(" " + attribute.Name + "=\"" + System.Net.WebUtility.HtmlEncode(attribute.Value) + "\"");
            }
            sb.Append(">");
            sb.Append(Content);
            sb.AppendLine();
            // Children render recursively in insertion order, each followed by a line break.
            foreach (Element element in Elements)
            {
                sb.Append(element.ToString());
                sb.AppendLine();
            }
            sb.Append("</" + Name + ">");
            return sb.ToString();
        }
    }
    public class DivElement : Element
    {
        public DivElement() : base() => Name = "div";
    }
    public class SpanElement : Element
    {
        public SpanElement()
        {
            Name = "span";
        }
    }
    public class ULElement : Element
    {
        public ULElement()
        {
            Name = "ul";
        }
    }
    public class ImgElement : Element
    {
        /// <summary>
        /// The src path is stored as an attribute and is therefore HTML-encoded on output.
        /// </summary>
        public ImgElement(string src)
        {
            Name = "img";
            AddAttribute("src", src);
        }
    }
}
