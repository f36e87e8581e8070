/*
 * Each frame raises both sliders by 0.125 toward the static target values on
 * PatternsLevelController. It never lowers them.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfettiSlider : MonoBehaviour
{
    public Slider mattSlider;
    public Slider enemySlider;

    void Update()
    {
        if(PatternsLevelController.mattSliderValue > mattSlider.value)
        {
            mattSlider.value += 0.125f;
        }

        if(PatternsLevelController.enemySliderValue > enemySlider.value)
        {
            enemySlider.value += 0.125f;
        }
    }
}
