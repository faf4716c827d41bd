// Stand-in for updater.exe, the external application updater (a host program) that the program starts from its
// own folder (MainViewModelBase: CheckForUpdate and CheckForSoftwareUpdates). There is no update source here, so
// "/justcheck" answers "up to date" by a non-zero exit code (zero would mean that an update exists), and
// "/checknow" finds nothing to install.
using System;

namespace Updater
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 1 && args[0] == "/justcheck")
                return 1;
            if (args.Length == 1 && args[0] == "/checknow")
                return 0;
            Console.Error.WriteLine("usage: updater /justcheck | /checknow");
            return 2;
        }
    }
}
