/*
 * Sets up process-wide state for the cashier application and holds data shared by its windows. The
 * constructor runs before any window is created. It moves the working directory to the
 * executable's folder, creates the database, registers code-page encodings and hooks a UI-thread
 * exception handler. Application_Startup tries to take a named mutex without waiting, so a second
 * running copy warns and shuts down, and Application_Exit releases the mutex only when this copy
 * took it. Static fields carry the signed-in shop and user, a token, row lists and a scratch map.
 * Fixed tables turn payment status keys into messages and category names into icon characters.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using CaldeLix.utils;
using CaldeLix.dao;
using CaldeLix;
using System.Management;

namespace CaldeLix
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Scratch key/value map reachable from any code in the process through the static field.
        /// It starts empty, and as a plain Dictionary it has no locking of its own, so writes from
        /// more than one thread would need outside synchronization.
        /// </summary>
        public static Dictionary<string, string> tmpCfgMap = new Dictionary<string, string>();

        /// <summary>
        /// Row lists for people and users. Both stay null until something assigns them, so readers
        /// have to handle null before the first load.
        /// </summary>
        public static List<tbl_PersonInfo> gTbl_PersonInfo;
        public static List<tbl_UserInfo> gTbl_UserInfo;

        /// <summary>
        /// Starts explicitly null, like the two lists above, so code that reads it must not assume
        /// it has been filled.
        /// </summary>
        public static List<tbl_ClassInfo> gClassInfoList = null;

        public const int UI_MARGIN_BLOCK_NORMAL = 10;
        public const int UI_MARGIN_BLOCK_SMALL = 5;
        /// <summary>
        /// Unlike the static members, this is an instance field, so other code reaches it through
        /// Application.Current cast to App. It starts at the normal size of 10, and the only other
        /// constant offered is 5.
        /// </summary>
        public int gUiMarginBlock = UI_MARGIN_BLOCK_NORMAL;
        /// <summary>
        /// Null until assigned elsewhere, so any call made through it before that throws
        /// NullReferenceException.
        /// </summary>
        public static PERMISSION permissionManager = null;

        /// <summary>
        /// Shop and user identity for the session. They start as empty strings rather than null, so
        /// an unset value is the empty string.
        /// </summary>
        public static string mShopId = "";
        public static string mUserId = "";
        public static string mUserNm = "";
        public static string mShopName = "";

        /// <summary>
        /// Static so every window reads the same value; it is empty until assigned.
        /// </summary>
        public static string gJwtToken = "";

        /// <summary>
        /// Named mutex that every process running this code opens under the same name.
        /// initiallyOwned is false, so creating it takes no ownership; only the WaitOne in
        /// Application_Startup can claim it.
        /// </summary>
        Mutex mutex = new Mutex(false, "ApplicationName");

        public App()
        {
            // likedb.db and the other relative files live beside the exe, whatever folder started it.
            Environment.CurrentDirectory = AppContext.BaseDirectory;
            // A first start creates the tables before Page_Loading's first EF query.
            caldeLixDao.CreateDB();
            // The receipt printer's GB2312 text needs the code-page encodings, which .NET leaves unregistered.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            // Hooked in the constructor, so exceptions thrown during Startup and while the first
            // windows are built are already caught.
            this.DispatcherUnhandledException += App_DispatcherUnhandledException;
            // As under .NET 4.0: a text box bound to a number keeps what is typed ("2." stays "2."
            // until the next digit) instead of being rewritten from the converted value.
            System.Windows.FrameworkCompatibilityPreferences.KeepTextBoxDisplaySynchronizedWithTextProperty = false;
        }
        void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Every exception raised on the UI thread is shown to the user and marked handled, so
            // the process keeps running. Exceptions on other threads are not covered.
            MessageBox.Show(e.Exception.Message, "立刻收银", MessageBoxButton.OK, MessageBoxImage.Error);
            e.Handled = true;
        }

        //支付宝交易状态码
        public static Dictionary<string, string> alipaySuccessStatusMap = new Dictionary<string, string>
        {
            {"10000","支付成功"},
            { "10003_TRADE_SUCCESS", "交易支付成功" },
            { "10003_TRADE_FINISHED", "交易结束，不可退款" },
            { "20000_TRADE_SUCCESS", "交易支付成功" },
            { "20000_TRADE_FINISHED", "交易结束，不可退款" },
            { "40004_TRADE_SUCCESS", "交易支付成功" },
            { "40004_TRADE_FINISHED", "交易结束，不可退款" },
            { "40004_ACQ.TRADE_HAS_SUCCESS", "交易已被支付 确认该笔交易信息是否为当前买家的" },
        };
        /// <summary>
        /// Keys are either a bare code or state ("10003", "READY") or a code and a sub-status
        /// joined by an underscore. The three Alipay maps split keys into success,
        /// still-in-progress and failure. Keys within one map must stay unique: the collection
        /// initializer calls Add, and a duplicate would throw while App's static fields initialize.
        /// </summary>
        public static Dictionary<string, string> alipayPayingStatusMap = new Dictionary<string, string>
        {
            {"READY","支付中"},
            { "10003", "等待用户付款" },
            { "10003_WAIT_BUYER_PAY", "交易创建，等待买家付款" },
            { "20000_isp.unknow-error", "服务暂不可用（业务系统不可用）" },
            { "20000_WAIT_BUYER_PAY", "交易创建，等待买家付款" },
            { "20000_ACQ.TRADE_NOT_EXIST", "查询的交易不存在" },
            { "40004_ACQ.SYSTEM_ERROR", "未知错误" },
            { "40004_WAIT_BUYER_PAY", "等待用户付款" },
            { "40004_ACQ.TRADE_NOT_EXIST", "查询的交易不存在" },
        };
        /// <summary>
        /// The same leading code can fall into different maps depending on its suffix. For example,
        /// "10000" is in the success map, but "10000_close" and "10000_refund" are here. Likewise,
        /// "20000_TRADE_SUCCESS" is a success, while a bare "20000" is an error.
        /// </summary>
        public static Dictionary<string, string> alipayErrorStatusMap = new Dictionary<string, string>
        {
            {"10000_close","关闭交易，无退款"},
            {"10000_refund","产生了退款"},
            {"10003_TRADE_CLOSED","未付款交易超时关闭，或支付完成后全额退款"},
            { "20000", "未知异常" },
            { "20000_aop.unknow-error", "服务暂不可用（网关自身的未知错误）" },
            { "20000_TRADE_CLOSED", "未付款交易超时关闭，或支付完成后全额退款" },
            { "40004_TRADE_CLOSED", "未付款交易超时关闭，或支付完成后全额退款" },
            { "40004_ACQ.INVALID_PARAMETER", "参数无效 检查请求参数，修改后重新发起请求" },
            { "40004_ACQ.ACCESS_FORBIDDEN", "无权限使用接口" },
            { "40004_ACQ.EXIST_FORBIDDEN_WORD", "订单信息中包含违禁词 修改订单信息后，重新发起请求" },
            { "40004_ACQ.PARTNER_ERROR", "应用APP_ID填写错误 联系支付宝小二，确认APP_ID的状态" },
            { "40004_ACQ.TOTAL_FEE_EXCEED", "订单总金额超过限额 修改订单金额再发起请求" },
            { "40004_ACQ.PAYMENT_AUTH_CODE_INVALID", "支付授权码无效" },
            { "40004_ACQ.CONTEXT_INCONSISTENT", "交易信息被篡改 更换商家订单号后，重新发起请求" },
            { "40004_ACQ.TRADE_HAS_CLOSE", "交易已经关闭 更换商家订单号后，重新发起请求" },
            { "40004_ACQ.BUYER_BALANCE_NOT_ENOUGH", "买家余额不足" },
            { "40004_ACQ.BUYER_BANKCARD_BALANCE_NOT_ENOUGH", "用户银行卡余额不足 建议买家更换支付宝进行支付或者更换其它付款方式" },
            { "40004_ACQ.ERROR_BALANCE_PAYMENT_DISABLE", "余额支付功能关闭 用户打开余额支付开关后，再重新进行支付" },
            { "40004_ACQ.BUYER_SELLER_EQUAL", "买卖家不能相同 更换买家重新付款" },
            { "40004_ACQ.TRADE_BUYER_NOT_MATCH", "交易买家不匹配 更换商家订单号后，重新发起请求" },
            { "40004_ACQ.BUYER_ENABLE_STATUS_FORBID", "买家状态非法" },
            { "40004_ACQ.PULL_MOBILE_CASHIER_FAIL", "唤起移动收银台失败" },
            { "40004_ACQ.MOBILE_PAYMENT_SWITCH_OFF", "用户的无线支付开关关闭" },
            { "40004_ACQ.PAYMENT_FAIL", "支付失败 用户刷新条码后，重新发起请求" },
            { "40004_ACQ.BUYER_PAYMENT_AMOUNT_DAY_LIMIT_ERROR", "买家付款日限额超限" },
            { "40004_ACQ.BEYOND_PAY_RESTRICTION", "商户收款额度超限" },
            { "40004_ACQ.BEYOND_PER_RECEIPT_RESTRICTION", "商户收款金额超过月限额" },
            { "40004_ACQ.BUYER_PAYMENT_AMOUNT_MONTH_LIMIT_ERROR", "买家付款月额度超限" },
            { "40004_ACQ.SELLER_BEEN_BLOCKED", "商家账号被冻结" },
            { "40004_ACQ.ERROR_BUYER_CERTIFY_LEVEL_LIMIT", "买家未通过认证" },
            { "40004_ACQ.PAYMENT_REQUEST_HAS_RISK", "支付有风险 更换其它付款方式" },
            { "40004_ACQ.NO_PAYMENT_INSTRUMENTS_AVAILABLE", "没用可用的支付工具 更换其它付款方式" },
            { "40004_ACQ.USER_FACE_PAYMENT_SWITCH_OFF", "用户当面付付款开关关闭 让用户在手机上打开当面付付款开关" },
            { "40004_ACQ.INVALID_STORE_ID", "商户门店编号无效 检查传入的门店编号是否有效" },
            { "40004_CANCEL_AQC.SYSTEM_ERROR", "交易撤销失败 未知错误" },
            { "40004_CANCEL_AQC.INVALID_PARAMETER", "参数无效" },
            { "40004_CANCEL_AQC.SELLER_BALANCE_NOT_ENOUGH", "商户的支付宝账户中无足够的资金进行撤销" },
            { "40004_CANCEL_AQC.REASON_TRADE_BEEN_FREEZEN", "当前交易被冻结，不允许进行撤销" },
            { "授权令牌取得失败","授权令牌取得失败"},
            { "20001_aop.invalid-auth-token", "无效的访问令牌,请刷新授权令牌或重新授权获取新的令牌" },
            { "20001_aop.auth-token-time-out","访问令牌已过期,请刷新授权令牌或重新授权获取新的令牌" },
            { "20001_aop.invalid-app-auth-token","无效的应用授权令牌,请刷新应用授权令牌或重新授权获取新的令牌" },
            { "20001_aop.invalid-app-auth-token-no-api","商户未授权当前接口,请重新授权获取新的应用授权令牌" },
            { "20001_aop.app-auth-token-time-out","应用授权令牌已过期,请刷新应用授权令牌或重新授权获取新的令牌" },
            { "20001_aop.no-product-reg-by-partner","商户未签约任何产品,ISV代理调用的场景，请上线商户的服务窗" },
            { "40001_isv.missing-method","缺少方法名参数,请求参数里面必须要有method参数" },
            { "40001_isv.missing-signature","缺少签名参数,检查请求参数，缺少sign参数" },
            { "40001_isv.missing-signature-type","缺少签名类型参数,检查请求参数，缺少sign_type参数" },
            { "40001_isv.missing-signature-key","缺少签名配置,未上传公钥配置" },
            { "40001_isv.missing-app-id","缺少appId参数,检查请求参数，缺少app_id参数" },
            { "40001_isv.missing-timestamp","缺少时间戳参数,检查请求参数，缺少timestamp参数" },
            { "40001_isv.missing-version","缺少版本参数,检查请求参数，缺少version参数" },
            { "40001_isv.decryption-error-missing-encrypt-type","解密出错, 未指定加密算法,检查参数，缺少encrypt_type参数" },
            { "40002_isv.invalid-parameter","参数无效,检查参数，格式不对、非法值、越界等" },
            { "40002_isv.upload-fail","文件上传失败,文件写入失败，重试" },
            { "40002_isv.invalid-file-extension","文件扩展名无效,检查传入的文件扩展名称" },
            { "40002_isv.invalid-file-size","文件大小无效,检查文件大小，目前支持最大为：50MB " },
            { "40002_isv.invalid-method","不存在的方法名,检查入参method是否正确" },
            { "40002_isv.invalid-format","无效的数据格式,检查入参format，目前只支持json和xml 2种格式" },
            { "40002_isv.invalid-signature-type","无效的签名类型,检查入参sign_type,目前只支持RSA,RSA2,HMAC_SHA1" },
            { "40002_isv.invalid-signature","无效签名" },
            { "40002_isv.invalid-encrypt-type","无效的加密类型,检查入参encrypt_type，目前只支持AES" },
            { "40002_isv.invalid-encrypt","解密异常" },
            { "40002_isv.invalid-app-id","无效的appId参数" },
            { "40002_isv.invalid-timestamp","非法的时间戳参数" },
            { "40002_isv.invalid-charset","字符集错误,请求参数charset错误，目前支持格式：GBK,UTF-8" },
            { "40002_isv.invalid-digest","摘要错误" },
            { "40002_isv.decryption-error-not-valid-encrypt-type","解密出错，不支持的加密算法" },
            { "40002_isv.decryption-error-not-valid-encrypt-key","解密出错, 未配置加密密钥或加密密钥格式错误" },
            { "40002_isv.decryption-error-unknown","解密出错，未知异常" },
            { "40002_isv.missing-signature-config","验签出错, 未配置对应签名算法的公钥或者证书" },
            { "40002_isv.not-support-app-auth","本接口不支持第三方代理调用" },
            { "40006_isv.insufficient-isv-permissions","ISV权限不足,请检查配置的账户是否有当前接口权限" },
            { "40006_isv.insufficient-user-permissions","用户权限不足,代理的商户没有当前接口权限" },
        };

        /// <summary>
        /// WeChat Pay keys follow the same scheme as the Alipay maps: a bare return code, or a
        /// status plus an underscore suffix.
        /// </summary>
        public static Dictionary<string, string> wxpaySuccessStatusMap = new Dictionary<string, string>
        {
            {"SUCCESS","支付成功"},
            {"USERPAYING_SUCCESS","表示查单结果为\"支付成功\""},
        };
        /// <summary>
        /// "USERPAYING_FAIL" stays in the in-progress map, while "USERPAYING_SUCCESS" is in the
        /// success map. A query result appended to USERPAYING therefore decides which map matches.
        /// </summary>
        public static Dictionary<string, string> wxpayPayingStatusMap = new Dictionary<string, string>
        {
            { "READY", "支付中" },
            { "USERPAYING", "付款中" },
            { "SYSTEMERROR", "接口返回错误 支付结果未知 请立即调用被扫订单结果查询API，查询当前订单状态" },
            { "BANKERROR", "银行系统异常 支付结果未知 请立即调用被扫订单结果查询API，查询当前订单的不同状态" },
            { "USERPAYING_FAIL", "继续等待付款中" },//查单功能反馈
        };
        /// <summary>
        /// Besides plain codes, some keys are "FAIL_" followed by message text. The last two such
        /// keys share the same display text.
        /// </summary>
        public static Dictionary<string, string> wxpayErrorStatusMap = new Dictionary<string, string>
        {
            { "支付请求逻辑错误", "支付请求逻辑错误" },
            {"FAIL", "支付API系统返回失败，请检测Post给API的数据是否规范合法"},
            { "FAIL_数据签名验证失败，有可能数据被篡改了", "数据签名验证失败，有可能数据被篡改了" },
            { "PARAM_ERROR", "参数错误 支付确认失败 请根据接口返回的详细信息检查您的程序" },
            { "ORDERPAID", "订单已支付 支付确认失败 请确认该订单号是否重复支付，如果是新单，请使用新订单号提交" },
            { "NOAUTH", "商户无权限 支付确认失败 请开通商户号权限。请联系产品或商务申请" },
            { "AUTHCODEEXPIRE", "二维码已过期 支付确认失败 请收银员提示用户，请用户在微信上刷新条码" },
            { "NOTENOUGH", "余额不足 支付确认失败 用户余额不足.提示用户换卡支付" },
            { "NOTSUPORTCARD", "不支持卡类型 支付确认失败 请用户重新选择卡种" },
            { "ORDERCLOSED", "订单已关闭 支付确认失败 商户订单号异常，请重新下单支付" },
            { "ORDERREVERSED", "订单已撤销 支付确认失败 当前订单状态为\"订单已撤销\"，请提示用户重新支付" },
            { "AUTH_CODE_ERROR", "授权码参数错误 支付确认失败 每个二维码仅限使用一次，请刷新再试"},
            { "AUTH_CODE_INVALID", "授权码检验错误 支付确认失败 请扫描微信支付被扫条码/二维码"},
            { "XML_FORMAT_ERROR", "XML格式错误 支付确认失败 请检查XML参数格式是否正确"},
            { "REQUIRE_POST_METHOD", "请使用post方法 支付确认失败 请检查请求参数是否通过post方法提交" },
            { "SIGNERROR", "签名错误 支付确认失败 请检查签名参数和方法是否都符合签名算法要求" },
            { "LACK_PARAMS", "缺少参数 支付确认失败 请检查参数是否齐全" },
            { "NOT_UTF8","编码格式错误 支付确认失败 请使用UTF-8编码格式"},
            { "BUYER_MISMATCH", "支付帐号错误 支付确认失败 请确认支付方是否相同" },
            { "APPID_NOT_EXIST", "APPID不存在 支付确认失败 请检查APPID是否正确" },
            { "MCHID_NOT_EXIST", "MCHID不存在 支付确认失败 请检查MCHID是否正确" },
            { "OUT_TRADE_NO_USED", "商户订单号重复 支付确认失败 请核实商户订单号是否重复提交" },
            { "APPID_MCHID_NOT_MATCH", "appid和mch_id不匹配 支付确认失败 请确认appid和mch_id是否匹配"},
            { "REVERSE_FAIL", "支付订单撤销失败" },
            { "REVERSE_SUCCESS", "支付订单撤销成功" },
            { "FAIL_初期化失败：取得子商户信息失败", "上记以外"},
            { "FAIL_支付请求逻辑错误","上记以外"},
        };

        /// <summary>
        /// ウィンドウロード
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // A timeout of 0 makes WaitOne return at once: true if this process now owns the
            // mutex, false if another process holds it.
            if (!mutex.WaitOne(0, false))
            {
                MessageBox.Show("已经开了一个【立刻收银】了", "立刻收银", MessageBoxButton.OK, MessageBoxImage.Warning);
                // Nulling the field makes Application_Exit skip ReleaseMutex. That call would
                // throw, because this thread never owned the mutex.
                mutex.Close();
                mutex = null;
                // Shutdown still raises Exit, which then finds mutex null.
                this.Shutdown();
            }
        }


        private void Application_Exit(object sender, ExitEventArgs e)
        {
            if (mutex != null)
            {
                // ReleaseMutex must run on the thread that acquired the mutex. Startup and Exit
                // are both raised on the application's dispatcher thread.
                mutex.ReleaseMutex();
                mutex.Close();
            }
        }

        /// <summary>
        /// Maps category names to single characters in the Unicode Private Use Area, which show as
        /// icons only with a font that defines them. Two pairs share a character: "香烟雪茄" and
        /// "一次性用品" both use U+E62B, and "无条码商品" and "扫码打印" both use U+E627.
        /// </summary>
        public static Dictionary<string, char> iconMap = new Dictionary<string, char>
        {
            { "其他", '\uE60D' },
            { "进口商品", '\uE61E' },
            { "香烟雪茄", '\uE62B' },
            { "饮料/酒/冲饮", '\uE61D' },
            { "零食/炒货", '\uE61B' },
            { "奶制品", '\uE622' },
            { "滋补保健", '\uE617' },
            { "粮油/面/速食", '\uE621' },
            { "口腔/私人洗护", '\uE62F' },
            { "护肤彩妆", '\uE61C' },
            { "清洁剂/工具", '\uE624' },
            { "收纳/洗晒", '\uE625' },
            { "厨具/餐具", '\uE62E' },
            { "纸制卫生品", '\uE626' },
            { "内裤/家纺/鞋", '\uE615' },
            { "家用电器", '\uE616' },
            { "幼儿食/用品", '\uE62C' },
            { "体育/文具", '\uE62A' },
            { "一次性用品", '\uE62B' },
            { "生鲜水果", '\uE629' },
            { "箱包饰品", '\uE628' },
            { "全部商品", '\uE61F' },
            { "预警商品", '\uE62D' },
            { "散称商品", '\uE623' },
            { "无条码商品", '\uE627' },
            { "最近商品", '\uE606' },
            { "扫码打印", '\uE627' },
        };
    }

}
