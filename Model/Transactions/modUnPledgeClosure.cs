using System;
using System.Collections.Generic;

namespace Model.Transactions
{
    /// <summary>
    /// An unpledge closure or invocation slip: its header and the order lines (GridData) it closes
    /// or invokes.
    /// </summary>
    [Serializable]
    public class modUnPledgeClosure
    {
        public long SlipNumber { get; set; }
        public string CCLIENTBOID { get; set; }
        public string ClosureType { get; set; }
        public DateTime ClosureDate { get; set; }
        public DateTime ExecutionDate { get; set; }
        public string NQUANTITY { get; set; }
        public List<modUnPledgeClosureGrid> GridData { get; set; }
    }

    /// <summary>
    /// A pledge order line on the closure and invocation screens; CLOSUREQTY is the quantity
    /// closed or invoked.
    /// </summary>
    [Serializable]
    public class modUnPledgeClosureGrid
    {
        public string CAGREEMENTNO { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        public double CLOSEDQTY { get; set; }
        public double CLOSUREQTY { get; set; }
        public string CPLEDGEORDERNO { get; set; }
        public string CPLEDGORBOID { get; set; }
        public string CPLEDGORDPID { get; set; }
        public DateTime? DDATEOFPLEDGE { get; set; }
        public DateTime? DLOCKINDATE { get; set; }
        public double NINVQTY { get; set; }
        public int? NLOCKINCODE { get; set; }
        public double NQUANTITY { get; set; }
        public int NSUBTRANSACTION { get; set; }
        public long NTRANSACTION { get; set; }
    }
}
