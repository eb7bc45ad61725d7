/*
 * Moves an orthographic map camera under keyboard axes and screen-edge mouse input while map
 * interaction is allowed, and otherwise follows a chosen map entity's sprite. Every position goes
 * through GetValidPosition, which keeps the view inside worldLimits. Orthographic size is tied to
 * screen height so that one world unit is one pixel, which the clamping relies on. A night post
 * effect is drawn through material, and an Animator receives sunset and sunrise triggers.
 */
namespace Jalmeria
{
    using DG.Tweening;
    using Jalmeria.Map;
    using UnityEngine;

    public class MainCamera : MonoBehaviour
    {
        public float centerCameraDuration;
        public Material material;
        public float moveSpeed;
        public CameraLimits worldLimits;

        public static MainCamera Instance
        {
            get
            {
                return instance;
            }
        }

        void Awake()
        {
            instance = this;
            animator = GetComponent<Animator>();

            screenManager.screenSizeChangeListeners += OnScreenSizeChanged;
        }

        void OnScreenSizeChanged(int width, int height)
        {
            // Half the pixel height, so one world unit maps to one screen pixel; for example, 1080
            // gives 540. Integer division drops half a unit on odd heights.
            mainCamera.orthographicSize = height / 2;
        }

        void Update()
        {
            if (InteractionManager.Instance.MapInteractionPermitted)
            {
                // Move the camera with the input axes
                float x = (Utility.GetAxis("Right", "Left") + Utility.GetAxis("Right2", "Left2")) * moveSpeed;
                float y = (Utility.GetAxis("Up", "Down") + Utility.GetAxis("Up2", "Down2")) * moveSpeed;
                if (this.mouseOnScreenBorderMovesMap)
                {
                    // For each of the four directions moves if the mouse position is near the border of the screen
                    if (Input.mousePosition.x <= movingMapWithMouseScreenBorderMargin)     // Left
                        x -= moveSpeed;
                    else if (Input.mousePosition.x >= Screen.width - movingMapWithMouseScreenBorderMargin)    // Right
                        x += moveSpeed;
                    if (Input.mousePosition.y <= movingMapWithMouseScreenBorderMargin) // Bottom
                        y -= moveSpeed;
                    else if (Input.mousePosition.y >= Screen.height - movingMapWithMouseScreenBorderMargin)    // Top
                        y += moveSpeed;
                }
                // Scaling comes after the border terms, so speed is per second. Axis and border
                // terms add up, so holding Right while the mouse sits on the right edge moves at
                // twice moveSpeed.
                x *= Time.deltaTime;
                y *= Time.deltaTime;
                SetPosition(transform.localPosition.x + x, transform.localPosition.y + y);
            }
            else
            {
                //Center the camera on the followedMapEntity;
                if (followedMapEntity != null)
                {
                    Vector3 destination = FollowedMapEntityTransform.position;
                    // With smoothing, each frame closes followEntityTransformFactor of the gap. At
                    // 0.9, a camera at 0 chasing 100 goes to 90, then 99, so the catch-up speed
                    // depends on frame rate.
                    if (smoothMapEntityFollowing)
                        SetPosition(transform.position * (1 - followEntityTransformFactor) + (destination * followEntityTransformFactor));
                    else
                        SetPosition(destination);
                }
            }
        }

        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            // Night strength is forced to 0 when the level disables night; the whole frame passes
            // through material.
            material.SetFloat("_NightPower", Level.Instance.noNight ? 0 : nightPower);
            Graphics.Blit(source, destination, material);
        }

        public void StartNight()
        {
            animator.SetTrigger("sunset");
        }

        public void StartDay()
        {
            animator.SetTrigger("sunrise");
        }

        public void Center(Transform target)
        {
            Center(target, centerCameraDuration);
        }

        public void Center(Transform target, float duration)
        {
            // The target is clamped when the tween starts, and DOMove moves the world position
            // rather than going through SetPosition.
            transform.DOMove(GetValidPosition(target.position.x, target.position.y), duration, false).SetEase(Ease.OutCubic);
        }

        public void Move(Vector2 delta)
        {
            SetPosition((Vector2)transform.localPosition + delta);
        }

        private void SetPosition(Vector2 pos)
        {
            SetPosition(pos.x, pos.y);
        }

        /// <param name="x">The x position of the camera center</param>
        /// <param name="y">The y position of the camera center</param>
        private void SetPosition(float x, float y)
        {
            transform.localPosition = GetValidPosition(x, y);
        }

        /// <param name="x">The x position of the camera center</param>
        /// <param name="y">The y position of the camera center</param>
        private Vector3 GetValidPosition(float x, float y)
        {
            // Each axis is clamped so that half the camera's pixel size stays inside the limits.
            // With X0 0, X1 2000 and a width of 800, x is held to 400..1600. If the world is
            // narrower than the view, Max wins and the lower bound is used. z is kept.
            return new Vector3(
                Mathf.Max(worldLimits.X0 + mainCamera.pixelWidth / 2, Mathf.Min(worldLimits.X1 - mainCamera.pixelWidth / 2, x)),
                Mathf.Max(worldLimits.Y0 + mainCamera.pixelHeight / 2, Mathf.Min(worldLimits.Y1 - mainCamera.pixelHeight / 2, y)),
                transform.localPosition.z);
        }

        public float nightPower;
        public MapEntity followedMapEntity;
        public int movingMapWithMouseScreenBorderMargin = 10;
        public bool mouseOnScreenBorderMovesMap;
        public Camera mainCamera;
        public ScreenManager screenManager;
        public float followEntityTransformFactor = 0.9f;
        public bool smoothMapEntityFollowing = true;

        public MapEntity FollowedMapEntity
        {
            get
            {
                return followedMapEntity;
            }

            set
            {
                followedMapEntity = value;
            }
        }

        public void StopFollowingMapEntity()
        {
            FollowedMapEntity = null;
        }

        Transform FollowedMapEntityTransform
        {
            get
            {
                // Finds the entity's cell element in its current cell and returns a SpriteRenderer
                // at or under it. Following therefore tracks the drawn sprite, including the
                // in-between offset set by movement scripts.
                return MapUtility.GetElementFromEntity(Village.Village.Instance.levelMap.GetCell(followedMapEntity.positionOnMap), followedMapEntity)
                    .GetComponentInChildren<SpriteRenderer>().transform;
            }
        }

        private Animator animator;
        private static MainCamera instance;

        public bool SmoothMapEntityFollowing
        {
            get
            {
                return smoothMapEntityFollowing;
            }

            set
            {
                smoothMapEntityFollowing = value;
            }
        }
    }
}
