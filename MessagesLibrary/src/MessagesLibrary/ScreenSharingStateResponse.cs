/*
 * Declares a class with no members, so only its type carries meaning.
 */
namespace MessagesLibrary
{
    public class ScreenSharingStateResponse
    {
    }
}
