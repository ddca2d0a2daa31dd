/*
 * String helpers: a debug dump of a dictionary, parsers that return a default instead of throwing,
 * and a comma-separated integer list format in both directions.
 */
using System;
using System.Collections.Generic;

namespace Utils
{
    public class MyString
    {
        /// <summary>
        /// Produces "[key]:[value] " per entry, each with a trailing space. An empty dictionary
        /// gives an empty string.
        /// </summary>
        public static string DictionaryToString(IDictionary<string, Object> iDic)
        {
            String debugStr = "";
            foreach (string key in iDic.Keys)
            {
                debugStr += String.Format("[{0}]:[{1}] ", key, iDic[key]);
            }
            return debugStr;
        }

        /// <summary>
        /// Convert.ToBoolean accepts only "True" or "False" in any letter case, with surrounding
        /// whitespace allowed. Input such as "1" or "yes" returns defaultValue.
        /// </summary>
        public static bool ConvertStringToBoolean(string value, bool defaultValue)
        {
            if (String.IsNullOrEmpty(value))
            {
                return defaultValue;
            }
            try
            {
                return Convert.ToBoolean(value);
            }
            catch { }
            return defaultValue;
        }

        /// <summary>
        /// Non-numeric text such as "12x", or a value outside the int range, returns defaultValue.
        /// </summary>
        public static int ConvertStringToInteger(string value, int defaultValue)
        {
            if (String.IsNullOrEmpty(value))
            {
                return defaultValue;
            }
            try
            {
                return Convert.ToInt32(value);
            }
            catch { }
            return defaultValue;
        }

        public static Int64 ConvertStringToInteger64(string value, Int64 defaultValue)
        {
            if (String.IsNullOrEmpty(value))
            {
                return defaultValue;
            }
            try
            {
                return Convert.ToInt64(value);
            }
            catch { }
            return defaultValue;
        }

        /// <summary>
        /// Appends to the given list, then sorts the whole list, including entries it already held.
        /// Non-numeric parts become 0 and empty parts are dropped. Example: "3,,1,x" adds 3, 1 and
        /// 0, which sort to 0, 1, 3.
        /// </summary>
        public static void SplitStringIntToSortList(string value, List<int> myList)
        {
            if (String.IsNullOrEmpty(value))
            {
                return;
            }
            if (myList == null)
            {
                return;
            }
            foreach (string v in value.Split(new char[] { ',' },
                                         StringSplitOptions.RemoveEmptyEntries))
            {
                myList.Add(MyString.ConvertStringToInteger(v, 0));
            }
            myList.Sort();
        }

        /// <summary>
        /// The list [1, 2] gives "1,2," with a trailing comma. SplitStringIntToSortList reads it
        /// back because it drops empty entries.
        /// </summary>
        public static string ListIntToString(List<int> myList)
        {
            string strRet = "";
            if (myList == null)
            {
                return "";
            }
            foreach (int i in myList)
            {
                strRet = strRet + i.ToString() + ","; 
            }
            return strRet;
        }
    }
}
