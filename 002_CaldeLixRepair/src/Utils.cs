/*
 * Turns a version, read from a file's version resource or from a dotted string, into one long with
 * four 16-bit fields, so versions compare as plain numbers; any failure yields 0.
 */
using System;
using System.Diagnostics;
using System.Windows;

namespace CaldeLixRepair
{
    public class Utils
    {
        //从版本信息得到数字版本
        public static long GetIntEdition(string exePath)
        {
            long intVerInt = 0;
            try
            {
                FileVersionInfo fv = FileVersionInfo.GetVersionInfo(exePath);
                intVerInt = ((long)fv.FileMajorPart << 48) + ((long)fv.FileMinorPart << 32) +
                                    ((long)fv.FileBuildPart << 16) + fv.FilePrivatePart;
            }
            catch (Exception ex)
            {
                // An unreadable or missing file gives 0, which sorts below any real version.
                intVerInt = 0;
            }
            return intVerInt;
        }

        //从字符串版本得到数字版本
        public static long GetIntEditionStr(string strVersion)
        {
            long intVerInt = 0;
            try
            {
                string[] strVerParts = strVersion.Split('.');
                // Needs at least four numeric parts; fewer or non-numeric parts throw and give 0.
                intVerInt = ((long)int.Parse(strVerParts[0]) << 48) + ((long)int.Parse(strVerParts[1]) << 32) +
                                    ((long)int.Parse(strVerParts[2]) << 16) + int.Parse(strVerParts[3]);
            }
            catch (Exception ex)
            {
               intVerInt = 0;
            }
            return intVerInt;
        }
    }
}
