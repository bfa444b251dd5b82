/*
 * Declares an internal class whose only member is an empty constructor.
 */
using Model.Masters;
using Model.Settings;

namespace BusinessLogicLayer
{
    class bllTransactionScreen
    {
        public bllTransactionScreen()
        {
        }
    }
}
