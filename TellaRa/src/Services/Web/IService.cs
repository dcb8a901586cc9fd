namespace TellaRa.Services.Web
{
    /// <summary>
    /// Represents a function delegate to monitor the progress of the bytes transferred.
    /// </summary>
    /// <param name="transferedBytes">Transferred.</param>
    /// <param name="totalBytes">Total.</param>
    public delegate void ByteTransferedDelegate(ulong transferedBytes, ulong totalBytes);
}
