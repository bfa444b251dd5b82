/*
 * Holds one ISIN rate exclusion entry: a transaction number, the ISIN code and name, and a
 * non-nullable start and end date.
 */
using System;

namespace Model.Masters.GeneralMaster
{
    [Serializable]
    public class modISINRateExclude
    {
        public int NTRANNO { get; set; }
        public string CISINCODE { get; set; }
        public DateTime DSTARTDATE { get; set; }
        public DateTime DENDDATE { get; set; }
        public string CISINNAME { get; set; }
    }
}
