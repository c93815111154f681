/*
 * Defines the contact data shapes. ContactsInfoJson is a raw contact record that nests objects for
 * names, phones, organizations, addresses, websites, emails, relations and events.
 * ContactsDetailInfo is a flatter record for display: most of those become lists of plain strings,
 * and a checkable IsChecked flag is added. AddressInfo, RelationInfo, ImInfo and EventsTimeInfo
 * appear unchanged in both shapes. Only IsChecked raises change notifications, so a view bound to
 * any other property sees only the value present when it binds.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using AppService.Core;
using log4net;
using System.Windows;
using System.Windows.Controls;
using AppService.Component;

namespace GoogleDataRecovery.Models
{
    /// <summary>
    /// ContactsDetailInfo.Email holds plain strings, so label and kind have no separate place in
    /// the display record.
    /// </summary>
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
    /// Used unchanged in both ContactsInfoJson and ContactsDetailInfo. Every member is a string
    /// except country, a nested CountryInfo that stays null unless it is assigned.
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
    /// Kept only on the raw record; ContactsDetailInfo has a single Name string in its place.
    /// </summary>
    public class NamesInfo
    {
        public string additionalName { get; set; }
        public string familyName { get; set; }
        public string fullName { get; set; }
        public string givenName { get; set; }
    }

    /// <summary>
    /// Instances of this display record are what ContactsDataFileClassification.AllDataFileInfos
    /// collects.
    /// </summary>
    public class ContactsDetailInfo : INotifyPropertyChanged
    {



        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Nullable so a bound check box can also show an indeterminate state; it starts unchecked
        /// rather than null.
        /// </summary>
        private bool? isChecked = false;

        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                // PropertyChanged fires on every assignment, even when the value is unchanged; the
                // null-conditional call skips it when there are no subscribers.
                isChecked = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsChecked"));
            }
        }

        /// <summary>
        /// None of the lists has an initializer, so each is null until assigned and callers must
        /// check before iterating.
        /// </summary>
        public List<AddressInfo> Address { get; set; }
        public List<string> Email { get; set; }
        public string HeadImg { get; set; }
        public List<RelationInfo> Relation { get; set; }
        public string Name { get; set; }
        public string NickName { get; set; }
        public List<string> PhoneNum { get; set; }
        public List<string> Company { get; set; }
        public List<string> JobName { get; set; }
        public string BirthDay { get; set; }
        public List<string> Website { get; set; }
        public List<ImInfo> IM { get; set; }
        public string Remark { get; set; }
        public List<string> Language { get; set; }
        public List<string> Group { get; set; }
        public string LastDate { get; set; }
        public List<string> Department { get; set; }
        public string SortingName { get; set; }
        public string Anniversary { get; set; }
        public string OtherTime { get; set; }
        /// <summary>
        /// Holds the same EventsTimeInfo type as ContactsInfoJson.Event, so those entries can be
        /// carried over without conversion.
        /// </summary>
        public List<EventsTimeInfo> CustomeTime { get; set; }
    }

    /// <summary>
    /// Dates such as Birthday and Updated are kept as strings, so this type does no parsing or
    /// time-zone handling.
    /// </summary>
    public class ContactsInfoJson
    {
        public string Image { get; set; }
        public NamesInfo Name { get; set; }
        public string Nickname { get; set; }
        public List<PhoneNumInfo> PhoneNumber { get; set; }
        public List<CompanyInfo> Organization { get; set; }
        public List<AddressInfo> Address { get; set; }
        public string Birthday { get; set; }
        public string Content { get; set; }
        public string Updated { get; set; }
        public string FileAs { get; set; }
        public List<WebInfo> Website { get; set; }
        public List<ImInfo> IM { get; set; }
        /// <summary>
        /// group is already a list of strings, the same type as ContactsDetailInfo.Group.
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
