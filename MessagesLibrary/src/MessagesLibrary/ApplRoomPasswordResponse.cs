/*
 * Declares an empty class, so an instance conveys information only through its type.
 */
namespace MessagesLibrary
{
    public class ApplRoomPasswordResponse
    {
    }
}
