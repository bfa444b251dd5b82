/*
 * Reads report notes through dalReportNotes and returns them zipped as up to three named sections,
 * and sends edited notes back for saving. getReportsNotes turns each of the first three table rows
 * into a list of numbered lines using FillReportNotes, and names each list Holding, Transaction or
 * Billing by its row position. UpdateReportNotes passes a list to the data layer and returns the
 * result without its first two characters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Model;
using Model.Helper;
using Model.Utility;
using DataAccessLayer;
using DataAccessLayer.Utility;
using Model.Settings;
using Serialization;

namespace BusinessLogicLayer.Utility
{
    public class bllReportNotes
    {
        public Model.User.modUsers CurModUser { get; set; }

        public bllReportNotes(Model.User.modUsers curModUser)
        {
            CurModUser = curModUser;
        }


        /// <summary>
        /// The row order from the data layer decides the section: row 0 becomes Holding, row 1
        /// Transaction and row 2 Billing. Any later rows are skipped, and a two-row table produces
        /// no Billing entry.
        /// </summary>
        public modZipClass getReportsNotes()
        {
            ListContainer container = new ListContainer() { AllowIndexing = true };
            dalReportNotes dalReportNotesObj = new dalReportNotes(CurModUser);
            DataTable dt = dalReportNotesObj.getReportsNotes();
            if (dt.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record Not Found");
            else
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if(i==0)
                        container.Add("Holding", FillReportNotes(i, dt));
                    if (i == 1)
                        container.Add("Transaction", FillReportNotes(i, dt));
                    if (i == 2)
                        container.Add("Billing", FillReportNotes(i, dt));
                }

            }
            return bllBase.ZipListContainer(container);
        }

        private List<modReportNotes> FillReportNotes(int rowIndex, DataTable dt)
        {
            int i = 1;
            List<modReportNotes> notes = new List<modReportNotes>();
            foreach (DataColumn dc in dt.Columns)
            {
                if (dc.ColumnName != "NFIRMNUMBER" && dc.ColumnName != "NCODE")
                {
                    notes.Add(new modReportNotes()
                    {
                        Label = "Line " + i++,
                        Note = dt.Rows[rowIndex][dc.ColumnName] == DBNull.Value ? string.Empty : Convert.ToString(dt.Rows[rowIndex][dc.ColumnName])
                    });
                }
                    
            }
            return notes;
        }

        public string UpdateReportNotes(List<modReportNotes> container)
        {
            dalReportNotes dalReportNotesObj = new dalReportNotes(CurModUser);
            string vResult = dalReportNotesObj.UpdateReportNotes(container);
            // An error reported in the result is raised through SendException before any trimming.
            if (ExceptionFormating.HasError(vResult)) ExceptionFormating.SendException(vResult);
            // Drops the first two characters of the result, so "99Done" would return "Done".
            return vResult.Substring(2);
        }

    }
}
