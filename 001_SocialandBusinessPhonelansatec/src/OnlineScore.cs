/*
 * Holds one high-score entry whose Score is stored as text; CompareTo parses both scores with
 * Convert.ToInt32, so List.Sort orders entries by numeric score, lowest first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace 脑筋急转弯
{
    public class OnlineScore : IComparable<OnlineScore>
    {
        public int Rank { get; set; }
        public string Date { get; set; }
        public string User { get; set; }
        public string Score { get; set; }

        #region IComparable<OnlineScore> Members

        public int CompareTo(OnlineScore other)
        {
            return Convert.ToInt32(this.Score).CompareTo(Convert.ToInt32(other.Score));
        }

        #endregion
    }
}
