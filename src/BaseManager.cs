using UnityEngine;
using DalnoRel.Constants;
/// <summary>
/// Se usa como patron base para inicializar clase sin asociación a un GameObject activo en la escena.
/// Ejemplo de uso:
/// <code>
/// public class Test:BaseManager<Test>
/// {
///
///  	public override void Begin()
///  	{
///      
///  	}
///
///  	public void Inicializa()
///  	{
///  
///  	}
///
/// }
/// </code>
/// El gameObject es agregado por default a la hierarchy.
/// Exceptuando el método <see cref="Begin"/> se especifica cuándo se llama aunque todos pueden ser usados para configurar al patrón
/// desde cualquier parte del código.
/// </summary>
/// <typeparam name="T"></typeparam>
public class BaseManager<T> : MyBaseMananger where T : MyBaseMananger
{
    /// <summary>
    /// Static fields are per closed generic type, so each T has its own instance and closing flag.
    /// </summary>
    private static bool _bIsClosing = false;
    private static T mInstance;

    /// <summary>
    /// Instancia singlenton
    /// </summary>
    /// <returns>
    /// Instancia del tipo del BaseManager
    /// </returns>
    public static T GetInstance()
    {
        if (mInstance == null)
        {
            // Once the application is quitting, this returns null instead of creating an object
            // during teardown. Callers must handle null.
            if (_bIsClosing)
            {
                return null;
            }

			// All managers share one object, found by name. An existing "_MasterGame" is reused
			// but is not marked DontDestroyOnLoad here.
			GameObject gameObjectI = GameObject.Find(Game.MASTER_GAME);
            
            
            if(gameObjectI==null)
            {
				gameObjectI = new GameObject(Game.MASTER_GAME);
				GameObject.DontDestroyOnLoad(gameObjectI);
            }

            // Adds a new T even if the object already holds one.
            mInstance = gameObjectI.AddComponent<T>();
            // Begin runs here, before Unity's Start.
            mInstance.Begin();
        }

        return mInstance;
    }

    public static void GetInstanceFromObject(GameObject objI)
    {
        if (mInstance != null)
        {
            return;
        }
        // If objI has no T, mInstance is null and Begin throws.
        mInstance = objI.GetComponent<T>();
        GameObject.DontDestroyOnLoad(objI);
        mInstance.Begin();
    }

    public static void DestroyInstance()
    {
        if (mInstance != null)
        {
            // Destroys the whole GameObject, including any other managers sharing "_MasterGame".
            GameObject.Destroy(mInstance.gameObject);
            mInstance = null;
        }
    }

    /// <summary>
    /// Evento de Unity que sirve para comunicarle a la clase que se esta cerrando la aplicación.
    /// </summary>
    public void OnApplicationQuit()
    {
        _bIsClosing = true;
    }

}
