/// <summary>
/// Carries one boolean isSharing, which stays false unless it is set after construction.
/// </summary>
public class LaptopClientIsSharingResponse
{
    public bool isSharing { get; set; }
}
