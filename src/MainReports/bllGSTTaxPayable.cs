/*
 * Builds the GST tax payable report as a keyed ListContainer holding three lists, then serializes
 * it into a modZipClass. Rows from dalGSTTaxPayable are mapped into a detail list. A summary
 * grouped by GST number and service state totals the bill and tax values of rows with a positive
 * taxable amount. An IGST summary, also grouped by corporate service state, covers rows with a
 * positive IGST value. Branch logins also write each list's count to the branch hit log.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using DataAccessLayer.MainReports;
using Model.MainReports;
using Model.User;
using System.Reflection;
using Model.Settings;
using System.Text;


namespace BusinessLogicLayer.MainReports
{
    public class bllGSTTaxPayable
    {
        /// <summary>
        /// Public constructor.
        /// </summary>
        public bllGSTTaxPayable(Model.User.modUsers oUser)
        {
            this.CurrUser = oUser;
        }
        /// <summary>
        /// Set only by the constructor. It supplies the user passed to the data layer, and its
        /// IsBranchLogin decides whether the hit log is written.
        /// </summary>
        private Model.User.modUsers CurrUser { get; set; }
        public Model.Settings.modZipClass getGSTTaxPayableDetails(Model.MainReports.modGSTTaxPayableParam vmodGSTTaxPayableParam)
        {
            // AllowIndexing is set before any list is added. Each list is stored under a string
            // key: DetailsList, SummaryList or IGSTSummaryList.
            Model.ListContainer lstGSTTaxPayableRptResult = new Model.ListContainer
            {
                AllowIndexing = true
            };
            DataTable tbGSTTaxPayableDtls = new dalGSTTaxPayable(CurrUser).getGSTTaxPayableDetails(vmodGSTTaxPayableParam);

            // A null table and a table with no rows are handled alike: both pass the same message
            // to SendMessage.
            if (tbGSTTaxPayableDtls == null || tbGSTTaxPayableDtls.Rows.Count == 0)
                Model.ExceptionFormating.SendMessage("Records not found.");

            // Column names are read as the query spells them, mixed case included. Dates and
            // amounts use the nullable readers, so a missing value stays null instead of becoming
            // zero.
            List<Model.MainReports.modGSTTaxPayable> lstGSTTaxPayableDetails = tbGSTTaxPayableDtls.Rows
                .Cast<DataRow>()
                .Select(dr => new Model.MainReports.modGSTTaxPayable
                {
                    CCLIENTBOID = dr.GetString("Cclientboid"),
                    CCLIENTNAME = dr.GetString("Cclientname"),
                    CGSTNUMBER = dr.GetString("CGSTNUMBER"),
                    CCLBRSERVICESTATE = dr.GetString("Cclbrservicestate"),
                    NGSTINVOICENUMBER = dr.GetString("Ngstinvoicenumber"),
                    CCLIENTGSTNUMBER = dr.GetString("cclientgstno"),
                    DSTARTTRANSACTIONDATE = dr.GetNullableDateTime("Dstarttransactiondate"),
                    DENDTRANSACTIONDATE = dr.GetNullableDateTime("Dendtransactiondate"),
                    NTAXABLEAMT = dr.GetNullableDouble("Ntaxableamt", 2),
                    NNONTAXABLEAMT = dr.GetNullableDouble("Nnontaxableamt", 2),
                    NBILLVALUE = dr.GetNullableDouble("Nbillvalue", 2),
                    NCGSTPERCENT = dr.GetNullableDouble("Ncgstpercent", 2),
                    NSGSTPERCENT =dr.GetNullableDouble("Nsgstpercent", 2),
                    NUGSTPERCENT = dr.GetNullableDouble("Nugstpercent", 2),
                    NIGSTPERCENT = dr.GetNullableDouble("Nigstpercent", 2),
                    NCGSTVALUE = dr.GetNullableDouble("NCGSTVALUE", 2),
                    NSGSTVALUE = dr.GetNullableDouble("NSGSTVALUE", 2),
                    NIGSTVALUE = dr.GetNullableDouble("NIGSTVALUE", 2),
                    NUGSTVALUE = dr.GetNullableDouble("NUGSTVALUE", 2),
                    CCORPERSERVICESTATE = dr.GetString("CCORPERSERVICESTATE"),
                    CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                    CITPANNUMBER = dr.GetString("CITPANNUMBER")
                })
            .ToList();

            lstGSTTaxPayableRptResult.Add("DetailsList", lstGSTTaxPayableDetails);

            // This typed null gives each conditional below a double? branch. A group total of
            // exactly 0 is stored as null, not as 0.0.
            double? nulldouble = null;
            List<Model.MainReports.modGSTTaxPayable> lstGSTTaxPayableSummary = new List<Model.MainReports.modGSTTaxPayable>();

            // Rows with a null NTAXABLEAMT, or one that is not above zero, are left out, because a
            // lifted comparison with null is false. Enumerable.Sum over double? skips nulls, so a
            // group whose values are all null totals 0 and is shown as null. For example,
            // NCGSTVALUE values of 10.126 and 5.2 in one group sum to 15.326, which rounds to
            // 15.33.
            lstGSTTaxPayableSummary = lstGSTTaxPayableDetails.Where(m=> m.NTAXABLEAMT > 0)
                .GroupBy(m => new { m.CGSTNUMBER, m.CCLBRSERVICESTATE })
                .Select(g => new Model.MainReports.modGSTTaxPayable
                {
                    CGSTNUMBER = g.Key.CGSTNUMBER,
                    CCLBRSERVICESTATE = g.Key.CCLBRSERVICESTATE,
                    NBILLVALUE = g.Sum(x => x.NBILLVALUE) == 0 ? nulldouble : Math.Round(Convert.ToDouble(g.Sum(x => x.NBILLVALUE)), 2),
                    NCGSTVALUE = g.Sum(x => x.NCGSTVALUE) == 0 ? nulldouble : Math.Round(Convert.ToDouble(g.Sum(x => x.NCGSTVALUE)), 2),
                    NSGSTVALUE = g.Sum(x => x.NSGSTVALUE) == 0 ? nulldouble : Math.Round(Convert.ToDouble(g.Sum(x => x.NSGSTVALUE)), 2),
                    NIGSTVALUE = g.Sum(x => x.NIGSTVALUE) == 0 ? nulldouble : Math.Round(Convert.ToDouble(g.Sum(x => x.NIGSTVALUE)), 2),
                    NUGSTVALUE = g.Sum(x => x.NUGSTVALUE) == 0 ? nulldouble : Math.Round(Convert.ToDouble(g.Sum(x => x.NUGSTVALUE)), 2),
                })
                .ToList();

            lstGSTTaxPayableRptResult.Add("SummaryList", lstGSTTaxPayableSummary);
            lstGSTTaxPayableRptResult.Add("SummaryList", lstGSTTaxPayableSummary);

            // A row enters only when NIGSTVALUE is positive, which excludes nulls. Adding
            // CCORPERSERVICESTATE to the key splits one GST number and service state into one row
            // per corporate service state. NIGSTPERCENT takes the group's largest percentage
            // instead of a sum, since a rate does not add across bills.
            List<Model.MainReports.modGSTTaxPayable> lstGSTTaxPayableIGSTSummary = lstGSTTaxPayableDetails.Where(m => m.NIGSTVALUE > 0)
                .GroupBy(m => new { m.CGSTNUMBER, m.CCLBRSERVICESTATE, m.CCORPERSERVICESTATE })
                .Select(g => new Model.MainReports.modGSTTaxPayable
                {
                    CGSTNUMBER = g.Key.CGSTNUMBER,
                    CCLBRSERVICESTATE = g.Key.CCLBRSERVICESTATE,
                    CCORPERSERVICESTATE = g.Key.CCORPERSERVICESTATE,
                    NBILLVALUE = g.Sum(x => x.NBILLVALUE) == 0 ? nulldouble : Math.Round(Convert.ToDouble(g.Sum(x => x.NBILLVALUE)), 2),
                    NIGSTVALUE = g.Sum(x => x.NIGSTVALUE) == 0 ? nulldouble : Math.Round(Convert.ToDouble(g.Sum(x => x.NIGSTVALUE)), 2),
                    NIGSTPERCENT = g.Max(x => x.NIGSTPERCENT) == 0 ? nulldouble : Math.Round(Convert.ToDouble(g.Max(x => x.NIGSTPERCENT)), 2)
                })
                .ToList();

            lstGSTTaxPayableRptResult.Add("IGSTSummaryList", lstGSTTaxPayableIGSTSummary);

            if (CurrUser.IsBranchLogin)
            {
                // The entry holds three blocks of method name, list type name and count, for the
                // detail, summary and IGST summary lists in that order. The first two blocks end
                // with a newline and the last does not, so the entry has no trailing line break.
                string strCSV = String.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstGSTTaxPayableDetails.GetType().FullName, lstGSTTaxPayableDetails.Count);
                strCSV += string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstGSTTaxPayableSummary.GetType().FullName, lstGSTTaxPayableSummary.Count);
                strCSV += string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstGSTTaxPayableIGSTSummary.GetType().FullName, lstGSTTaxPayableIGSTSummary.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, strCSV);
            }
            
            return Serialization.Server.Serialize(lstGSTTaxPayableRptResult);
        }
    }
}
