/*
 * Static entry points update a side panel of score and stats labels through a single instance
 * found lazily in the scene, and each returns quietly when no instance exists. Reset shows the
 * high score and hides the killer label; UpdateKillerLabel shows the killer label.
 */
using System.Collections.Generic;
using UnityEngine;

public class UISidePanels : MonoBehaviour {
    [SerializeField]
    private UILabel _highScoreLabel;
    [SerializeField]
    private UISlider _scoreSlider;
    [SerializeField]
    private UILabel _currentScoreLabel;
    [SerializeField]
    private UILabel _killedByLabel;
    private static UISidePanels _instance;
    public List<UIStatsItemSlot> statSlots = new List<UIStatsItemSlot>();

    // Use this for initialization
    void Start () {
        InitStats();
    }

    private void InitStats() 
    {
        foreach (var slot in statSlots) 
        {
            slot.Init();
        }
    }

    public static void Reset(float highScore)
    {
        if (instance == null || instance._highScoreLabel == null || instance._scoreSlider == null) return;
        instance._highScoreLabel.text = "HighScore: " + highScore;
        instance._scoreSlider.value = 0;

        instance.ToggleHighscoreLabel(true);
        instance.ToggleKillerLabel(false);
    }


    // score:current | higshSocre:max
    public static void UpdateSlider(float score, float highScore)
    {
        if (instance == null) return;
        // "F" formats as fixed-point, typically with two decimals, so 12.5 shows as 12.50. The
        // slider gets the ratio of score to high score, so 50 of 200 gives 0.25.
        instance._currentScoreLabel.text = score.ToString("F");
        instance._scoreSlider.value = score / highScore;
    }

    // hide/show highScore label
    private void ToggleHighscoreLabel(bool isShown = true) 
    {
        if (instance == null) return;
        _highScoreLabel.gameObject.SetActive(isShown);
    }

    public static void UpdateKillerCountLabel(int id) 
    {
        if (instance == null) return;

        // When no slot has this id, nothing is updated.
        UIStatsItemSlot s = instance.GetStatSlotById(id);
        if (s != null) 
        {
            s.UpdateText();
        }
    }


    private UIStatsItemSlot GetStatSlotById(int id) 
    {
        // Linear search that returns the first slot with a matching id.
        foreach (UIStatsItemSlot s in statSlots) 
        {
            if (s.slotID == id)
                return s;
        }
        return null;
    }

    public static void UpdateKillerLabel(string killerName)
    {
        if (instance == null) return;

        instance.ToggleKillerLabel(true);

        Debug.Log("Killer's name? " + killerName);

        // Names of spawned copies end in (Clone); only the first piece DatabaseHelper returns for
        // the '(' separator is shown.
        if (killerName.Contains("(Clone)")) {
            killerName = DatabaseHelper.GetStringArrayBy(killerName, "(")[0];
        }

        instance._killedByLabel.text = "Killed By: " + killerName;
    }

    private void ToggleKillerLabel(bool isShown = true) 
    {
        _killedByLabel.gameObject.SetActive(isShown);
    }

    public static UISidePanels instance 
    {
        get {
            // The instance is cached after the first scene search; if the panel is destroyed, the
            // cache tests as null and the search runs again.
            if (_instance == null) 
            {
                _instance = FindObjectOfType<UISidePanels>();
            }
            return _instance;
        }
    }
}
