/*
 * Drives the settings panel's sound and music toggles: each handler sets the matching GameData
 * singleton volume to 1 or 0 and shows the toggle's Background child only while it is off.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;



public class UISettingToggle : MonoBehaviour
{
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Volume is all-or-nothing here: true stores 1, false stores 0.
    /// </summary>
    public void OnSoundValueChange(bool value)
    {
        if (value == true)
        {
            // Find throws on SetActive if this child path is absent.
            transform.Find("Bg/SoundToggle/Background").gameObject.SetActive(false);
            Singleton<GameData>.Instance.SoundVolume = 1;
        }
        else
        {
            transform.Find("Bg/SoundToggle/Background").gameObject.SetActive(true);
            Singleton<GameData>.Instance.SoundVolume = 0;
        }

    }

    public void OnMusicValueChange(bool value)
    {
        if (value == true)
        {
            transform.Find("Bg/MusicToggle/Background").gameObject.SetActive(false);
            Singleton<GameData>.Instance.MusicVolume = 1;
        }
        else
        {
            transform.Find("Bg/MusicToggle/Background").gameObject.SetActive(true);
            Singleton<GameData>.Instance.MusicVolume = 0;
        }
    }
}
