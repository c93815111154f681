/*
 * Holds a permission list whose entries each pair a name with an integer state.
 */
using System.Collections.Generic;

namespace DeleteDataRecover.Models
{
    public class AuthorInfo
    {
        public List<NewDeviceAuthorInfo> permission { get; set; }
    }
    public class NewDeviceAuthorInfo
    {
        public string name { get; set; }
        public int state { get; set; }
    }
}
