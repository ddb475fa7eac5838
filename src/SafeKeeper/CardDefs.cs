/*
 * Option values that ICard's Connect, Disconnect and EndTransaction take, plus a scope enum.
 */
using System.ServiceProcess;

namespace SafeKeeper
{
    public enum SHARE
    {
        Exclusive = 1,
        Shared = 2,
        Direct = 3,
    }

    public enum PROTOCOL
    {
        Undefined = 0,
        T0 = 1,
        T1 = 2,
        Raw = 0x00010000,
        /// <summary>
        /// unchecked stores the 0x80000000 bit pattern in the int-backed enum as a negative value.
        /// </summary>
        Default = unchecked((int)0x80000000),
        /// <summary>
        /// Value 3: both protocol bits set.
        /// </summary>
        T0orT1 = T0 | T1,
    }

    public enum DISCONNECT
    {
        Leave = 0,
        Reset = 1,
        Unpower = 2,
        Eject = 3,
    }

    public enum SCOPE
    {
        User = 0,
        Terminal = 1,
        System = 2,
    }
}
