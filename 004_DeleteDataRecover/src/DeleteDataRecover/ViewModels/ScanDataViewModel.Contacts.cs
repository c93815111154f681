/*
 * Turns contact data from JSON files in the application's temp folder into contact entries for the
 * scan view. HandleContactProfilePath reads contactPath.json and, if it parses, asks the device
 * SDK for the listed files and then for the contact data, reporting each result code to
 * SendGetDeviceDataFailedGa. HandleContact reads contact.json and builds one MoreDataFileInfo per
 * contact, sorting every labelled sub-list into typed lists and choosing a display name and
 * picture. It then appends each entry to ContactsInfoFiles and ContactsClassification and raises
 * the shared counters. Both handlers load their files through ReadFromJsonFile, which returns null
 * when a file is missing. HandleContact also reads state it does not own: isClickStop,
 * contactsTitleNumber, contactPathKeys and pullFileCount.
 */
using AppService.Core;
using DeleteDataRecover.Helper;
using DeleteDataRecover.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        /// <summary>
        /// Loads contact.json and adds one entry per element of its "contactsInfo" array.
        /// Everything runs inside one try block, so any exception (a bad cast, a missing photo
        /// file, a malformed file) is logged and ends the loop. Contacts added before the failure
        /// stay in the collections and counters. pullFileCount is raised after the try/catch, so it
        /// goes up exactly once per call. That holds on success, on stop, on a missing file and on
        /// an exception.
        /// </summary>
        private void HandleContact()
        {
            try
            {
                logger.Info("Call Back Contact info");
                // The file name is fixed. The folder comes from TempInfoHelper.AppTempPath, so the
                // file has to be written there before this runs or nothing is loaded.
                string contactfileName = Path.Combine(TempInfoHelper.AppTempPath, "contact.json");

                // Null here means the file was missing or deserialized to nothing. Then no
                // contacts are added, but pullFileCount is still incremented below.
                JObject obj = ReadFromJsonFile(contactfileName);
                if (obj != null)
                {
                    // A missing "contactsInfo" key also adds nothing. If the key holds something
                    // other than an array of objects, the JObject cast in the foreach throws and
                    // the outer catch handles it.
                    JToken memberList = obj["contactsInfo"];

                    if (memberList != null)
                    {
                        // Each element must be a JSON object. Enumerating a non-array token yields
                        // properties or values, which fail the explicit JObject cast.
                        foreach (JObject member in memberList)
                        {
                            // isClickStop is checked once per contact, before any work on it. A
                            // stop leaves the contacts already added in place and skips the rest.
                            if (isClickStop)
                            {
                                break;
                            }
                            // contactsTitleNumber is a field that this method never resets, so
                            // titles keep counting across calls. If it starts at 0, the first
                            // contact is titled "Contacts1", the second "Contacts2", and so on.
                            contactsTitleNumber++;
                            MoreDataFileInfo info = new MoreDataFileInfo();
                            info.Title = "Contacts" + contactsTitleNumber;
                            info.TitleParent = "Contacts";
                            // Builds a comma-terminated list of group names. For groups ["Family",
                            // "Gym"] the result is the localized family text + "," + "Gym,", with
                            // the trailing comma kept. A missing "group" key gives the localized
                            // not-assigned text with no comma. An empty group array gives an empty
                            // string.
                            string grounpName = string.Empty;
                            JToken group = member["group"];
                            if (group != null)
                            {
                                foreach (JObject grounpItem in group)
                                {
                                    // Only these four values are localized, and the match is exact
                                    // and case-sensitive. Any other value, including "family", is
                                    // copied as it is. A null value adds a lone ",".
                                    if ((string)grounpItem["value"] == "Family")
                                    {
                                        grounpName += _view.GetRDString("scan_contacts_faily") + ",";
                                    }
                                    else if ((string)grounpItem["value"] == "Friends")
                                    {
                                        grounpName += _view.GetRDString("scan_contacts_friends") + ",";
                                    }
                                    else if ((string)grounpItem["value"] == "Coworkers")
                                    {
                                        grounpName += _view.GetRDString("scan_contacts_coworkers") + ",";
                                    }
                                    else if ((string)grounpItem["value"] == "ICE")
                                    {
                                        grounpName += _view.GetRDString("scan_contacts_emergency") + ",";
                                    }
                                    else
                                    {
                                        grounpName += (string)grounpItem["value"] + ",";
                                    }
                                }
                            }
                            else
                            {
                                grounpName += _view.GetRDString("scan_contacts_not_assigned");
                            }
                            info.ContactsGroup = grounpName;
                            // A hard cast. If "url" holds a single string or an object instead of
                            // an array, it throws and the outer catch ends processing. ContactsUrl
                            // stays null when there are no URLs, so null rather than an empty list
                            // means none.
                            JArray urlArray = (JArray)member["url"];
                            if (urlArray != null)
                            {
                                for (int i = 0; i < urlArray.Count; i++)
                                {
                                    if (info.ContactsUrl == null)
                                    {
                                        info.ContactsUrl = new List<string>();
                                    }
                                    info.ContactsUrl.Add(urlArray[i].ToString());
                                }
                            }

                            // Dates are sorted by exact, case-sensitive label. "birthday" and
                            // "anniversary" get their own lists, and any other non-empty label
                            // goes to ContactsOtherDay. Items with a missing or empty label are
                            // dropped. The value is stored as text and is not parsed as a date.
                            JToken daily = member["daily"];
                            if (daily != null)
                            {
                                foreach (JObject dailyItem in daily)
                                {
                                    if (!string.IsNullOrEmpty((string)dailyItem["label"]) && (string)dailyItem["label"] == "birthday")
                                    {
                                        if (info.ContactsBirthdayDay == null)
                                        {
                                            info.ContactsBirthdayDay = new List<string>();
                                        }
                                        info.ContactsBirthdayDay.Add((string)dailyItem["value"]);
                                    }
                                    else if (!string.IsNullOrEmpty((string)dailyItem["label"]) && (string)dailyItem["label"] == "anniversary")
                                    {
                                        if (info.ContactsAnniversaryDay == null)
                                        {
                                            info.ContactsAnniversaryDay = new List<string>();
                                        }
                                        info.ContactsAnniversaryDay.Add((string)dailyItem["value"]);
                                    }
                                    else if (!string.IsNullOrEmpty((string)dailyItem["label"]))
                                    {
                                        if (info.ContactsOtherDay == null)
                                        {
                                            info.ContactsOtherDay = new List<string>();
                                        }
                                        info.ContactsOtherDay.Add((string)dailyItem["value"]);
                                    }
                                }
                            }
                            // Casting a missing key to string gives null, so these four fields
                            // stay null when the contact lacks them.
                            info.ContactsNotes = (string)member["note"];

                            info.ContactsOrganization = (string)member["organization"];
                            info.ContactsDepartment = (string)member["department"];
                            info.ContactsJob = (string)member["job"];

                            // telephonyName is the fallback display name used below. It is
                            // overwritten only when a phone category's list is first created, with
                            // that first raw value, dashes included. For numbers mobile "123-4",
                            // home "555" and mobile "999", it ends up as "555". Numbers with an
                            // empty label never change it.
                            string telephonyName = "No Name";
                            JToken phoneNumber = member["phoneNumber"];
                            if (phoneNumber != null)
                            {
                                // Each number is sorted by exact label into one of eight lists.
                                // Any other non-empty label falls into ContactsOtherNumber, and
                                // items with a missing or empty label are dropped.
                                foreach (JObject phoneNumberItem in phoneNumber)
                                {
                                    if (!string.IsNullOrEmpty((string)phoneNumberItem["label"]) && (string)phoneNumberItem["label"] == "mobile")
                                    {
                                        if (info.ContactsMobileNumber == null)
                                        {
                                            info.ContactsMobileNumber = new List<string>();
                                            telephonyName = (string)phoneNumberItem["value"];
                                        }
                                        // Stored numbers have every "-" removed, so "123-4" is
                                        // stored as "1234". A null value is stored as null because
                                        // of the ?. operator.
                                        info.ContactsMobileNumber.Add(((string)phoneNumberItem["value"])?.Replace("-", ""));
                                    }
                                    else if (!string.IsNullOrEmpty((string)phoneNumberItem["label"]) && (string)phoneNumberItem["label"] == "home")
                                    {
                                        if (info.ContactsHomeNumber == null)
                                        {
                                            info.ContactsHomeNumber = new List<string>();
                                            telephonyName = (string)phoneNumberItem["value"];
                                        }
                                        info.ContactsHomeNumber.Add(((string)phoneNumberItem["value"])?.Replace("-", ""));
                                    }
                                    else if (!string.IsNullOrEmpty((string)phoneNumberItem["label"]) && (string)phoneNumberItem["label"] == "company")
                                    {
                                        if (info.ContactsCompanyNumber == null)
                                        {
                                            info.ContactsCompanyNumber = new List<string>();
                                            telephonyName = (string)phoneNumberItem["value"];
                                        }
                                        info.ContactsCompanyNumber.Add(((string)phoneNumberItem["value"])?.Replace("-", ""));
                                    }
                                    else if (!string.IsNullOrEmpty((string)phoneNumberItem["label"]) && (string)phoneNumberItem["label"] == "company_fax")
                                    {
                                        if (info.ContactsWorkFaxNumber == null)
                                        {
                                            info.ContactsWorkFaxNumber = new List<string>();
                                            telephonyName = (string)phoneNumberItem["value"];
                                        }
                                        info.ContactsWorkFaxNumber.Add(((string)phoneNumberItem["value"])?.Replace("-", ""));
                                    }
                                    else if (!string.IsNullOrEmpty((string)phoneNumberItem["label"]) && (string)phoneNumberItem["label"] == "home_fax")
                                    {
                                        if (info.ContactsHomeFaxNumber == null)
                                        {
                                            info.ContactsHomeFaxNumber = new List<string>();
                                            telephonyName = (string)phoneNumberItem["value"];
                                        }
                                        info.ContactsHomeFaxNumber.Add(((string)phoneNumberItem["value"])?.Replace("-", ""));
                                    }
                                    else if (!string.IsNullOrEmpty((string)phoneNumberItem["label"]) && (string)phoneNumberItem["label"] == "pager")
                                    {
                                        if (info.ContactsPagerNumber == null)
                                        {
                                            info.ContactsPagerNumber = new List<string>();
                                            telephonyName = (string)phoneNumberItem["value"];
                                        }
                                        info.ContactsPagerNumber.Add(((string)phoneNumberItem["value"])?.Replace("-", ""));
                                    }
                                    else if (!string.IsNullOrEmpty((string)phoneNumberItem["label"]) && (string)phoneNumberItem["label"] == "callback")
                                    {
                                        if (info.ContactsCallBackNumber == null)
                                        {
                                            info.ContactsCallBackNumber = new List<string>();
                                            telephonyName = (string)phoneNumberItem["value"];
                                        }
                                        info.ContactsCallBackNumber.Add(((string)phoneNumberItem["value"])?.Replace("-", ""));
                                    }
                                    else if (!string.IsNullOrEmpty((string)phoneNumberItem["label"]))
                                    {
                                        if (info.ContactsOtherNumber == null)
                                        {
                                            info.ContactsOtherNumber = new List<string>();
                                            telephonyName = (string)phoneNumberItem["value"];
                                        }
                                        info.ContactsOtherNumber.Add(((string)phoneNumberItem["value"])?.Replace("-", ""));
                                    }

                                }
                            }

                            // Emails with label "home" or "company" get their own lists. Any other
                            // non-empty label goes to ContactsOtherEmail, and items with an empty
                            // label are dropped.
                            JToken email = member["email"];
                            if (email != null)
                            {
                                foreach (JObject emailItem in email)
                                {
                                    if (!string.IsNullOrEmpty((string)emailItem["label"]) && (string)emailItem["label"] == "home")
                                    {
                                        if (info.ContactsHomeEmail == null)
                                        {
                                            info.ContactsHomeEmail = new List<string>();
                                        }
                                        info.ContactsHomeEmail.Add((string)emailItem["value"]);
                                    }
                                    else if (!string.IsNullOrEmpty((string)emailItem["label"]) && (string)emailItem["label"] == "company")
                                    {
                                        if (info.ContactsCompanyEmail == null)
                                        {
                                            info.ContactsCompanyEmail = new List<string>();
                                        }
                                        info.ContactsCompanyEmail.Add((string)emailItem["value"]);
                                    }
                                    else if (!string.IsNullOrEmpty((string)emailItem["label"]))
                                    {
                                        if (info.ContactsOtherEmail == null)
                                        {
                                            info.ContactsOtherEmail = new List<string>();
                                        }
                                        info.ContactsOtherEmail.Add((string)emailItem["value"]);
                                    }
                                }
                            }

                            // Unlike the other sections, addresses have no catch-all. Only the
                            // exact labels "home", "company" and "other" are kept, and an address
                            // labelled "work" or "school" is silently dropped.
                            JToken address = member["address"];
                            if (address != null)
                            {
                                foreach (JObject addressItem in address)
                                {
                                    if (!string.IsNullOrEmpty((string)addressItem["label"]) && (string)addressItem["label"] == "home")
                                    {
                                        if (info.ContactsHomeAddress == null)
                                        {
                                            info.ContactsHomeAddress = new List<string>();
                                        }
                                        info.ContactsHomeAddress.Add((string)addressItem["value"]);
                                    }
                                    else if (!string.IsNullOrEmpty((string)addressItem["label"]) && (string)addressItem["label"] == "company")
                                    {
                                        if (info.ContactsCompanyAddress == null)
                                        {
                                            info.ContactsCompanyAddress = new List<string>();
                                        }
                                        info.ContactsCompanyAddress.Add((string)addressItem["value"]);
                                    }
                                    else if (!string.IsNullOrEmpty((string)addressItem["label"]) && (string)addressItem["label"] == "other")
                                    {
                                        if (info.ContactsOtherAddress == null)
                                        {
                                            info.ContactsOtherAddress = new List<string>();
                                        }
                                        info.ContactsOtherAddress.Add((string)addressItem["value"]);
                                    }
                                }
                            }

                            // Each relation label has its own list. Note that "referred_by" fills
                            // ContactsRefrenceRelation and "domestic_partner" fills
                            // ContactsDomesticRelation. Any other non-empty label goes to
                            // ContactsOtherRelation.
                            JToken relation = member["relativeName"];
                            if (relation != null)
                            {
                                foreach (JObject relationItem in relation)
                                {
                                    if (!string.IsNullOrEmpty((string)relationItem["label"]) && (string)relationItem["label"] == "parent")
                                    {
                                        if (info.ContactsParentRelation == null)
                                        {
                                            info.ContactsParentRelation = new List<string>();
                                        }
                                        info.ContactsParentRelation.Add((string)relationItem["value"]);
                                    }
                                    else if (!string.IsNullOrEmpty((string)relationItem["label"]) && (string)relationItem["label"] == "mother")
                                    {
                                        if (info.ContactsMotherRelation == null)
                                        {
                                            info.ContactsMotherRelation = new List<string>();
                                        }
                                        info.ContactsMotherRelation.Add((string)relationItem["value"]);
                                    }
                                    else if (!string.IsNullOrEmpty((string)relationItem["label"]) && (string)relationItem["label"] == "father")
                                    {
                                        if (info.ContactsFatherRelation == null)
                                        {
                                            info.ContactsFatherRelation = new List<string>();
                                        }
                                        info.ContactsFatherRelation.Add((string)relationItem["value"]);
                                    }
                                    else if (!string.IsNullOrEmpty((string)relationItem["label"]) && (string)relationItem["label"] == "brother")
                                    {
                                        if (info.ContactsBrotherRelation == null)
                                        {
                                            info.ContactsBrotherRelation = new List<string>();
                                        }
                                        info.ContactsBrotherRelation.Add((string)relationItem["value"]);
                                    }
                                    else if (!string.IsNullOrEmpty((string)relationItem["label"]) && (string)relationItem["label"] == "sister")
                                    {
                                        if (info.ContactsSisterRelation == null)
                                        {
                                            info.ContactsSisterRelation = new List<string>();
                                        }
                                        info.ContactsSisterRelation.Add((string)relationItem["value"]);
                                    }
                                    else if (!string.IsNullOrEmpty((string)relationItem["label"]) && (string)relationItem["label"] == "spouse")
                                    {
                                        if (info.ContactsSpouseRelation == null)
                                        {
                                            info.ContactsSpouseRelation = new List<string>();
                                        }
                                        info.ContactsSpouseRelation.Add((string)relationItem["value"]);
                                    }
                                    else if (!string.IsNullOrEmpty((string)relationItem["label"]) && (string)relationItem["label"] == "child")
                                    {
                                        if (info.ContactsChildRelation == null)
                                        {
                                            info.ContactsChildRelation = new List<string>();
                                        }
                                        info.ContactsChildRelation.Add((string)relationItem["value"]);
                                    }
                                    else if (!string.IsNullOrEmpty((string)relationItem["label"]) && (string)relationItem["label"] == "friend")
                                    {
                                        if (info.ContactsFriendRelation == null)
                                        {
                                            info.ContactsFriendRelation = new List<string>();
                                        }
                                        info.ContactsFriendRelation.Add((string)relationItem["value"]);
                                    }
                                    else if (!string.IsNullOrEmpty((string)relationItem["label"]) && (string)relationItem["label"] == "relative")
                                    {
                                        if (info.ContactsRelativeRelation == null)
                                        {
                                            info.ContactsRelativeRelation = new List<string>();
                                        }
                                        info.ContactsRelativeRelation.Add((string)relationItem["value"]);
                                    }
                                    else if (!string.IsNullOrEmpty((string)relationItem["label"]) && (string)relationItem["label"] == "domestic_partner")
                                    {
                                        if (info.ContactsDomesticRelation == null)
                                        {
                                            info.ContactsDomesticRelation = new List<string>();
                                        }
                                        info.ContactsDomesticRelation.Add((string)relationItem["value"]);
                                    }
                                    else if (!string.IsNullOrEmpty((string)relationItem["label"]) && (string)relationItem["label"] == "partner")
                                    {
                                        if (info.ContactsPartnerRelation == null)
                                        {
                                            info.ContactsPartnerRelation = new List<string>();
                                        }
                                        info.ContactsPartnerRelation.Add((string)relationItem["value"]);
                                    }
                                    else if (!string.IsNullOrEmpty((string)relationItem["label"]) && (string)relationItem["label"] == "manager")
                                    {
                                        if (info.ContactsManagerRelation == null)
                                        {
                                            info.ContactsManagerRelation = new List<string>();
                                        }
                                        info.ContactsManagerRelation.Add((string)relationItem["value"]);
                                    }
                                    else if (!string.IsNullOrEmpty((string)relationItem["label"]) && (string)relationItem["label"] == "assistant")
                                    {
                                        if (info.ContactsAssistantRelation == null)
                                        {
                                            info.ContactsAssistantRelation = new List<string>();
                                        }
                                        info.ContactsAssistantRelation.Add((string)relationItem["value"]);
                                    }
                                    else if (!string.IsNullOrEmpty((string)relationItem["label"]) && (string)relationItem["label"] == "referred_by")
                                    {
                                        if (info.ContactsRefrenceRelation == null)
                                        {
                                            info.ContactsRefrenceRelation = new List<string>();
                                        }
                                        info.ContactsRefrenceRelation.Add((string)relationItem["value"]);
                                    }
                                    else if (!string.IsNullOrEmpty((string)relationItem["label"]))
                                    {
                                        if (info.ContactsOtherRelation == null)
                                        {
                                            info.ContactsOtherRelation = new List<string>();
                                        }
                                        info.ContactsOtherRelation.Add((string)relationItem["value"]);
                                    }
                                }
                            }

                            // Social accounts are sorted the same way. The label "msn" is stored
                            // in ContactsWindowsAccount, and unknown non-empty labels go to
                            // ContactsOtherAccount.
                            JToken accountNum = member["socialAccount"];
                            if (accountNum != null)
                            {
                                foreach (JObject accountNumItem in accountNum)
                                {
                                    if (!string.IsNullOrEmpty((string)accountNumItem["label"]) && (string)accountNumItem["label"] == "whatsapp")
                                    {
                                        if (info.ContactsWhatsAppAccount == null)
                                        {
                                            info.ContactsWhatsAppAccount = new List<string>();
                                        }
                                        info.ContactsWhatsAppAccount.Add((string)accountNumItem["value"]);
                                    }
                                    else if (!string.IsNullOrEmpty((string)accountNumItem["label"]) && (string)accountNumItem["label"] == "hangouts")
                                    {
                                        if (info.ContactsHangoutsAccount == null)
                                        {
                                            info.ContactsHangoutsAccount = new List<string>();
                                        }
                                        info.ContactsHangoutsAccount.Add((string)accountNumItem["value"]);
                                    }
                                    else if (!string.IsNullOrEmpty((string)accountNumItem["label"]) && (string)accountNumItem["label"] == "qq")
                                    {
                                        if (info.ContactsQQAccount == null)
                                        {
                                            info.ContactsQQAccount = new List<string>();
                                        }
                                        info.ContactsQQAccount.Add((string)accountNumItem["value"]);
                                    }
                                    else if (!string.IsNullOrEmpty((string)accountNumItem["label"]) && (string)accountNumItem["label"] == "skype")
                                    {
                                        if (info.ContactsSkypeAccount == null)
                                        {
                                            info.ContactsSkypeAccount = new List<string>();
                                        }
                                        info.ContactsSkypeAccount.Add((string)accountNumItem["value"]);
                                    }
                                    else if (!string.IsNullOrEmpty((string)accountNumItem["label"]) && (string)accountNumItem["label"] == "yahoo")
                                    {
                                        if (info.ContactsYahooAccount == null)
                                        {
                                            info.ContactsYahooAccount = new List<string>();
                                        }
                                        info.ContactsYahooAccount.Add((string)accountNumItem["value"]);
                                    }
                                    else if (!string.IsNullOrEmpty((string)accountNumItem["label"]) && (string)accountNumItem["label"] == "aim")
                                    {
                                        if (info.ContactsAimAccount == null)
                                        {
                                            info.ContactsAimAccount = new List<string>();
                                        }
                                        info.ContactsAimAccount.Add((string)accountNumItem["value"]);
                                    }
                                    else if (!string.IsNullOrEmpty((string)accountNumItem["label"]) && (string)accountNumItem["label"] == "icq")
                                    {
                                        if (info.ContactsIcqAccount == null)
                                        {
                                            info.ContactsIcqAccount = new List<string>();
                                        }
                                        info.ContactsIcqAccount.Add((string)accountNumItem["value"]);
                                    }
                                    else if (!string.IsNullOrEmpty((string)accountNumItem["label"]) && (string)accountNumItem["label"] == "jabber")
                                    {
                                        if (info.ContactsJabberAccount == null)
                                        {
                                            info.ContactsJabberAccount = new List<string>();
                                        }
                                        info.ContactsJabberAccount.Add((string)accountNumItem["value"]);
                                    }
                                    else if (!string.IsNullOrEmpty((string)accountNumItem["label"]) && (string)accountNumItem["label"] == "msn")
                                    {
                                        if (info.ContactsWindowsAccount == null)
                                        {
                                            info.ContactsWindowsAccount = new List<string>();
                                        }
                                        info.ContactsWindowsAccount.Add((string)accountNumItem["value"]);
                                    }
                                    else if (!string.IsNullOrEmpty((string)accountNumItem["label"]))
                                    {
                                        if (info.ContactsOtherAccount == null)
                                        {
                                            info.ContactsOtherAccount = new List<string>();
                                        }
                                        info.ContactsOtherAccount.Add((string)accountNumItem["value"]);
                                    }
                                }
                            }

                            // Name choice has three steps: a non-empty "name", else telephonyName,
                            // else "No Name". telephonyName can only be empty if the number that
                            // set it had a null or empty value. After this step ContactsName is
                            // never null, so the Length checks below are safe to run.
                            if (string.IsNullOrEmpty((string)member["name"]))
                            {
                                if (string.IsNullOrEmpty(telephonyName))
                                {
                                    info.ContactsName = "No Name";
                                }
                                else
                                {
                                    info.ContactsName = telephonyName;
                                }
                            }
                            else
                            {
                                info.ContactsName = (string)member["name"];
                            }

                            // Takes the first and second characters, each as a one-character
                            // string, so a one-character name leaves secondShortenName empty.
                            string shortenName = string.Empty;
                            if (info.ContactsName.Length > 0)
                            {
                                shortenName = info.ContactsName.Substring(0, 1);
                            }

                            string secondShortenName = string.Empty;
                            if (info.ContactsName.Length > 1)
                            {
                                secondShortenName = info.ContactsName.Substring(1, 1);
                            }

                            // ContactsNameNumber is set true when the name begins with an ASCII
                            // digit, for example a name taken from a phone number. It is never set
                            // false here, so a name like "Anna" keeps whatever value the model
                            // starts with.
                            if (!string.IsNullOrEmpty(shortenName))
                            {
                                char[] nameStr = shortenName.ToCharArray();
                                if ((nameStr[0] >= '0') && (nameStr[0] <= '9'))
                                {
                                    info.ContactsNameNumber = true;
                                }
                            }

                            // Also treats a leading "+" followed by a digit as a number.
                            // "+8613..." sets the flag, while "+" alone or "+A" does not.
                            if (!string.IsNullOrEmpty(shortenName) && shortenName == "+" && !string.IsNullOrEmpty(secondShortenName))
                            {
                                char[] nameStr = secondShortenName.ToCharArray();
                                if ((nameStr[0] >= '0') && (nameStr[0] <= '9'))
                                {
                                    info.ContactsNameNumber = true;
                                }
                            }

                            // The default picture is a WPF pack URI into this assembly's theme
                            // images. It is used whenever no matching photo file is found.
                            info.ContactsHeadPic = @"/DeleteDataRecover;component/Themes/Images/Data/Normal_contact.png";
                            // Finds the first contactPathKeys entry whose KeySource equals the
                            // contact's "photo" value. If that entry's local file is empty, the
                            // default picture is kept and the search stops. If the file does not
                            // exist, FileInfo.Length throws, and the outer catch ends processing
                            // for this contact and every later one.
                            string sourcePath = (string)member["photo"];
                            foreach (SizeStringPathKey item in contactPathKeys)
                            {
                                if (item.KeySource == sourcePath)
                                {
                                    FileInfo fi = new FileInfo(item.KeyPath);
                                    if (fi.Length <= 0)
                                    {
                                        break;
                                    }
                                    info.ContactsHeadPic = item.KeyPath;
                                    break;
                                }
                            }

                            // The same info object goes into both collections, so a change made
                            // through one is seen through the other. All three counters go up by
                            // one per contact added.
                            ContactsInfoFiles.Add(info);
                            ContactsClassification.AllDataFileInfos.Add(info);
                            ++ContactsCountTotal;
                            ++ContactsSearchCountTotal;
                            ++AllDataCountTotal;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("HandleContact", ex);
            }
            // Runs after the try/catch, so it counts the call whatever happened inside.
            ++pullFileCount;
        }

        /// <summary>
        /// Loads a whole JSON file into a JObject, or returns null after logging a warning when the
        /// file does not exist. The file is opened read-only with FileShare.ReadWrite, so the open
        /// still works while another process has the file open for writing. Invalid JSON or a
        /// top-level array makes the deserializer throw. Nothing is caught here, so the exception
        /// goes to the caller's catch block.
        /// </summary>
        private JObject ReadFromJsonFile(string jsonFile)
        {
            if (!File.Exists(jsonFile))
            {
                // Only the bare file name is logged, not the full temp path.
                string fileName = Path.GetFileName(jsonFile);
                logger.Warn(fileName + " not exist");
                return null;
            }
            JObject jObj = null;
            using (FileStream fileStream = new FileStream(jsonFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {

                using (StreamReader file = new StreamReader(fileStream))
                {
                    JsonSerializer se = new JsonSerializer();
                    JsonReader jReader = new JsonTextReader(file);
                    // An empty file makes Deserialize return null instead of throwing, and that
                    // case is logged below.
                    jObj = se.Deserialize<JObject>(jReader);
                    jReader.Close();
                }
            }

            // A null result is returned as is, so callers must check for null, as both handlers
            // here do.
            if (jObj == null)
            {
                logger.Warn("read json file convert to obj is null,json file:" + jsonFile);
            }
            return jObj;
        }

        /// <summary>
        /// Reads contactPath.json and issues up to two SDK requests for the current device,
        /// identified by its serial. If the file is missing or empty, neither request is made. Any
        /// exception, including one from the SDK calls or from reading the current device, is
        /// logged and nothing more is done.
        /// </summary>
        private void HandleContactProfilePath()
        {
            try
            {
                logger.Info("contacts profile path call back");
                string filePath = Path.Combine(TempInfoHelper.AppTempPath, "contactPath.json");
                // Starts as an empty list so the Count check below is valid even when "filePath"
                // is absent.
                List<string> resultList = new List<string>();

                JObject pathJobj = ReadFromJsonFile(filePath);
                if (pathJobj != null)
                {
                    // A hard cast. A "filePath" value that is not an array throws and goes to the
                    // catch block.
                    JArray arrayObj = (JArray)pathJobj["filePath"];
                    if (arrayObj != null)
                    {
                        // For string elements, ToString returns the raw text without quotes, so
                        // each list item is a plain path.
                        resultList = arrayObj.Select(a => a.ToString()).ToList();
                    }
                    // The file-list request is skipped when there are no paths. For paths "a" and
                    // "b", the SDK receives the indented JSON text of the array ["a","b"] along
                    // with the code 0x4000.
                    if (resultList.Count > 0)
                    {
                        string deviceRequestModle = JsonConvert.SerializeObject(resultList.ToArray(), Newtonsoft.Json.Formatting.Indented);
                        // The returned int is only logged and passed to SendGetDeviceDataFailedGa.
                        // Nothing here branches on it.
                        int rt = _serverSDK.GetDeviceDataWithInfoApp(_deviceManager.CurrentDevice.Serial, 0x4000, deviceRequestModle);
                        logger.Info("request contact profile result:" + rt.ToString());
                        SendGetDeviceDataFailedGa(rt);
                    }
                    // This request runs whenever the file parsed, even when the path list was
                    // empty or the first request returned a failure code.
                    int resultVcard = _serverSDK.GetDeviceDataApp(_deviceManager.CurrentDevice.Serial, 4);
                    logger.Info("request contact result:" + resultVcard.ToString());
                    SendGetDeviceDataFailedGa(resultVcard);
                }
            }
            catch (Exception ex)
            {
                // The whole exception text, stack trace included, goes into the log under a fixed
                // prefix.
                logger.Error("contactsInfo===>" + ex.ToString());
            }
        }
    }
}
