/*
 * Kind of touch: direct, indirect, stylus or mouse; Direct is default.
 */
namespace InControl
{
	public enum TouchType
	{
		Direct,
		Indirect,
		Stylus,
		Mouse
	}
}
