/*
 * Supplies the account-opening letter: the distinct opening dates for a picker, the clients of one
 * letter run with their fee-plan history and POA links, and the slip books issued to them.
 * ClientFilter builds a WHERE clause on alias C together with its parameter list. Each query that
 * uses it joins ClientMaster as C and passes that same list, so every table covers the same
 * clients.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model.MainReports.Letters;
using Model.User;

namespace DataAccessLayer.MainReports.Letters
{
    public class dalAccountOpening : dalBase
    {
        public dalAccountOpening(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The account-opening dates of the firm's clients, latest first.
        /// </summary>
        public DataTable getAccountDateList()
        {
            // DISTINCT with the descending sort gives each opening date once, latest first.
            // Clients with no opening date are left out.
            return GetDataTable("AccountDate", @"SELECT DISTINCT DACCOUNTOPENINGDATE AS AccountDate FROM ClientMaster
                WHERE NFIRMNUMBER = @p0 AND DACCOUNTOPENINGDATE IS NOT NULL ORDER BY 1 DESC", CurModUser.FirmNumber);
        }

        /// <summary>
        /// The clients of the letter (ClientMaster), their fee-code history (FeesClientDetails: the
        /// current plan dated 31/12/9999) and their POA links by holder (POAdetails). OnlyClientMaster
        /// leaves the fee and POA tables empty.
        /// </summary>
        public DataSet ClientMaster(AccountOpeningParam vAccountOpeningParam, bool OnlyClientMaster)
        {
            List<object> values = new List<object>();
            string clients = ClientFilter(vAccountOpeningParam, values);
            // One array is built once and passed to all three queries, so the client set cannot
            // differ between the tables.
            object[] args = values.ToArray();
            DataSet dataSet = new DataSet();
            dataSet.Tables.Add(GetDataTable("ClientMaster", dalClientMaster.ClientSelect + " WHERE " + clients + " ORDER BY C.CCLIENTBOID", args));
            // With OnlyClientMaster set, the other two tables are added empty, without columns, so
            // callers still find all three table names.
            if (OnlyClientMaster)
            {
                dataSet.Tables.Add(new DataTable("FeesClientDetails"));
                dataSet.Tables.Add(new DataTable("POAdetails"));
                return dataSet;
            }
            // The LEFT JOIN keeps clients that have no fee rows. They get a single row dated
            // 9999-12-31 with an empty code and description. A fee row with a null DTODATE also
            // shows 9999-12-31. Sorting by DFROMDATE lists each client's plans in start order.
            dataSet.Tables.Add(GetDataTable("FeesClientDetails", @"SELECT C.CCLIENTBOID, COALESCE(F.DTODATE, DATE '9999-12-31') AS DTODATE,
                COALESCE(F.CFEESMAINCODE, '') AS CFEESMAINCODE, COALESCE(M.CFEESMAINDESCRIPTION, '') AS CFEESMAINDESCRIPTION
                FROM ClientMaster C LEFT JOIN FeesClientDetails F ON F.CCLIENTBOID = C.CCLIENTBOID
                LEFT JOIN FeesCodeMaster M ON M.CFEESMAINCODE = F.CFEESMAINCODE
                WHERE " + clients + " ORDER BY C.CCLIENTBOID, F.DFROMDATE", args));
            // Holder flag F maps to First and S to Second; any other value, null included, reads
            // as Third Holder. Rows flagged 'D' are left out, and a null flag counts as 'A'. The
            // inner joins drop links whose POA or client is missing.
            dataSet.Tables.Add(GetDataTable("POAdetails", @"SELECT P.CCLIENTBOID,
                CASE P.CHOLDERFLAG WHEN 'F' THEN 'First Holder' WHEN 'S' THEN 'Second Holder' ELSE 'Third Holder' END AS HOLDERFLAG,
                P.CPOAID, M.CPOANAME, P.CPOATYPE AS POATYPE, M.CSIGNTYPE, S.CDPSTATUSDESCRIPTION AS CPOASTATUS, M.NMINNOOFSIGN
                FROM POADetails P JOIN POAMaster M ON M.CPOAID = P.CPOAID
                LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = M.CDPSTATUS
                JOIN ClientMaster C ON C.CCLIENTBOID = P.CCLIENTBOID
                WHERE COALESCE(P.CADDDELFLAG, 'A') <> 'D' AND " + clients + " ORDER BY P.CCLIENTBOID, P.CHOLDERFLAG, P.DCREATIONDATE, P.CPOAID", args));
            return dataSet;
        }

        /// <summary>
        /// The slip books issued to the clients of the letter, in issue order.
        /// </summary>
        public DataTable getSlipBookNo(AccountOpeningParam vAccountOpeningParam)
        {
            List<object> values = new List<object>();
            string clients = ClientFilter(vAccountOpeningParam, values);
            // Rows are sorted by issue date and then book number, not by client.
            return GetDataTable("tblSlipBook", @"SELECT I.CCLIENTBOID, I.NBOOKNUMBER, I.NSTARTCHEQUENO, I.NENDCHEQUENO, I.NTOTALCHEQUES
                FROM SlipBookIssue I JOIN ClientMaster C ON C.CCLIENTBOID = I.CCLIENTBOID AND C.NFIRMNUMBER = I.NFIRMNUMBER
                WHERE " + clients + " ORDER BY I.DISSUEDON, I.NBOOKNUMBER", values.ToArray());
        }

        /// <summary>
        /// The clients (C) of the request: the quoted BOID list UDSClients, or the clients opened in
        /// the period within the client and branch range.
        /// </summary>
        private string ClientFilter(AccountOpeningParam vParam, List<object> values)
        {
            // The firm always takes @p0. Later values take @p plus their index in the list, so the
            // placeholders stay in step with the array.
            values.Add(CurModUser.FirmNumber);
            string filter = "C.NFIRMNUMBER = @p0";
            if (!string.IsNullOrWhiteSpace(vParam.UDSClients))
            {
                // Example: "'1201', '1202'" becomes the array {"1201", "1202"}, passed as the
                // single parameter @p1 and matched with ANY. When a list is given, the date,
                // client and branch filters below are ignored.
                values.Add(vParam.UDSClients.Split(',').Select(b => b.Trim().Trim('\'')).ToArray());
                return filter + " AND C.CCLIENTBOID = ANY(@p1)";
            }
            // DateTime.MinValue means no bound. .Date drops the time part so the bound compares by
            // calendar day.
            if (vParam.FromDate != DateTime.MinValue)
            {
                values.Add(vParam.FromDate.Date);
                filter += " AND C.DACCOUNTOPENINGDATE >= @p" + (values.Count - 1);
            }
            if (vParam.ToDate != DateTime.MinValue)
            {
                values.Add(vParam.ToDate.Date);
                filter += " AND C.DACCOUNTOPENINGDATE <= @p" + (values.Count - 1);
            }
            if (!string.IsNullOrWhiteSpace(vParam.FromClientCode))
            {
                values.Add(vParam.FromClientCode.Trim());
                filter += " AND C.CCLIENTBOID >= @p" + (values.Count - 1);
            }
            if (!string.IsNullOrWhiteSpace(vParam.ToClientCode))
            {
                values.Add(vParam.ToClientCode.Trim());
                filter += " AND C.CCLIENTBOID <= @p" + (values.Count - 1);
            }
            if (!string.IsNullOrWhiteSpace(vParam.BranchCode))
            {
                values.Add(vParam.BranchCode.Trim());
                filter += " AND C.CBRANCHCODE = @p" + (values.Count - 1);
            }
            return filter;
        }
    }
}
