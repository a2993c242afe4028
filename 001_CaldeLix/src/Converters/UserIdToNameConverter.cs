/*
 * Turns a user id into a person's display name for WPF bindings in two lookups: App.gTbl_UserInfo
 * maps the id to a person id, then App.gTbl_PersonInfo maps that person id to a name. At every
 * step that cannot finish, it returns the id itself. ConvertBack always throws.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace CaldeLix.Converters
{
    public class UserIdToNameConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-string value makes this cast throw, while a null one passes and yields "".
            String userId = (String)value;
            if (string.IsNullOrEmpty(userId))
            {
                return "";
            }
            // Returns the id unchanged when App.gClassInfoList is null or empty.
            if (App.gClassInfoList == null || App.gClassInfoList.Count == 0)
            {
                return userId;
            }
            int personId = -1;      // データベース未読込のときはuserIdを返す
            
            // There is no break, so when several rows share the id, the last match's personId
            // wins.
            foreach (tbl_UserInfo _tbl_UserInfo in App.gTbl_UserInfo)
            {
                try
                {
                    if (_tbl_UserInfo.userId == userId)
                    {
                        personId = _tbl_UserInfo.personId;
                    }
                }
                catch (Exception)
                {
                    // An exception while reading any row gives up and shows the raw id.
                    return userId;
                }
            }
            if (personId == -1)
            {
                return userId;
            }
            
            foreach (tbl_PersonInfo _tbl_PersonInfo in App.gTbl_PersonInfo)
            {
                try
                {
                    if (_tbl_PersonInfo.personId == personId)
                    {
                        return _tbl_PersonInfo.personName;
                    }
                }
                catch (Exception)
                {
                    return userId;
                }
            }
            return userId;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
