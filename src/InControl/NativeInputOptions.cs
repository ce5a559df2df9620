/*
 * Native input settings: a ushort update rate and two int flag fields.
 */
namespace InControl
{
	public struct NativeInputOptions
	{
		public ushort updateRate;
		public int enableXInput;
		public int preventSleep;
	}
}
