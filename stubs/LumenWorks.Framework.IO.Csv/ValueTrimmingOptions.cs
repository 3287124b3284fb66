// A small stand-in for the LumenWorks CSV reader, which no registry serves here.
namespace LumenWorks.Framework.IO.Csv
{
    using System;

    /// <summary>
    /// Which field values CsvReader trims of leading and trailing white space.
    /// </summary>
    [Flags]
    public enum ValueTrimmingOptions
    {
        None = 0,
        UnquotedOnly = 1,
        QuotedOnly = 2,
        All = UnquotedOnly | QuotedOnly
    }
}
