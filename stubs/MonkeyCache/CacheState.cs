// Stand-in for the MonkeyCache package (not served here): which cache entries a key query covers.
namespace MonkeyCache
{
    [Flags]
    public enum CacheState
    {
        None = 0,
        Expired = 1,
        Active = 2
    }
}
