/*
 * Holds one archive member's name, sizes and header offset, and derives where its data starts.
 * CompareTo orders entries by name only, which Archive relies on for sorting and for BinarySearch
 * with a key that carries only a name.
 */
using System;

namespace CompressorGUI
{
	/// <summary>
	/// Summary description for ArchiveEntry.
	/// </summary>
	public class ArchiveEntry : IComparable
	{
		private string	fileName;
		private long	uncompressedSize;
		private long	compressedSize;
		private long	dataSize;
		private long	headerPosition;
		
		public string FileName
		{
			get
			{
				return this.fileName;
			}
		}
		
		public long UncompressedSize
		{
			get
			{
				return this.uncompressedSize;
			}
			set
			{
				this.uncompressedSize	= value;
			}
		}

		public long CompressedSize
		{
			get
			{
				return this.compressedSize;
			}
			set
			{
				this.compressedSize		= value;
			}
		}

		public long DataSize
		{
			get
			{
				return this.dataSize;
			}
			set
			{
				this.dataSize			= value;
			}
		}

		public long HeaderPosition
		{
			get
			{
				return this.headerPosition;
			}
			set
			{
				this.headerPosition		= value;
			}
		}

		public long DataPosition
		{
			get
			{
				// With the header at offset 1 and the name a.txt, data starts at 1 + 18 = 19.
				return (this.headerPosition + this.HeaderSize);
			}
		}

		public long HeaderSize
		{
			get
			{
				// One length byte plus three four-byte size fields gives 13; a five-character name
				// gives 18.
				return (this.fileName.Length + 13);
			}
		}

		public ArchiveEntry(string fileName, long uSize, long cSize, long dataSize, long headerPosition)
		{
			// Keeps only the text after the last \ or /, so C:\docs\a.txt becomes a.txt. With no
			// separator the whole name stays.
			this.fileName			= fileName.Substring(fileName.LastIndexOfAny(new char[] {'\\', '/'}) + 1);
			this.uncompressedSize	= uSize;
			this.compressedSize		= cSize;
			this.DataSize			= dataSize;
			this.headerPosition		= headerPosition;
		}
	
		public int CompareTo(object obj)
		{
			return this.fileName.CompareTo(((ArchiveEntry)obj).FileName);
		}
	}
}
