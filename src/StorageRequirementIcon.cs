/*
 * Shows one of two background sprites, OK or KO, according to a flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class StorageRequirementIcon : MonoBehaviour
{
    public Image backgroundImage;
    public Sprite okSprite;
    public Sprite koSprite;

    public void SetOK(bool ok)
    {
        backgroundImage.sprite = ok ? okSprite : koSprite;
    }
}
