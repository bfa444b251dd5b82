/*
 * Serializable record of one holiday: its date, description, financial year and operator text.
 */
using System;

namespace Model.Masters
{
    [Serializable]
    public class modHolidayMaster
    {
        public string CFINANCIALYEAR { get; set; }
        public string CHOLIDAYDESCRIPTION { get; set; }
        public string COPERATOR { get; set; }
        public DateTime DHOLIDAYDATE { get; set; }
    }
}
