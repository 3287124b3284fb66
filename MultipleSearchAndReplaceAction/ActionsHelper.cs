/*
 * Carries out one file action on every path listed in a text file, one path per line, read with
 * the given encoding: it copies or moves each file into a folder, or deletes it. All three methods
 * handle each line in its own try block, so a failing file shows a message box and the loop goes
 * on to the next line. A failure to open or read the list file ends the call at once. Each method
 * returns 0 when every line succeeded and -1 otherwise, and Main passes that on as the exit code.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Windows.Forms;


namespace MultipleSearchAndReplaceAction
{
	internal class ActionsHelper
	{
		#region static methods
		static public int CopyToFolder( string list_file, string destination, System.Text.Encoding encoding, bool autodetect_encoding, bool overwrite ) 
		{
			bool has_error = false;
			// Holds the destinations written during this call, so that with overwrite on, a later
			// source with the same file name is renamed rather than replacing the copy just made.
			ArrayList copied_files = new ArrayList();
			try
			{
				using ( StreamReader reader = new StreamReader( list_file, encoding, autodetect_encoding ) ) 
				{
					string file;
					while( ( file = reader.ReadLine() ) != null ) 
					{
						try
						{
							string destination_file = Path.Combine( destination, Path.GetFileName( file ) );
							int num = 0;
							// With overwrite off and a.txt present, the loop tries a.0.txt, then
							// a.1.txt, and so on until it finds a free name, putting the counter
							// before the extension.
							if ( ! overwrite || copied_files.IndexOf( destination_file ) >= 0 )
								while ( File.Exists( destination_file ) )
								{
									destination_file = Path.Combine( destination, Path.GetFileNameWithoutExtension( file ) + "." + num.ToString() + Path.GetExtension( file ) );
									num ++;
								}
							// Passing true is harmless here, because the chosen name is either
							// free or meant to be replaced.
							File.Copy( file, destination_file, true );
							copied_files.Add( destination_file );
						}
						catch ( Exception ex )
						{
							MessageBox.Show( "Error:" + ex.ToString() );
							has_error = true;
						}
					}
				}
			}
			catch ( Exception ex )
			{
				MessageBox.Show( "Error:" + ex.ToString() );
				return -1;
			}
			// An empty list file reaches this point with no error and returns 0.
			if ( ! has_error )
				return 0;
			else
				return -1;
		}
		
		static public int MoveToFolder( string list_file, string destination, System.Text.Encoding encoding, bool autodetect_encoding, bool overwrite ) 
		{
			bool has_error = false;
			// Has the same role as copied_files in CopyToFolder, but for moved files.
			ArrayList moved_files = new ArrayList();
			try
			{
				using ( StreamReader reader = new StreamReader( list_file, encoding, autodetect_encoding ) ) 
				{
					string file;
					while( ( file = reader.ReadLine() ) != null ) 
					{
						try
						{
							string destination_file = Path.Combine( destination, Path.GetFileName( file ) );
							int num = 0;
							if ( ! overwrite || moved_files.IndexOf( destination_file ) >= 0 )
								while ( File.Exists( destination_file ) )
								{
									destination_file = Path.Combine( destination, Path.GetFileNameWithoutExtension( file ) + "." + num.ToString() + Path.GetExtension( file ) );
									num ++;
								}
							// File.Move cannot overwrite: with overwrite on, an existing file from
							// before is deleted first, as CopyToFolder overwrites it (never the source itself).
							if ( File.Exists( destination_file ) && Path.GetFullPath( destination_file ) != Path.GetFullPath( file ) )
								File.Delete( destination_file );
							File.Move( file, destination_file );
							moved_files.Add( destination_file );
						}
						catch ( Exception ex )
						{
							MessageBox.Show( "Error:" + ex.ToString() );
							has_error = true;
						}
					}
				}
			}
			catch ( Exception ex )
			{
				MessageBox.Show( "Error:" + ex.ToString() );
				return -1;
			}
			if ( ! has_error )
				return 0;
			else
				return -1;
		}
		
		/// <summary>
		/// Keeps no list of names, because nothing is renamed, and deleting one line's file does
		/// not affect the others.
		/// </summary>
		static public int DeleteFiles( string list_file, System.Text.Encoding encoding, bool autodetect_encoding ) 
		{
			bool has_error = false;
			try
			{
				using ( StreamReader reader = new StreamReader( list_file, encoding, autodetect_encoding ) ) 
				{
					string file;
					while( ( file = reader.ReadLine() ) != null ) 
					{
						try
						{
							File.Delete( file );
						}
						catch ( Exception ex )
						{
							MessageBox.Show( "Error:" + ex.ToString() );
							has_error = true;
						}
					}
				}
			}
			catch ( Exception ex )
			{
				MessageBox.Show( "Error:" + ex.ToString() );
				return -1;
			}
			if ( ! has_error )
				return 0;
			else
				return -1;
		}
		#endregion
	}
	
}
