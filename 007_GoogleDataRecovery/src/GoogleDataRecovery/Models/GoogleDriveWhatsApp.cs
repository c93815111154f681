/*
 * Builds a view model that groups WhatsApp content into categories. The constructor registers one
 * category each for messages, wallpapers, GIFs, audio, documents, images, stickers, video and
 * voice notes. Each has a label fetched by key from Components.LanSer and a display style, and the
 * messages category starts selected. AddData files items under a category. Search and
 * FilterChatMessage read only the selected category's items, and SortData reorders item lists by
 * size. The category list and selection live in the BaseVm base class.
 */
using AppService.Component;
using AppService.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GoogleDataRecovery.Models.WhatsApp;

namespace GoogleDataRecovery.Models
{
    public class GoogleDriveWhatsApp : BaseVm
    {
        public GoogleDriveWhatsApp()
        {
            // The message category is kept in a variable so it can be selected once every category
            // has been added.
            var ls = Components.LanSer;
            var item = new GoogleDriveWhatsAppFunctionDataType(
                ls.GetString("google_drive_data_msg"),
                GoogleDriveWhatsAppDataType.Message,
                GoogleDriveWhatsAppShowDataWay.Chat);
            AddFunctionDataType(item);

            AddFunctionDataType(new GoogleDriveWhatsAppFunctionDataType(
                ls.GetString("scaning_data_show_whatsapp_wallpaper"),
                GoogleDriveWhatsAppDataType.WallPaper,
                GoogleDriveWhatsAppShowDataWay.Image));

            AddFunctionDataType(new GoogleDriveWhatsAppFunctionDataType(
                ls.GetString("scaning_data_show_whatsapp_animated_gifs"),
                GoogleDriveWhatsAppDataType.Gif,
                GoogleDriveWhatsAppShowDataWay.Grid));

            AddFunctionDataType(new GoogleDriveWhatsAppFunctionDataType(
                ls.GetString("scaning_data_show_whatsapp_audio"),
                GoogleDriveWhatsAppDataType.Audio,
                GoogleDriveWhatsAppShowDataWay.Grid));

            AddFunctionDataType(new GoogleDriveWhatsAppFunctionDataType(
                ls.GetString("scaning_data_show_whatsapp_documents"),
                GoogleDriveWhatsAppDataType.Doc,
                GoogleDriveWhatsAppShowDataWay.Grid));

            AddFunctionDataType(new GoogleDriveWhatsAppFunctionDataType(
                ls.GetString("scaning_data_show_whatsapp_images"),
                GoogleDriveWhatsAppDataType.Image,
                GoogleDriveWhatsAppShowDataWay.Image));

            AddFunctionDataType(new GoogleDriveWhatsAppFunctionDataType(
                ls.GetString("scaning_data_show_whatsapp_stickers"),
                GoogleDriveWhatsAppDataType.Stiker,
                GoogleDriveWhatsAppShowDataWay.Grid));

            AddFunctionDataType(new GoogleDriveWhatsAppFunctionDataType(
                ls.GetString("scaning_data_show_whatsapp_video"),
                GoogleDriveWhatsAppDataType.Video,
                GoogleDriveWhatsAppShowDataWay.Grid));

            AddFunctionDataType(new GoogleDriveWhatsAppFunctionDataType(
                ls.GetString("scaning_data_show_whatsapp_voice_notes"),
                GoogleDriveWhatsAppDataType.VoiceNote,
                GoogleDriveWhatsAppShowDataWay.Grid));
            // Selection happens only after all categories are registered, so the message category
            // ends up selected even though the others were added after it.
            SetSelectedFunc(item);
        }

        /// <summary>
        /// Casts the enum to int because the base class keys categories by integer.
        /// </summary>
        public void AddData(GoogleDriveWhatsAppDataType dataType, IBaseData baseData)
        {
            base.AddData((int)dataType, baseData);
        }

        public AsyncObservableCollection<IBaseData> Search(string keyword)
        {
            // string.Contains is an ordinal, case-sensitive match. Items whose Name is null are
            // skipped, an empty keyword matches every named item, and a null keyword throws. The
            // result is a new collection.
            var finds = SelectedWhatsAppDataType.Datas.Where(o => o.Name != null && o.Name.Contains(keyword)).ToList();
            return new AsyncObservableCollection<IBaseData>(finds);
        }

        public AsyncObservableCollection<IBaseData> FilterChatMessage(FilterCondition filterCondition)
        {
            // Returns the selected category's own collection, not a copy, so changes made through
            // the result reach the category.
            if (filterCondition == FilterCondition.All)
            {
                return SelectedWhatsAppDataType.Datas;
            }

            List<IBaseData> chatCollection = new List<IBaseData>();
            foreach (var data in SelectedWhatsAppDataType.Datas)
            {
                // Items that are not ChatModel are dropped under both the deleted and existing
                // filters.
                if (data is ChatModel)
                {
                    var chatModel = (data as ChatModel);
                    if (filterCondition == FilterCondition.ShowDeleteData)
                    {
                        // Matching is exact: a Deleted value of "deleted" counts as deleted and ""
                        // as existing. A null or any other value matches neither filter.
                        if (chatModel.Chatsession.Deleted == "deleted")
                        {
                            chatCollection.Add(data);
                        }
                    }
                    else if(filterCondition== FilterCondition.ShowExistData)
                    {
                        if (chatModel.Chatsession.Deleted == "")
                        {
                            chatCollection.Add(data);
                        }
                    }
                }
            }

            return new AsyncObservableCollection<IBaseData>(chatCollection);
        }

        public void SortData()
        {
            // The whole reorder runs inside Execute.OnUIThread.
            Execute.OnUIThread(() =>
            {
                // Categories whose DataType is 0 keep their order; all others are sorted largest
                // Size first. The cast assumes every item is a CommData, since any other item
                // becomes null and throws when Size is read.
                foreach (var type in FunctionDataTypeList.Where(o => o.DataType != 0))
                {
                    var sortDatas =type.Datas.ToList().OrderByDescending(o => (o as CommData).Size).ToList();
                    type.Change(sortDatas);
                }
            });
        }
    }
}
