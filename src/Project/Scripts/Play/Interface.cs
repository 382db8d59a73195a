/*
 * Drives the in-level HUD and its buttons as a single live instance. Initialize must run once the
 * level is built, since it counts the Enemy and Collectable objects present and reads the level's
 * maximum health. Health changes come in through UpdateHealth, either as committed health or as a
 * preview that only moves the preview bar and text. Score floaters are spawned by UpdateScore and
 * destroyed by Update about a second later. The pause, achievements and tutorial panels share
 * StateController's pause state, and the alreadypaused flag decides whether opening a panel
 * toggles it.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;

public class Interface : MonoBehaviour
{
    public static Interface Instance { get; private set; }
    /// <summary>
    /// Keeps the first instance as Instance; any later copy destroys its own GameObject.
    /// </summary>
    public void Awake()
    {        
        if (Instance == null) { Instance = this; }
        else { Destroy(gameObject); }
    }

    // Flags. 
    public bool dropdownToggled;
    /// <summary>
    /// canDraw is set true by Initialize and false by ShowHighlight.
    /// </summary>
    public bool showHUD;    
    public bool canDraw;          
    /// <summary>
    /// Passed by ref to StateController.Transition; while true, ShowPause and ShowAchievements
    /// leave the pause state alone.
    /// </summary>
    public bool alreadypaused;     

    public bool flash = false;            

    // Game data.
    public int currentHealth;
    /// <summary>
    /// Previewed health, moved separately from currentHealth and shown in the health text and the
    /// preview bar.
    /// </summary>
    public int previewHealth;
    public int maxHealth;
    public int collectablesFound;
    public int collectablesHardFound;
    public int maxCollectables;
    public int enemiesKilled;
    public int maxEnemies;
    /// <summary>
    /// Score of whichever Enemy or Collectable FindObjectOfType returns first; stays at its default
    /// when none exist.
    /// </summary>
    public int enemyMultiplier;
    public int collectableMultiplier;
    public int healthMultiplier = 10;
    /// <summary>
    /// Full pixel width of the health bar at maximum health, read once in Initialize and used to
    /// scale both bars.
    /// </summary>
    public float healthWidth;

    // Visual stuff.
    public Button speedButton;
    public Sprite achievementSucceeded;
    public Sprite pauseButtonSprite;
    public Sprite playButtonSprite;
    public Sprite speedButton1Sprite;
    public Sprite speedButton2Sprite;
    public Sprite speedButton4Sprite;
    public GameObject scoreFloater;
    public GameObject healthText;
    public GameObject healthBarAmount;
    public GameObject healthBarAmountPreview;
    public GameObject pauseScreen;
    public GameObject endScore_Panel;
    public GameObject settings_Panel;
    public GameObject sfxSlider;
    public GameObject musicSlider;
    public GameObject dropdown_panel;
    public GameObject buttons_panel;
    public GameObject ingameInfo;
    public GameObject achievementsPanel;
    public GameObject achievemensShow;
    public GameObject healthInfo;
    public GameObject enemiesInfo;
    public GameObject collectablesInfo;
    public GameObject resetButton;
    public GameObject mainMenuButton;
    public GameObject optionsButton;
    public GameObject pauseMenu;
    public GameObject tutorial;
    public GameObject tutorialShow;
    public GameObject rateMessage;
    public GameObject currentLevelInfo;

    // Other stuff.
    public List<GameObject> activeHUDObjects = new List<GameObject>();
    /// <summary>
    /// Score floater texts keyed by the Time.time they were created, so Update can find those past
    /// their lifetime.
    /// </summary>
    public List<KeyValuePair<float, Text>> dBoxes = new List<KeyValuePair<float, Text>>();
    /// <summary>
    /// Audio track time seen on the previous frame, compared against the current time in Update.
    /// </summary>
    [HideInInspector] public float playTimer;
    [HideInInspector] public bool timeIsRight;  
    [HideInInspector] public Player player;
    [HideInInspector] public Play level;

    /// <summary>
    /// Looks up the health bar children by name, seeds all health values from level.MaxHealth,
    /// counts enemies and collectables, restores the saved speed and wires buttons and sliders.
    /// Child names such as "Health_Text_Live" must exist or FindChild returns null and the chained
    /// calls throw.
    /// </summary>
    public void Initialize(Play level)
    {         
        // Initialize shortcuts.
        this.level = level;       
        player = FindObjectOfType<Player>();
        healthText = healthInfo.transform.FindChild("Health_Text").FindChild("Health_Text_Live").gameObject;
        healthBarAmount = healthInfo.transform.FindChild("Health_Bar").FindChild("Health_Bar_Amount").gameObject;
        healthWidth = healthBarAmount.GetComponent<RectTransform>().rect.width;
        
        // Initialize values for health, enemies, and collectables.
        maxHealth = level.MaxHealth;
        previewHealth = maxHealth;
        currentHealth = maxHealth;

        healthText.GetComponent<Text>().text = maxHealth.ToString();
        // Counts are taken at the moment of the call, so objects spawned afterwards are not
        // included in the totals.
        maxEnemies = FindObjectsOfType<Enemy>().Count();
        maxCollectables = FindObjectsOfType<Collectable>().Count();

        // The guards avoid dereferencing a null from FindObjectOfType when the level has none of
        // that type.
        if (maxEnemies > 0)
            enemyMultiplier = FindObjectOfType<Enemy>().score;
        if (maxCollectables > 0)
            collectableMultiplier = FindObjectOfType<Collectable>().score;

        // Check if achievement was already found, and set achievement button to found if so.
        ScoreData savedDataForCurrentLevel = GameManager.saveData.scoreData.Where(x =>
            x.levelID == GameManager.saveData.level && x.worldID == GameManager.saveData.world).FirstOrDefault();

        // The achievement icon shows as earned only when the saved star count equals the level's
        // total achievement count.
        if (savedDataForCurrentLevel != null && savedDataForCurrentLevel.stars == level.achievements.Count)
            GameObject.Find("AchievementShow").GetComponent<Image>().sprite = achievementSucceeded;

        // Set the speed button to whatever it was last time.
        SetSpeed(GameManager.saveData.speed);

        // Set misc values.
        dropdownToggled = false;
        showHUD = true;

        // Prepare main menu button for test levels.
        mainMenuButton.GetComponent<Button>().onClick.RemoveAllListeners();
        // RemoveAllListeners clears only listeners added from script, so repeated calls do not
        // stack this scene load; a non-empty test level path sends the button back to the level
        // editor.
        if (GameManager.testLevelFullPath != string.Empty)
            mainMenuButton.GetComponent<Button>().onClick.AddListener(delegate {
                SceneManager.LoadScene("leveleditor");
            });
       
        // Moving a volume slider sets and applies that volume.
        sfxSlider.GetComponent<Slider>().onValueChanged.AddListener(value => { GameManager.saveData.sfxVol = value; Audio.SetVolume(); });
        musicSlider.GetComponent<Slider>().onValueChanged.AddListener(value => { GameManager.saveData.musicVol = value; Audio.SetVolume(); });

        // Allow HUD preview drawing.
        canDraw = true;        

        // Set current level/world text.
        ingameInfo.transform.FindChild("CurrentLevel_Text").GetComponent<Text>().text = "lvl " + GameManager.saveData.world + "-" + GameManager.saveData.level;

        // Show tutorial if tutorial never started.
        if (GameManager.saveData.world == 1 && GameManager.saveData.level == 1 && savedDataForCurrentLevel == null)
            StartCoroutine(ShowTutorialAfterSeconds());
    }

    /// <summary>
    /// Runs every frame: records whether the music track has wrapped and removes expired score
    /// floaters.
    /// </summary>
    void Update()
    {
        // The looping music has come round when its time is back at or below last frame's.
        timeIsRight = Audio.track1.time <= playTimer;
        playTimer = Audio.track1.time;

        // dBox manager: a score floater goes a short while after it was made.
        foreach (KeyValuePair<float, Text> dBox in dBoxes.Where(x => Time.time - x.Key >= 1f).ToList())
        {
            // The query is copied with ToList first, because removing from dBoxes while
            // enumerating it directly would throw.
            Destroy(dBox.Value.gameObject);
            dBoxes.Remove(dBox);
        }
    }

    /// <summary>
    /// Waiting for the end of the frame lets the HUD finish its first frame before the tutorial
    /// opens and pauses the game.
    /// </summary>
    private IEnumerator ShowTutorialAfterSeconds()
    {
        yield return new WaitForEndOfFrame();
        ShowTutorial(true);
    }

    /// <summary>
    /// With preview false, changes committed health, resizes the main bar and kills the player at
    /// zero or below; with preview true, changes only the preview value, its text, bar and colour.
    /// The health argument is a delta, not an absolute value.
    /// </summary>
    public void UpdateHealth(int health, bool preview)
    {
        if (!preview)
        {
            currentHealth += health;

            // The bar's right edge is placed at its left edge plus the fraction of full width;
            // with maxHealth 10, healthWidth 200 and currentHealth 7, the amount is 140.
            float amount = ((float)currentHealth / (float)maxHealth) * healthWidth;
            float newXRight = healthBarAmount.GetComponent<RectTransform>().offsetMin.x + amount;
            float oldYTop = healthBarAmount.GetComponent<RectTransform>().offsetMax.y;
            healthBarAmount.GetComponent<RectTransform>().offsetMax = new Vector2(newXRight, oldYTop);

            // Only committed health can kill; a preview at zero just shows it.
            if (currentHealth <= 0)
                player.Die(true);
        }
        else
        {
            previewHealth += health;

            healthText.GetComponent<Text>().text = previewHealth.ToString();

            float amountp = ((float)previewHealth / (float)maxHealth) * healthWidth;
            float newXRightp = healthBarAmountPreview.GetComponent<RectTransform>().offsetMin.x + amountp;
            float oldYTopp = healthBarAmountPreview.GetComponent<RectTransform>().offsetMax.y;
            healthBarAmountPreview.GetComponent<RectTransform>().offsetMax = new Vector2(newXRightp, oldYTopp);

            // Low threshold is 35% of max, rounded up: max 10 gives ceil(3.5) = 4. At
            // previewHealth 1 the lerp factor is 2/4 = 0.5, half way from red to white; at 4 it is
            // 5/4, which Color.Lerp clamps to white.
            int low = Mathf.CeilToInt(maxHealth * 0.35f);
            if (previewHealth <= low)
                healthBarAmountPreview.GetComponent<Image>().color = Color.Lerp(Color.red, Color.white, ((previewHealth + 1) / (float)low));
            else
                healthBarAmountPreview.GetComponent<Image>().color = Color.white;
        }
    }
    public void UpdateEnemies()
    {
    }
    public void UpdateCollectables()
    {
    }

    /// <summary>
    /// A zero score produces no floater at all.
    /// </summary>
    public void UpdateScore(int score, Vector3 position)
    {
        if (score == 0)
            return;

        // Create a score floater at the proper position.
        Text scoreText = Instantiate(scoreFloater).GetComponent<Text>();
        scoreText.transform.SetParent(this.transform);
        // Converts the world position through the level's camera into screen space, so the floater
        // appears over the object that scored.
        scoreText.gameObject.GetComponent<RectTransform>().position = level.GetComponent<Camera>().WorldToScreenPoint(position);

        // Make score text green or red, depending on whether it's positive or negtive.
        scoreText.text = score > 0 ? "+" + score.ToString() : score.ToString();
        scoreText.color = score > 0 ? Color.green : Color.red;

        // Let dBox manager know a dBox was made at this time.
        dBoxes.Add(new KeyValuePair<float, Text>(Time.time, scoreText));
    }

    #region BUTTONS
    /// <summary>
    /// Hands alreadypaused to StateController.Transition by ref, so the transition can update the
    /// flag.
    /// </summary>
    public void Play()
    {
        StateController.Transition(this, ref alreadypaused);
    }
    /// <summary>
    /// Reloading the level is followed by reapplying the saved speed so the speed button sprite
    /// matches it.
    /// </summary>
    public void Reset()
    {
        LevelController.Reload();
        SetSpeed(GameManager.saveData.speed);
    }
    /// <summary>
    /// Any speed below 1 advances the cycle 1.2 → 2.8 → 4 → 1.2; a saved speed outside those three
    /// restarts at 1.2. The sprite is found by reflection on the floored speed: 1.2 gives
    /// speedButton1Sprite, 2.8 gives speedButton2Sprite, 4 gives speedButton4Sprite.
    /// </summary>
    public void SetSpeed(float speed)
    {
        if (speed < 1f)         // Cycles to the next speed.
            speed = GameManager.saveData.speed == 1.2f ? 2.8f : GameManager.saveData.speed == 2.8f ? 4f : 1.2f;

        GameManager.saveData.speed = speed;
        speedButton.GetComponent<Image>().sprite = GetType().GetField("speedButton" + Mathf.FloorToInt(speed) + "Sprite").GetValue(this) as Sprite;
    }
    /// <summary>
    /// Toggles the pause menu from its current visibility.
    /// </summary>
    public void ShowPause()
    {
        ShowPause(!pauseMenu.activeSelf);
    }
    /// <summary>
    /// Shows or hides the pause menu, disables the other HUD buttons while it is open and dims the
    /// health and level info to half alpha. Hiding it also closes the tutorial and settings panels.
    /// </summary>
    public void ShowPause(bool show)
    {
        // If not already paused, toggle pause (if not already paused).
        if (!alreadypaused)
            StateController.TogglePaused();

        pauseMenu.SetActive(show);
        if (!show)
        {
            tutorial.SetActive(false);
            settings_Panel.SetActive(false);
        }

        // Turn on/off other buttons.
        resetButton.GetComponent<Button>().interactable = !show;
        speedButton.GetComponent<Button>().interactable = !show;
        achievemensShow.GetComponent<Button>().interactable = !show;
        tutorialShow.GetComponent<Button>().interactable = !show;

        // Fade vision.
        float alpha = show ? 0.5f : 1f;

        foreach (Image x in healthInfo.GetComponentsInChildren<Image>())
            x.color = new Color(x.color.r, x.color.g, x.color.b, alpha);
        foreach (Text x in healthInfo.GetComponentsInChildren<Text>())
            x.color = new Color(x.color.r, x.color.g, x.color.b, alpha);        

        Color rgb = currentLevelInfo.GetComponent<Text>().color;
        currentLevelInfo.GetComponent<Text>().color = new Color(rgb.r, rgb.g, rgb.b, alpha);

        // Pause/Unpause sounds.
        if (!alreadypaused && StateController.paused)
            Audio.PlaySound(GameManager.sfx_buttonclick);
    }

    public void ShowAchievements()
    {
        ShowAchievements(!achievementsPanel.activeSelf);
    }
    /// <summary>
    /// Mirrors ShowPause for the achievements panel, but disables the main menu button instead of
    /// the achievements button and plays no sound.
    /// </summary>
    public void ShowAchievements(bool show)
    {
        // If not already paused, toggle pause (if not already paused).
        if (!alreadypaused)
            StateController.TogglePaused();

        achievementsPanel.SetActive(show);

        // Turn on/off other buttons.
        resetButton.GetComponent<Button>().interactable = !show;
        speedButton.GetComponent<Button>().interactable = !show;        
        mainMenuButton.GetComponent<Button>().interactable = !show;
        tutorialShow.GetComponent<Button>().interactable = !show;

        // Fade vision.
        float alpha = show ? 0.5f : 1f;

        foreach (Image x in healthInfo.GetComponentsInChildren<Image>())
            x.color = new Color(x.color.r, x.color.g, x.color.b, alpha);
        foreach (Text x in healthInfo.GetComponentsInChildren<Text>())
            x.color = new Color(x.color.r, x.color.g, x.color.b, alpha);

        Color rgb = currentLevelInfo.GetComponent<Text>().color;
        currentLevelInfo.GetComponent<Text>().color = new Color(rgb.r, rgb.g, rgb.b, alpha);
    }
    /// <summary>
    /// Opening copies the saved volumes into the sliders; closing writes the save data to disk.
    /// </summary>
    public void ShowSettings(bool show)
    {
        settings_Panel.gameObject.SetActive(show);
        if (show)
        {
            // A change to Slider.value fires the onValueChanged listeners added in Initialize,
            // which store the same value and apply the volume.
            settings_Panel.transform.FindChild("Sfx Volume").FindChild("Slider").GetComponent<Slider>().value = GameManager.saveData.sfxVol;
            settings_Panel.transform.FindChild("Music Volume").FindChild("Slider").GetComponent<Slider>().value = GameManager.saveData.musicVol;
        }
        else Serializer.SerializeData();
    }
    public void ShowTutorial()
    {
        ShowTutorial(!tutorial.activeSelf);
    }
    /// <summary>
    /// Dims the HUD only when the pause menu is closed, so the pause menu's own dimming is left as
    /// it is. Showing the tutorial closes the pause menu and makes sure the game is paused; hiding
    /// it unpauses if paused, independent of alreadypaused.
    /// </summary>
    public void ShowTutorial(bool show)
    {
        if (!pauseMenu.activeSelf)
        {
            resetButton.GetComponent<Button>().interactable = !show;
            speedButton.GetComponent<Button>().interactable = !show;
            mainMenuButton.GetComponent<Button>().interactable = !show;
            achievemensShow.GetComponent<Button>().interactable = !show;         

            // Fade vision.
            float alpha = show ? 0.5f : 1f;

            foreach (Image x in healthInfo.GetComponentsInChildren<Image>())
                x.color = new Color(x.color.r, x.color.g, x.color.b, alpha);
            foreach (Text x in healthInfo.GetComponentsInChildren<Text>())
                x.color = new Color(x.color.r, x.color.g, x.color.b, alpha);

            Color rgb = currentLevelInfo.GetComponent<Text>().color;
            currentLevelInfo.GetComponent<Text>().color = new Color(rgb.r, rgb.g, rgb.b, alpha);
        }

        // Show paused UI, and actually pause if unpaused.
        if (show)  // Disable pause button.
        {            
            mainMenuButton.GetComponent<Button>().interactable = false;
            pauseMenu.SetActive(false);

            // The check keeps a second TogglePaused from unpausing a game that is already paused.
            if (!StateController.paused)
                StateController.TogglePaused();
        }
        else       // Enable pause button.
            if (StateController.paused)
            StateController.TogglePaused();

        tutorial.SetActive(show);
    }

    /// <summary>
    /// Saves before leaving the scene; fromMenu is cleared so LevelController knows level select
    /// was reached from a level.
    /// </summary>
    public void LevelSelect()
    {
        Serializer.SerializeData();
        LevelController.fromMenu = false;        
        SceneManager.LoadScene("levelselect");
    }
    public void MainMenu()
    {
        Serializer.SerializeData();
        SceneManager.LoadScene("mainmenu");
    }
    public void Quit()
    {
        GameManager.QuitGame();
    }

    public void RetryButton()
    {
        LevelController.Reload();
    }
    /// <summary>
    /// LevelController.Next runs first so the reloaded "level" scene opens the following level.
    /// </summary>
    public void NextButton()
    {
        LevelController.Next();        
        SceneManager.LoadScene("level");
    }
    #endregion

    public void FlashHealthBackground()
    {
        StartCoroutine(FlashImage(GameObject.Find("Health_Background_Sprite").GetComponent<Image>()));
    }
    /// <summary>
    /// Runs until stopped or the object is destroyed. The timer grows 3 per second; the sine is
    /// remapped to 0–1 and eased by 1 − cos(x·π/2), so the colour lingers near white and swings
    /// more quickly toward red.
    /// </summary>
    IEnumerator FlashImage(Image image)
    {
        float timer = 0;
        while (true)
        {
            timer += 3f *  Time.deltaTime;
            float sin = (Mathf.Sin(timer) + 1f) / 2f;
            // At x = 0.5 this gives 1 − cos(π/4) ≈ 0.29.
            sin = 1f - Mathf.Cos(sin * Mathf.PI * 0.5f);

            image.color = Color.Lerp(Color.white, Color.red, sin);
            yield return null;
        }
    }
    /// <summary>
    /// Every 0.33 seconds, while flash is true, alternates the main health bar between grey
    /// (191/255 per channel) and red; when flash is false it holds the bar at grey.
    /// </summary>
    public IEnumerator Flashbar()
    {
        while(true)
        {
            if(flash)
                healthBarAmount.GetComponent<Image>().color = (healthBarAmount.GetComponent<Image>().color == new Color(191 / 255f, 191 / 255f, 191 / 255f) ? Color.red : new Color(191 / 255f, 191 / 255f, 191 / 255f));
            else
                healthBarAmount.GetComponent<Image>().color = new Color(191 / 255f, 191 / 255f, 191 / 255f);
            yield return new WaitForSeconds(0.33f);
        }
    }

    /// <summary>
    /// Spawns a tutorial highlight as the first sibling using the mask material, sized and placed
    /// by the arguments, with a fully transparent colour. It also sets canDraw to false.
    /// </summary>
    public IEnumerator ShowHighlight(Vector2 position, float width, float height, bool localPosition, bool deleteOtherHighlights = true)
    {
        GL.Clear(true, true, Color.white, 1f);
        canDraw = false;

        GameObject highlight = Instantiate(GameManager.go_tutorialHighlight);
        highlight.transform.SetAsFirstSibling();
        highlight.GetComponent<Image>().material = GameManager.maskMaterial;

        if (!localPosition)
            highlight.transform.position = position;
        else
            highlight.transform.localPosition = position;

        highlight.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        highlight.transform.GetComponent<Image>().color = new Color(0, 0, 0, 0);

        StopCoroutine("ShowHighlight");
        yield return null;
    }

    #region SHARING
    /// <summary>
    /// Opens the Facebook SDK share dialog with the current world and level in the title.
    /// </summary>
    public void Share()
    {
        FB.ShareLink(new Uri("https://www.facebook.com/ExampleStudio/"), string.Format("I just beat level {0} in world {1}!", GameManager.saveData.level, GameManager.saveData.world),
            "Join Angry Fenriren and dig your way through tunnels while solving puzzles and evading angry enemies. Do you think you can make it to the end of the mine?", new Uri("http://game.example/images/screenshot_5.png"), null);
    }
    #endregion

    #region RATE MESSAGE
    public void RateNow()
    {
        GameManager.saveData.showedRateMessage = false;
        Application.OpenURL("market://details?id=com.example.minegame");
    }
    public void RateLater()
    {

    }
    public void NeverRate()
    {
        GameManager.saveData.showedRateMessage = false;
    }

    /// <summary>
    /// Closes the rate prompt, re-enables the main menu button and continues to the end score popup
    /// with the level's achievements.
    /// </summary>
    public void HideRate()
    {
        rateMessage.SetActive(false);
        level.gui.mainMenuButton.GetComponent<Button>().interactable = true;
        level.gui.endScore_Panel.GetComponent<EndScorePopup>().Show(level.achievements);
    }
    #endregion
}
