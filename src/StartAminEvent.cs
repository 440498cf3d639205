/*
 * Drives the start-screen animator and the game status. Animation events call AnimFunc: 0 unlocks
 * the settings button, sets READY and advances the animator, and 1 starts play and the level info.
 * AnimOut plays the exit and tells the upgrade, settings and scene panels to close. GameOver
 * switches the animator to its game-over state.
 */
using UnityEngine;

public class StartAminEvent : MonoBehaviour
{

    private void AnimFunc(int state)
    {
        switch (state)
        {
            case 0:
                GameObject.Find("Canvas/StartObject/Settings").GetComponent<SettingAnimEvent>().SetSettingState(SettingState.CLOSED);
                GameObject.Find("ScriptsMgr").GetComponent<MyGame>().setStatus(GameStatus.READY);
                GetComponent<Animator>().SetInteger("AnimState", 1);
                break;
            case 1:
                GameObject.Find("ScriptsMgr").GetComponent<MyGame>().setStatus(GameStatus.GAMING);
                if (DataCtrl.Instance.currentScene == 2)
                {
                    AudioCtrl.Instance.PlaySfx(AudioType.WCBEGIN);
                }
                GameObject.Find("Canvas").GetComponent<UICtrl>().SetLevelInfo();
                break;
            default:
                break;
        }
    }

    public void AnimOut()
    {
        GetComponent<Animator>().SetInteger("AnimState", 2);
        GameObject.Find("Canvas/StartObject/UpgradeObject").GetComponent<UpgradeAnimEvent>().AnimOut();
        GameObject.Find("Canvas/StartObject/Settings").GetComponent<SettingAnimEvent>().AnimOut();
        // GameObject.Find returns null for an inactive object, so the scene panel is closed only
        // when it is open.
        if (GameObject.Find("Canvas/SkinsObject"))
        {
            GameObject.Find("Canvas/SkinsObject").GetComponent<SkinAnimEvent>().AnimOut();
        }
    }

    public void GameOver()
    {
        GetComponent<Animator>().SetInteger("AnimState", 3);
    }
}
