using System;
using System.Configuration;
using Model.User;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}

namespace BusinessLogicLayer.Tests
{
    /// <summary>
    /// The user as the host builds it after login, and direct SQL to set up rows.
    /// </summary>
    public static class TestDb
    {
        /// <summary>
        /// Under Mono the test domain's base directory lacks the trailing separator that .NET
        /// Framework gives it and src/ builds paths on (DLLS\, Downloads\): add it.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void EndBaseDirectoryWithSeparator()
        {
            string baseDirectory = System.AppDomain.CurrentDomain.BaseDirectory;
            if (baseDirectory.EndsWith("/")) return;
            object setup = typeof(System.AppDomain).GetProperty("SetupInformationNoCopy", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(System.AppDomain.CurrentDomain);
            setup.GetType().GetProperty("ApplicationBase").SetValue(setup, baseDirectory + "/");
        }

        public static modUsers User(string loginName = "tester")
        {
            modUsers user = new modUsers { LoginName = loginName, FirmNumber = 1, FinancialYear = "2026-2027", DPID = "IN300001" };
            new bllHelper(user);
            return user;
        }

        /// <summary>
        /// The message of the fault a refused job raises.
        /// </summary>
        public static string Refused(Action job)
        {
            return Assert.Throws<System.ServiceModel.FaultException>(job).Message;
        }

        /// <summary>
        /// A small PNG image, for the scans and signatures the jobs store.
        /// </summary>
        public static byte[] Png()
        {
            using (var bitmap = new System.Drawing.Bitmap(2, 2))
            using (var stream = new System.IO.MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return stream.ToArray();
            }
        }

        public static T Unpack<T>(Model.Settings.modZipClass zip)
        {
            return (T)Serialization.Client.Deserialize(zip);
        }

        public static void Exec(string sql, params object[] values)
        {
            Run(sql, values, command => command.ExecuteNonQuery());
        }

        public static object Scalar(string sql, params object[] values)
        {
            return Run(sql, values, command => command.ExecuteScalar());
        }

        private static T Run<T>(string sql, object[] values, Func<NpgsqlCommand, T> work)
        {
            using (var connection = new NpgsqlConnection(ConfigurationManager.AppSettings["ConnectionString"]))
            {
                connection.Open();
                using (var command = new NpgsqlCommand(sql, connection))
                {
                    for (int i = 0; i < values.Length; i++)
                        command.Parameters.AddWithValue("p" + i, values[i]);
                    return work(command);
                }
            }
        }
    }
}
