/// <summary>
/// Names the transaction table and its columns; "i", "j", "n" and "p" match names used by the other
/// column classes.
/// </summary>
class TransactionColumns
{
    public const string TransactionTableName = "mon_tr";
    public const string TransactionIndex = "i";
    public const string TransactionKey = "j";
    public const string TransactionNumber = "n";
    public const string TransactionDate = "dt";
    public const string TransactionRaw = "raw";
    public const string TransactionPayload = "p";
}
