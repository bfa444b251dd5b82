/*
 * Saves lock/unlock settings for data files and reads back the current lock dates. Each call goes
 * through a new dalLockUnlockDataFiles built with the user held in _CurrUser. getdates parses the
 * seven date columns of every returned row into DateTime values and serializes the list without
 * zipping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Text;
using DataAccessLayer.Utility;

namespace BusinessLogicLayer.Utility
{
    public class bllLockUnlockDataFiles
    {
        Model.User.modUsers _CurrUser = null;

        public bllLockUnlockDataFiles(Model.User.modUsers user)
        {
            CurrUser = user;
        }

        public Model.User.modUsers CurrUser { get { return _CurrUser; } set { _CurrUser = value; } }
        
        public string saveLockUnlockDataFiles(Model.Utility.modLockUnlockDataFiles vmodLockUnlockData)
        {
           
            string cmdScript = string.Empty;

            dalLockUnlockDataFiles oLockUnLock = new dalLockUnlockDataFiles(_CurrUser);
            // The string the data layer returns, held as cmdScript, is passed back unchanged.
            cmdScript = oLockUnLock.SaveLockUnlockData(vmodLockUnlockData);
            
            return cmdScript;
        }
     
        public Model.Settings.modZipClass getdates()
        {
            dalLockUnlockDataFiles oLockUnLock = new dalLockUnlockDataFiles(_CurrUser);
            DataTable dt = oLockUnLock.getLockUnlockDates();
            List<Model.Utility.modLockUnlockDataFiles> lstLock = null;
            // A null or empty table is reported through SendException before any mapping.
            if (dt == null || dt.Rows.Count == 0)
                Model.ExceptionFormating.SendException("Record Not Found.");

            lstLock = (from dr in dt.Rows.Cast<DataRow>()
                          select new Model.Utility.modLockUnlockDataFiles
                          {
                              // Each date column is read as a string and parsed with
                              // Convert.ToDateTime, which uses the current culture. Text it cannot
                              // parse raises FormatException.
                              IDTRANDATE = Convert.ToDateTime(dr.GetString("DTRANDATE")),
                              IDHOLDDATE = Convert.ToDateTime(dr.GetString("DHOLDDATE")),
                              IDCBRECDATE = Convert.ToDateTime(dr.GetString("DCBRECDATE")),
                              IDCBPAYDATE = Convert.ToDateTime(dr.GetString("DCBPAYDATE")),
                              IDJVDATE = Convert.ToDateTime(dr.GetString("DJVDATE")),
                              IDBILLDATE = Convert.ToDateTime(dr.GetString("DBILLDATE")),
                              IDINSTDATE = Convert.ToDateTime(dr.GetString("DINSTDATE")),
                          }
                                             ).ToList();

            // Uses SerializationWithoutZip, unlike bllMultiCastMenu, which packs its results with
            // the bllBase zip helpers.
            return bllBase.SerializationWithoutZip(lstLock);
        }

    }
}
