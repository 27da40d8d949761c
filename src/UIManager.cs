/*
 * Drives the menu panels and the character picker. Show(int) switches on one panel and refreshes
 * its contents. The picker slides a camera to the browsed index and keeps unlock flags in
 * ObscuredPrefs under "CharacterUnlock" plus the index. Browsing changes only currentCharacterNum;
 * selecting copies that character's particle color and sprite onto the player and stores the
 * choice in GameManager. Locked characters unlock through an opened page (1 and 2), a number of
 * rewarded videos (3 to 6) or the no-ads purchase (7); nothing in this class unlocks 8 to 10.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
	/// <summary>
	/// Awake sets this only for the first instance; later instances leave it in place.
	/// </summary>
	public static UIManager instance;

	[Header("Link")]
	public GameObject background;
	public GameObject noads;
	public GameObject objMainPanel;
	public GameObject objEndPanel;
	public GameObject objSettingPanel;
	public GameObject objCharacterPanel;
	public GameObject objCreditsPanel;
	public GameObject objClearPanel;
	public GameObject objLoadingPanel;
	public GameObject objExitPanel;
	public GameObject objTouchTutorialPanel;

	[Header("Main")]
	public Text txtInfo;

	[Header("End")]
	public GameObject skip_Button;

	[Header("Settings")]
	public Sprite buttonOn;
	public Sprite buttonOff;
	public Image imageBGM_Button;
	public Image imageSFX_Button;
	public Image imageVibe_Button;

	[Header("Character")]
	public Transform character_Camera;
	public Text character_Name;
	public Text character_Info;
	public Text character_adsCount;
	public Button character_SelectButton;
	public GameObject character_adsImage;
	public GameObject character_lockImage;
	public GameObject character_AdsIcon;
	public GameObject character_select;
	public GameObject character_NoAds;
	public GameObject character_Like;
	public GameObject character_Rate;
	public GameObject[] character_Array;
	public Button character_leftButton;
	public Button character_rightButton;
	public bool[] character_unlockInfo;
	/// <summary>
	/// The index is shared with character_Array, character_infos and the prefs keys, and this
	/// array's length sizes character_unlockInfo.
	/// </summary>
	private readonly String[] character_names = new String[11] {
		"BASIC", 		// 0
		"THUMB", 		// 1
		"HEART", 		// 2
		"CHIRPY", 		// 3
		"CAR", 			// 4 - AD
		"CAT", 			// 5 - AD
		"DOG", 			// 6 - AD
		"DONUT", 		// 7 - NOADS
		"RED", 			// 8 - Need 300 Total tries
		"GOLD", 		// 9 - Need to clear 11 lines
		"FLAME" 		// 10 - Need to clear game to unlock
	};

	private readonly String[] character_infos = new String[11] {
		"Your basic character. 4x4 pixels.", 																			// 0
		"Hit the like button on our Facebook page !", 																	// 1
		"Hearts for all who rates our game :) We love your support !", 													// 2
		"Hi, I’m just your average town bird.", 																		// 3
		"4 wheel drive for hardcore driving !", 																		// 4
		"MEW. (Are you a cat-person?)", 																				// 5
		"WOOF ! (Are you a dog-person?)", 																				// 6
		"Cool colors! Strawberry cream donut rollin’ out !!! No-Ads +Character pack exclusive.", 						// 7
		"Get over 300 total tries to unlock.", 																			// 8
		"Go over 11 lines to unlock.", 																					// 9
		"You are the torch which lights the undergrounds. This is given to those who beats the game."					// 10
	};

	[Header("Clear")]
	public Text clear_txtTries;
	public Text clear_txtSkipped;

	/// <summary>
	/// The character being browsed, which can differ from GameManager.characterNum until it is
	/// selected; CharacterPanelClose puts it back to the chosen one.
	/// </summary>
	public int currentCharacterNum;

	private void Awake()
	{
		if(null == instance)
		{
			instance = this;
		}
	}

	private void Start()
	{
		// This must be allocated before GetCharacterUnlockInfo writes into it.
		character_unlockInfo = new bool[character_names.Length];
		GetCharacterUnlockInfo();

		if(!IsNoAds())
		{
			Percent.CrossPromotion.addShowAdsToQueue();
		}

		Percent.CrossPromotion.showPrivacyWindow(true);
		// Copies the look of character_Array[currentCharacterNum] onto the player;
		// GameManager.Awake has already set currentCharacterNum to the saved character.
		SetCharacter();
		Show(0);
	}

	public void SetCharacter()
	{
		// Child 0 of both the player and each character entry holds the particle system, and child
		// 1 holds the sprite; color, sprite, local position and scale are copied across.
		ParticleSystem particle = GameManager.instance.playerController.transform.GetChild(0).GetComponent<ParticleSystem>();
		particle.startColor = character_Array[currentCharacterNum].transform.GetChild(0).GetComponent<ParticleSystem>().startColor;
		GameManager.instance.playerController.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = character_Array[currentCharacterNum].transform.GetChild(1).GetComponent<SpriteRenderer>().sprite;
		GameManager.instance.playerController.transform.GetChild(1).localPosition = character_Array[currentCharacterNum].transform.GetChild(1).localPosition;
		GameManager.instance.playerController.transform.GetChild(1).localScale = character_Array[currentCharacterNum].transform.GetChild(1).localScale;
	}

	public void GetCharacterUnlockInfo()
	{
		for(int i=0; i<character_names.Length; ++i)
		{
			// The default is true only for index 0, so on a first run only BASIC is unlocked.
			character_unlockInfo[i] = ObscuredPrefs.GetBool("CharacterUnlock" + i, i == 0);
		}
	}
		
	public bool IsNoAds()
	{
		return ObscuredPrefs.GetBool("NoAds", false);
	}

	/// <summary>
	/// This maps the enum to the index form; the clear panel (5) has no enum value and can only be
	/// reached through Show(5).
	/// </summary>
	public void Show(UIPanel p)
	{
		switch(p)
		{
		case UIPanel.MAIN:
			Show(0);
			break;
		case UIPanel.END:
			Show(1);
			break;
		case UIPanel.SETTINGS:
			Show(2);
			break;
		case UIPanel.CHARACTER:
			Show(3);
			break;
		case UIPanel.CREDIT:
			Show(4);
			break;
		}
	}

	public void Show(int p)
	{
		background.SetActive(true);
		// The no-ads offer is hidden once bought, and also on the character (3) and clear (5)
		// panels.
		noads.SetActive(!IsNoAds() && 5 != p && 3 != p);

		switch(p)
		{
		case 0:		// MAIN
			objMainPanel.SetActive(true);
			objEndPanel.SetActive(false);
			objSettingPanel.SetActive(false);
			objCharacterPanel.SetActive(false);
			objCreditsPanel.SetActive(false);
			objClearPanel.SetActive(false);
			SetMainPanel();
			break;
		case 1:		// END
			objMainPanel.SetActive(false);
			objEndPanel.SetActive(true);
			objSettingPanel.SetActive(false);
			objCharacterPanel.SetActive(false);
			objCreditsPanel.SetActive(false);
			objClearPanel.SetActive(false);

			// The skip button is hidden when lineDownCount equals one of these listed values.
			bool isClear = 10 == GameManager.instance.lineDownCount || 21 == GameManager.instance.lineDownCount || 32 == GameManager.instance.lineDownCount || 43 == GameManager.instance.lineDownCount || 57 == GameManager.instance.lineDownCount;
			skip_Button.SetActive(!isClear);
			break;
		case 2:		// SETTINGS
			objMainPanel.SetActive(false);
			objEndPanel.SetActive(false);
			objSettingPanel.SetActive(true);
			objCharacterPanel.SetActive(false);
			objCreditsPanel.SetActive(false);
			objClearPanel.SetActive(false);
			// Casting ButtonOption to int gives the case numbers SetOptionButton expects.
			SetOptionButton((int)ButtonOption.BGM, GameManager.instance.isBGMOn);
			SetOptionButton((int)ButtonOption.SFX, GameManager.instance.isSFXOn);
			SetOptionButton((int)ButtonOption.Vibe, GameManager.instance.isVibeOn);
			break;
		case 3:		// CHARACTERS
			objMainPanel.SetActive(false);
			objEndPanel.SetActive(false);
			objSettingPanel.SetActive(false);
			objCharacterPanel.SetActive(true);
			objCreditsPanel.SetActive(false);
			objClearPanel.SetActive(false);
			SetCharacterPanel();
			break;
		case 4:		// CREDITS
			objMainPanel.SetActive(false);
			objEndPanel.SetActive(false);
			objSettingPanel.SetActive(false);
			objCharacterPanel.SetActive(false);
			objCreditsPanel.SetActive(true);
			objClearPanel.SetActive(false);
			break;
		case 5:		// CLEAR
			objMainPanel.SetActive(false);
			objEndPanel.SetActive(false);
			objSettingPanel.SetActive(false);
			objCharacterPanel.SetActive(false);
			objCreditsPanel.SetActive(false);
			objClearPanel.SetActive(true);
			SetClearPanel();
			break;
		}
	}

	/// <summary>
	/// Hides everything Show switches on, plus the background and the no-ads offer; the exit,
	/// loading and tutorial panels are left as they are.
	/// </summary>
	public void Hide()
	{
		background.SetActive(false);
		noads.SetActive(false);
		objMainPanel.SetActive(false);
		objEndPanel.SetActive(false);
		objSettingPanel.SetActive(false);
		objCharacterPanel.SetActive(false);
		objCreditsPanel.SetActive(false);
		objClearPanel.SetActive(false);
	}

	public void SetMainPanel()
	{
		// Snaps the camera to the chosen character at 0.3 units per index, so character 4 puts it
		// at x 1.2; Update then holds it there.
		Vector3 originPos = character_Camera.transform.position;
		currentCharacterNum = GameManager.instance.characterNum;
		originPos.x = currentCharacterNum * 0.3f;
		character_Camera.transform.position = originPos;

		// Shown 1-based, so a lineDownCount of 0 reads "LINE: 1/58".
		txtInfo.text = String.Format("LINE: {0}/58\nTOTAL TRIES: {1}", GameManager.instance.lineDownCount + 1, GameManager.instance.tryCount);
	}

	public void SetOptionButton(int num, bool isOn)
	{
		switch(num)
		{
		case 0:
			imageBGM_Button.sprite = isOn ? buttonOn : buttonOff;
			break;
		case 1:
			imageSFX_Button.sprite = isOn ? buttonOn : buttonOff;
			break;
		case 2:
			imageVibe_Button.sprite = isOn ? buttonOn : buttonOff;
			break;
		}
	}

	public void SetCharacterPanel()
	{
		Vector3 originPos = character_Camera.transform.position;
		currentCharacterNum = GameManager.instance.characterNum;
		originPos.x = currentCharacterNum * 0.3f;
		character_Camera.transform.position = originPos;

		character_leftButton.gameObject.SetActive(currentCharacterNum > 0);
		// The arrows hide at the ends of the list, and the no-ads offer shows for characters 3 to
		// 7 until it is bought.
		character_rightButton.gameObject.SetActive(currentCharacterNum < character_Array.Length - 1);
		character_NoAds.SetActive(!IsNoAds() && currentCharacterNum > 2 && currentCharacterNum < 8);

		// Unlock flags are reread from prefs because unlocks can be saved while the panel is
		// closed.
		GetCharacterUnlockInfo();
		SetCharacterInfo();
	}

	public void Click_CharacterLeftButton()
	{
		// Clamp keeps the index inside character_Array; the left arrow is already hidden at 0.
		currentCharacterNum = Mathf.Clamp(currentCharacterNum -= 1, 0, character_Array.Length - 1);
		character_leftButton.gameObject.SetActive(currentCharacterNum > 0);
		character_rightButton.gameObject.SetActive(currentCharacterNum < character_Array.Length - 1);
		character_NoAds.SetActive(!IsNoAds() && currentCharacterNum > 2 && currentCharacterNum < 8);
		SetCharacterInfo();
	}

	public void Click_CharacterRightButton()
	{
		currentCharacterNum = Mathf.Clamp(currentCharacterNum += 1, 0, character_Array.Length - 1);
		character_leftButton.gameObject.SetActive(currentCharacterNum > 0);
		character_rightButton.gameObject.SetActive(currentCharacterNum < character_Array.Length - 1);
		character_NoAds.SetActive(!IsNoAds() && currentCharacterNum > 2 && currentCharacterNum < 8);
		SetCharacterInfo();
	}

	/// <summary>
	/// For an unlocked character, this applies its look, stores the choice and returns to the main
	/// panel. Otherwise it runs the unlock action for that index, and indices 0 and 8 to 10 fall
	/// through with only a refresh.
	/// </summary>
	public void Click_CharacterSelectButton()
	{
		if(character_unlockInfo[currentCharacterNum])
		{
			ParticleSystem particle = GameManager.instance.playerController.transform.GetChild(0).GetComponent<ParticleSystem>();
			particle.startColor = character_Array[currentCharacterNum].transform.GetChild(0).GetComponent<ParticleSystem>().startColor;
			GameManager.instance.playerController.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = character_Array[currentCharacterNum].transform.GetChild(1).GetComponent<SpriteRenderer>().sprite;
			GameManager.instance.playerController.transform.GetChild(1).localPosition = character_Array[currentCharacterNum].transform.GetChild(1).localPosition;
			GameManager.instance.playerController.transform.GetChild(1).localScale = character_Array[currentCharacterNum].transform.GetChild(1).localScale;
			GameManager.instance.characterNum = currentCharacterNum;
			Show(0);
		}
		else
		{
			switch(currentCharacterNum)
			{
			case 1:
				Application.OpenURL(ADManager.Instance.facebookLink);
				// Characters 1 and 2 unlock as soon as the page is opened, with no check of what
				// the player does there.
				ObscuredPrefs.SetBool("CharacterUnlock" + currentCharacterNum, true);
				GameManager.instance.SaveData();
				character_unlockInfo[currentCharacterNum] = true;
				break;
			case 2:
				Application.OpenURL("market://details?id=" + Application.identifier);
				ObscuredPrefs.SetBool("CharacterUnlock" + currentCharacterNum, true);
				GameManager.instance.SaveData();
				character_unlockInfo[currentCharacterNum] = true;
				break;
			case 3:
			case 4:
			case 5:
			case 6:
				ADManager.Instance.ShowRewardedVideo(CharacterAdsCallback);
				// The early return skips the refresh and save here; CharacterAdsCallback does both
				// once the video reports back.
				return;
			case 7:
				BuyNoAds();
				break;
			}

			SetCharacterInfo();
		}

		GameManager.instance.SaveData();
	}

	/// <summary>
	/// Starts the purchase and shows the loading panel, and refreshes the character view if it is
	/// open.
	/// </summary>
	public void BuyNoAds()
	{
		IapManager.Instance.BuyNoADS();
		objLoadingPanel.SetActive(true);

		if(objCharacterPanel.activeSelf)
		{
			SetCharacterInfo();
		}
	}

	/// <summary>
	/// Runs after each rewarded video for characters 3 to 6. It restores the music if the BGM
	/// setting is on, then counts down the videos still needed.
	/// </summary>
	public void CharacterAdsCallback()
	{
		if(ObscuredPrefs.GetBool("BGM", true))
		{
			SoundManager.instance.BGM_Mute(false);
		}
			
		// The countdown starts at 5 for CAT and DOG and at 3 for CHIRPY and CAR: the fifth CAT
		// video leaves count - 1 at 0 and unlocks it.
		int count = ObscuredPrefs.GetInt("CharacterAdsCount" + currentCharacterNum, 5 == currentCharacterNum || 6 == currentCharacterNum ? 5 : 3);
		ObscuredPrefs.SetInt("CharacterAdsCount" + currentCharacterNum, count - 1);
		GameManager.instance.SaveData();

		if(count - 1 <= 0)
		{
			character_unlockInfo[currentCharacterNum] = true;
			ObscuredPrefs.SetBool("CharacterUnlock" + currentCharacterNum, true);
			GameManager.instance.SaveData();
		}

		SetCharacterInfo();
	}

	/// <summary>
	/// Fills the picker for currentCharacterNum. The select button first follows the unlock flag,
	/// but for 1 to 7 it is forced interactable, so on a locked one it starts that character's
	/// unlock action. Characters 0 and 8 to 10 only show a lock image.
	/// </summary>
	public void SetCharacterInfo()
	{
		character_Name.text = character_names[currentCharacterNum];
		character_Info.text = character_infos[currentCharacterNum];
		character_SelectButton.interactable = character_unlockInfo[currentCharacterNum];

		switch(currentCharacterNum)
		{
		case 0:
			character_adsImage.SetActive(false);
			character_adsCount.gameObject.SetActive(false);
			character_lockImage.SetActive(!character_unlockInfo[currentCharacterNum]);
			character_AdsIcon.SetActive(false);
			character_select.SetActive(character_unlockInfo[currentCharacterNum]);
			character_Like.SetActive(false);
			character_Rate.SetActive(false);
			break;
		case 1:
			character_adsImage.SetActive(false);
			character_adsCount.gameObject.SetActive(false);
			character_lockImage.SetActive(false);
			character_AdsIcon.SetActive(false);
			character_select.SetActive(character_unlockInfo[currentCharacterNum]);
			character_Like.SetActive(!character_unlockInfo[currentCharacterNum]);
			character_Rate.SetActive(false);
			character_SelectButton.interactable = true;
			break;
		case 2:
			character_adsImage.SetActive(false);
			character_adsCount.gameObject.SetActive(false);
			character_lockImage.SetActive(false);
			character_AdsIcon.SetActive(false);
			character_select.SetActive(character_unlockInfo[currentCharacterNum]);
			character_Like.SetActive(false);
			character_Rate.SetActive(!character_unlockInfo[currentCharacterNum]);
			character_SelectButton.interactable = true;
			break;
		case 3:
		case 4:
		case 5:
		case 6:
			character_adsImage.SetActive(!character_unlockInfo[currentCharacterNum]);
			character_adsCount.gameObject.SetActive(!character_unlockInfo[currentCharacterNum]);
			// Shows the videos still needed, using the same defaults as CharacterAdsCallback.
			character_adsCount.text = String.Format("x{0}", ObscuredPrefs.GetInt("CharacterAdsCount" + currentCharacterNum, 5 == currentCharacterNum || 6 == currentCharacterNum ? 5 : 3));
			character_select.SetActive(character_unlockInfo[currentCharacterNum]);
			character_lockImage.SetActive(false);
			character_AdsIcon.SetActive(false);
			character_Like.SetActive(false);
			character_Rate.SetActive(false);
			character_SelectButton.interactable = true;
			break;
		case 7:
			character_adsImage.SetActive(false);
			character_adsCount.gameObject.SetActive(false);
			character_select.SetActive(character_unlockInfo[currentCharacterNum]);
			character_lockImage.SetActive(false);
			character_AdsIcon.SetActive(!character_unlockInfo[currentCharacterNum]);
			character_Like.SetActive(false);
			character_Rate.SetActive(false);
			character_SelectButton.interactable = true;
			break;
		case 8:
		case 9:
		case 10:
			character_adsImage.SetActive(false);
			character_adsCount.gameObject.SetActive(false);
			character_select.SetActive(character_unlockInfo[currentCharacterNum]);
			character_lockImage.SetActive(!character_unlockInfo[currentCharacterNum]);
			character_AdsIcon.SetActive(false);
			character_Like.SetActive(false);
			character_Rate.SetActive(false);
			break;
		}
	}

	public void SetClearPanel()
	{
		clear_txtTries.text = String.Format("TOTAL TRIES: {0}", GameManager.instance.tryCount);
		clear_txtSkipped.text = String.Format("SKIPPED: {0}", GameManager.instance.skippedCount);
	}

	/// <summary>
	/// Each frame the camera eases toward the browsed character at 0.3 units per index, covering
	/// about deltaTime × 10 of the remaining gap.
	/// </summary>
	void Update()
	{
		Vector3 originPos = character_Camera.transform.position;
		originPos.x = currentCharacterNum * 0.3f;
		character_Camera.transform.position = Vector3.Lerp(character_Camera.transform.position, originPos, Time.deltaTime * 10f);

		// Escape toggles the exit prompt only while the main panel is showing.
		if(Input.GetKeyDown(KeyCode.Escape) && objMainPanel.activeSelf)
		{
			objExitPanel.SetActive(!objExitPanel.activeSelf);
		}
	}

	public void ShowRewardVideoSkipline()
	{
		// GameManager.SkipSuccess is handed to the ad as the callback to run when the video
		// reports back.
		ADManager.Instance.ShowRewardedVideo(GameManager.instance.SkipSuccess);
	}

	public void CharacterPanelClose()
	{
		// Discards the browsed index so the camera and info return to the chosen character.
		currentCharacterNum = GameManager.instance.characterNum;
		Show(0);
	}

	public void Click_ExitButton(bool isOK)
	{
		if(isOK)
		{
			Application.Quit();
		}
		else
		{
			objExitPanel.SetActive(false);
		}
	}

	public void Restore()
	{
		IapManager.Instance.RestorePurchases();
	}

	public void Click_SettingLinkButton(int num)
	{
		// 0, 1 and 2 each open a page; any other number does nothing.
		switch(num)
		{
		case 0:
			Application.OpenURL(ADManager.Instance.facebookLink);
			break;
		case 1:
			Application.OpenURL(ADManager.Instance.youtubeLink);
			break;
		case 2:
			Application.OpenURL("market://details?id=" + Application.identifier);
			break;
		}

	}
}

/// <summary>
/// These values are in the same order as the Show(int) cases 0 to 4.
/// </summary>
public enum UIPanel
{
	MAIN,
	END,
	SETTINGS,
	CHARACTER,
	CREDIT
}

// SetOptionButton's numbers: BGM 0, SFX 1, Vibe 2
public enum ButtonOption
{
	BGM,
	SFX,
	Vibe
}
