/*
 * Kinds of binding source: device, key, mouse, unknown device, or none.
 */
namespace InControl
{
	public enum BindingSourceType
	{
		None,
		DeviceBindingSource,
		KeyBindingSource,
		MouseBindingSource,
		UnknownDeviceBindingSource,
	}
}
