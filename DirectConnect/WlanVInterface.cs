namespace DirectConnect
{
    /// <summary>
    /// The virtual interface of the group last started.
    /// </summary>
    public sealed class WlanVInterface
    {
        public string hostInterface;
    }
}
