/*
 * Carries two integer properties, xVal and yVal, each zero until assigned.
 */
namespace MessagesLibrary
{
    public class ApplConnectResponse
    {
        public int xVal { get; set; }
        public int yVal { get; set; }
    }
}
