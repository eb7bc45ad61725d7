/*
 * A map entity for a building built from child BuildingElementInstance objects, tracking build
 * progress, structure and recycling. Child order matters: SortElements puts floor-1 site elements
 * first and orders the rest, and SetDisplayedElementCount shows a prefix of that order, so
 * construction reveals elements in sequence. OptimizeElementsPosition moves elements to a zero
 * origin and resizes the physics model and constraints grid to match. Structure changes mark a
 * share of damageable elements as damaged and redraw, and DestroyBuilding flies the sprites off
 * screen one by one before removing the building from the map.
 */
using System.Collections.Generic;
using ExposeProperty;
using Jalmeria.Attribute;
using Jalmeria.Map;
using Jalmeria.Map.Physics;
using Jalmeria.Map.Renderer;
using Jalmeria.Recipe;
using Jalmeria.Village;
using UnityEngine;
using DG.Tweening;
using FMODUnity;

namespace Jalmeria.Building
{
	[DisallowMultipleComponent, RequireComponent(typeof(PhysicsModel))]
	public class Building : MapEntity, IRecyclable
	{
		public Building prefab;

		[FieldToSave]
		public int orientation;

		public int requiredBuildTime;
		[FieldToSave]
		public int spentBuildTime;
		/// <summary>
		/// Set by SortElements; these first children are always displayed regardless of build
		/// progress.
		/// </summary>
		public int usedInSiteElementCount;
		public Sprite icon;
		public ConstructiveProcess buildingProcess, machineryProcess, equipmentProcess;
		[FieldToSave]
		public Item.Material.MaterialEssence[] buildingChosenEssences;

		public UI.MapUI.UIOnMap uiOnMap;

		[FieldToSave]
		public int maxThermic, maxStructure;

		[HideInInspector, SerializeField, FieldToSave]
		public int currentStructure;

		List<BuildingElementInstance> damageableInstances;
		List<SpriteRenderer> spriteRenderers;
		/// <summary>
		/// Index of the next sprite to launch, counting down from the last during DestroyBuilding.
		/// </summary>
		int destroyIndex;

		/// <summary>
		/// Horizontal flight speed in units per second when a destroyed building's sprites fly
		/// away.
		/// </summary>
		public float flyingBuildingSpeed = 1200;
		/// <summary>
		/// Divides every flight duration and delay, so a value of 2 makes destruction twice as
		/// fast.
		/// </summary>
		float windSpeedMultiplier;

		public SkillRequirement unlockSkillReq;

		bool recycled;

		/// <summary>
		/// Indexed [x][y] over the building footprint; OptimizeElementsPosition crops it along with
		/// the element bounds.
		/// </summary>
		public GameObjectArray[] constraints;

		[ExposeProperty]
		public int CurrentStructure
		{
			get
			{
				return currentStructure;
			}
			set
			{
				currentStructure = value;
				// Damaged count grows as structure falls: 6 damageable elements, maxStructure 4,
				// structure 2 gives ceil(6/3*2) = 4 damaged; at full structure none are, at
				// structure 1 all are.
				int damagedInstancesCount = Mathf.CeilToInt((float)DamageableInstances.Count / (maxStructure - 1) * (maxStructure - currentStructure));
				for (int i = 0; i < DamageableInstances.Count; i++)
					DamageableInstances[i].damaged = i < damagedInstancesCount;
				// Redraws so the changed damaged flags pick their damaged entities.
				GetComponent<BuildingRenderer>().UpdateRenderer(GetComponentInParent<LevelMap>());
			}
		}

		public int CurrentThermic
		{
			get
			{
				// Scales thermic with structure and rounds down: maxThermic 10, maxStructure 4,
				// structure 3 gives floor(2.5*3) = 7.
				return maxStructure == 0 ? 0 : Mathf.FloorToInt(((float)maxThermic / maxStructure) * CurrentStructure);
			}
		}

		List<BuildingElementInstance> DamageableInstances
		{
			get
			{
				// Built once and cached, so elements added or removed later are not reflected.
				if (damageableInstances == null)
				{
					damageableInstances = new List<BuildingElementInstance>();
					List<BuildingElementInstance> elementInstances = GetElementInstances(true);
					foreach (BuildingElementInstance instance in elementInstances)
						if (instance.IsDamageable()) damageableInstances.Add(instance);
				}
				return damageableInstances;
			}
		}

		public bool IsBeingBuilt()
		{
			// A zero required time counts as already built.
			return spentBuildTime < requiredBuildTime;
		}

		// Physics model

		public PhysicsModel GetPhysicsModel()
		{
			return GetComponent<PhysicsModel>();
		}

		public List<BuildingElementInstance> GetElementInstances(bool includeInactive = false)
		{
			List<BuildingElementInstance> elementInstances = new List<BuildingElementInstance>();
			// Results follow hierarchy order, which SetDisplayedElementCount relies on; without
			// includeInactive, hidden elements are skipped.
			GetComponentsInChildren(includeInactive, elementInstances);
			return elementInstances;
		}

		public void DestroyElements()
		{
			// Only active elements are found, so hidden ones survive.
			List<BuildingElementInstance> elementInstances = GetElementInstances();
			foreach (BuildingElementInstance instance in elementInstances)
				DestroyImmediate(instance.gameObject);
		}

		/// <summary>
		/// Grows bounds so it covers both rectangles.
		/// </summary>
		Rect BoundsUnion(Rect bounds, Rect elementRect)
		{
			bounds.xMin = Mathf.Min(bounds.xMin, elementRect.xMin);
			bounds.xMax = Mathf.Max(bounds.xMax, elementRect.xMax);
			bounds.yMin = Mathf.Min(bounds.yMin, elementRect.yMin);
			bounds.yMax = Mathf.Max(bounds.yMax, elementRect.yMax);
			return bounds;
		}

		Rect GetElementRect(BuildingElementInstance elementInstance)
		{
			// The element's cell plus the width and height of its current entity's physics model.
			return new Rect(
				 elementInstance.relativePosition.x,
				 elementInstance.relativePosition.y,
				 elementInstance.GetEntity().physicsModel.Width,
				 elementInstance.GetEntity().physicsModel.Height);
		}

		public void UpdatePhysicsModel()
		{
			PhysicsModel physicsModel = GetPhysicsModel();
			UpdatePhysicsModel(physicsModel.Width, physicsModel.Height);
		}

		public void UpdatePhysicsModel(int width, int height)
		{
			PhysicsModel physicsModel = GetPhysicsModel();
			// Elements are stacked by floor, with floor 1 going to index 0, then every space
			// holding ground is also marked as center.
			physicsModel.Init(width, height);
			List<BuildingElementInstance> elementInstances = GetElementInstances();
			foreach (BuildingElementInstance elementInstance in elementInstances)
				Map.Physics.Physics.AddModels(physicsModel, elementInstance.GetEntity().physicsModel, elementInstance.relativePosition, elementInstance.floor - 1);
			for (int x = 0; x < width; x++)
				for (int y = 0; y < height; y++)
				{
					PhysicalSpace[] spaces = physicsModel.GetSpacesAt(x, y);
					for (int i = 0; i < spaces.Length; i++)
						if ((spaces[i].part & Map.Physics.Physics.FloorPartEnum.Ground) != 0 && (spaces[i].part & Map.Physics.Physics.FloorPartEnum.Center) == 0)
							spaces[i].part |= Map.Physics.Physics.FloorPartEnum.Center;
				}
		}

		public void OptimizeElementsPosition(bool updatePhysicsModel, bool updateConstraints)
		{
			// With no elements, the bounds are zero, so the physics model and constraints become 0
			// by 0.
			List<BuildingElementInstance> elementInstances = GetElementInstances();
			Rect bounds;
			if (elementInstances.Count == 0)
				bounds = new Rect(0, 0, 0, 0);
			else
			{
				bounds = GetElementRect(elementInstances[0]);
				for (int i = 1; i < elementInstances.Count; i++)
					bounds = BoundsUnion(bounds, GetElementRect(elementInstances[i]));
			}
			// Moves the minimum corner to 0,0: elements spanning x 2 to 5 and y 1 to 3 shift by
			// (2,1).
			foreach (BuildingElementInstance elementInstance in elementInstances)
			{
				elementInstance.relativePosition.x -= (int)bounds.x;
				elementInstance.relativePosition.y -= (int)bounds.y;
			}
			if (updatePhysicsModel) UpdatePhysicsModel((int)bounds.width, (int)bounds.height);
			if (updateConstraints)
			{
				// Copies the old grid from the bounds offset, using the pre-shift origin captured
				// in bounds.
				GameObjectArray[] newConstraints = new GameObjectArray[(int)bounds.width];
				for (int i = 0; i < newConstraints.Length; i++)
				{
					newConstraints[i].values = new GameObject[(int)bounds.height];
					for (int j = 0; j < newConstraints[i].Length; j++)
						newConstraints[i][j] = constraints[i + (int)bounds.x][j + (int)bounds.y];
				}
				constraints = newConstraints;
			}
		}

		public void SortElements()
		{
			usedInSiteElementCount = 0;
			bool orderOk;
			// Repeats passes until one changes nothing, which also recounts usedInSiteElementCount
			// from zero.
			do
			{
				orderOk = true;
				for (int i = 0; i < transform.childCount; i++)
				{
					BuildingElementInstance elementInstance1 = transform.GetChild(i).GetComponent<BuildingElementInstance>();
					// A floor-1 site element outside the front block is moved to the front and
					// counted.
					if (elementInstance1.buildingElement.usedInSite && elementInstance1.floor == 1)
					{
						if (i >= usedInSiteElementCount)
						{
							elementInstance1.transform.SetAsFirstSibling();
							usedInSiteElementCount++;
							orderOk = false;
						}
					}
					else
						if (i < transform.childCount - 1)
					{
						BuildingElementInstance elementInstance2 = transform.GetChild(i + 1).GetComponent<BuildingElementInstance>();
						int lineIndex1 = MapUtility.GetLineIndex(elementInstance1.relativePosition);
						int lineIndex2 = MapUtility.GetLineIndex(elementInstance2.relativePosition);
						// Other neighbours swap so floor rises, then line index, then x.
						bool inverseOrder = elementInstance1.floor > elementInstance2.floor ||
							(elementInstance1.floor == elementInstance2.floor &&
							(lineIndex1 > lineIndex2 || (lineIndex1 == lineIndex2 && elementInstance1.relativePosition.x > elementInstance2.relativePosition.x)));
						if (inverseOrder)
						{
							elementInstance1.transform.SetSiblingIndex(i + 1);
							orderOk = false;
						}
					}
				}
			}
			while (!orderOk);
		}

		public void UpdateDisplayedElements()
		{
			SetDisplayedElementCount(GetBuiltElementCount(spentBuildTime));
		}

		public void SetDisplayedElementCount(int displayedElementCount)
		{
			List<BuildingElementInstance> elementInstances = GetElementInstances(true);
			// Shows the first displayedElementCount children in hierarchy order and hides the
			// rest.
			for (int i = 0; i < elementInstances.Count; i++)
				elementInstances[i].gameObject.SetActive(i < displayedElementCount);
		}

		/// <summary>
		/// Site elements always count and the rest scale by integer division: 2 site of 12,
		/// required 10, time 5 gives 2 + 10*5/10 = 7; zero required time shows all.
		/// </summary>
		public int GetBuiltElementCount(int buildTime)
		{
			if (requiredBuildTime == 0)
				return usedInSiteElementCount + GetElementInstances(true).Count - usedInSiteElementCount;
			return usedInSiteElementCount + ((GetElementInstances(true).Count - usedInSiteElementCount) * buildTime) / requiredBuildTime;
		}

		public void DestroyBuilding(float windSpeedMultiplier)
		{
			RuntimeManager.PlayOneShot(buildingProcess.buildingDestroyedSound);
			this.windSpeedMultiplier = windSpeedMultiplier;
			BuildingRenderer buildingRenderer = GetComponent<BuildingRenderer>();
			spriteRenderers = buildingRenderer.GetSprites(Village.Village.Instance.levelMap);
			// Sprites launch from the last one back to the first.
			destroyIndex = spriteRenderers.Count - 1;
			DestroySprite();
		}

		void DestroySprite()
		{
			SpriteRenderer spriteRenderer = spriteRenderers[destroyIndex];
			// Target is 88 units left of the camera's left limit and 80 to 125 units higher.
			Vector3 pos = new Vector3(CameraLimits.Instance.X0 - 88, spriteRenderer.transform.position.y + Random.Range(80, 125));
			// Duration is distance over speed with a 0.8 to 1.25 jitter: 1200 units at speed 1200
			// with multiplier 2 takes 0.4 to 0.625 s.
			Tweener tweener = spriteRenderer.transform.DOMoveX(pos.x, (spriteRenderer.transform.position.x - pos.x) / flyingBuildingSpeed * Random.Range(0.8f, 1.25f) / windSpeedMultiplier).SetEase(Ease.Linear);
			spriteRenderer.transform.DOMoveY(pos.y, 0.75f / windSpeedMultiplier).SetEase(Ease.InSine);
			// Each sprite keeps spinning in an endless loop while it flies.
			spriteRenderer.transform.DORotate(new Vector3(0, 0, 360), 5 * Random.Range(0.8f, 1.25f) / windSpeedMultiplier, RotateMode.FastBeyond360).SetLoops(-1);
			destroyIndex--;
			// Invoked by method name, so renaming DestroySprite stops the chain; only the last
			// sprite's horizontal tween removes the building.
			if (destroyIndex >= 0)
				Invoke("DestroySprite", Random.Range(0.08f, 0.125f) / windSpeedMultiplier);
			else
				tweener.OnComplete(RemoveBuildingFromMap);
		}

		void RemoveBuildingFromMap()
		{
			BuildingUtility.RemoveBuildingFromMap(this, Village.Village.Instance.levelMap);
		}

		public Item.Item GetChosenMaterialItem(int i)
		{
			// Requirements line up by index with buildingChosenEssences.
			MaterialRequirement materialRequirement = BuildingUtility.GetMaterialRequirements(this)[i];
			if (materialRequirement.referenceItem)
				return materialRequirement.item;
			// A requirement without a fixed reference item is resolved through its category and
			// the chosen essence.
			return Database.Instance.FindMaterial(materialRequirement.category, buildingChosenEssences[i]).GetComponent<Item.Item>();
		}

		public SkillRequirement GetRecycleSkillRequirement()
		{
			return GameConstants.Instance.recycleBuildingSkillRequirement;
		}

		public int GetRecycleTime()
		{
			// Equals spent time times the factor, rounded up with a minimum of 1: spent 7 at
			// factor 0.5 gives 4.
			return Mathf.Max(1, Mathf.CeilToInt(requiredBuildTime * (float)spentBuildTime / requiredBuildTime * GameConstants.Instance.RecycleBuildingTimeFactor));
		}

		public MapEntity GetEntityAfterRecycling()
		{
			return null;
		}

		public RecyclingProduct[] GetRecycleProducts()
		{
			List<MaterialRequirement> materialRequirements = BuildingUtility.GetMaterialRequirements(this);
			// The unbuilt share returns in full, while the built share returns a fixed part plus a
			// part scaled by structure. At half built, 0.2 fixed, 0.4 by structure and half
			// structure: 0.5*(0.2+0.2)+0.5 = 0.7. Zero build time counts as built in full.
			float builtShare = requiredBuildTime == 0 ? 1 : (float)spentBuildTime / requiredBuildTime;
			float recyclePercentage = builtShare *
				(GameConstants.Instance.buildingAlwaysRecycledPercentage + GameConstants.Instance.buildingRecycledAccordingToStructPercentage * ((float)currentStructure / maxStructure)) +
				(1 - builtShare);
			List<RecyclingProduct> products = new List<RecyclingProduct>();
			for (int i = 0; i < materialRequirements.Count; i++)
			{
				// Products that round to zero are dropped: 10 at 0.7 gives 7.
				int quantity = Mathf.RoundToInt(materialRequirements[i].quantity * recyclePercentage);
				if (quantity > 0)
					products.Add(new RecyclingProduct { itemEntity = GetChosenMaterialItem(i).MapEntity.GetComponent<ItemOnMap>(), quantity = quantity });
			}
			return Utility.ListToArray(products);
		}

		public void SetRecycled(bool recycled)
		{
			this.recycled = recycled;
		}

		public bool IsRecycled()
		{
			return recycled;
		}

		public string GetRecycledSound()
		{
			return buildingProcess.buildingRecycledSound;
		}

		public int GetRecycleRequiredToolUses()
		{
			// Recycling a building takes a single tool use.
			return 1;
		}
	}
}
