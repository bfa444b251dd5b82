/*
 * Holds a pledgee's DP id and name and BO id and name, with an integer preference that reads 0
 * when unset.
 */
using System;

namespace Model.Masters.GeneralMaster
{
    [Serializable]
    public class modPledgeePreference
    {
        public string CPLEDGEEDPID { get; set; }
        public string CPLEDGEEDPNAME { get; set; }
        public string CPLEDGEEBOID { get; set; }
        public string CPLEDGEEBONAME { get; set; }
        public int NPREFERENCE { get; set; }
    }
}
