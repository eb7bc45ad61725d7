/*
 * Stateless helpers shared across the game: generic array and list copying, resizing and rotation;
 * Unity hierarchy queries and cleanup; villager skill and work-time rules; material, tween and
 * raycast changes over whole object trees; the animation that consumes materials; and some input,
 * audio and path checks. Most methods stand alone. The skill checks chain from IsSkilledEnough
 * through GetProgress to GetKnownSkill, the rotation helpers build on ChangeArraySize and
 * InitArray, and RemoveChildren goes through Destroy. Apart from a read-only table of skill level
 * keys, the class keeps no state; methods read singletons such as GameConstants,
 * LocalizationManager and the village level map.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Jalmeria.Building;
using Jalmeria.Item;
using Jalmeria.Item.Tool;
using Jalmeria.Map;
using Jalmeria.Map.Renderer;
using Jalmeria.Recipe;
using Jalmeria.UI;
using Jalmeria.UI.Material;
using Jalmeria.Village;
using DG.Tweening;
using FMOD.Studio;
using FMODUnity;
using Jalmeria.Localization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;

namespace Jalmeria
{
    public static class Utility
    {
        /// <summary>
        /// Indexed by skill level, so GetSkillLevelKey accepts only 0, 1 or 2.
        /// </summary>
        private static readonly string[] SKILL_LEVEL_LANG_KEYS = new string[] {"Apprentice", "Adept", "Expert" };
        /// <summary>
        /// Copies the list element by element into a new array of the same length; the list itself
        /// is left unchanged.
        /// </summary>
        public static T[] ListToArray<T>(List<T> list)
        {
            T[] result = new T[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                result[i] = list[i];
            }
            return result;
        }

        public static List<T> ArrayToList<T>(T[] array)
        {
            List<T> result = new List<T>();
            foreach(T t in array)
            {
                result.Add(t);
            }
            return result;
        }

        /// <summary>
        /// Compares with each element's Equals, so the match is by value for types that override
        /// Equals and by reference otherwise.
        /// </summary>
        public static bool Contains<T>(T[] array, T item)
        {
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i].Equals(item))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// For reference types every slot holds the same defaultValue instance, not separate
        /// copies.
        /// </summary>
        public static T[] InitArray<T>(int length, T defaultValue)
        {
            T[] result = new T[length];
            for(int i = 0; i < length; i++)
            {
                result[i] = defaultValue;
            }
            return result;
        }
        /// <summary>
        /// The outer index is x (width) and the inner index is y (height), so the result is read as
        /// result[x][y].
        /// </summary>
        public static T[][] InitArray<T>(int width, int height, T defaultValue)
        {
            T[][] result = new T[width][];
            for (int i = 0; i < width; i++)
            {
                result[i] = InitArray<T>(height, defaultValue);
            }
            return result;
        }

        /// <summary>
        /// Keeps the first min(old length, newSize) elements and fills any remaining slots with
        /// defaultValue. A null oldArray gives an array filled with the default, and a smaller
        /// newSize truncates.
        /// </summary>
        public static T[] ChangeArraySize<T>(T[] oldArray, int newSize, T defaultValue)
        {
            T[] newArray = new T[newSize];
            for (int i = 0; i < newSize; i++)
            {
                if (oldArray != null && oldArray.Length > i)
                {
                    newArray[i] = oldArray[i];
                }
                else
                {
                    newArray[i] = defaultValue;
                }
            }
            return newArray;
        }

        /// <summary>
        /// Keeps the overlapping region of the old grid and fills the rest with defaultValue. For
        /// example, a 2x2 grid resized to 3x3 keeps [0..1][0..1], and every cell with x or y equal
        /// to 2 gets the default.
        /// </summary>
        public static T[][] ChangeArraySize<T>(T[][] oldArray, int newWidth, int newHeight, T defaultValue)
        {
            T[][] newArray = new T[newWidth][];
            for (int x = 0; x < newWidth; x++)
            {
                newArray[x] = new T[newHeight];
                for (int y = 0; y < newHeight; y++)
                {
                    if (oldArray != null && oldArray.Length > x && oldArray[x].Length > y)
                    {
                        newArray[x][y] = oldArray[x][y];
                    }
                    else
                    {
                        newArray[x][y] = defaultValue;
                    }
                }
            }
            return newArray;
        }

        /// <summary>
        /// Returns the first matching index, or -1 when no element Equals the value.
        /// </summary>
        public static int IndexOf<T>(T[] array, T value)
        {
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i].Equals(value))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Searches only the root objects of the active scene, in root order, and returns the first
        /// component it finds. Children and other loaded scenes are not searched, and the result is
        /// null when nothing matches.
        /// </summary>
        public static T FindSceneRootObjectWithComponent<T>() where T : MonoBehaviour
        {
            GameObject[] rootObjects = SceneManager.GetActiveScene().GetRootGameObjects();
            foreach (GameObject rootObject in rootObjects)
            {
                T comp = rootObject.GetComponent<T>();
                if (comp != null)
                {
                    return comp;
                }
            }
            return null;
        }

        /// <summary>
        /// A null skill counts as progress 1, so tasks without a skill requirement pass
        /// IsSkilledEnough for a minLevel of 1 or lower. A skill the villager has never learned
        /// counts as 0.
        /// </summary>
        public static float GetProgress(Villager villager, Skill skill)
        {
            if(skill == null)
            {
                return 1;
            }
            KnownSkill knownSkill = GetKnownSkill(villager, skill);
            return knownSkill == null ? 0 : knownSkill.progress;
        }

        public static KnownSkill GetKnownSkill(Villager villager, Skill skill)
        {
            foreach (KnownSkill knownSkill in villager.knownSkills)
            {
                if (knownSkill.skill == skill)
                {
                    return knownSkill;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Appends the translated short time unit directly to the number, with no separator.
        /// </summary>
        public static string GetTimeString(int time)
        {
            return time + LocalizationManager.Instance.GetTranslation("TimeUnitShort");
        }

        /// <summary>
        /// Rounds up after scaling. For example, a base of 10 with progress 1 and a factor of 1.25
        /// gives CeilToInt(12.5) = 13. Progress below 1 uses the unskilled multiplier from
        /// GameConstants instead of 1.
        /// </summary>
        public static int GetRequiredTime(int baseRequiredTime, float villagerProgress, float additionalFactor = 1f)
        {
            return Mathf.CeilToInt(baseRequiredTime * GetSkillTimeMultiplier(villagerProgress) * additionalFactor);
        }

        public static float GetSkillTimeMultiplier(float villagerProgress)
        {
            return villagerProgress < 1 ? GameConstants.Instance.unskilledTimeMultiplier : 1;
        }

        internal static void SetMaterialOnEverySprite(GameObject gameObject, Material material)
        {
            SpriteRenderer[] spriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>();
            foreach(SpriteRenderer spriteRenderer in spriteRenderers)
            {
                spriteRenderer.material = material;
            }
        }

        /// <summary>
        /// Copies from other onto comp only when both have exactly the same runtime type; otherwise
        /// it copies nothing and returns null. DeclaredOnly limits the copy to writable properties
        /// and fields declared on that exact type, so inherited members are not copied. Exceptions
        /// from property setters are ignored silently.
        /// </summary>
        public static T GetCopyOf<T>(this Component comp, T other) where T : Component
        {
            Type type = comp.GetType();
            if (type != other.GetType()) return null; // type mis-match

            BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Default | BindingFlags.DeclaredOnly;

            PropertyInfo[] pinfos = type.GetProperties(flags);
            foreach (var pinfo in pinfos)
            {
                if (pinfo.CanWrite)
                {
                    try
                    {
                        pinfo.SetValue(comp, pinfo.GetValue(other, null), null);
                    }
                    catch { }
                }
            }

            FieldInfo[] finfos = type.GetFields(flags);
            foreach (var finfo in finfos)
            {
                finfo.SetValue(comp, finfo.GetValue(other));
            }

            return comp as T;
        }

        /// <summary>
        /// The new component has type T, so values are copied only when toAdd's runtime type is
        /// exactly T. Otherwise the added component keeps its defaults and null is returned.
        /// </summary>
        public static T AddComponent<T>(this GameObject go, T toAdd) where T : Component
        {
            return go.AddComponent<T>().GetCopyOf(toAdd);
        }

        /// <summary>
        /// In play mode Unity destroys the object at the end of the frame. In edit mode deferred
        /// Destroy is not allowed, so the object is destroyed immediately.
        /// </summary>
        public static void Destroy(GameObject gameObject)
        {
            if (Application.isPlaying)
            {
                GameObject.Destroy(gameObject);
            }
            else
            {
                GameObject.DestroyImmediate(gameObject);
            }
        }
        
        public static void RemoveAllChildren(GameObject gameObject)
        {
            RemoveAllChildren(gameObject.transform);
        }

        public static void RemoveAllChildren(Transform transform)
        {
            RemoveChildren(transform, 0);
        }

        /// <summary>
        /// Walks backwards from the last child so that indices stay valid when DestroyImmediate
        /// removes children straight away. Each child is deactivated first, because in play mode
        /// the destroyed object stays in the hierarchy until the end of the frame. Children below
        /// startIndex are kept.
        /// </summary>
        public static void RemoveChildren(Transform transform, int startIndex)
        {
            for (int i = transform.childCount - 1; i >= startIndex; i--)
            {
                transform.GetChild(i).gameObject.SetActive(false);
                Destroy(transform.GetChild(i).gameObject);
            }   
        }

        public static Color ChangeAlpha(Color color, float alpha)
        {
            return new Color(color.r, color.g, color.b, alpha);
        }

        public static void AddAll<T>(this List<T> list, T[] items)
        {
            foreach(T item in items)
            {
                list.Add(item);
            }
        }

        /// <summary>
        /// Returns a new array one element shorter and leaves the source unchanged. For example,
        /// [a, b, c] with index 1 gives [a, c]. The first copy handles the part before the index
        /// and the second handles the part after it.
        /// </summary>
        public static T[] RemoveAt<T>(this T[] source, int index)
        {
            T[] dest = new T[source.Length - 1];
            if (index > 0)
                Array.Copy(source, 0, dest, 0, index);

            if (index < source.Length - 1)
                Array.Copy(source, index + 1, dest, index, source.Length - index - 1);

            return dest;
        }

        /// <summary>
        /// Expects a project-relative path such as "Assets/Sprites". The part from the first slash
        /// onward is appended to Application.dataPath, which ends in "/Assets". The results are
        /// then cut back to start at "Assets", using the length of dataPath minus the six
        /// characters of "Assets", and backslashes become forward slashes.
        /// </summary>
        public static string[] AssetDatabaseGetSubfolders(string folder)
        {
            string[] folders = System.IO.Directory.GetDirectories(Application.dataPath + folder.Substring(folder.IndexOf("/")));
            for (int i = 0; i < folders.Length; i++)
            {
                folders[i] = folders[i].Substring(Application.dataPath.Length - 6).Replace("\\", "/");
            }
            return folders;
        }

        public static bool IsSkilledEnough(Villager villager, SkillRequirement skillReq)
        {
            return IsSkilledEnough(villager, skillReq.skill, skillReq.minLevel);
        }

        /// <summary>
        /// Compares the float progress with the integer level, so progress 1.0 meets minLevel 1 but
        /// 0.99 does not.
        /// </summary>
        public static bool IsSkilledEnough(Villager villager, Skill skill, int minLevel)
        {
            return GetProgress(villager, skill) >= minLevel;
        }

        /// <summary>
        /// GetComponentsInChildren also returns the parent's own component. When the parent has
        /// one, it is dropped by skipping index 0, on the basis that the parent's component comes
        /// first in the array.
        /// </summary>
        public static T[] GetComponentsOnlyInChildren<T>(GameObject parent, bool includeInactive = false)
        {
            T[] all = parent.GetComponentsInChildren<T>(includeInactive);
            T parentComp = parent.GetComponent<T>();
            if (parentComp == null)
            {
                return all;
            }
            T[] result = new T[all.Length - 1];
            for (int i = 1; i < all.Length; i++)
            {
                result[i - 1] = all[i];
            }
            return result;
        }

        public static void ValidateScrollRectPosition(ScrollRect scrollRect)
        {
            // A normalized vertical position of 1 scrolls the view to the top.
            scrollRect.verticalNormalizedPosition = 1f;
        }

        /// <summary>
        /// Only a fully built building (spent time equals required time) with structure below its
        /// maximum can be repaired.
        /// </summary>
        public static bool IsRepairable(Building.Building building)
        {
            return building.spentBuildTime == building.requiredBuildTime && building.CurrentStructure < building.maxStructure;
        }

        /// <summary>
        /// Pairs the i-th RequiredMaterialSelector found in the hierarchy with the i-th quantity.
        /// The selectors' hierarchy order must therefore match requiredMaterialQuantities, and the
        /// array needs at least one entry per selector.
        /// </summary>
        public static List<ConsumeItemInfo> GetConsumeItemInfo(GameObject requiredElementMaterialList, int[] requiredMaterialQuantities)
        {
            List<ConsumeItemInfo> consumeItemInfos = new List<ConsumeItemInfo>();
            RequiredMaterialSelector[] requiredMaterialSelectors = requiredElementMaterialList.GetComponentsInChildren<RequiredMaterialSelector>();
            for (int i = 0; i < requiredMaterialSelectors.Length; i++)
            {
                ConsumeItemInfo consumeItemInfo = new ConsumeItemInfo();
                consumeItemInfo.availableItemInfo = requiredMaterialSelectors[i].GetSelectedFrame().GetItemInfo();
                consumeItemInfo.quantityToConsume = requiredMaterialQuantities[i];
                consumeItemInfos.Add(consumeItemInfo);
            }
            return consumeItemInfos;
        }

        public static void MakeReqItemsFly(MapEntity entity, List<ConsumeItemInfo> consumeItemInfos)
        {
            // Integer division puts the target at the lower-left of centre for odd sizes; for
            // example, width 3 gives an offset of 1.
            Vector2I entityCenter = entity.positionOnMap + new Vector2I(entity.physicsModel.Width / 2, entity.physicsModel.Height / 2);
            // The static flag stays off for the whole consumption loop and is set back to true at
            // the end, so it is true after the call.
            ItemOnMap.RemoveEntityOnQuantityZero = false;
            LevelMap levelMap = Village.Village.Instance.levelMap;
            foreach (ConsumeItemInfo itemInfo in consumeItemInfos)
            {
                AvailableItemInfo availableItemInfo = itemInfo.availableItemInfo;
                int quantityLeftToConsume = itemInfo.quantityToConsume;
                // Takes from the first instance in the list until the requested amount is met or
                // the available stock runs out. For example, 5 needed from stacks of 3 and 4: the
                // first pass consumes all 3 and removes that stack from the list, and the second
                // takes 2 of the 4.
                while (quantityLeftToConsume > 0 && availableItemInfo.quantity > 0)
                {
                    ItemInstance itemInstance = availableItemInfo.instances[0];
                    int numberOfConsumedItemsInThisLoop = Mathf.Min(quantityLeftToConsume, itemInstance.Quantity);
                    itemInstance.ReduceQuantity(numberOfConsumedItemsInThisLoop);
                    quantityLeftToConsume -= numberOfConsumedItemsInThisLoop;
                    availableItemInfo.quantity -= numberOfConsumedItemsInThisLoop;
                    if (itemInstance.Quantity <= 0)
                    {
                        availableItemInfo.instances.RemoveAt(0);
                    }
                    else
                    {
                        // When part of the stack remains, a copy of the reduced instance is
                        // instantiated and added to the level map, and the original instance is
                        // the one that flies.
                        ItemOnMap itemOnMap = UnityEngine.Object.Instantiate(itemInstance as ItemOnMap);
                        levelMap.AddEntity(itemOnMap.GetComponent<MapEntity>(), true);
                    }
                    itemInstance.currentlyInUse = true;
                    // The last argument is a random value between 0 and 1.
                    new FlyingItem(itemInstance as ItemOnMap, entityCenter, true, UnityEngine.Random.Range(0f, 1f));
                }
            }
            ItemOnMap.RemoveEntityOnQuantityZero = true;
        }

        /// <summary>
        /// Swaps the materials of both the on-map UI (when present) and the entity renderer between
        /// their selected and default versions from GameConstants.
        /// </summary>
        public static void SetBuildingSelected(Building.Building building, bool selected)
        {
            if (building.uiOnMap != null)
            {
                SetMaterialOnEverySprite(building.uiOnMap.gameObject, selected ? GameConstants.Instance.selectedUIOnMapMaterial : GameConstants.Instance.defaultSpriteMaterial);
            }
            building.GetComponent<MapEntityRenderer>().SetSpecialMaterial(selected ? GameConstants.Instance.markedEntityMaterial : GameConstants.Instance.defaultEntityMaterial, Village.Village.Instance.levelMap);
        }

        /// <summary>
        /// Limits each axis to the parent's size and to the texture's pixel size divided by the
        /// canvas scale factor, so the sprite is never drawn larger than one texel per screen
        /// pixel. For example, a 64-pixel texture on a canvas with scale factor 2 gets 32 units,
        /// which is 64 screen pixels.
        /// </summary>
        public static void MakeImageFitParentButNotPixelated(Image image)
        {
            Vector2 potentialImageSize = image.transform.parent.GetComponent<RectTransform>().rect.size;
            Vector2 idealImageSize = new Vector2(image.sprite.texture.width, image.sprite.texture.height);
            image.rectTransform.sizeDelta = new Vector2(Mathf.Min(potentialImageSize.x, idealImageSize.x / image.canvas.scaleFactor), Mathf.Min(potentialImageSize.y, idealImageSize.y / image.canvas.scaleFactor));
        }

        /// <summary>
        /// Starts one independent DOTween fade per sprite renderer, including those on children,
        /// and returns without waiting for the fades to finish.
        /// </summary>
        public static void SpriteRenderersFadeTo(GameObject gameObject, float value, float duration, Ease ease)
        {
            SpriteRenderer[] spriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>();
            foreach(SpriteRenderer spriteRenderer in spriteRenderers)
            {
                spriteRenderer.DOFade(value, duration).SetEase(ease);
            }
        }

        public static void HideToolTips(GameObject gameObject)
        {
            // Passing true includes inactive tooltip displayers, so hidden parts of the tree are
            // covered too.
            ToolTipDisplayer[] toolTipDisplayers = gameObject.GetComponentsInChildren<ToolTipDisplayer>(true);
            foreach(ToolTipDisplayer toolTipDisplayer in toolTipDisplayers)
            {
                toolTipDisplayer.HideToolTip();
            }
        }

        public static string GetSkillLevelKey(int skillLevel)
        {
            return SKILL_LEVEL_LANG_KEYS[skillLevel];
        }

        public static void SetRaycastTargets(GameObject gameObject, bool enable)
        {
            // Without the includeInactive argument, graphics on inactive objects are skipped and
            // keep their current setting.
            Graphic[] graphics = gameObject.GetComponentsInChildren<Graphic>();
            foreach(Graphic graphic in graphics)
            {
                graphic.raycastTarget = enable;
            }
        }

        public static string GetSceneGameObjectPath(GameObject gameObject)
        {
            return GetSceneGameObjectPath(gameObject.transform);
        }

        public static string GetSceneGameObjectPath(Transform transform)
        {
            // A root object named A gives "/A", and its child B gives "/A/B".
            return (transform.parent == null ? string.Empty : GetSceneGameObjectPath(transform.parent)) + "/" + transform.name;
        }

        /// <summary>
        /// Only the space character counts, so tabs or newlines return false. An empty string
        /// returns true.
        /// </summary>
        public static bool ConsistsOfWhiteSpace(string s)
        {
            foreach(char c in s)
            {
                if(c != ' ')
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Any state other than STOPPED, including starting and stopping, counts as playing. The
        /// result code of getPlaybackState is not checked.
        /// </summary>
        public static bool IsPlaying(FMOD.Studio.EventInstance soundInstance)
        {
            FMOD.Studio.PLAYBACK_STATE state;
            soundInstance.getPlaybackState(out state);
            return state != FMOD.Studio.PLAYBACK_STATE.STOPPED;
        }

        /// <summary>
        /// Each input must carry a MapEntity component. Entities marked for destruction are left
        /// out, and input order is kept.
        /// </summary>
        public static List<T> FilterNonDestroyedMapEntities<T>(T[] inputs) where T : MonoBehaviour
        {
            List<T> result = new List<T>();
            foreach(T t in inputs)
            {
                if(!t.GetComponent<MapEntity>().MarkedForDestroy)
                {
                    result.Add(t);
                }
            }
            return result;
        }

        /// <summary>
        /// Rotates a quarter turn about the centre, with angle expected to be 1 or -1. For angle 1,
        /// (x, y) moves to (size-1-y, x); for -1, it moves to (y, size-1-x). For example, with size
        /// 3, (0,0) goes to (2,0) for angle 1. Because 2c is a whole number, the coordinates are
        /// whole before the casts.
        /// </summary>
        public static T[][] RotateSquareArray<T>(T[][] array, int angle, T defaultValue)
        {
            int size = array.Length;
            T[][] rotatedArray = InitArray(size, size, defaultValue);
            for (int oldX = 0; oldX < size; oldX++)
            {
                for (int oldY = 0; oldY < size; oldY++)
                {
                    float newX = oldX;
                    float newY = oldY;
                    newX -= (size - 1) / 2f;
                    newY -= (size - 1) / 2f;
                    float temp = newY * -1 * angle;
                    newY = newX * angle;
                    newX = temp;
                    newX += (size - 1) / 2f;
                    newY += (size - 1) / 2f;
                    rotatedArray[(int)newX][(int)newY] = array[oldX][oldY];
                }
            }
            return rotatedArray;
        }

        /// <summary>
        /// Pads the grid to a square with defaultValue, rotates it, and cuts out the rotated
        /// oldHeight by oldWidth window. For example, width 3 and height 2 with angle 1 puts the
        /// real data at x 1..2 of the square; offsetX = -1 then shifts reads by one, so result x 0
        /// reads square x 1.
        /// </summary>
        public static T[][] RotateRectangleArray<T>(T[][] array, int angle, T defaultValue)
        {
            if (array.Length == 0 || array[0].Length == 0)
            {
                return new T[0][];
            }
            int oldWidth = array.Length;
            int oldHeight = array[0].Length;
            int newSize = Mathf.Max(oldWidth, oldHeight);
            T[][] rectToSquareArr = ChangeArraySize(array, newSize, newSize, defaultValue);
            rectToSquareArr = RotateSquareArray(rectToSquareArr, angle, defaultValue);
            int offsetX = oldWidth > oldHeight && angle == 1 ? oldHeight - oldWidth : 0;
            int offsetY = oldHeight > oldWidth && angle == -1 ? oldWidth - oldHeight : 0;
            T[][] rotatedArray = InitArray(oldHeight, oldWidth, defaultValue);
            for (int x = 0; x < oldHeight; x++)
            {
                for (int y = 0; y < oldWidth; y++)
                {
                    rotatedArray[x][y] = rectToSquareArr[x - offsetX][y - offsetY];
                }
            }
            return rotatedArray;
        }

        public static void UpdateToolHealthText(ItemInstance itemInstance, Text toolHealthText)
        {
            ToolInstance toolInstance = itemInstance.GetComponent<ToolInstance>();
            toolHealthText.text = LocalizationManager.Instance.GetTranslation("ToolHealthText")
                .Replace("%remainingUses%", toolInstance.remainingUses.ToString())
                .Replace("%maxUses%", toolInstance.maxUses.ToString());
        }

        /// <summary>
        /// Wind is disabled first so it cannot move the entity while it falls. Both durations
        /// shrink as the multiplier grows: a multiplier of 2 gives 1.25 and 1.125. The fall sound
        /// plays at the world origin.
        /// </summary>
        public static void Fall(Fallable fallableEntity, int direction, float windSpeedMultiplier)
        {
            AffectedByWind affectedByWind = fallableEntity.GetComponent<AffectedByWind>();
            if(affectedByWind != null)
            {
                affectedByWind.enabled = false;
            }
            fallableEntity.FallAndFade(Village.Village.Instance.levelMap, direction, 2.5f / windSpeedMultiplier, 2.25f / windSpeedMultiplier);
            RuntimeManager.PlayOneShot(fallableEntity.fallSound, Vector3.zero);
        }

        /// <summary>
        /// When both keys are held, the positive one wins.
        /// </summary>
        public static float GetAxis(string posName, string negName)
        {
            if (RebindableInput.GetKey(posName))
            {
                return 1;
            }
            if (RebindableInput.GetKey(negName))
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Compares sibling-index paths from the root and decides at the first index that differs.
        /// For example, [0, 2] against [0, 1] returns true. Identical paths, or one object being an
        /// ancestor of the other, return false.
        /// </summary>
        public static bool IsAbove(GameObject g1, GameObject g2)
        {
            List<int> intPath1 = GetIntPath(g1);
            List<int> intPath2 = GetIntPath(g2);
            for (int i = 0; i < intPath1.Count && i < intPath2.Count; i++)
            {
                if (intPath1[i] > intPath2[i])
                {
                    return true;
                }
                else if (intPath1[i] < intPath2[i])
                {
                    return false;
                }
            }
            return false;
        }

        public static List<int> GetIntPath(GameObject g)
        {
            List<int> intPath = new List<int>();
            GetIntPath(g.transform, intPath);
            return intPath;
        }

        /// <summary>
        /// Recurses up to the root first, so the path lists indices from the root down to the
        /// object itself.
        /// </summary>
        static void GetIntPath(Transform t, List<int> path)
        {
            if(t.parent != null)
            {
                GetIntPath(t.parent, path);
            }
            path.Add(t.GetSiblingIndex());
        }

        /// <summary>
        /// Expects a separator right after the root path. For example, "Assets/A/b.txt" under
        /// "Assets/A" leaves "b.txt", which contains no slash, so it returns true;
        /// "Assets/A/C/b.txt" returns false.
        /// </summary>
        public static bool IsInRootFolder(string filePath, string rootFolderPath)
        {
            if(filePath.StartsWith(rootFolderPath))
            {
                filePath = filePath.Substring(rootFolderPath.Length + 1);
                return !filePath.Contains("/");
            }
            return false;
        }
    }
}
