/*
 * Shape of the repair manifest: an archive url and source-to-destination file pairs.
 */
using System.Collections.Generic;

namespace CaldeLixRepair
{
    public class UpdateInfo
    {
       public string ver { get; set; }
       public string url { get; set; }
       public List<CopyInfo> flist { get; set; }
    }

    public class CopyInfo
    {
        public string src { get; set; }
        public string dest { get; set; }
    }
}
