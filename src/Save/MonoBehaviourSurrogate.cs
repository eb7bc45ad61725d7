/*
 * Lets BinaryFormatter write a component as a reference instead of its contents. On write it
 * records the component's type and its object's prefab id; for an object with a parent it also
 * records the object's save id from SaveController. On read it finds the prefab in GlobalControl's
 * prefab dictionary. It then returns either that prefab's component or the component on the object
 * SaveController maps to the saved id, instantiating the object if the id is new.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace Jalmeria.Save {
  public class MonoBehaviourSurrogate : ISerializationSurrogate {

    public void GetObjectData(System.Object obj, SerializationInfo info, StreamingContext context) {
      MonoBehaviour monoBehaviour = (MonoBehaviour)obj;
      GameObject monoBehaviourGameObject = monoBehaviour.gameObject;
      PrefabIdentifier prefabIdentifier = monoBehaviourGameObject.GetComponent<PrefabIdentifier>();
      if (prefabIdentifier == null) {
        // Without a prefab id the reference could not be rebuilt on load, so serialization stops
        // here.
        throw new Exception("Cannot serialize a reference to a prefab without a PrefabIdentifier component");
      }
      info.AddValue("componentType", obj.GetType().AssemblyQualifiedName);
      info.AddValue("prefabId", prefabIdentifier.id);
      bool isPrefab;
      if (monoBehaviourGameObject.transform.parent == null) {
        // If object has no parent, it's a prefab
        isPrefab = true;
      } else {
				// Uses the same id map as the objects being saved, so this reference matches the
				// id stored in that object's GameObjectData.
				info.AddValue("objectId", SaveController.GetGameObjectId(monoBehaviourGameObject).ToString());
        isPrefab = false;
      }
      info.AddValue("isPrefab", isPrefab);
    }

    public System.Object SetObjectData(System.Object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector) {
			GameObject prefab = GlobalControl.Instance.prefabDictionary.GetPrefab(info.GetString("prefabId"));
      Type componentType = Type.GetType(info.GetString("componentType"));
      if (info.GetBoolean("isPrefab")) {
        return prefab.GetComponent(componentType);
      } else {
				// If the reference is read before the object's own data, the instance is created
				// here. LoadGameObject later finds it by id and fills it in, so both resolve to
				// one object.
				GameObject gameObject = SaveController.GetGameObjectById(info.GetInt32("objectId"), prefab);
        return gameObject.GetComponent(componentType);
      }
    }
  }
}
