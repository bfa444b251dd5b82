using System;

namespace Model.Masters
{
    /// <summary>
    /// A report mailed to a client every NDAYNUM days from DSTARTDATE; DNEXTDUE is the next mailing.
    /// </summary>
    [Serializable]
    public class modSetAutoMail
    {
        public string CCLIENTBOID { get; set; }
        public int NREPORTCODE { get; set; }
        public string CREPORTNAME { get; set; }
        public string CSENDMAIL { get; set; }
        public int NDAYNUM { get; set; }
        public DateTime DSTARTDATE { get; set; }
        public DateTime DNEXTDUE { get; set; }
    }
}
