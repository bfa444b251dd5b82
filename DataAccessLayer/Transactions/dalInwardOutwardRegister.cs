/*
 * Keeps the inward/outward register, with rows keyed by a text CROWID and split by a direction
 * flag. Flag reduces any direction text to "I" or "O" and is used both for listing and for saving.
 * A save checks the date, builds one parameter array and hands SaveByEntryCode an insert and an
 * update.
 */
using System;
using System.Data;
using Model.Transactions;
using Model.User;

namespace DataAccessLayer.Transactions
{
    public class dalInwardOutwardRegister : dalBase
    {
        public dalInwardOutwardRegister(modUsers oUser) : base(oUser) { }

        static string Flag(string vInOut)
        {
            // The text is trimmed and upper-cased, and only text starting with "O" gives "O". For
            // example, "outward" gives "O", while "Inward", "" and null all give "I".
            return !string.IsNullOrEmpty(vInOut) && vInOut.Trim().ToUpper().StartsWith("O") ? "O" : "I";
        }

        /// <summary>
        /// IsAll gives every entry of the register (inward or outward, by CINOUTCBO); otherwise only
        /// the entries of DDATE.
        /// </summary>
        public DataTable getInwardOutwardRegister(modInwardOutwardRegister vmodInwardOutward, bool IsAll)
        {
            // Rows are always filtered by direction and never by firm. When IsAll is true, @p1
            // short-circuits the date test.
            return GetDataTable("InwardOutwardRegister", @"SELECT DIODATE, CIORECEIVEDFROM, CIODPID, CIOTRADINGCODE, CIONAME, DIORTODATE, NIOQUANTITY,
                CIOPARTICULARS, CIODESCRIPTION, CIODRFDRNNUMBER, NIONOOFCERTIFICATE, CIOSIGNATURE, CIOACTIONTAKEN, CIOREASONFORPENDING, CIOREMARKS,
                CIOREMARKS1, CIOTHROUGH, CIOWAYBILLNUMBER, CIORTOREASON, CIORESENDDETAILS, CIODESTINATION, CIOCITY, CIOPINCODE, CROWID, CINWARDOUTWARD
                FROM InwardOutwardRegister WHERE CINWARDOUTWARD = @p0 AND (@p1 OR DIODATE = @p2) ORDER BY DIODATE, CROWID",
                Flag(vmodInwardOutward.CINOUTCBO), IsAll, vmodInwardOutward.DDATE.Date);
        }

        /// <summary>
        /// An empty ROWID adds the entry under a new row id, any other edits it.
        /// </summary>
        public string SaveInwardOutwardRegister(modInwardOutwardRegister v)
        {
            // An unset date (DateTime.MinValue) refuses the save with status "01".
            if (v.DDATE == DateTime.MinValue)
                return "01Date is required.";
            bool isNew = string.IsNullOrWhiteSpace(v.ROWID);
            // A new entry gets a fresh GUID in the "N" format, which is 32 hex digits without
            // hyphens. An edit keeps the given ROWID. The operator goes last as @p25.
            object[] values = { isNew ? Guid.NewGuid().ToString("N") : v.ROWID, Flag(v.CINOUTCBO), v.DDATE.Date, v.CRECEIVEDFROM, v.CDPID, v.CTRADINGCODE, v.CNAME,
                v.DRTODATE, v.NQUANTITY, v.CPARTICULAR, v.CDESCRIPTION, v.CDRFDRNNUMBER, v.NNOOFCERTIFICATE, v.CSIGNATURE, v.CACTIONTAKEN, v.CREASONFORPENDING,
                v.CREMARKS, v.CREMARKS1, v.CTHROUGH, v.CWAYBILLNO, v.CRTOREASON, v.CRESENDDETAILS, v.CDESTINATION, v.CCITY, v.CPINCODE, CurModUser.LoginName };
            // The update also sets CINWARDOUTWARD, so editing an entry can move it from one
            // direction to the other. An edit whose ROWID matches no row changes nothing.
            return SaveByEntryCode(isNew ? "A" : "E",
                @"INSERT INTO InwardOutwardRegister (CROWID, CINWARDOUTWARD, DIODATE, CIORECEIVEDFROM, CIODPID, CIOTRADINGCODE, CIONAME, DIORTODATE, NIOQUANTITY,
                  CIOPARTICULARS, CIODESCRIPTION, CIODRFDRNNUMBER, NIONOOFCERTIFICATE, CIOSIGNATURE, CIOACTIONTAKEN, CIOREASONFORPENDING, CIOREMARKS, CIOREMARKS1,
                  CIOTHROUGH, CIOWAYBILLNUMBER, CIORTOREASON, CIORESENDDETAILS, CIODESTINATION, CIOCITY, CIOPINCODE, COPERATOR)
                  VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18, @p19, @p20, @p21, @p22, @p23, @p24, @p25)",
                @"UPDATE InwardOutwardRegister SET CINWARDOUTWARD = @p1, DIODATE = @p2, CIORECEIVEDFROM = @p3, CIODPID = @p4, CIOTRADINGCODE = @p5, CIONAME = @p6,
                  DIORTODATE = @p7, NIOQUANTITY = @p8, CIOPARTICULARS = @p9, CIODESCRIPTION = @p10, CIODRFDRNNUMBER = @p11, NIONOOFCERTIFICATE = @p12,
                  CIOSIGNATURE = @p13, CIOACTIONTAKEN = @p14, CIOREASONFORPENDING = @p15, CIOREMARKS = @p16, CIOREMARKS1 = @p17, CIOTHROUGH = @p18,
                  CIOWAYBILLNUMBER = @p19, CIORTOREASON = @p20, CIORESENDDETAILS = @p21, CIODESTINATION = @p22, CIOCITY = @p23, CIOPINCODE = @p24, COPERATOR = @p25
                  WHERE CROWID = @p0", "Register entry", values);
        }
    }
}
