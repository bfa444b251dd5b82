/*
 * Pairs a fee's current description with its replacement, along with its service-tax setting and
 * code.
 */
using System;

namespace Model.Utility.Addon
{
    [Serializable]
    public class modChangeFeesDescription
    {
        public string CFEESDESCRIPTION { get; set; }
        public string CNEWFEESDESCRIPTION { get; set; }
        public string CAPPLYSERVICETAX { get; set; }
        public string NFEESCODE { get; set; }
    }
}
