/*
 * Compares values for natural sorting by splitting the ToString text of each value into
 * alternating runs of digits and non-digits, then comparing run by run. Compare chooses one of two
 * strategies from Config.TableSortMethod. Both compare numeric runs as integers, put a numeric run
 * before a non-numeric one and compare non-numeric runs ignoring case. They differ only in the
 * tie-break after equal runs: run length alone, or total run count first. A null on either side
 * yields 0.
 */
using System;
using System.Linq;

namespace TallyConsoleApplication
{
    /// <summary>
    /// All members are static, and the class keeps no state.
    /// </summary>
    public class TokenSort
    {

        //get token of the string for corresponding token index of the string
        private static string GetTokenAtIndex(string s, int tokenIdx)
        {
            // token is reset only when the wanted run starts, and the method returns as soon as
            // the next run begins, so characters from earlier runs are discarded. For example,
            // "ab12cd" with index 1 builds "ab", resets to "1", grows to "12" and returns it when
            // "c" starts run 2.
            CharacterType charType = CharacterType.NONE;
            int tokenCounter = -1;
            string token = "";
            for (int idx = 0; idx < s.Length; idx++)
            {
                if (charType == CharacterType.NONE)
                {
                    if (s[idx] >= '0' && s[idx] <= '9')
                        charType = CharacterType.NUMERIC;
                    else
                        charType = CharacterType.ALPHA;
                    tokenCounter++;
                    token += s[idx].ToString();
                }
                else if (s[idx] >= '0' && s[idx] <= '9')
                {
                    if (charType == CharacterType.ALPHA)
                    {
                        charType = CharacterType.NUMERIC;
                        tokenCounter++;
                        if (tokenCounter == tokenIdx)
                            token = s[idx].ToString();
                    }
                    else
                        token += s[idx].ToString();
                }
                else
                {
                    if (charType == CharacterType.NUMERIC)
                    {
                        charType = CharacterType.ALPHA;
                        tokenCounter++;
                        if (tokenCounter == tokenIdx)
                            token = s[idx].ToString();
                    }
                    else
                        token += s[idx].ToString();
                }
                if (tokenCounter > tokenIdx)
                {
                    return token;
                }
            }
            // Reached when the wanted run is the last one; an index past the last run gives an
            // empty string, which callers treat as running out of tokens.
            if (tokenCounter == tokenIdx)
                return token;
            return "";
        }

        //count total tokens in a string
        private static int GetTokenCount(string s)
        {
            // Counts runs: the first character and each switch between digit and non-digit start a
            // new one, so "ab12cd" has 3 and an empty string has 0.
            CharacterType charType = CharacterType.NONE;
            int charCount = 0;
            for (int idx = 0; idx < s.Length; idx++)
            {
                if (s[idx] >= '0' && s[idx] <= '9')
                {
                    if (charType == CharacterType.ALPHA || charType == CharacterType.NONE)
                    {
                        charType = CharacterType.NUMERIC;
                        charCount++;
                    }
                }
                else
                {
                    if (charType == CharacterType.NUMERIC || charType == CharacterType.NONE)
                    {
                        charType = CharacterType.ALPHA;
                        charCount++;
                    }
                }
            }
            return charCount;
        }

        //Method to find to compare values
        public static int Compare(object lhsValue, object rhsValue)
        {
            //compare by character ordered group
            if (Config.TableSortMethod == TableSortMethods.BY_ORDERED_GROUP)
                return TokenSortCoreByOrderedGroup(lhsValue, rhsValue);

            //compare by character ordered sequence
            return TokenSortCoreByOrderedSequence(lhsValue, rhsValue);
        }

        //compare based on character ordered group
        public static int TokenSortCoreByOrderedGroup(object lhsValue, object rhsValue)
        {
            // A null on either side skips the loop and returns 0, so null compares equal to
            // everything.
            if (lhsValue != null && rhsValue != null)
            {
                // Both tokens are extracted from the full strings on every pass, so each step
                // rescans the strings from the start.
                int tokenIdx = 0;
                while (true)
                {
                    //get token from left hand side value
                    string lToken = GetTokenAtIndex(lhsValue.ToString(), tokenIdx);

                    //get token from right hand side value
                    string rToken = GetTokenAtIndex(rhsValue.ToString(), tokenIdx);

                    // The value that runs out of tokens first sorts first, so "ab" comes before
                    // "ab1"; values that run out together are equal.
                    if (string.IsNullOrEmpty(lToken) == true)
                    {
                        if (string.IsNullOrEmpty(rToken) == false)
                            return -1;
                        break;
                    }
                    else if (string.IsNullOrEmpty(rToken) == true)
                        return 1;

                    //compare current tokens from left hand side and right hand side
                    int tokenCmp = 0;
                    // Token kinds decide before values: a numeric token sorts before a non-numeric
                    // one, so "1x" comes before "ax".
                    if (Char.IsDigit(lToken[0]))
                    {
                        // A digit run too large for an int, such as 3000000000, makes
                        // Convert.ToInt32 throw OverflowException, which is not caught here.
                        int l =  Convert.ToInt32(lToken);
                        if (Char.IsDigit(rToken[0]))
                        {
                            int r = Convert.ToInt32(rToken);
                            if (l < r) tokenCmp = -1;
                            else if (l > r) tokenCmp = 1;
                        }
                        else
                        {
                            tokenCmp = -1;
                        }
                    }
                    else
                    {
                        if (Char.IsDigit(rToken[0]))
                        {
                            tokenCmp = 1;
                        }
                        else
                        {
                            // Case is ignored here, so "ABC" and "abc" tie.
                            tokenCmp = String.Compare(lToken, rToken, true);
                        }
                    }

                    //compare string length
                    if (tokenCmp == 0)
                    {
                        // Tokens that are equal but differ in length decide at once. For example,
                        // "7b" sorts before "007a" because "7" is shorter than "007", and the
                        // later tokens are never compared.
                        if (lToken.Length < rToken.Length)
                            return -1;
                        else if (lToken.Length > rToken.Length)
                            return 1;
                        tokenIdx++;
                    }
                    else
                        return tokenCmp;
                }
            }
            //if either value is null or all tokens are equal, return 0
            return 0;
        }

        /// <summary>
        /// Works like the group comparison except for the tie-break after equal tokens, which
        /// compares total run counts before token length.
        /// </summary>
        public static int TokenSortCoreByOrderedSequence(object lhsValue, object rhsValue)
        {
            if (lhsValue != null && rhsValue != null)
            {
                int tokenIdx = 0;
                while (true)
                {
                    string lToken = GetTokenAtIndex(lhsValue.ToString(), tokenIdx);
                    string rToken = GetTokenAtIndex(rhsValue.ToString(), tokenIdx);

                    // Both counts come from the full strings and do not change between passes.
                    int lTokenCount = GetTokenCount(lhsValue.ToString());
                    int rTokenCount = GetTokenCount(rhsValue.ToString());

                    if (string.IsNullOrEmpty(lToken) == true)
                    {
                        if (string.IsNullOrEmpty(rToken) == false)
                            return -1;
                        break;
                    }
                    else if(string.IsNullOrEmpty(rToken) == true)
                        return 1;

                    int tokenCmp = 0;
                    if (Char.IsDigit(lToken[0]))
                    {
                        int l = Convert.ToInt32(lToken);
                        if (Char.IsDigit(rToken[0]))
                        {
                            int r = Convert.ToInt32(rToken);
                            if (l < r) tokenCmp = -1;
                            else if (l > r) tokenCmp = 1;
                        }
                        else
                        {
                            tokenCmp = -1;
                        }
                    }
                    else
                    {
                        if (Char.IsDigit(rToken[0]))
                        {
                            tokenCmp = 1;
                        }
                        else
                        {
                            tokenCmp = String.Compare(lToken, rToken, true);
                        }
                    }

                    // After equal tokens, the value with fewer runs sorts first. For example, "a2"
                    // sorts before "a1b" because 2 runs is fewer than 3, while the group
                    // comparison would put "a2" after it because 2 is greater than 1.
                    if (tokenCmp == 0)
                    {
                        //compare by TokenCount
                        if (lTokenCount < rTokenCount)
                            return -1;
                        else if (lTokenCount > rTokenCount)
                            return 1;

                        //compare by Minimum String Legth
                        if (lToken.Length < rToken.Length)
                            return -1;
                        else if (lToken.Length > rToken.Length)
                            return 1;
                        tokenIdx++;
                    }
                    else
                        return tokenCmp;
                }
            }
            return 0;
        }
    }
}
