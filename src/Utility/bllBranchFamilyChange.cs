/*
 * Supports moving clients between branches and families. getRecords loads each client's current
 * branch and family codes for a date range and client id, and can add the family and branch
 * masters from dalStaticData. SetBranchFamily reads a comma-separated file from the user's output
 * folder and sends each line that names a new branch and family to the data layer. It returns each
 * sent line with a readable result from FormatMessage. Every list builder writes a branch hit log
 * entry for branch logins, and results are packed with bllBase.ZipWithSerialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;
using DataAccessLayer;
using DataAccessLayer.Utility;
using Model;
using Model.Settings;
using Model.User;
using Model.Masters;
using Model.Utility;
using Model.Helper;

namespace BusinessLogicLayer.Utility
{
    public class bllBranchFamilyChange
    {
        public modUsers CurModUser
        {
            get;
            set;
        }

        public bllBranchFamilyChange(modUsers oUser)
        {
            CurModUser = oUser;
        }

        /// <summary>
        /// The container receives up to three collections in this order: client changes, then
        /// family master, then branch master.
        /// </summary>
        public modZipClass getRecords(Package package, DateTime vStartDate, DateTime vEndDate, string BOID)
        {

            dalStaticData objdalStaticData = new dalStaticData(CurModUser);
            List<modBranchFamilyChange> vlstmodBranchFamilyChange = new List<modBranchFamilyChange>();

            var vmodZipclass = new ListContainer();
            var input = new dalBranchFamilyChange(CurModUser).getBranchFamilyChangeList(vStartDate, vEndDate, BOID);

            if (input != null && input.Rows.Count != 0)
            {
                vlstmodBranchFamilyChange = getBranchFamilyChange(input);
                vmodZipclass.AddCollection(getBranchFamilyChange(input));
            }
            else
                ExceptionFormating.SendException("Client Master Details Does Not Exist.");



            // Masters are fetched only when both Branch and Family are set; with either flag off
            // the result holds only the client list.
            if (package.Branch && package.Family)
            {

                var ds = objdalStaticData.getRecords(package);

                if (ds == null)
                    ExceptionFormating.SendException("Branch And Family Master Details Does Not Exist.");
                else
                {
                    // Tables are looked up by the names "FamilyMaster" and "BranchMaster", so the
                    // DataSet from dalStaticData must use exactly those names.
                    if (ds.Tables["FamilyMaster"].Rows.Count > 0)
                        vmodZipclass.AddCollection(getFamily(ds.Tables["FamilyMaster"]));

                    else
                        ExceptionFormating.SendException("Family Master Details Does Not Exist.");

                    if (ds.Tables["BranchMaster"].Rows.Count > 0)
                        vmodZipclass.AddCollection(getBranch(ds.Tables["BranchMaster"]));
                    else
                        ExceptionFormating.SendException("Branch Master Details Does Not Exist.");
                }

            }

            return bllBase.ZipWithSerialization(vmodZipclass);
        }

        /// <summary>
        /// CCLIENTBOID maps to CCLIENTCODE, and the current CBRANCHCODE and CFAMILYCODE map to the
        /// old-code fields; the rows are sorted by client code and the new-code fields stay unset.
        /// </summary>
        private List<modBranchFamilyChange> getBranchFamilyChange(DataTable dt)
        {
            List<modBranchFamilyChange> vlstmodBranchFamilyChange = null;

            vlstmodBranchFamilyChange = new List<modBranchFamilyChange>();
            vlstmodBranchFamilyChange = dt.Rows.Cast<DataRow>().Select(dr => new modBranchFamilyChange
            {
                CCLIENTCODE = dr.GetString("CCLIENTBOID"),
                CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                COLDBRANCHCODE = dr.GetString("CBRANCHCODE"),
                COLDFAMILYCODE = dr.GetString("CFAMILYCODE"),

            }).ToList().OrderBy(o => o.CCLIENTCODE).ToList();


            if (CurModUser.IsBranchLogin)
            {
                var g = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, vlstmodBranchFamilyChange.GetType().FullName, vlstmodBranchFamilyChange.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, g);
            }


            return vlstmodBranchFamilyChange;
        }

        /// <summary>
        /// Rows are sorted by family code, and CBRANCHCODE records the branch each family belongs
        /// to.
        /// </summary>
        private List<modFamilyCode> getFamily(DataTable dt)
        {
            List<modFamilyCode> vlstmodFamilyCode = null;
            vlstmodFamilyCode = new List<modFamilyCode>();
            vlstmodFamilyCode = dt.Rows.Cast<DataRow>().Select(dr => new modFamilyCode
            {
                CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                CFAMILYNAME = dr.GetString("CFAMILYNAME"),
                CBRANCHCODE = dr.GetString("CBRANCHCODE"),

            }).ToList().OrderBy(o => o.CFAMILYCODE).ToList();


            if (CurModUser.IsBranchLogin)
            {
                var g = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, vlstmodFamilyCode.GetType().FullName, vlstmodFamilyCode.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, g);
            }

            return vlstmodFamilyCode;

        }


        /// <summary>
        /// Returns branch code and name pairs sorted by code; unlike getFamily, this method is
        /// public.
        /// </summary>
        public List<modBranchCode> getBranch(DataTable dt)
        {
            List<modBranchCode> vlstmodBranchCode = null;
            vlstmodBranchCode = new List<modBranchCode>();
            vlstmodBranchCode = dt.Rows.Cast<DataRow>().Select(dr => new modBranchCode
            {
                CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                CBRANCHNAME = dr.GetString("CBRANCHNAME"),
            }).ToList().OrderBy(o => o.CBRANCHCODE).ToList();

            if (CurModUser.IsBranchLogin)
            {

                var g = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, vlstmodBranchCode.GetType().FullName, vlstmodBranchCode.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, g);
            }


            return vlstmodBranchCode;

        }

        public modZipClass SetBranchFamily(string cFileName, String cAction)
        {
            List<modBranchFamilyChange> vlstmodBranchFamilyChange = new List<modBranchFamilyChange>();

            dalBranchFamilyChange objBranchFamilyChange = new dalBranchFamilyChange(CurModUser);

            var vmodZipclass = new ListContainer();


            // cFileName comes from the caller. If it is rooted, Path.Combine returns it unchanged,
            // which is why the folder check follows.
            string cFilePath = Path.Combine(CurModUser.COUTPUTFOLDERPATH, cFileName);

            // Rejects names that resolve outside the output folder, such as "..\x.csv", before any
            // file is read.
            if (!IsInsideFolder(CurModUser.COUTPUTFOLDERPATH, cFilePath))
            {
                ExceptionFormating.SendException("Invalid File Name.");
                return bllBase.ZipWithSerialization(vlstmodBranchFamilyChange);
            }

            // bllHelper.DownloadFile supplies the whole file as one string, which is parsed below.
            string cValuesToUpdate = bllHelper.DownloadFile(cFilePath);


            if (!string.IsNullOrWhiteSpace(cValuesToUpdate))
            {
                // Lines are split on Environment.NewLine and empty lines are skipped, so a
                // trailing newline adds no entry.
                string[] s1 = cValuesToUpdate.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

                for (int i = 0; i < s1.Length; i++)
                {


                    if (s1[i].Length > 0)
                    {
                        // Each line carries six fields in order: client code, client name, old
                        // branch, old family, new branch, new family. For example,
                        // "C1,Name,B01,F01,B02,F02". Fields are split on every comma, with no
                        // quoting.
                        string[] s = s1[i].Split(',');




                        modBranchFamilyChange vModel = new modBranchFamilyChange()
                        {
                            CCLIENTCODE = Convert.ToString(s[0]) != string.Empty ? Convert.ToString(s[0]) : string.Empty,
                            CCLIENTNAME = Convert.ToString(s[1]) != string.Empty ? Convert.ToString(s[1]) : string.Empty,
                            COLDBRANCHCODE = Convert.ToString(s[2]) != string.Empty ? Convert.ToString(s[2]) : string.Empty,
                            COLDFAMILYCODE = Convert.ToString(s[3]) != string.Empty ? Convert.ToString(s[3]) : string.Empty,
                            CNEWBRANCHCODE = Convert.ToString(s[4]) != string.Empty ? Convert.ToString(s[4]) : string.Empty,
                            CNEWFAMILYCODE = Convert.ToString(s[5]) != string.Empty ? Convert.ToString(s[5]) : string.Empty,

                        };

                        // Lines missing a new branch or a new family are not sent and do not
                        // appear in the returned list.
                        if (!string.IsNullOrWhiteSpace(Convert.ToString(vModel.CNEWBRANCHCODE)) && !string.IsNullOrWhiteSpace(Convert.ToString(vModel.CNEWFAMILYCODE)))
                        {

                            // cAction is passed to the data layer with the model; the raw string
                            // result is trimmed and translated by FormatMessage.
                            var str = objBranchFamilyChange.SetBranchFamily(vModel, cAction);


                            vlstmodBranchFamilyChange.Add(new modBranchFamilyChange
                            {
                                CCLIENTCODE = vModel.CCLIENTCODE,
                                CCLIENTNAME = vModel.CCLIENTNAME,
                                COLDBRANCHCODE = vModel.COLDBRANCHCODE,
                                COLDFAMILYCODE = vModel.COLDFAMILYCODE,
                                CNEWBRANCHCODE = vModel.CNEWBRANCHCODE,
                                CNEWFAMILYCODE = vModel.CNEWFAMILYCODE,
                                CRESULT = FormatMessage(str.Trim())
                            });
                        }
                    }
                }

                if (CurModUser.IsBranchLogin)
                {
                    var g = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, vlstmodBranchFamilyChange.GetType().FullName, vlstmodBranchFamilyChange.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, g);

                }
            }

            return bllBase.ZipWithSerialization(vlstmodBranchFamilyChange);
        }

        /// <summary>
        /// Normalizes both paths with Path.GetFullPath and checks, ignoring case, that the file
        /// path begins with the base folder plus a trailing separator. The separator stops a
        /// sibling such as "C:\out2\a.csv" from passing for base "C:\out". An empty base folder
        /// means the current directory.
        /// </summary>
        private static bool IsInsideFolder(string vBaseFolder, string vPath)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(vBaseFolder) ? "." : vBaseFolder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(vPath);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A message starting with "96" becomes "Success". One starting with "94" yields its fifth
        /// comma field, so "94,a,b,c,No such branch" gives "No such branch". Anything else,
        /// including blank input, gives an empty string.
        /// </summary>
        private string FormatMessage(string vMessage)
        {
            string str = string.Empty;

            if (!string.IsNullOrWhiteSpace(vMessage))
            {
                if (vMessage.Substring(0, 2) == "96")
                    str = "Success";
                else if (vMessage.Substring(0, 2) == "94")
                {
                    string[] s = vMessage.Split(',');
                    str = s[4];
                }
            }

            return str;
        }
    }
}
