/*
 * Saves and loads a game as a pair of binary files under the persistent data path. The small
 * SaveInfo file is used to list saves; the SaveData file holds map entities, living villagers with
 * their children, and dead villagers. Saving gives each object a sequential id and keeps only
 * public fields marked FieldToSave, while fields pointing at a Skill, Villager or MaterialEssence
 * go through MonoBehaviourSurrogate. Loading spans a scene change: LoadGame stores the file name
 * in GlobalControl and loads the scene, then LoadSaveData rebuilds objects and reconnects
 * references through the shared id map.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using Jalmeria.Item;
using Jalmeria.Map;
using Jalmeria.Village;
using Jalmeria.Building;
using Jalmeria.Item.Material;
using Jalmeria.Attribute;
using System.Reflection;
using Jalmeria.UI.Dialog;

namespace Jalmeria.Save {
	public static class SaveController {
		/// <summary>
		/// Folder under Application.persistentDataPath. Each save is a pair of files that share one
		/// base name and differ only in these two extensions.
		/// </summary>
		public const string SAVE_DIR_PATH = "Saves";
		public const string SAVE_INFO_EXTENSION = ".info";
		public const string SAVE_DATA_EXTENSION = ".data";

		public enum SaveType {
			ManualSave,
			QuickSave,
			AutoSave
		}

		//id <--> object maps for save/load
		static Dictionary<GameObject, int> gameObjectsToIds;
		/// <summary>
		/// Used while loading and recreated by LoadSaveData. Its save-side counterpart above is
		/// recreated by SaveGame, so ids start at 0 in every save.
		/// </summary>
		static Dictionary<int, GameObject> idsToGameObjects;

		/// <summary>
		/// Builds a new formatter for each file. Its surrogate writes Skill, Villager and
		/// MaterialEssence objects as references instead of full components, and SaveBinder is set
		/// as the binder, which resolves type names during deserialization.
		/// </summary>
		static BinaryFormatter GetBinaryFormatter() {
			BinaryFormatter binaryFormatter = new BinaryFormatter();

			SurrogateSelector surrogateSelector = new SurrogateSelector();
			StreamingContext streamingContext = new StreamingContext(StreamingContextStates.All);
			MonoBehaviourSurrogate monoBehaviourSurrogate = new MonoBehaviourSurrogate();
			surrogateSelector.AddSurrogate(typeof(Skill), streamingContext, monoBehaviourSurrogate);
			surrogateSelector.AddSurrogate(typeof(Villager), streamingContext, monoBehaviourSurrogate);
			surrogateSelector.AddSurrogate(typeof(MaterialEssence), streamingContext, monoBehaviourSurrogate);

			binaryFormatter.SurrogateSelector = surrogateSelector;
			binaryFormatter.Binder = new SaveBinder();

			return binaryFormatter;
		}

		/// <summary>
		/// Returns the object's existing save id or creates the next one. gameObjectsToIds must
		/// have been created by SaveGame first.
		/// </summary>
		public static int GetGameObjectId(GameObject gameObject) {
			int id;
			if (gameObjectsToIds.TryGetValue(gameObject, out id)) {
				return id;
			}	else {
				return CreateGameObjectId(gameObject);
			}
		}

		/// <summary>
		/// The loading counterpart: returns the instance already made for this id, or instantiates
		/// the prefab and registers it under that id.
		/// </summary>
		public static GameObject GetGameObjectById(int id, GameObject prefab) {
			GameObject gameObject;
			if (idsToGameObjects.TryGetValue(id, out gameObject)) {
				return gameObject;
			} else {
				return CreateGameObjectWithId(id, prefab);
			}
		}

		private static string SaveDirPath {
			get {
				// For example, the persistent data path followed by "/Saves".
				return Application.persistentDataPath + "/" + SAVE_DIR_PATH;
			}
		}

		// Call this function to save a game at the specified file name
		public static void SaveGame( string fileName, string saveName ) {
			// A new map per save, so ids restart at 0; CreateGameObjectData and the surrogate both
			// add to it.
			gameObjectsToIds = new Dictionary<GameObject, int>();

			if (!Directory.Exists(SaveDirPath)) {
				Directory.CreateDirectory(SaveDirPath);
			}
			BinaryFormatter binaryFormatter = GetBinaryFormatter();
			CreateSaveFile(CreateSaveInfo(saveName, Village.Village.Instance.levelMap.mapName), fileName + SAVE_INFO_EXTENSION, binaryFormatter);
			// CreateSaveData assigns ids to every saved object before serialization begins, so
			// references met while serializing reuse those ids.
			CreateSaveFile(CreateSaveData(), fileName + SAVE_DATA_EXTENSION, binaryFormatter);
		}

		private static void CreateSaveFile(System.Object objectToSave, string fileNameWithExtension, BinaryFormatter binaryFormatter) {
			// File.Create replaces an existing file with the same name.
			using (FileStream fileStream = File.Create(GetSavePath(fileNameWithExtension))) {
				binaryFormatter.Serialize(fileStream, objectToSave);
			}
		}

		// Call this function to load a game from the specified file name
		public static void LoadGame( string fileName ) {
			// Kept for LoadSaveData, which runs after the scene loads and reads the .data file
			// with this base name.
			GlobalControl.Instance.saveFileName = fileName;
			GlobalControl.Instance.saveInfo = LoadSaveFile<SaveInfo>(fileName + SAVE_INFO_EXTENSION, GetBinaryFormatter());
			// Only the info file is read here; the game data is read later by LoadSaveData.
			SceneManager.LoadScene(GlobalControl.Instance.saveInfo.sceneIndex);
		}		
		//use FileMode.Open
		private static T LoadSaveFile<T>(string fileNameWithExtension, BinaryFormatter binaryFormatter) {
			// FileMode.Open throws if the file does not exist.
			using (FileStream fileStream = File.Open(GetSavePath(fileNameWithExtension), FileMode.Open)) {
				return (T)binaryFormatter.Deserialize(fileStream);
			}
		}

		//gets the save name with the extension, i.e QuickSave_f7cb30e5.data
		private static string GetSavePath(string saveNameWithExtension) {
			// For example, "ManualSave_abc_0001.data" becomes SaveDirPath +
			// "/ManualSave_abc_0001.data".
			return SaveDirPath +"/"+ saveNameWithExtension;
		}

		private static SaveInfo CreateSaveInfo(string saveName, string mapName) {
			// Game mode, difficulty and playtime are written as fixed values; the turn, map name
			// and scene index come from the running game.
			SaveInfo saveInfo = new SaveInfo {
				saveName = saveName,
				sceneIndex = SceneManager.GetActiveScene().buildIndex,
				gameMode = GameConstants.GameMode.Survival,
				mapName = mapName,
				turn = Level.Instance.turn,
				gameDifficulty = GameConstants.GameDifficulty.Normal,
				dateTime = System.DateTime.Now,
				playtime = 0,
				gameVersion = GlobalControl.Instance.gameVersion
			};
			return saveInfo;
		}

		private static SaveData CreateSaveData() {
			// Map entities and dead villagers are saved without children; living villagers include
			// one level of children, which is where LoadSaveData finds an equipped tool.
			SaveData saveData = new SaveData {
				turnNumber = Level.Instance.turn,
				mapEntities = CreateGameObjectDatas(Village.Village.Instance.levelMap.GetEntities()),
				villagers = CreateGameObjectDatas(Village.Village.Instance.Villagers, true),
				deadVillagers = CreateGameObjectDatas(Village.Village.Instance.DeadVillagers)
			};
			return saveData;
		}

		public static void LoadSaveData(Village.Village village) {
			string errorMsg = string.Empty;

			// A new map, so instances from an earlier load are never reused.
			idsToGameObjects = new Dictionary<int, GameObject>();
			SaveData saveData = LoadSaveFile<SaveData>(GlobalControl.Instance.saveFileName + SAVE_DATA_EXTENSION, GetBinaryFormatter());
			// The info is cleared after the data is read; saveFileName stays set.
			GlobalControl.Instance.saveInfo = null;

			Level.Instance.turn = saveData.turnNumber;
			// The current map entities are removed before the saved ones are added.
			village.levelMap.RemoveAllEntities();
			MapEntity[] mapEntities = LoadGameObjects<MapEntity>(saveData.mapEntities);
			foreach (MapEntity entity in mapEntities) {
				// Try clean entity from problems
				try {
					// Each entity gets its own try, so a failing entity is recorded and cleaned
					// without stopping the others.
					Building.Building building = entity.GetComponent<Building.Building>();
					if (building != null) {
						building.UpdateDisplayedElements();
					}
					village.levelMap.AddEntity(entity, true);
				} catch (System.Exception e) {
					// Appends this error to one message, with a dashed separator between entries,
					// to show once all entities are processed.
					errorMsg += (errorMsg != string.Empty ? System.Environment.NewLine + System.Environment.NewLine + "--------------------------------------------------" + System.Environment.NewLine + System.Environment.NewLine : string.Empty)
						+ "Processing MapEntity " + entity.name + System.Environment.NewLine + System.Environment.NewLine + e.ToString();
					MapUtility.TryCleanEntity(entity);
				}

			}

			Villager[] villagers = LoadGameObjects<Villager>(saveData.villagers);
			foreach (Villager villager in villagers) {
				// The tool was saved as a child of the villager, so after loading it sits among
				// the villager's children and is equipped again.
				ItemOnMap tool = villager.GetComponentInChildren<ItemOnMap>();
				if (tool != null) {
					villager.EquippedTool = tool;
				}
			}
			village.SetVillagers(villagers);

			village.SetDeadVillagers(LoadGameObjects<Villager>(saveData.deadVillagers));
			
			// Then at the end, show an error dialog if some errors ocurred
			if (errorMsg != string.Empty) {
				// Shown once for all entity errors gathered above.
				DialogManager.Instance.errorDialog.Open("ErrorLoadingData", errorMsg);
			}
		}

		/// <summary>
		/// Objects rejected by CreateGameObjectData come back as null and are dropped, so the
		/// result can be shorter than the list.
		/// </summary>
		private static GameObjectData[] CreateGameObjectDatas<T>(List<T> gameObjects, bool includeChildren=false) where T :MonoBehaviour {
			GameObjectData[] gameObjectDatas = new GameObjectData[gameObjects.Count];
			for (int i = 0; i < gameObjectDatas.Length; i++) {
				gameObjectDatas[i] = CreateGameObjectData(gameObjects[i].gameObject, includeChildren);
			}
			return System.Array.FindAll(gameObjectDatas, data => data != null);
		}

		/// <summary>
		/// Array version of the method above, with the same null filtering.
		/// </summary>
		private static GameObjectData[] CreateGameObjectDatas(MonoBehaviour[] gameObjects, bool includeChildren=false) {
			GameObjectData[] gameObjectDatas = new GameObjectData[gameObjects.Length];
			for (int i = 0; i < gameObjectDatas.Length; i++) {
				gameObjectDatas[i] = CreateGameObjectData(gameObjects[i].gameObject, includeChildren);
			}
			return System.Array.FindAll(gameObjectDatas, data => data != null);
		}

		/// <summary>
		/// The id is taken before the checks, so a rejected object still uses a number. If the
		/// second of three objects is rejected, the saved ids are 0 and 2.
		/// </summary>
		private static GameObjectData CreateGameObjectData(GameObject gameObject, bool includeChildren=false) {
			GameObjectData gameObjectData = new GameObjectData();
			gameObjectData.id = GetGameObjectId(gameObject);
			gameObjectData.name = gameObject.name;
			if (gameObject.GetComponent<PrefabIdentifier>() == null) {
				UnityEngine.Debug.LogError(gameObjectData.name + " has no prefab identifier: it is not saved");
				return null;
			}
			// A tool's preview (a ghost) is not saved: loaded, it would be a real entity
			if (gameObject.GetComponent<MapEntity>() != null && gameObject.GetComponent<MapEntity>().ghost) {
				return null;
			}
			gameObjectData.prefabId = gameObject.GetComponent<PrefabIdentifier>().id;
			// Every MonoBehaviour is examined; GetComponentData returns null for one without
			// FieldToSave fields, and it is left out.
			MonoBehaviour[] components = gameObject.GetComponents<MonoBehaviour>();
			foreach (MonoBehaviour component in components) {
				ComponentData componentData = GetComponentData(component);
				if (componentData != null) {
					gameObjectData.componentDatas.Add(componentData);
				}
			}
			if (includeChildren) {
				// Children are saved with includeChildren false, so only one level is kept, and
				// rejected children are filtered out.
				gameObjectData.children = new GameObjectData[gameObject.transform.childCount];
				for (int i=0; i < gameObject.transform.childCount; i++) {
					gameObjectData.children[i] = CreateGameObjectData(gameObject.transform.GetChild(i).gameObject, false);
				}
				gameObjectData.children = System.Array.FindAll(gameObjectData.children, child => child != null);
			}
			return gameObjectData;
		}

		private static int CreateGameObjectId(GameObject gameObject) {
			// The map's size is the next id, giving 0, 1, 2 in the order objects are first seen;
			// no entries are removed during a save, so ids never repeat.
			int id = gameObjectsToIds.Count;
			gameObjectsToIds.Add(gameObject, id);
			return id;
		}

		/// <summary>
		/// Type.GetFields() returns public fields, and only those tagged FieldToSave are kept. Each
		/// value is stored as it is and then serialized by BinaryFormatter, so it must be
		/// serializable or handled by a surrogate. Returns null when no field is tagged.
		/// </summary>
		private static ComponentData GetComponentData(MonoBehaviour component) {
			ComponentData componentData = new ComponentData();
			componentData.componentType = component.GetType().AssemblyQualifiedName;
			FieldInfo[] fieldInfos = component.GetType().GetFields();
			foreach (FieldInfo fieldInfo in fieldInfos) {
				if (IsFieldToSave(fieldInfo)) {
					FieldData fieldData = new FieldData();
					fieldData.name = fieldInfo.Name;
					fieldData.value = fieldInfo.GetValue(component);
					componentData.fieldDatas.Add(fieldData);
				}
			}
			if (componentData.fieldDatas.Count == 0) {
				return null;
			} else {
				return componentData;
			}
		}

		private static bool IsFieldToSave(FieldInfo info) {
			object[] attributes = info.GetCustomAttributes(true);
			foreach (object obj in attributes) {
				// Compares exact types, so an attribute derived from FieldToSave is not counted.
				if (obj.GetType() == typeof(FieldToSave))
					return true;
			}
			return false;
		}

		private static T[] LoadGameObjects<T>(GameObjectData[] gameObjectDatas) {
			// Each entry is instantiated or reused by id, and T is taken from its root object; if
			// T is not there, that slot holds null.
			T[] gameObjects = new T[gameObjectDatas.Length];
			for (int i = 0; i < gameObjects.Length; i++) {
				gameObjects[i] = LoadGameObject(gameObjectDatas[i]).GetComponent<T>();
			}
			return gameObjects;
		}

		private static GameObject LoadGameObject(GameObjectData gameObjectData) {
			GameObject prefab = GlobalControl.Instance.prefabDictionary.GetPrefab(gameObjectData.prefabId);
			// This may return an instance the surrogate already created for an earlier reference;
			// its data is filled in here.
			GameObject gameObject = GetGameObjectById(gameObjectData.id, prefab);
			gameObject.name = gameObjectData.name;
			foreach (ComponentData componentData in gameObjectData.componentDatas) {
				// Saved values overwrite the values the new instance copied from its prefab.
				ApplyComponentData(componentData, gameObject);
			}
			if (gameObjectData.children != null) {
				for (int i = 0; i < gameObjectData.children.Length; i++) {
					// Each child is loaded as its own object and then attached under this one.
					GameObject child = LoadGameObject(gameObjectData.children[i]);
					child.transform.SetParent(gameObject.transform);
				} 
			}
			return gameObject;
		}

		private static void ApplyComponentData(ComponentData componentData, GameObject gameObject) {
			// The type is resolved from the saved assembly-qualified name; if the object lacks
			// that component, the data is logged and skipped.
			System.Type componentType = System.Type.GetType(componentData.componentType);
			System.Object component = gameObject.GetComponent(componentType);
      if (component == null) {
        UnityEngine.Debug.Log(gameObject + " ; " + component + " ; " + componentData.componentType);
        return;
      }
			foreach (FieldData fieldData in componentData.fieldDatas) {
				// The field is looked up by its saved name and the boxed value is assigned
				// directly.
				componentType.GetField(fieldData.name).SetValue(component, fieldData.value);
			}
		}

		private static GameObject CreateGameObjectWithId(int id, GameObject prefab) {
			GameObject gameObject = Object.Instantiate(prefab);
			Building.Building building = gameObject.GetComponent<Building.Building>();
			if (building != null) {
				// The copy's prefab field is pointed at the Building on the prefab asset instead
				// of the copy itself.
				building.prefab = prefab.GetComponent<Building.Building>();
			}
			// Registered so that later references to this id get this same instance.
			idsToGameObjects.Add(id, gameObject);
			return gameObject;
		}

		/// <summary>
		/// Keys are base file names without folder or extension; for example,
		/// ".../Saves/QuickSave_a_b.info" gives "QuickSave_a_b". Returns an empty dictionary when
		/// the folder does not exist.
		/// </summary>
		public static Dictionary<string, SaveInfo> GetSaveInfos() {
			Dictionary<string, SaveInfo> dictionary = new Dictionary<string, SaveInfo>();
			if (!Directory.Exists(SaveDirPath)) {
				return dictionary;
			}
			string[] files = Directory.GetFiles(SaveDirPath);
			foreach (string file in files) {
				if (file.EndsWith(SAVE_INFO_EXTENSION)) {
					//remove EXTENSION and directories
          int index = 1 + Mathf.Max(file.LastIndexOf("\\"), file.LastIndexOf("/"));
					// The name starts after the last "\" or "/", so both path separators work, and
					// ends before the last ".".
					string saveName = file.Substring(index, file.LastIndexOf(".") - index);
					//add to dictionary; a file that the binder refuses is left out, so the other saves show
					try {
						dictionary.Add(saveName, LoadSaveFile<SaveInfo>(saveName + SAVE_INFO_EXTENSION, GetBinaryFormatter()));
					} catch (SerializationException e) {
						UnityEngine.Debug.LogError(file + " is not a save: " + e.Message);
					}
				}
			}
			return dictionary;
		}

		/// <summary>
		/// File.Delete does not throw when a file is already gone, so a half-missing pair is still
		/// removed.
		/// </summary>
		public static void DeleteSaveFiles(string fileName) {
			File.Delete(GetSavePath(fileName + SAVE_DATA_EXTENSION));
			File.Delete(GetSavePath(fileName + SAVE_INFO_EXTENSION));
		}

		public static void CreateNewSave(SaveType type, string saveName) {
			// Quick saves and auto saves keep only the newest pair, because older files of that
			// type are deleted first; manual saves accumulate.
			if (type == SaveType.QuickSave || type == SaveType.AutoSave) {
				RemoveAllSaves(type);
			}
			string fileName = GenerateFileName(type);

			SaveGame(fileName, saveName);
		}

		//Creates a file name in format QuickSave_f7cb30e5
		private static string GenerateFileName(SaveType type) {
			//hexadecimal format
			string timestamp = System.DateTime.Now.ToFileTime().ToString("x");
			// Random.Range with ints excludes the maximum, so the value is 0 to 0xfffe. It is
			// padded to four hex digits, so 0x3a becomes "003a".
			string randomNum = UnityEngine.Random.Range(0x0000, 0xffff).ToString("x").PadLeft(4, '0'); 
			// Gives "Type_timestamp_random"; the type prefix is what RemoveAllSaves and QuickLoad
			// match.
			return type.ToString() + "_" + timestamp +"_"+ randomNum;		
		}

		// Loads the quick save (CreateNewSave keeps only the last one)
		public static void QuickLoad() {
			// Loads the first name with the QuickSave prefix; if there is none, nothing happens.
			foreach (string fileName in GetSaveInfos().Keys) {
				if (fileName.StartsWith(SaveType.QuickSave.ToString() + "_")) {
					LoadGame(fileName);
					return;
				}
			}
		}

		private static void RemoveAllSaves(SaveType type)  {
			if (!Directory.Exists(SaveDirPath)) {
				return;
			}
			string[] files = Directory.GetFiles(SaveDirPath);
			foreach (string file in files) {
				// Both the .info and .data files of a pair match here, so DeleteSaveFiles runs
				// twice per pair; the second run finds nothing left to delete.
				int index = 1 + Mathf.Max(file.LastIndexOf("\\"), file.LastIndexOf("/"));
				string filename = file.Substring(index, file.LastIndexOf(".") - index);
				if (filename.StartsWith(type.ToString() + "_")) {
					DeleteSaveFiles(filename);
				}
			}
		}
	}
}
