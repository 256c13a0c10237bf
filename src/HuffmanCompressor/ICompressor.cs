using System.IO;
using System.Windows.Forms;

namespace HuffmanCompressor
{
	/// <summary>
	/// Compresses from one stream into another and shows its progress in a ProgressBar.
	/// </summary>
	public interface ICompressor
	{
		/// <summary>
		/// Keeps the streams and the bar for the next call. Neither stream is read or moved.
		/// </summary>
		void Init(Stream input, Stream output, ProgressBar progressBar);

		/// <summary>
		/// Compresses uncompressedSize bytes from the input's position to the output's position and
		/// returns the number of bytes written.
		/// </summary>
		long Compress(long uncompressedSize);

		/// <summary>
		/// Reads the compressedSize bytes that Compress wrote from the input's position and writes the
		/// original bytes to the output.
		/// </summary>
		void Decompress(long compressedSize);
	}
}
