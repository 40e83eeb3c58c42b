/*
 * Declares no members; implementing it requires no methods or properties.
 */
namespace SMARTBoardTouchInjector.Managed;

public interface ITouchInjector
{
}
