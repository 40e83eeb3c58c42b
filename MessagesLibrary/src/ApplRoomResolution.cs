/// <summary>
/// Holds an xVal and yVal integer pair, and its only constructor requires both values.
/// </summary>
public class ApplRoomResolution
{
    public int xVal { get; set; }
    public int yVal { get; set; }

    public ApplRoomResolution(int x, int y)
    {
        xVal = x;
        yVal = y;
    }
}
