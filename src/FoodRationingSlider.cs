/*
 * Binds a slider and its label to the village's food rationing value, reading it once on Awake and
 * writing it back on every change.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Jalmeria.Village;
using Jalmeria.Localization;

public class FoodRationingSlider : MonoBehaviour {

    public Slider slider;
    public Text quantityText;

	void Awake () {
        slider.value = Jalmeria.Village.Village.Instance.foodRationing;
        quantityText.text = Jalmeria.Village.Village.Instance.foodRationing.ToString();
    }

    public void OnValueChanged()
    {
        // Values below 1 are pushed back to 1, and the int cast truncates fractions, e.g. 2.7
        // stores 2.
        if(slider.value<1)
        {
            slider.value = 1;
        }

        Jalmeria.Village.Village.Instance.foodRationing = (int)slider.value;
        quantityText.text = Jalmeria.Village.Village.Instance.foodRationing.ToString();
    }
}
