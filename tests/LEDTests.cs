/*
 * Checks how LED scales colours for the screen and caps dot correction, and how Form1 shows only
 * the picked LED.
 */
using System.Drawing;
using RalteDex;
using Xunit;

// The windows of the tests, and Console.Out that some of them capture, are shared.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LedControl.Tests
{
	public class LEDTests
	{
		[Fact]
		public void ChangeColorSetsScreenToValueOver16CappedAt255AndIgnoresOtherCodes()
		{
			LED led = new LED();
			// 4095 / 16 = 255, 4096 / 16 = 256 is capped to 255, and 100 / 16 = 6; 'X' changes
			// nothing.
			led.ChangeColor(4095, (sbyte)'R');
			led.ChangeColor(4096, (sbyte)'G');
			led.ChangeColor(100, (sbyte)'B');
			led.ChangeColor(1000, (sbyte)'X');
			Assert.Equal(new ushort[] { 4095, 4096, 100 }, new[] { led.Color.R, led.Color.G, led.Color.B });
			Assert.Equal(new ushort[] { 255, 255, 6 }, new[] { led.ScreenColor.R, led.ScreenColor.G, led.ScreenColor.B });
		}

		[Fact]
		public void DotCorrectionCapsAt200AndIgnoresOtherCodes()
		{
			LED led = new LED();
			// Both 201 and 65535 are capped to 200.
			led.ScrollDotCorrection(201, 5, 65535);
			Assert.Equal(new ushort[] { 200, 5, 200 }, new[] { led.DotCorrection.R, led.DotCorrection.G, led.DotCorrection.B });
			led.ChangeDotCorrection(300, (sbyte)'G');
			led.ChangeDotCorrection(7, (sbyte)'x');
			Assert.Equal(new ushort[] { 200, 200, 200 }, new[] { led.DotCorrection.R, led.DotCorrection.G, led.DotCorrection.B });
		}

		[Fact]
		public void Form1EditsTheLEDNumberedAndShowsThePickedOne()
		{
			Form1 form = new Form1();
			form.changeTheColors(0, 4095, 32, 800);
			form.changeTheDC(0, 10, 20, 200);
			form.changeTheColors(2, 1600, 0, 0);
			Assert.Equal(new decimal[] { 4095, 32, 800 }, new[] { form.numericUpDownR.Value, form.numericUpDownG.Value, form.numericUpDownB.Value });
			// The screen colour is 4095 / 16 = 255, 32 / 16 = 2 and 800 / 16 = 50.
			Assert.Equal(Color.FromArgb(255, 2, 50).ToArgb(), form.labelColor.BackColor.ToArgb());
			Assert.Equal(new[] { 10, 20, 200 }, new[] { form.hScrollBarR.Value, form.hScrollBarG.Value, form.hScrollBarB.Value });
			// Picking LED 2 shows its 1600, and its dot correction, never set, shows as 0.
			form.numericUpDownLED.Value = 2;
			Assert.Equal(1600, form.numericUpDownR.Value);
			Assert.Equal(0, form.hScrollBarR.Value);
		}
	}
}
