/*
 * Settings popup. Awake wires the close, mask, share and rate buttons, sets the localized title,
 * and copies the stored sound and music volumes onto two toggles. Refresh replays the open
 * animation each time the page is shown.
 */
using UnityEngine;
using ZalvaLor.UI;
using UnityEngine.UI;
using DG.Tweening;

public class UISettingWindow: MUJIUIPage {

	public UISettingWindow() : 
			base(UIType.PopUp, UIMode.NeedBack, UICollider.None)
	{
		uiPath = "UIPrefabs/UISettingWindow";
	}
	
	public override void Awake(GameObject go) {
		
		transform.Find ("CloseBtn").GetComponent<Button> ().onClick.AddListener(() => {
            ClosePage<UISettingWindow>();
        });
		transform.Find ("Bg/ShareBtn").GetComponent<Button> ().onClick.AddListener(() => { //分享
            MUJIUIPage.ShowPage<UIShareWindow>();
        });

		transform.Find ("Bg/RateBtn").GetComponent<Button> ().onClick.AddListener(() => { //RATE US
			Singleton<GameSdkManage>.Instance.RateUsOnGP("SettingRateUs");
        });
		transform.Find ("Bg/TitleTxt").GetComponent<Text> ().text = GameBaseData.GetStringByKey ("setting");
		bool soundState = false;
		bool musicState = false;
		// Only a stored volume of exactly 1 shows the toggle as on; any other value shows it off.
		if (Singleton<GameData>.Instance.SoundVolume == 1) {
			soundState = true;
		} else {
			soundState = false;
		}
		if (Singleton<GameData>.Instance.MusicVolume == 1) {
			musicState = true;
		} else {
			musicState = false;
		}

		transform.Find ("Bg/SoundToggle").GetComponent<Toggle> ().isOn = soundState;
		transform.Find ("Bg/MusicToggle").GetComponent<Toggle> ().isOn = musicState;
		// Pushes the states to UISettingToggle directly, because assigning isOn raises
		// onValueChanged only when the value actually changes.
		transform.GetComponent<UISettingToggle>().OnSoundValueChange( soundState);
		transform.GetComponent<UISettingToggle>().OnMusicValueChange(musicState);
        
		transform.Find("Mask").GetComponent<Button>().onClick.AddListener(() => {
            ClosePage<UISettingWindow>();
        });

		// Added here because Refresh looks this component up; if Refresh ran before Awake it would
		// find none.
		go.AddComponent<UIWindowOpenAnimation> ();
	}


	public override void Refresh() {
		base.Refresh();

		transform.GetComponent<UIWindowOpenAnimation> ().PlayOpenAnimation ();

    }
}
