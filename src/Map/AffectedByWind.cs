/*
 * Caches a map entity's map cell and first sprite, and gives it a random number in 0..1, fixed at
 * creation, for other code to read.
 */
namespace Jalmeria.Map
{
    using UnityEngine;
    using Village;

    public class AffectedByWind : MonoBehaviour
    {
        private float randomNumber;
        private MapCell cell;
        private SpriteRenderer sprite;
        public float affectability = 1f;

        void Awake()
        {
            // The component starts disabled, so Update runs only after other code enables it.
            this.enabled = false;
            randomNumber = Random.Range(0f, 1f);
        }

        void Start()
        {
            this.cell = Village.Instance.levelMap.GetCell(this.GetComponent<MapEntity>().positionOnMap);
            this.sprite = this.GetComponent<Map.Renderer.MapEntityRenderer>().GetSprites(Village.Instance.levelMap)[0];
        }

        void OnEnable()
        {

        }

        void Update()
        {

        }

        public MapCell Cell
        {
            get
            {
                return this.cell;
            }
        }

        public float RandomNumber
        {
            get { return this.randomNumber; }
        }
    }
}
