using System;
using Model;

namespace DataAccessLayer
{
    public static class Helper
    {
        /// <summary>
        /// Reports a data-layer exception to the client; it ends the call.
        /// </summary>
        public static void SendException(Exception ex)
        {
            ExceptionFormating.SendException(ex.Message);
        }
    }
}
