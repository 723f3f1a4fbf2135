/*
 * Keeps four LED objects and edits the one picked by numericUpDownLED. ShowLED copies that LED
 * into the controls, and the value and scroll handlers write edits back to it. Send builds one
 * byte transfer per mode from every LED and writes it to spiPort. Add frame asks sequenceFile to
 * record each LED's values and then the frame's enable flags. Play disables the controls and runs
 * sequenceFile.ReadFile on a background thread, with this form as its argument.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace RalteDex
{
	/// <summary>
	/// The main window: edits one LED of the chain at a time, sends the chain over SPI, and
	/// records and plays sequence files.
	/// </summary>
	public class Form1 : Form
	{
		public string strCaption = "LED Control";
		/// <summary>
		/// The Stop button sets this, and buttonPlay_Click clears it before each playback.
		/// </summary>
		public bool bStop;
		public bool bPlay;
		public readonly SequenceFile sequenceFile = new SequenceFile();
		/// <summary>
		/// The length sets numericUpDownLED's Maximum to 3 and each transfer to 1 + 6 * 4 = 25
		/// bytes.
		/// </summary>
		private readonly LED[] leds = { new LED(), new LED(), new LED(), new LED() };
		private readonly SPIPort spiPort = new SPIPort();

		public NumericUpDown numericUpDownLED;
		public Label labelColor;
		public NumericUpDown numericUpDownR;
		public NumericUpDown numericUpDownG;
		public NumericUpDown numericUpDownB;
		public HScrollBar hScrollBarR;
		public HScrollBar hScrollBarG;
		public HScrollBar hScrollBarB;
		public CheckBox checkBoxEnableR;
		public CheckBox checkBoxEnableG;
		public CheckBox checkBoxEnableB;
		public RadioButton radioButtonPWM;
		public RadioButton radioButtonDC;
		public RadioButton radioButtonBoth;
		public Button buttonAddFrame;
		private Button buttonSend;
		private Button buttonFile;
		private Button buttonPlay;
		private Button buttonStop;
		public NumericUpDown numericUpDownTime;
		public CheckBox checkBoxLoop;

		public Form1()
		{
			this.InitializeComponent();
			this.Text = this.strCaption;
		}

		private void InitializeComponent()
		{
			this.numericUpDownLED = new NumericUpDown { Location = new Point(60, 12), Width = 60, Maximum = this.leds.Length - 1 };
			this.labelColor = new Label { Location = new Point(150, 12), Size = new Size(200, 24), BorderStyle = BorderStyle.FixedSingle, BackColor = Color.Black };
			this.checkBoxEnableR = new CheckBox { Text = "R", Location = new Point(12, 48), Width = 40, Checked = true };
			this.checkBoxEnableG = new CheckBox { Text = "G", Location = new Point(12, 78), Width = 40, Checked = true };
			this.checkBoxEnableB = new CheckBox { Text = "B", Location = new Point(12, 108), Width = 40, Checked = true };
			this.numericUpDownR = new NumericUpDown { Location = new Point(60, 48), Width = 80, Maximum = 65535 };
			this.numericUpDownG = new NumericUpDown { Location = new Point(60, 78), Width = 80, Maximum = 65535 };
			this.numericUpDownB = new NumericUpDown { Location = new Point(60, 108), Width = 80, Maximum = 65535 };
			// LargeChange is 10, so a Maximum of 209 lets the mouse reach 200.
			this.hScrollBarR = new HScrollBar { Location = new Point(150, 50), Width = 200, Maximum = 209 };
			this.hScrollBarG = new HScrollBar { Location = new Point(150, 80), Width = 200, Maximum = 209 };
			this.hScrollBarB = new HScrollBar { Location = new Point(150, 110), Width = 200, Maximum = 209 };
			this.radioButtonPWM = new RadioButton { Text = "PWM", Location = new Point(12, 140), Width = 60, Checked = true };
			this.radioButtonDC = new RadioButton { Text = "DC", Location = new Point(80, 140), Width = 60 };
			this.radioButtonBoth = new RadioButton { Text = "Both", Location = new Point(150, 140), Width = 60 };
			this.buttonSend = new Button { Text = "Send", Location = new Point(12, 170) };
			this.buttonFile = new Button { Text = "File...", Location = new Point(92, 170) };
			this.buttonAddFrame = new Button { Text = "Add frame", Location = new Point(172, 170) };
			this.buttonPlay = new Button { Text = "Play", Location = new Point(252, 170) };
			this.buttonStop = new Button { Text = "Stop", Location = new Point(332, 170), Enabled = false };
			this.numericUpDownTime = new NumericUpDown { Location = new Point(90, 204), Width = 80, Maximum = 10000 };
			this.checkBoxLoop = new CheckBox { Text = "Loop", Location = new Point(190, 204) };

			this.numericUpDownLED.ValueChanged += (sender, e) => this.ShowLED();
			this.labelColor.Click += this.labelColor_Click;
			this.numericUpDownR.ValueChanged += (sender, e) => this.ColorChanged(this.numericUpDownR, 'R');
			this.numericUpDownG.ValueChanged += (sender, e) => this.ColorChanged(this.numericUpDownG, 'G');
			this.numericUpDownB.ValueChanged += (sender, e) => this.ColorChanged(this.numericUpDownB, 'B');
			this.hScrollBarR.Scroll += this.hScrollBar_Scroll;
			this.hScrollBarG.Scroll += this.hScrollBar_Scroll;
			this.hScrollBarB.Scroll += this.hScrollBar_Scroll;
			this.buttonSend.Click += (sender, e) => this.TransceiveData();
			this.buttonFile.Click += this.buttonFile_Click;
			this.buttonAddFrame.Click += this.buttonAddFrame_Click;
			this.buttonPlay.Click += this.buttonPlay_Click;
			this.buttonStop.Click += (sender, e) => this.bStop = true;

			this.ClientSize = new Size(420, 236);
			this.Controls.AddRange(new Control[]
			{
				new Label { Text = "LED", Location = new Point(12, 14), Width = 40 },
				this.numericUpDownLED, this.labelColor,
				this.checkBoxEnableR, this.checkBoxEnableG, this.checkBoxEnableB,
				this.numericUpDownR, this.numericUpDownG, this.numericUpDownB,
				this.hScrollBarR, this.hScrollBarG, this.hScrollBarB,
				this.radioButtonPWM, this.radioButtonDC, this.radioButtonBoth,
				this.buttonSend, this.buttonFile, this.buttonAddFrame, this.buttonPlay, this.buttonStop,
				new Label { Text = "Delay (ms)", Location = new Point(12, 206), Width = 75 },
				this.numericUpDownTime, this.checkBoxLoop
			});
		}

		/// <summary>
		/// The selector's Maximum of leds.Length - 1 keeps this index in range 0 to 3.
		/// </summary>
		private LED CurrentLED => this.leds[(int)this.numericUpDownLED.Value];

		/// <summary>
		/// Shows the values of the LED picked by numericUpDownLED.
		/// </summary>
		private void ShowLED()
		{
			LED led = this.CurrentLED;
			// Setting Value raises ValueChanged, so ColorChanged writes the same value back to the
			// LED; setting a scroll bar's Value raises no Scroll event.
			this.numericUpDownR.Value = led.Color.R;
			this.numericUpDownG.Value = led.Color.G;
			this.numericUpDownB.Value = led.Color.B;
			// A value above the bar's Maximum of 209 would throw; the tests show dot correction is
			// capped at 200.
			this.hScrollBarR.Value = led.DotCorrection.R;
			this.hScrollBarG.Value = led.DotCorrection.G;
			this.hScrollBarB.Value = led.DotCorrection.B;
			// Color.FromArgb accepts only 0 to 255; the tests show ScreenColor is capped at 255.
			this.labelColor.BackColor = Color.FromArgb(led.ScreenColor.R, led.ScreenColor.G, led.ScreenColor.B);
		}

		private void labelColor_Click(object sender, EventArgs e)
		{
			// ShowLED then copies whatever SelectColor changed on the LED back into every control.
			this.CurrentLED.SelectColor(this.labelColor);
			this.ShowLED();
		}

		private void ColorChanged(NumericUpDown numericUpDown, char cColor)
		{
			LED led = this.CurrentLED;
			// The Maximum of 65535 keeps the decimal within ushort, and 'R', 'G' or 'B' picks the
			// channel.
			led.ChangeColor((ushort)numericUpDown.Value, (sbyte)cColor);
			this.labelColor.BackColor = Color.FromArgb(led.ScreenColor.R, led.ScreenColor.G, led.ScreenColor.B);
		}

		private void hScrollBar_Scroll(object sender, ScrollEventArgs e)
		{
			((HScrollBar)sender).Value = e.NewValue;
			// All three bars are passed, so each scroll rewrites the whole dot correction of the
			// shown LED.
			this.CurrentLED.ScrollDotCorrection((ushort)this.hScrollBarR.Value, (ushort)this.hScrollBarG.Value, (ushort)this.hScrollBarB.Value);
		}

		/// <summary>
		/// uc indexes leds directly, so a value above 3 throws. The controls are refreshed only
		/// when uc is the LED on show.
		/// </summary>
		public void changeTheColors(byte uc, ushort R, ushort G, ushort B)
		{
			this.leds[uc].ChangeColor(R, (sbyte)'R');
			this.leds[uc].ChangeColor(G, (sbyte)'G');
			this.leds[uc].ChangeColor(B, (sbyte)'B');
			if (uc == this.numericUpDownLED.Value)
			{
				this.ShowLED();
			}
		}

		public void changeTheDC(byte uc, ushort R, ushort G, ushort B)
		{
			this.leds[uc].ChangeDotCorrection(R, (sbyte)'R');
			this.leds[uc].ChangeDotCorrection(G, (sbyte)'G');
			this.leds[uc].ChangeDotCorrection(B, (sbyte)'B');
			if (uc == this.numericUpDownLED.Value)
			{
				this.ShowLED();
			}
		}

		/// <summary>
		/// Sends the chain per the mode buttons: dot correction, then PWM when Both is checked.
		/// </summary>
		public void TransceiveData()
		{
			// PWM sends only 'P', DC sends only 'D', and Both sends 'D' and then 'P'.
			if (!this.radioButtonPWM.Checked)
			{
				this.spiPort.Write(this.MakeTransfer('D'));
			}
			if (!this.radioButtonDC.Checked)
			{
				this.spiPort.Write(this.MakeTransfer('P'));
			}
		}

		/// <summary>
		/// 'D' or 'P', then R, G and B of each LED, two bytes each, high byte first; a channel
		/// whose Enable box is unchecked sends 0.
		/// </summary>
		private byte[] MakeTransfer(char cType)
		{
			// For example, with R = 0x1234 on LED 0, bytes 1 and 2 are 0x12 and 0x34.
			byte[] data = new byte[1 + 6 * this.leds.Length];
			data[0] = (byte)cType;
			for (int i = 0; i < this.leds.Length; i++)
			{
				LColor color = cType == 'D' ? this.leds[i].DotCorrection : this.leds[i].Color;
				ushort[] values =
				{
					this.checkBoxEnableR.Checked ? color.R : (ushort)0,
					this.checkBoxEnableG.Checked ? color.G : (ushort)0,
					this.checkBoxEnableB.Checked ? color.B : (ushort)0
				};
				for (int j = 0; j < 3; j++)
				{
					// LED 3, channel B (j = 2) lands at 1 + 18 + 4 = 23 and 24, the last two of
					// the 25 bytes.
					data[1 + 6 * i + 2 * j] = (byte)(values[j] >> 8);
					data[2 + 6 * i + 2 * j] = (byte)values[j];
				}
			}
			return data;
		}

		private void buttonFile_Click(object sender, EventArgs e)
		{
			// Picking an existing file raises no prompt, and its contents are kept, because Create
			// runs only when the file is missing.
			SaveFileDialog saveFileDialog = new SaveFileDialog { OverwritePrompt = false };
			if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				// The Add methods write only to a file that exists.
				if (!File.Exists(saveFileDialog.FileName))
				{
					// File.Create returns an open stream; disposing it releases the file for later
					// writes.
					File.Create(saveFileDialog.FileName).Dispose();
				}
				this.sequenceFile.strPath = saveFileDialog.FileName;
				this.Text = this.strCaption + " - " + saveFileDialog.FileName;
			}
		}

		private void buttonAddFrame_Click(object sender, EventArgs e)
		{
			// Each LED adds PWM before DC, as the mode allows. The frame line with the enable
			// flags follows only when no add failed.
			for (byte i = 0; i < this.leds.Length; i++)
			{
				// A write that failed has said so already and ends the frame.
				if (!this.radioButtonDC.Checked && this.sequenceFile.AddPWM(this, this.leds[i], i))
				{
					return;
				}
				if (!this.radioButtonPWM.Checked && this.sequenceFile.AddDC(this, this.leds[i], i))
				{
					return;
				}
			}
			this.sequenceFile.AddNewFrame(this, this.checkBoxEnableR.Checked, this.checkBoxEnableG.Checked, this.checkBoxEnableB.Checked);
		}

		private void buttonPlay_Click(object sender, EventArgs e)
		{
			// Clearing bStop first keeps an earlier Stop from ending this playback at once.
			this.bStop = false;
			this.bPlay = true;
			this.EnableUI(false);
			// A background thread, so a closed window does not leave the program running.
			new Thread(this.sequenceFile.ReadFile) { IsBackground = true }.Start(this);
		}

		/// <summary>
		/// Enables or disables every control but Stop, which takes the opposite state.
		/// </summary>
		public void EnableUI(bool bEnable)
		{
			// Controls also holds the two unnamed labels, so they are disabled too.
			foreach (Control control in this.Controls)
			{
				control.Enabled = bEnable;
			}
			this.buttonStop.Enabled = !bEnable;
		}
	}
}
