/*
 * Reads the command line into an action, a list-file path, a destination folder, an encoding and
 * two flags, then runs the matching ActionsHelper method and returns its result as the process
 * exit code.
 */
using System;
using System.Text;

namespace MultipleSearchAndReplaceAction
{
	class Program
	{
		[STAThread]
		static int Main(string[] args)
		{
			// These defaults apply when a switch is absent: the system default encoding, encoding
			// autodetection on, and overwriting on.
			string action="";
			string destination="";
			string list_file="";
			Encoding encoding=Encoding.Default;
			bool autodetect_encoding=true;
			bool overwrite=true;

			try
			{
				CommandLineArgumentCollection arguments=new CommandLineArgumentCollection();
				// parsing cmd line arguments
				for(int i=0;i<=args.GetUpperBound(0);i++)
					arguments.Add(CommandLineArgumentsParser.ParseArgument(args[i]));

				// Names are compared lowercased and with their slash, as ParseArgument stores
				// them; a repeated switch keeps its last value, and unknown switches are ignored.
				for(int i=0;i<arguments.Count;i++)
				{
					if(arguments[i].Name=="/action")
						action=arguments[i].Value;
					else if(arguments[i].Name=="/destination")
						destination=arguments[i].Value;
					else if(arguments[i].Name=="/12888")
						list_file=arguments[i].Value;
					else if(arguments[i].Name=="/e")
						encoding=Encoding.GetEncoding(int.Parse(arguments[i].Value));
					else if(arguments[i].Name=="/ae")
						autodetect_encoding=bool.Parse(arguments[i].Value);
					else if(arguments[i].Name=="/o")
						overwrite=bool.Parse(arguments[i].Value);
				}

			}
			catch(Exception ex)
			{
				// A non-numeric or unknown code page for /e, or a value other than true or false
				// for /ae or /o, ends up here.
				System.Windows.Forms.MessageBox.Show("Error:"+ex.ToString());
				return -1;
			}

			
			// The action value keeps its case, so "copytofolder" matches nothing; an unknown or
			// missing action falls through to return 0 without doing anything.
			if ( action == "CopyToFolder" )
			{
				// A missing list file or destination returns -1 without showing any message.
				if ( (list_file == "") || (destination == "") )
					return -1;
				else
					return ActionsHelper.CopyToFolder( list_file, destination, encoding, autodetect_encoding, overwrite );
			}
			else if ( action == "MoveToFolder" )
			{
				if ( (list_file == "") || (destination == "") )
					return -1;
				else
					return ActionsHelper.MoveToFolder( list_file, destination, encoding, autodetect_encoding, overwrite );
			}
			else if ( action == "DeleteFiles" )
			{
				if ( list_file == "" )
					return -1;
				else
					return ActionsHelper.DeleteFiles( list_file, encoding, autodetect_encoding );
			}
			return 0;
		}
	}
}
