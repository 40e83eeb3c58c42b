/*
 * Nine four-byte fields, 36 bytes in all, in the order the native ContactPoint lists them.
 */
namespace SMARTBoardTouchInjector.Managed;

public struct ContactPoint
{
  public int type;
  public int tool;
  public float x;
  public float y;
  public int pointerID;
  public uint sequenceNumber;
  public uint contactWidth;
  public uint contactHeight;
  public uint delayInMs;
}
