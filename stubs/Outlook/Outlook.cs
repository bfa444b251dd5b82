// Stands in for the desktop mail client (OUTLOOK) that src/bllSendMail.cs setSendMail finds among
// the running processes and starts again with a compose command line. Started without arguments
// it stays running, as the open mail client; started with arguments it appends them, one request
// a line, to compose.log beside itself and ends. The tests bundle it with mkbundle into a native
// program named OUTLOOK, so that the process is found by that name and its own path.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Outlook
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                Thread.Sleep(Timeout.Infinite);
                return;
            }
            string folder = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            File.AppendAllText(Path.Combine(folder, "compose.log"), string.Join(" ", args) + Environment.NewLine);
        }
    }
}
