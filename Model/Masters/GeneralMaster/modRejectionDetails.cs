/*
 * Pairs a rejection code with its reason text; both are strings.
 */
using System;

namespace Model.Masters.GeneralMaster
{
    [Serializable]
    public class modRejectionDetails
    {
        public string CREJECTIONCODE { get; set; }
        public string CREJECTIONREASON { get; set; }
    }
}
