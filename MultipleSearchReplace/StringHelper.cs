using System;
using System.Globalization;
using System.Text;

namespace MultipleSearchReplace
{
    class StringHelper
    {
        /// <summary>
        /// Expands the escape sequences of a C# string literal: \n \r \t \0 \a \b \f \v \\ \"
        /// \', \xH to \xHHHH (one to four hex digits), \uHHHH and \UHHHHHHHH. Any other
        /// backslash, and one ending the text, is kept as it is, e.g. "C:\temp" stays unchanged
        /// except for the "\t".
        /// </summary>
        public static string StringFromCSharpLiteral(string str)
        {
            StringBuilder sb = new StringBuilder(str.Length);
            int i = 0;
            while (i < str.Length)
            {
                char c = str[i];
                if (c != '\\' || i + 1 >= str.Length)
                {
                    sb.Append(c);
                    i++;
                    continue;
                }

                char e = str[i + 1];
                i += 2;
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case '0': sb.Append('\0'); break;
                    case 'a': sb.Append('\a'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'v': sb.Append('\v'); break;
                    case '\\': sb.Append('\\'); break;
                    case '"': sb.Append('"'); break;
                    case '\'': sb.Append('\''); break;
                    case 'x':
                    case 'u':
                    case 'U':
                        int min = (e == 'x') ? 1 : (e == 'u' ? 4 : 8);
                        int max = (e == 'x') ? 4 : min;
                        int len = 0;
                        while (len < max && i + len < str.Length && Uri.IsHexDigit(str[i + len])) len++;
                        int code;
                        if (len >= min && int.TryParse(str.Substring(i, len), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code) && code <= 0x10FFFF)
                        {
                            // Code units up to FFFF go in as they are, so surrogate pairs
                            // written as two \u escapes join up again.
                            if (code <= 0xFFFF) sb.Append((char)code);
                            else sb.Append(char.ConvertFromUtf32(code));
                            i += len;
                        }
                        else
                        {
                            sb.Append('\\').Append(e);
                        }
                        break;
                    default:
                        sb.Append('\\').Append(e);
                        break;
                }
            }
            return sb.ToString();
        }
    }
}
