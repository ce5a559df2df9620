/*
 * Axis to lock: none, horizontal or vertical; None is the default.
 */
namespace InControl
{
	public enum LockAxis
	{
		None,
		Horizontal,
		Vertical
	}
}
