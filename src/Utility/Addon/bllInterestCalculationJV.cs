/*
 * Business layer for the interest-calculation journal voucher screen, running under the user
 * passed to the constructor. saveIntrest asks dalInterestCalculationJV to save the calculation and
 * reads the status string it returns. On success it loads the output file that string names,
 * parses it as comma-separated rows and returns them zipped and serialized through
 * bllBase.ZipWithSerialization. getJournalVoucher puts the JV voucher series (with the next
 * voucher number already built) and the account list into one ListContainer for the same kind of
 * zipped reply. When the user is a branch login, both methods write a branch hit log with each
 * list's type and count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Model;
using Serialization;
using Model.User;
using DataAccessLayer;
using DataAccessLayer.Utility.Addon;
using Model.Utility.Addon;
using Model.Helper;
using Model.Settings;
using System.Reflection;
using System.IO;
namespace BusinessLogicLayer.Utility.Addon
{
    public class bllInterestCalculationJV
    {
        /// <summary>
        /// Backing field for currUser; each dalInterestCalculationJV created in this class is
        /// constructed with this user.
        /// </summary>
        Model.User.modUsers _modUser;

        public bllInterestCalculationJV(Model.User.modUsers user)
        {
            this.currUser = user;
        }

        public Model.User.modUsers currUser
        {
            get { return _modUser; }
            set { _modUser = value; }
        }
        public modZipClass saveIntrest(modInterestCalculationJV InterestCalculationJV)
        {
            modZipClass result = null;
            string strReturn = string.Empty;
            dalInterestCalculationJV dJV = new dalInterestCalculationJV(currUser);
            strReturn = dJV.saveInterestCalculation(InterestCalculationJV);
            // The save counts as successful only when the status string starts with "99". Any
            // other prefix sends the whole string to SendMessage and returns null without reading
            // a file.
            var type = strReturn.Substring(0, 2);
            if (type != "99")
            {
                ExceptionFormating.SendMessage(strReturn);
                return null;
            }
            var type2 = strReturn.Substring(0);
            // The second '~'-separated segment is the file name under the user's output folder, so
            // "99~int.csv" gives "int.csv". A blank segment skips the file and drops to the final
            // return.
            string strFilePath = type2.Split('~').GetValue(1).ToString();
            if (!string.IsNullOrWhiteSpace(strFilePath))
            {
                string text;
                text = bllHelper.DownloadFile(Path.Combine(currUser.COUTPUTFOLDERPATH, strFilePath));
                string[] rows;
                // Blank lines, including an empty one after a trailing newline, are skipped by the
                // check inside the loop.
                rows = text.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
                if (!string.IsNullOrWhiteSpace(text))
                {
                    List<modInterestCal> intrestlist = new List<modInterestCal>();
                    try
                    {
                        for (int i = 0; i < rows.Length; i++)
                        {
                            if (!string.IsNullOrWhiteSpace(rows[i]) && rows[i].Length > 0)
                            {
                                // Fields map by position: account code, account name, JV date,
                                // voucher number, interest, narration. Extra fields are ignored. A
                                // line with fewer than six fields makes the indexer throw, which
                                // lands in the catch below.
                                string[] fields = rows[i].Split(',');
                                {
                                    intrestlist.Add(new modInterestCal() { CACCOUNTCODE = Convert.ToString(fields[0]), CACCOUNTNAME = Convert.ToString(fields[1]), DJVDATE = Convert.ToString(fields[2]), CVOUCHERNUMBER = Convert.ToString(fields[3]), CINTEREST = Convert.ToString(fields[4]), CNARRATION = Convert.ToString(fields[5]) });
                                };
                            };
                        };
                        // The list is never null here. The count check covers a file made only of
                        // blank lines, which reports "Record Not Found" and then reaches the final
                        // return.
                        if (intrestlist == null || intrestlist.Count == 0)
                            ExceptionFormating.SendMessage("Record Not Found");
                        else
                        {
                            if (currUser.IsBranchLogin)
                            {
                                //Branch hit logging, only for branch logins
                                string strMsg;
                                // Three-line message: method name, the list's full type name and
                                // the row count.
                                strMsg = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, intrestlist.GetType().FullName, intrestlist.Count);
                                bllHelper.WriteBranchHitLog(currUser.LoginName, strMsg);
                            };
                            return bllBase.ZipWithSerialization(intrestlist);
                        };
                    }
                    catch (Exception err)
                    {
                        ExceptionFormating.SendException(err.Message);
                    };
                }
                else
                {
                    ExceptionFormating.SendMessage("Record Not Found");
                };
            };
            // Reached on every path that does not return the parsed list. result is still null at
            // this point, so a serialized null is returned.
            return bllBase.ZipWithSerialization(result);
        }

        public modZipClass getJournalVoucher()
        {
            ListContainer lstcontainer = new ListContainer();
            dalInterestCalculationJV dJV = new dalInterestCalculationJV(currUser);

            DataTable dtVouchercode = dJV.voucherDetails();
            if (dtVouchercode == null || dtVouchercode.Rows.Count == 0)
                ExceptionFormating.SendException("Voucher Series Code Not found.");

            // Only series tagged "JV" are offered. DISPLAYMEMBER shows the series code.
            // StringValueMember is the tag, then the code right-padded to six, then the next
            // number left-padded with zeros to six: tag "JV", code "AB", NLASTSERIESNO 41 gives
            // "JVAB    000042".
            List<FillAllComboBox> cShareType = dtVouchercode.Rows.Cast<DataRow>().Where(dr => dr.GetString("CSERIESTAG") == "JV").
                Select(dr => new FillAllComboBox()
                {
                    DISPLAYMEMBER = dr.GetString("CSERIESCODE"),
                    StringValueMember = string.Format("{0}{1}{2}", dr.GetString("CSERIESTAG"), dr.GetString("CSERIESCODE").PadRight(6, ' '), (dr.GetInt32("NLASTSERIESNO") + 1).ToString().PadLeft(6, '0')),
                }).ToList();
            // The voucher series list is added to the container before the account list.
            lstcontainer.AddCollection(cShareType);


            DataTable dtAccount = dJV.accountDetails();
            // Each account row sets only the code and name on its modInterestCalculationJV.
            List<modInterestCalculationJV> cInterestJV = dtAccount.Rows.Cast<DataRow>().
               Select(dr => new modInterestCalculationJV()
               {
                   CACCOUNTCODE = dr.GetString("CACCOUNTCODE"),
                   CACCOUNTNAME = dr.GetString("CACCOUNTNAME"),

               }).ToList();
            lstcontainer.AddCollection(cInterestJV);

            if (currUser.IsBranchLogin)
            {
                //Branch hit logging, only for branch logins
                string strMsg;
                // Two three-line blocks, one per list. The first ends with a newline so the second
                // starts on its own line.
                strMsg = string.Format("{1}{0}{2}{0}{3}{0}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, cShareType.GetType().FullName, cShareType.Count);
                strMsg += string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, cInterestJV.GetType().FullName, cInterestJV.Count);
                bllHelper.WriteBranchHitLog(currUser.LoginName, strMsg);
            };
            return bllBase.ZipWithSerialization(lstcontainer);

        }


    }
}
