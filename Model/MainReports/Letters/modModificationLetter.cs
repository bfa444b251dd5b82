using System;

namespace Model.MainReports.Letters
{
    /// <summary>
    /// Client modification letter: the modification period and the client and branch range.
    /// </summary>
    [Serializable]
    public class modModificationReport : ReportBase
    {
    }

    /// <summary>
    /// One changed field of a client: its label, the previous and the current value.
    /// </summary>
    [Serializable]
    public class modModificationLetter
    {
        public string CCLIENTBOID { get; set; }
        public string CDESCRIPTION { get; set; }
        public string CPREVIOUSDETAILS { get; set; }
        public string CCURRENTDETAILS { get; set; }
        public string DCHANGEDON { get; set; }
    }

    /// <summary>
    /// A client's modification letter: the address and the changed fields.
    /// </summary>
    [Serializable]
    public class modModificationLetterComp
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CCLIENTADDRESS1 { get; set; }
        public string CCLIENTADDRESS2 { get; set; }
        public string CCLIENTADDRESS3 { get; set; }
        public string CCLIENTADDRESS4 { get; set; }
        public string PINCODE { get; set; }
        public string EMAIL { get; set; }
        public System.Collections.Generic.List<modModificationLetter> CLIENTMODDETAILS { get; set; }
    }
}
