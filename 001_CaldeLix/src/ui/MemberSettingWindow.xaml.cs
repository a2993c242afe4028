using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CaldeLix.bean.request;
using CaldeLix.bean.response;
using CaldeLix.dao;
using CaldeLix.utils;
using RestSharp;

namespace CaldeLix.ui
{
    /// <summary>
    /// MemberSettingWindow.xaml 的交互逻辑
    /// Finds a member of this shop by phone number in tbl_VipInfo, or creates one: first on the
    /// cloud server (AddVipInfoReq → AddVipInfoRes), then locally. After ShowDialog the caller
    /// reads opt and mVipId.
    /// </summary>
    public partial class MemberSettingWindow : Window
    {
        public enum Opt
        {
            NONE,           //取消
            CREATE_ONLY,    //新建会员
            LOAD_MEMBER     //使用已有会员
        }

        public Opt opt = Opt.NONE;
        public string mVipId = "";

        private string mShopId = "";
        private tbl_VipInfo mVipInfo;

        public MemberSettingWindow()
        {
            InitializeComponent();
            this.Loaded += MemberSettingWindow_Loaded;
        }

        private void MemberSettingWindow_Loaded(object sender, RoutedEventArgs e)
        {
            mShopId = Utils.GetLocalVal("SHOP_ID");
            InputMethod.Current.ImeState = InputMethodState.Off;
            phoneNumber.Focus();
        }

        private void PhoneKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                DoSearch();
            }
        }

        private void NameKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                DoCreate();
            }
        }

        /// <summary>
        /// A changed phone number needs a new search before a member can be used or created.
        /// </summary>
        private void PhoneTextChanged(object sender, TextChangedEventArgs e)
        {
            mVipInfo = null;
            btnOK.IsEnabled = false;
            btnCreate.IsEnabled = false;
            vipName.IsEnabled = false;
        }

        private void ClickSearch(object sender, RoutedEventArgs e)
        {
            DoSearch();
        }

        private void DoSearch()
        {
            string phone = phoneNumber.Text.Trim();
            if (phone.Length == 0)
            {
                msg.Text = "请输入会员手机号。";
                return;
            }
            mVipInfo = caldeLixDao.GetVipInfo(mShopId, phone);
            if (mVipInfo != null)
            {
                vipName.Text = mVipInfo.vipName;
                msg.Text = "会员：" + mVipInfo.vipName + "（" + mVipInfo.phoneNumber + "），回车使用该会员。";
                btnOK.IsEnabled = true;
                btnOK.Focus();
            }
            else
            {
                vipName.Text = "";
                vipName.IsEnabled = true;
                btnCreate.IsEnabled = true;
                msg.Text = "没有此会员，输入姓名后回车新建会员。";
                vipName.Focus();
            }
        }

        private void ClickOK(object sender, RoutedEventArgs e)
        {
            if (mVipInfo != null)
            {
                opt = Opt.LOAD_MEMBER;
                mVipId = mVipInfo.vipId;
                DialogResult = true;
            }
        }

        private void ClickCreate(object sender, RoutedEventArgs e)
        {
            DoCreate();
        }

        /// <summary>
        /// 新建会员：先登录到云端，成功后保存到本地。
        /// </summary>
        private void DoCreate()
        {
            if (!btnCreate.IsEnabled)
            {
                return;
            }
            btnCreate.IsEnabled = false;
            msg.Text = "正在新建会员，请稍候";

            AddVipInfoReq req = new AddVipInfoReq();
            req.shopId = mShopId;
            req.phoneNumber = phoneNumber.Text.Trim();
            req.vipName = vipName.Text.Trim();

            RestClient client = new RestClient(Consts.HOST);
            RestRequest request = new RestRequest("/likeServer/vip/addVipInfo/{shopId}", Method.POST);
            request.AddUrlSegment("shopId", mShopId);
            request.AddJsonBody(req);
            request.AddHeader("Content-Type", "application/json; charset=utf-8");
            request.AddHeader("Accept", "application/json");

            client.ExecuteAsync<AddVipInfoRes>(request, response =>
            {
                AddVipInfoRes res = null;
                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    res = response.Data;
                }
                // ExecuteAsync calls back off the UI thread.
                Dispatcher.Invoke(new Action(() => AddVipFunc(res)));
            });
        }

        /// <summary>
        /// Success is returnCode 0 with the member record. A local save that fails (the member is
        /// already stored) still lets the member be used. A reply after the window was closed only
        /// saves the member.
        /// </summary>
        private void AddVipFunc(AddVipInfoRes res)
        {
            if (res == null || res.returnCode != 0 || res.vipInfo == null)
            {
                msg.Text = "新建会员失败" + (res != null && !string.IsNullOrEmpty(res.msg) ? "（" + res.msg + "）" : "，请检查网络。");
                btnCreate.IsEnabled = true;
                return;
            }
            caldeLixDao.UpdateVipInfo(res.vipInfo);
            if (!IsVisible)
            {
                return;
            }

            opt = Opt.CREATE_ONLY;
            mVipId = res.vipInfo.vipId;
            DialogResult = true;
        }
    }
}
