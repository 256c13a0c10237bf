/*
 * Reads and writes an archive stored in one file: a leading marker byte, then for each stored file
 * a header followed by its compressed bytes. The constructor either checks the marker and loads
 * every header into archiveEntries, or creates a file that holds only the marker. Each public
 * operation opens the shared archiveStream field, calls private helpers that read or write through
 * it, and closes it again, so the helpers only work while a stream is open. archiveEntries is kept
 * sorted by name so that BinarySearch can find, insert and skip entries. ICompressor does the
 * packing, reading from or writing to that stream.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections;
using HuffmanCompressor;

namespace CompressorGUI
{
	/// <summary>
	/// Summary description for Archive.
	/// </summary>
	public class Archive
	{
		public const int			OK					= 0;
		public const int			UnknownArchive		= 1;

		/// <summary>
		/// Written at offset 0 of every new archive and compared with the first byte when one is
		/// opened; the first header starts at offset 1.
		/// </summary>
		private const byte			ArchiveCode			= 0x89;
		private const int			BufferSize			= 65536;

		private string				archiveName;
		private ICompressor			compressor;
		private ProgressBar			progressBar;
		private Label				progressLabel;

		/// <summary>
		/// Sorted by ArchiveEntry.CompareTo. ReadAllHeaders sorts it, and AddFile inserts at the
		/// search position, so BinarySearch stays valid.
		/// </summary>
		private ArrayList			archiveEntries;
		private FileStream			archiveStream;

		private int					status;

		public ArrayList ArchiveEntries
		{
			get
			{
				return this.archiveEntries;
			}
		}

		public string ArchiveName
		{
			get
			{
				return this.archiveName;
			}
		}

		public long UncompressedSize
		{
			get
			{
				long unSize = 0;
				foreach (ArchiveEntry ae in archiveEntries)
				{
					unSize += ae.UncompressedSize;
				}
				return unSize;
			}
		}

		public long CompressedSize
		{
			get
			{
				long coSize = 0;
				foreach (ArchiveEntry ae in archiveEntries)
				{
					coSize += ae.CompressedSize;
				}
				return coSize;
			}
		}

		public int Status
		{
			get
			{
				return this.status;
			}
		}

		/// <summary>
		/// Open reads the marker and all headers, then closes the file. Create writes only the
		/// marker. Any other mode opens nothing and leaves status at 0, which is OK.
		/// </summary>
		public Archive(string archiveName, HuffmanCompressor.ICompressor compressor, ProgressBar progressBar,
			Label progressLabel, FileMode fileMode)
		{
			this.archiveName	= archiveName;
			this.compressor		= compressor;
			this.progressBar	= progressBar;
			this.progressLabel	= progressLabel;
			
			this.archiveEntries	= new ArrayList();

			if (fileMode == System.IO.FileMode.Open)
			{
				this.archiveStream	= new FileStream(this.archiveName, fileMode);
				if (this.archiveStream.ReadByte() == Archive.ArchiveCode)
				{
					this.status		= OK;
					this.ReadAllHeaders();
				}
				else
				{
					this.status = UnknownArchive;
				}
				this.archiveStream.Close();
			}
			else if (fileMode == System.IO.FileMode.Create)
			{
				this.archiveStream	= new FileStream(this.archiveName, fileMode);
				this.archiveStream.WriteByte(Archive.ArchiveCode);
				this.archiveStream.Close();
				this.status		= OK;
			}
		}

		/// <summary>
		/// The key carries only a name, because CompareTo compares names alone. Returns null when
		/// no entry has that name.
		/// </summary>
		public ArchiveEntry GetArchiveEntry(string fileName)
		{
			int ind = this.archiveEntries.BinarySearch(new ArchiveEntry(fileName, 0, 0, 0, 0));
			if (ind >= 0)
			{
				return (ArchiveEntry)this.archiveEntries[ind];
			}
			return null;
		}
		
		public void AddFiles(string[] fileNames)
		{
			this.archiveStream	= new FileStream(this.archiveName, FileMode.Append);
			try
			{
				foreach (string s in fileNames)
				{
					this.AddFile(s);
				}
			}
			finally
			{
				this.archiveStream.Close();
			}
		}

		/// <summary>
		/// Matching entries are dropped from the list first, and the file is rewritten only if at
		/// least one matched. The old file is renamed with a trailing ~, a new file gets the marker
		/// and every remaining entry in list order, and then the renamed file is deleted.
		/// </summary>
		public void RemoveFiles(string[] fileNames)
		{
			bool removed	= false;
			foreach (string s in fileNames)
			{
				if(this.RemoveFile(s))
				{
					removed = true;
				}
			}
			if (removed)
			{
				// Archiv in "Archivname~" umbenennen
				string tmpName	= this.archiveName + "~";
				File.Move(this.archiveName, tmpName);
				
				// Das neue Archiv erstellen
				this.archiveStream	= new FileStream(this.archiveName, FileMode.Create);
				FileStream fs		= new FileStream(tmpName, FileMode.Open);
				this.archiveStream.WriteByte(Archive.ArchiveCode);
	
				// Alle verbliebenen Dateien übertragen
				foreach (ArchiveEntry entry in this.archiveEntries)
				{
					long	size			= entry.DataSize;
					int		sizeInBuffer	= (int)Math.Min(size, BufferSize);
					byte[]	buffer			= new byte[BufferSize];
					// The old DataPosition must be read before HeaderPosition is moved into the
					// new file, because DataPosition is derived from HeaderPosition.
					fs.Position			= entry.DataPosition;
					entry.HeaderPosition= this.archiveStream.Position;
					this.WriteHeader(entry, false);
					// Copies DataSize bytes in chunks. For 150000 bytes the chunks are 65536,
					// 65536 and 18928.
					while (size > 0)
					{
						fs.Read(buffer, 0, sizeInBuffer);
						this.archiveStream.Write(buffer, 0, sizeInBuffer);
						size			-= sizeInBuffer;
						sizeInBuffer	= (int)Math.Min(size, BufferSize);
					}
				}
				this.archiveStream.Close();
				fs.Close();
				File.Delete(tmpName);
			}
		}

		/// <summary>
		/// A trailing backslash lets names be appended, so C:\out becomes C:\out\. Without
		/// overWrite, each existing target asks first, and Cancel skips only that file.
		/// </summary>
		public void ExtractFiles(string[] fileNames, string path, bool overWrite)
		{
			this.archiveStream	= new FileStream(this.archiveName, FileMode.Open);
			if (path[path.Length - 1] != '\\')
			{
				path += '\\';
			}
			try
			{
				foreach (string s in fileNames)
				{
					if (File.Exists(path + s))
					{
						if (!overWrite && (MessageBox.Show(("Soll die Datei " + s + " überschrieben werden?"),
							"Datei existiert bereits", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK))
						{
							continue;
						}
					}
					this.ExtractFile(s, path);
				}
			}
			finally
			{
				this.archiveStream.Close();
			}
		}

		// ****************************************** Hilfs-Methoden ******************************************

		private void WriteHeader(ArchiveEntry entry, bool setToPosition)
		{
			// Layout: one length byte, one byte per name character, then UncompressedSize,
			// CompressedSize and DataSize as four bytes each, most significant first. That is 13
			// bytes plus the name length, matching ArchiveEntry.HeaderSize. With setToPosition the
			// header goes to HeaderPosition and the stream then returns to where it was.
			long oldPos	= 0;
			if (setToPosition)
			{
				oldPos	= this.archiveStream.Position;
				this.archiveStream.Position = entry.HeaderPosition;
			}
			this.archiveStream.WriteByte((byte)entry.FileName.Length);
			for (int i = 0; i < entry.FileName.Length; i++)
			{
				this.archiveStream.WriteByte((byte)entry.FileName[i]);
			}
			for (int i = 3; i >= 0; i--)
			{
				// For 300 (0x12C) the bytes are 00 00 01 2C; only the low 32 bits are stored.
				this.archiveStream.WriteByte((byte)((entry.UncompressedSize >> (i * 8)) & 0xFF));
			}
			for (int i = 3; i >= 0; i--)
			{
				this.archiveStream.WriteByte((byte)((entry.CompressedSize >> (i * 8)) & 0xFF));
			}
			for (int i = 3; i >= 0; i--)
			{
				this.archiveStream.WriteByte((byte)((entry.DataSize >> (i * 8)) & 0xFF));
			}
			if (setToPosition)
			{
				this.archiveStream.Position	= oldPos;
			}
		}

		private ArchiveEntry ReadHeader()
		{
			long pos			= this.archiveStream.Position;
			string fileName		= "";
			int nameLength		= this.archiveStream.ReadByte();
			for (int i = 0; i < nameLength; i++)
			{
				fileName		+= Convert.ToChar(this.archiveStream.ReadByte());
			}
			long unSize		= 0;
			for (int i = 3; i >= 0; i--)
			{
				unSize		+= this.archiveStream.ReadByte() << (i * 8);
			}
			long coSize		= 0;
			for (int i = 3; i >= 0; i--)
			{
				coSize		+= this.archiveStream.ReadByte() << (i * 8);
			}
			long dataSize	= 0;
			for (int i = 3; i >= 0; i--)
			{
				dataSize	+= this.archiveStream.ReadByte() << (i * 8);
			}
			return new ArchiveEntry(fileName, unSize, coSize, dataSize, pos);
		}
		
		/// <summary>
		/// Starts after the marker and moves from header to header by skipping each entry's
		/// DataSize bytes until the end of the file, then sorts the entries for BinarySearch.
		/// </summary>
		private void ReadAllHeaders()
		{
			while (this.archiveStream.Position < this.archiveStream.Length)
			{
				ArchiveEntry ae		= this.ReadHeader();
				this.archiveStream.Position	+= ae.DataSize;
				this.archiveEntries.Add(ae);
			}
			this.archiveEntries.Sort();
		}

		/// <summary>
		/// A name already listed is skipped silently. Otherwise header space is reserved at the
		/// end, the compressor writes the data after it, and the header is filled in last, once the
		/// sizes are known.
		/// </summary>
		private void AddFile(string fileName)
		{
			int ind = this.archiveEntries.BinarySearch(new ArchiveEntry(fileName, 0, 0, 0, 0));
			if (ind < 0)
			{
				FileStream fs		= new FileStream(fileName, FileMode.Open, FileAccess.Read);
				try
				{
					this.compressor.Init(fs, this.archiveStream, this.progressBar);
					if (this.progressLabel != null)
					{
						this.progressLabel.Text	= fileName.Substring(fileName.LastIndexOf('\\') + 1);
						this.progressLabel.Refresh();
					}
					ArchiveEntry entry	= new ArchiveEntry(fileName, fs.Length, 0, 0, this.archiveStream.Position);
					this.archiveStream.Position = entry.DataPosition;

					entry.CompressedSize= this.compressor.Compress(entry.UncompressedSize);
					entry.DataSize		= this.archiveStream.Position - entry.DataPosition;
					// Seeks back to the reserved header and then returns to the end, so the next
					// file appends after this one. The header never lies before the point where
					// the file ended when Append opened it.
					this.WriteHeader(entry, true);

					// The failed search encodes the insertion point: with entries a and c,
					// searching b returns -2, and ~(-2) is 1.
					this.archiveEntries.Insert(~ind, entry);
				}
				finally
				{
					fs.Close();
				}
			}
		}
		
		private bool RemoveFile(string fileName)
		{
			int ind = this.archiveEntries.BinarySearch(new ArchiveEntry(fileName, 0, 0, 0, 0));
			if (ind >= 0)
			{
				this.archiveEntries.RemoveAt(ind);
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Assumes the name is listed. Decompress gets CompressedSize, the value Compress returned,
		/// and reads from the entry's data start.
		/// </summary>
		private void ExtractFile(string fileName, string path)
		{
			FileStream fs = new FileStream(path + fileName, FileMode.Create);
			ArchiveEntry entry = (ArchiveEntry)this.archiveEntries[this.archiveEntries.BinarySearch(new ArchiveEntry(fileName, 0, 0, 0, 0))];
			this.compressor.Init(this.archiveStream, fs, this.progressBar);
			if (this.progressLabel != null)
			{
				this.progressLabel.Text	= fileName;
				this.progressLabel.Refresh();
			}
			this.archiveStream.Position = entry.DataPosition;
			this.compressor.Decompress(entry.CompressedSize);
			fs.Close();
		}
	}
}
