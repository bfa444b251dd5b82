using System;
using System.Data;
using Model.Transactions;
using Model.User;

namespace DataAccessLayer.Transactions
{
    /// <summary>
    /// Slips received at the DP (InwardInstruction), each inwarded once before its instructions
    /// are punched. Book type "RP" (repurchase) is a slip of tag "R" stored with type 900.
    /// </summary>
    public class dalInwardInstruction : dalBase
    {
        public dalInwardInstruction(modUsers oUser) : base(oUser) { }

        private const string Slip = "NFIRMNUMBER = @p0 AND NSERIALNO = @p1 AND CSLIPBOOKTAG = @p2 AND TRIM(CSERIALNOPFX) = TRIM(@p3)";
        private const string SlipOfI = "I.NFIRMNUMBER = @p0 AND I.NSERIALNO = @p1 AND I.CSLIPBOOKTAG = @p2 AND TRIM(I.CSERIALNOPFX) = TRIM(@p3)";

        private const string Columns = @"SELECT I.NTRANSACTION, I.NSERIALNO, I.CSERIALNOPFX, I.CSLIPBOOKTAG, I.NINSTRUCTIONTYPE, I.NNOOFINSTRUCTIONS, I.NQUANTITY,
                I.CCLIENTBOID, C.CCLIENTNAME, I.DDATEOFISSUE,
                CASE WHEN I.CSLIPBOOKTAG = 'R' THEN 'Remat Inst' ELSE COALESCE(T.CSLIPBOOK, I.CSLIPBOOKTAG) END AS slipbooktag
            FROM InwardInstruction I LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = I.NFIRMNUMBER AND C.CCLIENTBOID = I.CCLIENTBOID
            LEFT JOIN SlipBookTagMaster T ON T.CSLIPBOOKTAG = I.CSLIPBOOKTAG";

        /// <summary>
        /// The key of a slip: firm, slip number, tag ("RP" stored as "R") and prefix.
        /// </summary>
        private object[] Key(long? SLIPNO, string SlipbookTag, string vPerfix)
        {
            string tag = (SlipbookTag ?? string.Empty).Trim();
            return new object[] { CurModUser.FirmNumber, SLIPNO ?? 0, tag == "RP" ? "R" : tag, string.IsNullOrWhiteSpace(vPerfix) ? "  " : vPerfix.Trim() };
        }

        /// <summary>
        /// Count of the instructions already punched on the slip.
        /// </summary>
        public DataTable getSerialNo(long? SLIPNO, string SlipbookTag, string vPerfix)
        {
            return GetDataTable("ClientInstruction", "SELECT COUNT(*) AS NCOUNT FROM ClientInstruction WHERE " + Slip, Key(SLIPNO, SlipbookTag, vPerfix));
        }

        /// <summary>
        /// Count of the inward records of the slip.
        /// </summary>
        public DataTable getFromInward(long? SLIPNO, string SlipbookTag, string vPerfix)
        {
            return GetDataTable("InwardInstruction", "SELECT COUNT(*) AS NCOUNT FROM InwardInstruction WHERE " + Slip, Key(SLIPNO, SlipbookTag, vPerfix));
        }

        public DataTable getSlipDetail(long? SLIPNO, string SlipbookTag, string vPerfix)
        {
            return GetDataTable("InwardInstruction", Columns + " WHERE " + SlipOfI, Key(SLIPNO, SlipbookTag, vPerfix));
        }

        /// <summary>
        /// The slips inwarded (issue date) between the dates.
        /// </summary>
        public DataTable getSearchDetails(DateTime StartDate, DateTime EndDate)
        {
            return GetDataTable("InwardInstruction", Columns + @" WHERE I.NFIRMNUMBER = @p0 AND I.DDATEOFISSUE BETWEEN @p1 AND @p2
                ORDER BY I.DDATEOFISSUE, I.CSLIPBOOKTAG, I.NSERIALNO", CurModUser.FirmNumber, StartDate.Date, EndDate.Date);
        }

        /// <summary>
        /// Action Add inwards the slip once; any other action edits its inward record. A slip with
        /// instructions already punched is refused. "99" and the message.
        /// </summary>
        public string SaveInwardInstruction(modInwardInstruction vmodInwardInstruction)
        {
            modInwardInstruction m = vmodInwardInstruction;
            object[] key = Key(m.NSERIALNO, m.CBOOKTYPE, m.CSERIALNOPFX);
            object[] values = { key[0], key[1], key[2], key[3], (m.CBOOKTYPE ?? string.Empty).Trim() == "RP" ? 900 : m.NINSTRUCTIONTYPE, m.NNOOFINSTRUCTION,
                m.NTOTALQTY, (m.CCLIENTBOID ?? string.Empty).Trim(), m.DDATEOFISSUE.Date, CurModUser.LoginName };
            return InTransaction((connection, transaction) =>
            {
                ExecuteNonQuery(connection, transaction, "LOCK TABLE InwardInstruction IN SHARE ROW EXCLUSIVE MODE");
                if (Convert.ToInt64(Command(connection, transaction, "SELECT COUNT(*) FROM ClientInstruction WHERE " + Slip, values).ExecuteScalar()) > 0)
                    return "02Instruction already punched for this serial No.";
                if (m.Action == Model.Settings.Action.Add)
                {
                    if (Convert.ToInt64(Command(connection, transaction, "SELECT COUNT(*) FROM InwardInstruction WHERE " + Slip, values).ExecuteScalar()) > 0)
                        return "01Instruction for this Serial No Already Exist";
                    Command(connection, transaction, @"INSERT INTO InwardInstruction (NFIRMNUMBER, NSERIALNO, CSLIPBOOKTAG, CSERIALNOPFX, NINSTRUCTIONTYPE,
                        NNOOFINSTRUCTIONS, NQUANTITY, CCLIENTBOID, DDATEOFISSUE, COPERATOR) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)",
                        values).ExecuteNonQuery();
                    return "99Inward instruction saved.";
                }
                if (Command(connection, transaction, @"UPDATE InwardInstruction SET NINSTRUCTIONTYPE = @p4, NNOOFINSTRUCTIONS = @p5, NQUANTITY = @p6,
                    DDATEOFISSUE = @p8, COPERATOR = @p9 WHERE " + Slip, values).ExecuteNonQuery() == 0)
                    return "03Inward of this Serial No not found.";
                return "99Inward instruction updated.";
            });
        }
    }
}
