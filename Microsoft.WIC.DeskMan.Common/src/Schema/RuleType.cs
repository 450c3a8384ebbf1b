namespace Microsoft.WIC.DeskMan.Common.Schema
{
    /// <summary>
    /// File: Param1 names a FileType. Pattern: Param1 is a keyword of the file name, empty for
    /// every item.
    /// </summary>
    public enum RuleType
    {
        File = 0,
        Pattern = 1,
    }
}
