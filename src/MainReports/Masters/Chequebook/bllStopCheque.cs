/*
 * Reads stop cheque records from dalStopCheque and maps each row to modStopCheque.
 * getStopChequeDetails returns them zipped for screen use, and getStopChequeDetailsXtraReport
 * returns them as a plain list for report use. Both public methods share FillStopCheque, which
 * also writes a branch hit log entry for branch logins.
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
using Model.MainReports.Masters.Chequebook;
using DataAccessLayer.MainReports.Masters.Chequebook;


namespace BusinessLogicLayer.MainReports.Masters.Chequebook
{
	public sealed class bllStopCheque
	{
		private modUsers _modUsers;
		public modUsers CurModUser { get { return _modUsers; } set { _modUsers = value; } }

		public bllStopCheque(modUsers oUser)
		{
			CurModUser = oUser;
		}
		
		public modZipClass getStopChequeDetails(StopChequeParam vStopChequeParam)
		{

            List<modStopCheque> vmodStopCheque = new List<modStopCheque>();
            DataTable vDataTable = new dalStopCheque(CurModUser).getStopChequeDetails(vStopChequeParam);
            vDataTable.TableName = "tblStopChq";
            // An empty table leaves the initialised empty list, which is zipped if execution
            // reaches the return.
            if (vDataTable.Rows.Count > 0)
            {
                vmodStopCheque = FillStopCheque(vDataTable);
            }
            if (vDataTable != null && vDataTable.Rows.Count == 0)
                ExceptionFormating.SendMessage("Stop Cheque Details Does Not Exist.");
            return vmodStopCheque.ZipWithSerialization();
		}
        public List<modStopCheque> getStopChequeDetailsXtraReport(StopChequeParam vStopChequeParam)
        {
            DataTable vDataTable = new dalStopCheque(CurModUser).getStopChequeDetails(vStopChequeParam);
            vDataTable.TableName = "tblStopChq";
            List<modStopCheque> vList = null;
            // Here an empty result leaves the list null instead of empty.
            if (vDataTable == null || vDataTable.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record not found");
            else
                vList = FillStopCheque(vDataTable);

            return vList;
        }
        private List<modStopCheque> FillStopCheque(DataTable vDataTable)
		{
            List<modStopCheque> vmodStopCheque = null;
			// Returns null on an empty table, though both callers here only call it when rows
			// exist.
			if (vDataTable.Rows.Count == 0)
				return null;
         // Rows keep the order the data layer returns. Some column names differ from the property
         // names: NoofCheques feeds NTOTALCHEQUES as a 32-bit value, and cstatus feeds
         // CEXPORTSTATUS. CDISFORMAT maps "N" to "Old" and anything else to "New".
         vmodStopCheque = vDataTable.Rows.Cast<DataRow>().Select(dr => new modStopCheque
                        {
				            CBOOKTYPE = dr.GetString("BOOKTYPE"),
				            DSTOPDATE = dr.GetDateTime("DSTOPDATE"),
				            CCLIENTBOID = dr.GetString("CCLIENTBOID"),
				            CCLIENTNAME = dr.GetString("CCLIENTNAME"),
				            NSTARTCHEQUENO = dr.GetInt64("NSTARTCHEQUENO"),
				            NENDCHEQUENO = dr.GetInt64("NENDCHEQUENO"),
				            CREMARKS = dr.GetString("CREMARKS"),
				            COPERATOR = dr.GetString("COPERATOR"),
				            CDISFORMAT = dr.GetString("CDISFORMAT")=="N" ? "Old" : "New", 
                            NTOTALCHEQUES = dr.GetInt32("NoofCheques"),
				            CSERIALNOPFX = dr.GetString("CSERIALNOPFX"),
				            CDISSTATUS = dr.GetString ("cdisstatus"),
				            CREASONDESCRIPTION = dr.GetString ("creasondescription"),
				            CEXPORTSTATUS = dr.GetString ("cstatus"),
				            NDISINSTRUCTIONID = dr.GetInt64 ("ndisinstructionid")
				        }).ToList();

         if (CurModUser.IsBranchLogin)
         {
             // The message holds the method name, the list type and the count, one per line, under
             // the user's login name.
             string msg = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, vmodStopCheque.GetType().FullName, vmodStopCheque.Count);
             bllHelper.WriteBranchHitLog(CurModUser.LoginName, msg);
         }
			return vmodStopCheque;
		}			
	}
}
