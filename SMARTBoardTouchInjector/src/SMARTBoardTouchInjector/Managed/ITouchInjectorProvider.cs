/*
 * An interface with no members, so it only marks the types that implement it.
 */
namespace SMARTBoardTouchInjector.Managed;

public interface ITouchInjectorProvider
{
}
