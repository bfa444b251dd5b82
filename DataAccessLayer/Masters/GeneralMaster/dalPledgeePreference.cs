using System;
using System.Data;
using System.Linq;
using Model.Masters.GeneralMaster;
using Model.User;

namespace DataAccessLayer.Masters.GeneralMaster
{
    public class dalPledgeePreference : dalBase
    {
        public dalPledgeePreference(modUsers oUser) : base(oUser) { }

        public DataTable PledgeePreferenceMaster()
        {
            return GetDataTable("PledgeePreference", @"SELECT CPLEDGEEDPID, CPLEDGEEBOID, CPLEDGEEBONAME, NPREFERENCE FROM PledgeePreference
                ORDER BY NPREFERENCE, CPLEDGEEDPID, CPLEDGEEBOID");
        }

        /// <summary>
        /// The DPs of a quoted, comma-separated id list such as 'A1','O''B'; the ids go in as one
        /// array parameter.
        /// </summary>
        public DataTable getDPIDNAME(string InClauseDPID)
        {
            string list = (InClauseDPID ?? string.Empty).Trim();
            if (list.StartsWith("'") && list.EndsWith("'") && list.Length >= 2)
                list = list.Substring(1, list.Length - 2);
            string[] ids = list.Split(new[] { "','" }, StringSplitOptions.None).Select(id => id.Replace("''", "'")).ToArray();
            return GetDataTable("BPMaster", "SELECT CBPID, CBPNAME FROM BPMaster WHERE CBPID = ANY(@p0) ORDER BY CBPID", (object)ids);
        }

        /// <summary>
        /// Adds the pledgee, or edits the name and preference of the one of the same DP and BO.
        /// </summary>
        public string ConfigPledgeePreference(modPledgeePreference pledgee)
        {
            return SaveByEntryCode("E", null, @"INSERT INTO PledgeePreference (CPLEDGEEDPID, CPLEDGEEBOID, CPLEDGEEBONAME, NPREFERENCE)
                VALUES (UPPER(TRIM(@p0)), TRIM(@p1), @p2, @p3)
                ON CONFLICT (CPLEDGEEDPID, CPLEDGEEBOID) DO UPDATE SET CPLEDGEEBONAME = @p2, NPREFERENCE = @p3",
                "Pledgee preference", pledgee.CPLEDGEEDPID, pledgee.CPLEDGEEBOID, pledgee.CPLEDGEEBONAME, pledgee.NPREFERENCE);
        }
    }
}
