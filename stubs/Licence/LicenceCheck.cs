// Stands in for the vendor's licence verification (the format of Lic\<DPID>.Lic and its check
// are the vendor's and are not in this code). It refuses every licence: no key, setting or date
// lets one pass.
namespace Licence
{
    public static class LicenceCheck
    {
        /// <summary>
        /// Verifies the licence file of the DP and gives the days to expiry; this stand-in refuses
        /// it.
        /// </summary>
        public static bool Verify(string vLicenceFile, string vDPID, out int vExpiryDays, out string vError)
        {
            vExpiryDays = 0;
            vError = string.Format("The licence of DP {0} could not be verified.", vDPID);
            return false;
        }
    }
}
