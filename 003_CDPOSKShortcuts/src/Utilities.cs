namespace CDPOSKShortcuts
{
    /// <summary>
    /// Shared helpers of the keyboard; ViewModel only constructs it.
    /// </summary>
    public class Utilities
    {
    }
}
