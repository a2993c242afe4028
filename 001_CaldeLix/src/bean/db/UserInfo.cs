/*
 * Plain data holder for one user account row: shop, user and person identifiers, login phone,
 * password, role, error count, insert and update timestamps kept as strings, and a deletion flag.
 */
namespace CaldeLix.bean.db
{
    public class UserInfo
    {
        public string shopId
        {
            get;
            set;
        }

        public string userId
        {
            get;
            set;
        }

        public int personId
        {
            get;
            set;
        }

        public string phoneForLogin
        {
            get;
            set;
        }

        public string userPwd
        {
            get;
            set;
        }

        public string userRole
        {
            get;
            set;
        }

        public int errCount
        {
            get;
            set;
        }

        public string insertDatetime
        {
            get;
            set;
        }

        public string updateDatetime
        {
            get;
            set;
        }

        public string delFlg
        {
            get;
            set;
        }

        public UserInfo()
        {
            this.shopId = null;
            this.userId = null;
            // Int fields cannot hold null, so they start at -1, which differs from any real zero
            // id or count. Every string field starts null.
            this.personId = -1;
            this.phoneForLogin = null;
            this.userPwd = null;
            this.userRole = null;
            this.errCount = -1;
            this.insertDatetime = null;
            this.updateDatetime = null;
            this.delFlg = null;
        }
    }
}
