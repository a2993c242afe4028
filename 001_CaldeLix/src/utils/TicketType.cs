namespace CaldeLix.utils
{
    /// <summary>
    /// 小票打印机的连接方式：系统驱动(USB)、串口、并口。设定保存在 KEY_TICKET_TYPE。
    /// </summary>
    public enum TicketType
    {
        Usb = 0,
        Com = 1,
        Par = 2
    }
}
