/*
 * Plain data holder for a contact's name, description and type text.
 */
using WeChatDataRecover.Helper;

namespace WeChatDataRecover.Models
{
    public class ContactInfo 
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string TypeString { get; set; }
    }
}
