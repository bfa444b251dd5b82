/*
 * Fetches POA list rows from dalPOAListReport for the filter held in a modPOAList and maps them to
 * POAList items sorted by serial number. For branch logins it logs a hit, then returns the
 * serialized list.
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
using Model.MainReports.SlipReconciliation;
using DataAccessLayer.MainReports.SlipReconciliation;


namespace BusinessLogicLayer.MainReports.SlipReconciliation
{
	public class bllPOAListReport 
	{
		private modUsers _modUsers;
		public modUsers CurModUser { get { return _modUsers; } set { _modUsers = value; } }

		public bllPOAListReport(modUsers oUser)
		{
			CurModUser = oUser;
		}


		public modZipClass getPOAListDetails(modPOAList vmodPOAList)
		{
			// The incoming modPOAList is only passed to the data layer; the results go into the
			// separate POAList type.
			DataTable vDataTable = new dalPOAListReport(CurModUser).getPOAListDetails(vmodPOAList);
			if (vDataTable == null || vDataTable.Rows.Count == 0)
				ExceptionFormating.SendException("POA Report Details Not Found");

					
			List<POAList> vlPOAList = new List<POAList>();
			// Each row maps column for column to POAList, including both the issue and execution
			// dates, quantity as a 64-bit integer and VALUE as a double. The sort by NSERIALNO is
			// ascending, so serials 7, 2, 5 come out as 2, 5, 7.
			vlPOAList = vDataTable.Rows.Cast<DataRow>().Select(dr => new POAList{
                                                                            NSERIALNO=dr.GetInt32("NSERIALNO"),
                                                                            DDATEOFISSUE=dr.GetDateTime("DDATEOFISSUE"),
                                                                            DEXECUTIONDATE = dr.GetDateTime("DEXECUTIONDATE"),
                                                                            CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                                                            CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                                                            CISINCODE = dr.GetString("CISINCODE"),
                                                                            CISINNAME = dr.GetString("CISINNAME"),
                                                                            NQUANTITY = dr.GetInt64("NQUANTITY"),
                                                                            CINSTRUCTIONREFERENCENO = dr.GetString("CINSTRUCTIONREFERENCENO"),
                                                                            CMARKETCODE = dr.GetString("CMARKETCODE"),
                                                                            CMARKETTYPEDESC = dr.GetString("CMARKETTYPEDESC"),
                                                                            CSETTLEMENTNO = dr.GetString("CSETTLEMENTNO"),
				                                                            VALUE = dr.GetDouble("VALUE"),
				                                                            CMAKER = dr.GetString("CMAKER")
                                                                            }).OrderBy(x => x.NSERIALNO).ToList();

            if (CurModUser.IsBranchLogin)
            {
                // The log text is the method name, the full type name of the list and its count,
                // joined by Environment.NewLine. Placeholder {0} is reused as the separator
                // between the other three values.
                string msg = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, vlPOAList.GetType().FullName, vlPOAList.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, msg);
            }
			return vlPOAList.Serialize();

		}			}
}
