using System;
using Model.MainReports.Letters;

namespace Model.MISReports.Register
{
    /// <summary>
    /// Which demat requests the register lists; any other value than these three is rejection.
    /// </summary>
    public enum DematRegisterType
    {
        Accept,
        Accepted,
        Pending,
        Rejection
    }

    /// <summary>
    /// The demat register: the type and the letter criteria of that type.
    /// </summary>
    [Serializable]
    public class DematRegisterparam
    {
        public DematRegisterType DematRegisterType { get; set; }
        public DematCombineParam DematCombineParam { get; set; }
        public DematPendingParam DematPendingParam { get; set; }
        public DematRejectionParam DematRejectionParam { get; set; }
    }

    [Serializable]
    public class modDematRegister
    {
        public string CDRNNO { get; set; }
        public string CDRFNO { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        public DateTime? DSETUPDATE { get; set; }
        public DateTime? DCLOSEDATE { get; set; }
        public int? NREQUESTEDQUANTITY { get; set; }
        public int? NACCEPTEDQUANTITY { get; set; }
        public int? NREJECTEDQUANTITY { get; set; }
        public string CREJECTIONREASON { get; set; }
        public string CSTATUS { get; set; }
        public decimal NQUANTITYVALUATION { get; set; }
    }

    /// <summary>
    /// The remat register: the requests entered in the period of the client and branch range.
    /// </summary>
    [Serializable]
    public class modRematRegisterParam : Model.MainReports.ReportBase
    {
    }

    [Serializable]
    public class modRematRegister
    {
        public string CDRNNO { get; set; }
        public string CDRFNO { get; set; }
        public string CBOID { get; set; }
        public string CISINCODE { get; set; }
        public DateTime? DSETUPDATE { get; set; }
        public DateTime? DCLOSEDATE { get; set; }
        public int? NREQUESTEDQUANTITY { get; set; }
        public int? NACCEPTEDQUANTITY { get; set; }
        public int? NREJECTEDQUANTITY { get; set; }
        public string CREJECTIONREASON { get; set; }
        public string CSTATUS { get; set; }
        public decimal NQUANTITYVALUATION { get; set; }
    }
}
