/*
 * Loads one client's POA record by BOID together with its POA details and packs them into a list
 * container that is serialized and zipped. A POA master record can also be sent to the data layer
 * for saving. getClientDetails runs the client query first and asks for POA details only once a
 * client row exists. The container therefore holds the client at index 0 and, when present, the
 * details list at index 1. The two fill methods turn tables into model objects, sort or pick a
 * row, and write a branch hit log for branch logins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model;
using Model.Masters;
using Model.Masters.POA;
using Model.User;
using System.Data;
using DataAccessLayer.Masters.POA;
using Model.Settings;
using Serialization;

namespace BusinessLogicLayer.Masters.POA 
{
    public class bllPOAMaster
    {
        #region Constructor

        /// <summary>
        /// User given to the constructor. It is used for both data-layer calls and for the
        /// branch-log flag and login name.
        /// </summary>
        private modUsers _vCurModUser;

        /// <summary>
        /// For getting value in the .cs or library 
        /// </summary>
        public Model.User.modUsers CurModUser
        {
            get { return _vCurModUser; }
            set { _vCurModUser = value; }
        }

        public bllPOAMaster(modUsers oUser)
        {
            CurModUser = oUser;
        }
        #endregion Constructor

        #region SavePOAMaster

        public string SavePOAMaster(modPOAMaster modPOAMaster)
        {
            dalPOAMaster objPOAMaster = new dalPOAMaster(CurModUser);
            string _vSaveInformation = objPOAMaster.SavePOAMaster(modPOAMaster);
            if (Model.ExceptionFormating.HasError(_vSaveInformation)) Model.ExceptionFormating.SendException(_vSaveInformation);
            // The caller gets the save message without its first two characters, after HasError
            // has seen the full string.
            return _vSaveInformation.Substring(2);
        }
        #endregion SavePOAMaster

        #region GetClientDetails

        public Model.Settings.modZipClass getClientDetails(string BOID)
        {
            ListContainer modListContainer = new ListContainer();
            dalPOAMaster objPOAMaster = new dalPOAMaster(CurModUser);

            DataTable dt = objPOAMaster.getClientDetails(BOID);


            // A null or empty client table goes to SendException with a message prefixed 99. In
            // that case nothing is added to the container.
            if (dt == null)
                Model.ExceptionFormating.SendException("99Record not found");
            else
                if (dt.Rows.Count == 0)
                    Model.ExceptionFormating.SendException("99Record not found");
                else
                {
                    // Items are added client first, then details, and that is their order in the
                    // container.
                    modListContainer.Add(FillPOAClient(dt));
                    // The table variable is reused for the details query. A null details table
                    // leaves only the client in the container, while an empty one adds an empty
                    // list.
                    dt = objPOAMaster.getPOADetails(BOID);
                    if (dt != null)
                        modListContainer.Add(FillPOADetails(dt));

                }
            return bllBase.ZipWithSerialization(modListContainer);

        }
        #endregion GetClientDetails

        #region private FillPOADetails

        /// <summary>
        /// FillPOADetails
        /// </summary>
        private List<modPOADetails> FillPOADetails(DataTable POADetails)
        {
            List<modPOADetails> objPOADtls = null;

            objPOADtls = new List<modPOADetails>();

            // Sorted by POA name. An empty table gives an empty list, and branch logins then log a
            // count of 0.
            objPOADtls = (from dr in POADetails.Rows.Cast<DataRow>()
                          select new modPOADetails
                          {
                              CHOLDERFLAG = dr.GetString("Cholderflag"),
                              CADDDELFLAG = dr.GetString("Cadddelflag"),
                              CPOATYPE = dr.GetString("Cpoatype"),
                              CPOAID = dr.GetString("Cpoaid"),
                              CPOANAME = dr.GetString("Cpoaname"),
                              DCREATIONDATE = dr.GetNullableDateTime("Dcreationdate"),
                              DDEACTIVATIONDATE = dr.GetNullableDateTime("Ddeactivationdate")
                          }).ToList().OrderBy(p => p.CPOANAME).ToList();
            if (CurModUser.IsBranchLogin == true)
            {
                string vDescription = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, objPOADtls.GetType().FullName, objPOADtls.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, vDescription);
            }
            return objPOADtls;
        }
        #endregion private FillPOADetails

        #region FillPOAClient

        /// <summary>
        /// FillPOAClient
        /// </summary>
        /// <param name="vDataTable"></param>
        public Model.Masters.POA.modPOAMaster FillPOAClient(DataTable vDataTable)
        {
            List<modPOAMaster> _POAClient = null;

            // An empty table returns null. getClientDetails already filters out that case before
            // calling.
            if (vDataTable.Rows.Count == 0) return null;
            
            // The BOID comes from CCLIENTBOID and the reference number from
            // cdpinternalreferenceno. The holder names come from the SECONDHOLDERNAME and
            // THIRDHOLDERNAME columns.
            _POAClient = (from dr in vDataTable.Rows.Cast<DataRow>()
                           select new modPOAMaster
                               {
                                   CBOID = dr.GetString("CCLIENTBOID"),
                                   CClientRefNo = dr.GetString("cdpinternalreferenceno"),
                                   CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                   CSECONDHOLDER = dr.GetString("CSECONDHOLDERNAME"),
                                   CTHIRDHOLDER = dr.GetString("CTHIRDHOLDERNAME")
                               }).ToList();
            if (CurModUser.IsBranchLogin == true)
            {
                string vDescription = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, _POAClient.GetType().FullName, _POAClient.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, vDescription);
            }
            // Only the first row is returned, but the branch log above counts every row. Two
            // client rows log 2 while one object comes back.
            return _POAClient.ElementAt(0);
        }
        #endregion FillPOAClient
    }
}
