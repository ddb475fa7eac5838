/*
 * Parameterless delegate types for signalling that a card was inserted or removed.
 */
using System.Windows.Forms;

namespace SafeKeeper
{
    public delegate void CardInsertedEventHandler();
    public delegate void CardRemovedEventHandler();

}
