namespace CaldeLix.bean.db
{
    /// <summary>
    /// Vip情報DBのモデル
    /// </summary>
    public class VipInfo
    {
        /// <summary>
        /// 店舗ID
        /// </summary>
        public string shopId { set; get; }
        /// <summary>
        /// vipId
        /// </summary>
        public string vipId { set; get; }
        /// <summary>
        /// vip名前
        /// </summary>
        public string vipName { set; get; }
        /// <summary>
        /// 電話番号
        /// </summary>
        public string phoneNumber { set; get; }
        /// <summary>
        /// 作成日時
        /// </summary>
        public string insertDatetime { set; get; }
        /// <summary>
        /// 更新日時
        /// </summary>
        public string updateDatetime { set; get; }
        /// <summary>
        /// 削除フラグ
        /// </summary>
        public string delFlg { set; get; }
    }
}
