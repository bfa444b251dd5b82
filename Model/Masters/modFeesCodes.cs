using System;

namespace Model.Masters
{
    /// <summary>
    /// A tariff (fee main code) with its flags.
    /// </summary>
    [Serializable]
    public class modFeesCodes
    {
        public string CFEESMAINCODE { get; set; }
        public string CFEESMAINDESCRIPTION { get; set; }
        public string CSETASDEFAULT { get; set; }
        public string CHOLDINGCHECK { get; set; }
        public int NAMCCODE { get; set; }
        public string CAMCTYPE { get; set; }
        public bool CISBSDA { get; set; }
    }
}
