/*
 * Resource HUD for one player. AttachTo finds the three child Text objects by name, sets them to
 * "0", stores the player and parents the HUD at an offset. Each frame Update resets all three
 * colours, highlights the slot GameManager marks as selected when this player is the selected
 * delegation player, and rewrites and pulses any count whose text differs from the player's value.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerResourceHud : MonoBehaviour
{
    public Text foodAmount;
    public Text medsAmount;
    public Text woodAmount;
    public Color selectedResourceColor = Color.red;
    private Color defaultResourceColor = Color.black;
    public PlayerController playerController;

    void Start()
    {
        // Read from the food text, so that text's starting colour becomes the unselected colour
        // for all three counts.
        defaultResourceColor = foodAmount.color;
    }

    /// <summary>
    /// Expects children named FoodAmount, MedsAmount and WoodAmount, each with a Text and, for
    /// Update, a PulseScale. Passing false to SetParent keeps the HUD's local layout under the new
    /// parent, and the default offset is 40 units up.
    /// </summary>
    public void AttachTo(PlayerController pc, Transform parentTransform, float x = 0, float y = 40)
    {
        foodAmount = transform.Find("FoodAmount").GetComponent<Text>();
        medsAmount = transform.Find("MedsAmount").GetComponent<Text>();
        woodAmount = transform.Find("WoodAmount").GetComponent<Text>();

        foodAmount.text = "0";
        medsAmount.text = "0";
        woodAmount.text = "0";

        playerController = pc;

        transform.SetParent(parentTransform, false);
        GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Colours are reset every frame so a slot loses its highlight as soon as the selection
        // moves.
        foodAmount.color = defaultResourceColor;
        medsAmount.color = defaultResourceColor;
        woodAmount.color = defaultResourceColor;

        if (playerController.playerNumber == Singleton<GameManager>.Instance.resourceDelegationSelectedPlayer)
        {
            // Slot 0 is food, 1 meds and 2 wood, the same numbering the delegation state uses.
            switch (Singleton<GameManager>.Instance.resourceDelegationSelectedResource)
            {
                case 0:
                    foodAmount.color = selectedResourceColor;
                break;

                case 1:
                    medsAmount.color = selectedResourceColor;
                break;

                case 2:
                    woodAmount.color = selectedResourceColor;
                break;
            }
        }


        // Comparing strings keeps the pulse from restarting every frame; a change from "3" to "4"
        // pulses the text to twice its scale over 0.1 seconds and back over another 0.1.
        if (foodAmount.text != playerController.resources.Food.ToString())
        {
            foodAmount.text = playerController.resources.Food.ToString();
            foodAmount.GetComponent<PulseScale>().Pulse(0.1f, 2f);
        }

        if (medsAmount.text != playerController.resources.Meds.ToString())
        {
            medsAmount.text = playerController.resources.Meds.ToString();
            medsAmount.GetComponent<PulseScale>().Pulse(0.1f, 2f);
        }
        
        if (woodAmount.text != playerController.resources.Wood.ToString())
        {
            woodAmount.text = playerController.resources.Wood.ToString();
            woodAmount.GetComponent<PulseScale>().Pulse(0.1f, 2f);
        }
	}
}
