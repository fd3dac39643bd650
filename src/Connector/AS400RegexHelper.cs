/*
 * Turns raw terminal output from the host into printable text pieces. FindLines splits the text on
 * a fixed set of screen-positioning tokens and removes complete escape sequences from each piece.
 * RemoveSpecialCharacters then strips leftover bracketed row and column fragments that have no
 * escape byte, and finally every character outside printable ASCII. Callers run FindLines first
 * and pass each resulting piece to RemoveSpecialCharacters.
 */
using System;
using System.Text.RegularExpressions;

namespace AS400Exporter.Connector
{
    internal static class AS400RegexHelper
    {
        /// <summary>
        /// StringSplitOptions.None keeps empty entries, so adjacent tokens or a token at either end
        /// yield empty strings in the result.
        /// </summary>
        public static string[] FindLines(string Input)
        {
            //SPLIT ON SCREEN POSITIONING TOKENS
            string[] Lines = Input.Split(new string[] { "3l", "[?", " H ", "1h", "1H", "71h", "71H", "0h", "0H", "2h", "2H", "3h", "3H", "5h", "5H", "6h", "6H", "7h", "7H", "9h", "9H" }, StringSplitOptions.None);

            //STRIP ANSI ESCAPE SEQUENCES
            for (int Index = 0; Index < Lines.Length; Index++)
            {
                // Matches ESC, '[', any run of characters outside '@'..'~', then one final
                // character in that range; for example "\x1B[2J" is removed whole.
                Lines[Index] = new Regex(@"\x1B\[[^@-~]*[@-~]").Replace(Lines[Index], "");
            }

            return Lines;
        }

        public static string RemoveSpecialCharacters(string Input)
        {
            string CleanedText = Input;

            // Matches for every pattern are taken from the unmodified Input, while each removal is
            // applied to CleanedText, so an earlier removal does not change what later patterns
            // find.
            Regex OneDigitRowColumnRegex = new Regex(@"(\[[0-9];[0-9])");
            MatchCollection OneDigitRowColumnMatches = OneDigitRowColumnRegex.Matches(Input);
            if (OneDigitRowColumnMatches.Count > 0)
            {
                foreach (Match TokenMatch in OneDigitRowColumnMatches)
                {
                    CleanedText = CleanedText.Replace(TokenMatch.Value, string.Empty);
                }
            }

            Regex OneDigitCommandRegex = new Regex(@"\[[0-9][a-z]", RegexOptions.IgnoreCase);
            MatchCollection OneDigitCommandMatches = OneDigitCommandRegex.Matches(Input);
            if (OneDigitCommandMatches.Count > 0)
            {
                foreach (Match TokenMatch in OneDigitCommandMatches)
                {
                    CleanedText = CleanedText.Replace(TokenMatch.Value, string.Empty);
                }
            }

            Regex TwoDigitRowColumnRegex = new Regex(@"\[[0-9][0-9];[0-9]");
            MatchCollection TwoDigitRowColumnMatches = TwoDigitRowColumnRegex.Matches(Input);
            if (TwoDigitRowColumnMatches.Count > 0)
            {
                foreach (Match TokenMatch in TwoDigitRowColumnMatches)
                {
                    CleanedText = CleanedText.Replace(TokenMatch.Value, string.Empty);
                }
            }

            // Removes only the row prefix such as "[12;" and leaves any digits that follow it.
            Regex TwoDigitRowRegex = new Regex(@"\[[0-9][0-9];");
            MatchCollection TwoDigitRowMatches = TwoDigitRowRegex.Matches(Input);
            if (TwoDigitRowMatches.Count > 0)
            {
                foreach (Match TokenMatch in TwoDigitRowMatches)
                {
                    CleanedText = CleanedText.Replace(TokenMatch.Value, string.Empty);
                }
            }

            Regex OneDigitRowRegex = new Regex(@"\[[0-9];");
            MatchCollection OneDigitRowMatches = OneDigitRowRegex.Matches(Input);
            if (OneDigitRowMatches.Count > 0)
            {
                foreach (Match TokenMatch in OneDigitRowMatches)
                {
                    CleanedText = CleanedText.Replace(TokenMatch.Value, string.Empty);
                }
            }

            // Drops every character outside U+0020 to U+007F, including CR, LF, tab, ESC and all
            // non-ASCII characters.
            CleanedText = Regex.Replace(CleanedText, @"[^\u0020-\u007F]", "");

            return CleanedText;
        }
    }
}
