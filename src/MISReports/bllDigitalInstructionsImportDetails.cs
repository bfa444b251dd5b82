/*
 * Lists the digital-instruction import records for the stored user. It queries the data layer,
 * checks that rows came back, maps each row into a modDigitalInstructionsImportDetails, logs the
 * call for branch logins and returns the serialized list. The same model type serves as both the
 * query criteria and the row type.
 */
using System.Collections.Generic;
using System.Linq;
using DataAccessLayer.MISReports;
using Model;
using Model.MISReports;
using Model.Settings;
using Model.User;
using System;
using System.Data;
using System.Reflection;

namespace BusinessLogicLayer.MISReports
{
    public class bllDigitalInstructionsImportDetails
    {

        #region Property
        public modUsers CurModUser
        {
            get;
            set;
        }

        #endregion

        #region Constructor
        public bllDigitalInstructionsImportDetails(modUsers oUser)
        {
            CurModUser = oUser;
        }
        #endregion

        #region methode
        public modZipClass getDigitalInstructionImportDetails(modDigitalInstructionsImportDetails modDigitalInstructions)
        {
            DataTable dtb = new dalDigitalInstructionsImportDetails(CurModUser).getDigitalInstructionsImportDetails(modDigitalInstructions);
            // The null check is on the Rows collection, not on the table itself. An empty
            // collection is caught by the count test that follows.
            if (dtb.Rows == null)
            {
                ExceptionFormating.SendException("Record Not Found");
            }
            if (dtb.Rows.Count == 0)
                ExceptionFormating.SendException("Record Not Found");

            // Only six fields are filled: import date, file type, import file name, signature file
            // name, operator and status.
            List<modDigitalInstructionsImportDetails> lstDigital = dtb.Rows.Cast<DataRow>().Select(dr => new modDigitalInstructionsImportDetails()
            {
                DIMPORTDATE = dr.GetDateTime("DIMPORTDATE"),
                CFILETYPE = dr.GetString("CFILETYPE"),
                CIMPORTFILENAME = dr.GetString("CIMPORTFILENAME"),
                CSIGNFILENAME = dr.GetString("CSIGNFILENAME"),
                COPERATOR = dr.GetString("COPERATOR"),
                CSTATUS = dr.GetString("CSTATUS")
            }).ToList();

            // The entry names getDigitalInstructionImportDetails and gives the number of import
            // records returned.
            if (CurModUser.IsBranchLogin)
            {
                string vPostData = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstDigital.GetType().FullName, lstDigital.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, vPostData);
            }
            return (Serialization.Server.Serialize(lstDigital));
        }
        #endregion
    }
}
