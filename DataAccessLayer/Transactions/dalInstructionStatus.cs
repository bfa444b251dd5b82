/*
 * Answers status enquiries on ClientInstruction lines. The requested instruction type is mapped to
 * a slip book tag, and each filter in the model can narrow the result. Any filter left empty is
 * passed as "" and switches off its condition in the SQL. A separate query lists user names for
 * the maker filter.
 */
using System.Data;
using Model.Settings;
using Model.Transactions;
using Model.User;

namespace DataAccessLayer.Transactions
{
    /// <summary>
    /// Status enquiry on the saved instructions (ClientInstruction), one row a line.
    /// </summary>
    public class dalInstructionStatus : dalBase
    {
        public dalInstructionStatus(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The slip book tag of an instruction type; null for every tag.
        /// </summary>
        private static string Tag(InstructionType vInstructionType)
        {
            // Paired spellings of the same type map to the same tag. Any type not listed returns
            // null, which the caller turns into "" so that lines of every tag are returned.
            switch (vInstructionType)
            {
                case InstructionType.PayIn: return "S";
                case InstructionType.PayOut: return "T";
                case InstructionType.InterSettelement:
                case InstructionType.InterSettelment: return "SS";
                case InstructionType.InterDepository:
                case InstructionType.InterDeposistory: return "N";
                case InstructionType.Pool:
                case InstructionType.PoolToPool: return "ST";
                case InstructionType.DISInstruction: return "L";
                default: return null;
            }
        }

        /// <summary>
        /// The lines executed between FromDate and ToDate, of the type's tag, for the client range
        /// and, where given, the maker and status.
        /// </summary>
        public DataTable getInstructionStatus(modInstructionStatus vmodInstructionStatus, InstructionType vInstructionType)
        {
            modInstructionStatus m = vmodInstructionStatus;
            // Dates are compared as dates only, and BETWEEN includes both ends. The client range
            // compares BOID strings inclusively, and the maker match ignores case. The serial
            // joins the trimmed prefix to the number, so "AB " and 1234 give "AB1234". Each market
            // description comes from a lateral MIN, which yields at most one name per code even
            // when the master holds several. If no name is found, the raw market code is shown
            // instead.
            return GetDataTable("ClientInstruction", @"SELECT X.DENTRYDATE AS DTRXDATE, TRIM(X.CSERIALNOPFX) || CAST(X.NSERIALNO AS TEXT) AS CSERIALNO, X.CCLIENTBOID,
                    COALESCE(C.CCLIENTNAME, '') AS CCLIENTNAME, X.NFILETYPE, X.DEXECUTIONDATE, X.DDATEOFISSUE, X.CSLIPBOOKTAG,
                    COALESCE(MF.CMARKETTYPEDESC, X.CMARKETCODE, X.CFROMMARKETCODE) AS CMARKETTYPEDESC, COALESCE(X.CSETTLEMENTNO, X.CFROMSETTLEMENTNO) AS CSETTLEMENTNO,
                    COALESCE(MT.CMARKETTYPEDESC, X.CTOMARKETCODE, X.COTHERMARKETCODE) AS CTOMARKETTYPEDESC, COALESCE(X.CTOSETTLEMENTNO, X.COTHERSETTLEMENTNO) AS CTOSETTLEMENTNO,
                    X.CISINCODE, COALESCE(I.CCOMPANYNAME, '') AS CCOMPANYNAME, X.COTHERDPID, X.COTHERCLIENTBOID, X.NQUANTITY, X.CINSTRUCTIONREFERENCENO,
                    X.CSTATUS, X.CMAKER, X.CCHECKER, X.CRECHECKER, X.NBATCHNO, X.NCONSIDERATION, X.NMODEOFPAYMENT, X.DPAYMENTINSTRUMENTDATE,
                    X.CBUYERSNAMES, X.CBUYERSBANKACCOUNTNUMBER, X.CBUYERSBANKNAME, X.CPAYMENTTRANSACTIONREFNO
                FROM ClientInstruction X LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = X.NFIRMNUMBER AND C.CCLIENTBOID = X.CCLIENTBOID
                LEFT JOIN ISINMaster I ON I.CISINCODE = X.CISINCODE
                LEFT JOIN LATERAL (SELECT MIN(CMARKETTYPEDESC) AS CMARKETTYPEDESC FROM MarketTypeMaster WHERE CMARKETCODE = COALESCE(X.CMARKETCODE, X.CFROMMARKETCODE)) MF ON TRUE
                LEFT JOIN LATERAL (SELECT MIN(CMARKETTYPEDESC) AS CMARKETTYPEDESC FROM MarketTypeMaster WHERE CMARKETCODE = COALESCE(X.CTOMARKETCODE, X.COTHERMARKETCODE)) MT ON TRUE
                WHERE X.NFIRMNUMBER = @p0 AND X.DEXECUTIONDATE BETWEEN @p1 AND @p2 AND (@p3 = '' OR X.CSLIPBOOKTAG = @p3)
                    AND (@p4 = '' OR X.CCLIENTBOID >= @p4) AND (@p5 = '' OR X.CCLIENTBOID <= @p5)
                    AND (@p6 = '' OR UPPER(X.CMAKER) = UPPER(@p6)) AND (@p7 = '' OR X.CSTATUS = @p7)
                ORDER BY X.DEXECUTIONDATE, X.NSERIALNO, X.NTRANSACTION, X.NSUBTRANSACTION",
                CurModUser.FirmNumber, m.FromDate.Date, m.ToDate.Date, Tag(vInstructionType) ?? string.Empty,
                (m.FromClientCode ?? string.Empty).Trim(), (m.ToClientCode ?? string.Empty).Trim(), (m.CMAKER ?? string.Empty).Trim(), (m.CSTATUS ?? string.Empty).Trim());
        }

        /// <summary>
        /// The users who made instructions.
        /// </summary>
        public DataTable getMakerDetails()
        {
            // Every user in UserMaster is listed, whether or not they have made an instruction.
            return GetDataTable("UserMaster", "SELECT USERNAME AS Username FROM UserMaster ORDER BY USERNAME");
        }
    }
}
