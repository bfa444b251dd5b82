/*
 * Defines three reason lookups and one display row. Closure reasons carry a string type and code,
 * while the name change and karta change reasons carry an integer code; each has a description.
 * The last class pairs a label with a value for one client and transaction.
 */
using System;

namespace Model.Masters.SetupAccounts.BoAccounts
{
    [Serializable]
    public class modClosureReasonType
    {
        public string CREASONTYPE { get; set; }
        public string CREASONCODE { get; set; }
        public string CREASONDESCRIPTION { get; set; }
    }

    [Serializable]
    public class modNameChangeReasonCode
    {
        public int NREASONCODE { get; set; }
        public string CREASONDESCRIPTION { get; set; }
    }

    [Serializable]
    public class modChangeOfKartaReason
    {
        public int NREASONCODE { get; set; }
        public string CREASONDESCRIPTION { get; set; }
    }

    /// <summary>
    /// One labelled field of a modification request, as the checker sees it.
    /// </summary>
    [Serializable]
    public class modBOModifyVerifyRejectDetails
    {
        public string Description { get; set; }
        /// <summary>
        /// Typed as object so one column can hold a string, a nullable date or a number; a null
        /// value is allowed.
        /// </summary>
        public object Value { get; set; }
        public string CCLIENTBOID { get; set; }
        public long NtransactionNo { get; set; }
    }
}
