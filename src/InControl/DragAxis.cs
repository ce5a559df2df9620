/*
 * Axis a drag applies on: both, horizontal or vertical; Both default.
 */
namespace InControl
{
	public enum DragAxis
	{
		Both,
		Horizontal,
		Vertical
	}
}
