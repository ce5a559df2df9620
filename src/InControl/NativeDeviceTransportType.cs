/*
 * Device transport stored as ushort with explicit values: unknown, USB, Bluetooth.
 */
namespace InControl
{
	public enum NativeDeviceTransportType : ushort
	{
		Unknown = 0x0000,
		USB = 0x0001,
		Bluetooth = 0x0002
	}
}
