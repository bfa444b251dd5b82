/*
 * Holds the request parameters of the demat and remat letters and the flat row classes those
 * letters are read into. None of the types has behaviour, so every rule about their values lives
 * in whatever fills or reads them. Four parameter classes add ReportType1 to what ReportBase
 * holds, and DematCombineParam also adds cRequestType, while the two registrar parameter classes
 * add nothing. Every class is Serializable and exposes only public get/set auto-properties, so an
 * instance is built with an object initializer and filled field by field.
 */
using System;
using Model.MainReports;
using Model.Settings;

namespace Model.MainReports.Letters
{
    /// <summary>
    /// Demat acceptance letter: requests entered in the period (FromDate..ToDate) of the client
    /// and branch range; cRequestType "Demat_Accepted" keeps those the registrar has closed.
    /// </summary>
    [Serializable]
    public class DematCombineParam : ReportBase
    {
        /// <summary>
        /// No constructor sets this, so a new instance carries the default of ReportType1 until a
        /// caller assigns it.
        /// </summary>
        public ReportType1 ReportType1 { get; set; }
        /// <summary>
        /// A plain string with no check here: it stays null until assigned, and any value passes
        /// through unchanged.
        /// </summary>
        public string cRequestType { get; set; }
    }

    /// <summary>
    /// Demat pending letter: requests entered in the period and not yet verified.
    /// </summary>
    [Serializable]
    public class DematPendingParam : ReportBase
    {
        /// <summary>
        /// As in DematCombineParam, nothing initialises this, so it keeps the default of its type
        /// unless set.
        /// </summary>
        public ReportType1 ReportType1 { get; set; }
    }

    /// <summary>
    /// Demat rejection letter: requests rejected in the period.
    /// </summary>
    [Serializable]
    public class DematRejectionParam : ReportBase
    {
        public ReportType1 ReportType1 { get; set; }
    }

    /// <summary>
    /// Remat rejection letter: requests rejected in the period.
    /// </summary>
    [Serializable]
    public class RematRejectionParam : ReportBase
    {
        public ReportType1 ReportType1 { get; set; }
    }

    /// <summary>
    /// Letter on demat requests the registrar rejected in the period.
    /// </summary>
    [Serializable]
    public class DematRejectionRTAParam : ReportBase
    {
    }

    /// <summary>
    /// Covering letter to the registrar for the remat requests verified in the period.
    /// </summary>
    [Serializable]
    public class RematRequestRTAParam : ReportBase
    {
    }

    /// <summary>
    /// One demat request row with its registrar, quantities, status and the client's postal lines.
    /// Dates and quantities are nullable, so a row can leave DCLOSEDATE or the accepted and
    /// rejected quantities null instead of holding DateTime.MinValue or 0.
    /// </summary>
    [Serializable]
    public class modDematAccept
    {
        /// <summary>
        /// INDEX is a plain int, so it reads 0 unless the code filling the rows numbers them.
        /// </summary>
        public int INDEX { get; set; }
        public string CDRNNO { get; set; }
        public string CDRFNO { get; set; }
        public string CBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        public string CRTACODE { get; set; }
        public string CRTANAME { get; set; }
        public string CREFNO { get; set; }
        public DateTime? DSETUPDATE { get; set; }
        public DateTime? DCLOSEDATE { get; set; }
        public int? NREQUESTEDQUANTITY { get; set; }
        public int? NACCEPTEDQUANTITY { get; set; }
        public int? NREJECTEDQUANTITY { get; set; }
        public string CREJECTIONREASON { get; set; }
        public string CSTATUS { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CADDRESS1 { get; set; }
        public string CADDRESS2 { get; set; }
        public string CADDRESS3 { get; set; }
        public string CCITY { get; set; }
        public string CPINCODE { get; set; }
    }

    /// <summary>
    /// Carries the same members as modDematAccept except CREFNO, and adds CADDRESS beside CADDRESS1
    /// to CADDRESS3. Nothing here builds one address form from the other, so each must be filled on
    /// its own.
    /// </summary>
    [Serializable]
    public class modDematPending
    {
        public int INDEX { get; set; }
        public string CDRNNO { get; set; }
        public string CDRFNO { get; set; }
        public string CBOID { get; set; }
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
        public string CBRANCHNAME { get; set; }
        public string CRTACODE { get; set; }
        public string CRTANAME { get; set; }
        public string CADDRESS1 { get; set; }
        public string CADDRESS2 { get; set; }
        public string CADDRESS3 { get; set; }
        public string CCITY { get; set; }
        public string CPINCODE { get; set; }
        public string CADDRESS { get; set; }
    }

    /// <summary>
    /// Unlike the nullable date and quantities of modDematPending, DSETUPDATE and
    /// NREQUESTEDQUANTITY here are value types. Left unset they read DateTime.MinValue and 0, and
    /// they cannot hold a null from the source.
    /// </summary>
    [Serializable]
    public class modDematPendingDetail
    {
        public string CDRNNO { get; set; }
        public string CDRFNO { get; set; }
        public string CBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public DateTime DSETUPDATE { get; set; }
        public int NREQUESTEDQUANTITY { get; set; }
        public string CSTATUS { get; set; }
        public string CRTACODE { get; set; }
    }

    /// <summary>
    /// Same five members as modRematRejectionX. NREQUESTEDQUANTITY is a plain int, reading 0 when
    /// unset, while DSETUPDATE stays nullable.
    /// </summary>
    [Serializable]
    public class modDematRejectionX
    {
        public string CDRNNO { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        public int NREQUESTEDQUANTITY { get; set; }
        public DateTime? DSETUPDATE { get; set; }
    }

    [Serializable]
    public class modRematRejectionX
    {
        public string CDRNNO { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        public int NREQUESTEDQUANTITY { get; set; }
        public DateTime? DSETUPDATE { get; set; }
    }

    /// <summary>
    /// Member for member the same as modDematPendingDetail, including the non-nullable DSETUPDATE
    /// and NREQUESTEDQUANTITY.
    /// </summary>
    [Serializable]
    public class modRematWordDetail
    {
        public string CDRNNO { get; set; }
        public string CDRFNO { get; set; }
        public string CBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public DateTime DSETUPDATE { get; set; }
        public int NREQUESTEDQUANTITY { get; set; }
        public string CSTATUS { get; set; }
        public string CRTACODE { get; set; }
    }

    /// <summary>
    /// A registrar rejection row. Each of its dates and numbers is non-nullable, so unset ones read
    /// DateTime.MinValue or 0. CCLIENTSTATUS and CCUSTOMERSTATUS, and CRTACODE and CRTANAME, are
    /// separate fields with nothing here keeping them consistent.
    /// </summary>
    [Serializable]
    public class modDematRejectionRTA
    {
        public int INDEX { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CNSDLDPMTRANSACTIONNO { get; set; }
        public int NSERIALNO { get; set; }
        public string CISINCODE { get; set; }
        public int NQUANTITY { get; set; }
        public DateTime DTRANSACTIONDATE { get; set; }
        public string CDPINTERNALREFERENCENO { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CCLIENTSTATUS { get; set; }
        public string CRTANAME { get; set; }
        public string CADDRESS1 { get; set; }
        public string CADDRESS2 { get; set; }
        public string CADDRESS3 { get; set; }
        public string CCITY { get; set; }
        public string CSTATE { get; set; }
        public string CPINCODE { get; set; }
        public string CISINSHORTNAME { get; set; }
        public string CCUSTOMERSTATUS { get; set; }
        public int NFIRMNUMBER { get; set; }
        public string CERRORDESCRIPTION { get; set; }
        public string CRTACODE { get; set; }
    }

    /// <summary>
    /// Shares most members with modDematRequestRTA, but the quantity is NQUANTITY rather than
    /// NTOTALQUANTITY, and DRFNUMBER1 is a DateTime rather than the string CDRFNUMBER1. Code
    /// copying one row type to the other cannot assign those members directly.
    /// </summary>
    [Serializable]
    public class modRematRequestRTA
    {
        public int INDEX { get; set; }
        public string CRTACODE { get; set; }
        public string CCONTACTPERSON { get; set; }
        public string CRTANAME { get; set; }
        public string CADDRESS1 { get; set; }
        public string CADDRESS2 { get; set; }
        public string CADDRESS3 { get; set; }
        public string CPINCODE { get; set; }
        public string CCITY { get; set; }
        public string CSTATE { get; set; }
        public string CISINCODE { get; set; }
        public string CCOMPANYNAME { get; set; }
        public string CDRFNUMBER { get; set; }
        public int NQUANTITY { get; set; }
        public int NNOOFCERTIFICATES { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public DateTime DRFNUMBER1 { get; set; }
        public string CSECONDHOLDERNAME { get; set; }
        public string CTHIRDHOLDERNAME { get; set; }
        public string CINTERNALDOCUMENTID { get; set; }
    }
}
