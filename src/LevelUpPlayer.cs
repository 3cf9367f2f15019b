/*
 * Holds the player's experience, points, level and seven stats, shows them in TMP texts and keeps
 * them in PlayerPrefs. Start loads everything and refreshes the UI. CompleteLevel adds experience
 * and turns crossed thresholds into points and levels, and AddPointToStat spends a point on a
 * stat. Event panels change stats directly and then call UpdateUI and SaveDataStat themselves.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelUPPLayer : MonoBehaviour
{
    public int Experience;
    public int Points;
    public int Level;

    public TMP_Text experienceText;
    public TMP_Text pointsText;
    public TMP_Text levelText;
    public TMP_Text[] statTexts;

    /// <summary>
    /// The thresholds must stay ascending, because UpdatePoints_Levels uses the count of thresholds
    /// already reached as the index of the next one.
    /// </summary>
    public int[] LevelExperience = new int[]
        { 1050, 2450, 4550, 7700, 12425, 19513, 30145, 46094, 70018, 105904, 159732, 240474, 361587, 543257, 815762, 1224520, 1837656, 2757360, 4136916 };

    /// <summary>
    /// These are saved under Stat_0 to Stat_6, and a default is kept for any index that has no
    /// saved value.
    /// </summary>
    public int[] stats = new int[7] { 6, 5, 4, 3, 4, 3, 6 };

    private const string ExperienceKey = "PlayerExperience";
    private const string PointsKey = "PlayerPoints";
    private const string LevelKey = "Level";
    private const string StatKey = "Stat";

    void Start()
    {
        LoadData();
        LoadDataStat();
        UpdateUI();
    }

    public void CompleteLevel()
    {
        int previousExperience = Experience;
        // Going from 1000 to 2250 crosses only 1050, which gives one point and one level.
        Experience += 1250;
        UpdatePoints_Levels(previousExperience);
        UpdateUI();
        SaveData();
    }

    /// <summary>
    /// Counts only the thresholds crossed since previousExperience: each gives one point, and the
    /// level rises by one for each up to its cap of 10.
    /// </summary>
    private void UpdatePoints_Levels(int previousExperience)
    {
        // With a previous value of 2250, one threshold is already reached, so i starts at 1. After
        // +1250, 3500 passes 2450 and the loop stops at 4550.
        for (int i = System.Array.FindAll(LevelExperience, e => previousExperience >= e).Length; i < LevelExperience.Length; i++)
        {
            if (Experience >= LevelExperience[i])
            {
                if (Level < 10)
                {
                    Level++;
                }

                Points++;
            }
            else
            {
                break;
            }
        }
    }

    public void UpdateUI()
    {
        experienceText.text = Experience.ToString();
        pointsText.text = Points.ToString();
        levelText.text = Level.ToString();

        // This indexes stats by statTexts, so statTexts must not be longer than stats.
        for (int i = 0; i < statTexts.Length; i++)
        {
            statTexts[i].text = stats[i].ToString();
        }
    }

    private void SaveData()
    {
        PlayerPrefs.SetInt(ExperienceKey, Experience);
        PlayerPrefs.SetInt(PointsKey, Points);
        PlayerPrefs.SetInt(LevelKey, Level);
        PlayerPrefs.Save();
    }

    public void SaveDataStat()
    {
        for (int i = 0; i < stats.Length; i++)
        {
            PlayerPrefs.SetInt($"{StatKey}_{i}", stats[i]);
        }

        PlayerPrefs.Save();
        Debug.Log("Hi");
    }

    private void LoadData()
    {
        Experience = PlayerPrefs.GetInt(ExperienceKey, 0);
        Points = PlayerPrefs.GetInt(PointsKey, 0);
        Level = PlayerPrefs.GetInt(LevelKey, 0);
    }

    private void LoadDataStat()
    {
        for (int i = 0; i < stats.Length; i++)
        {
            if (PlayerPrefs.HasKey($"{StatKey}_{i}"))
            {
                stats[i] = PlayerPrefs.GetInt($"{StatKey}_{i}");
            }
            else
            {
                // Only missing stats update their text here, but the UpdateUI call in Start
                // afterwards writes all of them.
                statTexts[i].text = stats[i].ToString();
            }
        }
    }

    public void AddPointToStat(int index)
    {
        // A stat at 9 can still rise, so 10 is the highest value that points can reach.
        if (Points > 0 && index >= 0 && index < stats.Length && stats[index] <= 9)
        {
            Points--;
            stats[index]++;
            UpdateUI();
            SaveData();
            SaveDataStat();
        }
    }
}
