/*
 * Serializable record of one account: code and name, branch code and name, group code and type,
 * and two further text fields, all strings.
 */
using System;

namespace Model.Masters
{
    [Serializable]
    public class modGeneralAccounts
    {
        public string CACCOUNTCODE { get; set; }
        public string CBRANCH { get; set; }
        public string CACCOUNTNAME { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CACCOUNTGROUPTYPE { get; set; }
        public string CDPACCOUNT { get; set; }
        public string CGROUPCODE { get; set; }
        public string CGSTNUMBER { get; set; }
    }
}
