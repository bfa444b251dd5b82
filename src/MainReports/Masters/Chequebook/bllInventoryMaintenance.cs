/*
 * Produces cheque inventory maintenance summaries and their zoom details from
 * dalInventoryMaintenance. They are returned zipped for screen use or in a keyed dictionary for
 * report use. Summary rows go through FillInventoryMaintenance, which numbers them through
 * ApplyIndex, and zoom rows go through FillInventoryMaintenanceZoom, which copes with missing
 * columns. ApplyIndex keeps its counters in instance fields, so the numbering depends on the row
 * order and on earlier calls made on the same instance. Each fill method writes a branch hit log
 * entry when the user is a branch login.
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
	public sealed class bllInventoryMaintenance
	{
		private modUsers _modUsers;
		public modUsers CurModUser { get { return _modUsers; } set { _modUsers = value; } }

		public bllInventoryMaintenance(modUsers oUser)
		{
			CurModUser = oUser;
		}
		/// <summary>
		/// _CurrentIndex is the next number to hand out, while _OldBOID and _OldIndex remember the
		/// last key seen and the number it got. The two counters rise together, so _OldIndex always
		/// trails _CurrentIndex by one.
		/// </summary>
		private int _CurrentIndex = 1;
		private string _OldBOID;
		private int _OldIndex;

        public modZipClass getInventoryMaintenance(InventoryMaintenanceParam vInventoryMaintenanceParam)
        {
            List<modInventoryMaintenance> vmodInventoryMaintenance = new List<modInventoryMaintenance>();
            DataTable vDataTable = new dalInventoryMaintenance(CurModUser).getInventoryMaintenance(vInventoryMaintenanceParam);
            vDataTable.TableName = "tblInvntMntnc";
            // With no rows the list stays empty rather than null, so if execution reaches the
            // return, an empty list is zipped.
            if (vDataTable.Rows.Count > 0)
            {
                vmodInventoryMaintenance = FillInventoryMaintenance(vDataTable);
            }
            if (vDataTable != null && vDataTable.Rows.Count == 0)
                ExceptionFormating.SendMessage("Cheque Inventory Maintenance Details Does Not Exist.");
            return vmodInventoryMaintenance.ZipWithSerialization();
        }

		public modZipClass getInventoryMaintenanceZoom(InventoryMaintenanceParam vInventoryMaintenanceParam)
		{

            List<modInventoryMaintenanceZoom> vmodInventoryMaintenanceZoom = new List<modInventoryMaintenanceZoom>();
            DataTable vDataTable = new dalInventoryMaintenance(CurModUser).getInventoryMaintenanceZoom(vInventoryMaintenanceParam);
            vDataTable.TableName = "tblInvntMntncZm";
            // Same shape as the summary method: an empty table leaves an empty list to be zipped.
            if (vDataTable.Rows.Count > 0)
            {
                vmodInventoryMaintenanceZoom = FillInventoryMaintenanceZoom(vDataTable);
            }
            if (vDataTable != null && vDataTable.Rows.Count == 0)
                ExceptionFormating.SendMessage("Cheque Inventory Maintenance Zoom Details Does Not Exist.");
            return vmodInventoryMaintenanceZoom.ZipWithSerialization();

		}

        public Dictionary<string, object> getInventoryMaintenanceXtraReport(InventoryMaintenanceParam vInventoryMaintenanceParam)
        {
            Dictionary<string, object> ret = new Dictionary<string, object>();
            List<modInventoryMaintenance> vmodInventoryMaintenance = new List<modInventoryMaintenance>();
            DataTable vDataTable = new dalInventoryMaintenance(CurModUser).getInventoryMaintenance(vInventoryMaintenanceParam);
            vDataTable.TableName = "tblInventoryMaintenance";
            if (vDataTable != null && vDataTable.Rows.Count > 0)
            {
                vmodInventoryMaintenance = FillInventoryMaintenance(vDataTable);
            }
            
            // The check is made on the mapped list instead of the table. The list, empty or not,
            // is then stored under the "InventoryMaintenance" key.
            if (vmodInventoryMaintenance == null || vmodInventoryMaintenance.Count==0)
                ExceptionFormating.SendMessage("Record not found");

            ret.Add("InventoryMaintenance", vmodInventoryMaintenance);
            return ret;
        }


		/// <summary>
		/// Gives consecutive rows with the same key the same number and gives a new key the next
		/// number. From a fresh instance, keys A, A, B, A return 1, 1, 2, 3, because only the last
		/// key is remembered, not every key seen.
		/// </summary>
		private int ApplyIndex(string currentBOID)
		{
			if (currentBOID == _OldBOID)
				return _OldIndex;
			_OldBOID = currentBOID;
			int index;
			_OldIndex++;
			index = _CurrentIndex;
			_CurrentIndex++;
			return index;

		}
		private List<modInventoryMaintenance> FillInventoryMaintenance(DataTable vDataTable)
        {           
            List<modInventoryMaintenance> vmodInventoryMaintenance = null;
			if (vDataTable.Rows.Count == 0)
				return null;

			// The inward date is read once as a string to serve as the grouping key for NINDEX,
			// and again as a DateTime for display.
			vmodInventoryMaintenance = vDataTable.Rows.Cast<DataRow>().Select(dr => new modInventoryMaintenance
                        {
				            NINDEX = ApplyIndex(dr.GetString("DINWARDDATE")),
				            DINWARDDATE = dr.GetDateTime("DINWARDDATE"),
				            NTIN = dr.GetInt64("TOTALINWARD"),
				            NTOUT = dr.GetInt64("TOTALOUTWARD"),
				            NBALANCE = dr.GetInt64("BALANCE"),
				            NOPENING = dr.GetInt64("OPENING")
				        }).ToList();

             if (CurModUser.IsBranchLogin)
             {
                 // The log message holds the method name, the list type and the row count on
                 // separate lines.
                 string msg = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, vmodInventoryMaintenance.GetType().FullName, vmodInventoryMaintenance.Count);
                 bllHelper.WriteBranchHitLog(CurModUser.LoginName, msg);
             }

			return vmodInventoryMaintenance;
		}


		private List<modInventoryMaintenanceZoom> FillInventoryMaintenanceZoom(DataTable vDataTable)
		{
            List<modInventoryMaintenanceZoom> vmodInventoryMaintenanceZoom = null;
            if (vDataTable.Rows.Count == 0)
                return null;

            // Each field is read only if its column exists in the table. A missing text column
            // gives "" and a missing numeric column gives 0. CDISFORMAT gives "" when absent,
            // "Old" for "N" and "New" otherwise.
            vmodInventoryMaintenanceZoom = vDataTable.Rows.Cast<DataRow>().Select(dr => new modInventoryMaintenanceZoom
                        {
                            CCLIENTBOID = vDataTable.Columns.Contains("CCLIENTBOID")?dr.GetString("CCLIENTBOID"): "",
				            CCLIENTNAME = vDataTable.Columns.Contains("CCLIENTNAME")?dr.GetString("CCLIENTNAME") : "",
                            NBOOKNUMBER = vDataTable.Columns.Contains("NBOOKNUMBER") ? dr.GetInt64("NBOOKNUMBER") : 0,
                            NSTARTCHEQUENO = vDataTable.Columns.Contains("NSTARTCHEQUENO") ? dr.GetInt64("NSTARTCHEQUENO") : 0,
                            NENDCHEQNO = vDataTable.Columns.Contains("NENDCHEQNO") ? dr.GetInt64("NENDCHEQNO") : 0,
                            NTOTALCHEQUES = vDataTable.Columns.Contains("NTOTALCHEQUES") ? dr.GetInt64("NTOTALCHEQUES") : 0,
				            CSLIPBOOKTAG = vDataTable.Columns.Contains("CSLIPBOOKTAG")?dr.GetString("CSLIPBOOKTAG") : "",
				            CALLOTED = vDataTable.Columns.Contains ("CALLOTED")?dr.GetString("CALLOTED") : "",
				            CSERIALNOPFX = vDataTable.Columns.Contains ("cserialnopfx")?dr.GetString("cserialnopfx") : "",
				            CDISFORMAT = vDataTable.Columns.Contains ("cdisformat") ? dr.GetString("cdisformat")=="N"?"Old":"New" : ""
                        }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                string msg = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, vmodInventoryMaintenanceZoom.GetType().FullName, vmodInventoryMaintenanceZoom.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, msg);
            }

			return vmodInventoryMaintenanceZoom;
		}		
	}
}
