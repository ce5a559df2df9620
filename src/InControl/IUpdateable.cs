/*
 * Contract for objects updated with a ulong tick and elapsed time.
 */
namespace InControl
{
	public interface IUpdateable
	{
		void Update( ulong updateTick, float deltaTime );
	}
}
