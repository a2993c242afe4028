using System.Linq;
using CaldeLix.dao;
using CaldeLix.utils;
using Xunit;

namespace CaldeLix.Tests
{
    /// <summary>
    /// Sign-in as page_sync runs it, without its WPF page: the
    /// pages themselves only run on Windows; the first sync is in CloudTests.
    /// </summary>
    [Collection(LikeDbCollection.Name)]
    public class SignInTests
    {
        const string Shop = "000001";
        const string Owner = "13800000001";
        const string Clerk = "13800000002";

        /// <summary>Page_Sync.SavePasswordTask binds the till and keeps the password; a second setting replaces it.</summary>
        [LikeDbFact]
        public void SetPasswordBindsTheTillAndKeepsThePassword()
        {
            LikeDb.Fresh();
            Assert.Equal("", Utils.GetLocalVal("SHOP_ID"));

            caldeLixDao.UpdateCfgInfo("SHOP_ID", Shop);
            caldeLixDao.UpdateCfgInfo("TABLET_SERIALN_NUMBER", "00:11:22:33:44:55");
            caldeLixDao.UpdateCfgInfo("PHONE_NUM", Owner);
            Assert.Equal(1, caldeLixDao.UpdatePasswordInfo(Owner, "123456", new string[1]));
            caldeLixDao.UpdatePasswordInfo(Owner, "654321", new string[1]);

            // Window_Login.StepInitCheck now skips shop setup
            Assert.Equal(Shop, Utils.GetLocalVal("SHOP_ID"));
            Assert.Equal("00:11:22:33:44:55", Utils.GetLocalVal("TABLET_SERIALN_NUMBER"));
            Assert.Equal("654321", caldeLixDao.GetPasswordInfo(Owner));
        }

        /// <summary>Page_Sync.LoginTask accepts only the password stored for that phone.</summary>
        [LikeDbFact]
        public void PasswordLoginMatchesOnlyThatPhonesPassword()
        {
            LikeDb.Fresh();
            caldeLixDao.UpdatePasswordInfo(Owner, "123456", new string[1]);

            Assert.Equal("123456", caldeLixDao.GetPasswordInfo(Owner));
            Assert.NotEqual("123456", caldeLixDao.GetPasswordInfo(Clerk));
        }
    }
}
