/*
 * Plays back and records a line-based text sequence of LED frames. PWM and DC lines carry an index
 * byte and three channel values, and are passed to the form as soon as they are read. An RGB line
 * carries three enable flags and closes a frame: the form's checkboxes and mode radio buttons are
 * set, TransceiveData is called, and the reader waits for the form's delay. The Add methods append
 * lines to an existing file, so a recorded frame is its PWM and DC lines followed by the RGB line
 * from AddNewFrame.
 */
namespace RalteDex
{
	using System;
	using System.Text.RegularExpressions;
	using System.IO;
	using System.Globalization;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
    using System.Threading;

    public class SequenceFile : IDisposable
	{
		/// <summary>
		/// Starts empty; every method checks File.Exists on it, so an unset or missing path makes
		/// reading and writing do nothing.
		/// </summary>
		public string strPath;
		public SequenceFile()
		{
			this.strPath = "";
		}

		public void sendData()
		{
		}

		/// <summary>
		/// Casts the argument to Form1, so any other type throws before the file is opened; on
		/// normal exit it re-enables the UI and clears bPlay.
		/// </summary>
		public void ReadFile(object TheForm)
		{
			Form1 form;
			CultureInfo provider;
			Regex regex;
			StreamReader reader = null;
			string str;
			string[] strArray;
			byte uCur_R, uCur_G, uCur_B;
			ushort usValueR, usValueG, usValueB;

			strArray = null;

			form = (Form1)TheForm;

			// Record which line kinds appeared since the last RGB line; that decides the mode
			// radio button.
			bool bDCLine = false;
			bool bPWMLine = false;
			bool bReadError = false;
			// The empty name gives the invariant culture, used here for case-insensitive prefix
			// tests.
			provider = new CultureInfo("");
			regex = new Regex(",", RegexOptions.IgnoreCase);
			
			usValueR = 0;
			usValueG = 0;
			usValueB = 0;
			// Each pass plays the whole file once; the pass repeats while Loop is checked, with no
			// read error and no stop.
			do
			{
				if (!File.Exists(this.strPath))
				{
					break;
				}
				try
				{
					reader = File.OpenText(this.strPath);
					str = "";
					while (true)
					{
						str = reader.ReadLine();
						if (str == null)
						{
							break;
						}
						// Example: "PWM,3,100,200,300" splits into five fields, giving index 3 and
						// values 100, 200, 300; a field that fails to parse becomes 0, and fewer
						// than five fields throws IndexOutOfRangeException, caught below.
						if (str.StartsWith("PWM,", true, provider))
						{
							bPWMLine = true;
							strArray = regex.Split(str);
							byte.TryParse(strArray[1], out uCur_R);
							ushort.TryParse(strArray[2], out usValueR);
							ushort.TryParse(strArray[3], out usValueG);
							ushort.TryParse(strArray[4], out usValueB);
							form.changeTheColors(uCur_R, usValueR, usValueG, usValueB);
						}
						if (str.StartsWith("DC,", true, provider))
						{
							bDCLine = true;
							strArray = regex.Split(str);
							byte.TryParse(strArray[1], out uCur_R);
							ushort.TryParse(strArray[2], out usValueR);
							ushort.TryParse(strArray[3], out usValueG);
							ushort.TryParse(strArray[4], out usValueB);
							form.changeTheDC(uCur_R, usValueR, usValueG, usValueB);
						}
						else if (str.StartsWith("RGB,", true, provider))
						{
							strArray = regex.Split(str);
							// A flag is on if it starts with T or t, as in the "True" that
							// AddNewFrame writes, or equals "1"; anything else is off.
							if (!(strArray[1].StartsWith("T", true, provider) || strArray[1].Equals("1")))
							{
								uCur_R = 0;
							}
							else
							{
								uCur_R = 1;
							}
							form.checkBoxEnableR.Checked = uCur_R != 0;
							if (!(strArray[2].StartsWith("T", true, provider) || strArray[2].Equals("1")))
							{
								uCur_G = 0;
							}
							else
							{
								uCur_G = 1;
							}
							form.checkBoxEnableG.Checked = uCur_G != 0;
							if (!(strArray[3].StartsWith("T", true, provider) || strArray[3].Equals("1")))
							{
								uCur_B = 0;
							}
							else
							{
								uCur_B = 1;
							}
							form.checkBoxEnableB.Checked = uCur_B != 0;
							// PWM and DC lines both seen selects Both, PWM alone selects PWM, and
							// otherwise DC is chosen, even when neither kind appeared.
							if (bPWMLine)
							{
								if (bDCLine)
								{
									form.radioButtonBoth.Checked = true;
								}
								else
								{
									form.radioButtonPWM.Checked = true;
								}
								bPWMLine = false;
								bDCLine = false;
							}
							else
							{
								form.radioButtonDC.Checked = true;
								bDCLine = false;
							}
							form.TransceiveData();
							// Checked right after sending, so a stop skips the frame delay.
							if (form.bStop)
							{
								break;
							}
							// The delay is whole milliseconds; ToInt32 truncates any fraction.
							if (form.numericUpDownTime.Value > 0)
							{
								Thread.Sleep(decimal.ToInt32(form.numericUpDownTime.Value));
							}
						}
						if (form.bStop)
						{
							break;
						}
					}
				}
				catch (Exception exception) when (exception is IOException || exception is IndexOutOfRangeException)
				{
					// A read error ends looping; other exception types propagate out of this
					// method.
					bReadError = true;
					MessageBox.Show(form, "Error reading file.\n\n" + exception.ToString(), form.strCaption + " - Error: ReadFile");
				}
				finally
				{
					if (reader != null)
					{
						reader.Dispose();
					}
				}
			}
			while ((!bReadError && form.checkBoxLoop.Checked) && !form.bStop);
			form.EnableUI(true);
			form.bPlay = false;
		}

		/// <summary>
		/// Returns true only on a write error; a missing file writes nothing and returns false.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool AddNewFrame(Form1 theForm, [MarshalAs(UnmanagedType.U1)] bool bREnabled, [MarshalAs(UnmanagedType.U1)] bool bGEnabled, [MarshalAs(UnmanagedType.U1)] bool bBEnabled)
		{
			StreamWriter writer = null;
			bool bWriteError;

			bWriteError = false;

			if (File.Exists(this.strPath))
			{
				try
				{
					writer = File.AppendText(this.strPath);
					// bool.ToString writes True or False, which ReadFile reads back as on and off.
					writer.WriteLine(("RGB," + bREnabled.ToString() + ",") + bGEnabled.ToString() + "," + bBEnabled.ToString());
				}
				catch (IOException exception)
				{
					bWriteError = true;
					MessageBox.Show(theForm, "Error writing to file.\n\n" + exception.ToString(), theForm.strCaption + " - Error: AddNewFrame");
				}
				finally
				{
					if (writer != null)
					{
						writer.Dispose();
					}
				}
			}
			return bWriteError;
		}

		[return: MarshalAs(UnmanagedType.U1)]
        public bool AddDC(Form1 theForm, LED pLED, byte uc)
		{
			StreamWriter writer = null;
			bool bWriteError;

			bWriteError = false;

			if (File.Exists(this.strPath))
			{
				try
				{
					writer = File.AppendText(this.strPath);
					// Writes "DC,index,R,G,B" from the dot-correction values, the layout ReadFile
					// passes to changeTheDC.
					writer.WriteLine(string.Concat(new object[] { "DC,", uc, ",", pLED.DotCorrection.R, ",", pLED.DotCorrection.G, ",", pLED.DotCorrection.B }));
				}
				catch (IOException exception)
				{
					bWriteError = true;
					MessageBox.Show(theForm, "Error writing to file.\n\n" + exception.ToString(), theForm.strCaption + " - Error: AddDC");
				}
				finally
				{
					if (writer != null)
					{
						writer.Dispose();
					}
				}
			}
			return bWriteError;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool AddPWM(Form1 theForm, LED pLED, byte uc)
		{
			StreamWriter writer = null;
			bool bWriteError;

			bWriteError = false;

			if (File.Exists(this.strPath))
			{
				try
				{
					writer = File.AppendText(this.strPath);
					// Same layout as AddDC but with the LED colour, read back through
					// changeTheColors.
					writer.WriteLine(string.Concat(new object[] { "PWM,", uc, ",", pLED.Color.R, ",", pLED.Color.G, ",", pLED.Color.B }));
				}
				catch (IOException exception)
				{
					bWriteError = true;
					MessageBox.Show(theForm, "Error writing to file.\n\n" + exception.ToString(), theForm.strCaption + " - Error: AddPWM");
				}
				finally
				{
					if (writer != null)
					{
						writer.Dispose();
					}
				}
			}
			return bWriteError;
		}

		private void ReleaseResources()
		{
		}

		/// <summary>
		/// Dispose(true) calls ReleaseResources; Dispose() also suppresses finalization.
		/// </summary>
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
