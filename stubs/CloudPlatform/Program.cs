// Command-line start of the cloud labour platform stand-in (see CloudPlatform.cs):
//   mono CloudPlatform.exe --port 8790 --appid PROJECTCODE --secret SECRETKEY [--data rows.json]
using System;
using System.Threading;

namespace SYNEVAN.Labor.Stubs
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int port = 0;
            string appId = null, secret = null, data = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--appid": appId = args[i + 1]; break;
                    case "--secret": secret = args[i + 1]; break;
                    case "--data": data = args[i + 1]; break;
                }
            }
            if (port <= 0 || string.IsNullOrEmpty(appId) || secret == null)
            {
                Console.Error.WriteLine("usage: CloudPlatform.exe --port PORT --appid PROJECTCODE --secret SECRETKEY [--data rows.json]");
                return 2;
            }
            var done = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            using (var platform = new CloudPlatform(port, appId, secret, data) { Log = Console.WriteLine })
            {
                platform.Start();
                Console.WriteLine("cloud platform stand-in listening at " + platform.Url + " for appid " + appId);
                done.WaitOne();
            }
            return 0;
        }
    }
}
