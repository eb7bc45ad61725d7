// Stand-in for the Unity engine (UnityEngine.UI.SpriteState): the sprites a Selectable swaps to.
namespace UnityEngine.UI
{
    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }
}
