/*
 * Shows an item definition rather than an item instance: its icon, plus tooltip name and
 * description texts whose localization keys are looked up from the item's name.
 */
using UnityEngine;
using Jalmeria.Item;
using UnityEngine.UI;
using Jalmeria.Localization;

public class ItemTypeFrame : MonoBehaviour
{
    public Image itemIcon;
    public LocalizedUIText toolTipItemNameText;
    public LocalizedUIText toolTipItemDescText;
    
    public void SetItem(Jalmeria.Item.Item item)
    {
        itemIcon.sprite = item.icon;
        toolTipItemNameText.Key = LocalizationManager.Instance.GetKey(item.name, LocalizationManager.TranslationCateg.Item);
        toolTipItemDescText.Key = LocalizationManager.Instance.GetKey(item.name, LocalizationManager.TranslationCateg.ItemDesc);
    }
}
