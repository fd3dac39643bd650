using System;
using System.Text.RegularExpressions;

namespace AS400Exporter.Connector
{
    internal static class AS400RegexHelper
    {
        public static string[] FindLines(string Input)
        {
            //SPLIT ON SCREEN POSITIONING TOKENS
            string[] Lines = Input.Split(new string[] { "3l", "[?", " H ", "1h", "1H", "71h", "71H", "0h", "0H", "2h", "2H", "3h", "3H", "5h", "5H", "6h", "6H", "7h", "7H", "9h", "9H" }, StringSplitOptions.None);

            //STRIP ANSI ESCAPE SEQUENCES
            for (int Index = 0; Index < Lines.Length; Index++)
            {
                Lines[Index] = new Regex(@"\x1B\[[^@-~]*[@-~]").Replace(Lines[Index], "");
            }

            return Lines;
        }

        public static string RemoveSpecialCharacters(string Input)
        {
            string blnBfrChrs = Input;

            Regex myRegexC1 = new Regex(@"(\[[0-9];[0-9])");
            MatchCollection myC1 = myRegexC1.Matches(Input);
            if (myC1.Count > 0)
            {
                foreach (Match myMatch in myC1)
                {
                    blnBfrChrs = blnBfrChrs.Replace(myMatch.Value, string.Empty);
                }
            }

            Regex myRegexC = new Regex(@"\[[0-9][a-z]", RegexOptions.IgnoreCase);
            MatchCollection myC = myRegexC.Matches(Input);
            if (myC.Count > 0)
            {
                foreach (Match myMatch in myC)
                {
                    blnBfrChrs = blnBfrChrs.Replace(myMatch.Value, string.Empty);
                }
            }

            Regex myRegexC2 = new Regex(@"\[[0-9][0-9];[0-9]");
            MatchCollection myC2 = myRegexC2.Matches(Input);
            if (myC2.Count > 0)
            {
                foreach (Match myMatch in myC2)
                {
                    blnBfrChrs = blnBfrChrs.Replace(myMatch.Value, string.Empty);
                }
            }

            Regex myRegexC3 = new Regex(@"\[[0-9][0-9];");
            MatchCollection myC3 = myRegexC3.Matches(Input);
            if (myC3.Count > 0)
            {
                foreach (Match myMatch in myC3)
                {
                    blnBfrChrs = blnBfrChrs.Replace(myMatch.Value, string.Empty);
                }
            }

            Regex myRegexC4 = new Regex(@"\[[0-9];");
            MatchCollection myC4 = myRegexC4.Matches(Input);
            if (myC4.Count > 0)
            {
                foreach (Match myMatch in myC4)
                {
                    blnBfrChrs = blnBfrChrs.Replace(myMatch.Value, string.Empty);
                }
            }

            blnBfrChrs = Regex.Replace(blnBfrChrs, @"[^\u0020-\u007F]", "");

            return blnBfrChrs;
        }
    }
}
