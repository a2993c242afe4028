/*
 * Gathers the program's shared constants: the page ids handed to page-finish callbacks, the
 * pay-way enum, server settings read once from configuration, HTTP result strings, goods unit
 * codes and their display text, scanner and scale timings, right-pane modes and Win32 keyboard
 * message ids. Nothing here changes at run time.
 */
using System;
using System.Configuration;

/// <summary>
/// 项目常量。HOST 和 uriUpdate 取自 App.config 的 appSettings（HOST、URI_UPDATE），没有设置时指向本机。
/// </summary>
public static class Consts
{
    public delegate int Page_Finish_Proc(PAGE_ID pid);

    public enum PAGE_ID
    {
        PID_LOADING,
        PID_INIT_SHOP,
        PID_MOBILE_CONFIRM,
        PID_PASSWORD_SETTING,
        PID_PASSWORD_LOGIN,
        PID_SYNC,
        PID_RELOGIN,
        PID_PASSWORD_LOGIN_RETRY,
        PID_SET_PASSWORD_RETRY
    }

    public enum CONFIG_CODE
    {
    }

    public enum SET_PAY_WAY
    {
        CASH_PAY,
        ALI_PAY,
        WEINXIN_PAY
    }

    /// <summary>
    /// Evaluated once, when Consts is first touched. AppSettings gives null for a missing key, so
    /// the ?? fallback applies. A later edit to the config only counts after a restart.
    /// </summary>
    public static readonly string HOST = ConfigurationManager.AppSettings["HOST"] ?? "http://127.0.0.1:8080";
    /// <summary>
    /// Text that is not an absolute URI makes the Uri constructor throw during type initialisation,
    /// and every later use of Consts then fails.
    /// </summary>
    public static readonly Uri uriUpdate = new Uri(ConfigurationManager.AppSettings["URI_UPDATE"] ?? "http://127.0.0.1:8080/update/update.json");

    public const string HTTP_OK = "OK";
    public const string HTTP_ERROR = "ERROR";
    public const string MSG_NETWORK_ERROR = "网络连接失败，请检查网络后重试。";

    public const bool DEBUG = false;

    // tbl_GoodsInfo.goodsUnit：0 计件，1 称重
    public const string GOODS_UNIT_COUNT_DB = "0";
    public const string GOODS_UNIT_WEIGHT_DB = "1";
    public const string GOODS_UNIT_COUNT = "件";
    public const string GOODS_UNIT_WEIGHT = "斤";

    // 扫码枪按键间隔（毫秒）：间隔不超过 SCAN_ONE_INTERVAL_MSC 视为同一次扫码，超过 SCAN_INTERVAL_MSC 重新开始
    public const int SCAN_ONE_INTERVAL_MSC = 500;
    public const int SCAN_INTERVAL_MSC = 1000;

    // 电子秤 PLU 下发命令间隔（毫秒）
    public const int PLU_UPLOAD_INTERVAL_MSC = 200;

    public const int RIGHT_MODE_SELECT_GOODS = 0;
    public const int RIGHT_MODE_PAY_METHOD = 1;
    public const string RIGHT_NAME_PAY_METHOD = "支付方式";
    public const string RIGHT_NAME_SELECT_GOODS = "选择商品";
    public const string RIGHT_NAME_SHOT_CUT = "快捷键";

    // 提示消息显示时间（毫秒）
    public const int TOAST_MSC = 3000;

    /// <summary>
    /// Standard Win32 message ids; Page_Goods compares the hook's action code with the same
    /// key-down value.
    /// </summary>
    public const int WM_KEYDOWN = 0x0100;
    public const int WM_KEYUP = 0x0101;
    public const int WM_CHAR = 0x0102;
}
