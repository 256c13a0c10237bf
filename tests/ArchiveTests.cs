/*
 * Tests round-trip files through an archive named test.caf in a fresh temporary directory that
 * Dispose deletes: each test writes source files, builds an Archive with FileMode.Create, reopens
 * it with FileMode.Open and checks its entries, extracted bytes or status. All Archives share one
 * ProgressBar, so extraction checks can also read its final value.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using CompressorGUI;
using Xunit;

namespace CompressorGUI.Tests
{
	/// <summary>
	/// Runs the archive jobs as MainForm does: a new Archive with a HuffmanCompressor, a real
	/// ProgressBar and no label.
	/// </summary>
	public class ArchiveTests : IDisposable
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so every test gets its own random directory.
		/// </summary>
		private string		dir		= Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		private ProgressBar	bar		= new ProgressBar();

		public ArchiveTests()
		{
			Directory.CreateDirectory(this.dir);
		}

		public void Dispose()
		{
			Directory.Delete(this.dir, true);
		}

		private string WriteFile(string name, byte[] data)
		{
			string path = Path.Combine(this.dir, name);
			File.WriteAllBytes(path, data);
			return path;
		}

		private Archive NewArchive(FileMode mode)
		{
			return new Archive(Path.Combine(this.dir, "test.caf"), new HuffmanCompressor.HuffmanCompressor(),
				this.bar, null, mode);
		}

		private void AssertExtracts(Archive archive, string name, byte[] expected)
		{
			string target = Path.Combine(this.dir, "out");
			Directory.CreateDirectory(target);
			archive.ExtractFiles(new string[] { name }, target, false);
			Assert.Equal(expected, File.ReadAllBytes(Path.Combine(target, name)));
			// The shared bar must end at its maximum after extraction, even for an empty file.
			Assert.Equal(this.bar.Maximum, this.bar.Value);
		}

		/// <summary>
		/// Cases are an empty file, 1000 zero bytes (one byte value, so one bit per byte), each
		/// byte value once, and 200000 seeded random bytes, which span more than three 65536-byte
		/// buffers.
		/// </summary>
		public static TheoryData<byte[]> Contents()
		{
			byte[] all		= new byte[256];
			byte[] large	= new byte[200000];
			for (int i = 0; i < 256; i++)
			{
				all[i] = (byte)i;
			}
			new Random(1).NextBytes(large);
			return new TheoryData<byte[]> { new byte[0], new byte[1000], all, large };
		}

		[Theory]
		[MemberData(nameof(Contents))]
		public void ExtractGivesOriginalBytes(byte[] data)
		{
			// A second file follows data.bin, so the archive holds more than the entry under test.
			this.NewArchive(FileMode.Create).AddFiles(new string[] { this.WriteFile("data.bin", data),
				this.WriteFile("next.txt", Encoding.ASCII.GetBytes("after")) });
			this.AssertExtracts(this.NewArchive(FileMode.Open), "data.bin", data);
		}

		[Fact]
		public void AddListsEntriesSortedAndSkipsExistingNames()
		{
			// Two hundred copies of a 20-character sentence give 4000 bytes with few byte values,
			// so they must compress to fewer bytes.
			byte[] text		= Encoding.ASCII.GetBytes(new StringBuilder().Insert(0, "Huffman codes text. ", 200).ToString());
			string textFile	= this.WriteFile("b.txt", text);
			// A source file that another program holds open for reading is added all the same.
			using (File.OpenRead(textFile))
			{
				this.NewArchive(FileMode.Create).AddFiles(new string[] { textFile, this.WriteFile("a.bin", new byte[] { 1, 2, 3 }) });
			}

			Archive archive = this.NewArchive(FileMode.Open);
			// Adding b.txt again under the same name must leave two entries.
			archive.AddFiles(new string[] { textFile });
			archive = this.NewArchive(FileMode.Open);
			Assert.Equal(2, archive.ArchiveEntries.Count);
			// Entries are expected in name order, a.bin first, although b.txt was added first.
			ArchiveEntry first	= (ArchiveEntry)archive.ArchiveEntries[0];
			ArchiveEntry second	= (ArchiveEntry)archive.ArchiveEntries[1];
			Assert.Equal(new object[] { "a.bin", 3L, "b.txt", (long)text.Length },
				new object[] { first.FileName, first.UncompressedSize, second.FileName, second.UncompressedSize });
			Assert.True(second.CompressedSize < text.Length);
		}

		[Fact]
		public void RemoveKeepsTheOtherEntry()
		{
			byte[] kept = Encoding.ASCII.GetBytes("kept kept kept");
			this.NewArchive(FileMode.Create).AddFiles(new string[] { this.WriteFile("gone.txt", new byte[] { 7, 7 }),
				this.WriteFile("kept.txt", kept) });
			this.NewArchive(FileMode.Open).RemoveFiles(new string[] { "gone.txt" });

			Archive archive = this.NewArchive(FileMode.Open);
			Assert.Equal("kept.txt", ((ArchiveEntry)Assert.Single(archive.ArchiveEntries)).FileName);
			this.AssertExtracts(archive, "kept.txt", kept);
		}

		[Fact]
		public void OpenRejectsFileThatIsNoArchive()
		{
			// test.caf holds plain text here, not an archive.
			this.WriteFile("test.caf", Encoding.ASCII.GetBytes("no archive"));
			Assert.Equal(Archive.UnknownArchive, this.NewArchive(FileMode.Open).Status);
		}
	}
}
