/*
 * Shape of a touch sprite, oval or rectangle; Oval is default.
 */
namespace InControl
{
	public enum TouchSpriteShape
	{
		Oval,
		Rectangle
	}
}
