/*
 * Settings panel driven by a state machine shared with its Animator. Start sets OPENING, which
 * blocks BtnSettings until StartAminEvent calls SetSettingState(CLOSED). After that, BtnSettings
 * moves CLOSED to OPENING and OPENED to CLOSING through the "AnimState" parameter. Animation
 * events then call AnimFunc to settle on OPENED or CLOSED. The sound and vibrate toggles change
 * and save their values only while the panel is OPENED.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingAnimEvent : MonoBehaviour {

	private int animState;
	private SettingState settingState;

    public GameObject sound;
    public Sprite soundSprite;
    public Sprite soundOffSprite;

	// Use this for initialization
	void Start () {
		// -1 means no open or close has been requested; AnimOut acts only after an open has set 1.
		animState = -1;
		settingState = SettingState.OPENING;
		SetButtonImage();
	}

	public void SetSettingState(SettingState state)
	{
		settingState = state;
	}

	private void AnimFunc(int state)
	{
		switch (state)
		{
			// Called from animation events: 0 marks the open animation finished and 1 the close;
			// other values are ignored.
			case 0:
				settingState = SettingState.OPENED;
				break;
			case 1:
				settingState = SettingState.CLOSED;
				break;
			default:
				break;
		}
	}

	public void AnimOut()
	{
		if (animState == 1)
		{
			animState = 2;
			GetComponent<Animator>().SetInteger("AnimState", animState);
		}
	}

	private void SetButtonImage(string btnName = "all")
    {
		if (btnName == "sound" || btnName == "all")
		{
			// soundOff 0 means sound on, so the on sprite is used and normal music starts.
			if (DataCtrl.Instance.soundOff == 0)
			{
				sound.GetComponent<Image>().sprite = soundSprite;
				AudioCtrl.Instance.PlayBgm(AudioType.BGMNORMAL);
			}
			else
			{
				sound.GetComponent<Image>().sprite = soundOffSprite;
				AudioCtrl.Instance.StopSfx(AudioType.BGMNORMAL);
			}
		}
	}

	public void BtnSettings()
	{
		if (false == GameObject.Find("ScriptsMgr").GetComponent<MyGame>().IsCanbeClickUI())
		{
			return;
		}

		// Presses during an animation are dropped so the state cannot jump mid-transition.
		if (settingState == SettingState.OPENING || settingState == SettingState.CLOSING)
		{
			return;
		}
		AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
		if (settingState == SettingState.CLOSED)
		{
			settingState = SettingState.OPENING;
			animState = 1;
			GetComponent<Animator>().SetInteger("AnimState", animState);
		}
		else if (settingState == SettingState.OPENED)
		{
			settingState = SettingState.CLOSING;
			animState = 2;
			GetComponent<Animator>().SetInteger("AnimState", animState);
		}
	}

	public void BtnVibrate()
    {
        if (false == GameObject.Find("ScriptsMgr").GetComponent<MyGame>().IsCanbeClickUI())
        {
            return;
        }

        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
		if(settingState == SettingState.OPENED)
        {
			if (DataCtrl.Instance.vibrate == 0)
			{
				DataCtrl.Instance.vibrate = 1;
			}
			else
			{
				DataCtrl.Instance.vibrate = 0;
			}
			DataCtrl.Instance.WriteUserLocalIntData(DataObject.VIBRATE, DataCtrl.Instance.vibrate);
        }
		SetButtonImage("vibrate");
	}

	public void BtnSound()
	{
        if (false == GameObject.Find("ScriptsMgr").GetComponent<MyGame>().IsCanbeClickUI())
        {
            return;
        }

        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
		if (settingState == SettingState.OPENED)
		{
			if (DataCtrl.Instance.soundOff == 0)
			{
				DataCtrl.Instance.soundOff = 1;
			}
			else
			{
				DataCtrl.Instance.soundOff = 0;
			}
			DataCtrl.Instance.WriteUserLocalIntData(DataObject.SOUNDOFF, DataCtrl.Instance.soundOff);
		}
		SetButtonImage("sound");
	}


}
