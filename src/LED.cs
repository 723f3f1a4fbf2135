/*
 * Keeps one LED's colour at two scales, plus a dot-correction value per channel, in three
 * read-only LColor objects. SelectColor and ChangeColor keep Color and ScreenColor in step, with
 * Color being the 0–255 ScreenColor value times 16. The dot-correction setters cap each value at
 * 200.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime;
using System.Runtime.InteropServices;

namespace RalteDex
{
	public class LED : IDisposable
	{
		private void ReleaseResources()
		{
		}

		public LED()
		{
		}

		/// <summary>
		/// If the dialog is cancelled, the label's current back colour is used, so both scales are
		/// still rewritten; the label itself is not changed.
		/// </summary>
		public void SelectColor(Label LabelX)
		{
			ColorDialog colorDialog = null;
			Color backColor = LabelX.BackColor;
			colorDialog = new ColorDialog();
			colorDialog.Color = LabelX.BackColor;
			colorDialog.FullOpen = true;
			if (colorDialog.ShowDialog() == DialogResult.OK)
			{
				backColor = colorDialog.Color;
			}
			// Each channel is scaled by 16 into Color, so 255 gives 4080.
			this.ScreenColor.R = backColor.R;
			this.Color.R = (ushort)(this.ScreenColor.R * 16u);
			this.ScreenColor.G = backColor.G;
			this.Color.G = (ushort)(this.ScreenColor.G * 16u);
			this.ScreenColor.B = backColor.B;
			this.Color.B = (ushort)(this.ScreenColor.B * 16u);
		}

		public void ChangeColor(ushort Value, sbyte Color)
		{
			// The screen value is Value divided by 16 and capped at 255: 4100 gives 256, stored as
			// 255. Value itself is stored uncapped.
			ushort num = (ushort)(Value / 16);
			if (num > 255)
			{
				num = 255;
			}
			if (num < 0)
			{
				num = 0;
			}
			// 66, 71 and 82 pick blue, green and red; any other code changes nothing.
			switch (Color)
			{
			case 66:
				this.Color.B = Value;
				this.ScreenColor.B = num;
				break;
			case 71:
				this.Color.G = Value;
				this.ScreenColor.G = num;
				break;
			case 82:
				this.Color.R = Value;
				this.ScreenColor.R = num;
				break;
			}
		}

		public void ScrollDotCorrection(ushort RedDC, ushort GrnDC, ushort BluDC)
		{
			if (RedDC > 200)
			{
				RedDC = 200;
			}
			if (RedDC < 0)
			{
				RedDC = 0;
			}
			if (GrnDC > 200)
			{
				GrnDC = 200;
			}
			if (GrnDC < 0)
			{
				GrnDC = 0;
			}
			if (BluDC > 200)
			{
				BluDC = 200;
			}
			if (BluDC < 0)
			{
				BluDC = 0;
			}
			this.DotCorrection.R = RedDC;
			this.DotCorrection.G = GrnDC;
			this.DotCorrection.B = BluDC;
		}

		public void ChangeDotCorrection(ushort DCValue, sbyte Color)
		{
			if (DCValue > 200)
			{
				DCValue = 200;
			}
			if (DCValue < 0)
			{
				DCValue = 0;
			}
			// An unknown channel code stores nothing.
			switch (Color)
			{
			case 66:
				this.DotCorrection.B = DCValue;
				break;
			case 71:
				this.DotCorrection.G = DCValue;
				break;
			case 82:
				this.DotCorrection.R = DCValue;
				break;
			}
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

		public readonly LColor Color = new LColor();

		public readonly LColor ScreenColor = new LColor();

		public readonly LColor DotCorrection = new LColor();
	}
}
