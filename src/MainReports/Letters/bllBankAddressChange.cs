/*
 * Produces the bank address change letter data for one user. The rows from dalBankAddressChange
 * are sorted by CCLIENTBOID and mapped into modBankAddressChange objects, each holding the old and
 * new bank details side by side. getBankAddressChangeXtraReport returns the list in a dictionary
 * under "BankAddressChange". getBankAddressChange adds the list to a ListContainer and returns it
 * zipped and serialized. Both paths share FillBankAddressChange and the per-instance counters used
 * by ApplyIndex.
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
    public sealed class bllBankAddressChange
    {
        /// <summary>
        /// The user given to the constructor. It is used to build each dalBankAddressChange and
        /// read for branch-login logging.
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
        /// Counters for ApplyIndex: the previous BOID, the number it received, and the next number
        /// to give out. They persist across calls on the same instance.
        /// </summary>
        private string _OldBOID = null;
        private int _OldIndex = 0;
        private int _CurrentIndex = 1;
        public bllBankAddressChange(modUsers oUser)
        {
            CurModUser = oUser;
        }
        public Dictionary<string, object> getBankAddressChangeXtraReport(BankAddressChangeParam vBankAddressChangeParam)
        {
            Dictionary<string, object> oDictionary = new Dictionary<string, object>();
            List<modBankAddressChange> oListModel = new List<modBankAddressChange>();
            DataTable oDataTable = new dalBankAddressChange(CurModUser).getBankAddressChange(vBankAddressChangeParam);
            oDataTable.TableName = "tblBankAddressChange";
            if (oDataTable.Rows.Count > 0)
            {
                // The sorted copy from ToTable is what gets mapped, so rows for one BOID sit
                // together and share a single INDEX.
                oDataTable.DefaultView.Sort = "CCLIENTBOID";
                oListModel = FillBankAddressChange(oDataTable.DefaultView.ToTable());
            }
            // When the query returns no rows, oListModel is still the empty list created above,
            // never null. FillBankAddressChange returns null only for an empty table, and the
            // guard above keeps an empty table from reaching it.
            if (oListModel == null || oListModel.Count == 0)
            {
                ExceptionFormating.SendMessage("Record not found");
            }
            oDictionary.Add("BankAddressChange", oListModel);
            return oDictionary;
        }
        public modZipClass getBankAddressChange(BankAddressChangeParam vBankAddressChangeParam)
        {
            ListContainer container = new ListContainer();
            List<modBankAddressChange> oListModel = new List<modBankAddressChange>();
            DataTable oDataTable = new dalBankAddressChange(CurModUser).getBankAddressChange(vBankAddressChangeParam);
            oDataTable.TableName = "tblBankAddressChange";
            if (oDataTable.Rows.Count > 0)
            {
                oDataTable.DefaultView.Sort = "CCLIENTBOID";
                oListModel = FillBankAddressChange(oDataTable.DefaultView.ToTable());
                container.AddCollection(oListModel);
            }
            // The no-rows case is checked against the table rather than the list. An empty result
            // still yields a zipped, empty container.
            if (oDataTable != null && oDataTable.Rows.Count == 0)
            {
                ExceptionFormating.SendMessage("Bank Address Change Details Does Not Exist.");
            }
            return bllBase.ZipWithSerialization(container);
        }
        /// <summary>
        /// Assigns one number per run of equal BOIDs. With the counters at 0 and 1, the BOIDs X, Y,
        /// Y get 1, 2, 2. X and Y each advance both counters, and the repeated Y returns the stored
        /// _OldIndex.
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
        private List<modBankAddressChange> FillBankAddressChange(DataTable vDataTable)
        {
            List<modBankAddressChange> oListModel = null;
            if (vDataTable.Rows.Count == 0)
            {
                return null;
            }
            else
            {
                // The OLD and NEW bank columns map one to one onto same-named model properties.
                // The client name comes only from CCLIENTNAMENEW, and the client address is taken
                // as a single set.
                oListModel = vDataTable.Rows.Cast<DataRow>().Select(dr => new modBankAddressChange
                {
                    INDEX = ApplyIndex(dr.GetString("CCLIENTBOID")),
                    CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                    CCLIENTNAMENEW = dr.GetString("CCLIENTNAMENEW"),
                    CBANKACCOUNTNUMBEROLD = dr.GetString("CBANKACCOUNTNUMBEROLD"),
                    CBANKACCOUNTNUMBERNEW = dr.GetString("CBANKACCOUNTNUMBERNEW"),
                    CBANKACCOUNTTYPEDESCOLD = dr.GetString("CBANKACCOUNTTYPEDESCOLD"),
                    CBANKACCOUNTTYPEDESCNEW = dr.GetString("CBANKACCOUNTTYPEDESCNEW"),
                    CBANKNAMEOLD = dr.GetString("CBANKNAMEOLD"),
                    CBANKNAMENEW = dr.GetString("CBANKNAMENEW"),
                    CBANKADDRESS1OLD = dr.GetString("CBANKADDRESS1OLD"),
                    CBANKADDRESS1NEW = dr.GetString("CBANKADDRESS1NEW"),
                    CBANKADDRESS2OLD = dr.GetString("CBANKADDRESS2OLD"),
                    CBANKADDRESS2NEW = dr.GetString("CBANKADDRESS2NEW"),
                    CBANKADDRESS3OLD = dr.GetString("CBANKADDRESS3OLD"),
                    CBANKADDRESS3NEW = dr.GetString("CBANKADDRESS3NEW"),
                    CBANKADDRESS4OLD = dr.GetString("CBANKADDRESS4OLD"),
                    CBANKADDRESS4NEW = dr.GetString("CBANKADDRESS4NEW"),
                    CBANKPINCODEOLD = dr.GetString("CBANKPINCODEOLD"),
                    CBANKPINCODENEW = dr.GetString("CBANKPINCODENEW"),
                    CBANKMICRCODEOLD = dr.GetString("CBANKMICRCODEOLD"),
                    CBANKMICRCODENEW = dr.GetString("CBANKMICRCODENEW"),
                    CCLIENTADDRESS1 = dr.GetString("CCLIENTADDRESS1"),
                    CCLIENTADDRESS2 = dr.GetString("CCLIENTADDRESS2"),
                    CCLIENTADDRESS3 = dr.GetString("CCLIENTADDRESS3"),
                    CCLIENTADDRESS4 = dr.GetString("CCLIENTADDRESS4"),
                    CCLIENTPINCODE = dr.GetString("CCLIENTPINCODE"),
                    CCLIENTTELEPHONENO = dr.GetString("CCLIENTTELEPHONENO"),
                    CCLIENTFAXNO = dr.GetString("CCLIENTFAXNO"),

                    CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                    CEMAILADDRESS = dr.GetString("CEMAILADDRESS"),
                }
                                                            ).ToList();
                // Branch logins log the method name, the list type name and the row count,
                // separated by newlines.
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
