/*
 * Loads client signature-scan records through the data access layer and returns them to callers in
 * serialized form. getPendingSigntureClients reads the pending table, maps each row into a
 * modBoSignatureScan with FillBoSignatureScan, and zips the list with serialization.
 * getReScanClientDetails reads one client's first row into a modCustomerBOID and serializes it.
 * Both methods build their data access object with the user held in CurModUser, and the mapper
 * also checks that user to decide whether to write a branch hit log.
 */
using System.Collections.Generic;
using System;
using System.Linq;

using System.Text;
using System.Data;
using Model;

using System.ComponentModel.DataAnnotations;
using System.Data.SqlClient;
using System.Reflection;





using System.Reflection;
using System.ServiceModel;



using System.Data;
using System.Linq;


using Model;
using Serialization;




namespace BusinessLogicLayer.Masters.SetupAccounts.BoAccounts
{
    public sealed class bllBoSignatureScan
    {
        #region variable

        private Model.User.modUsers vgUser;

       #endregion

        #region public property

        public Model.User.modUsers CurModUser { get { return vgUser; } set { vgUser = value; } }

        #endregion

        #region constructor

        /// <summary>
        /// The user passed here is given to every data access object and is read for IsBranchLogin
        /// and LoginName when logging.
        /// </summary>
        public bllBoSignatureScan(Model.User.modUsers oUser)
        {
            CurModUser = oUser;
        }

        #endregion

        #region Public_Methods

        public Model.Settings.modZipClass getPendingSigntureClients()
        {
            DataAccessLayer.Masters.SetupAcccounts.BoAccounts.dalBoSignatureScan obj = new DataAccessLayer.Masters.SetupAcccounts.BoAccounts.dalBoSignatureScan(CurModUser);
            DataTable dt = new DataAccessLayer.Masters.SetupAcccounts.BoAccounts.dalBoSignatureScan(CurModUser).getPendingSigntureClients();
            // A null table and an empty table both report the same not-found message through
            // SendException.
            if (dt == null)
                Model.ExceptionFormating.SendException("Client Scan Signature Details Not Found.");
            else if (dt.Rows.Count == 0)
                Model.ExceptionFormating.SendException("Client Scan Signature Details Not Found.");

            List<Model.Masters.SetupAccounts.BoAccounts.modBoSignatureScan> lst = FillBoSignatureScan(dt);

            return bllBase.ZipWithSerialization(lst);
        }

        public Model.Settings.modZipClass getReScanClientDetails(string vClientID)
        {
            Model.Masters.modCustomerBOID objCustomerBOID = new Model.Masters.modCustomerBOID();
            DataAccessLayer.Masters.SetupAcccounts.BoAccounts.dalBoSignatureScan obj = new DataAccessLayer.Masters.SetupAcccounts.BoAccounts.dalBoSignatureScan(CurModUser);
            DataTable dt = new DataAccessLayer.Masters.SetupAcccounts.BoAccounts.dalBoSignatureScan(CurModUser).getReScanClientDetails(vClientID);
            // Only the first row is read, so any further rows returned for the client ID are
            // ignored; the reference number comes from the CDPINTERNALREFERENCENO column.
            if (dt.Rows.Count > 0)
            {
                objCustomerBOID.CCLIENTBOID = Convert.ToString(dt.Rows[0]["CCLIENTBOID"]);
                objCustomerBOID.CCLIENTNAME = Convert.ToString(dt.Rows[0]["CCLIENTNAME"]);
                objCustomerBOID.CREFERENCENO = Convert.ToString(dt.Rows[0]["CDPINTERNALREFERENCENO"]);
            }
            else
                Model.ExceptionFormating.SendMessage("Clients Details Does Not Exist.");
            return Serialization.Server.Serialize(objCustomerBOID);

        }


        #endregion

        #region PrivateMethods

        private List<Model.Masters.SetupAccounts.BoAccounts.modBoSignatureScan> FillBoSignatureScan(DataTable vDataTable)
        {
            List<Model.Masters.SetupAccounts.BoAccounts.modBoSignatureScan> lst = null;

           

            // An empty table yields null rather than an empty list.
            if (vDataTable.Rows.Count == 0)
                return null;
            lst = (from DataRow dr in vDataTable.Rows
                           select new Model.Masters.SetupAccounts.BoAccounts.modBoSignatureScan
                           {
                               CDPREFNO = dr.GetString("CDPINTERNALREFERENCENO"),
                               CBOID = dr.GetString("CCLIENTBOID"),
                               CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                               CPOA = dr.GetString("CPOAFLAG"),
                               CISSCANNED = dr.GetString("ISSCANNED")
                           }).ToList();



           

            // Branch logins get a three-line log entry holding the method name, the list type name
            // and the row count. For example, three mapped rows give FillBoSignatureScan, then the
            // full generic List type name, then 3.
            if (CurModUser.IsBranchLogin)
            {


                string strMessage = string.Format("{1}{0}{2}{0}{3}",
                                                       Environment.NewLine,
                                                       MethodBase.GetCurrentMethod().Name,
                                                       lst.GetType().FullName,
                                                       lst.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strMessage);
             
             }
            return lst;
        }


       

        #endregion

    }
}
