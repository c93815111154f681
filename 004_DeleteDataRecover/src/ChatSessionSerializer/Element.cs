/*
 * A minimal HTML object model: Element keeps a tag name, text Content, an attribute list and child
 * elements, and ToString turns the tree into markup recursively. The Set helpers and AddAttribute
 * keep one attribute per name unless duplicates are requested, and AddElement links children to
 * their parent. The Div, Span, UL and Img subclasses only fix the tag name, plus src for images.
 */
using System;
using System.Collections.Generic;

namespace ChatSessionSerializer
{
    public class Attribute
    {
        public string Name;
        public string Value;
    }

    /// <summary>
    /// Html 元素
    /// </summary>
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

        /// <summary>
        /// 设置Id属性
        /// </summary>
        /// <param name="value"></param>
        public void SetId(string value)
        {
            AddAttribute("id", value, false);
        }

        /// <summary>
        /// 设置Style属性
        /// </summary>
        /// <param name="value"></param>
        public void SetStyle(string value)
        {
            AddAttribute("style", value, false);
        }

        /// <summary>
        /// 设置Class属性
        /// </summary>
        /// <param name="value"></param>
        public void SetIlass(string value)
        {
            AddAttribute("class", value, false);
        }

        /// <summary>
        /// With allowDuplicate false, the first attribute of that name is overwritten, so
        /// SetStyle("a") followed by SetStyle("b") leaves a single style="b". With true, a second
        /// entry is appended and both are written.
        /// </summary>
        public void AddAttribute(string key, string value, bool allowDuplicate)
        {
            if (allowDuplicate)
            {
                Attributes.Add(new Attribute { Name = key, Value = value });
            }
            else
            {
                var tmpAttr = Attributes.Find(p => p.Name == key);
                if (tmpAttr == null)
                {
                    Attributes.Add(new Attribute { Name = key, Value = value });
                }
                else
                {
                    tmpAttr.Value = value;
                }
            }
        }

        /// <summary>
        /// Contains compares by reference here, so the same child instance is added at most once.
        /// The child is not removed from a previous parent's list; only its Parent is repointed.
        /// Children added straight to Elements skip this step and keep Parent unset.
        /// </summary>
        public void AddElement(Element child)
        {
            if (!Elements.Contains(child))
            {
                child.Parent = this;
                Elements.Add(child);
            }
        }

        /// <summary>
        /// Output is the opening tag with attributes, the HTML-encoded Content, a newline, each
        /// child followed by a newline, and then a closing tag. Every element gets a closing tag,
        /// img included, and attribute values are encoded while names are written as given.
        /// </summary>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("<" + Name);
            foreach (var attr in Attributes)
            {
                sb.Append(" " + attr.Name + "=\"" + System.Net.WebUtility.HtmlEncode(attr.Value) + "\"");
            }

            sb.Append(">");
            sb.Append(System.Net.WebUtility.HtmlEncode(Content));
            sb.AppendLine();
            foreach (var child in Elements)
            {
                sb.Append(child.ToString());
                sb.AppendLine();
            }
            sb.Append("</" + Name + ">");
            return sb.ToString();
        }
    }


    /// <summary>
    /// 段落元素
    /// </summary>
    public class DivElement : Element
    {
        public DivElement()
        {
            Name = "div";
        }
    }


    /// <summary>
    /// 行内元素容器
    /// </summary>
    public class SpanElement : Element
    {
        public SpanElement()
        {
            Name = "span";
        }
    }

    /// <summary>
    /// 无序列表
    /// </summary>
    public class ULElement : Element
    {
        public ULElement()
        {
            Name = "ul";
        }
    }


    public class ImgElement : Element
    {
        public ImgElement(string src)
        {
            Name = "img";
            AddAttribute("src", src, false);
        }
    }
}
