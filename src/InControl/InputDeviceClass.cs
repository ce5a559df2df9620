/*
 * Broad input device categories, keyboard to flight stick; Unknown is default.
 */
namespace InControl
{
	public enum InputDeviceClass
	{
		Unknown,
		Keyboard,
		Mouse,
		Controller,
		Remote,
		FlightStick,
	}
}
