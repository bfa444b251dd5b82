/*
 * Runs the zonal master service as a host would: a logged-in user for firm 1 is built, zones North
 * and West are saved with their replies printed, and the zones are read back twice. The shared
 * CYLEDOR.Global.IsBranch flag decides the shape of the read. With N the reply's Data is the list
 * itself. With Y it is a zipped, serialised payload that Serialization.Client.UnZipFile turns back
 * into the list.
 */
using System;
using System.Collections.Generic;
using BusinessLogicLayer;
using Model.Masters;
using Model.Settings;
using Model.User;

namespace Example
{
    /// <summary>
    /// Does the host's part: the user after login, a couple of jobs, and what comes back.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            modUsers user = new modUsers { LoginName = "admin", FirmNumber = 1, FinancialYear = "2026-2027", DPID = "IN300001" };
            new bllHelper(user);
            var zones = new bllZonalMaster(user);

            CYLEDOR.Global.IsBranch = "N";
            Console.WriteLine(zones.ConfigurationZonalMaster(new modZonalMaster { CZOCODE = "N", CZONAME = "North Zone", CCITY = "New Delhi", CSTATE = "Delhi", CPIN = "110001" }));
            Console.WriteLine(zones.ConfigurationZonalMaster(new modZonalMaster { CZOCODE = "W", CZONAME = "West Zone", CCITY = "Mumbai", CSTATE = "Maharashtra", CPIN = "400001" }));
            Console.WriteLine("Zones (IsBranch = N):");
            Print((List<modZonalMaster>)zones.GetZonalMaster().Data);

            // Set before the call, since the reply GetZonalMaster builds differs with this flag.
            CYLEDOR.Global.IsBranch = "Y";
            modZipClass zipped = zones.GetZonalMaster();
            Console.WriteLine("Zones (IsBranch = Y): {0} zipped, {1} bytes, compressed: {2}", zipped.ZipFileName, zipped.ZipFileBytes.Length, zipped.IsCompressed);
            Print(Serialization.Client.UnZipFile<List<modZonalMaster>>(zipped));
        }

        private static void Print(List<modZonalMaster> zones)
        {
            foreach (modZonalMaster zone in zones)
                Console.WriteLine("  {0,-3} {1,-12} {2}, {3} {4}", zone.CZOCODE, zone.CZONAME, zone.CCITY, zone.CSTATE, zone.CPIN);
        }
    }
}
