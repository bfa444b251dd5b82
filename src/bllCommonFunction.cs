/*
 * Declares an empty class with only a parameterless constructor.
 */
using Model.Helper;
using Model.Settings;
using Model.User;
using Serialization;

namespace BusinessLogicLayer
{
    public class bllCommonFunction
    {
         public bllCommonFunction()
        {
        }
    }
}
