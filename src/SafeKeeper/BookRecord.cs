namespace SafeKeeper
{
    /// <summary>
    /// Passwords book record.
    /// </summary>
    public class BookRecord
    {
        public string Name { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
    }
}
