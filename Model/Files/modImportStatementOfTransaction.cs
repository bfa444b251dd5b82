/*
 * Holds one statement-of-transaction row as strings, with both DPMTranNo and DMTranNo, the counter
 * DP and beneficiary IDs, settlement, CCID and CMBPID. Reason, Result and ErrorMessage are three
 * separate strings, and nothing here requires them to agree.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportStatementOfTransaction
    {
        public string BOID { get; set; }
        public string Branch { get; set; }
        public string TranDate { get; set; }
        public string DPMTranNo { get; set; }
        public string DMTranNo { get; set; }
        public string ISINCode { get; set; }
        public string DC { get; set; }
        public string CounterDP { get; set; }
        public string Quantity { get; set; }
        public string CounterBenID { get; set; }
        public string Settlement { get; set; }
        public string CCID { get; set; }
        public string CMBPID { get; set; }
        public string Reason { get; set; }
        public string Result { get; set; }
        public string ErrorMessage { get; set; }
    }
}
