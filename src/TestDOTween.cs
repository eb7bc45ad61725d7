/*
 * Test component for a jump animation. Pressing A moves the object from its start position to dest
 * along a Catmull-Rom arc raised by dy, and fades its sprite in.
 */
using DG.Tweening;
using UnityEngine;

public class TestDOTween : MonoBehaviour
{
    public Vector2 dest;
    public float dy;
    public float duration;

    private Vector2 orig;

    private void Start()
    {
        orig = new Vector2(transform.position.x, transform.position.y);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            // The first and last control points are pulled inward by a tenth of the horizontal
            // span, and the midpoint is raised to 1.25 times dy.
            float wind = (dest.x - orig.x) / 10;
            transform.DOPath(new Vector3[]
            {
                new Vector2(orig.x + wind, orig.y + dy),
                new Vector2(orig.x + (dest.x - orig.x) / 2, orig.y + dy * 1.25f),
                new Vector2(dest.x - wind, dest.y + dy),
                new Vector2(dest.x, dest.y),
            }, duration, PathType.CatmullRom, PathMode.TopDown2D, 10).SetEase(Ease.InOutSine);



            GetComponent<SpriteRenderer>().DOFade(1, duration / 5).SetEase(Ease.InOutSine);
        }
        else if (Input.GetKey(KeyCode.B))
        {
            // Holding B snaps the object back to the start position (z becomes 0 from the Vector2)
            // and fades the sprite out.
            transform.position = orig;
            GetComponent<SpriteRenderer>().DOFade(0, 0.1f);
        }
    }
}
