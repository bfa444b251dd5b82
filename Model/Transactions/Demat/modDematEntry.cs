/*
 * Holds the serializable data carriers for demat work: a request header that owns a list of
 * certificate lines, plus separate rows for holder and ISIN lookups, the verify/unverify/reject
 * list and the rejection report. The only link between the types is lstCertificate, which nests
 * modDematCertificateDetails under modDematEntry. The other types stand alone and share no state.
 */
using System;
using System.Collections.Generic;

namespace Model.Transactions.Demat
{
    /// <summary>
    /// A demat request form (DRF) with its certificates.
    /// </summary>
    [Serializable]
    public class modDematEntry
    {
        public long nTransaction { get; set; }
        public string cDemtReqFormNo { get; set; }
        public string cDRNNumber { get; set; }
        public DateTime dDmtDate { get; set; }
        public string SecurityType { get; set; }
        public int nSecuritiesType { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string cSndHolder { get; set; }
        public string cThrdHolder { get; set; }
        public string cIsinCode { get; set; }
        public string cIsinName { get; set; }
        public string cLockInStatus { get; set; }
        public bool bLockSecurity { get; set; }
        public bool bFreeSecurity { get; set; }
        public int nLockCode { get; set; }
        public string cLockReason { get; set; }
        /// <summary>
        /// Nullable, so a request without a release date carries null. The non-nullable dates
        /// around it read DateTime.MinValue when they are never set.
        /// </summary>
        public DateTime? dReleaseDate { get; set; }
        public string cCourierCode { get; set; }
        public string cCourierName { get; set; }
        public string cInternalID { get; set; }
        public DateTime dDispatchDate { get; set; }
        public int NSUBTRANSACTION { get; set; }
        /// <summary>
        /// Nullable, so a missing total stays null, distinct from 0. Each certificate line keeps
        /// its own non-nullable nQunatity, and nothing here adds those up into this total.
        /// </summary>
        public double? nTotalQty { get; set; }
        /// <summary>
        /// Has no initializer, so it is null until assigned, and code must create the list before
        /// adding certificates. Nothing here keeps nNosCertificate equal to the list's Count.
        /// </summary>
        public List<modDematCertificateDetails> lstCertificate { get; set; }
        public string cStaus { get; set; }
        public string cMaker { get; set; }
        public string CCHECKER { get; set; }
        public int nNosCertificate { get; set; }
        public int NENTRYMETHOD { get; set; }
        public string CmFolioNo { get; set; }
        public string CNoofSOA { get; set; }
        public DateTime DDocumentReceivedDate { get; set; }
        public string CIsMutualFund { get; set; }
        public string CAllUnits { get; set; }
    }

    /// <summary>
    /// One certificate line held in modDematEntry.lstCertificate. The distinctive range is stored
    /// as its two long ends, for example 1000001 to 1000100, and nothing checks that the first end
    /// is not above the second.
    /// </summary>
    [Serializable]
    public class modDematCertificateDetails
    {
        public int NSUBTRANSACTION { get; set; }
        public double nQunatity { get; set; }
        public string nCertificateNo { get; set; }
        public string cFolioNo { get; set; }
        public long nFromDistNo { get; set; }
        public long nToDistNo { get; set; }
    }

    [Serializable]
    public class modHolderDetails
    {
        public string cClientBoid { get; set; }
        public string cSecondHolderName { get; set; }
        public string cThirdHolderName { get; set; }
        public string cDpStatusDescription { get; set; }
    }

    [Serializable]
    public class modISINDetailWithType
    {
        public string Cisincode { get; set; }
        public string Ccompanyname { get; set; }
        public string cSecurityType { get; set; }
        public double NFACEVALUE { get; set; }
        public string CSECURITYSTATUS { get; set; }
        public string CSECURITYDESCRIPTION { get; set; }
        public string CISBANNED { get; set; }
    }

    /// <summary>
    /// One flat row of the verify list. Quantity and face value are int here, while the entry and
    /// ISIN classes hold double, so an explicit cast between them drops any fractional part.
    /// </summary>
    [Serializable]
    public class modDematVerifyUnverifyReject
    {
        public DateTime DENTRYDATE { get; set; }
        public string CDRFNUMBER { get; set; }
        public string CREFNO { get; set; }
        public string CCLIENTBOID { get; set; }
        public string CISINCODE { get; set; }
        public int NQUANTITY { get; set; }
        public DateTime DDISPATCHDATE { get; set; }
        public long NSTARTDISTINCTIVENO { get; set; }
        public long NENDDISTINCTIVENO { get; set; }
        public string CFOLIONUMBER { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CCOMPANYNAME { get; set; }
        public string CMAKER { get; set; }
        public string CCHECKER { get; set; }
        public int NTRANSACTION { get; set; }
        public int NSUBTRANSACTION { get; set; }
        public string CSECONDHOLDERNAME { get; set; }
        public string CTHIRDHOLDERNAME { get; set; }
        public string CCERTIFICATENUMBER { get; set; }
        public int NNOOFCERTIFICATES { get; set; }
        public int NFACEVALUE { get; set; }
        public string CDPSTATUSDESCRIPTION { get; set; }
        public string CREJECTIONREASON { get; set; }
    }

    /// <summary>
    /// Has the same members as modRematRejectionTrn. DREMARKDATE is nullable, while DSETUPDATE and
    /// DCLOSEDATE read DateTime.MinValue when unset.
    /// </summary>
    [Serializable]
    public class modDematRejectionReport
    {
        public string CDRNNO { get; set; }
        public string CDRFNUMBER { get; set; }
        public string CBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        public DateTime DSETUPDATE { get; set; }
        public int NTOTCERT { get; set; }
        public int NREQUESTEDQUANTITY { get; set; }
        public int NACCEPTEDQUANTITY { get; set; }
        public int NREJECTEDQUANTITY { get; set; }
        public int NREJECTIONCODE { get; set; }
        public string CREJECTIONREASON { get; set; }
        public string CREMARKS { get; set; }
        public string CREJECTIONREMARK { get; set; }
        public string CSTATUS { get; set; }
        public DateTime DCLOSEDATE { get; set; }
        public DateTime? DREMARKDATE { get; set; }
    }
}
