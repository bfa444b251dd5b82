/*
 * Produces the pledge report: getPledgeData asks FillContainer for a ListContainer, FillContainer
 * adds the list built by getPledgeReport as its one collection, and the container is handed to
 * bllBase.ZipWithSerialization. That last step either returns the container as Data or writes a
 * zipped serialized file, depending on CYLEDOR.Global.IsBranch. getPledgeReport reads rows from
 * dalPledgeReport, reports a null or empty table through ExceptionFormating.SendException, and
 * writes a branch hit log for branch logins.
 */
using Model;
using Model.MISReports;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Text;
using System.Reflection;

namespace BusinessLogicLayer.MISReports
{
    public class bllPledgeReport : bllBase
    {
        private Model.User.modUsers pf;
        public Model.User.modUsers curModUser
        {
            get { return this.pf; }
            set { this.pf = value; }
        }

        public bllPledgeReport(Model.User.modUsers oUser)
        {
            this.curModUser = oUser;
        }


        #region Pledge Reports

        #region getPledgeReport

        public Model.Settings.modZipClass getPledgeData(modpledgeReport vmodpledgeReport)
        {
            Model.ListContainer vTarget = null;
            vTarget = FillContainer(vmodpledgeReport);
            // ZipWithSerialization is used, not ZipListContainer, so the container's Indexer is
            // not added before serialization.
            return bllBase.ZipWithSerialization(vTarget);
        }

        private ListContainer FillContainer(modpledgeReport vmodpledgeReport)
        {
            ListContainer vTarget = new ListContainer();
            vTarget.AddCollection(getPledgeReport(vmodpledgeReport));
            return vTarget;
        }

        private List<PledgeReport> getPledgeReport(modpledgeReport vpledgeReport)
        {
            DataAccessLayer.MISReports.dalPledgeReport dalInvo = new DataAccessLayer.MISReports.dalPledgeReport(this.curModUser);
            DataTable dt = dalInvo.getPledgeReport(vpledgeReport);
            if (dt == null || dt.Rows.Count == 0) Model.ExceptionFormating.SendException("Pledge Report Details Not Found");
            List<PledgeReport> vPledgeReport = new List<PledgeReport>();
            // Commas in the free-text fields (pledgor, ISIN, pledgee and pledgee DP names, pledgor
            // client name and status) are replaced one for one by spaces, so "A, B" becomes "A
            // B"; codes, IDs, order numbers and quantities are kept as read. TranDate stays a
            // string, while the execution and closure dates are read as nullable DateTime values.
            vPledgeReport = dt.Rows.Cast<DataRow>().Select(dr => new PledgeReport
            {
                TranDate = dr.GetString("TRANDATE"),
                PledgorDPID = dr.GetString("PLEDGORDPID"),
                PledgorID = dr.GetString("PLEDGORID"),
                PledgorName = dr.GetString("PLEDGORNAME").Replace(',', ' '),
                OrderNO = dr.GetString("ORDERNO"),
                ISINCode = dr.GetString("ISINCODE"),
                ISINName = dr.GetString("ISINNAME").Replace(',', ' '),
                PledgeeDP = dr.GetString("PLEDGEEDP"),
                PledgeeID = dr.GetString("PLEDGEEID"),
                PledgeeName = dr.GetString("PLEDGEENAME").Replace(',', ' '),
                Qty = dr.GetDouble("QTY"),
                CLosedQty = dr.GetDouble("CLOSEDQTY"),
                INvokedQty = dr.GetDouble("INVOKEDQTY"),
                CurrQty = dr.GetDouble("CURRQTY"),
                Status = dr.GetString("STATUS").Replace(',', ' '),
                Dexecutiondate = dr.GetNullableDateTime("Dexecutiondate"),
                Dclosuredate = dr.GetNullableDateTime("Dclosuredate"),
                Pledgeedpname = dr.GetString("PLEDGEEDPNAME").Replace(',', ' '),
                PLEDGORCLIENTNAME = dr.GetString("PLEDGORCLIENTNAME").Replace(',', ' '),
            }).ToList();

            if (this.curModUser.IsBranchLogin)
            {

                // The log text is the method name getPledgeReport, the list type's full name and
                // the row count, one per line.
                string CommandDetails = string.Format("{1}{0}{2}{0}{3}",
                                                            Environment.NewLine,
                                                            MethodBase.GetCurrentMethod().Name,
                                                            vPledgeReport.GetType().FullName,
                                                            vPledgeReport.Count);
                bllHelper.WriteBranchHitLog(this.curModUser.LoginName, CommandDetails);
            }
            return vPledgeReport;
        }
        #endregion

        #endregion

       
    }
}
