/*
 * Digit-only filtering for text input: strips every non-digit character, caps the length and moves
 * the caret to the end.
 */
using System.Linq;
using System.Windows.Controls;

namespace Utils
{
    public class TextBoxHandler
    {
        /// <summary>
        /// Example: text "12a34" with maxLength 3 becomes "123", with the caret after the 3. A null
        /// textBox is ignored.
        /// </summary>
        public static void UpdateTextBoxRemoveNonDigits(TextBox textBox, int maxLength)
        {
            if(textBox == null)
            {
                return;
            }
            string str = TextBoxHandler.RemoveNonDigits(textBox.Text);
            int length = str.Length;
            if (length > maxLength)
            {
                length = maxLength;
                str = str.Substring(0, length);
            }
            textBox.Text = str;
            textBox.Select(length, 0);
        }

        public static string RemoveNonDigits(string input)
        {
            if (input == null)
            {
                return "";
            }
            string strRet = "";
            // char.IsDigit accepts any Unicode decimal digit, not only 0 to 9. A null input yields
            // "".
            foreach (char iChar in input.ToCharArray()) 
            {
                if (char.IsDigit(iChar))
                {
                    strRet = strRet + iChar;
                }
            }
            return strRet;
        }
    }
}
