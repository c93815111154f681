/*
 * Models contacts in two shapes. ContactsInfoJson mirrors a raw record built from small typed
 * parts: names, phones, organizations, addresses, websites, emails, IM entries, relations and
 * events. ContactsDetailInfo is the flattened in-memory model, in which most multi-valued fields
 * become plain string lists. RelationInfo, ImInfo, EventsTimeInfo and AddressInfo are shared by
 * both shapes, so those values can move across without reshaping. Only IsChecked notifies bound
 * views.
 */
using AppService.Messenger;
using System;
using System.Collections.Generic;
using System.ComponentModel;


namespace GoogleDataRecovery.Models
{
    public class EmailInfo
    {
        public string address { get; set; }
        public string label { get; set; }
        public string kind { get; set; }
    }

    public class WebInfo
    {
        public string kind { get; set; }
        public string url { get; set; }
    }

    /// <summary>
    /// Carries both paired fields (AddNumber/PostCodeNumber next to code/postcode) and a nested
    /// CountryInfo holding its own code and text; nothing here reconciles the overlapping values.
    /// </summary>
    public class AddressInfo
    {
        public string AddNumber { get; set; }
        public string PostCodeNumber { get; set; }
        public string city { get; set; }
        public string code { get; set; }
        public CountryInfo country { get; set; }
        public string formattedAddress { get; set; }
        public string label { get; set; }
        public string neighborhood { get; set; }
        public string pobox { get; set; }
        public string region { get; set; }
        public string street { get; set; }
        public string text { get; set; }

        public string postcode { get; set; }
        public string kind { get; set; }
    }

    public class CountryInfo
    {
        public string code { get; set; }
        public string text { get; set; }
    }
    public class CompanyInfo
    {
        public string kind { get; set; }
        public string orgName { get; set; }
        public string orgTitle { get; set; }
        public string orgDepartment { get; set; }
    }

    public class PhoneNumInfo
    {
        public string kind { get; set; }
        public string text { get; set; }
    }

    /// <summary>
    /// Holds four name parts, while the detail model keeps only a single Name and a NickName, so
    /// the parts must be merged when converting.
    /// </summary>
    public class NamesInfo
    {
        public string additionalName { get; set; }
        public string familyName { get; set; }
        public string fullName { get; set; }
        public string givenName { get; set; }
    }

    public class ContactsDetailInfo : INotifyPropertyChanged
    {
        //内存数据模型：用 ContactsDetailInfo
        private Nullable<bool> isChecked = false;
        /// <summary>
        /// Same notify-on-every-set rule as the other checkable models; all other properties change
        /// silently.
        /// </summary>
        public Nullable<bool> IsChecked { get { return isChecked; }
            set { isChecked = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsChecked"));
            }
        }

        //地址
        public List<AddressInfo> Address { get; set; }
        //邮箱
        public List<string> Email { get; set; }
        //照片内容：base64
        public string HeadImg { get; set; }

        //关系：名称+关系
        public List<RelationInfo> Relation { get; set; }

        //全名
        public string Name { get; set; }
        //NickName
        public string NickName { get; set; }

        //手机：手机/家庭/其他
        public List<string> PhoneNum { get; set; }
        //公司名称
        public List<string> Company { get; set; }
        //职位
        public List<string> JobName { get; set; }
        //生日
        public string BirthDay { get; set; }
        //URL
        public List<string> Website { get; set; }

        //IM : IM协议名称，IM协议ID。用逗号分隔生成 Web.List<IM>的值（ImInfo对象为一组：协议名：ImInfo.Protocol；协议ID：ImInfo.Address。用","分离不同的IM）。
        public List<ImInfo> IM { get; set; }

        //备注
        public string Remark { get; set; }
        /// <summary>
        /// Language and Group are plain string lists; Group corresponds to the lowercase group list
        /// on ContactsInfoJson.
        /// </summary>
        public List<string> Language { get; set; }

        public List<string> Group { get; set; }

        /// <summary>
        /// Kept as an unparsed string, so ordering contacts by it compares text, not dates.
        /// </summary>
        public string LastDate { get; set; }

        #region
        //Windows
        public List<string> Department { get; set; }
        /// <summary>
        /// These Windows-side fields have no counterpart on ContactsInfoJson, apart from
        /// CustomeTime, which reuses EventsTimeInfo like its Event list.
        /// </summary>
        public string SortingName { get; set; }
        public string Anniversary { get; set; }
        public string OtherTime { get; set; }
        public List<EventsTimeInfo> CustomeTime { get; set; }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
    }


    /// <summary>
    /// Phones, organizations, emails and websites arrive as typed objects carrying a kind or label.
    /// The detail model stores them as plain strings, so a kind must be folded into the string or
    /// dropped when converting.
    /// </summary>
    public class ContactsInfoJson
    {
        public string Image { get; set; }

        public NamesInfo Name { get; set; }

        public string Nickname { get; set; }

        public List<PhoneNumInfo> PhoneNumber { get; set; }

        public List<CompanyInfo> Organization { get; set; }

        public List<AddressInfo> Address { get; set; }

        /// <summary>
        /// Birthday, Content and Updated stay as raw strings; no date parsing happens here.
        /// </summary>
        public string Birthday { get; set; }
        public string Content { get; set; }

        public string Updated { get; set; }

        public string FileAs { get; set; }

        public List<WebInfo> Website { get; set; }

        public List<ImInfo> IM { get; set; }

        /// <summary>
        /// Lowercase, unlike its neighbours, which matters if keys are matched by name.
        /// </summary>
        public List<string> group { get; set; }

        public List<EmailInfo> Email { get; set; }

        public List<RelationInfo> Relation { get; set; }

        public List<EventsTimeInfo> Event { get; set; }
    }

    public class EventsTimeInfo
    {
        public string Kind { get; set; }

        public string StartTime { get; set; }

        public string Label { get; set; }

    }

    public class RelationInfo
    {
        public string Kind { get; set; }

        public string Text { get; set; }

        public string Label { get; set; }
    }

    public class ImInfo
    {
        public string Protocol { get; set; }

        public string Address { get; set; }
    }
}
