using System.ServiceModel;

namespace Model
{
    /// <summary>
    /// Messages and errors for the client travel as a FaultException, so sending one ends the call.
    /// A data-layer status is a two-character code and then the text; "99" is success.
    /// </summary>
    public static class ExceptionFormating
    {
        public const string SuccessCode = "99";

        public static bool HasError(this string vStatus)
        {
            return vStatus == null || !vStatus.StartsWith(SuccessCode);
        }

        public static void SendMessage(string vMessage)
        {
            throw new FaultException(new FaultReason(WithoutCode(vMessage)), new FaultCode("Message"));
        }

        public static void SendMessage(string vTitle, string vMessage)
        {
            throw new FaultException(new FaultReason(WithoutCode(vMessage)), new FaultCode(vTitle));
        }

        public static void SendException(string vMessage)
        {
            throw new FaultException(new FaultReason(WithoutCode(vMessage)), new FaultCode("Exception"));
        }

        public static void SendException(string vTitle, string vMessage)
        {
            throw new FaultException(new FaultReason(WithoutCode(vMessage)), new FaultCode(vTitle));
        }

        /// <summary>
        /// Drops the two-digit status code that a data-layer status starts with.
        /// </summary>
        private static string WithoutCode(string vMessage)
        {
            if (vMessage != null && vMessage.Length >= 2 && char.IsDigit(vMessage[0]) && char.IsDigit(vMessage[1]))
                return vMessage.Substring(2);
            return vMessage ?? string.Empty;
        }
    }
}
