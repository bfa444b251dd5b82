/*
 * Gathers the change of address letter data for one user. Rows from dalChangeOfAddress are sorted
 * by CCLIENTBOID and turned into modChangeOfAddress objects carrying the old and new address
 * lines. getChangeOfAddressDetails returns them in a zipped, serialized ListContainer.
 * getChangeOfAddressXtraReport returns them in a dictionary under "ChangeOfAddress". Both use
 * FillChangeOfAddress, whose INDEX values come from the counters kept in this instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Reflection;
using DataAccessLayer;
using Model;
using DataAccessLayer.MainReports.Letters;
using Model.MainReports.Letters;
using Model.User;
using Model.Settings;
using Model.MainReports;

namespace BusinessLogicLayer.MainReports.Letters
{
    public sealed class bllChangeOfAddress
    {
        /// <summary>
        /// The user given to the constructor. It is handed to dalChangeOfAddress and read for
        /// branch-login logging.
        /// </summary>
        private modUsers _CurModUser;
        public Model.User.modUsers CurModUser
        {
            get
            {
                return _CurModUser;
            }
            set
            {
                _CurModUser = value;
            }
        }
        /// <summary>
        /// State for ApplyIndex, kept between rows and between calls on this instance. Numbering
        /// does not restart at 1 on a later call.
        /// </summary>
        private string _OldBOID = null;
        private int _OldIndex = 0;
        private int _CurrentIndex = 1;
        public bllChangeOfAddress(modUsers oUser)
        {
            CurModUser = oUser;
        }
        public modZipClass getChangeOfAddressDetails(ChangeOfAddressParam vChangeOfAddressParam)
        {
            ListContainer container = new ListContainer();
            List<modChangeOfAddress> oListModel = new List<modChangeOfAddress>();
            DataTable oDataTable = new dalChangeOfAddress(CurModUser).getChangeOfAddressDetails(vChangeOfAddressParam);
            oDataTable.TableName = "tblChangeOfAddress";
            if (oDataTable.Rows.Count > 0)
            {
                // The view is sorted and copied out with ToTable so that rows with equal BOIDs are
                // adjacent before they are numbered.
                oDataTable.DefaultView.Sort = "CCLIENTBOID";
                oListModel = FillChangeOfAddress(oDataTable.DefaultView.ToTable());
                container.AddCollection(oListModel);
            }
            if (oDataTable != null && oDataTable.Rows.Count == 0)
            {
                ExceptionFormating.SendMessage("Change of Address Details Does Not Exist.");
            }
            return bllBase.ZipWithSerialization(container);
        }
        public Dictionary<string, object> getChangeOfAddressXtraReport(ChangeOfAddressParam vChangeOfAddressParam)
        {
            Dictionary<string, object> oDictionary = new Dictionary<string, object>();
            List<modChangeOfAddress> oListModel = new List<modChangeOfAddress>();
            DataTable oDataTable = new dalChangeOfAddress(CurModUser).getChangeOfAddressDetails(vChangeOfAddressParam);
            oDataTable.TableName = "tblChangeOfAddress";
            if (oDataTable.Rows.Count > 0)
            {
                oDataTable.DefaultView.Sort = "CCLIENTBOID";
                oListModel = FillChangeOfAddress(oDataTable.DefaultView.ToTable());
            }
            // The list is only filled when rows exist, so an empty result arrives here as the
            // empty list from above.
            if (oListModel == null || oListModel.Count == 0)
            {
                ExceptionFormating.SendMessage("Record not found");
            }
            oDictionary.Add("ChangeOfAddress", oListModel);
            return oDictionary;
        }
        /// <summary>
        /// Gives consecutive rows with the same BOID the same number. For the BOIDs P, Q, Q, R the
        /// result is 1, 2, 2, 3: each new BOID raises _OldIndex and returns _CurrentIndex before
        /// raising it.
        /// </summary>
        private int ApplyIndex(string currentBOID)
        {
            if (currentBOID == _OldBOID)
            {
                return _OldIndex;
            }
            else
            {
                _OldBOID = currentBOID;
                _OldIndex++;
                return _CurrentIndex++;
            }
        }
        private List<modChangeOfAddress> FillChangeOfAddress(DataTable vDataTable)
        {
            List<modChangeOfAddress> oListModel = null;
            if (vDataTable.Rows.Count == 0)
            {
                return null;
            }
            else
            {
                // The model's CCLIENTNAME is read from the CCLIENTNAMENEW column. The telephone
                // and email are taken only in their NEW form, while the address and pincode come
                // in both OLD and NEW forms.
                oListModel = vDataTable.Rows.Cast<DataRow>().Select(dr => new modChangeOfAddress
                {
                    INDEX = ApplyIndex(dr.GetString("CCLIENTBOID")),
                    CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                    CCLIENTTELEPHONENONEW = dr.GetString("CCLIENTTELEPHONENONEW"),
                    CCLIENTNAME = dr.GetString("CCLIENTNAMENEW"),
                    CCLIENTADDRESS1OLD = dr.GetString("CCLIENTADDRESS1OLD"),
                    CCLIENTADDRESS2OLD = dr.GetString("CCLIENTADDRESS2OLD"),
                    CCLIENTADDRESS3OLD = dr.GetString("CCLIENTADDRESS3OLD"),
                    CCLIENTADDRESS4OLD = dr.GetString("CCLIENTADDRESS4OLD"),
                    CCLIENTPINCODEOLD = dr.GetString("CCLIENTPINCODEOLD"),

                    CCLIENTADDRESS1NEW = dr.GetString("CCLIENTADDRESS1NEW"),
                    CCLIENTADDRESS2NEW = dr.GetString("CCLIENTADDRESS2NEW"),
                    CCLIENTADDRESS3NEW = dr.GetString("CCLIENTADDRESS3NEW"),
                    CCLIENTADDRESS4NEW = dr.GetString("CCLIENTADDRESS4NEW"),
                    CCLIENTPINCODENEW = dr.GetString("CCLIENTPINCODENEW"),
                    CEMAILADDRESSNEW = dr.GetString("CEMAILADDRESSNEW"),
                    NFIRMNUMBER = dr.GetInt32("NFIRMNUMBER"),
                    CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                }
                                                            ).ToList();
                // Logs the method name, list type and count for branch logins.
                if (CurModUser.IsBranchLogin)
                {
                    string _ModelWriteContent = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, oListModel.GetType().FullName, oListModel.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, _ModelWriteContent);
                }
                return oListModel;
            }
        }
    }
}
