/*
 * Contract for a store of BookRecord entries addressed by a byte index; most operations report
 * success as a bool.
 */
using SafeKeeper;

internal interface IBookStore
{
    bool Open();
    bool Close();
    bool IsOpen();
    bool Authenticate(uint code);
    bool Unlock(uint code);
    bool Load();
    bool Save();
    string[] GetNames();
    string[] GetIdentifiers();
    bool AddRecord(BookRecord record);
    /// <summary>
    /// A byte index limits addressing to values 0 through 255.
    /// </summary>
    bool HasRecord(byte index);
    BookRecord GetRecord(byte index);
    bool UpdateRecord(BookRecord record);
    bool DeleteRecord(byte index);
    BookRecord ReadRecord(byte index);
}
