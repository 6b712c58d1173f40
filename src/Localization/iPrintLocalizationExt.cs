using iPrint.Common.Net;
using iPrint.Common.Print;
using iPrintManage.Model;

namespace iPrintManage.Localization
{
    public static class iPrintLocalizationExt
    {
        /// <summary>
        /// Extensions to convert iPrint status codes in English to Localized messages which can be displayed.
        /// Add extensions to converty Print server status, print device status etc.,
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static string GetLocaleMessage(this iStatus status)
        {
            // The three network-level failures share one message, and the two login failures share
            // another.
            string message = "";

            switch (status)
            {
                case iStatus.UNRESOLVED:
                    message = Resources.STR_ERROR_SERVER_UNREACHABLE;
                    break;

                case iStatus.FAILURE:
                    message = Resources.STR_ERROR_SERVER_UNREACHABLE;
                    break;

                case iStatus.UNREACHABLE:
                    message = Resources.STR_ERROR_SERVER_UNREACHABLE;
                    break;

                case iStatus.UNAUTHORIZED:
                    message = Resources.STR_ERROR_INVALID_CREDENTIALS;
                    break;

                case iStatus.NOT_LOGGED_IN:
                    message = Resources.STR_ERROR_INVALID_CREDENTIALS;
                    break;

                default:
                    // Any status with no mapping falls back to its enum name, which is not
                    // localized.
                    message = status.ToString();
                    break;
            }

            return message;
        }

        public static string GetLocaleString(this iPrinterStatus status)
        {
            // This returns the enum name as it is, with no translation.
            string retStr = status.ToString();

            return retStr;
        }
    }
}
