/*
 * Records a shop's sync state for one tablet serial number. The init, upload and download sync
 * times are nullable, while the insert and update times and the string delete flag always hold a
 * value.
 */
namespace CaldeLix
{
    using System;
    using System.Runtime.CompilerServices;

    public class tbl_CashierSyncStatus
    {
        public string shopId { get; set; }

        public string tabletSerialnNumber { get; set; }

        public DateTime? initTime { get; set; }

        public DateTime? lastUploadSynTime { get; set; }

        public DateTime? lastDownloadSynTime { get; set; }

        public DateTime insertDatetime { get; set; }

        public DateTime updateDatetime { get; set; }

        public string delFlg { get; set; }
    }
}
