using System;

namespace Model.Utility
{
    /// <summary>
    /// An instruction line to intimate by e-mail, with the client's address and the sent status.
    /// </summary>
    [Serializable]
    public class modSendEmail
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CEMAILADDRESS { get; set; }
        public string CSERIALNO { get; set; }
        public DateTime DEXECUTIONDATE { get; set; }
        public int NQUANTITY { get; set; }
        public string CSTATUS { get; set; }
        public string CISINCODE { get; set; }
        public string CISINSHORTNAME { get; set; }
        public string COTHERCLIENTBOID { get; set; }
        public string COTHERDPID { get; set; }
    }
}
