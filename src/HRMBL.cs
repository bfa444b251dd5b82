/*
 * Passes salary and leave calls straight through to one HRMDL instance that each HRMBL creates for
 * itself.
 */
using DataAccessLayer;

namespace BusinessLogicLayer
{
  public  class HRMBL
    {
        DataAccessLayer.HRMDL _etdl=new HRMDL();

        public void Call_Salary()
        {
            _etdl.Call_Salary();
        }
        public void Call_Leave()
        {
            _etdl.Call_Leave();
        }
    }
    

  }
