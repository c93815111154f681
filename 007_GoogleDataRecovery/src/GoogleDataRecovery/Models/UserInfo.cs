/*
 * Plain user-account records with no behaviour: UserInfo holds profile fields, and UserInfoEmail
 * pairs an email type with its value.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace GoogleDataRecovery.Models
{
    public class UserInfo
    {
        public string Surname { get; set; }
        public string Name { get; set; }
        public int AccountType { get; set; }
        /// <summary>
        /// A non-nullable DateTime, so an unset birthday reads as DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime Birthday { get; set; }
        public string Id { get; set; }
        public List<string> Email { get; set; }
        public string Url { get; set; }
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
