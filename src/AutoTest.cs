/*
 * Provides a settings and command panel that changes persisted settings, difficulty, language and
 * time scale, jumps between scenes, and overwrites progress held on GlobalObject.Instance. Start
 * hides the panel's own GameObject and syncs the toggle and slider from PlayerPrefs and the
 * optional Difficulty component. UI events arrive through three OnValueChanged overloads, chosen
 * by the sender's type. Two of the dropdown commands run MissAllSecret or CompleteAll before
 * loading "BeforeEnd". Next and Previous find the active scene by name in
 * GlobalObject.Instance.levels and load its neighbour.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class AutoTest : MonoBehaviour {
    public Dropdown dropDownLanguage = null;
    public Dropdown dropDownCommand = null;
    public Toggle hardToggle = null;
    public Toggle easyToggle = null;
    /// <summary>
    /// Mirrors the "NoAds" PlayerPrefs key, which holds "yes" or "no".
    /// </summary>
    public Toggle noAds = null;

    /// <summary>
    /// May be left unassigned; Start then hides the slider, so OnValueChanged(Slider) is not
    /// reached for it.
    /// </summary>
    public Difficulty difficulty;
    public Slider difficultySlider;

    void Start() {
        // The rest of Start still runs after this, so the UI is synced even though the panel
        // starts hidden and must be shown from elsewhere.
        gameObject.SetActive(false);

        // Only the exact stored value "yes" turns the toggle on; a missing key or any other value
        // leaves it off.
        if (PlayerPrefs.GetString("NoAds").CompareTo("yes") == 0) {
            noAds.isOn = true;
        } else {
            noAds.isOn = false;
        }

        if (difficulty != null) {
            // difficultySlider must be assigned whether or not difficulty is, since both branches
            // dereference it.
            difficultySlider.value = difficulty.GetValue();
            difficultySlider.gameObject.SetActive(true);
        } else {
            difficultySlider.gameObject.SetActive(false);
        }
    }

    void Update() {

    }

    public void OnValueChanged(Slider slider) {
        if (slider == difficultySlider) {
            difficulty.SetValue(slider.value);
        }
    }

    /// <summary>
    /// Toggles are matched by GameObject name rather than by field reference, so renaming one in
    /// the scene stops its branch from running.
    /// </summary>
    public void OnValueChanged(Toggle toggle) {
        if (toggle.name == "NoAdsToggle") {
            if (toggle.isOn) {
                PlayerPrefs.SetString("NoAds", "yes");
            } else {
                PlayerPrefs.SetString("NoAds", "no");
            }
        } else if (toggle.name.CompareTo("HardToggle") == 0) {
            // Only switching on acts; turning Hard off directly leaves Easy and the difficulty
            // unchanged.
            if (toggle.isOn) {
                easyToggle.isOn = false;
                // The nested call cannot loop. For example, when Hard turns on, Easy is set off,
                // and the call enters the EasyToggle branch. Because isOn is false there, it
                // returns, and then difficulty 1.0 is applied.
                OnValueChanged(easyToggle);
                GlobalObject.Instance.SetDifficulty(1.0f);
            }
        } else if (toggle.name.CompareTo("EasyToggle") == 0) {
            if (toggle.isOn) {
                hardToggle.isOn = false;
                OnValueChanged(hardToggle);
                GlobalObject.Instance.SetDifficulty(0.0f);
            }
        }
    }

    public void OnValueChanged(Dropdown dropDown) {
        if (dropDown == dropDownLanguage) {
            // The option's display text is used as the language code, so dropdown labels must be
            // codes such as "ja" or "zh-CN".
            string language = dropDownLanguage.options[dropDownLanguage.value].text;
            GlobalObject.Instance.currentLanguageInstance.ChangeLanguage(language);
            // zh-CN maps to ChineseSimplified, zh-TW and zh-CHT to ChineseTraditional. Any code not
            // listed falls back to English, just as "en" does.
            if (language.CompareTo("zh-CN") == 0) {
                GlobalObject.Instance.ChangeSystemLanguage(UnityEngine.SystemLanguage.ChineseSimplified);
            } else if (language.CompareTo("zh-TW") == 0 || language.CompareTo("zh-CHT") == 0) {
                GlobalObject.Instance.ChangeSystemLanguage(UnityEngine.SystemLanguage.ChineseTraditional);
            } else if (language.CompareTo("ja") == 0) {
                GlobalObject.Instance.ChangeSystemLanguage(UnityEngine.SystemLanguage.Japanese);
            } else if (language.CompareTo("de") == 0) {
                GlobalObject.Instance.ChangeSystemLanguage(UnityEngine.SystemLanguage.German);
            } else if (language.CompareTo("en") == 0) {
                GlobalObject.Instance.ChangeSystemLanguage(UnityEngine.SystemLanguage.English);
            } else {
                GlobalObject.Instance.ChangeSystemLanguage(UnityEngine.SystemLanguage.English);
            }
            // Runs after both language updates, then HomeScene is loaded through SceneManager
            // directly rather than through GlobalObject.LoadLevel.
            GlobalObject.Instance.initGameData();
            SceneManager.LoadScene("HomeScene");
        } else if (dropDown == dropDownCommand) {
            // Commands are matched on the option's display text; text matching no branch does
            // nothing.
            string command = dropDownCommand.options[dropDownCommand.value].text;
            if (command.CompareTo("CompleteAll") == 0) {
                CompleteAll();
                GlobalObject.Instance.LoadLevel("BeforeEnd");
            } else if (command.CompareTo("MissAllSecret") == 0) {
                MissAllSecret();
                GlobalObject.Instance.LoadLevel("BeforeEnd");
            } else if (command.CompareTo("X1") == 0) {
                // Time.timeScale is global and static, so a speed such as X2 (scaled time at twice
                // real speed) persists across scene loads until another speed command replaces it.
                Time.timeScale = 1.0f;
            } else if (command.CompareTo("X2") == 0) {
                Time.timeScale = 2.0f;
            } else if (command.CompareTo("X0.5") == 0) {
                Time.timeScale = 0.5f;
            } else if (command.CompareTo("X4") == 0) {
                Time.timeScale = 4.0f;
            } else if (command.CompareTo("DrawDragTutorial") == 0) {
                GlobalObject.Instance.LoadLevel("DrawDrag");
            } else if (command.CompareTo("ResetPlayerPrefs") == 0) {
                // The order here is to clear saved preferences, call MoreScene.requireJson, and
                // then reload HomeScene.
                GlobalObject.ResetPlayerPrefs(); MoreScene.requireJson(); SceneManager.LoadScene("HomeScene");
            } else if (command.CompareTo("ResetMKStoreData") == 0) {
                GlobalObject.Instance.ResetMKStoreData();
            } else if (command.CompareTo("RainSnow") == 0) {
                SceneManager.LoadScene("RainSnow");
            } else if (command.CompareTo("DrawWash") == 0) {
                GlobalObject.Instance.LoadLevel("DrawWash");
            } else if (command.CompareTo("SceneFly") == 0) {
                GlobalObject.Instance.LoadLevel("SceneFly");
            }
        }
    }

    public void Replay() {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void Next() {
        // FindIndex returns -1 when the active scene name is absent. Here that makes Next load
        // entry 0, while the active scene must not be the last entry.
        int index = GlobalObject.Instance.levels.FindIndex(delegate (ArrayList data) {
            return ((string)data[(int)GlobalObject.eLevelProperty.Name]).CompareTo(SceneManager.GetActiveScene().name) == 0;
        });

        SceneManager.LoadScene((string)GlobalObject.Instance.levels[index + 1][(int)GlobalObject.eLevelProperty.Name]);
    }

    public void Previous() {
        // The active scene must be present in levels and must not be entry 0, or levels[index - 1]
        // throws ArgumentOutOfRangeException.
        int index = GlobalObject.Instance.levels.FindIndex(delegate (ArrayList data) {
            return ((string)data[(int)GlobalObject.eLevelProperty.Name]).CompareTo(SceneManager.GetActiveScene().name) == 0;
        });

        SceneManager.LoadScene((string)GlobalObject.Instance.levels[index - 1][(int)GlobalObject.eLevelProperty.Name]);
    }

    /// <summary>
    /// Each line fetches the AchievementManager from the GlobalObject and sets one of seven
    /// achievements to 100.
    /// </summary>
    internal static void UnlockAchievements() {
        GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_UMBRELLA, 100);
        GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_BALLOON, 100);
        GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_BOUNDLESSRECALL, 100);
        GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_CELLANDAR, 100);
        GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_CRANE, 100);
        GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_FLASHMEMORY, 100);
        GlobalObject.Instance.GetComponent<AchievementManager>().SetAchievement(AchievementType.ACH_FLOWER, 100);
    }

    /// <summary>
    /// Marks the first 50 levelCompletion entries and every entry of each state list as true, then
    /// sets the first 27 monologState entries to 1. The fixed bounds 50 and 27 require those
    /// collections to hold at least that many entries.
    /// </summary>
    void MissAllSecret() {
        for (int i = 0; i < 50; i++) {
            GlobalObject.Instance.levelCompletion[i] = true;
        }

        for (int i = 0; i < GlobalObject.Instance.markerState.Count; i++) {
            GlobalObject.Instance.markerState[i] = true;
        }

        for (int i = 0; i < GlobalObject.Instance.craneState.Count; i++) {
            GlobalObject.Instance.craneState[i] = true;
        }

        for (int i = 0; i < GlobalObject.Instance.umbrellaState.Count; i++) {
            GlobalObject.Instance.umbrellaState[i] = true;
        }

        for (int i = 0; i < GlobalObject.Instance.coinState.Count; i++) {
            GlobalObject.Instance.coinState[i] = true;
        }

        for (int i = 0; i < GlobalObject.Instance.flowerState.Count; i++) {
            GlobalObject.Instance.flowerState[i] = true;
        }

        for (int i = 0; i < GlobalObject.Instance.ballonState.Count; i++) {
            GlobalObject.Instance.ballonState[i] = true;
        }

        for (int i = 0; i < GlobalObject.Instance.letterState.Count; i++) {
            GlobalObject.Instance.letterState[i] = true;
        }

        for (int i = 0; i < GlobalObject.Instance.milkState.Count; i++) {
            GlobalObject.Instance.milkState[i] = true;
        }

        for (int i = 0; i < GlobalObject.Instance.watchState.Count; i++) {
            GlobalObject.Instance.watchState[i] = true;
        }

        for (int i = 0; i < 27; i++) {
            GlobalObject.Instance.monologState[i] = 1;
        }
    }

    /// <summary>
    /// Unlike MissAllSecret, this covers every levelCompletion entry by Count, sets all state lists
    /// to false, and sets monologState entries to -1 instead of 1.
    /// </summary>
    void CompleteAll() {
        for (int i = 0; i < GlobalObject.Instance.levelCompletion.Count; i++) {
            GlobalObject.Instance.levelCompletion[i] = true;
        }

        for (int i = 0; i < GlobalObject.Instance.markerState.Count; i++) {
            GlobalObject.Instance.markerState[i] = false;
        }

        for (int i = 0; i < GlobalObject.Instance.craneState.Count; i++) {
            GlobalObject.Instance.craneState[i] = false;
        }

        for (int i = 0; i < GlobalObject.Instance.umbrellaState.Count; i++) {
            GlobalObject.Instance.umbrellaState[i] = false;
        }

        for (int i = 0; i < GlobalObject.Instance.coinState.Count; i++) {
            GlobalObject.Instance.coinState[i] = false;
        }

        for (int i = 0; i < GlobalObject.Instance.flowerState.Count; i++) {
            GlobalObject.Instance.flowerState[i] = false;
        }

        for (int i = 0; i < GlobalObject.Instance.ballonState.Count; i++) {
            GlobalObject.Instance.ballonState[i] = false;
        }

        for (int i = 0; i < GlobalObject.Instance.letterState.Count; i++) {
            GlobalObject.Instance.letterState[i] = false;
        }

        for (int i = 0; i < GlobalObject.Instance.milkState.Count; i++) {
            GlobalObject.Instance.milkState[i] = false;
        }

        for (int i = 0; i < GlobalObject.Instance.watchState.Count; i++) {
            GlobalObject.Instance.watchState[i] = false;
        }

        // Uses the same fixed 27-entry bound as MissAllSecret.
        for (int i = 0; i < 27; i++) {
            GlobalObject.Instance.monologState[i] = -1;
        }

        // timeSpend is copied from timeElapsed, so both end at 360, with tap at 180 and hp at 10.
        GlobalObject.Instance.timeElapsed = 360.0f;
        GlobalObject.Instance.timeSpend = GlobalObject.Instance.timeElapsed;
        GlobalObject.Instance.tap = 180;
        GlobalObject.Instance.hp = 10;
    }
}
