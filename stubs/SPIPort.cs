// Stand-in for the USB-to-SPI adapter and the chain of LED drivers behind it, which this
// machine does not have: each transfer is printed to standard output instead of sent.
using System;

namespace RalteDex
{
	public class SPIPort
	{
		/// <summary>
		/// Writes "SPI" and each byte as two hex digits, separated by spaces, on one line.
		/// </summary>
		public void Write(byte[] data)
		{
			Console.WriteLine("SPI " + BitConverter.ToString(data).Replace('-', ' '));
		}
	}
}
