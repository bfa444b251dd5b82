/*
 * Reads pending slips from dalSlipPending and maps them, sorted by slip number, to modSlipPending.
 * getSlipPendingDetails puts the list into a ListContainer. When the parameter asks for zoom data,
 * it uses the first pending slip to build a SlipReconciliationParam and adds the result of
 * bllSlipReconciliation.getSlipReconciliationZoomList as a second entry. getSlipPendingZoomDetails
 * returns only the zipped list. Both rely on FillSlipPending, which also writes the branch hit
 * log.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Model;
using System.Reflection;
using Serialization;
using Model.Settings;
using Model.User;
using Model.Transactions;
using DataAccessLayer.Transactions;
using Model.MainReports.SlipReconciliation;
using DataAccessLayer.MainReports.SlipReconciliation;
using BusinessLogicLayer.Transactions;

namespace BusinessLogicLayer.MainReports.SlipReconciliation
{
    public sealed class bllSlipPending
    {
        private modUsers _modUsers;
        public modUsers CurModUser { get { return _modUsers; } set { _modUsers = value; } }

        public bllSlipPending(modUsers oUser)
        {
            CurModUser = oUser;
        }

        public modZipClass getSlipPendingDetails(SlipPendingParam vSlipPendingParam)
        {
            // The container order is fixed: the pending list is added first, and the
            // reconciliation zoom list, if requested, second.
            ListContainer vContainer = new ListContainer();
            List<modSlipPending> vmodSlipPending = null;
            DataTable vDataTable = new dalSlipPending(CurModUser).getSlipPendingDetails(vSlipPendingParam);

            if (vDataTable == null)
                ExceptionFormating.SendMessage("Details for Slip Pending Details not found");

            if (vDataTable.Rows.Count == 0)
                ExceptionFormating.SendMessage("Details for Slip Pending Details not found");
            else
            {
                vmodSlipPending = FillSlipPending(vDataTable);
                vContainer.Add(vmodSlipPending);

                // The zoom lookup always takes index 0, which after the sort in FillSlipPending is
                // the slip with the lowest number; slips 120, 45, 300 give 45. Branch code, slip
                // number as text, execution date, book tag and the IT value are copied from that
                // slip.
                if (vSlipPendingParam.IsRetriveZoom)
                {
                    SlipReconciliationParam oSlipReconciliationParam = new SlipReconciliationParam()
                    {
                        BranchCode = vmodSlipPending[0].cBRCODE,
                        cSerialNo = Convert.ToString(vmodSlipPending[0].nSLIPNO),
                        dExecutionDate = Convert.ToDateTime(vmodSlipPending[0].dEXECDATE),
                        cSlipBookTag = vmodSlipPending[0].cSLIPBOOKTAG,
                        cIT = vmodSlipPending[0].cIT
                    };
                    // The same user is passed on so the reconciliation layer works under the
                    // caller's login.
                    List<modSlipBookBranch> vmodSlipBookBranch = new bllSlipReconciliation(CurModUser).getSlipReconciliationZoomList(oSlipReconciliationParam);
                    vContainer.Add(vmodSlipBookBranch);
                }
            }
            return vContainer.ZipWithSerialization();
        }

        public modZipClass getSlipPendingZoomDetails(SlipPendingParam vSlipPendingParam)
        {
                List<modSlipPending> vmodSlipPending = null;
                DataTable vDataTable = new dalSlipPending(CurModUser).getSlipPendingDetails(vSlipPendingParam);

                if (vDataTable == null)
                    ExceptionFormating.SendMessage("Details for Slip Pending Details not found");

                // With no rows the list stays null, so a null list is what gets zipped if
                // execution continues.
                if (vDataTable.Rows.Count == 0)
                    ExceptionFormating.SendMessage("Details for Slip Pending Details not found");
                else
                {
                    vmodSlipPending = FillSlipPending(vDataTable);
                }
                return vmodSlipPending.ZipWithSerialization();           
        }

        private List<modSlipPending> FillSlipPending(DataTable vDataTable)
        {
            List<modSlipPending> vmodSlipPending = null;            
            if (vDataTable.Rows.Count == 0)
                return null;

            // Rows are ordered by nSLIPNO in ascending order, and that order is what makes the
            // first element the lowest slip number used by the zoom lookup.
            vmodSlipPending = vDataTable.Rows.Cast<DataRow>().Select(dr => new modSlipPending
                      {
                          nSLIPNO = dr.GetInt64("SLIPNO"),
                          cIT = dr.GetString("IT"),
                          cBRCODE = dr.GetString("BRCODE"),
                          cMODE = dr.GetString("CMODE"),
                          dEXECDATE = dr.GetNullableDateTime("EXECDATE"),
                          cBOID = dr.GetString("BOID"),
                          cBONAME = dr.GetString("BONAME"),
                          nNOOFDAYS = dr.GetInt32("NOOFDAYS"),
                          cSLIPBOOKTAG = dr.GetString("SLIPBOOKTAG")
                      }).OrderBy(x => x.nSLIPNO).ToList();
           
            if (CurModUser.IsBranchLogin)
            {
                // The logged method name is FillSlipPending for both public methods, since the
                // name is taken inside this method.
                string msg = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, vmodSlipPending.GetType().FullName, vmodSlipPending.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, msg);
            }
            return vmodSlipPending;
        }
    }
}
