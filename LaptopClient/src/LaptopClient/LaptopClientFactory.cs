/*
 * Builds a laptop client whose REST client targets port 80 on the given host, hooking up
 * PerformanceMonitor first when it is set.
 */
using LaptopClient.Interfaces;

namespace LaptopClient
{
    public class LaptopClientFactory: ILaptopClientFactory
    {
        public ICommClientPerformanceMonitor PerformanceMonitor { get; set; }

        public ILaptopClient Create(string ip = "localhost")
        {
            var commClient = new RestClient("http://" + ip + ":80/");
            if (PerformanceMonitor != null)
            {
                commClient.Hookup(PerformanceMonitor);
            }

            return new LaptopClient(1000, commClient);
        }
    }
}
