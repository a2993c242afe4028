/*
 * Carries a response's message and success flag, defaulting to null and false.
 */
namespace CaldeLix.bean.response
{
    public class YResponse
    {
        public string msg { get; set; }

        public bool success { get; set; }

        public YResponse() { }
    }
}
