/*
 * Holds the criteria and result rows of the client charges bifurcation; each row splits one
 * client's billed amount into charge types and taxes (service tax and its cesses, and the CGST,
 * SGST, UGST and IGST values), all held as double.
 */
using System;

namespace Model.MISReports
{
    /// <summary>
    /// Bills dated DFROMDATE to DTODATE, of one branch when CBRANCHCODE is set.
    /// </summary>
    [Serializable]
    public class ClientChargesBifurcationParam
    {
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
        public string CBRANCHCODE { get; set; }
    }

    [Serializable]
    public class modClientChargesBifurcation
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CBRANCHNAME { get; set; }
        /// <summary>
        /// Nothing here checks that the charge and tax fields add up to NBILLAMT or NTOTALTRAN;
        /// each value is stored as given.
        /// </summary>
        public double NBILLAMT { get; set; }
        public double NDPCHARGES { get; set; }
        public double NNSDLCHARGES { get; set; }
        public double NAMCCHG { get; set; }
        public double NSTAMPCHARGES { get; set; }
        public double NSPEEDECHARGES { get; set; }
        public double NCOURIERCHG { get; set; }
        public double NSERVICETAX { get; set; }
        public double NEDUCATIONSERVICETAX { get; set; }
        public double NPRISERVICETAX { get; set; }
        /// <summary>
        /// As doubles, sums of these amounts over many rows can carry binary rounding errors in the
        /// last digits.
        /// </summary>
        public double NTOTALTRAN { get; set; }
        public double SWACHABHARATCESS { get; set; }
        public double NKRISHIKALYANCESS { get; set; }
        public double NCGSTVALUE { get; set; }
        public double NSGSTVALUE { get; set; }
        public double NUGSTVALUE { get; set; }
        public double NIGSTVALUE { get; set; }
    }
}
