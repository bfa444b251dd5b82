/*
 * Builds cheque book inventory lists from dalInventoryControl for a given form type.
 * getInventoryControlDetails returns them zipped for screen use, and getInventoryControlXtraReport
 * returns them as a plain list for report use. Both public methods call the data layer with the
 * constructor's user and pass the table to FillInventoryControl. That method maps the rows, sorts
 * them by book number and logs branch hits.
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
	public sealed class bllInventoryControl 
	{
		private modUsers _modUsers;
		public modUsers CurModUser { get { return _modUsers; } set { _modUsers = value; } }

		public bllInventoryControl(modUsers oUser)
		{
			CurModUser = oUser;
		}

		public modZipClass getInventoryControlDetails(FormType vFormType)
		{
			
			DataTable vDataTable = null;

			vDataTable = new dalInventoryControl(CurModUser).getInventoryControlDetails(vFormType);
			vDataTable.TableName = "tblInvntCntl";
			// The text sent depends on the form type: the pending summary type gets "Inventory
			// Control", and every other type gets the details-not-found text.
			if (vDataTable == null || vDataTable.Rows.Count == 0)
                ExceptionFormating.SendException(vFormType==FormType.CPS_CHQ_BOOK_PENDING_SUMMARY ?"Inventory Control":"Cheque Book Pending Summary Details Not Found.");
			

			return FillInventoryControl(vDataTable).ZipWithSerialization() ;
		}
        
        public List<modInventoryControl> getInventoryControlXtraReport(FormType vFormType)
        {
            DataTable vDataTable = new dalInventoryControl(CurModUser).getInventoryControlDetails(vFormType);
            vDataTable.TableName = "tblInventoryControl";
            List<modInventoryControl> vList = null;
            // This method uses SendMessage rather than SendException, and the list stays null when
            // there are no rows.
            if (vDataTable == null || vDataTable.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record not found");
            else
            {
                vList = FillInventoryControl(vDataTable);
            }
            return vList;
        }

		private List<modInventoryControl> FillInventoryControl(DataTable vDataTable)
		{
			List<modInventoryControl> vmodInventoryControl = null;           

			// An empty table returns null here rather than an empty list.
			if (vDataTable.Rows.Count == 0)
				return null;

			// Rows are sorted by book number in ascending order after mapping. CDISFORMAT "N"
			// becomes "Old" and any other value becomes "New".
			vmodInventoryControl = vDataTable.Rows.Cast<DataRow>().Select(dr => new modInventoryControl
                                {
                                    CBOOKTYPE=dr.GetString("BOOKTYPE"),
                                    NBOOKNUMBER = dr.GetInt64("NBOOKNUMBER"),
                                    NSTARTSLIPNO = dr.GetInt64("NSTARTSLIPNO"),
                                    NENDSLIPNO = dr.GetInt64("NENDSLIPNO"),
                                    NNOOFSLIPS = dr.GetInt32("NoofSlips"),
				                    CDISFORMAT = dr.GetString("CDISFORMAT")=="N"?"Old":"New",
				                    CSERIALNOPFX = dr.GetString("CSERIALNOPFX")
                                }).OrderBy(x => x.NBOOKNUMBER).ToList();

            if (CurModUser.IsBranchLogin)
            {
                // The logged method name is FillInventoryControl for both public entry points,
                // since the name is taken inside this method.
                string msg = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, vmodInventoryControl.GetType().FullName, vmodInventoryControl.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, msg);
            }
			return vmodInventoryControl;
		}
	}
}
