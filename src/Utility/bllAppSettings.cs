/*
 * Reads and writes application configuration through dalAppSettings, with all settings coming from
 * one table. getAppSettings loads that table and builds a list of modUsers with FillAppConfig and
 * a single modSMTPSettings with FillSMTPSettings. It packs both into a ListContainer and
 * serializes it, logging the call for branch logins. SetAppConfigdetails goes the other way: it
 * hands a modUsers and SMTP settings to the data layer and returns that layer's string result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Model;
using Model.Helper;

using DataAccessLayer.Utility;
using Model.User;
using Model.Settings;

namespace BusinessLogicLayer.Utility
{
    public class bllAppSettings
    {
        public modUsers CurModUser
        {
            get;
            set;
        }

        public bllAppSettings(modUsers oUser)
        {
            CurModUser = oUser;
        }

        public modZipClass getAppSettings()
        {
            var vmodZipclass = new ListContainer();
            List<modUsers> vlstmodusers = null;
            modSMTPSettings vmodSMTPSettings = null;

            var input = new dalAppSettings(CurModUser).getAppConfigDetails();

            if ((input == null || input.Rows.Count == 0))
                ExceptionFormating.SendMessage("App config details not found.");

            // Both fillers read the same table; FillAppConfig also calls FillSMTPSettings for each
            // row it builds.
            vlstmodusers = FillAppConfig(input);
            vmodSMTPSettings = FillSMTPSettings(input);

            // The user list is added only when it has rows, but the SMTP entry is always added,
            // even when it is null, so the container holds one or two items.
            if (vlstmodusers != null && vlstmodusers.Count != 0)
                vmodZipclass.Add(vlstmodusers);
            vmodZipclass.Add(vmodSMTPSettings);

            if (CurModUser.IsBranchLogin)
            {
                var g = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, vmodZipclass.GetType().FullName, vmodZipclass.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, g);
            }

            return Serialization.Server.Serialize(vmodZipclass);
        }

        public modSMTPSettings FillSMTPSettings(DataTable dt)
        {
            // Only the first row is used, and FirstOrDefault yields null on an empty table.
            // Nenablessl maps 1 to true and any other value to false.
            var vmodSMTPSettings = dt.Rows.Cast<DataRow>().Select(dr => new modSMTPSettings
            {
                CHOSTEMAILID = dr.GetString("Chostemailid"),
                ENABLESSL = dr.GetInt32("Nenablessl") == 1 ? true : false,
                NPORT = dr.GetInt32("Nport"),
                CHOSTPASSWORD = dr.GetString("Chostpassword"),
                CHOSTUSERNAME = dr.GetString("Chostusername"),
                CHOSTNAME = dr.GetString("Chostname"),
                CTOEMAILID = dr.GetString("Ctoemailid")
            }).FirstOrDefault();
            return vmodSMTPSettings;
        }

        public List<modUsers> FillAppConfig(DataTable dt)
        {
            List<modUsers> result;
            // Builds one modUsers per row. A blank cdigitalsignaturefiletype becomes
            // DigitalSignatureType.i; any other text must be an exact enum member name, or
            // Enum.Parse throws. The map-path password goes through EncryptionUtility.Decrypt, and
            // every entry's SMTPSettings comes from the table's first row.
            result = dt.Rows.Cast<DataRow>().Select(dr => new modUsers
            {
                DigitalSignatureType = string.IsNullOrWhiteSpace(dr.GetString("cdigitalsignaturefiletype")) ? DigitalSignatureType.i : (DigitalSignatureType)Enum.Parse(typeof(DigitalSignatureType), dr.GetString("cdigitalsignaturefiletype")),
                CDigitalSignType = dr.GetString("cdigitalsignaturefiletype"),
                DBFileDirectory = dr.GetString("cdatabasemappath"),
                DBServerUserName = dr.GetString("cdatabasemappathuserid"),
                DBServerPassword = Model.Helper.EncryptionUtility.Decrypt(dr.GetString("cdatabasemappathpassword")),
                CLDCONNECTIONSTRING = dr.GetString("CLDCONNECTIONSTRING"),
                CDOWNLOADURL = dr.GetString("cdownloadurl"),
                CBRANCHDOWNLOADURL = dr.GetString("Cdownloadbranchurl"),
                CDOMAINNAME = dr.GetString("CDOMAINNAME"),

                SMTPSettings = FillSMTPSettings(dt),
            }).ToList();
            return result;
        }

        public string SetAppConfigdetails(modUsers vmodUsers, modSMTPSettings vmodSMTPSettings)
        {
            // A null SMTP argument is replaced by blank values with SSL off and port 25, so the
            // data layer always receives an object; CTOEMAILID is not set in this default.
            if (vmodSMTPSettings == null)
            {
                vmodSMTPSettings = new modSMTPSettings
                {
                    CDOMAINNAME = "",
                    CHOSTEMAILID = "",
                    CHOSTNAME = "",
                    CHOSTPASSWORD = "",
                    CHOSTUSERNAME = "",
                    ENABLESSL = false,
                    NPORT = 25,
                };
            }
            return new dalAppSettings(CurModUser).SetAppConfigdetails(vmodUsers, vmodSMTPSettings);
        }
    }
}
