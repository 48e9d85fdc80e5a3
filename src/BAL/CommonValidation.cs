/*
 * Checks user-entered text and passwords against fixed rules. Each check returns an empty string
 * for valid input, or one message naming the first rule broken. NameValidation runs only the
 * checks its flags select, in a fixed order, and stops at the first failure. PasswordValidation
 * applies length, letter, digit and special-character checks the same way. Replace prepares text
 * for a single-quoted SQL literal, and no state is kept between calls.
 */
namespace Solderel.Lms.Business.BAL
{
    using System;
    using System.Text.RegularExpressions;

    internal class CommonValidation
    {
        /// <summary>
        /// Flags pick which checks run, in the order below; contolToValidate is only inserted into
        /// the message. Example: "ab c" with the alphanumeric flag fails because the space matches
        /// \W.
        /// </summary>
        internal string NameValidation(string stringToValidate, string contolToValidate, bool checkForEmptyString, 
            bool checkForAlphanumeric, bool checkForAlphanumericWithSpace, bool checkForCharecter, 
            bool checkForInvalidName)
        {
            try
            {
                string result = string.Empty;
                string symbolFormat = @"[<>\"",;']+";
                string alphanumericFormat = @"\W|_";
                // This pattern is anchored and needs at least one character, so an empty string
                // fails it. The \W|_ pattern above, by contrast, fails on a single space, symbol
                // or underscore anywhere.
                string alphanumericFormatWithSpace = @"^[\w_ ]+$";

                if (checkForEmptyString == true)
                {
                    if (stringToValidate.Trim().Equals(""))
                    {
                        return "Please enter a valid " + contolToValidate;
                    }
                }

                if (checkForAlphanumeric == true)
                {
                    if (Regex.IsMatch(stringToValidate, alphanumericFormat, RegexOptions.IgnoreCase))
                    {
                        return "Invalid character in " + contolToValidate + ". Only alphanumeric is allowed.";
                    }
                }

                if(checkForAlphanumericWithSpace == true)
                {
                    if (Regex.IsMatch(stringToValidate, alphanumericFormatWithSpace, RegexOptions.IgnoreCase) == false)
                    {
                        return "Invalid character in " + contolToValidate + ". Only alphanumeric, space and under score(_) is allowed.";
                    }
                }

                if (checkForCharecter == true)
                {
                    if (Regex.IsMatch(stringToValidate, symbolFormat, RegexOptions.IgnoreCase))
                    {
                        return "Invalid character in " + contolToValidate;
                    }
                }

                if (checkForInvalidName == true)
                {
                    // The match is trimmed and case-insensitive against placeholder entries, so "
                    // all " or "NONE" is rejected.
                    if (string.Compare(stringToValidate.Trim(), "--Select--", true) == 0 || string.Compare(stringToValidate.Trim(), "All", true) == 0 || string.Compare(stringToValidate.Trim(), "None", true) == 0)
                    {
                        return "Please enter a valid " + contolToValidate;
                    }
                }                               
               
                return result;
            }
            catch (Exception e)
            {
                // A null stringToValidate makes Trim or Regex.IsMatch throw; the caller gets a
                // plain Exception carrying only this prefixed message.
                throw new Exception("Error in validation: " + e.Message);
            }
        }
        
        internal string Replace(string input)
        {
            if (!string.IsNullOrEmpty(input))
            {
                // After trimming, each single quote is doubled, as SQL string literals require: "
                // O'Neil " becomes "O''Neil". Null and empty input come back unchanged.
                input = input.Trim().Replace("'", "''");
            }

            return input;
        }

        internal string PasswordValidation(string password)
        {
            try
            {
                int minCharecter = 6;
                string result = string.Empty;                

                // Because of the trim, surrounding spaces count neither toward the six-character
                // minimum nor as special characters; inner spaces still match [_\W].
                password = password.Trim();

                if (minCharecter > 0 && password.Length < minCharecter)
                {
                    return "Password must have minimum " + minCharecter.ToString() + " character. ";
                }

                // Each anchored lookahead searches from the start up to the first line break.
                // "abcdef" passes the length and letter checks but stops at the digit check.
                if (Regex.IsMatch(password, @"^(?=.*[a-zA-Z])") == false)
                {
                    return "Password must contain at least one letter. ";
                }

                if (Regex.IsMatch(password, @"^(?=.*\d)", RegexOptions.IgnoreCase) == false)
                {
                    return "Password must contain at least one number. ";
                }

                if (Regex.IsMatch(password, @"^(?=.*[_\W])") == false)
                {
                    return "Password must contain at least one special character. ";
                }               

                return result;
            }
            catch (Exception e)
            {
                throw new Exception("Error in password validation: " + e.Message);
            }
        }
    }
}
