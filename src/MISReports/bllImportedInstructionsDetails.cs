/*
 * Returns imported instruction details. The same modImportedInstructionsDetails type carries the
 * criteria into the data-access call and also shapes each returned row. The mapped list is
 * serialized into a modZipClass, and branch logins are hit-logged after mapping.
 */
using Model.MISReports;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model.Settings;
using Model.User;
using System.Reflection;

namespace BusinessLogicLayer.MISReports
{
    public class bllImportedInstructionsDetails
    {
        /// <summary>
        /// User from the constructor. It is used for the data-access object and for the
        /// branch-login log.
        /// </summary>
        private modUsers CurModUser_;

        public modUsers CurModUser
        {
            get { return CurModUser_; }
            set { CurModUser_ = value; }
        }
        public bllImportedInstructionsDetails(modUsers oUser)
        {
            CurModUser = oUser;
        }

        public modZipClass getImportedInstructionsDetails(modImportedInstructionsDetails _modDigitalInstruction)
        {
            DataAccessLayer.MISReports.dalImportedInstructionsDetails _dalDigitalInstructions = new DataAccessLayer.MISReports.dalImportedInstructionsDetails(CurModUser);
            DataTable dT = _dalDigitalInstructions.getImportedInstructionDetails(_modDigitalInstruction);
            if (dT.Rows == null)
            {
                Model.ExceptionFormating.SendException("Record Not Found");
            }
            // With zero rows, the exception helper is invoked before any mapping starts.
            if (dT.Rows.Count == 0)
                Model.ExceptionFormating.SendException("Record Not Found");
            // Only the dates, total, batch number, status, type and maker are filled; any other
            // members of the item type keep their defaults. Total and batch number are read as
            // Int32.
            List<modImportedInstructionsDetails> _modZipList = (from DataRow dr in dT.Rows
                                                                select new modImportedInstructionsDetails
                                                                {
                                                                    DDATEOFISSUE = dr.GetDateTime("DDATEOFISSUE"),
                                                                    DEXECUTIONDATE = dr.GetDateTime("DEXECUTIONDATE"),
                                                                    NTOTAL = dr.GetInt32("NTOTAL"),
                                                                    NIMPBATCHNO = dr.GetInt32("NIMPBATCHNO"),
                                                                    CSTATUS = dr.GetString("CSTATUS"),
                                                                    CTYPE = dr.GetString("CTYPE"),
                                                                    CMAKER = dr.GetString("CMAKER"),
                                                                }).ToList();
            // The entry lists this public method's name, the list type and the row count on
            // separate lines.
            if (CurModUser.IsBranchLogin)
            {
                string logInfo = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _modZipList.GetType().FullName, _modZipList.Count);
                BusinessLogicLayer.bllHelper.WriteBranchHitLog(CurModUser.LoginName, logInfo);
            }
            return Serialization.Server.Serialize(_modZipList);
        }

    }
}
