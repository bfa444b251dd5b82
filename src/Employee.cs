/*
 * Passes employee add, delete and list requests straight to the data access layer and returns its
 * results unchanged.
 */
using BusinessObjects;
namespace BusinessLogicLayer
{
    public class Employee
    {
        /// <summary>
        /// Each business object creates its own data access instance, which all three methods
        /// share.
        /// </summary>
        DataAccessLayer.Employee objdalemp = new DataAccessLayer.Employee();

        public int AddEmployee(BusinessObjects.Employee objboemp)
        {
            return objdalemp.AddEmployee(objboemp);
        }

        public int DeleteEmployee(BusinessObjects.Employee objboemp)
        {
            return objdalemp.DeleteEmployee(objboemp);
        }

        public System.Data.DataSet GetEmps()
        {
            return objdalemp.GetEmps();
        }

    }
}
