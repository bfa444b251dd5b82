using Model;

namespace BLException
{
    /// <summary>
    /// ExceptionFormating on a data-layer status string (HasError is Model.ExceptionFormating's own
    /// extension).
    /// </summary>
    public static class StringExtension
    {
        public static void SendException(this string vStatus)
        {
            ExceptionFormating.SendException(vStatus);
        }
    }
}
