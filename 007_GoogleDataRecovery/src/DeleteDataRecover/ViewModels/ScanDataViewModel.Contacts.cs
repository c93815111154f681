/*
 * Turns contact and SMS data pulled from a device into view-model state. HandleContactProfilePath
 * reads a list of contact photo paths, then asks the server SDK for the contact profiles and the
 * contact data. HandleContact parses the resulting contact.json into MoreDataFileInfo records,
 * sorts them into deleted and existing lists, and raises the shared counters. ReadFromJsonFile is
 * the file reader that both use. GetSms checks each incoming SMS payload and either asks for it
 * again or queues it, and GetInfoSms later drains that queue into one HandleSms call. They share
 * isClickStop, contactPathKeys, the contact counters and the _mmsInfo queue.
 */
namespace DeleteDataRecover.ViewModels
{
    using AppService;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Runtime;
    using DeleteDataRecover.Helper;
    using DeleteDataRecover.Models;
    using GalaSoft.MvvmLight.CommandWpf;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using DeleteDataRecover.ViewModels;
    using System.Linq.Expressions;
    public partial class ScanDataViewModel : ViewModelBase
    {
        /// <summary>
        /// Builds one MoreDataFileInfo per element of the "contactsInfo" array in contact.json and
        /// adds it to the contact lists, counters and display. Every path through here ends in the
        /// finally block, so each call marks the contact callback as done and counts one pulled
        /// file. This holds when the file is missing, when the user stops, and when parsing throws.
        /// </summary>
        private void HandleContact()
        {
            var jsonFile = string.Empty;
            try
            {
                logger.Info("Call Back Contact info");
                // The contact file is read from the app temp folder under a fixed name, so it must
                // already be there when this runs.
                jsonFile = Path.Combine(TempInfoHelper.AppTempPath, "contact.json");
                // A null result means the file was missing or held no JSON object. In that case no
                // contacts are added, but the finally block still runs.
                var resultObj = ReadFromJsonFile(jsonFile);
                if (resultObj != null)
                {
                    // If the top-level object has no "contactsInfo" key, the loop is skipped and
                    // nothing is added.
                    var tempValues = resultObj["contactsInfo"];
                    if (tempValues != null)
                    {
                        foreach (var contractInfo in tempValues)
                        {
                            // The element is cast before the stop check, so an element that is not
                            // a JSON object throws. That ends the whole loop through the outer
                            // catch.
                            var temp = (JObject)contractInfo;
                            // Stopping keeps every contact added so far and drops the rest. The
                            // counters already raised are not rolled back.
                            if (this.isClickStop) break;
                            // The counter is a field and is not reset here, so titles keep
                            // counting across calls. If it starts at 0, the third contact of the
                            // first call is titled "Contacts3".
                            contactsTitleNumber++;
                            MoreDataFileInfo fileInfo = new MoreDataFileInfo();
                            fileInfo.Title = "Contacts" + this.contactsTitleNumber;
                            fileInfo.TitleParent = "Contacts";
                            string resultGroup = string.Empty;
                            // Each group entry adds its text followed by a comma, so a non-empty
                            // list always ends with a trailing comma.
                            var resultGroups = temp["group"];
                            if (resultGroups != null)
                            {
                                foreach (var tempGroup in resultGroups)
                                {
                                    var groupInfo = (JObject)tempGroup;
                                    // The four known group values are swapped for localized
                                    // strings, and any other value is kept as written. For
                                    // example, groups Family and Book Club give the family text,
                                    // then a comma, then "Book Club,".
                                    if ((string)groupInfo["value"] == "Family")
                                    {
                                        resultGroup += _view.GetRDString("scan_contacts_faily") + ",";
                                    }
                                    else if ((string)groupInfo["value"] == "Friends")
                                    {
                                        resultGroup += _view.GetRDString("scan_contacts_friends") + ",";
                                    }
                                    else if ((string)groupInfo["value"] == "Coworkers")
                                    {
                                        resultGroup += _view.GetRDString("scan_contacts_coworkers") + ",";
                                    }
                                    else if ((string)groupInfo["value"] == "ICE")
                                    {
                                        resultGroup += _view.GetRDString("scan_contacts_emergency") + ",";
                                    }
                                    else
                                    {
                                        resultGroup += (string)groupInfo["value"] + ",";
                                    }
                                }
                            }
                            else
                            {
                                // This runs only when the "group" key is absent. It adds no comma.
                                // An empty group array leaves the text empty instead.
                                resultGroup += _view.GetRDString("scan_contacts_not_assigned");
                            }
                            fileInfo.ContactsGroup = resultGroup ?? "";

                            var resultUrl = string.Empty;
                            // The cast expects "url" to be a JSON array or absent. Each element's
                            // ToString text is stored.
                            var resultUrlTemp = (JArray)temp["url"];
                            if (resultUrlTemp != null)
                            {
                                for (int i = 0; i < resultUrlTemp.Count; i++)
                                {
                                    // The list is created only when a first URL arrives, so a
                                    // contact without URLs keeps ContactsUrl as null. Every
                                    // labelled list below follows the same rule.
                                    if (fileInfo.ContactsUrl == null)
                                    {
                                        fileInfo.ContactsUrl = new List<string>();
                                    }
                                    fileInfo.ContactsUrl.Add(resultUrlTemp[i].ToString());
                                }
                            }
                            //遍历daily数组
                            var dailyArray = temp["daily"];
                            // Dates are sorted by label: "birthday", "anniversary", and any other
                            // non-empty label into the other-dates list. An entry whose label is
                            // missing or empty is dropped.
                            if (dailyArray != null)
                            {
                                foreach (var dai in dailyArray)
                                {
                                    var tempJObject = (JObject)dai;
                                    if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "birthday")
                                    {
                                        if (fileInfo.ContactsBirthdayDay == null)
                                        {
                                            fileInfo.ContactsBirthdayDay = new List<string>();
                                        }
                                        fileInfo.ContactsBirthdayDay.Add((string)tempJObject["value"]);
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "anniversary")
                                    {
                                        if (fileInfo.ContactsAnniversaryDay == null)
                                        {
                                            fileInfo.ContactsAnniversaryDay = new List<string>();
                                        }
                                        fileInfo.ContactsAnniversaryDay.Add((string)tempJObject["value"]);
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])))
                                    {
                                        if (fileInfo.ContactsOtherDay == null)
                                        {
                                            fileInfo.ContactsOtherDay = new List<string>();
                                        }
                                        fileInfo.ContactsOtherDay.Add((string)tempJObject["value"]);
                                    }
                                }
                            }

                            JToken isDelete;
                            // The flag is read only when the key exists. Otherwise
                            // ContactsIsDelete keeps the value MoreDataFileInfo starts with, and
                            // that value decides below whether the contact is filed as deleted.
                            if (temp.TryGetValue("delete", out isDelete))
                            {
                                fileInfo.ContactsIsDelete = (bool)isDelete;
                            }

                            // The id is assigned only when present, so a missing id leaves
                            // ContactsId as constructed.
                            if (temp["id"] != null)
                            {
                                fileInfo.ContactsId = (string)temp?["id"];
                            }
                            // A missing key turns into null through the string cast, so these four
                            // fields may be null.
                            fileInfo.ContactsNotes = (string)temp["note"];
                            fileInfo.ContactsOrganization = (string)temp["organization"];
                            fileInfo.ContactsDepartment = (string)temp["department"];
                            fileInfo.ContactsJob = (string)temp["job"];
                            // phone is the fallback display name used when the contact has no
                            // name. It keeps "No Name" if no labelled number is seen.
                            var phone = "No Name";
                            var resultJson = temp["phoneNumber"];
                            if (resultJson != null)
                            {
                                foreach (var number in resultJson)
                                {
                                    var tempJObject = (JObject)number;
                                    // Numbers are sorted into eight lists by label, and any
                                    // unknown non-empty label goes to the other list. Each stored
                                    // number has its hyphens removed. An entry with an empty label
                                    // is dropped and does not touch phone.
                                    if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "mobile")
                                    {
                                        if (fileInfo.ContactsMobileNumber == null)
                                        {
                                            fileInfo.ContactsMobileNumber = new List<string>();
                                            // phone is set only when a category's list is first
                                            // created, and it keeps the raw value with its
                                            // hyphens. For example, mobile "123-4", then home
                                            // "555", then mobile "777" leaves phone as "555", the
                                            // first entry of the last category created.
                                            phone = (string)tempJObject["value"];
                                        }
                                        // A null value is added as null, like the other labelled
                                        // arrays.
                                        fileInfo.ContactsMobileNumber.Add(((string)tempJObject["value"])?.Replace("-", ""));
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "home")
                                    {
                                        if (fileInfo.ContactsHomeNumber == null)
                                        {
                                            fileInfo.ContactsHomeNumber = new List<string>();
                                            phone = (string)tempJObject["value"];
                                        }
                                        fileInfo.ContactsHomeNumber.Add(((string)tempJObject["value"])?.Replace("-", ""));
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "company")
                                    {
                                        if (fileInfo.ContactsCompanyNumber == null)
                                        {
                                            fileInfo.ContactsCompanyNumber = new List<string>();
                                            phone = (string)tempJObject["value"];
                                        }
                                        fileInfo.ContactsCompanyNumber.Add(((string)tempJObject["value"])?.Replace("-", ""));
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "company_fax")
                                    {
                                        if (fileInfo.ContactsWorkFaxNumber == null)
                                        {
                                            fileInfo.ContactsWorkFaxNumber = new List<string>();
                                            phone = (string)tempJObject["value"];
                                        }
                                        fileInfo.ContactsWorkFaxNumber.Add(((string)tempJObject["value"])?.Replace("-", ""));
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "home_fax")
                                    {
                                        if (fileInfo.ContactsHomeFaxNumber == null)
                                        {
                                            fileInfo.ContactsHomeFaxNumber = new List<string>();
                                            phone = (string)tempJObject["value"];
                                        }
                                        fileInfo.ContactsHomeFaxNumber.Add(((string)tempJObject["value"])?.Replace("-", ""));
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "pager")
                                    {
                                        if (fileInfo.ContactsPagerNumber == null)
                                        {
                                            fileInfo.ContactsPagerNumber = new List<string>();
                                            phone = (string)tempJObject["value"];
                                        }
                                        fileInfo.ContactsPagerNumber.Add(((string)tempJObject["value"])?.Replace("-", ""));
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "callback")
                                    {
                                        if (fileInfo.ContactsCallBackNumber == null)
                                        {
                                            fileInfo.ContactsCallBackNumber = new List<string>();
                                            phone = (string)tempJObject["value"];
                                        }
                                        fileInfo.ContactsCallBackNumber.Add(((string)tempJObject["value"])?.Replace("-", ""));
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])))
                                    {
                                        if (fileInfo.ContactsOtherNumber == null)
                                        {
                                            fileInfo.ContactsOtherNumber = new List<string>();
                                            phone = (string)tempJObject["value"];
                                        }
                                        fileInfo.ContactsOtherNumber.Add(((string)tempJObject["value"])?.Replace("-", ""));
                                    }
                                }
                            }

                            //遍历email数组
                            var emailArray = temp["email"];
                            if (emailArray != null)
                            {
                                foreach (var email in emailArray)
                                {
                                    var tempJObject = (JObject)email;
                                    // Emails split into home, company, and every other non-empty
                                    // label. Entries with an empty label are dropped.
                                    if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "home")
                                    {
                                        if (fileInfo.ContactsHomeEmail == null)
                                        {
                                            fileInfo.ContactsHomeEmail = new List<string>();
                                        }
                                        fileInfo.ContactsHomeEmail.Add((string)tempJObject["value"]);
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "company")
                                    {
                                        if (fileInfo.ContactsCompanyEmail == null)
                                        {
                                            fileInfo.ContactsCompanyEmail = new List<string>();
                                        }
                                        fileInfo.ContactsCompanyEmail.Add((string)tempJObject["value"]);
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])))
                                    {
                                        if (fileInfo.ContactsOtherEmail == null)
                                        {
                                            fileInfo.ContactsOtherEmail = new List<string>();
                                        }
                                        fileInfo.ContactsOtherEmail.Add((string)tempJObject["value"]);
                                    }
                                }
                            }

                            //遍历address数组
                            var addressArray = temp["address"];
                            if (addressArray != null)
                            {
                                foreach (var addr in addressArray)
                                {
                                    var tempJObject = (JObject)addr;
                                    // Only the labels "home", "company" and "other" are kept.
                                    // Unlike the other sections, there is no catch-all, so any
                                    // other address label is silently skipped.
                                    if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "home")
                                    {
                                        if (fileInfo.ContactsHomeAddress == null)
                                        {
                                            fileInfo.ContactsHomeAddress = new List<string>();
                                        }
                                        fileInfo.ContactsHomeAddress.Add((string)tempJObject["value"]);
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "company")
                                    {
                                        if (fileInfo.ContactsCompanyAddress == null)
                                        {
                                            fileInfo.ContactsCompanyAddress = new List<string>();
                                        }
                                        fileInfo.ContactsCompanyAddress.Add((string)tempJObject["value"]);
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "other")
                                    {
                                        if (fileInfo.ContactsOtherAddress == null)
                                        {
                                            fileInfo.ContactsOtherAddress = new List<string>();
                                        }
                                        fileInfo.ContactsOtherAddress.Add((string)tempJObject["value"]);
                                    }
                                }
                            }

                            //遍历relativeName数组
                            var relativeNameArray = temp["relativeName"];
                            if (relativeNameArray != null)
                            {
                                foreach (var rela in relativeNameArray)
                                {
                                    var tempJObject = (JObject)rela;
                                    // Relations are matched against fourteen fixed labels, each
                                    // with its own list. The final branch collects every other
                                    // non-empty label, and empty labels are dropped.
                                    if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "parent")
                                    {
                                        if (fileInfo.ContactsParentRelation == null)
                                        {
                                            fileInfo.ContactsParentRelation = new List<string>();
                                        }
                                        fileInfo.ContactsParentRelation.Add((string)tempJObject["value"]);
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "mother")
                                    {
                                        if (fileInfo.ContactsMotherRelation == null)
                                        {
                                            fileInfo.ContactsMotherRelation = new List<string>();
                                        }
                                        fileInfo.ContactsMotherRelation.Add((string)tempJObject["value"]);
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "father")
                                    {
                                        if (fileInfo.ContactsFatherRelation == null)
                                        {
                                            fileInfo.ContactsFatherRelation = new List<string>();
                                        }
                                        fileInfo.ContactsFatherRelation.Add((string)tempJObject["value"]);
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "brother")
                                    {
                                        if (fileInfo.ContactsBrotherRelation == null)
                                        {
                                            fileInfo.ContactsBrotherRelation = new List<string>();
                                        }
                                        fileInfo.ContactsBrotherRelation.Add((string)tempJObject["value"]);
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "sister")
                                    {
                                        if (fileInfo.ContactsSisterRelation == null)
                                        {
                                            fileInfo.ContactsSisterRelation = new List<string>();
                                        }
                                        fileInfo.ContactsSisterRelation.Add((string)tempJObject["value"]);
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "spouse")
                                    {
                                        if (fileInfo.ContactsSpouseRelation == null)
                                        {
                                            fileInfo.ContactsSpouseRelation = new List<string>();
                                        }
                                        fileInfo.ContactsSpouseRelation.Add((string)tempJObject["value"]);
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "child")
                                    {
                                        if (fileInfo.ContactsChildRelation == null)
                                        {
                                            fileInfo.ContactsChildRelation = new List<string>();
                                        }
                                        fileInfo.ContactsChildRelation.Add((string)tempJObject["value"]);
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "friend")
                                    {
                                        if (fileInfo.ContactsFriendRelation == null)
                                        {
                                            fileInfo.ContactsFriendRelation = new List<string>();
                                        }
                                        fileInfo.ContactsFriendRelation.Add((string)tempJObject["value"]);
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "relative")
                                    {
                                        if (fileInfo.ContactsRelativeRelation == null)
                                        {
                                            fileInfo.ContactsRelativeRelation = new List<string>();
                                        }
                                        fileInfo.ContactsRelativeRelation.Add((string)tempJObject["value"]);
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "domestic_partner")
                                    {
                                        if (fileInfo.ContactsDomesticRelation == null)
                                        {
                                            fileInfo.ContactsDomesticRelation = new List<string>();
                                        }
                                        fileInfo.ContactsDomesticRelation.Add((string)tempJObject["value"]);
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "partner")
                                    {
                                        if (fileInfo.ContactsPartnerRelation == null)
                                        {
                                            fileInfo.ContactsPartnerRelation = new List<string>();
                                        }
                                        fileInfo.ContactsPartnerRelation.Add((string)tempJObject["value"]);
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "manager")
                                    {
                                        if (fileInfo.ContactsManagerRelation == null)
                                        {
                                            fileInfo.ContactsManagerRelation = new List<string>();
                                        }
                                        fileInfo.ContactsManagerRelation.Add((string)tempJObject["value"]);
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "assistant")
                                    {
                                        if (fileInfo.ContactsAssistantRelation == null)
                                        {
                                            fileInfo.ContactsAssistantRelation = new List<string>();
                                        }
                                        fileInfo.ContactsAssistantRelation.Add((string)tempJObject["value"]);
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "referred_by")
                                    {
                                        if (fileInfo.ContactsRefrenceRelation == null)
                                        {
                                            fileInfo.ContactsRefrenceRelation = new List<string>();
                                        }
                                        fileInfo.ContactsRefrenceRelation.Add((string)tempJObject["value"]);
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])))
                                    {
                                        if (fileInfo.ContactsOtherRelation == null)
                                        {
                                            fileInfo.ContactsOtherRelation = new List<string>();
                                        }
                                        fileInfo.ContactsOtherRelation.Add((string)tempJObject["value"]);
                                    }
                                }
                            }

                            // 遍历socialAccount数组
                            var socialAccountArray = temp["socialAccount"];
                            if (socialAccountArray != null)
                            {
                                foreach (var socialAccount in socialAccountArray)
                                {
                                    var tempJObject = (JObject)socialAccount;
                                    // Social accounts use nine fixed labels, and "msn" is stored
                                    // in ContactsWindowsAccount. Any other non-empty label goes to
                                    // ContactsOtherAccount.
                                    if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "whatsapp")
                                    {
                                        if (fileInfo.ContactsWhatsAppAccount == null)
                                        {
                                            fileInfo.ContactsWhatsAppAccount = new List<string>();
                                        }
                                        fileInfo.ContactsWhatsAppAccount.Add((string)tempJObject["value"]);
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "hangouts")
                                    {
                                        if (fileInfo.ContactsHangoutsAccount == null)
                                        {
                                            fileInfo.ContactsHangoutsAccount = new List<string>();
                                        }
                                        fileInfo.ContactsHangoutsAccount.Add((string)tempJObject["value"]);
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "qq")
                                    {
                                        if (fileInfo.ContactsQQAccount == null)
                                        {
                                            fileInfo.ContactsQQAccount = new List<string>();
                                        }
                                        fileInfo.ContactsQQAccount.Add((string)tempJObject["value"]);
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "skype")
                                    {
                                        if (fileInfo.ContactsSkypeAccount == null)
                                        {
                                            fileInfo.ContactsSkypeAccount = new List<string>();
                                        }
                                        fileInfo.ContactsSkypeAccount.Add((string)tempJObject["value"]);
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "yahoo")
                                    {
                                        if (fileInfo.ContactsYahooAccount == null)
                                        {
                                            fileInfo.ContactsYahooAccount = new List<string>();
                                        }
                                        fileInfo.ContactsYahooAccount.Add((string)tempJObject["value"]);
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "aim")
                                    {
                                        if (fileInfo.ContactsAimAccount == null)
                                        {
                                            fileInfo.ContactsAimAccount = new List<string>();
                                        }
                                        fileInfo.ContactsAimAccount.Add((string)tempJObject["value"]);
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "icq")
                                    {
                                        if (fileInfo.ContactsIcqAccount == null)
                                        {
                                            fileInfo.ContactsIcqAccount = new List<string>();
                                        }
                                        fileInfo.ContactsIcqAccount.Add((string)tempJObject["value"]);
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "jabber")
                                    {
                                        if (fileInfo.ContactsJabberAccount == null)
                                        {
                                            fileInfo.ContactsJabberAccount = new List<string>();
                                        }
                                        fileInfo.ContactsJabberAccount.Add((string)tempJObject["value"]);
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])) && (string)tempJObject["label"] == "msn")
                                    {
                                        if (fileInfo.ContactsWindowsAccount == null)
                                        {
                                            fileInfo.ContactsWindowsAccount = new List<string>();
                                        }
                                        fileInfo.ContactsWindowsAccount.Add((string)tempJObject["value"]);
                                    }
                                    else if ((!string.IsNullOrEmpty((string)tempJObject["label"])))
                                    {
                                        if (fileInfo.ContactsOtherAccount == null)
                                        {
                                            fileInfo.ContactsOtherAccount = new List<string>();
                                        }
                                        fileInfo.ContactsOtherAccount.Add((string)tempJObject["value"]);
                                    }
                                }
                            }

                            // The display name is chosen in this order: the "name" value if not
                            // empty, else the captured phone, else "No Name". If phone was set to
                            // a null or empty value, it falls through to "No Name". ContactsName
                            // is never null or empty after this.
                            if (string.IsNullOrEmpty((string)temp["name"]))
                            {
                                if (string.IsNullOrEmpty(phone))
                                {
                                    fileInfo.ContactsName = "No Name";
                                }
                                else
                                {
                                    fileInfo.ContactsName = phone;
                                }
                            }
                            else
                            {
                                fileInfo.ContactsName = (string)temp["name"];
                            }


                            // The first two characters are taken only as far as the name is long,
                            // so a one-character name leaves letter2 empty.
                            var letter1 = string.Empty;
                            if (fileInfo.ContactsName.Length > 0)
                            {
                                letter1 = fileInfo.ContactsName.Substring(0, 1);
                            }

                            var letter2 = string.Empty;
                            if (fileInfo.ContactsName.Length > 1)
                            {
                                letter2 = fileInfo.ContactsName.Substring(1, 1);
                            }

                            // A name starting with an ASCII digit is flagged as number-like, as
                            // happens when the name came from a phone value such as "555".
                            if (!string.IsNullOrEmpty(letter1))
                            {
                                char[] cc = letter1.ToCharArray();
                                if (cc[0] >= '0' && cc[0] <= '9')
                                {
                                    fileInfo.ContactsNameNumber = true;
                                }
                            }

                            // A leading plus followed by a digit is also flagged. "+86 10" sets
                            // the flag, while "+A" and a bare "+" do not.
                            if (!string.IsNullOrEmpty(letter1) && letter1 == "+")
                            {
                                if (!string.IsNullOrEmpty(letter2))
                                {
                                    char[] cc = letter2.ToCharArray();
                                    if (cc[0] >= '0' && cc[0] <= '9')
                                    {
                                        fileInfo.ContactsNameNumber = true;
                                    }
                                }
                            }
                            // A built-in default image is used unless a matching local photo file
                            // is found below.
                            fileInfo.ContactsHeadPic = "/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/Data/Normal_contact.png";
                            // The "photo" value is the key that is compared against
                            // contactPathKeys to find a local photo file.
                            var hexPhoto = (string)temp["photo"];

                            bool isAdd = true;
                            // Deleted contacts go only to the deleted list. Existing ones go to
                            // both contactExitName and the existing list. IsDeleted mirrors the
                            // flag read from "delete".
                            if (fileInfo.ContactsIsDelete)
                            {
                                if (isAdd)
                                {
                                    fileInfo.IsDeleted = true;
                                    contactsClassification.DeletedDataFileInfos.Add(fileInfo);
                                }
                            }
                            else
                            {
                                fileInfo.IsDeleted = false;
                                contactExitName.Add(fileInfo);
                                contactsClassification.ExistDataFileInfos.Add(fileInfo);
                            }


                            // The first key whose KeySource equals the photo value ends the search
                            // whether or not it is used. An empty file keeps the default image.
                            foreach (var itemKey in contactPathKeys)
                            {
                                if (itemKey.KeySource == hexPhoto)
                                {
                                    // FileInfo.Length throws if the path does not exist. That
                                    // exception reaches the outer catch and ends processing of
                                    // every remaining contact.
                                    FileInfo info = new FileInfo(itemKey.KeyPath);
                                    if (info.Length > 0)
                                    {
                                        fileInfo.ContactsHeadPic = itemKey.KeyPath;
                                    }
                                    break;
                                }
                            }

                            // Each added contact raises the contact, search and overall totals by
                            // one, and ShowBoxCount is called once per contact rather than once
                            // per batch.
                            if (isAdd)
                            {
                                this.ContactsInfoFiles.Add(fileInfo);
                                ContactsClassification.AllDataFileInfos.Add(fileInfo);
                                ContactsCountTotal++;
                                ContactsSearchCountTotal++;
                                AllDataCountTotal++;
                                ShowBoxCount();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An exception here ends the loop. Contacts already added stay in their lists and
                // keep their counts.
                logger.Error("HandleContact", e);
            }
            finally
            {
                // This runs on every exit, including a missing file, a stop request and an
                // exception, so a waiting caller sees each contact callback exactly once.
                contractCallback = true;
                pullFileCount++;
            }
        }

        /// <summary>
        /// Reads a file into a JObject. It returns null if the file is missing or holds no JSON
        /// value. Parse errors are thrown to the caller, and both callers shown catch them.
        /// </summary>
        private JObject ReadFromJsonFile(string jsonFile)
        {
            JObject jObject;
            // A missing file is logged by its name only and is not treated as an error.
            if (!File.Exists(jsonFile))
            {
                var simpleName = Path.GetFileName(jsonFile);
                logger.Warn($"{simpleName} not exist");
                return null;
            }

            jObject = null;
            // FileShare.ReadWrite lets the file be read while another process still has it open
            // for writing.
            using (FileStream fs = new FileStream(jsonFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (StreamReader reader = new StreamReader(fs))
                {
                    JsonSerializer serializer = new JsonSerializer();
                    JsonReader jsonTextReader = new JsonTextReader(reader);

                    // Deserializing into JObject requires the top-level value to be an object. An
                    // empty file yields null rather than throwing.
                    jObject = serializer.Deserialize<JObject>(jsonTextReader);
                    jsonTextReader.Close();
                }
            }
            if (null == jObject)
            {
                // On a null result the file is read a second time so its raw text appears in the
                // log.
                logger.Warn($"read json file convert to obj is null,json file:{jsonFile} str:{File.ReadAllText(jsonFile)}");
            }
            return jObject;

        }

        /// <summary>
        /// Reads contactPath.json and asks the device server for the photo files it lists, then for
        /// the contact data. Nothing is requested when the file is missing or unreadable.
        /// Exceptions are logged and swallowed.
        /// </summary>
        private void HandleContactProfilePath()
        {
            try
            {
                logger.Info("contacts profile path call back");
                var filePath = Path.Combine(TempInfoHelper.AppTempPath, "contactPath.json");
                var listContactPath = new List<string>();
                var resultObj = ReadFromJsonFile(filePath);
                if (resultObj != null)
                {
                    // The cast expects "filePath" to be an array or absent. If it is absent, the
                    // path list stays empty.
                    var resultValues = (JArray)resultObj["filePath"];

                    // JToken.ToString on a string token gives its text without quotes, so each
                    // list item is a bare path.
                    listContactPath = (resultValues != null)
                  ? new List<string>(from path in resultValues
                                     select path.ToString())
                                     : new List<string>();

                    // The profile request is sent only when at least one path exists, and it
                    // always goes out before the contact request below.
                    if (listContactPath.Any())
                    {
                        // The paths are sent as an indented JSON array of strings, such as ["a",
                        // "b"] spread over lines.
                        var strRetValue = JsonConvert.SerializeObject(listContactPath.ToArray(),
                                                            Newtonsoft.Json.Formatting.Indented);
                        // The result is only logged and passed to SendGetDeviceDataFailedGa. A
                        // failed request does not stop the contact request that follows.
                        var resultContactPhoto = ViewModelBase._serverSDK.GetDeviceDataWithInfoApp(_deviceManager.CurrentDevice.Serial, (int)DeviceNetServerRequestDataType.TSDEVICENETSERVER_REQUEST_CONTACT_PROFILE, strRetValue);
                        logger.Info($"request contact profile result:{resultContactPhoto}");
                        SendGetDeviceDataFailedGa(resultContactPhoto);
                    }

                    // The contact data request is made whenever the path file was read, even if it
                    // listed no paths.
                    var resultContact = ViewModelBase._serverSDK.GetDeviceDataApp(_deviceManager.CurrentDevice.Serial, (int)DeviceNetServerRequestDataType.TSDEVICENETSERVER_REQUEST_CONTACT);
                    logger.Info($"request contact result:{resultContact}");

                    SendGetDeviceDataFailedGa(resultContact);
                }
            }
            catch (Exception e)
            {
                // The full exception text is logged, and the caller gets no sign of failure.
                logger.Error($"contactsInfo===>{e.ToString()}");
            }
        }

        /// <summary>
        /// Handles one SMS payload. It does nothing once the user has stopped. A payload with no
        /// groups and a false status triggers a fresh SMS request. Any other payload is queued raw
        /// for GetInfoSms.
        /// </summary>
        private void GetSms(string json)
        {
            if (isClickStop)
            {
                return;
            }

            // The payload is parsed only to inspect "groups" and "status". The queued copy is the
            // original string, so it is parsed again later.
            dynamic resultConvert = JsonConvert.DeserializeObject(json);
            JToken resultInfo = resultConvert["groups"];
            JToken resultSize = resultConvert["status"];
            // The status check is reached only when "groups" is absent. So a payload with groups
            // is queued whatever its status, and one with status true but no groups is queued too.
            if (null == resultInfo && ((bool)resultSize == false))
            {
                // The SMS request is sent again with 0 as its second argument, and this payload is
                // discarded.
                ReSendTSDev(DeviceNetServerRequestDataType.TSDEVICENETSERVER_REQUEST_SMS, 0);
                return;
            }
            _mmsInfo.Enqueue(json);
        }

        /// <summary>
        /// Drains every queued SMS payload in dequeue order and hands them to HandleSms in one
        /// batch.
        /// </summary>
        private void GetInfoSms()
        {
            List<string> messageList = new List<string>();
            while (true)
            {
                // The loop ends at the first failed dequeue. Payloads queued while it runs may be
                // included, and any that arrive after it are left for the next call.
                if (!_mmsInfo.TryDequeue(out var mmsJson))
                {
                    break;
                }
                messageList.Add(mmsJson);
            }
            // HandleSms is not called when the queue was empty.
            if (messageList.Count > 0)
            {
                HandleSms(messageList);
            }
        }
    }
}
