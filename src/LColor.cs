namespace RalteDex
{
	/// <summary>
	/// The red, green and blue values of one LED: PWM, screen colour or dot correction.
	/// </summary>
	public class LColor
	{
		public ushort R;
		public ushort G;
		public ushort B;
	}
}
