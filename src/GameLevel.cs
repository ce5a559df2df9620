/*
 * GameLevel is a ScriptableObject asset that holds one level's fixed settings and its changing
 * progress, and GameLevelData is the serializable subset of that progress. SaveData copies the
 * progress fields into data, turns it into JSON and hands it to SerializeManager under the key
 * dataPath + "/" + prefabSceneName. Load reads the same key back and copies the values onto the
 * asset. Reset clears progress in both the fields and data without writing anything to storage.
 */
using UnityEngine;

[System.Serializable]
public class GameLevelData
{
	public bool isComplete;
	public bool uniqueObjectObtained;
	public int collectedObjects;
	public float actualTime;
	public int LevelEvaluation;
	public bool Star_Spirit; 
	public bool Star_Earth; 
	public bool Star_Wisdom;
	public bool isLevelLocked ;
	public bool isLevelSelected ;
}

[CreateAssetMenu(menuName = "General/GameLevel")]
public class GameLevel : ScriptableObject
{
	// Must match with scene name. 
	public string gameLevelName = string.Empty;
	public string prefabSceneName = string.Empty;
    

	[Range(0f, 3f)]
	public float mapScreenPosition;
	public bool playCinematic;
    public bool playCinematicAtEnd; 
	[Range(0, 2)]
	public int cinematicID;

	public string STRING_ID;
	public bool isLevelLocked = true;
	public bool isComplete;

	public int maxCollectableObjects;
	public int collectedObjects;
	public bool uniqueObjectObtained;

	public float maxTime;
	public float actualTime;
	public int LevelEvaluation;
	public bool Star_Spirit; 
	public bool Star_Earth; 
	public bool Star_Wisdom;
	
	public bool isLevelSelected;

    [HideInInspector]
    public GameLevelData data;

    // In case we want to check which game level still being locked. 
    public string levelToUnlock_GameLevelName;
    public string lastLevel_GameLevelName;
	public Color lightColor;
	public Color CameraBGColor;

	
	/// <summary>
	/// Locks the level even when it has no previous level; a later Load unlocks such a level again.
	/// </summary>
	public void Reset()
	{
		isComplete = false;
		uniqueObjectObtained = false;
		collectedObjects = 0;
		actualTime = 0;
		LevelEvaluation = 0;
		Star_Earth = false;
		Star_Spirit = false;
		Star_Wisdom = false;
		isLevelLocked = true;
		isLevelSelected = false;
		
		if(data == null)
		{
			data = new GameLevelData();	
		}

		data.isComplete = isComplete;
		data.uniqueObjectObtained = uniqueObjectObtained;
		data.collectedObjects = collectedObjects;
		data.actualTime = actualTime;
		data.LevelEvaluation = LevelEvaluation;
		data.Star_Earth = Star_Earth;
		data.Star_Spirit = Star_Spirit;
		data.Star_Wisdom = Star_Wisdom;
		data.isLevelLocked = isLevelLocked;
		data.isLevelSelected = isLevelSelected;
		
	}
	
	public void SaveData(string dataPath)
	{
		if(data == null)
		{
			data = new GameLevelData();	
		}

		data.isComplete = isComplete;
		data.uniqueObjectObtained = uniqueObjectObtained;
		data.collectedObjects = collectedObjects;
		data.actualTime = actualTime;
		data.LevelEvaluation = LevelEvaluation;
		data.Star_Earth = Star_Earth;
		data.Star_Spirit = Star_Spirit;
		data.Star_Wisdom = Star_Wisdom;
		data.isLevelLocked = isLevelLocked;
		data.isLevelSelected = isLevelSelected;
		
		string _JSON = JsonUtility.ToJson(data);
		// prefabSceneName is the storage key, so two assets that share it read and write the same
		// saved data.
		SerializeManager.GetInstance().Save(dataPath +"/"+ prefabSceneName, _JSON);
	}
	
	public void Load(string dataPath)
	{
		// A level whose lastLevel_GameLevelName is empty counts as the first one and always ends
		// up unlocked; any other level starts locked until saved data says otherwise.
		if(lastLevel_GameLevelName == string.Empty)
		{
			isLevelLocked = false;
		}
		else
		{
			isLevelLocked = true;
		}
		
		//Set defaults
		isComplete = false;
		uniqueObjectObtained = false;
		collectedObjects = 0;
		actualTime = 0;
		LevelEvaluation = 0;
		Star_Earth = false;
		Star_Spirit = false;
		Star_Wisdom = false;
		
		string _JSON = SerializeManager.GetInstance().Load(dataPath +"/"+ prefabSceneName);
		
		
		if(string.IsNullOrEmpty(_JSON))
		{
			return;
		}
		data = JsonUtility.FromJson<GameLevelData>(_JSON);

		isComplete = data.isComplete;
		uniqueObjectObtained = data.uniqueObjectObtained;
		collectedObjects = data.collectedObjects;
		actualTime = data.actualTime;
		LevelEvaluation = data.LevelEvaluation;

		Star_Earth = data.Star_Earth;
		Star_Spirit = data.Star_Spirit;
		Star_Wisdom = data.Star_Wisdom;
		
		if(lastLevel_GameLevelName == string.Empty)
		{
			isLevelLocked = false;
		}
		else
		{
			isLevelLocked = data.isLevelLocked;
		}
		isLevelSelected = data.isLevelSelected;
	}
	

}
