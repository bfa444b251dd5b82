using System;

namespace Model.Transactions.Remat
{
    /// <summary>
    /// A demat or remat request.
    /// </summary>
    [Serializable]
    public class modRematEntry
    {
        public string CRRFNUMBER { get; set; }
        public int NNOOFCERTIFICATE { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        public double? NQUANTITY { get; set; }
    }
}
