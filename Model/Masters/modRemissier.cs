/*
 * Serializable record of a remissier: code, name, three address lines, and the CREMIFEESCODE and
 * description pair also found in modRemissierScheme.
 */
using System;

namespace Model.Masters
{
    [Serializable]
    public class modRemissier
    {
        public string CREMISSIERCODE { get; set; }
        public string CREMISSIERNAME { get; set; }
        public string CREMISSIERADDRESS1 { get; set; }
        public string CREMISSIERADDRESS2 { get; set; }
        public string CREMISSIERADDRESS3 { get; set; }
        public string CREMIFEESCODE { get; set; }
        public string CREMIFEESDESCRIPTION { get; set; }
    }
}
