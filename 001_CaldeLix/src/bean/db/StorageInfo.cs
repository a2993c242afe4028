/*
 * Holds one storage record for a shop: string ids, expected and actual storage sums, the
 * shortfall, vcharSum and alipaySum, the clerk, text timestamps and a delete flag. The constructor
 * sets every member to null or zero, so a new record starts empty.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CaldeLix.bean.db
{
    public class StorageInfo
    {
        public String shopId { get; set; }

        public String storageDetailId { get; set; }

        public double shouldStorageSum { get; set; }

        public double storageSum { get; set; }

        public double shortFall { get; set; }

        public double vcharSum { get; set; }

        /// <summary>
        /// alipaySum is a public field rather than an auto-property, unlike every other member, so
        /// anything that reads only properties will not see it.
        /// </summary>
        public double alipaySum = 0;

        public String storageDatetime { get; set; }

        public String clerkId { get; set; }

        public String insertDatetime { get; set; }

        public String updateDatetime { get; set; }

        public String delFlg { get; set; }

        public StorageInfo()
        {
            this.shopId = null;
            this.storageDetailId = null;
            this.shouldStorageSum = 0.0;
            this.storageSum = 0.0;
            this.shortFall = 0;
            this.vcharSum = 0;
            this.alipaySum = 0;
            this.storageDatetime = null;
            this.clerkId = null;
            this.insertDatetime = null;
            this.updateDatetime = null;
            this.delFlg = null;
        }
    }
}
