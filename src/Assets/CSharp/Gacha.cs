/*
 * Runs a coin-operated capsule machine. Dragging the lever and releasing it, with at least
 * GACHA_COST coins stored in PlayerPrefs, tweens the lever to 90 degrees, and that tween's
 * completion calls playGacha. playGacha draws a character, deducts coins, shows one random egg and
 * starts the animator; the animator's events then start the egg effect, a timed white-out and the
 * character window on the shared CharacterSelect instance. Coins, play count, the selected
 * character and unlock flags all persist in PlayerPrefs. Many private methods are reached only by
 * name through iTween or StartCoroutine, so renaming them silently breaks the sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class Gacha : MonoBehaviour {
	public Transform leverTransform;
	public int type;
	private bool isLever;
	public GameObject titleObj;
	public GameObject gachaObj;
	public Animator gachaPlayAnim;

	public GameObject closeButton;

	private Collider gachaCollider;
	private Collider getCharaCloseCollider;

	public GameObject[] eggList;

	public ParticleSystem eggEffect;
	public SpriteRenderer whiteOut;

	public GameObject messageWindow;
	public UILabel messageLabel;
	public UISprite messageBase;

	public GameObject newIcon;

	public GameObject getCharaWindow;
	public UILabel getCharaNameLabel;
	public GameObject getCharaEffect;

	private int coinCount;
	public UILabel coinCountTxt;

	public UILabel debugGachaCount;

	public static readonly int GACHA_COST = 100;

	/// <summary>
	/// Adds 1000 coins, then rolls the counter from the old shown value up to the new total.
	/// </summary>
	public void debugPlusCoin () {
		PlayerPrefs.SetInt ("coin", PlayerPrefs.GetInt ("coin", 0) + 1000);
		checkCoinCount (true);
		Sound.playSE("Sounds/SE_Coin");
	}

	/// <summary>
	/// Registers eggEffectOn and playEggSE as the two callbacks of the AnimationEvent component on
	/// gachaObj; eggEffectOn is what continues the sequence after playGacha starts the animation.
	/// </summary>
	void Start () {
		debugGachaCount.text = "ガチャ：" + PlayerPrefs.GetInt ("gachaCount", 0).ToString () + "回" ;
		gachaCollider = GetComponent<Collider> ();
		getCharaCloseCollider = getCharaWindow.GetComponent<Collider> ();
		AnimationEvent anim = gachaObj.GetComponent<AnimationEvent> ();
		anim.setEvent(eggEffectOn);
		anim.setEvent2(playEggSE);
	}

	private void playEggSE () {
		Sound.playSE ("Sounds/SE_EggBound");
	}

	void Update () {
	
	}

	void OnEnable () {
		// The message window starts at zero scale, so each message grows it from nothing.
		messageWindow.transform.localScale = Vector3.zero;
		checkCoinCount (false);
	}

	/// <summary>
	/// With isRoll, the tween runs from the previously shown coinCount to the stored total through
	/// coinCountRoll. coinCount is updated right after the tween starts, so every roll frame pads
	/// against the new total. Single-digit totals get a leading space: 5 shows as "× 5", 120 as
	/// "×120".
	/// </summary>
	private void checkCoinCount (bool isRoll) {
		if (isRoll) {
			iTween.ValueTo (gameObject, iTween.Hash ("from", coinCount, "to", PlayerPrefs.GetInt ("coin", 0), "time", 0.4f, "onupdatetarget", gameObject, "onupdate", "coinCountRoll"));
			coinCount = PlayerPrefs.GetInt ("coin", 0);
		} else {
			coinCount = PlayerPrefs.GetInt ("coin", 0);
			coinCountTxt.text = "×" + (coinCount / 10 == 0 ? " ": string.Empty) + coinCount.ToString ();
		}
	}

	private void coinCountRoll (float value) {
		coinCountTxt.text = "×" + (coinCount / 10 == 0 ? " ": string.Empty) + ((int)value).ToString ();
	}

	public void gachaPlayReset () {
		gachaCollider.enabled = true;
	}

	/// <summary>
	/// Separates a drag from a tap: set by OnDragStart, cleared at each press, read on release.
	/// </summary>
	private bool isDrag;

	private void OnDragStart () {
		isDrag = true;
	}

	/// <summary>
	/// Only a release that followed a drag does anything. With enough coins but the collider
	/// disabled, which happens mid-play, the release is ignored and the lever stays where it was
	/// dropped.
	/// </summary>
	private void OnPress (bool isDown) {
		if (isDown) {
			isDrag = false;
		} else {
			if (isDrag) {
				leverTransform.localEulerAngles = new Vector3 (leverTransform.localEulerAngles.x, 0f, 0f);
				if (PlayerPrefs.GetInt ("coin", 0) >= GACHA_COST) {
					if (gachaCollider.enabled) {
						leverEvent ();
					}
				} else {
					iTween.RotateTo (leverTransform.gameObject, iTween.Hash ("x", 0, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutBounce));
					message ();
					Sound.playSE("Sounds/SE_Chicken");
				}
			}
		}
	}
	

	private void leverEvent () {
		// Fraction of travel left to 90 degrees scales the tween time: released at 45 gives 0.5
		// and 0.3 s; at 90 gives 0 and an instant finish. The sound plays only if more than 30%
		// remains, meaning below 63 degrees.
		float rangeNum = (90f - leverTransform.localEulerAngles.x) / 90f;
		iTween.RotateTo (leverTransform.gameObject, iTween.Hash ("x", 90, "time", 0.6f * rangeNum, "islocal", true, "easetype", iTween.EaseType.easeOutBounce, "oncompletetarget", gameObject, "oncomplete", "playGacha"));
		if (rangeNum > 0.3f) {
			Sound.playSE ("Sounds/SE_GachaPlay");
		}
	}

	private void message () {
		// Stopping the pending scale-out coroutine and scale tween lets a repeated message restart
		// cleanly. Otherwise an older timer could shrink the new one.
		StopCoroutine ("messageScaleOut");
		iTween.Stop (messageWindow, "scale");
		messageWindow.transform.localScale = Vector3.zero;
		UILocalize locale = messageLabel.GetComponent<UILocalize>();
		locale.key = "MenuGachaShortMessage";
		messageLabel.text = Localization.Get ("MenuGachaShortMessage");
		// The box fits the localized text: 30 px wider than the printed width, and one font size
		// taller than the printed height.
		messageBase.width = (int)messageLabel.printedSize.x + 30;
		messageBase.height = (int)messageLabel.printedSize.y + messageLabel.fontSize;
		messageWindow.SetActive (true);
		// The completion parameter is how long the window stays before shrinking: 1.5 s here, 3 s
		// for the tutorial message.
		iTween.ScaleTo (messageWindow, iTween.Hash ("scale", Vector3.one, "time", 0.65f, "oncompletetarget", gameObject, "oncomplete", "messageComplete", "oncompleteparams", 1.5f));
	}

	public void tutorialMessage () {
		StopCoroutine ("messageScaleOut");
		iTween.Stop (messageWindow, "scale");
		messageWindow.transform.localScale = Vector3.zero;
		UILocalize locale = messageLabel.GetComponent<UILocalize>();
		locale.key = "MenuGachaTutorialMessage";
		messageLabel.text = Localization.Get ("MenuGachaTutorialMessage");
		messageBase.width = (int)messageLabel.printedSize.x + 30;
		messageBase.height = (int)messageLabel.printedSize.y + messageLabel.fontSize;
		messageWindow.SetActive (true);
		iTween.ScaleTo (messageWindow, iTween.Hash ("scale", Vector3.one, "time", 0.65f, "oncompletetarget", gameObject, "oncomplete", "messageComplete", "oncompleteparams", 3f));
	}

	private void messageComplete (float waitTime) {
		StartCoroutine ("messageScaleOut", waitTime);
	}

	private IEnumerator messageScaleOut (float waitTime) {
		yield return new WaitForSeconds (waitTime);
		iTween.ScaleTo (messageWindow, iTween.Hash ("scale", Vector3.zero, "time", 0.2f, "oncompletetarget", gameObject, "oncomplete", "messageScaleOutComplete"));
	}

	private void messageScaleOutComplete () {
		messageWindow.SetActive (false);
	}

	private int getCharaIndex;

	private void randomCharaGet () {
		// Random.Range with ints excludes the upper bound, so draws fall between 1 and 49. The
		// loop rerolls until the draw differs from the currently selected character and is not in
		// excludeList.
		int[] excludeList = new int[] { 50 };

		int presentIndex = PlayerPrefs.GetInt ("selectCharaIndex", 0);
		getCharaIndex = Random.Range (1, 50);

		bool isExcluded = false;
		foreach (int excludeIndex in excludeList) {
			if (getCharaIndex == excludeIndex) {
				isExcluded = true;
				break;
			}
		}

		while (getCharaIndex == presentIndex || isExcluded) {
			getCharaIndex = Random.Range (1, 50);

			isExcluded = false;
			foreach (int excludeIndex in excludeList) {
				if (getCharaIndex == excludeIndex) {
					isExcluded = true;
					break;
				}
			}
		}

		// Builds a two-digit key: index 7 gives "chara07", 23 gives "chara23".
		string leadKey = "chara" + (getCharaIndex / 10).ToString () + (getCharaIndex % 10).ToString () ;
		// A stored 0 means locked. A new character is unlocked, made the selection and flagged
		// with the new icon and effect. A duplicate only hides the icon.
		if (PlayerPrefs.GetInt (leadKey, (getCharaIndex == 0 ? 2: 0)) == 0) {
			PlayerPrefs.SetInt (leadKey, 1);
			PlayerPrefs.SetInt ("selectCharaIndex", getCharaIndex);
			newIcon.SetActive (true);
			getCharaEffect.SetActive (true);
		} else {
			newIcon.SetActive (false);
		}
		// Coins are checked only in OnPress before the lever tween, not again here.
		PlayerPrefs.SetInt ("coin", PlayerPrefs.GetInt ("coin", 0) - GACHA_COST);
		PlayerPrefs.SetInt ("gachaCount", PlayerPrefs.GetInt ("gachaCount", 0) + 1);
		debugGachaCount.text = "ガチャ：" + PlayerPrefs.GetInt ("gachaCount", 0).ToString () + "回" ;
		checkCoinCount (true);

		Analytics.CustomEvent ("PLAY_GACHA", new Dictionary<string, object> {
			{ "PLAY" ,1}
		});

		getCharaNameLabel.text = Localization.Get ("chara_name" + getCharaIndex.ToString ());
	}

	/// <summary>
	/// Called by the lever tween's oncomplete. Disabling the collider blocks another pull until
	/// closeCharaWindow or gachaPlayReset enables it.
	/// </summary>
	private void playGacha () {
		Sound.playLoopSE ("Sounds/SE_GachaRoll");

		randomCharaGet ();
		gachaCollider.enabled = false;
		closeButton.SetActive (false);
		titleObj.SetActive (false);
		// Picks one egg uniformly and shows only that one.
		int eggIndex = Random.Range (0, eggList.Length);
		for (int i = 0; i < eggList.Length; i++) {
			if (i == eggIndex) {
				eggList [i].SetActive (true);
			} else {
				eggList [i].SetActive (false);
			}
		}
		gachaPlayAnim.speed = 1f;
		gachaPlayAnim.SetBool ("GachaPlay", true);
		// The lever springs back after 0.15 s, and its sounds play when that return tween starts.
		iTween.RotateTo (leverTransform.gameObject, iTween.Hash ("x", 0, "time", 0.4f, "delay", 0.15f, "islocal", true, "onstarttarget", gameObject, "onstart", "gachaStartSound", "easetype", iTween.EaseType.easeOutBounce));
		messageWindow.transform.localScale = Vector3.zero;
	}

	private void gachaStartSound () {
		Sound.playSE ("Sounds/SE_GachaPlay");
		Sound.playSE("Sounds/SE_Chicken");
	}

	private void eggEffectOn () {
		eggEffect.gameObject.SetActive (true);
		eggEffect.Play ();
		StartCoroutine ("whiteOutEvent");
	}

	/// <summary>
	/// After 2.4 s the looping roll sound stops and the white sprite grows to 3.5 times its size
	/// over 1.2 s. The animator runs at 10 times speed with GachaPlay cleared so it returns to rest
	/// behind the flash.
	/// </summary>
	private IEnumerator whiteOutEvent () {
		yield return new WaitForSeconds (2.4f);
		Sound.stopLoopSE ();
		Sound.playSE ("Sounds/SE_WhiteOut");
		whiteOut.color = Color.white;
		iTween.ScaleTo (whiteOut.gameObject, iTween.Hash ("scale", Vector3.one * 3.5f, "time", 1.2f, "islocal", true, "oncompletetarget", gameObject, "oncomplete", "whiteEnd"));
		gachaPlayAnim.speed = 10f;
		gachaPlayAnim.SetBool ("GachaPlay", false);
	}

	/// <summary>
	/// Fades the white alpha from 1 to 0 over 0.6 s while the character window opens beneath it.
	/// The opening sound plays only for a new character.
	/// </summary>
	private void whiteEnd () {
		iTween.ValueTo (
			gameObject,
			iTween.Hash (
			"from", 1,
			"to", 0,
			"time", 0.6f,
		    "onupdatetarget", gameObject,
		    "onupdate", "whiteFadeOut",
		    "oncompletetarget", gameObject,
		    "oncomplete", "whiteFadeEnd")
		);
		eggEffect.gameObject.SetActive (false);
		openCharaWindow ();
		if (newIcon.activeSelf) {
			Sound.playSE ("Sounds/SE_GachaOpen");
		}
	}

	public void openCharaWindow () {
		CharacterSelect._characterSelect.gameObject.SetActive (true);
		CharacterSelect._characterSelect.gachaGetCharaEvent (newIcon.activeSelf, getCharaIndex);
		gachaObj.SetActive (false);
		titleObj.SetActive (false);
		// The close collider stays off until 0.5 s after the fade ends, via whiteFadeEnd and
		// getCharaCloseActive, so taps during the flash cannot dismiss the window.
		getCharaCloseCollider.enabled = false;
		getCharaWindow.SetActive (true);
	}

	private IEnumerator closeCharaWindowWait () {
		yield return new WaitForSeconds (3f);
		closeCharaWindow ();
	}

	/// <summary>
	/// Puts back everything playGacha and openCharaWindow hid, and enables the lever collider for
	/// the next play.
	/// </summary>
	public void closeCharaWindow () {
		CharacterSelect._characterSelect.endCheckEvent ();
		getCharaWindow.SetActive (false);
		gachaObj.SetActive (true);
		titleObj.SetActive (true);
		gachaCollider.enabled = true;
		closeButton.SetActive (true);
		titleObj.SetActive(true);
		getCharaEffect.SetActive(false);
	}

	private void whiteFadeOut (float alpha) {
		whiteOut.color = new Color (1, 1, 1, alpha);
	}

	private void whiteFadeEnd () {
		StartCoroutine ("getCharaCloseActive");
	}

	private IEnumerator getCharaCloseActive () {
		yield return new WaitForSeconds (0.5f);
		getCharaCloseCollider.enabled = true;
	}

	public void closeGachaWindow () {
		CharacterSelect._characterSelect.gameObject.SetActive (false);
	}

	/// <summary>
	/// Dragging up, with positive delta.y, lowers the angle. A move that would leave 0 to 90 is
	/// dropped whole, not clamped. At 85, a delta.y of -10 would give 95, so the lever stays at 85.
	/// </summary>
	private void OnDrag (Vector2 delta) {
		float afterRot = leverTransform.localRotation.eulerAngles.x - delta.y;
		if (afterRot <= 90f && afterRot >= 0f) {
			leverTransform.localEulerAngles = new Vector3 (afterRot, 0f, 0f);
		}
	}
}
