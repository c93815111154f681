/*
 * Writes recovered Google data to disk: calendar events and contacts as CSV files, contacts as an
 * HTML page with copied head images, and messages through a separate HTML export task. The CSV
 * writers first scan their list for the longest multi-value field of each kind, so that every row
 * gets the same number of columns. Each per-record loop waits on _autoExportResetEvent and stops
 * when _isCancelled is set. It also raises the shared currentIndex counter and calls
 * UpdateExportDialogProgress. OpenBrowserDialog and ExportMessages both record the chosen folder
 * in defaultFloder.
 */
using System;
using System.Collections.Generic;
using TS.UI;
using TS.UI.Controls;
using System.Windows;
using System.Windows.Controls;
using TS.Common.Helper;
using System.Xml.XPath;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;
using System.IO;
using GoogleDataRecovery.Helper;
using GoogleDataRecovery.Models;
using GoogleDataRecovery.Views;
using System.Windows.Forms;
using GoogleDataRecovery.Dialogs;
using log4net;
using System.Windows.Controls.Primitives;
using HtmlSerial;

namespace GoogleDataRecovery.ViewModels
{
    public partial class GoogleDataShowViewModel : ViewModelBase
    {
        #region export calendars info
        /// <summary>
        /// Writes one CSV row per calendar event to &lt;exportPath&gt;\Calendars\Calendars.csv,
        /// with a header row first. The Reminder and Attachment groups are as wide as the longest
        /// Tips and Attachement lists in CalendarHisList. A shorter or null list is padded with
        /// empty cells, so every row has as many cells as the header.
        /// </summary>
        private void CalendarsExportToCSV(string exportPath, List<Models.Calendars> CalendarHisList)
        {
            //Reminder计算最大列数
            int comMaxReminder = 0, comMaxAddTle = 0;
            // First pass over all events to find the widest reminder and attachment lists. For
            // example, events whose Tips hold 2 items, 0 items and null give comMaxReminder = 2,
            // so the header gets "Reminder 1,Reminder 2,".
            foreach (Models.Calendars item in CalendarHisList)
            {
                if ((item.Tips != null) && (item.Tips.Count > comMaxReminder))
                {
                    comMaxReminder = item.Tips.Count;
                }
                if ((item.Attachement != null) && (item.Attachement.Count > comMaxAddTle))
                {
                    comMaxAddTle = item.Attachement.Count;
                }
            }
            // The folder is only created when it does not yet exist, so repeated exports write
            // into the same Calendars folder.
            string CalendarsPath = Path.Combine(exportPath, "Calendars");
            if (!Directory.Exists(CalendarsPath))
            {
                dataExportBase.CreateExportFloders(CalendarsPath);
            }
            FileStream fileStreamExport = null;
            StreamWriter swExport = null;
            StringBuilder strContent = null;

            // FileMode.Create replaces any Calendars.csv left by an earlier export. The path is
            // joined with a backslash rather than Path.Combine.
            fileStreamExport = new FileStream(CalendarsPath + @"\" + "Calendars.csv", FileMode.Create, FileAccess.Write, FileShare.None);
            // Encoding.UTF8 makes the writer put a UTF-8 byte order mark at the start of the new
            // file.
            swExport = new StreamWriter(fileStreamExport, Encoding.UTF8);
            strContent = new StringBuilder();
            #region header
            //表头
            strContent.Append(@"Title");
            strContent.Append(",");
            strContent.Append(@"Duration");
            strContent.Append(",");
            strContent.Append(@"Repeat");
            strContent.Append(",");
            // One header cell per possible reminder. When no event has any Tips, comMaxReminder
            // stays 0 and the group is left out of the header and of every row.
            for (int columnCount = 0; columnCount < comMaxReminder; columnCount++)
            {
                strContent.Append($"Reminder {columnCount + 1}");
                strContent.Append(",");
            }
            strContent.Append(@"Calendar Title");
            strContent.Append(",");
            strContent.Append(@"Calendar Time Zone");
            strContent.Append(",");
            strContent.Append(@"URL");
            strContent.Append(",");
            strContent.Append(@"Participant");
            strContent.Append(",");
            strContent.Append(@"Organizer");
            strContent.Append(",");
            strContent.Append(@"Account");
            strContent.Append(",");
            strContent.Append(@"Location");
            strContent.Append(",");
            strContent.Append(@"Position");
            strContent.Append(",");
            strContent.Append(@"Status");
            strContent.Append(",");
            strContent.Append(@"Notes");
            strContent.Append(",");
            strContent.Append(@"Description");
            strContent.Append(",");
            // Same as the reminder group, but sized by comMaxAddTle from the Attachement lists.
            // Every header cell, this group included, ends with a comma, so the line ends with a
            // trailing comma just like each data row.
            for (int columnCount = 0; columnCount < comMaxAddTle; columnCount++)
            {
                strContent.Append($"Attachment {columnCount + 1}");
                strContent.Append(",");
            }
            // The header is written on its own before any event is looked at. An empty
            // CalendarHisList therefore still produces a file holding only the header line.
            swExport.WriteLine(strContent.ToString());
            #endregion
            // Each event becomes exactly one row, built in a fresh StringBuilder. A null or empty
            // field leaves an empty cell, because the separating comma is appended whether or not
            // a value was written.
            for (int j = 0; j < CalendarHisList.Count; j++)
            {
                // Blocks here while the export is paused (the reset event is unsignalled), so a
                // pause takes effect between rows, never in the middle of one.
                _autoExportResetEvent.WaitOne();
                // On cancel the loop ends, but the rows already written stay in the file and the
                // streams below are still disposed.
                if (_isCancelled)
                {
                    // Export cancelled
                    break;
                }

                strContent = new StringBuilder();
                //Title
                if (!string.IsNullOrEmpty(CalendarHisList[j].Title))
                {                                
                    strContent.Append(TempInfoHelper.WriteCellToCSV(CalendarHisList[j].Title));
                }
                strContent.Append(",");
                //duration
                if (!string.IsNullOrEmpty(CalendarHisList[j].DurationTimeStart) && !string.IsNullOrEmpty(CalendarHisList[j].DurationTimeEnd))
                {
                    // The Duration cell is filled only when both start and end are non-empty,
                    // joined as "<start> To <end>". For example, "09:00" and "10:00" give "09:00
                    // To 10:00"; if either is missing the cell stays empty.
                    string duration = CalendarHisList[j].DurationTimeStart + " To " + CalendarHisList[j].DurationTimeEnd;
                    strContent.Append(TempInfoHelper.WriteCellToCSV(duration));
                }
                strContent.Append(",");
                //Repeat
                if (!string.IsNullOrEmpty(CalendarHisList[j].ReTimes))
                {
                    strContent.Append(TempInfoHelper.WriteCellToCSV(CalendarHisList[j].ReTimes));
                }
                strContent.Append(",");
                //Reminder
                int columnCount = 0;
                // Each Tips entry takes one cell, including null or empty entries, which become
                // empty cells. columnCount counts cells written so the padding loop below can fill
                // the rest.
                if (CalendarHisList[j].Tips != null && CalendarHisList[j].Tips.Count > 0)
                {
                    for (int jj = 0; jj < CalendarHisList[j].Tips.Count; jj++)
                    {
                        if (!string.IsNullOrEmpty(CalendarHisList[j].Tips[jj]))
                        {
                            strContent.Append(TempInfoHelper.WriteCellToCSV(CalendarHisList[j].Tips[jj]));
                        }
                        strContent.Append(",");
                        columnCount++;
                    }
                }
                // Pads up to comMaxReminder cells. With comMaxReminder = 3 and an event with one
                // tip, the for loop writes one cell and this loop adds two empty ones.
                while (columnCount < comMaxReminder)
                {
                    strContent.Append(",");
                    columnCount++;
                }
                //Calendar Title
                if (!string.IsNullOrEmpty(CalendarHisList[j].CalendarsTitle))
                {
                    strContent.Append(TempInfoHelper.WriteCellToCSV(CalendarHisList[j].CalendarsTitle));
                }
                strContent.Append(",");
                //Calendar Time Zone
                if (!string.IsNullOrEmpty(CalendarHisList[j].CalendarsTimeZone))
                {
                    strContent.Append(TempInfoHelper.WriteCellToCSV(CalendarHisList[j].CalendarsTimeZone));
                }
                strContent.Append(",");
                //URL
                if (!string.IsNullOrEmpty(CalendarHisList[j].Url))
                {
                    strContent.Append(TempInfoHelper.WriteCellToCSV(CalendarHisList[j].Url));
                }
                strContent.Append(",");
                //Participant
                if (!string.IsNullOrEmpty(CalendarHisList[j].Participant))
                {
                    strContent.Append(TempInfoHelper.WriteCellToCSV(CalendarHisList[j].Participant));
                }
                strContent.Append(",");
                //Organizer
                if (!string.IsNullOrEmpty(CalendarHisList[j].Organizer))
                {
                    strContent.Append(TempInfoHelper.WriteCellToCSV(CalendarHisList[j].Organizer));
                }
                strContent.Append(",");
                //Account
                if (!string.IsNullOrEmpty(CalendarHisList[j].Account))
                {
                    strContent.Append(TempInfoHelper.WriteCellToCSV(CalendarHisList[j].Account));
                }
                strContent.Append(",");
                //Location
                if (!string.IsNullOrEmpty(CalendarHisList[j].Site))
                {
                    // The Location column is filled from Site, and the Position column below from
                    // the Location property.
                    strContent.Append(TempInfoHelper.WriteCellToCSV(CalendarHisList[j].Site));
                }
                strContent.Append(",");
                //Position
                if (!string.IsNullOrEmpty(CalendarHisList[j].Location))
                {
                    strContent.Append(TempInfoHelper.WriteCellToCSV(CalendarHisList[j].Location));
                }
                strContent.Append(",");
                //Status
                if (!string.IsNullOrEmpty(CalendarHisList[j].Status))
                {
                    strContent.Append(TempInfoHelper.WriteCellToCSV(CalendarHisList[j].Status));
                }
                strContent.Append(",");
                //Notes
                if (!string.IsNullOrEmpty(CalendarHisList[j].Memo))
                {
                    strContent.Append(TempInfoHelper.WriteCellToCSV(CalendarHisList[j].Memo));
                }
                strContent.Append(",");
                //Description
                if (!string.IsNullOrEmpty(CalendarHisList[j].Description))
                {
                    strContent.Append(TempInfoHelper.WriteCellToCSV(CalendarHisList[j].Description));
                }
                strContent.Append(",");
                //Attachment 
                columnCount = 0;
                // The attachment group works like the reminder group: one cell per entry, then
                // padding up to comMaxAddTle.
                if (CalendarHisList[j].Attachement != null && CalendarHisList[j].Attachement.Count > 0)
                {
                    for (int jj = 0; jj < CalendarHisList[j].Attachement.Count; jj++)
                    {
                        if (!string.IsNullOrEmpty(CalendarHisList[j].Attachement[jj]))
                        {
                            strContent.Append(TempInfoHelper.WriteCellToCSV(CalendarHisList[j].Attachement[jj]));
                        }
                        strContent.Append(",");
                        columnCount++;
                    }
                }
                while (columnCount < comMaxAddTle)
                {
                    strContent.Append(",");
                    columnCount++;
                }

                // A failed write is logged and skipped. currentIndex only rises for rows that were
                // written, but the progress update below runs either way.
                try
                {
                    swExport.WriteLine(strContent.ToString());
                    currentIndex++;
                }
                catch (Exception ex)
                {

                    logger.Error("Failed to Export WifiInfo to CSV===>" + ex.Message);
                }
                // Called once per event after the write attempt, whether it succeeded or not.
                UpdateExportDialogProgress();
            }
            // The writer is disposed before the underlying FileStream, which flushes buffered rows
            // to the file.
            if (swExport != null)
            {
                swExport.Dispose();
            }
            if (fileStreamExport != null)
            {
                fileStreamExport.Dispose();
            }
        }
        #endregion
        #region export contacts info
        /// <summary>
        /// Writes one CSV row per contact to &lt;exportPath&gt;\Contacts\Contacts.csv. Ten
        /// multi-value groups (phones, e-mails, companies, job titles, addresses, postcodes,
        /// websites, relations, IMs, groups) are each as wide as the longest list of that kind. All
        /// the work after the column scan runs in one try block, so any exception is logged and
        /// ends the export.
        /// </summary>
        private void ContactsExportToCSV(string exportPath, List<Models.ContactsDetailInfo> ContactsHisList)
        {
            //最大列
            //计算最大列数
            int comMaxTel = 0, comMaxEmail = 0, comMaxCompany = 0, comMaxJob = 0, comMaxAddress = 0, comPostcode = 0;
            int comMaxWeb = 0, comMaxIM = 0, comMaxGroup = 0, comMaxRelation = 0;
            // Sizing pass for all repeated column groups. A contact whose list is null does not
            // change the maximum.
            foreach (Models.ContactsDetailInfo item in ContactsHisList)
            {
                if ((item.PhoneNum != null) && (item.PhoneNum.Count > comMaxTel))
                {
                    comMaxTel = item.PhoneNum.Count;
                }
                if ((item.Email != null) && (item.Email.Count > comMaxEmail))
                {
                    comMaxEmail = item.Email.Count;
                }
                if ((item.Company != null) && (item.Company.Count > comMaxCompany))
                {
                    comMaxCompany = item.Company.Count;
                }
                if ((item.JobName != null) && (item.JobName.Count > comMaxJob))
                {
                    comMaxJob = item.JobName.Count;
                }
                if ((item.Address != null) && (item.Address.Count > comMaxAddress))
                {
                    comMaxAddress = item.Address.Count;
                }
                // Postcodes are taken from the Address entries, so the postcode group is sized by
                // the Address count, the same as the address group. A contact with 2 addresses
                // yields 2 Address cells and 2 PostCode cells.
                if ((item.Address != null) && (item.Address.Count > comPostcode))
                {
                    comPostcode = item.Address.Count;
                }
                if ((item.Website != null) && (item.Website.Count > comMaxWeb))
                {
                    comMaxWeb = item.Website.Count;
                }
                if ((item.IM != null) && (item.IM.Count > comMaxIM))
                {
                    comMaxIM = item.IM.Count;
                }
                if ((item.Group != null) && (item.Group.Count > comMaxGroup))
                {
                    comMaxGroup = item.Group.Count;
                }
                if ((item.Relation != null) && (item.Relation.Count > comMaxRelation))
                {
                    comMaxRelation = item.Relation.Count;
                }
            }


            // Same folder handling as the calendar export: the Contacts folder is created only
            // when missing.
            string ContactsPath = Path.Combine(exportPath, "Contacts");
            if (!Directory.Exists(ContactsPath))
            {
                dataExportBase.CreateExportFloders(ContactsPath);
            }
            FileStream fileStreamExport = null;
            StreamWriter swExport = null;
            StringBuilder strContent = null;
            // Opening the file and writing all rows sit in this try block. A failure here, such as
            // the file being locked, goes to the catch at the end and no rows are written.
            try
            {
                // FileMode.Create overwrites any earlier Contacts.csv, and FileShare.None keeps
                // other handles from opening it while the export runs.
                fileStreamExport = new FileStream(ContactsPath + @"\" + "Contacts.csv", FileMode.Create, FileAccess.Write, FileShare.None);
                swExport = new StreamWriter(fileStreamExport, Encoding.UTF8);
                strContent = new StringBuilder();
                #region header
                //表头
                strContent.Append(@"Name");
                strContent.Append(",");
                strContent.Append(@"NickName");
                strContent.Append(",");
                // The header groups follow a fixed order: phones, e-mails, companies, job titles,
                // addresses, postcodes, Birthday, websites, relations, IMs, Notes, groups, Last
                // Modified Time. The row builder below appends cells in the same order, so the two
                // must change together.
                for (int columnCount = 0; columnCount < comMaxTel; columnCount++)
                {
                    strContent.Append($"PhoneNumber {columnCount + 1}");
                    strContent.Append(",");
                }
                for (int columnCount = 0; columnCount < comMaxEmail; columnCount++)
                {
                    strContent.Append($"E-mail {columnCount + 1}");
                    strContent.Append(",");
                }
                for (int columnCount = 0; columnCount < comMaxCompany; columnCount++)
                {
                    strContent.Append($"Company {columnCount + 1}");
                    strContent.Append(",");
                }
                for (int columnCount = 0; columnCount < comMaxJob; columnCount++)
                {
                    strContent.Append($"JobTitle {columnCount + 1}");
                    strContent.Append(",");
                }
                for (int columnCount = 0; columnCount < comMaxAddress; columnCount++)
                {
                    strContent.Append($"Address {columnCount + 1}");
                    strContent.Append(",");
                }
                for (int columnCount = 0; columnCount < comPostcode; columnCount++)
                {
                    strContent.Append($"PostCode {columnCount + 1}");
                    strContent.Append(",");
                }
                strContent.Append(@"Birthday");
                strContent.Append(",");
                for (int columnCount = 0; columnCount < comMaxWeb; columnCount++)
                {
                    strContent.Append($"Website {columnCount + 1}");
                    strContent.Append(",");
                }
                for (int columnCount = 0; columnCount < comMaxRelation; columnCount++)
                {
                    strContent.Append($"Relation {columnCount + 1}");
                    strContent.Append(",");
                }
                for (int columnCount = 0; columnCount < comMaxIM; columnCount++)
                {
                    strContent.Append($"IM {columnCount + 1}");
                    strContent.Append(",");
                }
                strContent.Append(@"Notes");
                strContent.Append(",");
                for (int columnCount = 0; columnCount < comMaxGroup; columnCount++)
                {
                    strContent.Append($"Group {columnCount + 1}");
                    strContent.Append(",");
                }
                strContent.Append(@"Last Modified Time");
                strContent.Append(",");
                // The header is written before any contact is processed, so an empty
                // ContactsHisList leaves a file with only the header.
                swExport.WriteLine(strContent.ToString());
                #endregion
                // Builds each contact's row in a fresh StringBuilder. Every single-value field is
                // followed by one comma, and every repeated group is padded to its maximum, so all
                // rows have the header's cell count.
                for (int j = 0; j < ContactsHisList.Count; j++)
                {
                    // Waits while the export is paused, then checks for cancel. A cancel keeps the
                    // rows written so far and skips straight to disposing the streams.
                    _autoExportResetEvent.WaitOne();
                    if (_isCancelled)
                    {
                        // Export cancelled
                        break;
                    }

                    strContent = new StringBuilder();
                    //Name
                    if (!string.IsNullOrEmpty(ContactsHisList[j].Name))
                    {
                        strContent.Append(TempInfoHelper.WriteCellToCSV(ContactsHisList[j].Name));
                    }
                    strContent.Append(",");
                    //Nick Name
                    if (!string.IsNullOrEmpty(ContactsHisList[j].NickName))
                    {
                        strContent.Append(TempInfoHelper.WriteCellToCSV(ContactsHisList[j].NickName));
                    }
                    strContent.Append(",");
                    //PhoneNum
                    int columnCount = 0;
                    // A null or empty phone list writes no cells here, and the while loop then
                    // adds comMaxTel empty cells.
                    if (ContactsHisList[j].PhoneNum != null && ContactsHisList[j].PhoneNum.Count > 0)
                    {
                        for (int jj = 0; jj < ContactsHisList[j].PhoneNum.Count; jj++)
                        {
                            if (!string.IsNullOrEmpty(ContactsHisList[j].PhoneNum[jj]))
                            {
                                strContent.Append(TempInfoHelper.WriteCellToCSV(ContactsHisList[j].PhoneNum[jj]));
                            }
                            strContent.Append(",");
                            columnCount++;
                        }
                    }
                    // Padding for the phone group. The same count-then-pad pattern repeats for
                    // e-mail, company, job title, address, postcode, website, relation, IM and
                    // group.
                    while (columnCount < comMaxTel)
                    {
                        strContent.Append(",");
                        columnCount++;
                    }
                    //Email
                    columnCount = 0;
                    if (ContactsHisList[j].Email != null && ContactsHisList[j].Email.Count > 0)
                    {
                        for (int jj = 0; jj < ContactsHisList[j].Email.Count; jj++)
                        {
                            if (!string.IsNullOrEmpty(ContactsHisList[j].Email[jj]))
                            {
                                strContent.Append(TempInfoHelper.WriteCellToCSV(ContactsHisList[j].Email[jj]));
                            }
                            strContent.Append(",");
                            columnCount++;
                        }
                    }
                    while (columnCount < comMaxEmail)
                    {
                        strContent.Append(",");
                        columnCount++;
                    }
                    //Company 
                    columnCount = 0;
                    if (ContactsHisList[j].Company != null && ContactsHisList[j].Company.Count > 0)
                    {
                        for (int jj = 0; jj < ContactsHisList[j].Company.Count; jj++)
                        {
                            if (!string.IsNullOrEmpty(ContactsHisList[j].Company[jj]))
                            {
                                strContent.Append(TempInfoHelper.WriteCellToCSV(ContactsHisList[j].Company[jj]));
                            }
                            strContent.Append(",");
                            columnCount++;
                        }
                    }
                    while (columnCount < comMaxCompany)
                    {
                        strContent.Append(",");
                        columnCount++;
                    }
                    //Job Title
                    columnCount = 0;
                    if (ContactsHisList[j].JobName != null && ContactsHisList[j].JobName.Count > 0)
                    {
                        for (int jj = 0; jj < ContactsHisList[j].JobName.Count; jj++)
                        {
                            if (!string.IsNullOrEmpty(ContactsHisList[j].JobName[jj]))
                            {
                                strContent.Append(TempInfoHelper.WriteCellToCSV(ContactsHisList[j].JobName[jj]));
                            }
                            strContent.Append(",");
                            columnCount++;
                        }
                    }
                    while (columnCount < comMaxJob)
                    {
                        strContent.Append(",");
                        columnCount++;
                    }
                    //Address
                    columnCount = 0;
                    if (ContactsHisList[j].Address != null && ContactsHisList[j].Address.Count > 0)
                    {
                        for (int jj = 0; jj < ContactsHisList[j].Address.Count; jj++)
                        {
                            // Only the formattedAddress of each AddressInfo goes into the Address
                            // group; its postcode is written in the separate PostCode group that
                            // follows.
                            if (!string.IsNullOrEmpty(ContactsHisList[j].Address[jj].formattedAddress))
                            {
                                strContent.Append(TempInfoHelper.WriteCellToCSV(ContactsHisList[j].Address[jj].formattedAddress));
                            }
                            strContent.Append(",");
                            columnCount++;
                        }
                    }
                    while (columnCount < comMaxAddress)
                    {
                        strContent.Append(",");
                        columnCount++;
                    }
                    //PostCode
                    columnCount = 0;
                    // Walks the same Address list a second time for postcodes. Postcode cell i
                    // therefore belongs to Address cell i, and an address without a postcode
                    // leaves an empty cell.
                    if (ContactsHisList[j].Address != null && ContactsHisList[j].Address.Count > 0)
                    {
                        for (int jj = 0; jj < ContactsHisList[j].Address.Count; jj++)
                        {
                            if (!string.IsNullOrEmpty(ContactsHisList[j].Address[jj].postcode))
                            {
                                strContent.Append(TempInfoHelper.WriteCellToCSV(ContactsHisList[j].Address[jj].postcode));
                            }
                            strContent.Append(",");
                            columnCount++;
                        }
                    }
                    while (columnCount < comPostcode)
                    {
                        strContent.Append(",");
                        columnCount++;
                    }
                    //Birthday
                    if (!string.IsNullOrEmpty(ContactsHisList[j].BirthDay))
                    {
                        strContent.Append(TempInfoHelper.WriteCellToCSV(ContactsHisList[j].BirthDay));
                    }
                    strContent.Append(",");
                    //Website
                    columnCount = 0;
                    if (ContactsHisList[j].Website != null && ContactsHisList[j].Website.Count > 0)
                    {
                        for (int jj = 0; jj < ContactsHisList[j].Website.Count; jj++)
                        {
                            if (!string.IsNullOrEmpty(ContactsHisList[j].Website[jj]))
                            {
                                strContent.Append(TempInfoHelper.WriteCellToCSV(ContactsHisList[j].Website[jj]));
                            }
                            strContent.Append(",");
                            columnCount++;
                        }
                    }
                    while (columnCount < comMaxWeb)
                    {
                        strContent.Append(",");
                        columnCount++;
                    }
                    //Relation
                    columnCount = 0;
                    if (ContactsHisList[j].Relation != null && ContactsHisList[j].Relation.Count > 0)
                    {
                        for (int jj = 0; jj < ContactsHisList[j].Relation.Count; jj++)
                        {
                            if (!string.IsNullOrEmpty(ContactsHisList[j].Relation[jj].Kind))
                            {
                                // Relations are written as "Kind:Text", for example "mother:Ann".
                                // A relation with an empty Kind gives an empty cell even when Text
                                // is set, and a set Kind with null Text gives "Kind:".
                                string Relation = ContactsHisList[j].Relation[jj].Kind + ":" + ContactsHisList[j].Relation[jj].Text;
                                strContent.Append(TempInfoHelper.WriteCellToCSV(Relation));
                            }
                            strContent.Append(",");
                            columnCount++;
                        }
                    }
                    while (columnCount < comMaxRelation)
                    {
                        strContent.Append(",");
                        columnCount++;
                    }
                    //IM 
                    columnCount = 0;
                    if (ContactsHisList[j].IM != null && ContactsHisList[j].IM.Count > 0)
                    {
                        for (int jj = 0; jj < ContactsHisList[j].IM.Count; jj++)
                        {
                            if (!string.IsNullOrEmpty(ContactsHisList[j].IM[jj].Protocol))
                            {
                                // IM entries are written as "Protocol:Address". An entry with an
                                // empty Protocol gives an empty cell but still takes up its
                                // column.
                                string IM = ContactsHisList[j].IM[jj].Protocol + ":" + ContactsHisList[j].IM[jj].Address;
                                strContent.Append(TempInfoHelper.WriteCellToCSV(IM));
                            }
                            strContent.Append(",");
                            columnCount++;
                        }
                    }
                    while (columnCount < comMaxIM)
                    {
                        strContent.Append(",");
                        columnCount++;
                    }
                    //Notes
                    if (!string.IsNullOrEmpty(ContactsHisList[j].Remark))
                    {
                        strContent.Append(TempInfoHelper.WriteCellToCSV(ContactsHisList[j].Remark));
                    }
                    strContent.Append(",");
                    //Group
                    columnCount = 0;
                    if (ContactsHisList[j].Group != null && ContactsHisList[j].Group.Count > 0)
                    {
                        for (int jj = 0; jj < ContactsHisList[j].Group.Count; jj++)
                        {
                            if (!string.IsNullOrEmpty(ContactsHisList[j].Group[jj]))
                            {
                                strContent.Append(TempInfoHelper.WriteCellToCSV(ContactsHisList[j].Group[jj]));
                            }
                            strContent.Append(",");
                            columnCount++;
                        }
                    }
                    while (columnCount < comMaxGroup)
                    {
                        strContent.Append(",");
                        columnCount++;
                    }
                    //Last Modified Time
                    if (!string.IsNullOrEmpty(ContactsHisList[j].LastDate))
                    {
                        strContent.Append(TempInfoHelper.WriteCellToCSV(ContactsHisList[j].LastDate));
                    }
                    strContent.Append(",");
                    // A row that fails to write is logged and skipped without raising
                    // currentIndex, and progress is still updated for that contact.
                    try
                    {
                        swExport.WriteLine(strContent.ToString());
                        currentIndex++;
                    }
                    catch (Exception ex)
                    {

                        logger.Error("Failed to Export WifiInfo to CSV===>" + ex.Message);
                    }
                    UpdateExportDialogProgress();
                }
                // The streams are disposed inside the try, after the loop, which also covers the
                // cancel path. The writer goes first, so buffered rows are flushed into the file
                // stream.
                if (swExport != null)
                {
                    swExport.Dispose();
                }
                if (fileStreamExport != null)
                {
                    fileStreamExport.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Any failure that reaches this point, whether opening the file, writing the
                // header or writing in the loop, is logged with its full stack trace and not
                // passed to the caller.
                logger.Error("Export WifiInfo Exception====>" + ex.ToString());
            }

        }
        /// <summary>
        /// Builds the HTML export of contacts. For each contact it collects three parallel lists:
        /// display strings, icon indexes and red-text flags. It also copies a head image into
        /// Contacts\Head, then hands all lists to ExportHtmlWrapper.ExportContacts to write
        /// Contacts.html. Any exception, including a failed image copy, is logged and ends the
        /// export with no HTML written.
        /// </summary>
        private void ContactsExportToHtlm(string exportPath, List<Models.ContactsDetailInfo> RecoveryContactsList)
        {
            try
            {
                string ContactsPath = Path.Combine(exportPath, "Contacts");
                if (!Directory.Exists(ContactsPath))
                {
                    dataExportBase.CreateExportFloders(ContactsPath);
                }
                // Head images are copied into this subfolder, so the HTML can refer to files that
                // sit beside it.
                string IconPath = Path.Combine(ContactsPath, "Head");
                if (!Directory.Exists(IconPath))
                {
                    dataExportBase.CreateExportFloders(IconPath);
                }
                // Outer lists hold one inner list per contact, and all three are appended in the
                // same order, so index i in each refers to the same contact.
                List<List<string>> textListAll = new List<List<string>>();
                // 对相应的文本内容配置小图标
                List<List<int>> textIconIndexListAll = new List<List<int>>();
                // 保存 相应的文本内容是否为红色
                List<List<bool>> textSpecialListAll = new List<List<bool>>();

                // The fallback avatar shipped under the application's config\icons folder, used
                // for contacts with no HeadImg.
                string defautImgPath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "config", "icons", "User_Normal@2x.png");
                string WesourceImagePath = string.Empty;
                // Per contact, textList is laid out as: image path, name, then label/value pairs.
                // The icon and red-flag lists get one entry for the name and one per pair. A
                // contact with two phone numbers therefore has 6 strings but only 3 icon and flag
                // entries.
                foreach (ContactsDetailInfo data in RecoveryContactsList)
                {
                    // Pause and cancel are checked between contacts. After a cancel the loop ends,
                    // but the page is still generated from the contacts gathered so far.
                    _autoExportResetEvent.WaitOne();
                    if (_isCancelled)
                    {
                        // Export cancelled
                        break;
                    }
                    #region 处理html内容信息
                    List<string> textList = new List<string>();
                    // 对相应的文本内容配置小图标
                    List<int> textIconIndexList = new List<int>();
                    // 保存 相应的文本内容是否为红色
                    List<bool> textSpecialList = new List<bool>();
                    #region image
                    // 加入头像
                    if (!string.IsNullOrEmpty(data.HeadImg))
                    {
                        // The copy keeps the source file name. A later contact whose image has the
                        // same file name reuses the file copied first, because the existence check
                        // below skips the copy.
                        WesourceImagePath = Path.Combine(IconPath, Path.GetFileName(data.HeadImg));
                        // Copying only when the target is missing avoids File.Copy failing on an
                        // existing file when the export runs again into the same folder.
                        if (!File.Exists(WesourceImagePath))
                        {
                            File.Copy(data.HeadImg, WesourceImagePath);
                        }

                    }
                    else
                    {
                        // Contacts without a head image share one copy of the default avatar,
                        // copied only the first time it is needed.
                        WesourceImagePath = Path.Combine(IconPath, "User_Normal@2x.png");
                        if (!File.Exists(WesourceImagePath))
                        {
                            File.Copy(defautImgPath, WesourceImagePath);
                        }
                    }
                    // The image path is always the first string of a contact's textList, and it
                    // has no matching icon or flag entry.
                    textList.Add(WesourceImagePath);
                    #endregion
                    //name
                    string name = string.Empty;
                    // Name falls back to NickName when empty. If NickName is also empty, that
                    // value is still added, so the name position is always filled.
                    if (!string.IsNullOrEmpty(data.Name))
                    {
                        name = data.Name;
                    }
                    else
                    {
                        name = data.NickName;
                    }
                    textList.Add(name);
                    // Every entry in this method uses icon index 0 and red flag false; the lists
                    // only carry one value per name or label/value pair.
                    textIconIndexList.Add(0);
                    textSpecialList.Add(false);
                    //nickname
                    if (!string.IsNullOrEmpty(data.NickName))
                    {
                        //nickname
                        textList.Add(_view.GetRDString("google_drive_show_nickname2"));
                        // Each pair pushes a localized label from _view.GetRDString and then its
                        // value. Unlike the CSV, multi-value fields add one pair per item, with no
                        // padding.
                        textList.Add(data.NickName);
                        textIconIndexList.Add(0);
                        textSpecialList.Add(false);
                    }
                    //phone number
                    if (data.PhoneNum != null && data.PhoneNum.Count >= 1)
                    {
                        foreach (string PhoneNum in data.PhoneNum)
                        {
                            textList.Add(_view.GetRDString("google_drive_show_phone_num"));
                            textList.Add(PhoneNum);
                            textIconIndexList.Add(0);
                            textSpecialList.Add(false);
                        }
                    }
                    //Email
                    if (data.Email != null && data.Email.Count >= 1)
                    {
                        foreach (string Email in data.Email)
                        {
                            textList.Add(_view.GetRDString("google_drive_show_email"));
                            textList.Add(Email);
                            textIconIndexList.Add(0);
                            textSpecialList.Add(false);
                        }
                    }
                    //Company
                    if (data.Company != null && data.Company.Count >= 1)
                    {
                        foreach (string Company in data.Company)
                        {
                            textList.Add(_view.GetRDString("google_drive_show_company"));
                            textList.Add(Company);
                            textIconIndexList.Add(0);
                            textSpecialList.Add(false);
                        }
                    }
                    //Job 
                    if (data.JobName != null && data.JobName.Count >= 1)
                    {
                        foreach (string JobName in data.JobName)
                        {

                            textList.Add(_view.GetRDString("google_drive_show_job_title2"));
                            textList.Add(JobName);
                            textIconIndexList.Add(0);
                            textSpecialList.Add(false);
                        }
                    }
                    //Address
                    if (data.Address != null && data.Address.Count >= 1)
                    {
                        foreach (Models.AddressInfo address in data.Address)
                        {
                            if (!string.IsNullOrEmpty(address.formattedAddress))
                            {
                                textList.Add(_view.GetRDString("google_drive_show_address"));
                                // Only addresses with a non-empty formattedAddress add a pair, and
                                // postcodes are added in a second pass. Because of this, the HTML
                                // lists all addresses first and then all postcodes, instead of
                                // pairing each with its address.
                                textList.Add(address.formattedAddress);
                                textIconIndexList.Add(0);
                                textSpecialList.Add(false);
                            }

                        }
                    }
                    //Address.PostCode
                    if (data.Address != null && data.Address.Count >= 1)
                    {
                        foreach (Models.AddressInfo address in data.Address)
                        {
                            if (!string.IsNullOrEmpty(address.postcode))
                            {
                                textList.Add(_view.GetRDString("add_postal_code"));
                                textList.Add(address.postcode);
                                textIconIndexList.Add(0);
                                textSpecialList.Add(false);
                            }
                        }
                    }
                    //Birthday
                    if (!string.IsNullOrEmpty(data.BirthDay))
                    {
                        textList.Add(_view.GetRDString("google_drive_show_birthday2"));
                        textList.Add(data.BirthDay);
                        textIconIndexList.Add(0);
                        textSpecialList.Add(false);
                    }
                    //Website
                    if (data.Website != null && data.Website.Count >= 1)
                    {
                        foreach (string Website in data.Website)
                        {
                            textList.Add(_view.GetRDString("google_drive_show_website2"));
                            textList.Add(Website);
                            textIconIndexList.Add(0);
                            textSpecialList.Add(false);

                        }
                    }
                    //Relation
                    if (data.Relation != null && data.Relation.Count >= 1)
                    {
                        foreach (Models.RelationInfo Relation in data.Relation)
                        {
                            // Relation and IM pairs use the item's own Kind or Protocol as the
                            // label instead of a localized string, and are skipped unless both
                            // parts are non-empty. The CSV export writes such partial items
                            // anyway.
                            if (!string.IsNullOrEmpty(Relation.Kind) && !string.IsNullOrEmpty(Relation.Text))
                            {
                                textList.Add(Relation.Kind);
                                textList.Add(Relation.Text);
                                textIconIndexList.Add(0);
                                textSpecialList.Add(false);
                            }

                        }
                    }
                    //IM
                    if (data.IM != null && data.IM.Count >= 1)
                    {
                        foreach (Models.ImInfo IM in data.IM)
                        {
                            if (!string.IsNullOrEmpty(IM.Protocol) && !string.IsNullOrEmpty(IM.Address))
                            {
                                textList.Add(IM.Protocol);
                                textList.Add(IM.Address);
                                textIconIndexList.Add(0);
                                textSpecialList.Add(false);
                            }

                        }
                    }
                    //Notes
                    if (!string.IsNullOrEmpty(data.Remark))
                    {
                        textList.Add(_view.GetRDString("google_drive_show_notes"));
                        textList.Add(data.Remark);
                        textIconIndexList.Add(0);
                        textSpecialList.Add(false);
                    }
                    //Group
                    if (data.Group != null && data.Group.Count >= 1)
                    {
                        foreach (string Group in data.Group)
                        {
                            textList.Add(_view.GetRDString("google_drive_show_group"));
                            textList.Add(Group);
                            textIconIndexList.Add(0);
                            textSpecialList.Add(false);
                        }
                    }
                    //LastDate
                    if (!string.IsNullOrEmpty(data.LastDate))
                    {
                        textList.Add(_view.GetRDString("google_drive_show_last_time"));
                        textList.Add(data.LastDate);
                        textIconIndexList.Add(0);
                        textSpecialList.Add(false);
                    }
                    // The three inner lists are added together, which keeps the outer lists the
                    // same length for the wrapper.
                    textListAll.Add(textList);
                    textIconIndexListAll.Add(textIconIndexList);
                    textSpecialListAll.Add(textSpecialList);
                    #endregion
                    // Here progress counts every processed contact, since nothing in this loop is
                    // written to disk except image copies.
                    currentIndex++;
                    UpdateExportDialogProgress();
                }
                //生成html
                if (Directory.Exists(ContactsPath))
                {
                    // The page is written only when the Contacts folder still exists after the
                    // loop. Otherwise just an info line is logged.
                    ExportHtmlWrapper exportHtml = new ExportHtmlWrapper();
                    // The wrapper receives the output file path, the literal title "Contacts", a
                    // localized search string and the three parallel lists built above.
                    exportHtml.ExportContacts(Path.Combine(ContactsPath, "Contacts.html"), "Contacts", _view.GetRDString("recover_pc_data_title_search"), textListAll, textIconIndexListAll, textSpecialListAll);
                }
                else
                {
                    logger.Info("GoogleData ExportContacts html Failed contactsPath is no find===>" + ContactsPath);

                }
            }
            catch (Exception ex)
            {
                logger.Error("GoogleData ExportContacts Exception===>" + ex.ToString());
            }
        }
        #endregion
        #region Dialog

        /// <summary>
        /// The Common Open BrowserDialog.
        /// </summary>
        /// <returns></returns>
        private string OpenBrowserDialog()
        {
            // Lets the user pick a folder and returns its path. It returns null when the dialog is
            // cancelled or closed, or when showing it throws.
            string path = "";
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            // Starting at Abort means that if ShowDialog throws and the catch below swallows the
            // exception, the result is not OK and the method returns null.
            DialogResult resultPage1 = DialogResult.Abort;

            // The dialog opens at the user's desktop folder.
            dlg.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            try
            {
                resultPage1 = dlg.ShowDialog();
            }
            catch
            { }

            // Only an OK result is accepted, and the chosen path is also stored in defaultFloder
            // before being returned.
            if (resultPage1 == DialogResult.OK)
            {
                path = dlg.SelectedPath;
                defaultFloder = path;
                return path;
            }
            else
            {
                return null;
            }

        }
        #endregion
        /// <summary>
        /// Exports the given messages under &lt;selectPath&gt;\Messages. It first copies the
        /// application's Resource folder there, then runs ExportItemsInTask with the HTML subfolder
        /// as target. IO errors are passed on to the caller; other errors close the progress dialog
        /// and are shown to the user.
        /// </summary>
        public void ExportMessages(string selectPath, List<Models.Messages> msgList)
        {
            string newpath = "";
            // defaultFloder is updated before any folder is created, so it holds selectPath even
            // if the export returns early.
            defaultFloder = selectPath;
            // Create "Messages" export destination under default folder
            newpath = dataExportBase.CreateExportFloders(System.IO.Path.Combine(selectPath, "Messages"));
            // A null result from CreateExportFloders means the Messages folder could not be
            // prepared, and nothing is exported.
            if (newpath == null)
            {
                return;
            }
            // Copies everything in the application's Resource directory into the Messages folder
            // before the message export runs.
            TS.Common.Helper.DiskHelper.CopyDirectory(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resource"), newpath);

            // Execute Export the selected categories data
            try
            {
                // The export target is the HTML folder inside the Messages folder.
                newpath = System.IO.Path.Combine(newpath, "HTML");
                ExportItemsInTask(newpath, msgList);
            }
            catch (IOException)
            {
                // A failed write goes on to the export command, which reports it as lack of
                // space (or a lost folder) and stops the export.
                throw;
            }
            catch (Exception ex)
            {
                // On any other failure, the progress dialog is closed first. The error is then
                // shown on the UI thread, because this method may run off the UI thread.
                if (exportDialog != null)
                {
                    exportDialog.Close();
                }
                AppService.Core.Execute.OnUIThread(() =>
                {
                    logger.Error("Message ExportItemInTask is  failed");
                    ModernDialog.ShowMessage(ex.Message, "", TS.UI.Controls.MessageBoxButton.OK, System.Windows.Application.Current.MainWindow);
                });
            }
        }
    }
}
