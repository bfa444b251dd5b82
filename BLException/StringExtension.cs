using Model;

namespace BLException
{
    /// <summary>
    /// ExceptionFormating on a data-layer status string.
    /// </summary>
    public static class StringExtension
    {
        public static bool HasError(this string vStatus)
        {
            return ExceptionFormating.HasError(vStatus);
        }

        public static void SendException(this string vStatus)
        {
            ExceptionFormating.SendException(vStatus);
        }
    }
}
