/*
 * Controller styles grouped by console or platform family, from Xbox and PlayStation to Nintendo
 * and VR; Unknown is default.
 */
namespace InControl
{
	public enum InputDeviceStyle
	{
		Unknown,
		Xbox360,
		XboxOne,
		PlayStation2,
		PlayStation3,
		PlayStation4,
		PlayStationVita,
		PlayStationMove,
		Ouya,
		Steam,
		AppleMFi,
		AmazonFireTV,
		NVIDIAShield,
		NintendoNES,
		NintendoSNES,
		Nintendo64,
		NintendoGameCube,
		NintendoWii,
		NintendoWiiU,
		NintendoSwitch,
		Vive,
		Oculus
	}
}
