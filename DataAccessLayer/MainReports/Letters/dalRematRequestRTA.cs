/*
 * Lists the current firm's verified remat requests entered in a date range, for request letters to
 * registrars. Each row adds the client, the holders, the ISIN and the registrar's name and
 * address.
 */
using System.Collections.Generic;
using System.Data;
using Model.MainReports.Letters;
using Model.User;

namespace DataAccessLayer.MainReports.Letters
{
    public class dalRematRequestRTA : dalBase
    {
        public dalRematRequestRTA(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Verified remat requests entered in the period with their ISIN's registrar, by client.
        /// </summary>
        public DataTable getRematRequestRTA(RematRequestRTAParam vRematRequestRTAParam)
        {
            List<object> values = new List<object> { CurModUser.FirmNumber };
            // The filter is built before the SQL is joined, so its parameters follow the firm
            // number in values.
            string filter = dalDematAccept.Filter(vRematRequestRTAParam, "D.DENTRYDATE", values);
            // Only status 'V' rows are read. Columns take the demat letter's names, with
            // DRFNUMBER1 holding the entry date. Holders on the request win over those in the
            // client master. Every join is LEFT, so a request with an unknown ISIN or registrar
            // still appears with blank registrar fields.
            return GetDataTable("tblRematRequestRTA", @"SELECT I.CRTACODE, T.CCONTACTPERSON, T.CRTANAME, T.CADDRESS1, T.CADDRESS2, T.CADDRESS3, T.CPINCODE, T.CCITY, T.CSTATE,
                    D.CISINCODE, I.CCOMPANYNAME, D.CRRFNUMBER AS CDRFNUMBER, D.NTOTALQUANTITY AS NQUANTITY, D.NNOOFCERTIFICATES, D.CCLIENTBOID, C.CCLIENTNAME,
                    D.DENTRYDATE AS DRFNUMBER1, COALESCE(D.CSECONDHOLDER, C.CSECONDHOLDERNAME) AS CSECONDHOLDERNAME,
                    COALESCE(D.CTHIRDHOLDER, C.CTHIRDHOLDERNAME) AS CTHIRDHOLDERNAME, D.CINTERNALDOCUMENTID
                FROM RematRequest D
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = D.NFIRMNUMBER AND C.CCLIENTBOID = D.CCLIENTBOID
                LEFT JOIN ISINMaster I ON I.CISINCODE = D.CISINCODE
                LEFT JOIN RTAMaster T ON T.CRTACODE = I.CRTACODE
                WHERE D.NFIRMNUMBER = @p0 AND D.CSTATUSFLAG = 'V'" + filter + " ORDER BY D.CCLIENTBOID, D.DENTRYDATE, D.CRRFNUMBER", values.ToArray());
        }
    }
}
