/*
 * Builds the Activate Speed letter data for one user. The data layer returns a DataTable, which is
 * sorted by CCLIENTBOID and mapped row by row into modActivateSpeed objects.
 * getActivateSpeedXtraReport returns that list in a dictionary under the key "ActivateSpeed".
 * getActivateSpeed wraps the list in a ListContainer and returns it zipped and serialized through
 * bllBase. Both go through FillActivateSpeed, which calls ApplyIndex once per row. ApplyIndex
 * keeps its running state in three instance fields, so the numbering depends on rows arriving
 * grouped by BOID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using DataAccessLayer;
using System.Data;
using Model;
using DataAccessLayer.MainReports.Letters;
using Model.MainReports.Letters;
using Model.User;
using Model.Settings;
using Model.MainReports;

namespace BusinessLogicLayer.MainReports.Letters
{
    public sealed class bllActivateSpeed
    {
        /// <summary>
        /// The user given to the constructor. It is passed to each dalActivateSpeed and read for
        /// IsBranchLogin and LoginName when logging.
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
        /// Running state for ApplyIndex: the last BOID seen, the number given to it, and the next
        /// number to hand out. Nothing resets these fields, so a second call on the same instance
        /// continues the numbering from where the first one stopped.
        /// </summary>
        private string _OldBOID = null;
        private int _OldIndex = 0;
        private int _CurrentIndex = 1;
        public bllActivateSpeed(modUsers oUser)
        {
            CurModUser = oUser;
        }
        public Dictionary<string, object> getActivateSpeedXtraReport(ActivateSpeedParam vActivateSpeedParam)
        {
            Dictionary<string, object> oDictionary = new Dictionary<string, object>();
            List<modActivateSpeed> oListModel = new List<modActivateSpeed>();
            DataTable oDataTable = new dalActivateSpeed(CurModUser).getActivateSpeed(vActivateSpeedParam);
            oDataTable.TableName = "tblActivateSpeed";
            if (oDataTable.Rows.Count > 0)
            {
                // Sort only reorders the view. ToTable copies the rows out in that order, which
                // puts equal BOIDs next to each other as ApplyIndex needs.
                oDataTable.DefaultView.Sort = "CCLIENTBOID";
                oListModel = FillActivateSpeed(oDataTable.DefaultView.ToTable());
            }
            if (oListModel == null || oListModel.Count == 0)
            {
                ExceptionFormating.SendMessage("Record not found");
            }
            oDictionary.Add("ActivateSpeed", oListModel);
            return oDictionary;
        }
        public modZipClass getActivateSpeed(ActivateSpeedParam vActivateSpeedParam)
        {
            ListContainer container = new ListContainer();
            List<modActivateSpeed> oListModel = new List<modActivateSpeed>();
            DataTable oDataTable = new dalActivateSpeed(CurModUser).getActivateSpeed(vActivateSpeedParam);
            oDataTable.TableName = "tblActivateSpeed";
            if (oDataTable.Rows.Count > 0)
            {
                oDataTable.DefaultView.Sort = "CCLIENTBOID";
                oListModel = FillActivateSpeed(oDataTable.DefaultView.ToTable());
                container.AddCollection(oListModel);
            }
            if (oDataTable != null && oDataTable.Rows.Count == 0)
            {
                ExceptionFormating.SendMessage("Activate Speed Report Details Does Not Exist.");
            }
            return bllBase.ZipWithSerialization(container);
        }
        /// <summary>
        /// Numbers runs of equal BOIDs. Starting from _OldIndex 0 and _CurrentIndex 1, the BOIDs A,
        /// A, B get 1, 1, 2. The first A sets _OldIndex to 1, returns 1 and moves _CurrentIndex to
        /// 2. The second A returns _OldIndex. B moves both counters on to 2.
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
        private List<modActivateSpeed> FillActivateSpeed(DataTable vDataTable)
        {
            List<modActivateSpeed> oListModel = null;
            if (vDataTable.Rows.Count == 0)
            {
                return null;
            }
            else
            {
                // ToList runs the projection in row order, so ApplyIndex sees the BOIDs in the
                // sorted sequence.
                oListModel = vDataTable.Rows.Cast<DataRow>().Select(dr => new modActivateSpeed
                {
                    INDEX = ApplyIndex(dr.GetString("CCLIENTBOID")),
                    NFIRMNUMBER = dr.GetInt32("NFIRMNUMBER"),
                    CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                    CCLIENTNAME = dr.GetString("CCLIENTNAME"),                    
                    CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                    CCLIENTADDRESS1 = dr.GetString("CCLIENTADDRESS1"),
                    CCLIENTADDRESS2 = dr.GetString("CCLIENTADDRESS2"),
                    CCLIENTADDRESS3 = dr.GetString("CCLIENTADDRESS3"),
                    CCLIENTADDRESS4 = dr.GetString("CCLIENTADDRESS4"),
                    CCLIENTPINCODE = dr.GetString("CCLIENTPINCODE"),
                    CCLIENTTELEPHONENO = dr.GetString("CCLIENTTELEPHONENO"),
                    CCLIENTFAXNO = dr.GetString("CCLIENTFAXNO"),
                    CSPEEDEPASSUSER = dr.GetString("CSPEEDEPASSUSER"),
                    CSPEEDESCUSER = dr.GetString("CSPEEDESCUSER"),
                    DSPEEDEACTDATE = dr.GetNullableDateTime("DSPEEDEACTDATE"),
                    CEMAILADDRESS = dr.GetString("CEMAILADDRESS"),
                    
                }
                                                            ).ToList();
                // For branch logins, the logged text is the method name, the list's full type name
                // and the row count, one per line.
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
