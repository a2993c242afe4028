using System;

namespace CaldeLix {
    /// <summary>
    /// 消息推送明細表实体
    /// </summary>
    public class tbl_MessageDetail {

        /// <summary>
        /// 店舗ID
        /// </summary>
        public string shopId { get; set; }

        /// <summary>
        /// 消息ID
        /// </summary>
        public string messageId { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        public string messageContent { get; set; }

        /// <summary>
        /// 消息URL
        /// </summary>
        public string messageURL { get; set; }

        /// <summary>
        /// 店员ID
        /// </summary>
        public string clerkId { get; set; }

        /// <summary>
        /// 注册日期
        /// </summary>
        public DateTime insertDatetime { get; set; }

        /// <summary>
        /// 数据更新日期
        /// </summary>
        public DateTime updateDatetime { get; set; }

        /// <summary>
        /// 删除标记【0：未删除，1：删除】
        /// </summary>
        public string delFlg { get; set; }

    }
}
