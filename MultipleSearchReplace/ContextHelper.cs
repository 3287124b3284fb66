using System;
using System.Text.RegularExpressions;

namespace MultipleSearchReplace
{
	public class SearchResultContext
	{
		// what line contains the text to replace
		public int line_number = -1;
		public string line = "";

		//position of the found string in the line
		public int line_spos = -1;
		public int line_epos = -1;

		//context
		public string context = "";

		//position of the context in the document
		public int context_spos = -1;
		public int context_epos = -1;

		// line number that the context starts at in the document
		public int context_line_start_number = -1;
	}
	
	class ContextHelper
	{
		/// <summary>
		/// Locates the match at ma.Index + splitted_offset in contents, where splitted_offset maps
		/// an index in a split chunk back to the whole text. Returns its line, 1-based line number,
		/// column span, and a context block of up to NumberOfContextLines lines on each side.
		/// </summary>
		public static SearchResultContext GetLineAndContext( string contents, Match ma, int splitted_offset )
		{
            try
            {
				// the SearchResultContext structure to hold all our data
				SearchResultContext src = new SearchResultContext();
				
				// temporary vars for holding string indexes
				int index, start_of_actual_line, end_of_actual_line;
				int start_of_context_line, end_of_context_line;

				//////////////////////////////////////////////////
				// calculate the line number to display to the user
				//////////////////////////////////////////////////

				int line_number = 0;
				index = 0;
				line_number = 1;
                if (Module.DO_NOT_GET_LINE_NUMBERS == false)
                {
                    // Counts "\n" characters before the match position; a match right after
                    // "a\nb\n" is on line 3. When DO_NOT_GET_LINE_NUMBERS is set, line_number
                    // stays -1.
                    while (index < contents.Length && index < (ma.Index + splitted_offset))
                    {
                        index = contents.IndexOf("\n", index);

                        if (index >= (ma.Index + splitted_offset) || index < 0)
                            break;

                        line_number++;
                        index++;
                    }

                    src.line_number = line_number;
                }

				//////////////////////////////////////////////////
				// calculate the actual LINE and position in the
				// line that the search string occured
				//////////////////////////////////////////////////

				// initialise line start position
				start_of_actual_line = 0;

				// check to see if the string was at the start of the file
				if ( ( ma.Index + splitted_offset )  == 0 )
				{
					start_of_actual_line = 0;
				}
				else
				{
					// Searching from the character before the match means a match that itself
					// starts with "\n" is not taken as its own line break.
					int line_offset_from_start_of_string = ma.Index + splitted_offset - 1;
					//movement offset from start of string to \n (NB - before the \n NOT after)
					if ( line_offset_from_start_of_string < 0 )
						line_offset_from_start_of_string = 0;

							
					// find position of last line ending
					start_of_actual_line = contents.LastIndexOf( "\n", line_offset_from_start_of_string );
					if ( start_of_actual_line < 0 )
					{
						start_of_actual_line = 0;
					}
					else
					{
						start_of_actual_line ++;
					}
				}

				// initialise line end position
				end_of_actual_line = 0;
				
				end_of_actual_line = contents.IndexOf( "\n", ma.Index + splitted_offset );
				// Without a later newline the line runs to the last character; otherwise it ends
				// before the "\n", so a "\r" from CRLF stays in the line.
				if ( end_of_actual_line < 0 )
				{
					end_of_actual_line = contents.Length - 1;
				}
				else
				{
					end_of_actual_line -- ;	// move offset to before \n instead of after\n
				}
							
				// extract the line from the source
				src.line = contents.Substring( start_of_actual_line, end_of_actual_line - start_of_actual_line +1 );

				// calculate the position of the string in the current actual line
				src.line_spos = ( ma.Index + splitted_offset )  - start_of_actual_line;
				// line_epos is exclusive; a 3-character match at column 4 gives spos 4, epos 7.
				src.line_epos = src.line_spos + ma.Value.Length;

				//////////////////////////////////////////////////
				// calculate the context for the search text
				//////////////////////////////////////////////////

				// initialise start position
				start_of_context_line = ma.Index + splitted_offset;

                src.context_line_start_number = src.line_number;

				// calculate context start line
				if ( ( ma.Index + splitted_offset )  == 0 )
				{
					start_of_context_line = 0;
				}
				else
				{	//go back finding a line end that number of times
					// Walks back NumberOfContextLines + 1 line breaks; the extra step reaches the
					// break before the first context line. The start offset therefore points at
					// that "\n" rather than after it, unless the start of the text is reached.
					for ( int i = 0; i < SettingsHelper.NumberOfContextLines + 1; i ++ )
					{
						start_of_context_line = contents.LastIndexOf( "\n", start_of_context_line - 1 );
						

						//if we found the end of the line, then we are at the first line
                        if (start_of_context_line <= 0)
                        {                            
                            start_of_context_line = 0;
                            break;
                        }

                        // Stays -1-based when line numbers are off, so it is only meaningful when
                        // line_number was computed.
                        src.context_line_start_number--;
					}
				}

				// initialise end position
				end_of_context_line = ma.Index + splitted_offset;

				// Walks forward NumberOfContextLines + 1 line breaks, the first one ending the
				// match's line. The block ends before the last break found, or at the end of the text.
				for ( int i = 0; i < SettingsHelper.NumberOfContextLines + 1; i++ )
				{
					//if we are at the end of the file, then return the rest 
					if ( (end_of_context_line + 1) >= contents.Length )
					{
						end_of_context_line = ( i == 0 ) ? contents.Length : contents.Length -1;
						break;
					}

					//find next line ending
					end_of_context_line = contents.IndexOf( "\n", end_of_context_line+1 );

					//if we cannot find a line ending, then we are at the last line in the file
					if ( end_of_context_line < 0 )
					{
						end_of_context_line = contents.Length;
						break;
					}
				}
							
				// extract line from the document
				src.context = contents.Substring(start_of_context_line, end_of_context_line - start_of_context_line);		
                src.context_spos = start_of_context_line;
                src.context_epos = end_of_context_line;

				return src;
			}
            catch (Exception e)
            {
                throw e;
            }
		}
	}
}
