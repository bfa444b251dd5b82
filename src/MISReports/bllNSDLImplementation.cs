/*
 * Fetches NSDL implementation rows for the given parameters from dalNSDLInstruction, maps each row
 * to a modNSDLInstruction, sorts the list by transaction date and returns it as the modZipClass
 * from Serialization.Server.Serialize. The user given to the constructor goes to the data access
 * object and, when IsBranchLogin is set, supplies the login name for the branch hit log. A null or
 * empty table is reported through ExceptionFormating.SendMessage with "Record Not Found" before
 * mapping.
 */
using Model;
using Model.MISReports;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;

namespace BusinessLogicLayer.MISReports
{
    public class bllNSDLImplementation
    {
        private Model.User.modUsers ox;
        /// <summary>
        /// Set once by the constructor; read for the data access call, the IsBranchLogin check and
        /// the log's LoginName.
        /// </summary>
        public Model.User.modUsers CurrUser
        {
            get { return this.ox; }
            set { this.ox = value; }
        }
        public bllNSDLImplementation(Model.User.modUsers Users)
        {
            CurrUser = Users;
        }

        public Model.Settings.modZipClass getNSDLImplementation(modNSDLImplementationParam vmodNSDLImplementationParam)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            DataAccessLayer.MISReports.dalNSDLInstruction dalNSDLInstruction = new DataAccessLayer.MISReports.dalNSDLInstruction(CurrUser);
            List<modNSDLInstruction> ooCSDLInstruction = new List<modNSDLInstruction>();
            dt = dalNSDLInstruction.getNSDLImplementation(vmodNSDLImplementationParam);
            if (dt == null || dt.Rows.Count == 0) Model.ExceptionFormating.SendMessage("Record Not Found");

            // CTRANSFEREDTO is filled from the column "TRANSFEREDTO", without the C prefix.
            // OrderBy is stable, so rows that share a transaction date keep the order the table
            // returned them in.
            ooCSDLInstruction = dt.Rows.Cast<System.Data.DataRow>().Select(dr => new modNSDLInstruction()
            {
                CSERIALNO = dr.GetString("CSERIALNO"),
                DTRANSACTIONDATE = dr.GetDateTime("DTRANSACTIONDATE"),
                NNSDLDPMTRANSACTIONNO = dr.GetInt64("NNSDLDPMTRANSACTIONNO"),
                CISINCODE = dr.GetString("CISINCODE"),
                CISINNAME = dr.GetString("CISINNAME"),
                CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                CTRANSFEREDTO = dr.GetString("TRANSFEREDTO"),
                CDRCR = dr.GetString("CDRCR"),
                NQUANTITY = dr.GetDouble("NQUANTITY"),
                MARKETVALUE = dr.GetDouble("MARKETVALUE"),
                CMARKETCODE = dr.GetString("CMARKETCODE"),
                CSETTLEMENTNO = dr.GetString("CSETTLEMENTNO"),
                CCMBPID = dr.GetString("CCMBPID")
            }).OrderBy(x => x.DTRANSACTIONDATE).ToList();

            if (CurrUser.IsBranchLogin)
            {
                // The log text is three lines: the method name getNSDLImplementation, the list
                // type's full name and the row count, for example 12.
                string CommandDetails = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, ooCSDLInstruction.GetType().FullName, ooCSDLInstruction.Count);
                BusinessLogicLayer.bllHelper.WriteBranchHitLog(CurrUser.LoginName, CommandDetails);
            }

            return Serialization.Server.Serialize(ooCSDLInstruction);
        }

    }
}
