using System;

namespace Model.Transactions
{
    /// <summary>
    /// A pay-in, inter-depository or pool instruction line of an export batch.
    /// </summary>
    [Serializable]
    public class modPayInInterDepoPool
    {
        public string NSERIALNO { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CLNAME { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        public string CMARKETCODE { get; set; }
        public string CSETTLEMENTNO { get; set; }
        public double? NQUANTITY { get; set; }
    }

    /// <summary>
    /// A pay-out or client instruction line of an export batch.
    /// </summary>
    [Serializable]
    public class modPayoutCLientInst
    {
        public string NSERIALNO { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CLNAME { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        public string CMARKETCODE { get; set; }
        public string CSETTLEMENTNO { get; set; }
        public string COTHERDPID { get; set; }
        public double? NQUANTITY { get; set; }
    }

    /// <summary>
    /// An inter-settlement instruction line of an export batch.
    /// </summary>
    [Serializable]
    public class modInterSettle
    {
        public string NSERIALNO { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CLNAME { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        public double? NQUANTITY { get; set; }
    }

    /// <summary>
    /// An account closure or transmission instruction of an export batch.
    /// </summary>
    [Serializable]
    public class modAccountClosureTransmission
    {
        public string NSERIALNO { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CLNAME { get; set; }
        public string COTHERDPID { get; set; }
        public string COTHERCLIENTBOID { get; set; }
        public string CTRANSREASON { get; set; }
    }

    /// <summary>
    /// A SPICE POA registration of an export batch.
    /// </summary>
    [Serializable]
    public class modSpicePOAReg
    {
        public string CBOID { get; set; }
        public string CCMBPID { get; set; }
        public string CPOAID { get; set; }
    }
}
