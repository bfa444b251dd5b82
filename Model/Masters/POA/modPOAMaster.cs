using System;

namespace Model.Masters.POA
{
    /// <summary>
    /// A client with its holders as the POA screen shows it; on save, one change of a POA link of
    /// one holder (CADDDELFLAG "A" add, "D" delete).
    /// </summary>
    [Serializable]
    public class modPOAMaster
    {
        public string CBOID { get; set; }
        public string CClientRefNo { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CSECONDHOLDER { get; set; }
        public string CTHIRDHOLDER { get; set; }
        public string CHOLDERFLAG { get; set; }
        public string CADDDELFLAG { get; set; }
        public string CPOATYPE { get; set; }
        public string CPOAID { get; set; }
        public DateTime? DCREATIONDATE { get; set; }
        public DateTime? DDEACTIVATIONDATE { get; set; }
    }
}
