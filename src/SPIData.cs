/*
 * Implements the standard IDisposable pattern but carries no data; Dispose() runs the disposing
 * path and suppresses finalisation.
 */
using System;
using System.Runtime.InteropServices;

namespace RalteDex
{
	public class SPIData : IDisposable
	{
		private void ReleaseResources()
		{
		}

		public SPIData()
		{
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.ReleaseResources();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
