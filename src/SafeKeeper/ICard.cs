/*
 * Card access contract: list readers, connect with share and protocol options, exchange APDUs,
 * bracket work in transactions, and read attributes.
 */
namespace SafeKeeper
{
    public interface ICard
    {
        string[] ListReaders();
        void Connect(string Reader, SHARE ShareMode, PROTOCOL PreferredProtocols);
        void Disconnect(DISCONNECT Disposition);
        APDUResponse Transmit(APDUCommand ApduCmd);
        void BeginTransaction();
        void EndTransaction(DISCONNECT Disposition);
        byte[] GetAttribute(uint AttribId);
    }
}
