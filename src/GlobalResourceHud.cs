/*
 * Mirrors GameManager's pooled food, meds and wood counts into three Text fields, rewriting the
 * strings every frame whether or not they changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlobalResourceHud : MonoBehaviour
{
    public Text foodAmount;
    public Text medsAmount;
    public Text woodAmount;

	// Update is called once per frame
	void Update ()
    {
        foodAmount.text = Singleton<GameManager>.Instance.pooledResources.Food.ToString();
        medsAmount.text = Singleton<GameManager>.Instance.pooledResources.Meds.ToString();
        woodAmount.text = Singleton<GameManager>.Instance.pooledResources.Wood.ToString();
	}
}
