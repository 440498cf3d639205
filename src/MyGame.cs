using UnityEngine;

/// <summary>
/// The game's state on "ScriptsMgr": its status, the boss phase and the kill state that the pools
/// reset.
/// </summary>
public class MyGame : MonoBehaviour
{
    private GameStatus gameStatus = GameStatus.IDEL;
    private BossModeStatue bossMode = BossModeStatue.NONE;

    private bool isEnemyKilled;
    private int enemyKilledType;
    private float enemyNumKilled;
    private bool isEnemyNumKilled;

    /// <summary>
    /// GAMEPAUSE stops game time; any other status runs it.
    /// </summary>
    public void setStatus(GameStatus status)
    {
        gameStatus = status;
        Time.timeScale = (status == GameStatus.GAMEPAUSE) ? 0.0f : 1.0f;
    }

    /// <summary>
    /// The menus take taps only on the start screen.
    /// </summary>
    public bool IsCanbeClickUI()
    {
        return gameStatus == GameStatus.READY;
    }

    public BossModeStatue GetBossMode()
    {
        return bossMode;
    }

    public void SetEnemyKilled(bool killed, int type)
    {
        isEnemyKilled = killed;
        enemyKilledType = type;
    }

    public void SetEnemyNumKilled(float num, bool killed)
    {
        enemyNumKilled = num;
        isEnemyNumKilled = killed;
    }
}
