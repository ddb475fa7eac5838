/*
 * Four status values a card can be marked with, numbered from zero.
 */
using System;

namespace SafeKeeper
{
    public enum CardStatus
    {
        New = 0,
        Issued = 1,
        Error = 2,
        Obsolete = 3,
    }
}
