using UnityEngine;

/// <summary>
/// Shows the level's win panel once every enemy of the level is killed.
/// </summary>
public class GamePlayController : MonoBehaviour
{
    public static GamePlayController Instance;
    public int EnemyCount;
    public GameObject WinPanel;

    void Awake()
    {
        Instance = this;
    }

    public void CheckWin()
    {
        if (EnemyNew.killed >= EnemyCount)
        {
            WinPanel.SetActive(true);
        }
    }
}
