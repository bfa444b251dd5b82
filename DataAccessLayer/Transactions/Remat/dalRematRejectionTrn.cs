/*
 * Lists verified remat requests that have no registrar rejection, records or removes rejections,
 * and lists the recorded ones for rejection letters. SetRematRejection locks each request by its
 * RRF, writes or clears the rejection columns, then calls
 * dalDematVerifyUnverifyReject.AddToHolding on the client's free balance (type 11). Every item
 * runs inside one InTransaction call. A Refused thrown for any item ends the call and its message
 * is returned. StatusText is shared SQL used by both listings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Model.Transactions.Remat;
using Model.User;
using DataAccessLayer.Transactions.Demat;

namespace DataAccessLayer.Transactions.Remat
{
    /// <summary>
    /// Rejections of verified remat requests by the registrar: the rejected quantity goes back
    /// to the free balance the verification took it from; a request rejected in full is marked
    /// rejected (R).
    /// </summary>
    public class dalRematRejectionTrn : dalBase
    {
        public dalRematRejectionTrn(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The order of the checks matters: a verified row with NREJECTEDQUANTITY 40 shows as
        /// 'Partially Rejected', because quantity is tested before 'V'.
        /// </summary>
        private const string StatusText = @"CASE WHEN R.CSTATUSFLAG = 'R' THEN 'Rejected' WHEN COALESCE(R.NREJECTEDQUANTITY, 0) > 0 THEN 'Partially Rejected'
            WHEN R.CSTATUSFLAG = 'V' THEN 'Verified' ELSE 'Pending' END";

        /// <summary>
        /// The verified requests without a rejection, of the client (CBOID) and RRF when given.
        /// </summary>
        public DataTable getRematRejectionDetails(modRematRejectionTrn vRematDetails)
        {
            // A null model, or a null or empty CBOID or RRF, leaves that filter off through
            // COALESCE(@p, '') = ''. Recording a rejection sets DREJECTIONDATE, which drops the
            // row from this list. NACCEPTEDQUANTITY defaults to the full quantity.
            return GetDataTable("RematRequest", @"SELECT CAST(R.NRRNNUMBER AS TEXT) AS NDRNNO, R.CRRFNUMBER AS NDRFNO, R.CCLIENTBOID AS CBOID, C.CCLIENTNAME, R.CISINCODE,
                    I.CCOMPANYNAME AS CISINNAME, COALESCE(R.DSETUPDATE, R.DENTRYDATE) AS DSETUPDATE, R.NNOOFCERTIFICATES, R.NTOTALQUANTITY AS NREQUESTEDQUANTITY,
                    COALESCE(R.NACCEPTEDQUANTITY, R.NTOTALQUANTITY) AS NACCEPTEDQUANTITY, COALESCE(R.NREJECTEDQUANTITY, 0) AS NREJECTEDQUANTITY,
                    R.CREJECTIONCODE AS Crejectioncode, R.CREJECTIONREASON, R.CREMARKS, " + StatusText + @" AS CSTATUS, R.DCLOSEDATE, R.DENTRYDATE AS Dentrydate
                FROM RematRequest R
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = R.NFIRMNUMBER AND C.CCLIENTBOID = R.CCLIENTBOID
                LEFT JOIN ISINMaster I ON I.CISINCODE = R.CISINCODE
                WHERE R.NFIRMNUMBER = @p0 AND R.CSTATUSFLAG = 'V' AND R.DREJECTIONDATE IS NULL
                    AND (COALESCE(@p1, '') = '' OR R.CCLIENTBOID = @p1) AND (COALESCE(@p2, '') = '' OR R.CRRFNUMBER = @p2)
                ORDER BY R.DENTRYDATE, R.CRRFNUMBER", CurModUser.FirmNumber, vRematDetails == null ? null : vRematDetails.CBOID,
                vRematDetails == null ? null : vRematDetails.CDRFNUMBER);
        }

        /// <summary>
        /// userStatus "D" takes the rejections of the listed RRFs (CDRFNUMBER) back; anything else
        /// records NREJECTEDQUANTITY with the code, reason and remarks. All or none.
        /// </summary>
        public string SetRematRejection(List<modRematRejectionTrn> _RematRejectionTrn, object userStatus)
        {
            // Any userStatus whose string form is not exactly "D", null included, means save.
            bool delete = Convert.ToString(userStatus) == "D";
            if (_RematRejectionTrn == null || _RematRejectionTrn.Count == 0)
                return "05No remat rejection to save.";
            try
            {
                InTransaction((c, t) =>
                {
                    foreach (modRematRejectionTrn r in _RematRejectionTrn)
                    {
                        string rrf = (r.CDRFNUMBER ?? string.Empty).Trim();
                        // FOR UPDATE holds the row so a concurrent change to the same RRF waits.
                        // The lookup is by firm and RRF only, and SetRematEntry keeps RRF numbers
                        // unique within a firm.
                        DataTable row = GetDataTable(c, t, "RematRequest", @"SELECT NTRANSACTION, CCLIENTBOID, CISINCODE, NTOTALQUANTITY, COALESCE(NREJECTEDQUANTITY, 0) AS NREJECTEDQUANTITY,
                            CSTATUSFLAG, DREJECTIONDATE FROM RematRequest WHERE NFIRMNUMBER = @p0 AND CRRFNUMBER = @p1 FOR UPDATE", CurModUser.FirmNumber, rrf);
                        if (row.Rows.Count == 0)
                            throw new Refused(string.Format("02RRF No {0} not found.", rrf));
                        DataRow dr = row.Rows[0];
                        decimal rejected = r.NREJECTEDQUANTITY;
                        if (!delete)
                        {
                            // A full rejection sets 'R' and a partial one keeps 'V' but sets
                            // DREJECTIONDATE, so either way a second rejection is refused until
                            // the first is deleted.
                            if (dr["DREJECTIONDATE"] != DBNull.Value || Convert.ToString(dr["CSTATUSFLAG"]) != "V")
                                throw new Refused(string.Format("03RRF No {0} is not verified or is already rejected.", rrf));
                            // The quantity must lie in (0, total]. With a total of 100, rejecting
                            // 100 sets status 'R' and accepted 0, while rejecting 40 sets accepted
                            // 60 and keeps 'V'.
                            if (rejected <= 0 || rejected > Convert.ToDecimal(dr["NTOTALQUANTITY"]))
                                throw new Refused(string.Format("04Invalid rejected quantity for RRF No {0}.", rrf));
                            ExecuteNonQuery(c, t, @"UPDATE RematRequest SET NREJECTEDQUANTITY = @p1, NACCEPTEDQUANTITY = NTOTALQUANTITY - @p1, CREJECTIONCODE = @p2,
                                CREJECTIONREASON = @p3, CREMARKS = @p4, DREJECTIONDATE = CURRENT_DATE, DCLOSEDATE = CURRENT_DATE,
                                CSTATUSFLAG = CASE WHEN @p1 = NTOTALQUANTITY THEN 'R' ELSE CSTATUSFLAG END WHERE NTRANSACTION = @p0",
                                dr["NTRANSACTION"], rejected, r.NREJECTIONCODE.ToString(), r.CREJECTIONREASON, r.CREMARKS);
                        }
                        else
                        {
                            if (dr["DREJECTIONDATE"] == DBNull.Value)
                                throw new Refused(string.Format("05RRF No {0} has no rejection.", rrf));
                            // The sign is flipped so AddToHolding takes back what the rejection
                            // returned: a recorded 40 becomes -40. The row then goes back to
                            // verified with its rejection columns cleared.
                            rejected = -Convert.ToDecimal(dr["NREJECTEDQUANTITY"]);
                            ExecuteNonQuery(c, t, @"UPDATE RematRequest SET NREJECTEDQUANTITY = NULL, NACCEPTEDQUANTITY = NULL, CREJECTIONCODE = NULL, CREJECTIONREASON = NULL,
                                CREMARKS = NULL, DREJECTIONDATE = NULL, DCLOSEDATE = NULL, CSTATUSFLAG = 'V' WHERE NTRANSACTION = @p0", dr["NTRANSACTION"]);
                        }
                        // A positive amount returns rejected shares to free balance. A negative
                        // one can raise Refused "06" when the balance would go below zero, and
                        // that ends the whole call.
                        dalDematVerifyUnverifyReject.AddToHolding(c, t, CurModUser.FirmNumber, Convert.ToString(dr["CCLIENTBOID"]), Convert.ToString(dr["CISINCODE"]), 11, rejected);
                    }
                    // The value is unused and only satisfies the lambda's return type.
                    return 0;
                });
                // The count is the number of items passed in; it is reached only when no item was
                // refused.
                return string.Format("99{0} remat rejection(s) {1} successfully.", _RematRejectionTrn.Count, delete ? "deleted" : "saved");
            }
            catch (Refused ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// The recorded rejections with the client's address, for the rejection letters.
        /// </summary>
        public DataTable getRematSaveDetails()
        {
            // Every request with a rejection date is listed, including partial rejections still
            // marked 'V'. The rejection date is returned under the alias DENTRYDATE, and the
            // branch name comes through the client's branch code.
            return GetDataTable("RematRequest", @"SELECT CAST(R.NRRNNUMBER AS TEXT) AS Ndrnnumber, R.CRRFNUMBER AS Cdrfnumber, R.CCLIENTBOID AS Cclientboid, C.CCLIENTNAME AS Cclientname,
                    R.CISINCODE AS Cisincode, I.CCOMPANYNAME AS Cisinname, COALESCE(R.DSETUPDATE, R.DENTRYDATE) AS Dsetupdate, R.NTOTALQUANTITY AS Nrequestedqty,
                    R.NREJECTEDQUANTITY AS Nrejectedqty, R.CREJECTIONREASON AS Crejectionreason, R.CREMARKS AS Cremarks, " + StatusText + @" AS Cstatus,
                    R.DREJECTIONDATE AS DENTRYDATE, B.CBRANCHNAME, C.CCLIENTADDRESS1 AS Cclientaddress1, C.CCLIENTADDRESS2 AS Cclientaddress2,
                    C.CCLIENTADDRESS3 AS Cclientaddress3, C.CCLIENTADDRESS4 AS Cclientaddress4, C.CCLIENTPINCODE AS Cclientpincode, C.CCLIENTMOBILENO AS cclientmobileno
                FROM RematRequest R
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = R.NFIRMNUMBER AND C.CCLIENTBOID = R.CCLIENTBOID
                LEFT JOIN BranchMaster B ON B.CBRANCHCODE = C.CBRANCHCODE
                LEFT JOIN ISINMaster I ON I.CISINCODE = R.CISINCODE
                WHERE R.NFIRMNUMBER = @p0 AND R.DREJECTIONDATE IS NOT NULL
                ORDER BY R.DREJECTIONDATE, R.CRRFNUMBER", CurModUser.FirmNumber);
        }
    }
}
