namespace LaptopClient.Tests
{
// Configures the LaptopClientSpy with a specific commClient for tests.
    public class LaptopClientSpyFactory
    {
        public static LaptopClientSpy Create(string ip = "localhost")
        {
            var commClient = new RestClient("http://" + ip + ":80/");
            return LaptopClientSpy.Construct(commClient);
        }
    }
}
