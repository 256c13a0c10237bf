using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace HuffmanCompressor
{
	/// <summary>
	/// Huffman coder for byte symbols. Its output is the original length (8 bytes), the code length
	/// of each of the 256 byte values (1 byte each, 0 for unused values) and then the canonical codes
	/// of the bytes, highest bit first, with the last byte padded by zero bits.
	/// </summary>
	public class HuffmanCompressor : ICompressor
	{
		private const int			BufferSize			= 65536;
		private const int			TableSize			= 8 + 256;

		private Stream				input;
		private Stream				output;
		private ProgressBar			progressBar;

		/// <summary>
		/// Keeps the streams and the bar for the next Compress or Decompress.
		/// </summary>
		public void Init(Stream input, Stream output, ProgressBar progressBar)
		{
			this.input			= input;
			this.output			= output;
			this.progressBar	= progressBar;
		}

		/// <summary>
		/// Reads the input twice: once to count the byte values, once to write their codes.
		/// </summary>
		public long Compress(long uncompressedSize)
		{
			long	start		= this.input.Position;
			byte[]	buffer		= new byte[BufferSize];
			long[]	frequencies	= new long[256];
			this.ShowProgress(0, 1);
			for (long done = 0; done < uncompressedSize; )
			{
				int count	= this.ReadBlock(buffer, uncompressedSize - done);
				for (int i = 0; i < count; i++)
				{
					frequencies[buffer[i]]++;
				}
				done		+= count;
				this.ShowProgress(done, 2 * uncompressedSize);
			}

			byte[]	lengths		= CodeLengths(frequencies);
			ulong[]	codes		= CanonicalCodes(lengths);
			this.output.Write(BitConverter.GetBytes(uncompressedSize), 0, 8);
			this.output.Write(lengths, 0, 256);
			long	written		= TableSize;

			this.input.Position	= start;
			byte[]	outBuffer	= new byte[BufferSize];
			int		outCount	= 0;
			int		bits		= 0;
			int		bitCount	= 0;
			for (long done = 0; done < uncompressedSize; )
			{
				int count	= this.ReadBlock(buffer, uncompressedSize - done);
				for (int i = 0; i < count; i++)
				{
					byte symbol	= buffer[i];
					for (int bit = lengths[symbol] - 1; bit >= 0; bit--)
					{
						bits	= (bits << 1) | (int)((codes[symbol] >> bit) & 1);
						if (++bitCount == 8)
						{
							outBuffer[outCount++]	= (byte)bits;
							bits		= 0;
							bitCount	= 0;
							if (outCount == BufferSize)
							{
								this.output.Write(outBuffer, 0, outCount);
								written		+= outCount;
								outCount	= 0;
							}
						}
					}
				}
				done		+= count;
				this.ShowProgress(uncompressedSize + done, 2 * uncompressedSize);
			}
			if (bitCount > 0)
			{
				outBuffer[outCount++]	= (byte)(bits << (8 - bitCount));
			}
			this.output.Write(outBuffer, 0, outCount);
			this.ShowProgress(1, 1);
			return written + outCount;
		}

		/// <summary>
		/// Reads exactly compressedSize bytes and stops writing once the original length is reached,
		/// so the padding bits of the last byte are never taken for a code.
		/// </summary>
		public void Decompress(long compressedSize)
		{
			byte[]	table		= new byte[TableSize];
			this.ShowProgress(0, 1);
			this.ReadBlock(table, TableSize);
			long	remaining	= BitConverter.ToInt64(table, 0);
			byte[]	lengths		= new byte[256];
			Array.Copy(table, 8, lengths, 0, 256);
			ulong[]	codes		= CanonicalCodes(lengths);
			Dictionary<ulong, byte> symbols	= new Dictionary<ulong, byte>();
			for (int s = 0; s < 256; s++)
			{
				if (lengths[s] > 0)
				{
					symbols.Add(codes[s], (byte)s);
				}
			}

			byte[]	buffer		= new byte[BufferSize];
			byte[]	outBuffer	= new byte[BufferSize];
			int		outCount	= 0;
			ulong	code		= 1;
			long	dataSize	= compressedSize - TableSize;
			for (long done = 0; done < dataSize && remaining > 0; )
			{
				int count	= this.ReadBlock(buffer, dataSize - done);
				for (int i = 0; i < count && remaining > 0; i++)
				{
					for (int bit = 7; bit >= 0 && remaining > 0; bit--)
					{
						byte symbol;
						code	= (code << 1) | (((ulong)buffer[i] >> bit) & 1);
						if (symbols.TryGetValue(code, out symbol))
						{
							outBuffer[outCount++]	= symbol;
							code		= 1;
							remaining--;
							if (outCount == BufferSize)
							{
								this.output.Write(outBuffer, 0, outCount);
								outCount	= 0;
							}
						}
					}
				}
				done		+= count;
				this.ShowProgress(done, dataSize);
			}
			this.output.Write(outBuffer, 0, outCount);
			this.ShowProgress(1, 1);
		}

		// ****************************************** Hilfs-Methoden ******************************************

		/// <summary>
		/// Builds the Huffman tree bottom-up. Each node is kept as the list of byte values below it,
		/// and every merge makes the codes of those values one bit longer.
		/// </summary>
		private static byte[] CodeLengths(long[] frequencies)
		{
			List<List<int>>	nodes	= new List<List<int>>();
			List<long>		weights	= new List<long>();
			for (int s = 0; s < 256; s++)
			{
				if (frequencies[s] > 0)
				{
					nodes.Add(new List<int> { s });
					weights.Add(frequencies[s]);
				}
			}
			byte[] lengths	= new byte[256];
			// A single byte value still needs one bit per byte.
			if (nodes.Count == 1)
			{
				lengths[nodes[0][0]]	= 1;
			}
			while (nodes.Count > 1)
			{
				List<int>	merged	= new List<int>();
				long		weight	= 0;
				for (int k = 0; k < 2; k++)
				{
					int smallest	= weights.IndexOf(weights.Min());
					merged.AddRange(nodes[smallest]);
					weight			+= weights[smallest];
					nodes.RemoveAt(smallest);
					weights.RemoveAt(smallest);
				}
				foreach (int s in merged)
				{
					lengths[s]++;
				}
				nodes.Add(merged);
				weights.Add(weight);
			}
			return lengths;
		}

		/// <summary>
		/// Gives the canonical codes for the code lengths: ordered by length, then by byte value. Each
		/// code carries a leading 1 bit above its length, so that codes of different lengths differ.
		/// </summary>
		private static ulong[] CanonicalCodes(byte[] lengths)
		{
			ulong[]	codes	= new ulong[256];
			ulong	code	= 1;
			for (int length = 1; length < 64; length++)
			{
				code	<<= 1;
				for (int s = 0; s < 256; s++)
				{
					if (lengths[s] == length)
					{
						codes[s]	= code++;
					}
				}
			}
			return codes;
		}

		/// <summary>
		/// Fills the buffer, or as much of it as remaining allows, from the input.
		/// </summary>
		private int ReadBlock(byte[] buffer, long remaining)
		{
			int count	= (int)Math.Min(remaining, buffer.Length);
			for (int read = 0; read < count; )
			{
				int n	= this.input.Read(buffer, read, count - read);
				if (n == 0)
				{
					throw new EndOfStreamException();
				}
				read	+= n;
			}
			return count;
		}

		private void ShowProgress(long done, long total)
		{
			this.progressBar.Value	= (int)(done * this.progressBar.Maximum / total);
			this.progressBar.Refresh();
		}
	}
}
