/*
 * Entity class for the tbl_StorageDetail table, exposed through likedbEntities. It holds one
 * record's shop, amounts, clerk, timestamps and a delete flag, as plain settable properties.
 */
using System;

namespace CaldeLix
{
    public class tbl_StorageDetail
    {
        public string shopId { get; set; }

        public string storageDetailId { get; set; }

        public double shouldStorageSum { get; set; }

        public double storageSum { get; set; }

        public double shortFall { get; set; }

        public double vcharSum { get; set; }

        public double alipaySum { get; set; }

        public DateTime storageDatetime { get; set; }

        public string clerkId { get; set; }

        public DateTime insertDatetime { get; set; }

        public DateTime updateDatetime { get; set; }

        public string delFlg { get; set; }
    }
}
