using UnityEngine;

/// <summary>
/// Main menu: Play opens the level panel, which also opens at once when car selection's Back set
/// "ShowLevel". A level button saves its level as "CurrentLevel" and opens car selection.
/// </summary>
public class MainMenu : MonoBehaviour
{
    public GameObject LevelPanel;

    void Start()
    {
        // "ShowLevel" is a one-time flag, so a later visit starts at the menu again.
        if (PlayerPrefs.GetInt("ShowLevel") == 1)
        {
            PlayerPrefs.SetInt("ShowLevel", 0);
            LevelPanel.SetActive(true);
        }
    }

    public void btnPlay()
    {
        LevelPanel.SetActive(true);
    }

    public void btnLevel(int level)
    {
        PlayerPrefs.SetInt("CurrentLevel", level);
        Application.LoadLevel("CarSelection");
    }
}
