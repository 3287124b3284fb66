/*
 * Models search output. SearchResult keeps run totals, and SearchResultFile describes one matched
 * file and owns its matches. The context classes locate a match inside Word, Excel or PowerPoint
 * content. AddSearchResultMatch keeps SearchResultMatches and the parallel SearchResultMatchesSpos
 * list in step. It inserts in document order unless the main form's find-only flag is set; in that
 * case it appends, and QuickSort can later order both lists by spos. The remaining ArrayList
 * subclasses add typed indexers and lookups of excluded matches by path, start position and value,
 * and LastBackupStringArrayList switches an undo menu item on the main form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace MultipleSearchReplace
{
	public class SearchResult
	{
		/// <summary>
		/// The shown code sets these totals to zero and does nothing else with them.
		/// </summary>
		public int TotalFiles = 0;
		public int TotalMatches = 0;
		
		public int TotalMatchesForMatchIndexAll = 0;
	
		public SearchResult()
		{
		}
	}
	
	public class SearchResultFile
	{
		public string FilePath = "";
		public string Name = "";
		public string Path = "";
		public DateTime Date = DateTime.Now;
		public string Attributes = "";
		public decimal SizeInKB = -1;
		public string Type = "";

		/// <summary>
		/// Read by FoundString, which joins the values with commas.
		/// </summary>
		public IntArrayList Found = new IntArrayList();
		
		public bool IsWordDocument = false;
		public bool IsExcelDocument = false;	
		public bool IsPowerPointDocument = false;
		public bool IsPDFDocument = false;
		public bool IsArchive = false;
		public bool IsBinary = false;
		public bool IsFileSearch = false;
		public string UnCompressedFilepath = "";
		public string CompressedFilepath = "";
		public string InitialCompressedFilepath = "";
		/// <summary>
		/// Stays null until assigned, unlike the other lists here, which start empty.
		/// </summary>
		public IntArrayList PartsIndexes = null;

		/// <summary>
		/// Appends a comma after every item but the last, so 2, 0, 5 gives "2,0,5", and an empty
		/// Found gives an empty string.
		/// </summary>
		public string FoundString
		{
			get
			{
				string s = "";
				for(int z=0;z<this.Found.Count;z++)
				{
					s = s + this.Found[z].ToString();
					if(z != this.Found.Count-1)
					{
						s = s + ",";
					}
				}
				
				return s;
			}
		}
		
		/// <summary>
		/// The two lists are parallel: index i of SearchResultMatchesSpos holds the spos of match
		/// i. Every add, insert and swap below changes both lists at the same index.
		/// </summary>
		public ArrayList SearchResultMatches = new ArrayList();
		public List<int> SearchResultMatchesSpos = new List<int>();

		/// <summary>
		/// Set after the first QuickSort call, and later calls then skip sorting.
		/// </summary>
		public bool QuickSortComplete = false;

		/// <summary>
		/// Unless the main form exists with find-only on, this walks the existing matches and
		/// inserts srm before the first one it should precede; if none qualifies, it appends. The
		/// ordering keys depend on the file type of srm and are also read from each existing match,
		/// so every match in such a file needs that context set.
		/// </summary>
		public void AddSearchResultMatch(SearchResultMatch srm)
		{
			if(frmMain.Instance == null || !frmMain.Instance.SearchCriteria.chkFindOnly)
			{			
				for(int i=0;i<this.SearchResultMatches.Count;i++)
				{
					SearchResultMatch currSrm = (SearchResultMatch)this.SearchResultMatches[i];

					// Excel matches are ordered by row, then column, then spos; for example, row 2
					// column 5 goes before row 3 column 1.
					if(srm.SearchResultFile.IsExcelDocument)
					{
						bool shouldInsert = false;
						if(srm.SearchResultExcelContext.Row < currSrm.SearchResultExcelContext.Row)
						{
							shouldInsert = true;
						}
						else if(srm.SearchResultExcelContext.Row == currSrm.SearchResultExcelContext.Row)
						{
							if(srm.SearchResultExcelContext.Col < currSrm.SearchResultExcelContext.Col)
							{
								shouldInsert = true;
							}
							else if(srm.SearchResultExcelContext.Col == currSrm.SearchResultExcelContext.Col)
							{
								if(srm.spos < currSrm.spos)
								{
									shouldInsert = true;
								}
							}
						}
								
						if(shouldInsert)
						{
							this.SearchResultMatches.Insert(i, srm);
							this.SearchResultMatchesSpos.Insert(i, srm.spos);
							return;
						}
					}
					else if(srm.SearchResultFile.IsPowerPointDocument)
					{
						bool shouldInsert = false;
						if(srm.SearchResultPowerPointContext.Slide < currSrm.SearchResultPowerPointContext.Slide ||
							(srm.SearchResultPowerPointContext.Slide == currSrm.SearchResultPowerPointContext.Slide && 
							srm.SearchResultPowerPointContext.Shape < currSrm.SearchResultPowerPointContext.Shape))
						{
							shouldInsert = true;
						}
						else if(srm.SearchResultPowerPointContext.Slide == currSrm.SearchResultPowerPointContext.Slide && 
							srm.SearchResultPowerPointContext.Shape == currSrm.SearchResultPowerPointContext.Shape)
						{
							if(srm.spos < currSrm.spos)
							{
								shouldInsert = true;
							}
						}
								
						if(shouldInsert)
						{
							this.SearchResultMatches.Insert(i, srm);
							this.SearchResultMatchesSpos.Insert(i, srm.spos);
							return;
						}
					}
					else if(srm.SearchResultFile.IsWordDocument)
					{
						bool shouldInsert = false;
						// Body text is ordered by paragraph number, then spos. A Word match that
						// is neither normal nor a header or footer never sets shouldInsert, so it
						// is appended at the end.
						if(srm.SearchResultWordContext.IsNormal)
						{
							if(srm.SearchResultWordContext.ParagraphNumber < currSrm.SearchResultWordContext.ParagraphNumber)
							{
								shouldInsert = true;
							}
							else if(srm.SearchResultWordContext.ParagraphNumber == currSrm.SearchResultWordContext.ParagraphNumber)
							{
								if(srm.spos < currSrm.spos)
								{
									shouldInsert = true;
								}
							}
						}
						else if(srm.SearchResultWordContext.IsHeader || srm.SearchResultWordContext.IsFooter)
						{
							// Headers and footers are ordered by section, then header number, then
							// spos.
							if(srm.SearchResultWordContext.SectionNumber < currSrm.SearchResultWordContext.SectionNumber ||
								(srm.SearchResultWordContext.SectionNumber == currSrm.SearchResultWordContext.SectionNumber &&
								srm.SearchResultWordContext.HeaderNumber < currSrm.SearchResultWordContext.HeaderNumber))
							{
								shouldInsert = true;
							}
							else if(srm.SearchResultWordContext.SectionNumber == currSrm.SearchResultWordContext.SectionNumber &&
							srm.SearchResultWordContext.HeaderNumber == currSrm.SearchResultWordContext.HeaderNumber)
							{
								if(srm.spos < currSrm.spos)
								{
									shouldInsert = true;
								}
							}
						}
								
						if(shouldInsert)
						{
							this.SearchResultMatches.Insert(i, srm);
							this.SearchResultMatchesSpos.Insert(i, srm.spos);
							return;
						}
					}
					else
					{
						// Other files are ordered by spos alone. The test is strict, so a match
						// whose spos equals earlier ones lands after all of them.
						if(srm.spos < currSrm.spos)
						{
							this.SearchResultMatches.Insert(i, srm);
							this.SearchResultMatchesSpos.Insert(i, srm.spos);
							return;
						}
					}
				}
			}
			else
			{
				// Find-only mode appends in arrival order, leaving QuickSort to order by spos
				// later.
				this.SearchResultMatches.Add(srm);
				this.SearchResultMatchesSpos.Add(srm.spos);
				
				return;
			}
			
			// Reached when no existing match should follow srm, including when the list is empty.
			this.SearchResultMatches.Add(srm);
			this.SearchResultMatchesSpos.Add(srm.spos);
		}

		/// <summary>
		/// Partitions the range left..right of both parallel lists around pivot, the spos at right.
		/// leftPtr climbs past smaller values, rightPtr falls from right past larger ones, and
		/// out-of-place pairs are exchanged until the pointers cross. The pivot is then moved to
		/// leftPtr, and that index is returned.
		/// </summary>
		public int partitionFunc(int left, int right, int pivot)
		{
			int leftPtr = left-1;
			int rightPtr = right;

			while(true)
			{
				// Needs no bounds check, because the pivot value sits at right and is not less
				// than itself, so the scan stops there at the latest.
				while(this.SearchResultMatchesSpos[++leftPtr] < pivot)
				{
					//do nothing
				} // end while

				// The rightPtr > 0 guard keeps the scan from passing index 0, though it may go
				// below left.
				while(rightPtr > 0 && this.SearchResultMatchesSpos[--rightPtr] > pivot)
				{
					//do nothing
				} // end while
		  
				if(leftPtr >= rightPtr) //if pointers cross, partition done
				{					
					break;
				}
	  		    
	  			SearchResultMatch ol = (SearchResultMatch)this.SearchResultMatches[leftPtr];
				SearchResultMatch or = (SearchResultMatch)this.SearchResultMatches[rightPtr];
	  			
	  			int spl = this.SearchResultMatchesSpos[leftPtr];
	  			int spr = this.SearchResultMatchesSpos[rightPtr];
	  			
				// Swaps two positions with remove and insert. With A,B,C and pointers 0 and 2:
				// RemoveAt(0) gives B,C, Insert(1,A) gives B,A,C, RemoveAt(2) gives B,A, and
				// Insert(0,C) gives C,B,A.
				this.SearchResultMatches.RemoveAt(leftPtr);
				this.SearchResultMatches.Insert(rightPtr-1, ol);
				this.SearchResultMatches.RemoveAt(rightPtr);
				this.SearchResultMatches.Insert(leftPtr, or);
				//swap local spos
				this.SearchResultMatchesSpos.RemoveAt(leftPtr);
				this.SearchResultMatchesSpos.Insert(rightPtr-1, spl);
				this.SearchResultMatchesSpos.RemoveAt(rightPtr);
				this.SearchResultMatchesSpos.Insert(leftPtr, spr);
			} // end while

			// Moves the pivot from right to the boundary at leftPtr with the same
			// remove-and-insert swap; this is skipped when the pivot is already there.
			if(leftPtr != right)
			{
	  			SearchResultMatch o1 = (SearchResultMatch)this.SearchResultMatches[leftPtr];
				SearchResultMatch o2 = (SearchResultMatch)this.SearchResultMatches[right];
	  			
	  			int s1 = this.SearchResultMatchesSpos[leftPtr];
	  			int s2 = this.SearchResultMatchesSpos[right];
	  			
				this.SearchResultMatches.RemoveAt(leftPtr);
				this.SearchResultMatches.Insert(right-1, o1);
				this.SearchResultMatches.RemoveAt(right);
				this.SearchResultMatches.Insert(leftPtr, o2);
				//swap local spos
				this.SearchResultMatchesSpos.RemoveAt(leftPtr);
				this.SearchResultMatchesSpos.Insert(right-1, s1);
				this.SearchResultMatchesSpos.RemoveAt(right);
				this.SearchResultMatchesSpos.Insert(leftPtr, s2);
			}

			return(leftPtr);
		}

		public void quickSort(int left, int right)
		{
			// Ranges of zero or one element return at once.
			if(left >= right) return;
			// Sorts on spos only, so it ignores the Excel, PowerPoint and Word keys that
			// AddSearchResultMatch uses.
			int pivot = this.SearchResultMatchesSpos[right];
			int partition = partitionFunc(left, right, pivot);
			
			quickSort(left, partition-1);
			quickSort(partition+1, right);
		}

		public void QuickSort()
		{
			if(!this.QuickSortComplete)
			{
				// An empty list calls quickSort(0, -1), which returns at once.
				quickSort(0, this.SearchResultMatchesSpos.Count-1);
			}

			this.QuickSortComplete = true;
		}
		
		public string AttributesString
		{
			get
			{
				// Recomputed from FilePath on every read, not taken from the Attributes field.
				return FileAttributesHelper.GetAttributesString(FilePath);
			}
		}
		
		public string FileType
		{
			get
			{
				// Folders found by a file-name search read as the translated word Folder.
				if(this.IsFileSearch && Directory.Exists(this.FilePath))
				{
					return TranslateHelper.Translate("Folder");
				}
				else
				{
					NativeMethods.SHFILEINFO shinfo = new NativeMethods.SHFILEINFO();

					uint SHGFI_TYPENAME = 0x000000400;
					// SHGFI_USEFILEATTRIBUTES makes the shell use the passed Normal attribute
					// instead of reading the file, so the type name comes from the path's
					// extension and the file need not exist.
					uint SHGFI_USEFILEATTRIBUTES = 0x000000010;
					uint dwFAttributes = (uint)FileAttributes.Normal;
		 
					NativeMethods.SHGetFileInfo(this.FilePath, dwFAttributes, ref shinfo, (uint)System.Runtime.InteropServices.Marshal.SizeOf(shinfo), SHGFI_USEFILEATTRIBUTES | SHGFI_TYPENAME);
					return shinfo.szTypeName;
				}
			}
		}
	}
	
	public class SearchResultMatch
	{
		/// <summary>
		/// Stays -1 until set; spos is the key for every ordering in SearchResultFile.
		/// </summary>
		public int spos = -1;
		public int epos = -1;
		public int line = -1;
		public int CharPosInLine = -1;
		public string value = "";
		
		public SearchResultFile SearchResultFile = null;
		public SearchResultContext SearchResultContext = null;

		public int SearchTermIndex = -1;

		public SearchResultPowerPointContext SearchResultPowerPointContext = null;
		public SearchResultExcelContext SearchResultExcelContext = null;
		public SearchResultWordContext SearchResultWordContext = null;

		public int PPCharPosInTextRange = -1;
		public int PDFPage = -1;

		public System.Text.RegularExpressions.GroupCollection Groups = null;
		public string[] GroupNames = null;
		public System.Text.RegularExpressions.CaptureCollection Captures = null;

		public int SplittedOffset = 0;

		public bool FileSearchFilename = false;
		public bool FileSearchDirectory = false;
	}

	public class SearchResultPowerPointContext
	{
		public int Slide = -1;
		public int Shape = -1;
		public string Text = "";
		public int ShapeSpos = -1;
		public bool IsNotesPage = false;
	}
	public class SearchResultWordContext
	{
		public bool IsHeader = false;
		public bool IsFooter = false;
		/// <summary>
		/// Defaults to body text. AddSearchResultMatch orders body matches by ParagraphNumber and
		/// header or footer matches by SectionNumber and HeaderNumber.
		/// </summary>
		public bool IsNormal = true;
		public bool IsBookmark = false;
		public bool IsShape = false;
		public bool IsComment = false;		
		public int BookmarkNumber = -1;
		public int SectionNumber = -1;
		public int HeaderNumber = -1;
		public int ParagraphNumber = -1;
		public int ShapeNumber = -1;
		public int ShapeGroupItemNumber = -1;
		public int ShapeGroupItemNumber2 = -1;
		public int CommentNumber = -1;
		public string Text = "";
	}
	public class SearchResultExcelContext
	{
		public int Worksheet = -1;
		public int Row = -1;
		public int Col = -1;
	}

	public class ShortExcludedSearchResultMatchCollection : ArrayList
	{
		// Declare the Item property.
		public ShortExcludedSearchResultMatch this[int index]
		{
			get
			{
				return (ShortExcludedSearchResultMatch) base[index];
			}
			set 
			{
				base[index] = value;
			}
		}

		/// <summary>
		/// A linear search that returns the first record whose path, spos and value all match,
		/// comparing strings with == (ordinal and case-sensitive). Returns null when no record
		/// matches.
		/// </summary>
		public ShortExcludedSearchResultMatch Select(string filepath, int spos, string value)
		{
			for(int i=0;i<this.Count;i++)
			{
				ShortExcludedSearchResultMatch srm = this[i];
				if(srm.SearchResultFilepath == filepath && srm.spos == spos && srm.value == value)
				{				
					return srm;
				}
			}			
			return null;
		}
	}

	public class SearchResultFileCollection : ArrayList
	{
		// Declare the Item property.
		public SearchResultFile this[int index]
		{
			get
			{
				return (SearchResultFile) base[index];
			}
			set 
			{
				base[index] = value;
			}
		}
	}
	
	public class SearchResultMatchCollection : ArrayList
	{
		// Declare the Item property.
		public SearchResultMatch this[int index]
		{
			get
			{
				return (SearchResultMatch) base[index];
			}
			set 
			{
				base[index] = value;
			}
		}

		/// <summary>
		/// The same lookup over full matches; it reads the path through each match's
		/// SearchResultFile, which must be non-null.
		/// </summary>
		public SearchResultMatch Select(string filepath, int spos, string value)
		{
			for(int i=0;i<this.Count;i++)
			{
				SearchResultMatch srm = this[i];
				if(srm.SearchResultFile.FilePath == filepath && srm.spos == spos && srm.value == value)
				{				
					return srm;
				}
			}			
			return null;
		}
	}
	
	public class StringArrayList : ArrayList
	{
		// Declare the Item property.
		public string this[int index]
		{
			get
			{
				return (string) base[index];
			}
			set 
			{
				base[index] = value;
			}
		}
	}

	/// <summary>
	/// Disables the main form's undo item when created and enables it on each Add through this
	/// type.
	/// </summary>
	public class LastBackupStringArrayList : StringArrayList
	{
		public LastBackupStringArrayList() : base()
		{
			if(frmMain.Instance != null)
			{
				frmMain.Instance.undoToolStripMenuItem2.Enabled = false;
			}
		}
		/// <summary>
		/// An overload taking string rather than an override, so a call through an ArrayList
		/// reference goes to ArrayList.Add and leaves the menu item unchanged.
		/// </summary>
		public void Add(string str)
		{
			base.Add(str);
			if(frmMain.Instance != null)
			{
				frmMain.Instance.undoToolStripMenuItem2.Enabled = true;
			}
		}
	}

	public class IntArrayList : ArrayList
	{
		// Declare the Item property.
		public int this[int index]
		{
			get
			{
				// Unboxes to int, so every stored item must be a boxed int or the cast throws.
				return (int) base[index];
			}
			set 
			{
				base[index] = value;
			}
		}
	}

	public class ShortExcludedSearchResultMatch
	{
		public int spos = -1;
		public string value = "";
		public string description = "";
		public string SearchResultFilepath = "";
	}
}
