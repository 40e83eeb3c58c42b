// Stand-in for the appliance's sharing server: a console program; see SharingServer.cs.
using System;

namespace ApplianceServer
{
    public static class Program
    {
        // ApplianceServer <room-password> <width>x<height> [prefix, default http://localhost:80/]
        public static int Main(string[] args)
        {
            if (args.Length < 2 || args[1].Split('x').Length != 2)
            {
                Console.WriteLine("usage: ApplianceServer <room-password> <width>x<height> [http://localhost:80/]");
                return 2;
            }
            var resolution = args[1].Split('x');
            var prefix = args.Length > 2 ? args[2] : "http://localhost:80/";
            var server = new SharingServer(prefix, args[0], int.Parse(resolution[0]), int.Parse(resolution[1]));
            server.Start();
            Console.WriteLine("listening on " + prefix + "; board commands: list, share <id>, stop <id>, accept <id> <viewer-invitation>, drop <id>");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.WriteLine(server.Execute(line));
            }
            server.Stop();
            return 0;
        }
    }
}
