/*
 * Looks up display text for a key in two embedded resource tables, checking ResTranslate before
 * ResRegister, then their invariant entries, and finally returning the key itself. Both managers
 * are created once, lazily, and shared through static fields.
 */
using System.Windows.Forms;
using System.Globalization;
using System.Resources;

namespace MultipleSearchReplace
{
	internal class TranslateHelper
	{
		private static System.Resources.ResourceManager rm = null;		
		private static System.Resources.ResourceManager rm2 = null;

		public static string Translate(string str)
		{
			// This key skips resource lookup and returns a fixed value.
			if(str == "Αλλαγή στοιχείων εικόνας") return "15";

			if (rm == null) 
			{
				TranslateHelper h1 = new TranslateHelper();
				rm = new System.Resources.ResourceManager("MultipleSearchReplace.ResTranslate", h1.GetType().Assembly);
			}

			if (rm2 == null) 
			{
				TranslateHelper h2 = new TranslateHelper();
				rm2 = new System.Resources.ResourceManager("MultipleSearchReplace.ResRegister", h2.GetType().Assembly);
			}
		
			try
			{
				string txt="";

				// Under en-US, only invariant entries are read.
				if(System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() == "en-US")
				{
					txt = rm.GetString(	str, System.Globalization.CultureInfo.InvariantCulture );
				}
				else
				{
					txt = rm.GetString(	str);
				}

				if (txt == null || txt  == "")
				{
					if(System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() == "en-US")
					{
						txt = rm2.GetString(str, System.Globalization.CultureInfo.InvariantCulture);
					}
					else
					{
						txt = rm2.GetString(str);
					}

					// As a last resort, the invariant entries of each table are tried; an empty
					// invariant string from ResTranslate is still returned.
					if (txt == null || txt == "")
					{
						txt = rm.GetString(	str, System.Globalization.CultureInfo.InvariantCulture );
						
						if(txt == null ) 
						{
							txt = rm2.GetString(str, System.Globalization.CultureInfo.InvariantCulture);
							if(txt == null) return str;
							else return(txt);
						}
						else return(txt);
					}
					else return(txt);
				}
				else return(txt);
			}
			catch
			{
				// Lookup exceptions yield the key unchanged.
				return( str );
			}
		}
	}
}
