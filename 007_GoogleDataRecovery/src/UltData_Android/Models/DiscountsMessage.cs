/*
 * JSON models for a discount response: a status, a message and a DiscountsInfo body. Each ToString
 * flattens the fields into one line for logging.
 */
using Newtonsoft.Json;
using System;

namespace UltData_Android.Models
{
    public class DiscountsMessage
    {
        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("msg")]
        public string Msg { get; set; }

        /// <summary>
        /// Null if the JSON has no "body" field; ToString then prints an empty Body.
        /// </summary>
        [JsonProperty("body")]
        public DiscountsInfo Body { get; set; }
        public override string ToString()
        {
            return $"Status:{Status}, Msg:{Msg}, Body:{Body}";
        }

    }
    public class DiscountsInfo
    {
        [JsonProperty("id")]
        public String Id { get; set; }
        [JsonProperty("pid")]
        public String Pid { get; set; }
        /// <summary>
        /// Kept as a string, exactly as the server sends it; DiscountDialogVM passes it on as the
        /// analytics label.
        /// </summary>
        [JsonProperty("discount")]
        public string Discount { get; set; }
        /// <summary>
        /// 验证码
        /// </summary>
        [JsonProperty("code")]
        public string Code { get; set; }
        /// <summary>
        /// 图片地址
        /// </summary>
        [JsonProperty("image")]
        public string Image { get; set; }
        /// <summary>
        /// Defaults to 0 if the field is missing from the JSON.
        /// </summary>
        [JsonProperty("status")]
        public int Status { get; set; }

        public override string ToString()
        {
            return $"ID:{Id}, Pid:{Pid}, Discount:{Discount}, Code:{Code}, Image:{Image}, Status:{Status}";
        }
    }
}
