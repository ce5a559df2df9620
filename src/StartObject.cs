using UnityEngine;

public class StartObject : MonoBehaviour
{
    /// <summary>
    /// Boots the managers once per process; the static init flag survives scene reloads.
    /// </summary>
    private void Start()
    {
        if (init)
        {
            // Destroy only takes effect at the end of the frame, so a second copy returns here.
            Destroy(this);
            return;
        }
        Application.targetFrameRate = 60;
        init = true;
        // The order matters where later managers read state that earlier ones set up:
        // serialization begins before the level manager inits and loads loadLevelName.
        BaseManager<DatabaseManager>.GetInstance();
        BaseManager<FBManager>.GetInstance();
        BaseManager<SerializeManager>.GetInstance().Begin();
        BaseManager<LevelGameManager>.GetInstance().Init();
        BaseManager<LevelGameManager>.GetInstance().Begin(this.loadLevelName);
        BaseManager<UIManager>.GetInstanceFromObject(this.uiManagerObject);
    }

    private static bool init = false;
    public string loadLevelName;
    public GameObject uiManagerObject;
}
