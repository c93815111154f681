/*
 * Turns scan callbacks from the device sync layer into view-model data. One handler switches on
 * TypeCount, reads the matching JSON file from the app temp folder or the JSON text passed in
 * Type, and fills the contact, message, call, picture, video and message-attachment collections
 * and their counters. The list branches (3, 5, 7, 8) record device paths in key lists and ask
 * _serverSDK to pull thumbnails or attachments. The per-file branches (12, 13, 15) then match each
 * pulled file against those lists by device path, while 14 adds to contactPathKeys for branch 2 to
 * read. TypeCount 1 can set isClickStop, which makes the list loops stop early. pullFileCount and
 * totleFilesCount carry progress across calls, and a TypeCount with no branch is ignored.
 */
using ADB;
using AndroidProc;
using AndroidProc.BackupAnalysis;
using app;
using DeleteDataRecover.Helper;
using DeleteDataRecover.Models;
using DeleteDataRecover.Models.EditMeta;
using DeleteDataRecover.UserControls;
using DeleteDataRecover.ViewModels.EditMeta;
using DeleteDataRecover.Views;
using DeleteDataRecover.Views.EditMeta;
using idevice_sideload;
using log4net;
using MiscHelper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media.Animation;
using thumbnaildecoder;
using TS;
using app.sdk;
using System.Diagnostics.Eventing.Reader;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        /// <summary>
        /// Handles one callback. TypeCount selects the branch, and Type is read only by branches 12
        /// to 15, where it must be a JSON object with "dest" and "src". Each branch returns after
        /// its work or falls out of the if-else chain, so one call touches one kind of data. The
        /// file branches open their FileStream and StreamReader outside their try, so an I/O error
        /// while opening a temp file reaches the caller. Parse errors inside the try are logged and
        /// swallowed. Values with no branch, such as 9, 10 or 16, do nothing at all.
        /// </summary>
        private void DataInfoChangedHandler(object sender, int TypeCount, string Type)
        {
            // Holds the temp-file path for branches 1, 2, 5 and 6. Branch 3 uses fileContactPath,
            // and branches 7 and 8 use their own fileNameAdb, so changing this variable affects
            // only those four branches.
            string fileNameAdbSuccess;
            // TypeCount 1 reads status.json, whose "permission" array holds entries that each
            // carry a "state". If any state differs from "1", the scan is halted. An empty array
            // lets the scan go on, because All returns true when there are no items. For example,
            // states "1","0","1" fail the check and trigger the stop, while "1","1" leave
            // everything running.
            if (TypeCount == 1)
            {
                // The file name is fixed and sits under TempInfoHelper.AppTempPath. The sync layer
                // is expected to have written it before this callback, and a missing file only
                // produces a log line with no stop.
                fileNameAdbSuccess=Path.Combine(TempInfoHelper.AppTempPath, "status.json");
                if (File.Exists(fileNameAdbSuccess))
                {
                    // FileShare.ReadWrite lets the file be opened even while another process still
                    // has it open for writing. The using blocks dispose the stream on every return
                    // inside them, including the early ones in the try and the catch.
                    using (FileStream fs = new FileStream(fileNameAdbSuccess, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (StreamReader sr = new StreamReader(fs))
                        {
                            try
                            {
                                JsonSerializer serializer = new JsonSerializer();
                                JsonReader reader = new JsonTextReader(sr);
                                // Deserializing empty content gives null instead of throwing, so
                                // an empty status.json reaches the log branch below and does not
                                // stop the scan.
                                JObject jsonObj = serializer.Deserialize<JObject>(reader);
                                if (jsonObj != null)
                                {
                                    // If "permission" is missing, the indexer returns null and the
                                    // foreach throws. The catch below then writes the error to the
                                    // console, and the scan carries on unstopped.
                                    JToken permission = jsonObj["permission"];
                                    List<string> statePermission = new List<string>();
                                    foreach (JToken item in permission)
                                    {
                                        // Each permission entry must be a JSON object. A bare
                                        // value in the array makes this cast throw into the same
                                        // catch, and no stop decision is made for this call.
                                        JObject permissionItem = (JObject)item;
                                        string state = (string)permissionItem["state"];
                                        statePermission.Add(state);
                                    }
                                    //clear data permission state is dont't allow.
                                    if (!statePermission.All(item => item == "1"))
                                    {
                                        // Setting isClickStop makes the loops in later calls break
                                        // early. These are the contact loop (2), the contact-path
                                        // loop (3), the message loop (5), the call loop (6) and
                                        // the video loop (7). IsCanClickStop is cleared at the
                                        // same moment. Entries already added by earlier callbacks
                                        // are kept.
                                        isClickStop = true;
                                        IsCanClickStop = false;
                                        // The adb work is stopped through _adbService. The
                                        // thumbnail decoder is stopped as well, but only when
                                        // startAnalysisPicture is set. If picture analysis has not
                                        // started, StopScan is not called.
                                        _adbService.AdbCommandStop();
                                        if (startAnalysisPicture)
                                        {
                                            decoderThumb.StopScan();
                                        }
                                    }
                                }
                                else
                                {
                                    logger.Info("status.json is null!===>");
                                }
                                // By default, closing the JSON reader also closes the StreamReader
                                // under it. The enclosing using blocks then dispose again, which
                                // has no further effect.
                                reader.Close();
                                return;
                            }
                            catch (Exception ex)
                            {
                                // This branch reports failures with Console.WriteLine, not logger,
                                // so a bad status.json leaves no entry in the log4net output.
                                Console.WriteLine("status.json read===>" + ex.ToString());
                                return;
                            }
                        }
                    }
                }
                logger.Info("contact.json is not Exists====>");
                return;
            }
            else if (TypeCount == 2)
            {
                // TypeCount 2 reads contact.json, which holds a "contactsInfo" array. Each entry
                // becomes one MoreDataFileInfo, filled from its groups, URLs, dates, phones,
                // emails, addresses, relations, social accounts, name and photo. That entry is
                // added to ContactsInfoFiles and to the Contacts classification.
                logger.Info("Call Back CONTACT info===>");
                fileNameAdbSuccess = Path.Combine(TempInfoHelper.AppTempPath, "contact.json");
                if (File.Exists(fileNameAdbSuccess))
                {
                    // As in branch 1, the streams are opened before the try. Everything from
                    // parsing through building entries is covered by one catch, so any exception
                    // ends the import of the remaining contacts. Contacts added before the failure
                    // stay in the collections.
                    using (FileStream fs = new FileStream(fileNameAdbSuccess, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (StreamReader sr = new StreamReader(fs))
                        {
                            try
                            {
                                JsonSerializer serializer = new JsonSerializer();
                                JsonReader reader = new JsonTextReader(sr);
                                JObject jsonObj = serializer.Deserialize<JObject>(reader);
                                if (jsonObj != null)
                                {
                                    // A missing "contactsInfo" key adds nothing, but pullFileCount
                                    // is still raised after the streams close.
                                    JToken contactsInfo = jsonObj["contactsInfo"];
                                    if (contactsInfo != null)
                                    {
                                        foreach (JToken item in contactsInfo)
                                        {
                                            JObject contactsFileInfo = (JObject)item;
                                            // The stop flag is tested after the cast and before
                                            // any work, so a stop ends the loop between contacts
                                            // and never leaves a half-built entry in the
                                            // collections.
                                            if (isClickStop) { break; }
                                            // contactsTitleNumber is a field that this branch
                                            // never resets, so titles keep counting across calls.
                                            // If an earlier contact.json callback added three
                                            // contacts, the next one starts at "Contacts4".
                                            contactsTitleNumber++;
                                            MoreDataFileInfo folderContactsFileInfo = new MoreDataFileInfo();
                                            folderContactsFileInfo.Title = "Contacts" + contactsTitleNumber;
                                            folderContactsFileInfo.TitleParent = "Contacts";
                                            string contactsGroupString = string.Empty;
                                            // Group values are joined with commas. The four known
                                            // values, "Family", "Friends", "Coworkers" and "ICE",
                                            // are replaced by localized texts from
                                            // _view.GetRDString, and any other value is kept as
                                            // written. For example, "Friends" and "Club" give the
                                            // friends text + ",Club," before the trim below.
                                            JToken groups = contactsFileInfo["group"];
                                            if (groups != null)
                                            {
                                                foreach (JToken itemGroup in groups)
                                                {
                                                    JObject itemGroupInfo = (JObject)itemGroup;
                                                    if ((string)itemGroupInfo["value"] == "Family")
                                                    {
                                                        contactsGroupString += _view.GetRDString("scan_contacts_faily") + ",";
                                                    }
                                                    else if ((string)itemGroupInfo["value"] == "Friends")
                                                    {
                                                        contactsGroupString += _view.GetRDString("scan_contacts_friends") + ",";
                                                    }
                                                    else if ((string)itemGroupInfo["value"] == "Coworkers")
                                                    {
                                                        contactsGroupString += _view.GetRDString("scan_contacts_coworkers") + ",";
                                                    }
                                                    else if ((string)itemGroupInfo["value"] == "ICE")
                                                    {
                                                        contactsGroupString += _view.GetRDString("scan_contacts_emergency") + ",";
                                                    }
                                                    else
                                                    {
                                                        contactsGroupString += (string)itemGroupInfo["value"] + ",";
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // When the "group" key is absent, the localized
                                                // not-assigned text is used. An empty "group" array
                                                // is not absent, so it leaves the string empty.
                                                contactsGroupString += _view.GetRDString("scan_contacts_not_assigned");
                                            }
                                            // The guard keeps Substring(0, -1) from throwing when
                                            // nothing was appended, as with an empty "group"
                                            // array. Otherwise the last character is dropped, and
                                            // after the group loop that character is the trailing
                                            // comma.
                                            if (!string.IsNullOrEmpty(contactsGroupString))
                                            {
                                                contactsGroupString = contactsGroupString.Substring(0, contactsGroupString.Length - 1);
                                            }
                                            folderContactsFileInfo.ContactsGroup = contactsGroupString;
                                            // When "url" is present, the cast requires it to be a
                                            // JSON array. An object or plain string there throws,
                                            // and the catch ends the import. Each URL token is
                                            // stored through ToString, which for a string token
                                            // gives the bare text without quotes.
                                            JArray urlArray = (JArray)contactsFileInfo["url"];
                                            if (urlArray != null)
                                            {
                                                for (int i = 0; i < urlArray.Count; i++)
                                                {
                                                    // The list is created only on the first URL, so a
                                                    // contact with no URLs keeps ContactsUrl as null,
                                                    // not as an empty list. The same lazy creation is
                                                    // used for every list below, so code reading these
                                                    // lists must allow for null.
                                                    if (folderContactsFileInfo.ContactsUrl == null)
                                                    {
                                                        folderContactsFileInfo.ContactsUrl = new List<string>();
                                                    }
                                                    folderContactsFileInfo.ContactsUrl.Add(urlArray[i].ToString());
                                                }
                                            }
                                            // Date entries are split by label. "birthday" and
                                            // "anniversary" each go to their own list, and any
                                            // other non-empty label goes to ContactsOtherDay.
                                            // Entries with an empty or missing label are dropped.
                                            JToken dailys = contactsFileInfo["daily"];
                                            if (dailys != null)
                                            {
                                                foreach (JToken itemDaily in dailys)
                                                {
                                                    JObject itemDailyInfo = (JObject)itemDaily;
                                                    // The label is converted to string once for the
                                                    // emptiness test and again for the comparison. A
                                                    // label in different letter case, such as
                                                    // "Birthday", fails the exact match and lands in
                                                    // ContactsOtherDay.
                                                    if (!string.IsNullOrEmpty((string)itemDailyInfo["label"]) && (string)itemDailyInfo["label"] == "birthday")
                                                    {
                                                        if (folderContactsFileInfo.ContactsBirthdayDay == null)
                                                        {
                                                            folderContactsFileInfo.ContactsBirthdayDay = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsBirthdayDay.Add((string)itemDailyInfo["value"]);
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemDailyInfo["label"]) && (string)itemDailyInfo["label"] == "anniversary")
                                                    {
                                                        if (folderContactsFileInfo.ContactsAnniversaryDay == null)
                                                        {
                                                            folderContactsFileInfo.ContactsAnniversaryDay = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsAnniversaryDay.Add((string)itemDailyInfo["value"]);
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemDailyInfo["label"]))
                                                    {
                                                        if (folderContactsFileInfo.ContactsOtherDay == null)
                                                        {
                                                            folderContactsFileInfo.ContactsOtherDay = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsOtherDay.Add((string)itemDailyInfo["value"]);
                                                    }
                                                }
                                            }
                                            // A missing scalar field converts to null, so these
                                            // four properties stay null rather than becoming empty
                                            // strings.
                                            folderContactsFileInfo.ContactsNotes = (string)contactsFileInfo["note"];
                                            folderContactsFileInfo.ContactsOrganization = (string)contactsFileInfo["organization"];
                                            folderContactsFileInfo.ContactsDepartment = (string)contactsFileInfo["department"];
                                            folderContactsFileInfo.ContactsJob = (string)contactsFileInfo["job"];
                                            // contactsNameCopy is the fallback display name used
                                            // when "name" is empty. It starts as "No Name" and is
                                            // overwritten only when a label's list is first
                                            // created, so it ends up as the first number of the
                                            // last new label kind. For mobile "1-2", home "3",
                                            // mobile "4", it becomes "1-2", then "3", and stays
                                            // "3". It keeps its dashes, unlike the stored numbers.
                                            string contactsNameCopy = "No Name";
                                            JToken phoneNumbers = contactsFileInfo["phoneNumber"];
                                            if (phoneNumbers != null)
                                            {
                                                foreach (JToken itemPhoneNumber in phoneNumbers)
                                                {
                                                    JObject itemPhoneNumberInfo = (JObject)itemPhoneNumber;
                                                    // Phone labels are tested in a fixed order: mobile,
                                                    // home, company, company_fax, home_fax, pager and
                                                    // callback. Any other non-empty label goes to
                                                    // ContactsOtherNumber. Numbers with an empty or
                                                    // missing label are skipped, so they are neither
                                                    // stored nor used for the fallback name.
                                                    if (!string.IsNullOrEmpty((string)itemPhoneNumberInfo["label"]) && (string)itemPhoneNumberInfo["label"] == "mobile")
                                                    {
                                                        if (folderContactsFileInfo.ContactsMobileNumber == null)
                                                        {
                                                            folderContactsFileInfo.ContactsMobileNumber = new List<string>();
                                                            // A null "value" on the first number of a kind sets
                                                            // the fallback to null. The name step below then
                                                            // turns that into "No Name", unless a later new
                                                            // label kind supplies a value.
                                                            contactsNameCopy = (string)itemPhoneNumberInfo["value"];
                                                        }
                                                        // Dashes are removed from the stored numbers only.
                                                        // The fallback name above keeps the raw value with
                                                        // its dashes. A null "value" is stored as null.
                                                        folderContactsFileInfo.ContactsMobileNumber.Add(((string)itemPhoneNumberInfo["value"])?.Replace("-", ""));
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemPhoneNumberInfo["label"]) && (string)itemPhoneNumberInfo["label"] == "home")
                                                    {
                                                        if (folderContactsFileInfo.ContactsHomeNumber == null)
                                                        {
                                                            folderContactsFileInfo.ContactsHomeNumber = new List<string>();
                                                            contactsNameCopy = (string)itemPhoneNumberInfo["value"];
                                                        }
                                                        folderContactsFileInfo.ContactsHomeNumber.Add(((string)itemPhoneNumberInfo["value"])?.Replace("-", ""));
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemPhoneNumberInfo["label"]) && (string)itemPhoneNumberInfo["label"] == "company")
                                                    {
                                                        if (folderContactsFileInfo.ContactsCompanyNumber == null)
                                                        {
                                                            folderContactsFileInfo.ContactsCompanyNumber = new List<string>();
                                                            contactsNameCopy = (string)itemPhoneNumberInfo["value"];
                                                        }
                                                        folderContactsFileInfo.ContactsCompanyNumber.Add(((string)itemPhoneNumberInfo["value"])?.Replace("-", ""));
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemPhoneNumberInfo["label"]) && (string)itemPhoneNumberInfo["label"] == "company_fax")
                                                    {
                                                        if (folderContactsFileInfo.ContactsWorkFaxNumber == null)
                                                        {
                                                            folderContactsFileInfo.ContactsWorkFaxNumber = new List<string>();
                                                            contactsNameCopy = (string)itemPhoneNumberInfo["value"];
                                                        }
                                                        folderContactsFileInfo.ContactsWorkFaxNumber.Add(((string)itemPhoneNumberInfo["value"])?.Replace("-", ""));
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemPhoneNumberInfo["label"]) && (string)itemPhoneNumberInfo["label"] == "home_fax")
                                                    {
                                                        if (folderContactsFileInfo.ContactsHomeFaxNumber == null)
                                                        {
                                                            folderContactsFileInfo.ContactsHomeFaxNumber = new List<string>();
                                                            contactsNameCopy = (string)itemPhoneNumberInfo["value"];
                                                        }
                                                        folderContactsFileInfo.ContactsHomeFaxNumber.Add(((string)itemPhoneNumberInfo["value"])?.Replace("-", ""));
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemPhoneNumberInfo["label"]) && (string)itemPhoneNumberInfo["label"] == "pager")
                                                    {
                                                        if (folderContactsFileInfo.ContactsPagerNumber == null)
                                                        {
                                                            folderContactsFileInfo.ContactsPagerNumber = new List<string>();
                                                            contactsNameCopy = (string)itemPhoneNumberInfo["value"];
                                                        }
                                                        folderContactsFileInfo.ContactsPagerNumber.Add(((string)itemPhoneNumberInfo["value"])?.Replace("-", ""));
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemPhoneNumberInfo["label"]) && (string)itemPhoneNumberInfo["label"] == "callback")
                                                    {
                                                        if (folderContactsFileInfo.ContactsCallBackNumber == null)
                                                        {
                                                            folderContactsFileInfo.ContactsCallBackNumber = new List<string>();
                                                            contactsNameCopy = (string)itemPhoneNumberInfo["value"];
                                                        }
                                                        folderContactsFileInfo.ContactsCallBackNumber.Add(((string)itemPhoneNumberInfo["value"])?.Replace("-", ""));
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemPhoneNumberInfo["label"]))
                                                    {
                                                        // This catch-all branch also sets the fallback name
                                                        // when its list is first made, so an unknown label
                                                        // can decide the display name just as a known one
                                                        // can.
                                                        if (folderContactsFileInfo.ContactsOtherNumber == null)
                                                        {
                                                            folderContactsFileInfo.ContactsOtherNumber = new List<string>();
                                                            contactsNameCopy = (string)itemPhoneNumberInfo["value"];
                                                        }
                                                        folderContactsFileInfo.ContactsOtherNumber.Add(((string)itemPhoneNumberInfo["value"])?.Replace("-", ""));
                                                    }
                                                }
                                            }
                                            // Emails labelled "home" or "company" have their own
                                            // lists, other non-empty labels go to
                                            // ContactsOtherEmail, and unlabelled emails are
                                            // dropped. Values are stored exactly as given, with no
                                            // dash stripping, and they never affect the display
                                            // name.
                                            JToken emails = contactsFileInfo["email"];
                                            if (emails != null)
                                            {
                                                foreach (JToken itemEmail in emails)
                                                {
                                                    JObject itemEmailInfo = (JObject)itemEmail;
                                                    if (!string.IsNullOrEmpty((string)itemEmailInfo["label"]) && (string)itemEmailInfo["label"] == "home")
                                                    {
                                                        if (folderContactsFileInfo.ContactsHomeEmail == null)
                                                        {
                                                            folderContactsFileInfo.ContactsHomeEmail = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsHomeEmail.Add((string)itemEmailInfo["value"]);
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemEmailInfo["label"]) && (string)itemEmailInfo["label"] == "company")
                                                    {
                                                        if (folderContactsFileInfo.ContactsCompanyEmail == null)
                                                        {
                                                            folderContactsFileInfo.ContactsCompanyEmail = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsCompanyEmail.Add((string)itemEmailInfo["value"]);
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemEmailInfo["label"]))
                                                    {
                                                        if (folderContactsFileInfo.ContactsOtherEmail == null)
                                                        {
                                                            folderContactsFileInfo.ContactsOtherEmail = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsOtherEmail.Add((string)itemEmailInfo["value"]);
                                                    }
                                                }
                                            }
                                            // Addresses are kept only for the labels "home",
                                            // "company" and "other". Unlike phones and emails,
                                            // there is no catch-all, so an address with any other
                                            // label, or with no label, is not stored.
                                            JToken addresses = contactsFileInfo["address"];
                                            if (addresses != null)
                                            {
                                                foreach (JToken itemAddress in addresses)
                                                {
                                                    JObject itemAddressInfo = (JObject)itemAddress;
                                                    if (!string.IsNullOrEmpty((string)itemAddressInfo["label"]) && (string)itemAddressInfo["label"] == "home")
                                                    {
                                                        if (folderContactsFileInfo.ContactsHomeAddress == null)
                                                        {
                                                            folderContactsFileInfo.ContactsHomeAddress = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsHomeAddress.Add((string)itemAddressInfo["value"]);
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemAddressInfo["label"]) && (string)itemAddressInfo["label"] == "company")
                                                    {
                                                        if (folderContactsFileInfo.ContactsCompanyAddress == null)
                                                        {
                                                            folderContactsFileInfo.ContactsCompanyAddress = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsCompanyAddress.Add((string)itemAddressInfo["value"]);
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemAddressInfo["label"]) && (string)itemAddressInfo["label"] == "other")
                                                    {
                                                        if (folderContactsFileInfo.ContactsOtherAddress == null)
                                                        {
                                                            folderContactsFileInfo.ContactsOtherAddress = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsOtherAddress.Add((string)itemAddressInfo["value"]);
                                                    }
                                                }
                                            }
                                            // Relation names go to one list per recognised label,
                                            // tested in order, and any other non-empty label falls
                                            // to ContactsOtherRelation. "domestic_partner" and
                                            // "partner" are distinct exact strings, so each lands
                                            // in its own list. A new label added here must come
                                            // before the catch-all branch, or it will never match.
                                            JToken relativeNames = contactsFileInfo["relativeName"];
                                            if (relativeNames != null)
                                            {
                                                foreach (JToken itemRelativeName in relativeNames)
                                                {
                                                    JObject itemRelativeNameInfo = (JObject)itemRelativeName;
                                                    // Each relation entry must be a JSON object. A bare
                                                    // value in "relativeName" makes the cast throw,
                                                    // which ends the whole contact import through the
                                                    // catch.
                                                    if (!string.IsNullOrEmpty((string)itemRelativeNameInfo["label"]) && (string)itemRelativeNameInfo["label"] == "parent")
                                                    {
                                                        if (folderContactsFileInfo.ContactsParentRelation == null)
                                                        {
                                                            folderContactsFileInfo.ContactsParentRelation = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsParentRelation.Add((string)itemRelativeNameInfo["value"]);
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemRelativeNameInfo["label"]) && (string)itemRelativeNameInfo["label"] == "mother")
                                                    {
                                                        if (folderContactsFileInfo.ContactsMotherRelation == null)
                                                        {
                                                            folderContactsFileInfo.ContactsMotherRelation = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsMotherRelation.Add((string)itemRelativeNameInfo["value"]);
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemRelativeNameInfo["label"]) && (string)itemRelativeNameInfo["label"] == "father")
                                                    {
                                                        if (folderContactsFileInfo.ContactsFatherRelation == null)
                                                        {
                                                            folderContactsFileInfo.ContactsFatherRelation = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsFatherRelation.Add((string)itemRelativeNameInfo["value"]);
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemRelativeNameInfo["label"]) && (string)itemRelativeNameInfo["label"] == "brother")
                                                    {
                                                        if (folderContactsFileInfo.ContactsBrotherRelation == null)
                                                        {
                                                            folderContactsFileInfo.ContactsBrotherRelation = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsBrotherRelation.Add((string)itemRelativeNameInfo["value"]);
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemRelativeNameInfo["label"]) && (string)itemRelativeNameInfo["label"] == "sister")
                                                    {
                                                        if (folderContactsFileInfo.ContactsSisterRelation == null)
                                                        {
                                                            folderContactsFileInfo.ContactsSisterRelation = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsSisterRelation.Add((string)itemRelativeNameInfo["value"]);
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemRelativeNameInfo["label"]) && (string)itemRelativeNameInfo["label"] == "spouse")
                                                    {
                                                        if (folderContactsFileInfo.ContactsSpouseRelation == null)
                                                        {
                                                            folderContactsFileInfo.ContactsSpouseRelation = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsSpouseRelation.Add((string)itemRelativeNameInfo["value"]);
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemRelativeNameInfo["label"]) && (string)itemRelativeNameInfo["label"] == "child")
                                                    {
                                                        if (folderContactsFileInfo.ContactsChildRelation == null)
                                                        {
                                                            folderContactsFileInfo.ContactsChildRelation = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsChildRelation.Add((string)itemRelativeNameInfo["value"]);
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemRelativeNameInfo["label"]) && (string)itemRelativeNameInfo["label"] == "friend")
                                                    {
                                                        if (folderContactsFileInfo.ContactsFriendRelation == null)
                                                        {
                                                            folderContactsFileInfo.ContactsFriendRelation = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsFriendRelation.Add((string)itemRelativeNameInfo["value"]);
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemRelativeNameInfo["label"]) && (string)itemRelativeNameInfo["label"] == "relative")
                                                    {
                                                        if (folderContactsFileInfo.ContactsRelativeRelation == null)
                                                        {
                                                            folderContactsFileInfo.ContactsRelativeRelation = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsRelativeRelation.Add((string)itemRelativeNameInfo["value"]);
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemRelativeNameInfo["label"]) && (string)itemRelativeNameInfo["label"] == "domestic_partner")
                                                    {
                                                        if (folderContactsFileInfo.ContactsDomesticRelation == null)
                                                        {
                                                            folderContactsFileInfo.ContactsDomesticRelation = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsDomesticRelation.Add((string)itemRelativeNameInfo["value"]);
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemRelativeNameInfo["label"]) && (string)itemRelativeNameInfo["label"] == "partner")
                                                    {
                                                        if (folderContactsFileInfo.ContactsPartnerRelation == null)
                                                        {
                                                            folderContactsFileInfo.ContactsPartnerRelation = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsPartnerRelation.Add((string)itemRelativeNameInfo["value"]);
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemRelativeNameInfo["label"]) && (string)itemRelativeNameInfo["label"] == "manager")
                                                    {
                                                        if (folderContactsFileInfo.ContactsManagerRelation == null)
                                                        {
                                                            folderContactsFileInfo.ContactsManagerRelation = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsManagerRelation.Add((string)itemRelativeNameInfo["value"]);
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemRelativeNameInfo["label"]) && (string)itemRelativeNameInfo["label"] == "assistant")
                                                    {
                                                        if (folderContactsFileInfo.ContactsAssistantRelation == null)
                                                        {
                                                            folderContactsFileInfo.ContactsAssistantRelation = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsAssistantRelation.Add((string)itemRelativeNameInfo["value"]);
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemRelativeNameInfo["label"]) && (string)itemRelativeNameInfo["label"] == "referred_by")
                                                    {
                                                        if (folderContactsFileInfo.ContactsRefrenceRelation == null)
                                                        {
                                                            folderContactsFileInfo.ContactsRefrenceRelation = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsRefrenceRelation.Add((string)itemRelativeNameInfo["value"]);
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemRelativeNameInfo["label"]))
                                                    {
                                                        if (folderContactsFileInfo.ContactsOtherRelation == null)
                                                        {
                                                            folderContactsFileInfo.ContactsOtherRelation = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsOtherRelation.Add((string)itemRelativeNameInfo["value"]);
                                                    }
                                                }
                                            }
                                            // Social accounts use the same label-to-list scheme.
                                            // Nine fixed labels each have a list, any other
                                            // non-empty label goes to ContactsOtherAccount, and
                                            // unlabelled entries are dropped. The stored value is
                                            // the raw "value" text.
                                            JToken socialAccounts = contactsFileInfo["socialAccount"];
                                            if (socialAccounts != null)
                                            {
                                                foreach (JToken itemSocialAccount in socialAccounts)
                                                {
                                                    JObject itemSocialAccountInfo = (JObject)itemSocialAccount;
                                                    if (!string.IsNullOrEmpty((string)itemSocialAccountInfo["label"]) && (string)itemSocialAccountInfo["label"] == "whatsapp")
                                                    {
                                                        if (folderContactsFileInfo.ContactsWhatsAppAccount == null)
                                                        {
                                                            folderContactsFileInfo.ContactsWhatsAppAccount = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsWhatsAppAccount.Add((string)itemSocialAccountInfo["value"]);
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemSocialAccountInfo["label"]) && (string)itemSocialAccountInfo["label"] == "hangouts")
                                                    {
                                                        if (folderContactsFileInfo.ContactsHangoutsAccount == null)
                                                        {
                                                            folderContactsFileInfo.ContactsHangoutsAccount = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsHangoutsAccount.Add((string)itemSocialAccountInfo["value"]);
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemSocialAccountInfo["label"]) && (string)itemSocialAccountInfo["label"] == "qq")
                                                    {
                                                        if (folderContactsFileInfo.ContactsQQAccount == null)
                                                        {
                                                            folderContactsFileInfo.ContactsQQAccount = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsQQAccount.Add((string)itemSocialAccountInfo["value"]);
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemSocialAccountInfo["label"]) && (string)itemSocialAccountInfo["label"] == "skype")
                                                    {
                                                        if (folderContactsFileInfo.ContactsSkypeAccount == null)
                                                        {
                                                            folderContactsFileInfo.ContactsSkypeAccount = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsSkypeAccount.Add((string)itemSocialAccountInfo["value"]);
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemSocialAccountInfo["label"]) && (string)itemSocialAccountInfo["label"] == "yahoo")
                                                    {
                                                        if (folderContactsFileInfo.ContactsYahooAccount == null)
                                                        {
                                                            folderContactsFileInfo.ContactsYahooAccount = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsYahooAccount.Add((string)itemSocialAccountInfo["value"]);
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemSocialAccountInfo["label"]) && (string)itemSocialAccountInfo["label"] == "aim")
                                                    {
                                                        if (folderContactsFileInfo.ContactsAimAccount == null)
                                                        {
                                                            folderContactsFileInfo.ContactsAimAccount = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsAimAccount.Add((string)itemSocialAccountInfo["value"]);
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemSocialAccountInfo["label"]) && (string)itemSocialAccountInfo["label"] == "icq")
                                                    {
                                                        if (folderContactsFileInfo.ContactsIcqAccount == null)
                                                        {
                                                            folderContactsFileInfo.ContactsIcqAccount = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsIcqAccount.Add((string)itemSocialAccountInfo["value"]);
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemSocialAccountInfo["label"]) && (string)itemSocialAccountInfo["label"] == "jabber")
                                                    {
                                                        if (folderContactsFileInfo.ContactsJabberAccount == null)
                                                        {
                                                            folderContactsFileInfo.ContactsJabberAccount = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsJabberAccount.Add((string)itemSocialAccountInfo["value"]);
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemSocialAccountInfo["label"]) && (string)itemSocialAccountInfo["label"] == "msn")
                                                    {
                                                        if (folderContactsFileInfo.ContactsWindowsAccount == null)
                                                        {
                                                            folderContactsFileInfo.ContactsWindowsAccount = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsWindowsAccount.Add((string)itemSocialAccountInfo["value"]);
                                                    }
                                                    else if (!string.IsNullOrEmpty((string)itemSocialAccountInfo["label"]))
                                                    {
                                                        if (folderContactsFileInfo.ContactsOtherAccount == null)
                                                        {
                                                            folderContactsFileInfo.ContactsOtherAccount = new List<string>();
                                                        }
                                                        folderContactsFileInfo.ContactsOtherAccount.Add((string)itemSocialAccountInfo["value"]);
                                                    }
                                                }
                                            }
                                            // The display name is the "name" field when it is
                                            // non-empty. Otherwise it is the fallback number from
                                            // the phone loop. If that fallback was set to null or
                                            // empty, the name is "No Name". A contact with no
                                            // phones and no name keeps the initial "No Name".
                                            if (string.IsNullOrEmpty((string)contactsFileInfo["name"]))
                                            {
                                                if (string.IsNullOrEmpty(contactsNameCopy))
                                                {
                                                    folderContactsFileInfo.ContactsName = "No Name";
                                                }
                                                else
                                                {
                                                    folderContactsFileInfo.ContactsName = contactsNameCopy;
                                                }
                                            }
                                            else
                                            {
                                                folderContactsFileInfo.ContactsName = (string)contactsFileInfo["name"];
                                            }
                                            string folderContactsNameCopy = string.Empty;
                                            string folderContactsNameCopy1 = string.Empty;
                                            // Every path above assigns a non-empty string, so
                                            // ContactsName is never null here and Length cannot
                                            // throw. The first and second characters are taken
                                            // only when the name is long enough.
                                            if (folderContactsFileInfo.ContactsName.Length > 0)
                                            {
                                                folderContactsNameCopy = folderContactsFileInfo.ContactsName.Substring(0, 1);
                                            }
                                            if (folderContactsFileInfo.ContactsName.Length > 1)
                                            {
                                                folderContactsNameCopy1 = folderContactsFileInfo.ContactsName.Substring(1, 1);
                                            }
                                            // ContactsNameNumber marks names that begin with a
                                            // digit (character codes 48 to 57 are '0' to '9'), or
                                            // with "+" followed by a digit. "5551234" and "+15"
                                            // set it, while "No Name" and "+A" leave it unset.
                                            // Nothing here ever sets it back to false.
                                            if (!string.IsNullOrEmpty(folderContactsNameCopy))
                                            {
                                                char[] charArray = folderContactsNameCopy.ToCharArray();
                                                if (charArray[0] >= 48 && charArray[0] <= 57)
                                                {
                                                    folderContactsFileInfo.ContactsNameNumber = true;
                                                }
                                            }
                                            if (!string.IsNullOrEmpty(folderContactsNameCopy) && folderContactsNameCopy == "+" && !string.IsNullOrEmpty(folderContactsNameCopy1))
                                            {
                                                char[] charArray = folderContactsNameCopy1.ToCharArray();
                                                if (charArray[0] >= 48 && charArray[0] <= 57)
                                                {
                                                    folderContactsFileInfo.ContactsNameNumber = true;
                                                }
                                            }
                                            // The head picture defaults to the bundled contact
                                            // image in the application's pack resources. It is
                                            // replaced by the KeyPath of the first contactPathKeys
                                            // entry whose KeySource equals the contact's "photo"
                                            // value. contactPathKeys is filled by branch 14, and
                                            // this loop sees only the keys present when it runs.
                                            folderContactsFileInfo.ContactsHeadPic = "/DeleteDataRecover;component/Themes/Images/Data/Normal_contact.png";
                                            string contactsPhoto = (string)contactsFileInfo["photo"];
                                            foreach (SizeStringPathKey item1 in contactPathKeys)
                                            {
                                                if (item1.KeySource == contactsPhoto)
                                                {
                                                    // A zero-length local file keeps the default picture
                                                    // and ends the search. A local file that no longer
                                                    // exists makes FileInfo.Length throw, and the catch
                                                    // then ends the import of the remaining contacts.
                                                    FileInfo fileInfo = new FileInfo(item1.KeyPath);
                                                    if (fileInfo.Length <= 0)
                                                    {
                                                        break;
                                                    }
                                                    folderContactsFileInfo.ContactsHeadPic = item1.KeyPath;
                                                    break;
                                                }
                                            }
                                            // Each contact is added both to the list shown and to
                                            // the classification's AllDataFileInfos. The contact,
                                            // search and overall counters each rise by one, so in
                                            // this branch ContactsSearchCountTotal stays equal to
                                            // ContactsCountTotal when both start equal.
                                            this.ContactsInfoFiles.Add(folderContactsFileInfo);
                                            ContactsClassification.AllDataFileInfos.Add(folderContactsFileInfo);
                                            ContactsCountTotal = ContactsCountTotal + 1;
                                            ContactsSearchCountTotal = ContactsSearchCountTotal + 1;
                                            AllDataCountTotal = AllDataCountTotal + 1;
                                        }
                                    }
                                }
                                else
                                {
                                    logger.Info("contactsInfo thumb json is null!!!!!");
                                }
                                reader.Close();
                            }
                            catch (Exception ex)
                            {
                                logger.Error("contactsInfo===>" + ex.ToString());
                            }
                        }
                    }
                }
                else
                {
                    logger.Info("contactsInfo.json is not Exists!!!!!");
                }
                // This line is outside every check and catch, so pullFileCount rises once per
                // contact.json callback, whether the file existed, parsed or failed.
                pullFileCount++;
                return;
            }
            else if (TypeCount == 3)
            {
                // TypeCount 3 reads contactPath.json, where "filePath" lists device paths of
                // contact photos. The paths are sent as one JSON array to GetDeviceDataWithInfoApp
                // with the contact-profile flag, and then contact data is requested. Branch 14
                // stores pulled contact photos, and branch 2 reads that store when it builds
                // contacts.
                string fileContactPath = Path.Combine(TempInfoHelper.AppTempPath, "contactPath.json");
                if (File.Exists(fileContactPath))
                {
                    using (FileStream fs = new FileStream(fileContactPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (StreamReader sr = new StreamReader(fs))
                        {
                            try
                            {
                                // The list is created before parsing so that it exists, and is
                                // empty, for the request code even when the JSON object is null.
                                List<string> contactPathLocal = new List<string>();
                                JsonSerializer serializer = new JsonSerializer();
                                JsonReader reader = new JsonTextReader(sr);
                                JObject jsonObj = serializer.Deserialize<JObject>(reader);
                                if (jsonObj != null)
                                {
                                    // When present, "filePath" must be an array, or the cast
                                    // throws into the outer catch and neither SDK request is sent.
                                    // Each path token is added as its bare text through ToString.
                                    JArray photoPath = (JArray)jsonObj["filePath"];
                                    if (photoPath != null)
                                    {
                                        for (int i = 0; i < photoPath.Count; i++)
                                        {
                                            // A stop request cuts the path list short. The paths
                                            // gathered so far are still sent, and contacts are
                                            // still requested afterwards.
                                            if (isClickStop) { break; }
                                            contactPathLocal.Add(photoPath[i].ToString());
                                        }
                                    }
                                }
                                else
                                {
                                    logger.Info("contactsInfo thumb json is null===>");
                                }
                                // Serializing an empty list gives "[]", not an empty string, so
                                // the Count check below is what skips the thumbnail request. For
                                // example, two paths "a" and "b" become an indented JSON array of
                                // those two strings.
                                string callBackSyncThumbnailList = JsonConvert.SerializeObject(contactPathLocal.ToArray(), Newtonsoft.Json.Formatting.Indented);
                                try
                                {
                                    if (!string.IsNullOrEmpty(callBackSyncThumbnailList) && contactPathLocal.Count > 0)
                                    {
                                        // The command is the bitwise OR of a pull-mode flag and a
                                        // data-kind flag, cast to int. The result code is only
                                        // logged, so a failed pull does not stop the contact
                                        // request that follows.
                                        int getDeviceDataWithInfoAppResult = _serverSDK.GetDeviceDataWithInfoApp(_deviceManager.CurrentDevice.Serial, (int)SyncCMDTYPE.CMD_PULL_WITH_THUMBNAIL_APP_STANDARD | (int)SyncCMDTYPE.CONTACT_PROFILE, callBackSyncThumbnailList);
                                        logger.Info("GetDeviceDataWithInfoApp Result CONTACT_PROFILE===>" + getDeviceDataWithInfoAppResult);
                                    }
                                    // The contact request is sent even when no photo paths were
                                    // found or the JSON object was null. Contacts can therefore
                                    // arrive with no photo keys stored, and they then keep the
                                    // default head picture.
                                    int getDeviceDataAppResult = _serverSDK.GetDeviceDataApp(_deviceManager.CurrentDevice.Serial, (int)SyncCMDTYPE.REQUEST_CONTACT | (int)SyncCMDTYPE.CMD_PULL_APP_STANDARD);
                                    logger.Info("GetDeviceDataApp Result REQUEST_CONTACT===>" + getDeviceDataAppResult);
                                    logger.Info("GetDeviceDataWithInfoApp contacts photo CallBack===>");
                                }
                                catch (Exception ex)
                                {
                                    // An exception from either SDK call lands here, including a
                                    // null CurrentDevice that fails on Serial. If the first call
                                    // throws, the second is skipped. The log text mentions video,
                                    // but this is the contact branch.
                                    logger.Error("GetDeviceDataWithInfoApp Video Excrption===>" + pullFileCount + "=" + ex.ToString());
                                }
                                reader.Close();
                                return;
                            }
                            catch (Exception ex)
                            {
                                logger.Error("contactsInfo===>" + ex.ToString());
                                return;
                            }
                        }
                    }
                }
                // This point is reached only when contactPath.json does not exist. No request of
                // any kind is sent then, and pullFileCount is not raised.
                logger.Info("contactsInfo.json is not Exists!!!!!");
                return;
            }
            else if (TypeCount == 4)
            {
                // TypeCount 4 only raises pullFileCount. It reads no file and changes no
                // collection.
                pullFileCount++;
                return;
            }
            else if (TypeCount == 5)
            {
                // TypeCount 5 reads sms.json, whose "groups" array holds conversations, each with
                // an "sms" array. A group whose "id" is not "mms" becomes one message entry. A
                // group with id "mms" is only read for attachment paths, and all of those are then
                // requested from the device in one batch.
                logger.Info("Call Back Sms info===>");
                fileNameAdbSuccess = Path.Combine(TempInfoHelper.AppTempPath, "sms.json");
                if (File.Exists(fileNameAdbSuccess))
                {
                    using (FileStream fs = new FileStream(fileNameAdbSuccess, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (StreamReader sr = new StreamReader(fs))
                        {
                            try
                            {
                                JsonSerializer serializer = new JsonSerializer();
                                JsonReader reader = new JsonTextReader(sr);
                                JObject jsonObj = serializer.Deserialize<JObject>(reader);
                                if (jsonObj != null)
                                {
                                    JToken messages = jsonObj["groups"];
                                    if (messages != null)
                                    {
                                        // mmsPath gathers attachment paths from every mms group in
                                        // the file, so a single SDK request covers them all after
                                        // the loop.
                                        List<string> mmsPath = new List<string>();
                                        foreach (JToken item in messages)
                                        {
                                            JObject messageObj = (JObject)item;
                                            // The stop flag ends the group loop, but the
                                            // attachment request after the loop still runs for
                                            // paths already gathered. messageTitleNumber is raised
                                            // before the mms test, so mms groups also use a
                                            // number. Titles can therefore skip values, such as
                                            // "Message1" then "Message3".
                                            if (isClickStop) { break; }
                                            MoreDataFileInfo folderMessageFileInfo = new MoreDataFileInfo();
                                            messageTitleNumber++;
                                            if ((string)messageObj["id"] != "mms")
                                            {
                                                JToken smsMessageInfos = messageObj["sms"];
                                                if (smsMessageInfos != null)
                                                {
                                                    foreach (JToken itemSms in smsMessageInfos)
                                                    {
                                                        JObject itemSmsObj = (JObject)itemSms;
                                                        // MessageName and MessageNumber are parallel lists,
                                                        // where position i in each describes the same
                                                        // participant. The member text below reads them
                                                        // together by index, so any change here must keep
                                                        // that pairing.
                                                        if (folderMessageFileInfo.MessageName == null)
                                                        {
                                                            folderMessageFileInfo.MessageName = new List<string>();
                                                        }
                                                        if (folderMessageFileInfo.MessageNumber == null)
                                                        {
                                                            folderMessageFileInfo.MessageNumber = new List<string>();
                                                        }
                                                        // Messages of type "3" add no participants, but they
                                                        // still get a detail row below. A message whose
                                                        // address and person are both empty is skipped for
                                                        // participants in the same way.
                                                        if ((string)itemSmsObj["type"] != "3")
                                                        {
                                                            if (!string.IsNullOrEmpty((string)itemSmsObj["address"]) || !string.IsNullOrEmpty((string)itemSmsObj["person"]))
                                                            {
                                                                // Both values lose their dashes before any
                                                                // comparison, so "555-1234" and "5551234" count as
                                                                // the same participant. A missing value becomes an
                                                                // empty string rather than null.
                                                                string address = ((string)itemSmsObj["address"] ?? string.Empty).Replace("-", "");
                                                                string person = ((string)itemSmsObj["person"] ?? string.Empty).Replace("-", "");
                                                                // A name is added for a new person, or for the
                                                                // address when the person is empty. For example,
                                                                // with address "555-1234" and an empty person, the
                                                                // address "5551234" is not yet in the list, so it is
                                                                // added as the name.
                                                                if (!folderMessageFileInfo.MessageName.Contains(person))
                                                                {
                                                                    if (string.IsNullOrEmpty(person))
                                                                    {
                                                                        if (!folderMessageFileInfo.MessageName.Contains(address))
                                                                        {
                                                                            folderMessageFileInfo.MessageName.Add(address);
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        folderMessageFileInfo.MessageName.Add(person);
                                                                    }
                                                                }

                                                                // A number is added only when it is new and
                                                                // MessageNumber is shorter than MessageName, so
                                                                // MessageNumber never gets ahead of MessageName.
                                                                // Continuing the example, "5551234" is new and the
                                                                // counts are 0 and 1, so it is added. A second
                                                                // message from the same address then adds nothing to
                                                                // either list.
                                                                if (!folderMessageFileInfo.MessageNumber.Contains(address) && folderMessageFileInfo.MessageNumber.Count != folderMessageFileInfo.MessageName.Count)

                                                                {
                                                                    // With an empty address, the person value stands in
                                                                    // as the number, unless it is already listed. A
                                                                    // participant is therefore never left without
                                                                    // something in the number list.
                                                                    if (string.IsNullOrEmpty(address))
                                                                    {
                                                                        if (!folderMessageFileInfo.MessageNumber.Contains(person))
                                                                        {
                                                                            folderMessageFileInfo.MessageNumber.Add(person);
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        folderMessageFileInfo.MessageNumber.Add(address);
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        // Every message gets a detail row, including type
                                                        // "3" and those without participants, in the order
                                                        // they appear in the file.
                                                        if (folderMessageFileInfo.ChatMessageDetail == null)
                                                        {
                                                            folderMessageFileInfo.ChatMessageDetail = new List<SelecteMessageDetail>();
                                                        }
                                                        SelecteMessageDetail selecteMessageDetail = new SelecteMessageDetail();
                                                        // A missing "date" gives the fixed text "1970/01/01
                                                        // 00:00:00". A present date is converted by
                                                        // TimeStampToDatetimeStrEx. Either way each row has
                                                        // a time string for the date parse below.
                                                        if ((string)itemSmsObj["date"] != null)
                                                        {
                                                            selecteMessageDetail.MessageTime = TimeConvertHelper.TimeStampToDatetimeStrEx((string)itemSmsObj["date"]);
                                                        }
                                                        else
                                                        {
                                                            selecteMessageDetail.MessageTime = "1970/01/01 00:00:00";
                                                        }
                                                        // The raw "type" string is stored unchanged, so the
                                                        // view sees the same codes that decided the
                                                        // participant logic above.
                                                        selecteMessageDetail.MessageType = (string)itemSmsObj["type"];
                                                        // Trailing newlines are trimmed only from non-empty
                                                        // bodies. An empty or missing body is stored as it
                                                        // came, either empty or null.
                                                        string serverBody = (string)itemSmsObj["body"];
                                                        if (string.IsNullOrEmpty(serverBody))
                                                        {
                                                            selecteMessageDetail.MessageContent = (string)itemSmsObj["body"];
                                                        }
                                                        else
                                                        {

                                                            selecteMessageDetail.MessageContent = serverBody.TrimEnd('\n');
                                                        }
                                                        folderMessageFileInfo.ChatMessageDetail.Add(selecteMessageDetail);

                                                    }

                                                    // The member text pairs names with numbers by index.
                                                    // A name that is empty or equal to its number shows
                                                    // just the number, and any other shows
                                                    // "name(number)", joined by commas. With names
                                                    // "P1","5551234" and numbers "111","5551234",
                                                    // MessageMember is "P1(111),5551234" and
                                                    // MessageMemberNoNumber is "P1,5551234". The loop
                                                    // bound is MessageNumber.Count, which never exceeds
                                                    // MessageName.Count.
                                                    if (folderMessageFileInfo.MessageName?.Count > 0 && folderMessageFileInfo.MessageNumber?.Count > 0)
                                                    {
                                                        string messagemembers = string.Empty;
                                                        string messagemembers1 = string.Empty;
                                                        for (int i = 0; i < folderMessageFileInfo.MessageNumber.Count; i++)
                                                        {
                                                            if (string.IsNullOrEmpty(folderMessageFileInfo.MessageName[i]))
                                                            {
                                                                messagemembers += folderMessageFileInfo.MessageNumber[i] + ",";
                                                            }
                                                            else if (folderMessageFileInfo.MessageName[i] == folderMessageFileInfo.MessageNumber[i])
                                                            {
                                                                messagemembers += folderMessageFileInfo.MessageNumber[i] + ",";
                                                            }
                                                            else
                                                            {
                                                                messagemembers += folderMessageFileInfo.MessageName[i] + "(" + folderMessageFileInfo.MessageNumber[i] + ")" + ",";
                                                            }
                                                            messagemembers1 += folderMessageFileInfo.MessageName[i] + ",";
                                                        }
                                                        // Both counts are above zero here, so each string
                                                        // ends in a comma, and Substring removes exactly
                                                        // that comma.
                                                        folderMessageFileInfo.MessageMember = messagemembers.Substring(0, messagemembers.Length - 1);
                                                        folderMessageFileInfo.MessageMemberNoNumber = messagemembers1.Substring(0, messagemembers1.Length - 1);
                                                    }
                                                    else
                                                    {
                                                        // When either list is empty, both member texts
                                                        // become the localized draft label. This happens
                                                        // when every message is of type "3" or lacks both
                                                        // address and person.
                                                        folderMessageFileInfo.MessageMember = this._view.GetRDString("scan_data_message_draft");
                                                        folderMessageFileInfo.MessageMemberNoNumber = this._view.GetRDString("scan_data_message_draft");
                                                    }

                                                    // A conversation counts as a group only when both
                                                    // lists hold more than one entry. Two messages from
                                                    // the same number never make a group.
                                                    if (folderMessageFileInfo.MessageName?.Count > 1 && folderMessageFileInfo.MessageNumber?.Count > 1)
                                                    {
                                                        folderMessageFileInfo.IsGroupMessage = true;
                                                    }
                                                    if (folderMessageFileInfo.ChatMessageDetail?.Count > 0)
                                                    {
                                                        // The last detail row, in sms.json order, supplies
                                                        // the entry's date and preview text. DateTime.Now is
                                                        // only a placeholder that TryParse overwrites.
                                                        string time = folderMessageFileInfo.ChatMessageDetail[folderMessageFileInfo.ChatMessageDetail.Count - 1].MessageTime;
                                                        DateTime dt = DateTime.Now;

                                                        // The stored time string is parsed again with en-US
                                                        // rules and reduced to yyyy/MM/dd. Text that does
                                                        // not parse, whether an odd timestamp or an empty
                                                        // one, shows "0000/00/00".
                                                        if (DateTime.TryParse(time, CultureInfo.CreateSpecificCulture("en-US"), DateTimeStyles.None, out dt))
                                                        {
                                                            time = dt.ToString("yyyy/MM/dd");
                                                        }
                                                        else
                                                        {
                                                            time = "0000/00/00";
                                                        }
                                                        folderMessageFileInfo.MessageData = time;
                                                        folderMessageFileInfo.MessageLateContent = folderMessageFileInfo.ChatMessageDetail[folderMessageFileInfo.ChatMessageDetail.Count - 1].MessageContent;
                                                    }
                                                }
                                                // Every non-mms group is added with its title and
                                                // counters raised, even one without an "sms" array.
                                                // In that case its member, date and preview fields
                                                // stay unset.
                                                folderMessageFileInfo.Title = "Message" + messageTitleNumber;
                                                folderMessageFileInfo.TitleParent = "Messages";
                                                MessageInfoFiles.Add(folderMessageFileInfo);
                                                MessageClassification.AllDataFileInfos.Add(folderMessageFileInfo);
                                                MessageCountTotal = MessageCountTotal + 1;
                                                MessageSearchCountTotal = MessageSearchCountTotal + 1;
                                                AllDataCountTotal = AllDataCountTotal + 1;
                                            }
                                            else
                                            {
                                                // Only the attachment paths matter for an mms group.
                                                // Its sms entries add no detail rows and no message
                                                // entry.
                                                JToken smsMessageInfos = messageObj["sms"];
                                                if (smsMessageInfos != null)
                                                {
                                                    foreach (JToken itemSms in smsMessageInfos)
                                                    {
                                                        JObject itemSmsObj = (JObject)itemSms;
                                                        // Each attachment with a non-empty "content" is
                                                        // queued for pulling. A key ties that content path
                                                        // (KeyPath) to the attachment's "path" value
                                                        // (KeySource), so branch 15 can later recover the
                                                        // original file name and extension.
                                                        JToken mmsPaths = itemSmsObj["mmsPath"];
                                                        if (mmsPaths != null)
                                                        {
                                                            foreach (JToken itemMmsPath in mmsPaths)
                                                            {
                                                                JObject itemMmsPathObj = (JObject)itemMmsPath;
                                                                string serverMmsPath = (string)itemMmsPathObj["content"];
                                                                if (!string.IsNullOrEmpty(serverMmsPath))
                                                                {
                                                                    mmsPath.Add(serverMmsPath);
                                                                    SizeStringPathKey folderMessageFileKey = new SizeStringPathKey();
                                                                    folderMessageFileKey.KeySource = (string)itemMmsPathObj["path"];
                                                                    folderMessageFileKey.KeyPath = serverMmsPath;
                                                                    mmsPathKeys.Add(folderMessageFileKey);
                                                                }
                                                            }
                                                        }
                                                    }
                                                    logger.Info("Have MMS Message===>");
                                                }
                                            }
                                        }
                                        // totleFilesCount grows by the number of attachments that
                                        // will be requested, adding to the totals from the video
                                        // and picture lists.
                                        totleFilesCount += mmsPath.Count;
                                        string callBackSyncMMSThumbList = JsonConvert.SerializeObject(mmsPath.ToArray(), Newtonsoft.Json.Formatting.Indented);
                                        try
                                        {
                                            // No request is made when the file held no
                                            // attachments. An SDK exception is logged, and the
                                            // message entries already built are kept.
                                            if (mmsPath.Count > 0)
                                            {
                                                int getDeviceDataWithInfoAppResult = _serverSDK.GetDeviceDataWithInfoApp(_deviceManager.CurrentDevice.Serial, (int)SyncCMDTYPE.CMD_PULL_WITH_THUMBNAIL_APP_STANDARD | (int)SyncCMDTYPE.SMS_ATTACHMENT, callBackSyncMMSThumbList);
                                                logger.Info("GetDeviceDataWithInfoApp Result SMS_ATTACHMENT===>" + getDeviceDataWithInfoAppResult);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            logger.Error("GetDeviceDataWithInfoApp Video Excrption===>" + pullFileCount + "=" + ex.ToString());
                                        }
                                    }
                                }
                                else
                                {
                                    logger.Info("Sms json is null!!!!!");
                                }
                                reader.Close();
                            }
                            catch (Exception ex)
                            {
                                logger.Error("Sms===>" + ex.ToString());
                            }
                        }
                    }
                }
                else
                {
                    logger.Info("Sms.json is not Exists!!!!!");
                }
                // As in branch 2, pullFileCount rises once per sms.json callback, whatever the
                // outcome.
                pullFileCount++;
                return;
            }
            else if (TypeCount == 6)
            {
                // TypeCount 6 reads call.json. Each "calllog" entry becomes one call entry with
                // name, number, time, direction and duration. Missing fields fall back to
                // localized unknown texts or fixed zero texts.
                logger.Info("Call Back CallHistory info===>");
                fileNameAdbSuccess = Path.Combine(TempInfoHelper.AppTempPath, "call.json");
                if (File.Exists(fileNameAdbSuccess))
                {
                    using (FileStream fs = new FileStream(fileNameAdbSuccess, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (StreamReader sr = new StreamReader(fs))
                        {
                            try
                            {
                                JsonSerializer serializer = new JsonSerializer();
                                JsonReader reader = new JsonTextReader(sr);
                                JObject jsonObj = serializer.Deserialize<JObject>(reader);
                                if (jsonObj != null)
                                {
                                    JToken calls = jsonObj["calllog"];
                                    if (calls != null)
                                    {
                                        foreach (JToken item in calls)
                                        {

                                            JObject callInfoItem = (JObject)item;
                                            // The stop flag ends the loop between calls, and
                                            // entries added before the stop remain.
                                            if (isClickStop) { break; }
                                            callTitleNumber++;
                                            MoreDataFileInfo folderCallhistoryFileInfo = new MoreDataFileInfo();
                                            folderCallhistoryFileInfo.Title = "Call" + callTitleNumber;
                                            folderCallhistoryFileInfo.TitleParent = "CallHistory";
                                            // The display name falls back to the phone number, and
                                            // then to the localized unknown text if both are
                                            // empty. The phone field gets the same final fallback
                                            // on its own, so a call with neither field shows the
                                            // unknown text twice.
                                            if (string.IsNullOrEmpty((string)callInfoItem["name"]))
                                            {
                                                folderCallhistoryFileInfo.CallName = (string)callInfoItem["phone"];
                                            }
                                            else
                                            {
                                                folderCallhistoryFileInfo.CallName = (string)callInfoItem["name"];
                                            }
                                            folderCallhistoryFileInfo.CallPhone = (string)callInfoItem["phone"];
                                            if (string.IsNullOrEmpty(folderCallhistoryFileInfo.CallName))
                                            {
                                                folderCallhistoryFileInfo.CallName = _view.GetRDString("scan_call_unknow");
                                            }
                                            if (string.IsNullOrEmpty(folderCallhistoryFileInfo.CallPhone))
                                            {
                                                folderCallhistoryFileInfo.CallPhone = _view.GetRDString("scan_call_unknow");
                                            }
                                            if (!string.IsNullOrEmpty((string)callInfoItem["date"]))
                                            {
                                                // Call times use TimeStampToDatetimeStr, not the Ex
                                                // variant used for messages. The default for a
                                                // missing date, "1970/01/01 00:00", has no seconds.
                                                folderCallhistoryFileInfo.CallData = TimeConvertHelper.TimeStampToDatetimeStr((string)callInfoItem["date"]);
                                            }
                                            else
                                            {
                                                folderCallhistoryFileInfo.CallData = "1970/01/01 00:00";
                                            }

                                            // Only types "1" and "2" get their own labels. Any
                                            // other type, including a missing one, gets the
                                            // no-type text.
                                            if ((string)callInfoItem["type"] == "1")
                                            {
                                                folderCallhistoryFileInfo.CallType = _view.GetRDString("scan_call_in_type");
                                            }
                                            else if ((string)callInfoItem["type"] == "2")
                                            {
                                                folderCallhistoryFileInfo.CallType = _view.GetRDString("scan_call_out_type");
                                            }
                                            else
                                            {
                                                folderCallhistoryFileInfo.CallType = _view.GetRDString("scan_call_no_type");
                                            }
                                            // A "0" duration shows "00:00:00". Any other value
                                            // must parse as an int. A missing duration is null,
                                            // which is not "0", so int.Parse throws and the catch
                                            // ends the import, keeping the calls already added.
                                            if ((string)callInfoItem["duration"] != "0")
                                            {
                                                int durationNumber = int.Parse((string)callInfoItem["duration"]);
                                                folderCallhistoryFileInfo.CallTime = TimeConvertHelper.NumberToDuration(durationNumber);
                                            }
                                            else
                                            {
                                                folderCallhistoryFileInfo.CallTime = "00:00:00";
                                            }
                                            // As with contacts, each call goes into both the list
                                            // shown and AllDataFileInfos, and three counters rise
                                            // together.
                                            this.CallHistoryInfoFiles.Add(folderCallhistoryFileInfo);
                                            CallHistoryClassification.AllDataFileInfos.Add(folderCallhistoryFileInfo);
                                            CallHistoryCountTotal = CallHistoryCountTotal + 1;
                                            CallHistorySearchCountTotal = CallHistorySearchCountTotal + 1;
                                            AllDataCountTotal = AllDataCountTotal + 1;
                                        }
                                    }
                                }
                                else
                                {
                                    logger.Info("CallHistory json is null!!!!!");
                                }
                                reader.Close();
                            }
                            catch (Exception ex)
                            {
                                logger.Error("CallHistory===>" + ex.ToString());
                            }
                        }
                    }
                }
                else
                {
                    logger.Info("CallHistory.json is not Exists!!!!!");
                }
                pullFileCount++;
                return;
            }
            else if (TypeCount == 7)//thumb group=video
            {
                // TypeCount 7 reads video.json, which lists videos under "video" with "path" and
                // "size". Each video becomes a key in videoPathKeys, which branch 13 reads for
                // sizes, and all paths are sent in one thumbnail request.
                string fileNameAdb = Path.Combine(TempInfoHelper.AppTempPath, "video.json");
                if (File.Exists(fileNameAdb))
                {
                    using (FileStream fs = new FileStream(fileNameAdb, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (StreamReader sr = new StreamReader(fs))
                        {
                            try
                            {
                                // The list is created before parsing so that the request code
                                // below can run with an empty list when the JSON object is null.
                                List<string> videoPath = new List<string>();
                                JsonSerializer serializer = new JsonSerializer();
                                JsonReader reader = new JsonTextReader(sr);
                                JObject jsonObj = serializer.Deserialize<JObject>(reader);
                                if (jsonObj != null)
                                {
                                    JToken thumbs = jsonObj["video"];
                                    // A missing "video" key returns at once: nothing is counted,
                                    // callPicVideoBack stays as it was, and no request is sent.
                                    if (thumbs == null) { return; }
                                    foreach (JToken item in thumbs)
                                    {
                                        JObject videoFileInfo = (JObject)item;
                                        if (isClickStop) { break; }
                                        SizeStringPathKey videoFileKey = new SizeStringPathKey();
                                        string serverPath = (string)videoFileInfo["path"];
                                        // A missing "path" is still added as null to both the
                                        // request list and the key list.
                                        videoPath.Add(serverPath);
                                        videoFileKey.KeyPath = serverPath;
                                        videoFileKey.KeySize = (string)videoFileInfo["size"];
                                        videoPathKeys.Add(videoFileKey);
                                    }
                                    logger.Info("Video count===>" + videoPath.Count);
                                    // totleFilesCount and callPicVideoBack are updated whenever
                                    // the JSON object is present, even for an empty list or one
                                    // cut short by a stop.
                                    totleFilesCount += videoPath.Count;
                                    callPicVideoBack = true;
                                }
                                else
                                {
                                    logger.Info("Vidoe Json Data is Null===>");
                                }
                                try
                                {
                                    string callBackSyncThumbnailList = Newtonsoft.Json.JsonConvert.SerializeObject(videoPath.ToArray(), Newtonsoft.Json.Formatting.Indented);
                                    // The request is sent only for a non-empty list. When the JSON
                                    // object was null, the list is empty and nothing is requested.
                                    if (videoPath.Count > 0)
                                    {
                                        int getDeviceDataWithInfoAppResult = _serverSDK.GetDeviceDataWithInfoApp(_deviceManager.CurrentDevice.Serial, (int)SyncCMDTYPE.CMD_PULL_WITH_THUMBNAIL_APP_STANDARD | (int)SyncCMDTYPE.VIDEO_THUMBNAIL, callBackSyncThumbnailList);
                                        logger.Info("GetDeviceDataWithInfoApp Result VIDEO_THUMBNAIL===>" + getDeviceDataWithInfoAppResult);
                                    }
                                    logger.Info("GetDeviceDataWithInfoApp Video CallBack===>");
                                }
                                catch (Exception ex)
                                {
                                    logger.Error("GetDeviceDataWithInfoApp Video Excrption===>" + pullFileCount + "=" + ex.ToString());
                                }
                                reader.Close();
                                return;
                            }
                            catch (Exception ex)
                            {
                                // Failures in this branch go to the console rather than to logger.
                                Console.WriteLine("Video===>" + ex.ToString());
                                return;
                            }
                        }
                    }
                }
                logger.Info("video.json is not Exists===>");
                return;
            }
            else if (TypeCount == 8)
            {
                // TypeCount 8 reads photo.json, which lists pictures under "pic". Each key records
                // the path, size and "update" time for branch 12, and all paths go out in one
                // thumbnail request. Unlike the video loop, this loop does not test isClickStop,
                // so a stop does not shorten the picture list.
                string fileNameAdb = Path.Combine(TempInfoHelper.AppTempPath, "photo.json");//获取照片List
                if (File.Exists(fileNameAdb))
                {
                    using (FileStream fs = new FileStream(fileNameAdb, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (StreamReader sr = new StreamReader(fs))
                        {
                            try
                            {
                                List<string> picFilePath = new List<string>();
                                JsonSerializer serializer = new JsonSerializer();
                                JsonReader reader = new JsonTextReader(sr);
                                JObject jsonObj = serializer.Deserialize<JObject>(reader);
                                if (jsonObj != null)
                                {
                                    JToken thumbs = jsonObj["pic"];
                                    // A missing "pic" key returns before anything is counted or
                                    // requested.
                                    if (thumbs == null) { return; }
                                    foreach (JToken item in thumbs)
                                    {
                                        JObject thumbItem = (JObject)item;
                                        SizeStringPathKey pictureFileKey = new SizeStringPathKey();
                                        string thumPath = (string)thumbItem["path"];
                                        picFilePath.Add(thumPath);
                                        pictureFileKey.KeyPath = thumPath;
                                        pictureFileKey.KeySize = (string)thumbItem["size"];
                                        pictureFileKey.KeyTime = (string)thumbItem["update"];//update 提取时间
                                        picturePathKeys.Add(pictureFileKey);
                                    }
                                    // The picture count is added to the same totleFilesCount that
                                    // the video and attachment branches use, so that total covers
                                    // all three kinds of pulled files.
                                    totleFilesCount += picFilePath.Count;
                                    callPicVideoBack = true;
                                    logger.Info("Picture thumb count===>" + picFilePath.Count);
                                }
                                else
                                {
                                    logger.Info("Picture thumb json Data is null====>");
                                }
                                try
                                {
                                    string callBackSyncThumbnailList = Newtonsoft.Json.JsonConvert.SerializeObject(picFilePath.ToArray(), Newtonsoft.Json.Formatting.Indented);
                                    if (picFilePath.Count > 0)
                                    {
                                        // This uses the same OR of pull mode and data kind as the
                                        // video request, with the photo-thumbnail flag. The result
                                        // is only logged.
                                        int getDeviceDataWithInfoAppResult = _serverSDK.GetDeviceDataWithInfoApp(_deviceManager.CurrentDevice.Serial, (int)SyncCMDTYPE.CMD_PULL_WITH_THUMBNAIL_APP_STANDARD | (int)SyncCMDTYPE.PHOTO_THUMBNAIL, callBackSyncThumbnailList);
                                        logger.Info("GetDeviceDataWithInfoApp Result PHOTO_THUMBNAIL===>" + getDeviceDataWithInfoAppResult);
                                    }
                                    logger.Info("GetDeviceDataWithInfoApp Picture CallBack===>");
                                }
                                catch (Exception ex)
                                {
                                    logger.Error("GetDeviceDataWithInfoApp Picture Exception===>" + pullFileCount + "=" + ex.ToString());
                                }
                                reader.Close();
                                return;
                            }
                            catch (Exception ex)
                            {
                                logger.Error("picture===>" + ex.ToString());
                                return;
                            }
                        }
                    }
                }
                logger.Info("photo.json is not Exists!!!!!");
                return;
            }
            else if (TypeCount == 12)
            {
                // TypeCount 12 handles one pulled picture. Type is a JSON object with "dest", the
                // local file that is checked with File.Exists, and "src", which is matched against
                // the photo.json paths. A JSON null, a missing key or an absent local file ends
                // the call without raising pullFileCount.
                if (!string.IsNullOrEmpty(Type))
                {
                    try
                    {
                        // Without a target type, DeserializeObject gives a JObject for object
                        // text, read here through dynamic. Text that is not JSON, or an array,
                        // throws into the catch, which still raises pullFileCount.
                        dynamic thumbInfo = JsonConvert.DeserializeObject(Type);
                        if (thumbInfo == null)
                        {
                            return;
                        }
                        string thumbDest = thumbInfo["dest"];
                        string thumbSrc = thumbInfo["src"];
                        if (thumbDest == null || thumbSrc == null)
                        {
                            return;
                        }
                        string fileName = PathExtension.TSGetFileName(thumbSrc);
                        if (fileName.IndexOfAny(Path.GetInvalidFileNameChars()) > 0)
                        {
                            foreach (char item in System.IO.Path.GetInvalidFileNameChars())
                            {
                                logger.Info("Video file is have InvalidFileNameChars===>" + fileName);
                                fileName = fileName.Replace(item.ToString(), "_");
                            }
                        }
                        if (!File.Exists(thumbDest))
                        {
                            logger.Info("Get Picture File Path Path is Not Found!!!!!!");
                        }
                        else
                        {
                            MoreDataFileInfo pictureThumbnailInfo = new MoreDataFileInfo();
                            pictureThumbnailInfo.LocalPath = thumbSrc;
                            pictureThumbnailInfo.TitleParent = "Photos";
                            pictureThumbnailInfo.ThumbPath = thumbDest;
                            pictureThumbnailInfo.IsCacheFile = false;
                            // The picture counts as deleted unless its device path contains
                            // "/dcim/" in lower case. For example, "/sdcard/DCIM/Camera/a.jpg" is
                            // existing and "/sdcard/.cache/a.jpg" is deleted. The entry goes to
                            // DeletedDataFileInfos or ExistDataFileInfos, and below also to
                            // AllDataFileInfos.
                            if (!thumbSrc.ToLower().Contains("/dcim/"))
                            {
                                pictureThumbnailInfo.IsDeleted = true;
                                this.pictureClassification.DeletedDataFileInfos.Add(pictureThumbnailInfo);
                            }
                            else
                            {
                                pictureThumbnailInfo.IsDeleted = false;
                                this.pictureClassification.ExistDataFileInfos.Add(pictureThumbnailInfo);
                            }
                            // Size and creation time come from the first photo.json key with the
                            // same device path. With no match, both stay unset. A match with a
                            // missing size gives 0, since Convert.ToInt64 turns a null string into
                            // 0.
                            foreach (var item in picturePathKeys)
                            {
                                if (item.KeyPath == thumbSrc)
                                {
                                    pictureThumbnailInfo.Size = Convert.ToInt64(item.KeySize);
                                    pictureThumbnailInfo.CreateTime = TimeConvertHelper.TimeStampToDatetimeStr(item.KeyTime);
                                    break;
                                }
                            }
                            this.PictureInfoFiles.Add(pictureThumbnailInfo);
                            this.PictureClassification.AllDataFileInfos.Add(pictureThumbnailInfo);
                            PictureCountTotal = PictureCountTotal + 1;
                            // PictureSearchCountTotal is set to the running total instead of being
                            // raised by one, so after each picture it equals PictureCountTotal.
                            PictureSearchCountTotal = PictureCountTotal;
                            AllDataCountTotal = AllDataCountTotal + 1;
                            // pullFileCount rises for each stored picture and in the catch, but
                            // not when the keys are missing or the local file is absent.
                            pullFileCount++;
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Error("Add Picture Info Exception===>" + ex.ToString());
                        pullFileCount++;
                    }
                }
            }
            else if (TypeCount == 13)
            {
                // TypeCount 13 handles one pulled video in the same way as branch 12 handles
                // pictures, with videoPathKeys supplying the size. The title is a file name taken
                // from the device path.
                if (!string.IsNullOrEmpty(Type))
                {
                    try
                    {
                        dynamic thumbInfo = JsonConvert.DeserializeObject(Type);
                        if (thumbInfo == null)
                        {
                            return;
                        }
                        string thumbDest = thumbInfo["dest"];
                        string thumbSrc = thumbInfo["src"];
                        if (thumbDest == null || thumbSrc == null)
                        {
                            return;
                        }
                        string fileName = PathExtension.TSGetFileName(thumbSrc);
                        // Once an invalid character is found, every character in the invalid set
                        // is replaced by "_", so "a:b.mp4" becomes "a_b.mp4". The log line is
                        // written once for each character in that set.
                        if (fileName.IndexOfAny(Path.GetInvalidFileNameChars()) > 0)
                        {
                            foreach (char item in System.IO.Path.GetInvalidFileNameChars())
                            {
                                logger.Info("Video file is have InvalidFileNameChars===>" + fileName);
                                fileName = fileName.Replace(item.ToString(), "_");
                            }
                        }
                        if (!File.Exists(thumbDest))
                        {
                            logger.Info("Get Video File Path Path is Not Found!!!!");
                        }
                        else
                        {
                            MoreDataFileInfo videoThumbnailInfo = new MoreDataFileInfo();
                            GetErrorThumbInfo(thumbDest, thumbSrc);
                            videoThumbnailInfo.LocalPath = thumbSrc;
                            videoThumbnailInfo.ThumbPath = thumbDest;
                            videoThumbnailInfo.Title = fileName;
                            videoThumbnailInfo.TitleParent = "Video";
                            // A video counts as existing only when its device path contains
                            // "/dcim/" or "/movies/" in lower case. Every other path is classed as
                            // deleted.
                            if (!thumbSrc.ToLower().Contains("/dcim/") && !thumbSrc.ToLower().Contains("/movies/"))
                            {
                                videoThumbnailInfo.IsDeleted = true;
                                this.videoClassification.DeletedDataFileInfos.Add(videoThumbnailInfo);
                            }
                            else
                            {
                                videoThumbnailInfo.IsDeleted = false;
                                this.videoClassification.ExistDataFileInfos.Add(videoThumbnailInfo);
                            }
                            // The size comes from the first video.json key with the same device
                            // path. Unlike pictures, no creation time is set.
                            foreach (var item in videoPathKeys)
                            {
                                if (item.KeyPath == thumbSrc)
                                {
                                    videoThumbnailInfo.Size = Convert.ToInt64(item.KeySize);
                                    break;
                                }
                            }
                            this.VideoInfoFiles.Add(videoThumbnailInfo);
                            this.VideoClassification.AllDataFileInfos.Add(videoThumbnailInfo);
                            VideoCountTotal = VideoCountTotal + 1;
                            // As with pictures, the search count is set to the running video total
                            // rather than raised.
                            VideoSearchCountTotal = VideoCountTotal;
                            AllDataCountTotal = AllDataCountTotal + 1;
                            pullFileCount++;
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Error("Add Video Info Exception===>" + ex.ToString());
                        pullFileCount++;
                    }
                }
            }
            else if (TypeCount == 14)
            {
                // TypeCount 14 records one pulled contact photo. The local file (dest) and device
                // path (src) become a key in contactPathKeys, which branch 2 searches by each
                // contact's "photo" value. No entry or counter changes here, and pullFileCount is
                // not raised.
                if (!string.IsNullOrEmpty(Type))
                {
                    try
                    {
                        dynamic thumbInfo = JsonConvert.DeserializeObject(Type);
                        if (thumbInfo == null)
                        {
                            return;
                        }
                        string thumbDest = thumbInfo["dest"];
                        string thumbSrc = thumbInfo["src"];
                        if (thumbDest == null || thumbSrc == null)
                        {
                            return;
                        }
                        // If the local file is absent, no key is stored, so the matching contact
                        // keeps the default head picture.
                        if (!File.Exists(thumbDest) )
                        {
                            logger.Info("Get Video File Path Path is Not Found!!!!");
                        }
                        else
                        {
                           
                            SizeStringPathKey videoFileKey = new SizeStringPathKey();
                            videoFileKey.KeyPath = thumbDest;
                            videoFileKey.KeySource = thumbSrc;
                            contactPathKeys.Add(videoFileKey);

                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Error("Add contact photos Info Exception===>" + ex.ToString());
                    }
                }
            }
            else if (TypeCount == 15)
            {
                // TypeCount 15 turns one pulled message attachment into an entry under "Messages
                // attachments". The size comes from the local file, the original device path from
                // mmsPathKeys, and the kind of attachment from that path's extension.
                if (!string.IsNullOrEmpty(Type))
                {
                    try
                    {
                        dynamic thumbInfo = JsonConvert.DeserializeObject(Type);
                        if (thumbInfo == null)
                        {
                            return;
                        }
                        string thumbDest = thumbInfo["dest"];
                        string thumbSrc = thumbInfo["src"];
                        if (thumbDest == null || thumbSrc == null)
                        {
                            return;
                        }
                        if (!File.Exists(thumbDest))
                        {
                            logger.Info("Get Video File Path Path is Not Found!!!!");
                        }
                        else
                        {

                            MoreDataFileInfo videoThumbnailInfo = new MoreDataFileInfo();
                            videoThumbnailInfo.TitleParent = "Messages attachments";
                        
                                // Attachments are always classed as existing, never as deleted.
                                videoThumbnailInfo.IsDeleted = false;
                    
                            // The size is read from the local file itself, which exists because of
                            // the check above, and not from any JSON value.
                            FileInfo myChildFile = new FileInfo(thumbDest);
                            videoThumbnailInfo.Size = myChildFile.Length;
                            // mmsPathKeys maps the pulled content path (KeyPath) to the
                            // attachment's "path" value (KeySource). With no match, LocalPath
                            // stays null, Path.GetExtension returns null, and the ToLower call
                            // below throws into the catch, which still raises pullFileCount.
                            foreach (var item in mmsPathKeys)
                            {
                                if (item.KeyPath == thumbSrc)
                                {
                                    videoThumbnailInfo.LocalPath = item.KeySource;
                                    break;
                                }
                            }

                            // Extensions are matched with Contains in a fixed order: ".vcf", then
                            // the video list, then images, then audio, and otherwise a generic
                            // file. For "clip.MP4", ".MP4" lowers to ".mp4" and picks Video.
                            // ".svgz" also matches through ".svg", and a ".3gp" file falls through
                            // to MessageFile.
                            string fileFormat = Path.GetExtension(videoThumbnailInfo.LocalPath);
                            if (fileFormat.ToLower().Contains(".vcf"))
                            {
                                videoThumbnailInfo.MessageFileType = "Contacts";
                                videoThumbnailInfo.ThumbPath = "/DeleteDataRecover;component/Themes/Images/Data/Contacts@2x.png";
                            }
                            else if (new[] { ".avi", ".flv", ".mkv", ".mov", ".mp4", ".swf", ".vob", ".webm", ".wmv" }.Any(extension => fileFormat.ToLower().Contains(extension)))
                            {
                                videoThumbnailInfo.MessageFileType = "Video";
                                // Video attachments get a generated thumbnail beside the local
                                // file, so "x.mp4" gives "x_thumb.jpg" in the same folder. If the
                                // decoder returns anything other than ERROR_OK, the local video
                                // path is used as ThumbPath.
                                string thumbName = Path.Combine(Path.GetDirectoryName(thumbDest), Path.GetFileNameWithoutExtension(thumbDest) + "_thumb.jpg");
                                logger.Info("thumbName pathDest===>" + thumbDest);
                                logger.Info("folderMessageFileInfo.LocalPath" + videoThumbnailInfo.LocalPath);
                                logger.Info("thumbName pathDevice===>" + thumbSrc);
                                logger.Info("thumbName thumbName===>" + thumbName);
                                thumbnaildecoder.ErrorCode thumbGenerateResult = decoderThumb.FFmpegThumbnailerGenerate(thumbDest, thumbName);
                                if (thumbGenerateResult == thumbnaildecoder.ErrorCode.ERROR_OK)
                                {
                                    videoThumbnailInfo.ThumbPath = thumbName;
                                }
                                else
                                {
                                    logger.Info("thumbName result===>" + thumbGenerateResult.ToString());
                                    videoThumbnailInfo.ThumbPath = thumbDest;
                                }
                            }
                            else if (new[] { ".bmp", ".gif", ".jpeg", ".jpg", ".jpg2", ".png", ".psd", ".srw", ".svg", ".svgz", ".tif", ".tiff", ".webp" }.Any(extension => fileFormat.ToLower().Contains(extension)))
                            {
                                videoThumbnailInfo.MessageFileType = "Photo";
                                // Images use the pulled file itself as the thumbnail. Contacts,
                                // audio and other files use bundled pack images instead.
                                videoThumbnailInfo.ThumbPath = thumbDest;

                            }
                            else if (new[] { ".aa3", ".aac", ".ac3", ".ape", ".dac", ".dts", ".flac", ".m4a", ".mp2", ".mp3", ".mpa", ".amr", ".midi" }.Any(extension => fileFormat.ToLower().Contains(extension)))
                            {
                                videoThumbnailInfo.MessageFileType = "Audio";
                                videoThumbnailInfo.ThumbPath = "/DeleteDataRecover;component/Themes/Images/Data/audio@2x.png";

                            }
                            else
                            {
                                videoThumbnailInfo.MessageFileType = "MessageFile";
                                videoThumbnailInfo.ThumbPath = "/DeleteDataRecover;component/Themes/Images/Data/MessageFile@2x.png";

                            }
                            // Order matters here. Title is taken from the device path still held
                            // in LocalPath, and only then is LocalPath replaced by the local file.
                            // Entries therefore point at the pulled copy but show the original
                            // name.
                            videoThumbnailInfo.Title = Path.GetFileName(videoThumbnailInfo.LocalPath);
                            videoThumbnailInfo.LocalPath = thumbDest;
                            
                            this.MessageFileInfoFiles.Add(videoThumbnailInfo);

                            // Each attachment goes into the list shown, ExistDataFileInfos and
                            // AllDataFileInfos. MessageFileSearchCountTotal is set to the running
                            // total, as in branches 12 and 13.
                            this.MessageFileClassification.ExistDataFileInfos.Add(videoThumbnailInfo);
                         
                            this.MessageFileClassification.AllDataFileInfos.Add(videoThumbnailInfo);
                            MessageFileCountTotal = MessageFileCountTotal + 1;
                            MessageFileSearchCountTotal = MessageFileCountTotal;
                            AllDataCountTotal = AllDataCountTotal + 1;
                            pullFileCount++;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed attachment still raises pullFileCount, so the progress count
                        // advances whether the entry was added or not.
                        logger.Error("Add Video Info Exception===>" + ex.ToString());
                        pullFileCount++;
                    }
                }
            }
            else if (TypeCount == 19)
            {
                // TypeCount 19 only writes a log line. Nothing is counted or stored.
                logger.Info("Call Back Type Error===>");
            }
        }
    }
}
