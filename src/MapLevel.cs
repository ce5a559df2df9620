using UnityEngine;

/// <summary>
/// A level's button on the map. It listens for LevelGameManager's unselect event while enabled, so
/// selecting one level clears the mark on every other.
/// </summary>
public class MapLevel : MonoBehaviour
{
    public GameLevel level;
    public GameObject selectedMark;

    /// <summary>
    /// Finishing a level saves the next one as selected, so that level selects itself when the map
    /// shows it.
    /// </summary>
    public void OnEnable()
    {
        BaseManager<LevelGameManager>.GetInstance().AddToListenerEvent_Unselect(Unselect);
        if (level.isLevelSelected)
        {
            ClickLevel();
        }
    }

    public void OnDisable()
    {
        BaseManager<LevelGameManager>.GetInstance().RemoveFromListenerEvent_Unselect(Unselect);
    }

    public void ClickLevel()
    {
        BaseManager<LevelGameManager>.GetInstance().SelectLevel(this, level);
    }

    public void SelectLevel(bool selected)
    {
        selectedMark.SetActive(selected);
    }

    void Unselect()
    {
        SelectLevel(false);
    }
}
