/*
 * Debug sliders for the player's dashSpeedLimit and highJumpPow. Each slider spans 0 to twice the
 * value read at Start, so it opens at the middle, and each label shows the slider position as a
 * whole percent.
 */
using UnityEngine;

public class DebugGameParam : MonoBehaviour
{
    public UISlider dashSpeedSlider;
    public UISlider jumpPowSlider;

    public UILabel dashSpeedLabel;
    public UILabel jumpPowLabel;

    PlayerCharacter player;

    float dashSpeedLimit;
    float maxJumpPow;
	// Use this for initialization
	void Start () {

        // The player instance must exist when Start runs. The update methods write through this
        // cached reference.
        player = PlayerCharacter._playerCharacter;
        dashSpeedLimit = player.dashSpeedLimit * 2;
        maxJumpPow = player.highJumpPow * 2;

        dashSpeedSlider.value = player.dashSpeedLimit/dashSpeedLimit;
        jumpPowSlider.value = player.highJumpPow/maxJumpPow;

        dashSpeedLabel.text = ((int)(dashSpeedSlider.value * 100)).ToString();
        jumpPowLabel.text = ((int)(jumpPowSlider.value * 100)).ToString();
        

	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void updateDashSpeed()
    {
        // Example: if the starting limit is 8, the range is 16, so a slider at 0.25 sets the limit
        // to 4 and the label to 25.
        player.dashSpeedLimit = dashSpeedLimit * dashSpeedSlider.value;
        dashSpeedLabel.text = ((int)(dashSpeedSlider.value*100)).ToString();
    }

    public void updateJumpPow()
    {
        player.highJumpPow = maxJumpPow * jumpPowSlider.value;
        jumpPowLabel.text = ((int)(jumpPowSlider.value * 100)).ToString();
    }
}
