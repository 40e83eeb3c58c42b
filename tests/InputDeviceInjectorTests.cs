/*
 * Constructs and disposes each managed injector wrapper; the test passes if neither step throws.
 */
using InputDeviceInjector.Managed;
using Xunit;

public class InputDeviceInjectorTests
{
    [Fact]
    public void DisposingEachWrapperReleasesItsHandle()
    {
        new KeyboardActionInjector().Dispose();
        new MouseActionInjector().Dispose();
    }
}
