/*
 * Serves a freeze and unfreeze instruction screen. One call loads the level and reason lookups,
 * two calls read an instruction's details for unfreezing or for editing, and one call passes a
 * save through to the data layer. Each method creates its own dalFreezeUnFreezeInst with the
 * stored user, turns DataTable rows into model objects and serializes the result into a
 * modZipClass. After each read, the stored user decides whether the method name, result type and
 * row count go to the branch hit log. The only state kept between calls is the user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Data;
using Model.Settings;
using Model.Transactions;
using DataAccessLayer.Transactions;
using Model.Masters;
using BusinessLogicLayer.Helper;
using Model.Helper;
using Serialization;

namespace BusinessLogicLayer.Transactions
{

    public class bllFreezeUnFreezeInst
    {
        /// <summary>
        /// Backing field for the private CurrUser property. The constructor sets it, and every
        /// method passes it to the data layer.
        /// </summary>
        Model.User.modUsers mvmodUsers;

        public bllFreezeUnFreezeInst(Model.User.modUsers oUser)
        {
            CurrUser = oUser;
        }

        private Model.User.modUsers CurrUser
        {
            get { return mvmodUsers; }
            set { mvmodUsers = value; }
        }

        /// <summary>
        /// Returns both lookup lists in one ListContainer with indexing turned on. A list is added
        /// under its key, 'FreezeLevel' or 'FreezeReason', only when its table has rows, so the
        /// container can hold either key, both or neither.
        /// </summary>
        public modZipClass getFreezeUnFreeze()
        {
            Model.ListContainer ListContainer = new Model.ListContainer() { AllowIndexing = true };
            dalFreezeUnFreezeInst _dalFreezeUnFreezeInst = new dalFreezeUnFreezeInst(CurrUser);
            var _dtFreezeLevel = _dalFreezeUnFreezeInst.getFreezeUnFreezeLevel();
            List<FillAllComboBox> l_modFreezeUnFreezeLevel = new List<FillAllComboBox>();
            List<modLookupDetailsParam> l_modFreezeUnFreezeReason = new List<modLookupDetailsParam>();
            // Each level row becomes a combo box item that shows the description and uses the
            // numeric level as its value.
            if (_dtFreezeLevel != null && _dtFreezeLevel.Rows.Count > 0)
            {
                l_modFreezeUnFreezeLevel = (from DataRow dr in _dtFreezeLevel.Rows
                                            select new FillAllComboBox()
                                            {
                                                DISPLAYMEMBER = BLLExtension.GetString(dr, "cleveldescription"),
                                                VALUEMEMBER = BLLExtension.GetInt32(dr, "nfreezeunfreezelevel")
                                            }).ToList();
                ListContainer.Add("FreezeLevel", l_modFreezeUnFreezeLevel);
            }
            // The same variable is reused for the reason table. The level list was already built
            // from the first table, so nothing is lost by overwriting it.
            _dtFreezeLevel = _dalFreezeUnFreezeInst.getFreezeUnFreezeReason();
            if (_dtFreezeLevel != null && _dtFreezeLevel.Rows.Count > 0)
            {
                l_modFreezeUnFreezeReason = (from DataRow dr in _dtFreezeLevel.Rows
                                             select new modLookupDetailsParam()
                                             {
                                                 CREASONDESC = BLLExtension.GetString(dr, "creasondescription"),
                                                 NREASONCODE = BLLExtension.GetInt32(dr, "nreasoncode")
                                             }).ToList();
                ListContainer.Add("FreezeReason", l_modFreezeUnFreezeReason);
            }
            // Both lists are logged even when empty, because they start as empty lists. The first
            // block ends with a newline so the two blocks stay apart. Example: 3 levels and 4
            // reasons give six lines: the method name, the type name and 3, then the same two
            // names and 4.
            if (CurrUser.IsBranchLogin)
            {
                var s = string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, l_modFreezeUnFreezeLevel.GetType().FullName, l_modFreezeUnFreezeLevel.Count)
                        + string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, l_modFreezeUnFreezeReason.GetType().FullName, l_modFreezeUnFreezeReason.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, s);                
            }
            return Server.Serialize(ListContainer);
        }

        /// <summary>
        /// Hands the model to the data layer unchanged and returns its string result as it is.
        /// </summary>
        public string SaveFreezeDetails(modFreezeUnFreeze vmodFreezeUnFreeze)
        {
            dalFreezeUnFreezeInst _dalFreezeUnFreezeInst = new dalFreezeUnFreezeInst(CurrUser);
            return _dalFreezeUnFreezeInst.SaveFreezeDetails(vmodFreezeUnFreeze);
        }

        /// <summary>
        /// First checks whether an unfreeze instruction is already recorded for the ID; if so,
        /// SendMessage is called with 'Instruction already exist.'. It then reads the details, and
        /// every mapped row gets the given ID as CBPINSTID. Only the first row is serialized, or
        /// null when the list is empty, but the branch log still counts all rows.
        /// </summary>
        public modZipClass getUnFreezeDetails(string vInstructionID)
        {
            List<modFreezeUnFreeze> l_modFreezeUnFreeze = new List<modFreezeUnFreeze>(); ;
            dalFreezeUnFreezeInst _dalFreezeUnFreezeInst = new dalFreezeUnFreezeInst(CurrUser);
            var _dt = _dalFreezeUnFreezeInst.CheckUnFreezeDetail(vInstructionID);
            if (_dt != null && _dt.Rows.Count > 0) Model.ExceptionFormating.SendMessage("Instruction already exist.");
            _dt = _dalFreezeUnFreezeInst.getUnFreezeDetails(vInstructionID);
            if (_dt == null || _dt.Rows.Count == 0)
            {
                Model.ExceptionFormating.SendMessage("Records not found.");
            }
            l_modFreezeUnFreeze = (from DataRow dr in _dt.Rows
                                   select new modFreezeUnFreeze()
                                   {
                                       CCLIENTBOID = BLLExtension.GetString(dr, "cclientboid"),
                                       CCLIENTNAME = BLLExtension.GetString(dr, "Cclientname"),
                                       CISINCODE = BLLExtension.GetString(dr, "cisincode"),
                                       CCOMPANYNAME = BLLExtension.GetString(dr, "Ccompanyname"),
                                       NREASONCODE = BLLExtension.GetInt32(dr, "nreasoncode"),
                                       NFREEZEUNFREEZELEVEL = BLLExtension.GetInt32(dr, "nfreezeunfreezelevel"),
                                       NQUANTITY = BLLExtension.GetNullableDouble(dr, "nquantity", 2),
                                       CREASONDESCRIPTION = BLLExtension.GetString(dr, "creasondescription"),
                                       CBPINSTID = vInstructionID,
                                   }).ToList();
            if (CurrUser.IsBranchLogin)
            {
                var s = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, l_modFreezeUnFreeze.GetType().FullName, l_modFreezeUnFreeze.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, s); 
            }
            return Server.Serialize(l_modFreezeUnFreeze.FirstOrDefault());
        }

        /// <summary>
        /// Reads a client's records for editing, with IsFreeze passed straight to the data layer to
        /// choose which records. Unlike getUnFreezeDetails, it returns the whole list. It also maps
        /// remarks, the freeze description, the transaction number, rowid, the execution date, and
        /// the reference number into CBPINSTID.
        /// </summary>
        public modZipClass getFreezeUnFreezeDetailsforEdit(string vClientID, bool IsFreeze)
        {
            List<modFreezeUnFreeze> l_modFreezeUnFreeze = new List<modFreezeUnFreeze>();
            dalFreezeUnFreezeInst _dalFreezeUnFreezeInst = new dalFreezeUnFreezeInst(CurrUser);
            var _dt = _dalFreezeUnFreezeInst.getFreezeUnFreezeDetailsforEdit(vClientID, IsFreeze);
            if (_dt == null || _dt.Rows.Count == 0) Model.ExceptionFormating.SendMessage("Records not found.");
            l_modFreezeUnFreeze = (from DataRow dr in _dt.Rows
                                   select new modFreezeUnFreeze()
                                   {
                                       CCLIENTBOID = BLLExtension.GetString(dr, "cclientboid"),
                                       CISINCODE = BLLExtension.GetString(dr, "cisincode"),
                                       CCOMPANYNAME = BLLExtension.GetString(dr, "Ccompanyname"),
                                       CCLIENTNAME = BLLExtension.GetString(dr, "Cclientname"),
                                       NREASONCODE = BLLExtension.GetInt32(dr, "nreasoncode"),
                                       NFREEZEUNFREEZELEVEL = BLLExtension.GetInt32(dr, "nfreezeunfreezelevel"),
                                       NQUANTITY = BLLExtension.GetNullableDouble(dr, "nquantity", 2),
                                       CREASONDESCRIPTION = BLLExtension.GetString(dr, "creasondescription"),
                                       CFREEZEREMARK = BLLExtension.GetString(dr, "cremarks"),
                                       CFREEZEDESC = BLLExtension.GetString(dr, "FreezeDesc"),
                                       NTRANSACTION = BLLExtension.GetInt64(dr, "ntransaction"),
                                       CROWID = BLLExtension.GetString(dr, "rowid"),
                                       CBPINSTID = BLLExtension.GetString(dr, "cfreezereferenceno"),
                                       DEXECUTIONDATE = BLLExtension.GetNullableDateTime(dr, "dexecutiondate")
                                   }).ToList();
            if (CurrUser.IsBranchLogin)
            {
                var s = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, l_modFreezeUnFreeze.GetType().FullName, l_modFreezeUnFreeze.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, s);
            }
            return Server.Serialize(l_modFreezeUnFreeze);
        }
    }
}
