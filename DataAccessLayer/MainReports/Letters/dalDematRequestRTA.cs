/*
 * Gathers, for each verified demat request of the current firm, the covering-letter data for the
 * ISIN's registrar. This covers the registrar's contact and address, the company, quantity and
 * certificate count, and the client's holders, PAN numbers, address and bank details. The client
 * fields come from dalClientMaster.ClientSelect. The firm is @p0, and dalDematAccept.Filter
 * appends the period and client conditions.
 */
using System.Collections.Generic;
using System.Data;
using Model.MainReports.Letters;
using Model.User;

namespace DataAccessLayer.MainReports.Letters
{
    public class dalDematRequestRTA : dalBase
    {
        public dalDematRequestRTA(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Verified demat requests dispatched in the period (entered, when no dispatch date), by
        /// client, with the ISIN's registrar and the client's holders, address and bank;
        /// DRFNUMBER1 is the entry date as dd/MM/yyyy text.
        /// </summary>
        public DataTable getDematRequestRTA(DematRequestRTAParam vDematRequestRTAParam)
        {
            List<object> values = new List<object> { CurModUser.FirmNumber };
            // The period tests the dispatch date and uses the entry date only when the dispatch
            // date is NULL, so an undispatched request is picked by when it was entered.
            string filter = dalDematAccept.Filter(vDematRequestRTAParam, "COALESCE(D.DDISPATCHDATE, D.DENTRYDATE)", values);
            // REFNO takes the request's own reference and falls back to the DRN number when that
            // is NULL. LEFT JOINs keep a request whose client, ISIN or registrar row is missing,
            // with those columns NULL.
            return GetDataTable("tblDematRequestRTA", @"SELECT I.CRTACODE, T.CCONTACTPERSON, T.CRTANAME, T.CADDRESS1, T.CADDRESS2, T.CADDRESS3, T.CCITY, T.CPINCODE, T.CSTATE,
                    T.CDESIGNATION AS Cdesignation, D.CISINCODE, I.CCOMPANYNAME, D.CDRFNUMBER, D.NTOTALQUANTITY, D.NNOOFCERTIFICATES, D.CCLIENTBOID, C.CCLIENTNAME,
                    TO_CHAR(D.DENTRYDATE, 'DD/MM/YYYY') AS DRFNUMBER1, C.CSECONDHOLDERNAME, C.CTHIRDHOLDERNAME, COALESCE(D.CREFNO, D.CDRNNUMBER) AS REFNO,
                    D.CINTERNALDOCUMENTID, C.CCUSTOMERSTATUS AS Ccustomerstatus, C.CUSTOMERSUBSTATUS AS ccustomersubstatus, C.CITPANNUMBER AS Citpannumber,
                    C.CSHITPANNUMBER AS Cshitpannumber, C.CTHITPANNUMBER AS Cthitpannumber, C.CCLIENTADDRESS1 AS Cclientaddress1, C.CCLIENTADDRESS2 AS Cclientaddress2,
                    C.CCLIENTADDRESS3 AS Cclientaddress3, C.CCLIENTADDRESS4 AS Cclientaddress4, C.CCLIENTPINCODE AS Cclientpincode,
                    C.CCLIENTTELEPHONENO AS Cclienttelephoneno, C.CEMAILADDRESS AS Cemailaddress, C.CBANKNAME AS Cbankname, C.CBANKACCOUNTNUMBER AS Cbankaccountnumber,
                    C.CIFSCCODE AS cifsccode, C.CBANKMICRCODE AS Cbankmicrcode, D.DENTRYDATE AS Dentrydate, C.CLIENTDOB AS ddateofbirth
                FROM DematRequest D
                LEFT JOIN (" + dalClientMaster.ClientSelect + @") C ON C.NFIRMNUMBER = D.NFIRMNUMBER AND C.CCLIENTBOID = D.CCLIENTBOID
                LEFT JOIN ISINMaster I ON I.CISINCODE = D.CISINCODE
                LEFT JOIN RTAMaster T ON T.CRTACODE = I.CRTACODE
                WHERE D.NFIRMNUMBER = @p0 AND D.CSTATUSFLAG = 'V'" + filter + " ORDER BY D.CCLIENTBOID, D.DENTRYDATE, D.CDRFNUMBER", values.ToArray());
        }
    }
}
