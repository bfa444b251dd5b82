/*
 * Loads the clients listed in restricted outward details from the LD database and serializes them,
 * and passes a file name to the data layer for saving. Both methods build a new data-access object
 * with the user held in _CurUser.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace BusinessLogicLayer.Utility
{
    public class bllLDRestrictOutwardDetails
    {
        Model.User.modUsers _CurUser = null;

        public bllLDRestrictOutwardDetails(Model.User.modUsers oUser)
        {
            CurUser = oUser;
        }

        public Model.User.modUsers CurUser
        {
            get { return _CurUser; }
            set { _CurUser = value; }
        }

        public Model.Settings.modZipClass getOutwardDetails(String LDConnectionString)
        {
            DataTable dtOutWard = new DataAccessLayer.Utility.dalLDRestrictOutwardsDetails(_CurUser).getOutwardDetails(LDConnectionString);
            // A null or empty table is reported with SendMessage rather than SendException.
            if (dtOutWard == null || dtOutWard.Rows.Count == 0)
                Model.ExceptionFormating.SendMessage("No Records found.");
            // Maps CCLIENTBOID, CCLIENTNAME and CLDCLIENTCODE one-to-one onto the model for every
            // row.
            List<Model.Utility.modLDRestrictOutwardDetails> lstOutwardDetails = (from dr in dtOutWard.Rows.Cast<DataRow>()
                         select new Model.Utility.modLDRestrictOutwardDetails
                         {
                             CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                             CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                             CLDCLIENTCODE = dr.GetString("CLDCLIENTCODE")
                         }
                                  ).ToList();
            // Branch logins log the method name, list type and row count, separated by newlines
            // with none at the end.
            if (_CurUser.IsBranchLogin)
            {
                string strLog;
                strLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, lstOutwardDetails.GetType().FullName, lstOutwardDetails.Count);
                bllHelper.WriteBranchHitLog(_CurUser.LoginName, strLog);
                                                                
            }
            // The plain list is serialized, with no ListContainer around it.
            return Serialization.Server.Serialize(lstOutwardDetails);
        }
        public String SaveOutwardDetails(String FileName)
        {
            // Whatever string the data layer returns is passed straight back.
            return new DataAccessLayer.Utility.dalLDRestrictOutwardsDetails(_CurUser).saveOutwardDetails(FileName);
        }
    }
}
