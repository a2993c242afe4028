namespace CaldeLix.bean.response
{
    public class SendConfirmRes
    {
        /// <summary>
        /// 返回码；0表示成功；其它为失败
        /// </summary>
        public int returnCode
        {
            get;
            set;
        }

        public string message
        {
            get;
            set;
        }


        public SendConfirmRes()
        {
            // Defaults to -1, so a response that never sets returnCode reads as a failure.
            this.returnCode = -1;
            this.message = null;
        }
    }
}
