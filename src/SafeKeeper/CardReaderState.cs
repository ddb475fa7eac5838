/// <summary>
/// Reader state bits; each value after UNAWARE is a distinct power of two, so states combine.
/// </summary>
internal enum CardReaderState
{
    UNAWARE = 0,
    IGNORE = 1,
    CHANGED = 2,
    UNKNOWN = 4,
    UNAVAILABLE = 8,
    EMPTY = 16,
    PRESENT = 32,
    ATRMATCH = 64,
    EXCLUSIVE = 128,
    INUSE = 256,
    MUTE = 512,
    UNPOWERED = 1024,
}
