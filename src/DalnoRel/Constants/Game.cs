using UnityEngine;

namespace DalnoRel.Constants
{
    /// <summary>
    /// Shared constants. The layer numbers must match the project's Tags and Layers settings, and
    /// the SDFX ids are the case labels in InGameMusicController.StartSoundFX.
    /// </summary>
    public class Game
    {
        /// <summary>
        /// The object that BaseManager.GetInstance searches for and creates, so all managers share
        /// it.
        /// </summary>
        public const string MASTER_GAME = "_MasterGame";
        #region Project Info

        public static readonly bool isGame2D = true;// No tiene que ver con la configuracion de la camara
        /// <summary> Prefijo para identificar el proyecto </summary>
        public static readonly string DalnoRelProjectSC ="MBuild1.";
        public const string PROJECT_NAME = "GutHunters";

        #endregion

        #region game layers

        /// <summary>
        /// Unity layer indices, 8 to 16. Unity reserves 0 to 7 for built-in layers, and user layers
        /// stop at 31.
        /// </summary>
        public const int LAYER_FLOOR = 8;
        public const int LAYER_CHARACTER = 9;
        public const int LAYER_ENEMIES = 10;
        public const int LAYER_DAMAGE = 11;
        public const int LAYER_ITEMS = 12;
        public const int LAYER_TRIGGERS = 13;
        public const int LAYER_MOVEMENTFLOOR = 14;
        public const int LAYER_CHARACTERBODY = 15;
        public const int LAYER_WALL = 16;
        #endregion

		#region Fire
		/// <summary> Url del servidor de pruebas </summary>
		public static readonly string SERVER_TEST = "http://www.testserver.example/ClientConnection.php";

		/// <summary> Etiqueta para <see cref="Settings.ClientUserID"/> </summary>
		public static readonly string USER_ID = "USER_ID";

		
		/// <summary> Etiqueta para identificar la respuesta del servidor </summary>
		public static readonly string SUCCESS = "SUCCESS";
		
		/// <summary> Etiqueta para identificar si es la primera conexion por el cliente </summary>
		public static readonly string FIRST_CONNECTION = "FIRST_CONNECTION";

		/// <summary> Etiqueta para <see cref="DeviceInformation.deviceModel"/> </summary>
		public static readonly string DEVICE_MODEL ="DEVICE_MODEL";

		/// <summary> Etiqueta para <see cref="DeviceInformation.deviceName"/> </summary>
		public static readonly string DEVICE_NAME = "DEVICE_NAME";

		/// <summary> Etiqueta para <see cref="DeviceInformation.deviceOS"/> </summary>
		public static readonly string DEVICE_OS = "DEVICE_OS";

		/// <summary> Etiqueta para <see cref="DeviceInformation.deviceRAM"/> </summary>
		public static readonly string DEVICE_RAM = "DEVICE_RAM";

		/// <summary> Etiqueta para <see cref="DeviceInformation.deviceVideoRAM"/> </summary>
		public static readonly string DEVICE_VIDEO_RAM = "DEVICE_VIDEO_RAM";


		/// <summary> Etiqueta para ELocation.uint </summary>
		public static readonly string LOCATION = "LOCATION";

		/// <summary> Etiqueta que se recibe de los servidores para identificar que el usuario existe dentro de la base de datos</summary>
		public static readonly string USER_EXISTS = "USER_EXISTS";
		/// <summary> Etiqueta que se recibe de los servidores para indicar al cliente que debe de crear un usuario </summary>
		public static readonly string CREATE_USER = "CREATE_USER";

		/// <summary> Etiqueta para concatenar las identidades de cada tarea a realizar por el cliente </summary>
		public static readonly string TASK = "TASK";
		#endregion

		/// <summary>
		/// The values are explicit, so stored or compared ints keep their meaning. Add new members
		/// with new numbers rather than renumbering.
		/// </summary>
		public enum EventFinishMessage
		{
			Event_Time_out = 0,
			Event_Complete = 1,
			Event_Incomplete = 2,
			Event_Cancel_By_Player = 3
		}

		#region Multiple Layer
		/// <summary>
		/// Lista con los sortinglayers usados en el juego.
		/// </summary>
		public enum MultipleLayerBase
		{
			/// <summary>
			/// Values count up from 0 by declaration order. Inserting a member shifts every later
			/// value.
			/// </summary>
			kLayerFloor = 0,
			kLayerCharacter,
			kLayerEnemy,
			kLayerCamera,
			kLayerItem,
			kLayerWall,
			kLayerEnviromentFloor,        //piso que se usa como vision trucada
			kLayerEnviromentDamage,
			kLayerCharacterDamage,        //u otro personaje. lo hacemos para que otros entes puedan dañar al personaje. pero no de manera directa
			kLayerCharacterInvencible,
			kLayerAICollider,
			kLayerEnemySensor,
			kLayerEnemyDamage,
			kLayerOneSidePlatform,
			kLayerInteractiveArea
		}
		#endregion


		public static readonly Vector3 VECTOR_GAMEORIGIN = new Vector3(-100,0,0);
		
		#region Build Files
		/// <summary>
		/// Unity imports a .bytes file under Resources as a TextAsset whose bytes can be read raw.
		/// </summary>
		public static readonly string binaryFileType = ".bytes";
		public static readonly string metaFileType = ".meta";

		/// <summary>
		/// Ruta de niveles en computadora
		/// </summary>
		public static readonly string PersistentBinaryFileLevelPath = Application.persistentDataPath + "/Level/";

		/// <summary>
		/// Ruta de escenas en computadora
		/// </summary>
		public static readonly string PersistentBinaryFileScenePath = Application.persistentDataPath + "/Scene/";
		/// <summary>
		/// Ruta de characteres en computador
		/// </summary>
		public static readonly string PersistentBinaryFileCharacterPath = Application.persistentDataPath + "/Characters/";

		/// <summary>
		/// Ruta de niveles de archivos builds en android
		/// </summary>
		public static readonly string ResourcesToLoadBinaryFileLevelPath = "Level/";
		/// <summary>
		/// Ruta de escenas de archivos builds en android
		/// </summary>
		public static readonly string ResourcesToLoadBinaryFileScenePath = "Scene/";
		/// <summary>
		/// Ruta de characteress de archivos builds en android
		/// </summary>
		public static readonly string ResourcesToLoadBinaryFileCharacterPath = "Characters/";

		/// <summary>
		/// Ruta de niveles de archivos builds en android
		/// </summary>
		public static readonly string ResourcesToSaveBinaryFileLevelPath = "Assets/Resources/Level/";
		/// <summary>
		/// Ruta de escenas de archivos builds en android
		/// </summary>
		public static readonly string ResourcesToSaveBinaryFileScenePath = "Assets/Resources/Scene/";
		/// <summary>
		/// Ruta de personajes de archivos builds en android
		/// </summary>
		public static readonly string ResourcesToSaveBinaryFileCharacterPath = "Assets/Resources/Characters/";

		#endregion

		#region DataPaths
		/// <summary>
		/// Ruta de logros del juego fuente Resources.Load data Achievements
		/// </summary>
		public static readonly string ResourceAchievementsPath = "Data/Achievements";
		/// <summary>
		/// Ruta de GameProject Data fuente Resources.load data GameProject
		/// </summary>
		public static readonly string ResourceDataPath = "Data/GameProject";
		#endregion


		#region Languages
		public static readonly string LANGUAGES_PATH = "Languages/";
		public static readonly string SPANISH_PATH = "Spanish";
		public static readonly string ENGLISH_PATH = "English";

		#endregion


		public static readonly int UPDATE_VERSION = 0;
		public static readonly int NEXT_UPDATE_VERSION = 1;

		public static readonly string DBName = string.Empty;

		/// <summary>
		/// Se usa para definir cantidad máxima de puertas por nivel a guardar. 
		/// </summary>    
		public static readonly int MAX_DOOR_PER_LEVEL = 4;

        #region SoundEffects Info
        /// <summary>
        /// Used as switch case labels, so they must stay const and unique. A duplicate value would
        /// not compile there.
        /// </summary>
        public const int SDFX_Footstep1 = 101;
        public const int SDFX_Footstep2 = 102;
        public const int SDFX_Death = 103;
        public const int SDFX_Ending = 104;
        public const int SDFX_ActivatorObject = 105;
        public const int SDFX_JumpLanding = 106;
        public const int SDFX_BreakingPlatform = 107;
        public const int SDFX_JumpStart = 108;
        public const int SDFX_PrizeSpirit = 109;
        public const int SDFX_PrizePeyote = 110;
        public const int SDFX_FireStart = 111;
        public const int SDFX_FireLoop = 112;
        public const int SDFX_FloatingPlatform = 113;
        #endregion

        #region Ranges
        /// <summary>
        /// Each pair bounds one tuning value, and min must stay below max.
        /// </summary>
        public const float maxDistanceRange = 15f;
        public const float minDistanceRange = 2f;
        public const float maxLightIntensity = 20f;
        public const float minLightIntensity = 1f;
        public const int maxArmorPoints = 20;
        public const int minArmorPoints = 1;
        public const float maxSuitTimeLife = 60000f;
        public const float minSuitTimeLife = 15f;
        public const float maxCharacterSpeed = 8f;
        public const float minCharacterSpeed = 1.5f;
        public const float maxFireRate = 8f;
        public const float minFireRate = 0.1f;
        public const float maxDamage = 100f;
        public const float minDamage = 0.1f;
        public const float maxBurstTime = 10f;
        public const float minBurstTime = 0.2f;
        public const float maxRealoadTime = 10f;
        public const float minReloadTime = 0.2f;
        public const int maxBulletsPerShot = 25;
        public const int minBulletsPerShot = 1;
        public const float maxAngle = 180f;
        public const float minAngle = 1f;
        public const float maxFireResistance = 10f;
        public const float minFireResistance = 0.2f;
        public const float maxLightResistance = 10f;
        public const float minLightResistance = 0.2f;
        public const float maxAcidResistance = 10f;
        public const float minAcidResistance = 0.2f;
        public const float maxPoisonResistance = 10f;
        public const float minPoisonResistance = 0.2f;
        public const float maxProjectileSpeed = 10f;
        public const float minProjectileSpeed = 0.2f;
        #endregion
    }
}
