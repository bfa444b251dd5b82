/*
 * Reads the register of client documents received or given over a date range for the current
 * user's firm. It returns one row per document with its client name, document description,
 * dispatch mode and direction flag.
 */
using System;
using System.Data;
using Model.MISReports.Register;
using Model.User;

namespace DataAccessLayer.MISReports.Register
{
    public class dalInwardOutwardreg : dalBase
    {
        public dalInwardOutwardreg(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The documents received from (I) or given to (O) clients in the period, of one direction
        /// or both.
        /// </summary>
        public DataTable getInwardOutwardreg(InwardOutwardregParam vParam)
        {
            // The firm number only narrows the client-name join, so the date range and the flag
            // alone select the documents. A null or blank CINOUTFLAG becomes '' and passes every
            // row, while 'I' or 'O' keeps that direction. The inner JOIN to DocumentMaster drops
            // documents whose code has no master row.
            return GetDataTable("InwardOutwardDocument", @"SELECT D.DRECGIVDATE, D.CCLIENTBOID, C.CCLIENTNAME, D.CRECGIVBY, D.COPERATOR, D.CREFERENCE,
                M.CDOCUMENTDESC, P.CDESPATCHDESC, D.CINOUTFLAG
                FROM InwardOutwardDocument D JOIN DocumentMaster M ON M.NDOCUMENTCODE = D.NDOCUMENTCODE
                LEFT JOIN DispatchMaster P ON P.NDISPATCHCODE = D.NDISPATCHCODE
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = D.CCLIENTBOID
                WHERE D.DRECGIVDATE BETWEEN @p1 AND @p2 AND (COALESCE(TRIM(@p3), '') = '' OR D.CINOUTFLAG = TRIM(@p3))
                ORDER BY D.DRECGIVDATE, D.CINOUTFLAG, D.CCLIENTBOID", CurModUser.FirmNumber, vParam.DFROMDATE.Date, vParam.DTODATE.Date, vParam.CINOUTFLAG ?? string.Empty);
        }
    }
}
