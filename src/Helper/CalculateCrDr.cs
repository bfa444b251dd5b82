/*
 * Produces a running debit/credit balance string, one call per statement row. Each setBalance
 * overload first calls the matching ResetValue, which zeroes the shared balance when the grouping
 * key differs from the previous call's. The key is BOID alone, BOID plus ISIN, or BOID, ISIN and
 * holding description. The row's amount is then applied. Rows must therefore arrive sorted by that
 * key, because a key seen again after a different one starts over from zero.
 */
using System;

namespace BusinessLogicLayer.Helper
{
    public class CalculateCrDr
    {
        /// <summary>
        /// The balance carried between calls; a negative value means a net debit and a positive
        /// value a net credit.
        /// </summary>
        private double _CurrentBalance = 0;
        private string _ActiveBOID;
        private string _ActiveHoldingDes;
        private string _ActiveISIN;

        private void ResetValue(string BOID, string ISIN)
        {
            if (_ActiveBOID != BOID || _ActiveISIN != ISIN)
            {
                _CurrentBalance = 0;
                _ActiveBOID = BOID;
                _ActiveISIN = ISIN;
            }
        }
        private void ResetValue(string BOID, string ISIN, string HoldingDescription)
        {
            if (_ActiveBOID != BOID || _ActiveISIN != ISIN || _ActiveHoldingDes != HoldingDescription)
            {
                _CurrentBalance = 0;
                _ActiveBOID = BOID;
                _ActiveISIN = ISIN;
                _ActiveHoldingDes = HoldingDescription;
            }
        }
        private void ResetValue(string BOID)
        {
            if (_ActiveBOID != BOID)
            {
                _CurrentBalance = 0;
                _ActiveBOID = BOID;
            }
        }

        /// <summary>
        /// A non-zero Debit is subtracted and Credit is then ignored; Credit is added only when
        /// Debit is zero. Trace for one BOID/ISIN: (100,0) gives -100 and "100.000 Dr"; then (0,40)
        /// gives -60 and "60.000 Dr"; then (0,60) gives 0, which formats as "0.000" and is returned
        /// as an empty string.
        /// </summary>
        public string setBalance(double Debit, double Credit, string BOID, string ISIN)
        {
            ResetValue(BOID, ISIN);
            if (Debit != 0)
                _CurrentBalance -= Debit;
            else if (Credit != 0)
                _CurrentBalance += Credit;
            string returnvalue = string.Format("{0:0.000}", Math.Abs(_CurrentBalance)) + (_CurrentBalance > 0 ? " Cr" : (_CurrentBalance < 0 ? " Dr" : string.Empty));
            // Only an exact "0.000" is blanked. A balance of -0.0001 formats as "0.000 Dr" and is
            // still returned.
            return (returnvalue == "0.000" ? string.Empty : returnvalue);

        }

        public string setBalance(double Debit, double Credit, string BOID, string ISIN, string HoldingDescription)
        {
            ResetValue(BOID, ISIN, HoldingDescription);
            if (Debit != 0)
                _CurrentBalance -= Debit;
            else if (Credit != 0)
                _CurrentBalance += Credit;
            string returnvalue = string.Format("{0:0.000}", Math.Abs(_CurrentBalance)) + (_CurrentBalance > 0 ? " Cr" : (_CurrentBalance < 0 ? " Dr" : string.Empty));
            return (returnvalue == "0.000" ? string.Empty : returnvalue);

        }

        /// <summary>
        /// The same rules keyed on BOID alone, but formatted to two decimals, so a zero balance is
        /// compared against "0.00".
        /// </summary>
        public string setBalance(double Debit, double Credit, string BOID)
        {
            ResetValue(BOID);
            if (Debit != 0)
                _CurrentBalance -= Debit;
            else if (Credit != 0)
                _CurrentBalance += Credit;
            string returnvalue = string.Format("{0:0.00}", Math.Abs(_CurrentBalance)) + (_CurrentBalance > 0 ? " Cr" : (_CurrentBalance < 0 ? " Dr" : string.Empty));
            return (returnvalue == "0.00" ? string.Empty : returnvalue);

        }
    }
}
