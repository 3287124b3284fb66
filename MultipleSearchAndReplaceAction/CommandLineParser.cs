/*
 * Splits each command-line token into a name and a value for Main to match.
 */
using System;
using System.Collections;

namespace MultipleSearchAndReplaceAction
{
	internal class CommandLineArgumentsParser
	{
		/// <summary>
		/// Only a token that starts with "/" and holds a colon gets a Name; any other token goes
		/// whole into Value, lowercased, with Name left empty.
		/// </summary>
		public static CommandLineArgument ParseArgument(string str)
		{
			CommandLineArgument arg=new CommandLineArgument();
			if(!str.StartsWith("/"))
			{
				arg.Value=str.ToLower();
			}
			else
			{
				// Splits at the first colon so that values such as paths keep their own colons;
				// for example, "/Destination:'C:\Out'" gives Name "/destination" and Value
				// "C:\Out", with the value's case kept.
				int i=str.IndexOf(":");
				if(i<0)
				{
					arg.Value=str.ToLower();
				}
				else
				{
					arg.Name=str.Substring(0,i).Trim().ToLower();

					arg.Value=str.Substring(i+1,str.Length-i-1);

					// trim quotes if present
					if((arg.Value.StartsWith("\"") && arg.Value.EndsWith("\"")) || (arg.Value.StartsWith("'") && arg.Value.EndsWith("'")))
					{
						arg.Value=arg.Value.Substring(1,arg.Value.Length-2);
					}
				}
			}
			return arg;
		}
	}

	internal class CommandLineArgument
	{
		public string Name="";
		public string Value="";
	}
 
	/// <summary>
	/// The typed indexer lets Main read Name and Value without casting.
	/// </summary>
	internal class CommandLineArgumentCollection : ArrayList
	{
		public new CommandLineArgument this[int index]
		{
			get { return (CommandLineArgument)base[index]; }
 
			set { base[index] = value; }
		}
	}
}
