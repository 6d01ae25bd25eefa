using System;

namespace Thumbico
{
    /// <summary>
    /// The shell image factory's SIIGBF options.
    /// </summary>
    [Flags]
    public enum ThumbnailFlags
    {
        IconOnly = 0x4,
        ThumbnailOnly = 0x8
    }
}
