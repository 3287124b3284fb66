/*
 * Defines a name/value pair for one command-line argument, plus an ArrayList whose indexer casts
 * each item back to that pair type.
 */
namespace MultipleSearchReplace
{
    class CommandLineArgument
    {
        public string Name = "";
        public string Value = "";
    }

    class CommandLineArgumentCollection : System.Collections.ArrayList
    {
        new public CommandLineArgument this[int index]
        {
            get { return (CommandLineArgument)base[index]; }
            set { base[index] = value; }
        }
    }
}
