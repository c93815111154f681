/*
 * Holds account profile fields, with Birthday as a DateTime and AccountType as an int code.
 * UserInfoEmail pairs a type with an address, but UserInfo.Email stores plain strings and does not
 * use it.
 */
using System;
using System.Collections.Generic;

namespace GoogleDataRecovery.Models {
    public class UserInfo {
        public string Surname { get; set; }
        public string Name { get; set; }
        public int AccountType { get; set; }
        public DateTime Birthday { get; set; }
        public string Id { get; set; }
        public List<string> Email { get; set; }
        public string Url { get; set; }//URL
        public string Website { get; set; }
        public string NickName { get; set; }
        public string HeadImg { get; set; }
    }

    public class UserInfoEmail
    {
        public string Type { get; set; }
        public string EmailValue { get; set; }
    }
}
