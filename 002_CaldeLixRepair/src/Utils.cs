using System;
using System.Diagnostics;
using System.Windows;

namespace CaldeLixRepair
{
    public class Utils
    {
        //从版本信息得到数字版本
        public static int GetIntEdition(string exePath)
        {
            int intVerInt = 0;
            try
            {
                FileVersionInfo fv = FileVersionInfo.GetVersionInfo(exePath);
                intVerInt = (fv.FileMajorPart << 24) + (fv.FileMinorPart << 16) +
                                    (fv.FileBuildPart << 8) + fv.FilePrivatePart;
            }
            catch (Exception ex)
            {
                // An unreadable or missing file yields 0.
                intVerInt = 0;
            }
            return intVerInt;
        }

        //从字符串版本得到数字版本
        public static int GetIntEditionStr(string strVersion)
        {
            int intVerInt = 0;
            try
            {
                // Needs at least four dot-separated numbers. Fewer parts or a non-numeric part
                // returns 0, and extra parts are ignored.
                string[] strVerParts = strVersion.Split('.');
                intVerInt = (int.Parse(strVerParts[0]) << 24) + (int.Parse(strVerParts[1]) << 16) +
                                    (int.Parse(strVerParts[2]) << 8) + int.Parse(strVerParts[3]);
            }
            catch (Exception ex)
            {
               intVerInt = 0;
            }
            return intVerInt;
        }
    }
}
