/*
 * Keeps the register of documents received from or given to a client. It supplies the document
 * codes for a pick list and lists one client's documents, either all of them or those of one
 * direction. The save checks the client and the I/O flag, then hands SaveByEntryCode an insert and
 * an update that share one parameter array.
 */
using System;
using System.Data;
using Model.Transactions;
using Model.User;

namespace DataAccessLayer.Transactions
{
    public class dalInwardOutward : dalBase
    {
        public dalInwardOutward(modUsers oUser) : base(oUser) { }

        public DataTable getDocumentCode()
        {
            return GetDataTable("DocumentMaster", "SELECT NDOCUMENTCODE, CDOCUMENTDESC FROM DocumentMaster ORDER BY NDOCUMENTCODE");
        }

        /// <summary>
        /// The documents of a client; IsAll false keeps only the in/out flag of the entry.
        /// </summary>
        public DataTable getInwardDoucumentDetails(modInwardOutward vmodInwardOutward, bool IsAll)
        {
            // The inner JOIN hides documents whose code is missing from DocumentMaster. The firm
            // number restricts only the joined client name, not the documents. When IsAll is true,
            // @p2 short-circuits the flag test.
            return GetDataTable("InwardOutwardDocument", @"SELECT D.CCLIENTBOID, D.NDOCUMENTCODE, M.CDOCUMENTDESC, C.CCLIENTNAME, D.DDOCUMENTDATE, D.DRECGIVDATE,
                D.NDISPATCHCODE, D.CREFERENCE, D.CINOUTFLAG, D.CRECGIVBY, D.NTRANSACTION
                FROM InwardOutwardDocument D JOIN DocumentMaster M ON M.NDOCUMENTCODE = D.NDOCUMENTCODE
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = D.CCLIENTBOID
                WHERE D.CCLIENTBOID = @p1 AND (@p2 OR D.CINOUTFLAG = @p3) ORDER BY D.DRECGIVDATE, D.NDOCUMENTCODE",
                CurModUser.FirmNumber, vmodInwardOutward.CCLIENTBOID ?? string.Empty, IsAll, vmodInwardOutward.CINOUTFLAG ?? string.Empty);
        }

        /// <summary>
        /// NTRANSACTION 0 adds the entry, any other number edits it.
        /// </summary>
        public string SaveInwardOutward(modInwardOutward vmodInwardOutward)
        {
            if (string.IsNullOrWhiteSpace(vmodInwardOutward.CCLIENTBOID))
                return "01Client BO ID is required.";
            // The comparison is case-sensitive, so "i" or "o" is refused.
            if (vmodInwardOutward.CINOUTFLAG != "I" && vmodInwardOutward.CINOUTFLAG != "O")
                return "02Inward/Outward flag must be I or O.";
            // @p0 (NTRANSACTION) is used only by the update's WHERE, and the insert takes @p1 to
            // @p9. An unset document date is stored as DBNull, but the received/given date is
            // stored even when it is unset.
            object[] values = { vmodInwardOutward.NTRANSACTION, vmodInwardOutward.CCLIENTBOID, vmodInwardOutward.NDOCUMENTCODE,
                vmodInwardOutward.DDOCUMENTDATE == DateTime.MinValue ? (object)DBNull.Value : vmodInwardOutward.DDOCUMENTDATE.Date, vmodInwardOutward.DRECGIVDATE.Date,
                vmodInwardOutward.NDISPATCHCODE, vmodInwardOutward.CREFERENCE, vmodInwardOutward.CINOUTFLAG, vmodInwardOutward.CRECGIVBY, CurModUser.LoginName };
            return SaveByEntryCode(vmodInwardOutward.NTRANSACTION == 0 ? "A" : "E",
                @"INSERT INTO InwardOutwardDocument (CCLIENTBOID, NDOCUMENTCODE, DDOCUMENTDATE, DRECGIVDATE, NDISPATCHCODE, CREFERENCE, CINOUTFLAG, CRECGIVBY, COPERATOR)
                  VALUES (@p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)",
                @"UPDATE InwardOutwardDocument SET CCLIENTBOID = @p1, NDOCUMENTCODE = @p2, DDOCUMENTDATE = @p3, DRECGIVDATE = @p4, NDISPATCHCODE = @p5,
                  CREFERENCE = @p6, CINOUTFLAG = @p7, CRECGIVBY = @p8, COPERATOR = @p9 WHERE NTRANSACTION = @p0", "Document", values);
        }
    }
}
