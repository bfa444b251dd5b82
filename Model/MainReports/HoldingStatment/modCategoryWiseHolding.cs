/*
 * Holds one row of the category-wise holding: a client, an ISIN, its holding type, the quantity,
 * the closing rate and the holding value, all as plain settable properties.
 */
using System;

namespace Model.MainReports.HoldingStatment
{
    [Serializable]
    public class modCategoryWiseHolding
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CISINCODE { get; set; }
        public string CISINNAME { get; set; }
        public int NHOLDINGTYPE { get; set; }
        public string CHOLDINGTYPEDESCRIPTION { get; set; }
        public double NQTY { get; set; }
        public double NCLOSINGRATE { get; set; }
        public double NHOLDINGVALUE { get; set; }
    }
}
