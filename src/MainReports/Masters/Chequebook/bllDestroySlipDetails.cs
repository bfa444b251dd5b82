/*
 * Loads cheque book destroy slip rows for the given parameters through dalDestroySlipDetails and
 * maps each row to modDestroySlipDetails with a 1-based serial number and an Old/New format label.
 * For branch logins it writes a hit log entry, then returns the serialized list. The user passed
 * to the constructor is given to the data layer and supplies the login name for the log.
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
	public class bllDestroySlipDetails
	{
		private modUsers _modUsers;
		public modUsers curModuser { get { return _modUsers; } set { _modUsers = value; } }

		public bllDestroySlipDetails(modUsers oUser)
		{
            curModuser = oUser;
		}

        public modZipClass getDestroySlipDetails(DestroySlipDetailsParam vDestroySlipDetailsParam)
        {            
            List<modDestroySlipDetails> vmodDestroySlipDetails;
            string msg;
            DataTable dt = null;
            dt = new dalDestroySlipDetails(curModuser).getDestroySlipDetails(vDestroySlipDetailsParam);

            if (dt == null || dt.Rows.Count == 0)
                ExceptionFormating.SendException("Cheque Book Destroy Slip Details Not Found.");
                        
            vmodDestroySlipDetails = new List<modDestroySlipDetails>();
            // Serialno is the row's position in the table plus one, so the third row gets 3.
            // CDISFORMAT becomes "Old" only for "N"; any other value gives "New".
            vmodDestroySlipDetails = dt.Rows.Cast<DataRow>().Select(dr => new modDestroySlipDetails
                       {
                           Serialno=dt.Rows.IndexOf(dr)+1,
                           Bookno = dr.GetInt64("Nbooknumber"),
				           StartSlipno = dr.GetInt64("Nstartslipno"),
				           EndSlipno = dr.GetInt64("Nendslipno"),
				           SlipBooktag = dr.GetString("Cslipbooktag"),
				           CSERIALNOPFX = dr.GetString("cserialnopfx"),
				           CDISFORMAT= dr.GetString("cdisformat")=="N"?"Old":"New"
                       }).ToList();

            if (curModuser.IsBranchLogin)
            {
                // The log message holds the method name, the list's full type name and the row
                // count, one per line.
                msg = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, vmodDestroySlipDetails.GetType().FullName, vmodDestroySlipDetails.Count);
                bllHelper.WriteBranchHitLog(curModuser.LoginName, msg);
            }

            return vmodDestroySlipDetails.Serialize(); ;
        }	}
}
