using System.Collections.Generic;
using System.Data;
using Model.MainReports.Letters;
using Model.User;

namespace DataAccessLayer.MainReports.Letters
{
    public class dalDematRejectionRTA : dalBase
    {
        public dalDematRejectionRTA(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Demat requests the registrar rejected (in part or whole) in the period, by client, with
        /// the registrar's address: the DRN is the depository transaction, the rejected quantity
        /// the quantity and the reason the error description.
        /// </summary>
        public DataTable getDematRejectionRTA(DematRejectionRTAParam vDematRejectionRTAParam)
        {
            List<object> values = new List<object> { CurModUser.FirmNumber };
            string filter = dalDematAccept.Filter(vDematRejectionRTAParam, "D.DREJECTIONDATE", values);
            return GetDataTable("tblDematRejectionRTA", @"SELECT D.CCLIENTBOID, D.CDRNNUMBER AS NNSDLDPMTRANSACTIONNO, D.NTRANSACTION AS NSERIALNO, D.CISINCODE,
                    D.NREJECTEDQUANTITY AS NQUANTITY, D.DREJECTIONDATE AS DTRANSACTIONDATE, C.CDPINTERNALREFERENCENO, C.CCLIENTNAME, C.CCLIENTSTATUS,
                    T.CRTANAME, T.CADDRESS1, T.CADDRESS2, T.CADDRESS3, T.CCITY, T.CSTATE, T.CPINCODE, I.CISINSHORTNAME, S.CCUSTOMERSTATUS, D.NFIRMNUMBER,
                    COALESCE(D.CREJECTIONREASON, D.CREMARKS) AS CERRORDESCRIPTION, I.CRTACODE
                FROM DematRequest D
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = D.NFIRMNUMBER AND C.CCLIENTBOID = D.CCLIENTBOID
                LEFT JOIN CustomerStatusMaster S ON S.NCUSTOMERSTATUSCODE = C.NCUSTOMERSTATUSCODE
                LEFT JOIN ISINMaster I ON I.CISINCODE = D.CISINCODE
                LEFT JOIN RTAMaster T ON T.CRTACODE = I.CRTACODE
                WHERE D.NFIRMNUMBER = @p0 AND D.DREJECTIONDATE IS NOT NULL" + filter + " ORDER BY D.CCLIENTBOID, D.DREJECTIONDATE, D.CDRFNUMBER", values.ToArray());
        }
    }
}
