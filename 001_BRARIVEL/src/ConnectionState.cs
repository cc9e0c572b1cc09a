/// <summary>
/// Values count from zero in declaration order, so reordering changes them.
/// </summary>
public enum ConnectionState
{
    /// <summary>The connection is unavailable</summary>
    Disconnected,
    /// <summary>The library is currently connecting</summary>
    Connecting,
    /// <summary>The connection is available</summary>
    Connected,
    /// <summary>The library is currently disconnecting</summary>
    Disconnecting,
    /// <summary>The client is initializing</summary>
    InitializingApplication
}
