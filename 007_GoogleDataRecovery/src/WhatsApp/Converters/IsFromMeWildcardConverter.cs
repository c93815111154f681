/*
 * Maps a ChatMessage to "Auto" or "*" from the converter parameter, the message's Is_from_me flag
 * and its Type. The parameter "0" or "1" chooses which side is asked for. For the same message the
 * two parameters give opposite answers, and any other parameter gives an empty string. A null
 * value gives "*" whatever the parameter.
 */
using System;
using System.Windows.Data;
using WhatsApp.Helper;
using WhatsAppDataAnalyer;

namespace WhatsApp.Converters
{
    /// <summary>
    /// Chat 消息来自转换类，将消息的来发发送的ChatMessage对象转换为String.
    /// </summary>
    public class IsFromMeWildcardConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter">传参，根据应用场景，区分是来发消息还是接受消息</param>
        /// <param name="culture"></param>
        /// <returns></returns>
        /// <example>根据ChatmMessage对象的IS_FROM_ME标识，以及chatmessage的类型判断，显示字符串</example>
        public object Convert(object value,
            Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return "*";
            }


            string ret = string.Empty;
            // A value that is not a ChatMessage leaves chatMsg null. Reading Is_from_me then
            // throws, and the catch rethrows the exception.
            ChatMessage chatMsg = value as ChatMessage;
            string para = parameter as string;
            try
            {
                // For an outgoing message, the listed types answer like an incoming one, and every
                // other type answers the reverse.
                if (chatMsg.Is_from_me)
                {
                    switch (chatMsg.Type)
                    {
                        #region

                        case (ChatMsgType.EONE):
                        case (ChatMsgType.EONE2):
                        case (ChatMsgType.TransEONE):
                        case (ChatMsgType.TransEONE2):
                        case (ChatMsgType.End_E2E):
                        case (ChatMsgType.End_E2E2):
                        case (ChatMsgType.ENBGC):
                        case (ChatMsgType.EBGC):
                        case (ChatMsgType.EBGA):
                        case (ChatMsgType.EOA):
                        case (ChatMsgType.EO1):
                        case (ChatMsgType.EO2):
                        case (ChatMsgType.ON_END):
                        case (ChatMsgType.ONE_END):
                        case (ChatMsgType.UnTDB):
                        case (ChatMsgType.UnTDBG):
                        case (ChatMsgType.UnTAGBG):
                        case (ChatMsgType.UnTA):
                        case (ChatMsgType.UnT1):
                        case (ChatMsgType.UnT2):
                        case (ChatMsgType.D_UTDBG):
                        case (ChatMsgType.D_UTDBG2):
                        case (ChatMsgType.D_UTDBG3):
                            // For example, an outgoing EONE message with para "0" gives "Auto", as
                            // an incoming message would. An outgoing message of an unlisted type
                            // with para "0" gives "*".
                            if (para == "0")
                            {
                                ret = "Auto";
                            }
                            else if (para == "1")
                            {
                                ret = "*";
                            }
                            break;
                        #endregion
                        default:
                            if (para == "0")
                            {
                                ret = "*";
                            }
                            else if (para == "1")
                            {
                                ret = "Auto";
                            }
                            break;
                    }

                }
                else
                {
                    // For an incoming message of any type, "0" gives "Auto" and "1" gives "*".
                    if (para == "0")
                    {
                        ret = "Auto";
                    }
                    else if (para == "1")
                    {
                        ret = "*";
                    }
                }

            }
            catch (Exception ex)
            {

                throw ex;
            }

            return ret;


        }

        /// <summary>
        /// The converter is one-way; ConvertBack throws.
        /// </summary>
        public object ConvertBack(object value,
            Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }


        #endregion
    }

}
