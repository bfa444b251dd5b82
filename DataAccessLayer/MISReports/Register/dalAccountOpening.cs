using System;
using System.Data;
using Model.MISReports.Register;
using Model.User;

namespace DataAccessLayer.MISReports.Register
{
    public class dalAccountOpening : dalBase
    {
        public dalAccountOpening(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The charges billed to the clients opened in the period on their account-opening date
        /// that belong to no depository transaction (the opening charges), with the amount charged
        /// as NRATEAPPLIED.
        /// </summary>
        public DataTable getAccountOpening(modAccountOpeningChargesParam vParam)
        {
            return GetDataTable("AccountOpening", @"SELECT D.CCLIENTBOID, C.CCLIENTNAME, D.DTRANSACTIONDATE, D.NCHARGES AS NRATEAPPLIED,
                COALESCE((SELECT MAX(A.CNSDLDESCRIPTION) FROM AdditionalCharges A WHERE A.NFIRMNUMBER = D.NFIRMNUMBER AND A.CCLIENTBOID = D.CCLIENTBOID
                    AND A.DTRANSACTIONDATE = D.DTRANSACTIONDATE AND A.NFEESCODE = D.NFEESCODE AND A.CDELETED <> 'Y'),
                    " + MainReports.dalGlobalBill.FeeDescription("D.NFEESCODE") + @", '') AS CNSDLDESCRIPTION
                FROM BillDetail D
                JOIN BillMaster B ON B.NFIRMNUMBER = D.NFIRMNUMBER AND B.NBILLNUMBER = D.NBILLNUMBER
                JOIN ClientMaster C ON C.NFIRMNUMBER = D.NFIRMNUMBER AND C.CCLIENTBOID = D.CCLIENTBOID
                WHERE D.NFIRMNUMBER = @p0 AND C.DACCOUNTOPENINGDATE BETWEEN @p1 AND @p2 AND D.DTRANSACTIONDATE = C.DACCOUNTOPENINGDATE
                    AND D.NNSDLDPMTRANSACTIONNO IS NULL
                ORDER BY D.DTRANSACTIONDATE, D.CCLIENTBOID, D.NFEESCODE", CurModUser.FirmNumber, vParam.DFROMDATE.Date, vParam.DTODATE.Date);
        }
    }
}
