using System;

namespace Model.Transactions
{
    /// <summary>
    /// An account-closure (or transmission) instruction: the free holding of the client moved to
    /// the other DP and client under one transaction, with the client's balances shown before it.
    /// IMUACT is "I" to enter, "U" to edit; InstructionType the file type (940 closure, 941
    /// transmission).
    /// </summary>
    [Serializable]
    public class modAccountClosureInstructions
    {
        public string IMUACT { get; set; }
        public long Slipno1 { get; set; }
        public long Slipno2 { get; set; }
        public int InstructionType { get; set; }
        public int TransactionNO { get; set; }
        public string CCLIENTBOID { get; set; }
        public DateTime IssueDate { get; set; }
        public DateTime ExecDate { get; set; }
        public string OtherDPID { get; set; }
        public string OtherClientID { get; set; }
        public string TransferReason { get; set; }
        public bool IsLoosSlip { get; set; }
        public bool FirstHolder { get; set; }
        public bool SecondHolder { get; set; }
        public bool ThirdHolder { get; set; }
        public bool InitialClosure { get; set; }
        public double LDFINANCE { get; set; }
        public double DPFINANCE { get; set; }
        public string FINANCIALBALANCELD { get; set; }
        public string FINANCIALBALANCEDP { get; set; }
        public double HOLDINGVALUE { get; set; }
    }
}
