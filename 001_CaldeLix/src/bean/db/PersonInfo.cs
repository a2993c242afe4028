namespace CaldeLix.bean.db
{
    /// <summary>
    /// Person record as the server sends it; birthday stays the text received.
    /// </summary>
    public class PersonInfo
    {
        public int personId { get; set; }

        public string personName { get; set; }

        public string nickName { get; set; }

        public string sex { get; set; }

        public string birthday { get; set; }

        public string idNumber { get; set; }

        public string phone { get; set; }

        public string address { get; set; }

        public string delFlg { get; set; }
    }
}
