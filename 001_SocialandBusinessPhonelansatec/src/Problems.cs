using System;
using System.Collections.Generic;

namespace 脑筋急转弯
{
    public class Problem
    {
        public string Question { get; set; }
        public string Answer { get; set; }
    }

    public class Problems : List<Problem>
    {
        /// <summary>
        /// A problem is a question line and an answer line; an empty line comes between problems
        /// </summary>
        public void Initialize(string problems)
        {
            Clear();
            foreach (string block in problems.Replace("\r\n", "\n").Split(new string[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] lines = block.Trim('\n').Split('\n');
                if (lines.Length >= 2)
                {
                    Add(new Problem { Question = lines[0].Trim(), Answer = lines[1].Trim() });
                }
            }
        }
    }
}
