/*
 * Converts text into the digit string of GB2312 area and position codes used by the scale
 * protocol, taking each byte from the GB2312 encoding of the code-pages provider and writing two
 * decimal digits for the area and two for the position.
 */
using System.Text;

namespace CaldeLix.utils
{
    /// <summary>
    /// 大华电子秤通讯协议用的文字编码。
    /// </summary>
    public class DaHua
    {
        private static readonly Encoding GB2312 = CodePagesEncodingProvider.Instance.GetEncoding("GB2312");

        /// <summary>
        /// 把文字转换为 GB2312 区位码，每个字 4 位数字（区 2 位 + 位 2 位），例："苹果" → "38272591"。
        /// 半角字符按对应的全角字符（第 3 区）编码，空格为 "0101"。
        /// </summary>
        public static string getHexStringM(string text)
        {
            StringBuilder sb = new StringBuilder();
            byte[] bytes = GB2312.GetBytes(text);
            for (int i = 0; i < bytes.Length; i++)
            {
                // A byte from 0xA1 up starts a double-byte character, and each of its two bytes
                // minus 0xA0 gives the area or the position, e.g. 0xB0 0xA1 gives "1601". The i +
                // 1 check sends a lone last byte to the branch below instead.
                if (bytes[i] >= 0xA1 && i + 1 < bytes.Length)
                {
                    sb.Append((bytes[i] - 0xA0).ToString("D2"));
                    sb.Append((bytes[i + 1] - 0xA0).ToString("D2"));
                    i++;
                }
                else if (bytes[i] > 0x20)
                {
                    sb.Append("03");
                    sb.Append((bytes[i] - 0x20).ToString("D2"));
                }
                else
                {
                    sb.Append("0101");
                }
            }
            return sb.ToString();
        }
    }
}
