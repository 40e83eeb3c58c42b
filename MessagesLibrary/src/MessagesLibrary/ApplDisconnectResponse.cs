/*
 * Declares a class with no members, so an instance carries nothing beyond its type.
 */
namespace MessagesLibrary
{
    public class ApplDisconnectResponse
    {
    }
}
