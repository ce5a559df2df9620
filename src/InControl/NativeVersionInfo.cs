/*
 * Four unsigned version components: major, minor, patch and build numbers.
 */
namespace InControl
{
	public struct NativeVersionInfo
	{
		public uint major;
		public uint minor;
		public uint patch;
		public uint build;
	}
}
