/*
 * Turns a negative error code into display text: -1, -2 and -3 have fixed messages, and any other
 * code, such as 7, yields "Unknown Error (Code: 7)".
 */
namespace Solderel.Lms.Business.BAL
{
    public class ErrorMessage
    {
        public string Messages(int errorCode)
        {
            string defMessages = "Unknown Error (Code: " + errorCode + ")";

            if (errorCode == -1)
            {
                return "Invalid Email ID";
            }

            if (errorCode == -2)
            {
                return "Invalid Company Name";
            }

            if (errorCode == -3)
            {
                return "Invalid parameter";
            }

            return defMessages;
        }
    }
}
