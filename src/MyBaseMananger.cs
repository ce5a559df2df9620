using UnityEngine;
/// <summary>
/// Clase padre con interfaces básicas.
/// </summary>
public abstract class MyBaseMananger : MonoBehaviour, IBegin, IStart
{

    /// <summary>
    /// Se llama al inicio cuando se requiere llamar. nueva versión.
    /// </summary>
    public virtual void Begin() { }

	/// <summary>
	/// Overload taking the level name. BaseManager.GetInstance calls only the parameterless Begin.
	/// </summary>
	public virtual void Begin(string levelName) { }

    /// <summary>
    /// Se llama en start por defaul de Unity
    /// </summary>
    public virtual void Start()
    { }

}
