/*
 * Drives Form1 through its public members and compares the SPI lines it prints to the console,
 * which CaptureOutput collects.
 */
using System;
using System.IO;
using System.Windows.Forms;
using RalteDex;
using Xunit;

namespace LedControl.Tests
{
	public class Form1Tests
	{
		/// <summary>
		/// Console.Out is restored in finally even if the action throws, and the text is split into
		/// non-empty lines.
		/// </summary>
		private static string[] CaptureOutput(Action action)
		{
			StringWriter writer = new StringWriter();
			TextWriter oldOut = Console.Out;
			Console.SetOut(writer);
			try
			{
				action();
			}
			finally
			{
				Console.SetOut(oldOut);
			}
			return writer.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
		}

		[Fact]
		public void TransceiveDataSendsDotCorrectionThenPWMWithDisabledChannelsZero()
		{
			Form1 form = new Form1();
			form.changeTheColors(0, 0x1234, 0x0FF0, 0xABCD);
			// LED 3 becomes 00 C8, 00 00 and 00 01 in the 'D' line, because the unchecked G sends
			// 0 for 17.
			form.changeTheDC(3, 200, 17, 1);
			form.checkBoxEnableG.Checked = false;
			form.radioButtonBoth.Checked = true;
			Assert.Equal(new[]
			{
				"SPI 44 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 C8 00 00 00 01",
				"SPI 50 12 34 00 00 AB CD 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00"
			}, CaptureOutput(form.TransceiveData));
		}

		[Fact]
		public void SequenceRecordedThroughTheWindowPlaysBackItsFramesAndModes()
		{
			string strPath = Path.GetTempFileName();
			Form1 form = new Form1();
			// PerformClick clicks only a button that is shown.
			form.Show();
			form.sequenceFile.strPath = strPath;
			form.changeTheColors(1, 16, 32, 48);
			form.changeTheDC(1, 1, 2, 3);
			form.radioButtonBoth.Checked = true;
			// The first frame records both modes for LED 1, and the second records only PWM with B
			// unchecked.
			form.buttonAddFrame.PerformClick();
			form.changeTheColors(1, 256, 512, 768);
			form.checkBoxEnableB.Checked = false;
			form.radioButtonPWM.Checked = true;
			form.buttonAddFrame.PerformClick();

			Form1 player = new Form1();
			player.sequenceFile.strPath = strPath;
			// The expected lines are D, P and P. The last has R 256 as 01 00, G 512 as 02 00, and
			// B zeroed.
			Assert.Equal(new[]
			{
				"SPI 44 00 00 00 00 00 00 00 01 00 02 00 03 00 00 00 00 00 00 00 00 00 00 00 00",
				"SPI 50 00 00 00 00 00 00 00 10 00 20 00 30 00 00 00 00 00 00 00 00 00 00 00 00",
				"SPI 50 00 00 00 00 00 00 01 00 02 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00"
			}, CaptureOutput(() => player.sequenceFile.ReadFile(player)));
			Assert.True(player.radioButtonPWM.Checked);
			Assert.True(player.checkBoxEnableR.Checked);
			Assert.False(player.checkBoxEnableB.Checked);
			File.Delete(strPath);
		}

		[Fact]
		public void PlaybackOfAMissingOrShortFileEndsWithTheControlsEnabled()
		{
			Form1 form = new Form1();
			// A new Guid names a path that does not exist.
			form.sequenceFile.strPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			form.bPlay = true;
			form.EnableUI(false);
			form.sequenceFile.ReadFile(form);
			Assert.False(form.bPlay);
			Assert.True(form.checkBoxLoop.Enabled);

			// A line with too few fields is reported in a message box, closed here.
			string strPath = Path.GetTempFileName();
			File.WriteAllText(strPath, "DC,1,5\nRGB,True,True,True\n");
			form.sequenceFile.strPath = strPath;
			form.bPlay = true;
			form.EnableUI(false);
			string strError = null;
			// The message box runs its own message loop on this thread while ReadFile waits. This
			// WinForms Timer ticks inside that loop, finds the box by its caption and closes it.
			Timer timer = new Timer { Interval = 200 };
			timer.Tick += (sender, e) =>
			{
				foreach (Form box in Application.OpenForms)
				{
					if (box.Text.EndsWith("Error: ReadFile"))
					{
						strError = box.Text;
						box.Close();
						return;
					}
				}
			};
			timer.Start();
			form.sequenceFile.ReadFile(form);
			timer.Dispose();
			Assert.NotNull(strError);
			Assert.False(form.bPlay);
			Assert.True(form.checkBoxLoop.Enabled);
			File.Delete(strPath);
		}
	}
}
