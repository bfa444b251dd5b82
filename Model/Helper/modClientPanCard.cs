/*
 * Declares two plain serializable classes: a client's PAN record with firm number, branch, family
 * and account opening date, and a set of add, edit and delete permission flags.
 */
using System;

namespace Model.Helper
{
    [Serializable]
    public class modClientPanCard
    {
        public int NFIRMNUMBER { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CBRANCH { get; set; }
        public string CFAMILY { get; set; }
        public DateTime DACCTOPDATE { get; set; }
        public string CPANNUMBER { get; set; }
    }

    [Serializable]
    public class modUserRoles
    {
        public bool bAllowAdd { get; set; }
        public bool bAllowEdit { get; set; }
        public bool bAllowDelete { get; set; }
    }
}
