/*
 * Shows queued text scenes one character at a time on the immediate-mode GUI, along with timed
 * system and bottom messages, a fade overlay and an exit prompt. FixedUpdate drives UpdateStep,
 * which works on scenes[currentScene] (set to 0 in Start). UpdateStep starts that scene and reads
 * its buffer through two-character '*' commands that pause, change speed, switch layout or wait
 * for input. It lets the JUMP input skip ahead, and on finishing runs the scene's actions and
 * removes it, so the next scene moves to the same index. The continueAfter coroutine resumes
 * reading after pauses and waits. OnGUI draws whatever UpdateStep has left in text, using the
 * shared skin, whose font and colour are switched per speaker and restored from values kept in
 * Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class TextFileReader : MonoBehaviour {

    #region Fields	
    /// <summary>
    /// Inspector-set assets and tuning shared by the reader and its GUI; the skin's font and text
    /// colour are overwritten at run time whenever a speaker or scene style is applied.
    /// </summary>
    [System.Serializable]
    public class FileReaderSettings
    {
        public Texture2D A_Button;
        public Texture2D A_Button_Pressed;
        public Texture2D Space_Button;
        public Texture2D Space_Button_Pressed;
        public Texture2D ControlSchemeJoystick;
        public Texture2D ControlSchemeKeyboard;
        public Texture2D ExitGame;
        public Font TextFont;
        public GameObject camera;
        public Color TextColor = Color.black;
        /// <summary>
        /// Animation frames cycled by updateLoader and drawn while loaderVisible is set; the '*~'
        /// command toggles that flag.
        /// </summary>
        public Texture2D[] Loader = new Texture2D[0];
        /// <summary>
        /// Number of UpdateStep calls per loader frame; it is the divisor of a modulus in
        /// updateLoader, so it must not be zero.
        /// </summary>
        public int loaderDelay = 2;
        public float loaderWidthScale = 1;
        public float loaderHeightScale = 1;

        /// <summary>
        /// Divides the screen height to give the font size; at 1080 pixels high and 1920 wide, 20
        /// gives 54.
        /// </summary>
        public int FontSizeFactor = 20;

        public GUISkin mySkin;

        /// <summary>
        /// Speeds feed textCounter as speed times deltaTime, and one character is shown each time
        /// the counter reaches 1, so they are roughly characters per second, capped at one per
        /// fixed step.
        /// </summary>
        public float slowTextSpeed = 20;
        public float verySlowTextSpeed = 5;
        public float normalTextSpeed = 70;
        public float fastTextSpeed = 100;

        public float desiredBackGroundValue;
        public bool showShadow = true;
        public Color shadow = Color.black;
        [Range(0,13)]
        public int shadowStrength = 10;
        public float shadowStepLength = 0.3f;

        /// <summary>
        /// Cap on ManagesGame.lastTextLog; older characters are cut from the front once it is
        /// exceeded.
        /// </summary>
        public int maximumLogLength = 10000;

        public SpeakerSettings[] speakers;
        /// <summary>
        /// When set, reading forces textCounter to 1 every step and ignores pauses, speed changes
        /// and waits, so one character or command is consumed per step, and the linger after the
        /// text ends is cut to nothing.
        /// </summary>
        public bool skipPart = false;
    }
    [System.Serializable]
    public class SpeakerSettings
    {
        /// <summary>
        /// Matched against a scene's speaker by useSpeakerSettings and the getSpeaker lookups; the
        /// first matching entry wins.
        /// </summary>
        public Speakers speaker;
        public Font CustomFont;
        public Color CustomColor;
    }
    public FileReaderSettings settings;
    /// <summary>
    /// Queue of scenes to show; a finished scene is removed so the following one takes its index.
    /// </summary>
    public List<TextScene> scenes;
    public bool exitPrompt;

    /// <summary>
    /// Characters revealed so far, drawn by OnGUI; the '*!' command clears it to start a new page.
    /// </summary>
    private string text = string.Empty;
    /// <summary>
    /// Full scene text including the '*' commands; it is emptied once every character has been
    /// read.
    /// </summary>
    private string textBuffer = string.Empty;
    /// <summary>
    /// Grows with text speed until a character or command is due; after the buffer empties it
    /// counts down as the linger timer.
    /// </summary>
    private float textCounter = 0;
    /// <summary>
    /// Linger limit for finished text: the counter falls by 1 per second from 0, so -20 keeps the
    /// last page on screen for about 20 seconds.
    /// </summary>
    private float textExistanceTime = -20;
    /// <summary>
    /// Index in textBuffer of the next character or command to handle; commands advance it by two.
    /// </summary>
    private int textPointer = 0;
	
	private float currentTextSpeed;
	public TextAnchor currentAlignment;
	
	private Font originalFont;
	private Color originalColor;
    /// <summary>
    /// Font size used for drawing; OnGUI lowers it by 1 when text is too wide, and '*!' raises it
    /// back to originalFontSize.
    /// </summary>
    private int defaultFontSize;
    private int biggerFontSize;
    /// <summary>
    /// Screen-based size recomputed by calcBestFontSize every step, the ceiling that '*!' restores
    /// defaultFontSize to.
    /// </summary>
    private int originalFontSize;

    /// <summary>
    /// Seconds during which skipping and continuing with JUMP are ignored; it counts down each step
    /// and is set to 1 whenever no scene is queued.
    /// </summary>
    public float skipablePause;

    private bool waitUntilContinue;
    private bool finishedReading;

    private int loaderPointer;
    [HideInInspector]
    public bool loaderVisible;
    private int loaderCounter;

    public bool fadeBackground = false;

    /// <summary>
    /// Index of the scene being read; Start sets it to 0, and removing finished scenes keeps later
    /// scenes arriving at that index.
    /// </summary>
    public int currentScene = 0;
    public bool showCameraSpeed;

    /// <summary>
    /// Holds the scene's autoRead value from when it started, so it can be put back when the scene
    /// finishes.
    /// </summary>
    private TextScene originalSceneSettings;

    /// <summary>
    /// Seconds JUMP has been held during a scene, capped near 2; more than 1 lets a held button
    /// skip through pages and waits.
    /// </summary>
    public float acceptButtonHoldingTime;

    [HideInInspector]
    public float systemMessageUptime;
    [HideInInspector]
    public float bottomMessageUptime;

    /// <summary>
    /// Cool-down of 0.5 s after the exit prompt opens or closes.
    /// </summary>
    private float exitPromptPause;
    private bool continueReading = true;
    /// <summary>
    /// Change of blackScreenValue per fade call; at one call per step, 100 steps cover a full fade.
    /// </summary>
    private float fadingSpeed = 0.01f;
    public string systemMessage = "This is a test message.";
    public string bottomMessage = "This is a test message.";
    #endregion
    // Use this for initialization
    void Start() {
        // Unless forced from the inspector, the overlay starts at the game manager's stored value;
        // the text font and colour are then kept as the reader's own style, which finished scenes
        // and resetSceneTextStyle restore.
        if(!forceBlackScreenValue)blackScreenValue = SingletonObject<ManagesGame>.getInstance().blackScreenValue;
        originalColor = settings.TextColor;
        originalFont = settings.TextFont;
        currentScene = 0;

        settings.mySkin.textArea.normal.textColor = settings.TextColor;
        settings.mySkin.font = settings.TextFont;
        currentTextSpeed = settings.normalTextSpeed;
        // Large screens use height / factor and smaller ones height / (factor + factor/3) in
        // integer division; at 720 high and factor 20 that is 720 / 26 = 27 for normal text and
        // 720 / 20 = 36 for the bigger size.
        if (Screen.height > 900 && Screen.width > 900)
        {
            defaultFontSize = Screen.height / settings.FontSizeFactor;
            biggerFontSize = Screen.height / (settings.FontSizeFactor / 2);
        }
        else
        {
            defaultFontSize = Screen.height / (settings.FontSizeFactor + settings.FontSizeFactor/3);
            biggerFontSize = Screen.height / (settings.FontSizeFactor);
        }
        originalFontSize = defaultFontSize;
    }
    /// <summary>
    /// Recomputes only originalFontSize with the same rule as Start, so a changed resolution moves
    /// the size that '*!' restores.
    /// </summary>
    void calcBestFontSize()
    {
        if (Screen.height > 900 && Screen.width > 900)
        {
            originalFontSize = Screen.height / settings.FontSizeFactor;
        }
        else
        {
            originalFontSize = Screen.height / (settings.FontSizeFactor + settings.FontSizeFactor / 3);
        }

    }

    // repeating
    void UpdateStep() {

        // Runs first so the restore size follows the current screen before any '*!' command is
        // read this step.
        calcBestFontSize();
        // While the prompt shows, JUMP quits and EXIT or B_BUTTON closes it; exitPromptPause keeps
        // the press that opened or closed it from acting again at once.
        if (exitPromptPause > 0) {
            exitPromptPause -= Time.deltaTime;
            if (exitPromptPause < 0) exitPromptPause = 0;
        } else if (exitPrompt) {
            if (SingletonObject<ManagesInput>.getInstance().getInput(InputCases.JUMP) > 0) {
                Application.Quit();
            } else if (SingletonObject<ManagesInput>.getInstance().getInput(InputCases.EXIT) > 0 || SingletonObject<ManagesInput>.getInstance().getInput(InputCases.B_BUTTON) > 0) {
                exitPrompt = false;
                exitPromptPause = 0.5f;
            }
        }
        // EXIT opens the prompt only when no cool-down is running; the game menu opens with it
        // only if the player is alive, free to move and use abilities, no scene is queued and the
        // menu is closed.
        if (!exitPrompt && exitPromptPause == 0 && SingletonObject<ManagesInput>.getInstance().getInput(InputCases.EXIT) > 0) {
            exitPrompt = true;
            exitPromptPause = 0.5f;
            if (!SingletonObject<ManagesPlayer>.getInstance().playerAliveStatus.hasDied() && SingletonObject<ManagesPlayer>.getInstance().playerValues.canUseAbilities && SingletonObject<ManagesPlayer>.getInstance().playerValues.canMove && scenes.Count == 0 && !SingletonObject<ManagesGame>.getInstance().menuIsOpen)
            {
                SingletonObject<ManagesGame>.getInstance().activateMenu();
            }
        }

        // Each message is cleared on the first step after its uptime has run out, and the uptime
        // is clamped so it never stays negative.
        if (bottomMessageUptime > 0)
            bottomMessageUptime -= 1 * Time.deltaTime;
        else
            bottomMessage = string.Empty;
        if (bottomMessageUptime < 0) bottomMessageUptime = 0;
        if (systemMessageUptime > 0)
            systemMessageUptime -= 1 * Time.deltaTime;
        else
            systemMessage = string.Empty;
        if (systemMessageUptime < 0) systemMessageUptime = 0;

        // With the menu open, scenes and fading stay frozen, but message timers and the exit
        // prompt still run above.
        if (SingletonObject<ManagesGame>.getInstance().menuIsOpen) return;
        // With no scene queued, skipablePause is held at 1 in the branch after this block, so a
        // new scene ignores JUMP for its first second.
        if (scenes.Count > 0)
        {
            SingletonObject<ManagesGame>.getInstance().textSceneIsActive = true;
            // A skipped scene is marked finished at once and goes through the finishing block
            // below in this same step.
            if (scenes[currentScene].skip)
            {
                scenes[currentScene].sceneFinished = true;
            }
            // autoRead is cleared here so this setup runs once per scene; its old value is kept in
            // originalSceneSettings for restoring at the end.
            if (scenes[currentScene].autoRead)
            {
                originalSceneSettings = new TextScene();
                originalSceneSettings.autoRead = scenes[currentScene].autoRead;
                scenes[currentScene].reading = true;
                scenes[currentScene].autoRead = false;
                currentTextSpeed = settings.normalTextSpeed;
                // Inline text wins; an empty or null text falls back to the text of inputFile.
                if (scenes[currentScene].text != null && scenes[currentScene].text != string.Empty)
                    textBuffer = scenes[currentScene].text;
                else
                    textBuffer = scenes[currentScene].inputFile.ToString();
                if (scenes[currentScene].restrictsMovement && SingletonObject<ManagesPlayer>.getInstance().playerValues.canMove)
                    SingletonObject<ManagesPlayer>.getInstance().canMove(false);

                if (scenes[currentScene].activateShadow)
                    settings.showShadow = true;
                if (scenes[currentScene].deactivateShadow)
                    settings.showShadow = false;

                if (scenes[currentScene].changeCameraTarget != null)
                {
                    SingletonObject<ManagesCamera>.getInstance().look.target = scenes[currentScene].changeCameraTarget;
                }
                if (scenes[currentScene].transforms)
                {
                    SingletonObject<ManagesPlayer>.getInstance().playerMeshRenderer.enabled = false;
                    SingletonObject<ManagesPlayer>.getInstance().hair.forceNoHair = true;
                    SingletonObject<ManagesGame>.getInstance().utilityFunctions.particleEmission(SingletonObject<ManagesPlayer>.getInstance().playerReadingParticleSystem, true);
                }
                if (scenes[currentScene].speaker != Speakers.NONE)
                {
                    useSpeakerSettings(scenes[currentScene].speaker);
                }
                if (scenes[currentScene].TextFont != null)
                {
                    settings.TextFont = scenes[currentScene].TextFont;
                    settings.mySkin.font = settings.TextFont;
                }
                // A fully transparent black colour means the scene sets no colour of its own, just
                // as a null font means no font of its own.
                if (scenes[currentScene].TextColor != new Color(0, 0, 0, 0))
                {
                    settings.TextColor = scenes[currentScene].TextColor;
                    settings.mySkin.textArea.normal.textColor = settings.TextColor;
                }
                if (scenes[currentScene].restrictsAbilities && SingletonObject<ManagesPlayer>.getInstance().playerValues.canUseAbilities)
                    SingletonObject<ManagesPlayer>.getInstance().canUseAbilities(false);

                SingletonObject<ManagesGame>.getInstance().cameraSettings.lockFirstPerson(true);
            }
            // The pause is snapped to exactly 0 once used up, since the skip and continue checks
            // compare it with 0.
            if(skipablePause > 0)
                skipablePause -= 1 * Time.deltaTime;
            else
                skipablePause = 0;

            // Held time stops growing once it passes 2, which is enough to exceed the 1-second
            // threshold used for held skipping.
            if (SingletonObject<ManagesInput>.getInstance().getInput(InputCases.JUMP) > 0)
            {
                if (acceptButtonHoldingTime < 2)
                    acceptButtonHoldingTime += Time.deltaTime;
            }
            else
            {
                // On releasing JUMP while the player is held, Input.ResetInputAxes zeroes the
                // input axes, so the press does not carry over into gameplay.
                if (!(acceptButtonHoldingTime == 0) && !SingletonObject<ManagesPlayer>.getInstance().playerValues.canMove)
                    Input.ResetInputAxes();
                acceptButtonHoldingTime = 0;
            }
            // fading
            if (!fadeBackground)
            {
                // skipping
                if ((blackScreenValue == 0) || (blackScreenValue == 1))
                {
                    if (skipablePause == 0)
                    {
                        // Skipping works only while the scene holds the player, that is when
                        // movement or abilities are switched off.
                        if (!SingletonObject<ManagesPlayer>.getInstance().playerValues.canMove || !SingletonObject<ManagesPlayer>.getInstance().playerValues.canUseAbilities)
                        {
                            if (!continueAfterActive)
                            {                                           
                                // During a wait for input, only a hold longer than one second
                                // skips; a single tap is handled by the continue check further
                                // down.
                                if ((!scenes[currentScene].waitUntilContinue) || acceptButtonHoldingTime > 1)
                                {
                                    if (SingletonObject<ManagesInput>.getInstance().getInput(InputCases.JUMP) > 0 && !scenes[currentScene].notSkippable)
                                    {
                                        // Reveals the rest of the current page at once: plain
                                        // characters are appended and logged until the next
                                        // stopping command.
                                        for (int i = textPointer; i < textBuffer.Length; i++)
                                        {
                                            if (textBuffer[i] == '*')
                                            {
                                                // These commands stop the skip, because they wait,
                                                // fade, clear, realign, end the scene, toggle the
                                                // loader or change the overlay.
                                                if (textBuffer[i + 1] == '=' || textBuffer[i + 1] == '/' || textBuffer[i + 1] == '!' || textBuffer[i + 1] == '{' || textBuffer[i + 1] == '}' || textBuffer[i + 1] == '~' || textBuffer[i + 1] == '2')
                                                {
                                                    // A stopping command ahead of the pointer ends the
                                                    // skip there, so reading resumes on that command 0.1
                                                    // s later through continueAfter.
                                                    if (i != textPointer)
                                                    {
                                                        textPointer = i;
                                                        i = textBuffer.Length;
                                                        scenes[currentScene].reading = false;
                                                        continueAfterActive = true;
                                                        // A held button keeps any coroutine already running,
                                                        // while a tap restarts the coroutines and adds a 0.4
                                                        // s pause, so one press skips only one page.
                                                        if (acceptButtonHoldingTime > 1)
                                                            StartCoroutine("continueAfter", 0.1f);
                                                        else
                                                        {
                                                            StopAllCoroutines();
                                                            StartCoroutine("continueAfter", 0.1f);
                                                            skipablePause = 0.4f;
                                                        }
                                                    }
                                                    else if (textBuffer[i] == '*' && textBuffer[i + 1] == '=')
                                                    {
                                                        // A wait command at the pointer is passed over,
                                                        // together with the increment made by the loop, so
                                                        // one skip goes on past it; any other stopping
                                                        // command at the pointer ends the scan.
                                                        i++;
                                                    }
                                                    else
                                                        i = textBuffer.Length;


                                                    continue;
                                                }

                                            }
                                            // Other commands, such as pauses and speed changes,
                                            // are skipped as two characters and not shown.
                                            if (textBuffer[i] == '*')
                                            {
                                                i++;
                                            }
                                            else
                                            {
                                                text += textBuffer[i];
                                                addToTextLog(textBuffer[i]);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // If continueAfterActive stays set for more than 2 seconds during a wait, it is
            // cleared, so JUMP can start a continue again.
            if (scenes[currentScene].waitUntilContinue && continueAfterActive)
            {
                continueAfterDelay += 1 * Time.deltaTime;
                if (continueAfterDelay > 2)
                {
                    continueAfterActive = false;
                    continueAfterDelay = 0;
                }
            }
            // Pressing JUMP during a wait schedules continueAfter in 0.5 s, which sets reading
            // again; continueAfterActive blocks a second start in the meantime.
            if (skipablePause == 0 && scenes[currentScene].waitUntilContinue && !continueAfterActive && SingletonObject<ManagesInput>.getInstance().getInput(InputCases.JUMP) > 0)
            {
                continueAfterActive = true;
                StartCoroutine("continueAfter", 0.5f);
            }

            #region pause command
            if (scenes[currentScene].reading)
            {
                // The wait flag is cleared whenever reading runs, so only a new '*=' command can
                // set it again.
                scenes[currentScene].waitUntilContinue = false;
                if (textBuffer != string.Empty && !scenes[currentScene].sceneFinished)
                {
                    // Once the whole buffer has been shown, it is emptied and nothing more is read
                    // from it. The linger countdown below then runs on the same textCounter.
                    if (textPointer == textBuffer.Length)
                    {
                        textBuffer = string.Empty;
                        textCounter = 0;
                    }
                    // The transform effect is applied again each reading step, so something
                    // switching the player mesh back on mid-scene is undone.
                    if (scenes[currentScene].transforms)
                    {
                        SingletonObject<ManagesPlayer>.getInstance().playerMeshRenderer.enabled = false;
                        SingletonObject<ManagesPlayer>.getInstance().hair.forceNoHair = true;
                        SingletonObject<ManagesGame>.getInstance().utilityFunctions.particleEmission(SingletonObject<ManagesPlayer>.getInstance().playerReadingParticleSystem, true);
                    }
                    // With the default fixed step of 0.02 s, normal speed 70 adds 1.4, so a
                    // character is due every step; slow speed 20 adds 0.4, so one is due every
                    // third step.
                    textCounter += currentTextSpeed * Time.deltaTime;
                    if (settings.skipPart)
                    {
                        textCounter = 1;
                    }
                    // Commands leave the counter as it is, so a run of commands is handled one per
                    // step without waiting; only a plain character resets it to 0.
                    if (textCounter >= 1 && textBuffer != string.Empty)
                    {

                        // The three pause commands stop reading for 1 s, 0.5 s or 0.2 s, and
                        // continueAfter sets reading again; a '*' must be followed by its command
                        // character.
                        if (textBuffer[textPointer] == '*' && textBuffer[textPointer + 1] == '1')
                        {
                            if (!settings.skipPart)
                            {
                                scenes[currentScene].reading = false;
                                StartCoroutine(continueAfter(1));
                            }
                            textPointer += 2;
                        }
                        else if (textBuffer[textPointer] == '*' && textBuffer[textPointer + 1] == '0')
                        {
                            if (!settings.skipPart)
                            {
                                scenes[currentScene].reading = false;
                                StartCoroutine(continueAfter(0.5f));
                            }
                            textPointer += 2;
                        }
                        else if (textBuffer[textPointer] == '*' && textBuffer[textPointer + 1] == '°')
                        {
                            if (!settings.skipPart)
                            {
                                scenes[currentScene].reading = false;
                                StartCoroutine(continueAfter(0.2f));
                            }
                            textPointer += 2;
                        }
                        else if (textBuffer[textPointer] == '*' && textBuffer[textPointer + 1] == '~')
                        {
                            // Each '*~' toggles the loader animation shown under the text.
                            if (loaderVisible)
                                loaderVisible = false;
                            else
                                loaderVisible = true;

                            textPointer += 2;
                        }
                        else if (textBuffer[textPointer] == '*' && textBuffer[textPointer + 1] == '$')
                        {
                            // Speed commands keep their effect until another one, and the next
                            // scene starts again at normal speed.
                            if (!settings.skipPart)
                                currentTextSpeed = settings.slowTextSpeed;
                            textPointer += 2;
                        }
                        else if (textBuffer[textPointer] == '*' && textBuffer[textPointer + 1] == '§')
                        {
                            if (!settings.skipPart)
                                currentTextSpeed = settings.verySlowTextSpeed;
                            textPointer += 2;
                        }
                        else if (textBuffer[textPointer] == '*' && textBuffer[textPointer + 1] == '%')
                        {
                            if (!settings.skipPart)
                                currentTextSpeed = settings.normalTextSpeed;
                            textPointer += 2;
                        }
                        else if (textBuffer[textPointer] == '*' && textBuffer[textPointer + 1] == '?')
                        {
                            if (!settings.skipPart)
                                currentTextSpeed = settings.fastTextSpeed;
                            textPointer += 2;
                        }
                        // reset font size
                        else if (textBuffer[textPointer] == '*' && textBuffer[textPointer + 1] == '!')
                        {
                            // Starts a new page: the shown text is cleared, and a font shrunk by
                            // OnGUI is raised back to the screen-based size.
                            if (defaultFontSize < originalFontSize)
                            {
                                defaultFontSize = originalFontSize;
                            }

                            text = string.Empty;
                            textPointer += 2;
                        }
                        // alignment
                        else if (textBuffer[textPointer] == '*' && textBuffer[textPointer + 1] == '{')
                        {
                            // Switches the text anchor between upper centre and upper left, and
                            // from any other anchor to upper centre.
                            currentAlignment = currentAlignment == TextAnchor.UpperCenter ? TextAnchor.UpperLeft : TextAnchor.UpperCenter;
                            textPointer += 2;
                        }
                        else if (textBuffer[textPointer] == '*' && textBuffer[textPointer + 1] == '/')
                        {
                            // Requests a fade; fade() picks the direction from the current overlay
                            // value.
                            fadeBackground = true;
                            textPointer += 2;
                        }
                        else if (textBuffer[textPointer] == '*' && textBuffer[textPointer + 1] == '2')
                        {
                            // Sets the overlay fully opaque at once, without fading.
                            blackScreenValue = 1;
                            textPointer += 2;
                        }
                        // wait until user input
                        else if (textBuffer[textPointer] == '*' && textBuffer[textPointer + 1] == '=')
                        {
                            // Stops reading until JUMP is pressed; the continue button is drawn
                            // while waitUntilContinue is set.
                            if (!settings.skipPart)
                            {
                                scenes[currentScene].waitUntilContinue = true;
                                scenes[currentScene].reading = false;
                            }
                            textPointer += 2;
                        }
                        // end scene
                        else if (textBuffer[textPointer] == '*' && textBuffer[textPointer + 1] == '}')
                        {
                            // The pointer is not moved; the finishing block resets it, and the
                            // sceneFinished check above stops any further reading first.
                            scenes[currentScene].sceneFinished = true;
                        }
                        else
                        {
                            // Plain characters go to the screen and the log, and resetting the
                            // counter makes the next one wait a full speed interval.
                            text += textBuffer[textPointer];
                            addToTextLog(textBuffer[textPointer]);
                            textPointer++;
                            textCounter = 0;
                        }
                    }
                }
                // Once the buffer is used up, the text stays until the counter falls below
                // textExistanceTime and is then cleared.
                if (textBuffer == string.Empty && text != string.Empty)
                {
                    textCounter -= 1 * Time.deltaTime;
                    if (settings.skipPart)
                    {
                        textCounter = 0;
                    }
                    if (textCounter < textExistanceTime)
                    {
                        text = string.Empty;
                        textCounter = 0;
                        textPointer = 0;
                    }
                }
            }
            #endregion
            // The loader frame advances on every step a scene is queued, visible or not.
            updateLoader();
            #region scene finished
            // what happens after a scene is complete
            if (scenes[currentScene].sceneFinished)
            {
                text = string.Empty;
                addToTextLog("\n");
                // Movement is given back only if the next queued scene does not restrict it too,
                // so the player is not freed for a moment between two restricting scenes.
                if (scenes.Count == 1 || ((scenes.Count > 1) && !scenes[currentScene + 1].restrictsMovement))
                {
                    if (scenes[currentScene].restrictsMovement)
                    {
                        SingletonObject<ManagesPlayer>.getInstance().canMove(true);
                    }
                }
                // Scene and speaker styles are undone by putting back the font and colour kept in
                // Start.
                if (settings.TextFont != originalFont)
                {
                    settings.TextFont = originalFont;
                    settings.mySkin.font = settings.TextFont;
                }
                if (settings.TextColor != originalColor)
                {
                    settings.TextColor = originalColor;
                    settings.mySkin.textArea.normal.textColor = settings.TextColor;
                }
                // Abilities and the transform effect follow the same rule as movement: they are
                // restored only when the next scene does not take them again.
                if (scenes.Count == 1 || ((scenes.Count > 1) && !scenes[currentScene + 1].restrictsAbilities))
                {
                    if (scenes[currentScene].restrictsAbilities)
                    {
                        SingletonObject<ManagesPlayer>.getInstance().canUseAbilities(true);
                    }
                }
                if (scenes.Count == 1 || ((scenes.Count > 1) && !scenes[currentScene + 1].transforms))
                {
                    if (scenes[currentScene].transforms)
                    {
                        SingletonObject<ManagesPlayer>.getInstance().playerMeshRenderer.enabled = true;
                        SingletonObject<ManagesPlayer>.getInstance().hair.forceNoHair = false;
                        SingletonObject<ManagesGame>.getInstance().utilityFunctions.particleEmission(SingletonObject<ManagesPlayer>.getInstance().playerReadingParticleSystem, false);
                    }
                }
                // The active flag is cleared only when the last queued scene finishes.
                if (scenes.Count == 1)
                {
                    SingletonObject<ManagesGame>.getInstance().textSceneIsActive = false;
                }
                // Each action set on the scene runs once, in this fixed order, when the scene
                // finishes.
                if (scenes[currentScene].activateObjectOnFinished)
                {
                    scenes[currentScene].activateObjectOnFinished.run();
                }
                if (scenes[currentScene].leaveTriggerOnFinished)
                {
                    scenes[currentScene].leaveTriggerOnFinished.run();
                }
                if (scenes[currentScene].playSoundOnFinished)
                {
                    scenes[currentScene].playSoundOnFinished.run();
                }
                if (scenes[currentScene].playMusicOnFinished)
                {
                    scenes[currentScene].playMusicOnFinished.run();
                }
                if (scenes[currentScene].changeSwitch)
                {
                    scenes[currentScene].changeSwitch.run();
                }
                if (scenes[currentScene].emitParticles)
                {
                    scenes[currentScene].emitParticles.run();
                }
                if (scenes[currentScene].increaseTriggerValue)
                {
                    scenes[currentScene].increaseTriggerValue.run();
                }
                if (scenes[currentScene].memoryPieceFound)
                {
                    scenes[currentScene].memoryPieceFound.run();
                }
                if (scenes[currentScene].addListEntry)
                {
                    scenes[currentScene].addListEntry.run();
                }
                if (scenes[currentScene].updateObjective)
                {
                    scenes[currentScene].updateObjective.run();
                }
                // The first-person lock set at scene start is always released; unlocking first
                // person is a separate, optional step.
                SingletonObject<ManagesGame>.getInstance().cameraSettings.lockFirstPerson(false);
                if (scenes[currentScene].unlockFirstPerson)
                {
                    SingletonObject<ManagesGame>.getInstance().cameraSettings.unlockFirstPerson();
                }

                // The scene's flags are reset before removal, and autoRead gets its saved value
                // back, so the same scene object can be queued again.
                textPointer = 0;
                textCounter = 0;
                scenes[currentScene].reading = false;
                scenes[currentScene].sceneFinished = false;
                scenes[currentScene].autoRead = originalSceneSettings.autoRead;
                scenes.Remove(scenes[currentScene]);
            }
            #endregion
        }
        else
            skipablePause = 1;
        // Runs every step unless the menu is open, so fades continue while no scene is queued.
        fade();
    }
    /// <summary>
    /// Keeps only the newest characters: with a limit of 10000 and a log of 10003, Remove(0, 3)
    /// drops the three oldest.
    /// </summary>
    public void addToTextLog(char character)
    {
        SingletonObject<ManagesGame>.getInstance().lastTextLog += character;
        if (SingletonObject<ManagesGame>.getInstance().lastTextLog.Length > settings.maximumLogLength)
        {
            SingletonObject<ManagesGame>.getInstance().lastTextLog = SingletonObject<ManagesGame>.getInstance().lastTextLog.Remove(0, SingletonObject<ManagesGame>.getInstance().lastTextLog.Length - settings.maximumLogLength);
        }
    }
    /// <summary>
    /// Same trimming as the char overload; a long string can cut the log back to exactly the limit
    /// in one call.
    /// </summary>
    public void addToTextLog(string characters)
    {

        SingletonObject<ManagesGame>.getInstance().lastTextLog += characters;
        if (SingletonObject<ManagesGame>.getInstance().lastTextLog.Length > settings.maximumLogLength)
        {
            SingletonObject<ManagesGame>.getInstance().lastTextLog = SingletonObject<ManagesGame>.getInstance().lastTextLog.Remove(0, SingletonObject<ManagesGame>.getInstance().lastTextLog.Length - settings.maximumLogLength);
        }
    }
    /// <summary>
    /// Waits one second before loading the scene named "settings_start".
    /// </summary>
    IEnumerator loadMainMenu()
    {
        yield return new WaitForSeconds(1);
        SceneManager.LoadScene("settings_start");

    }
    /// <summary>
    /// All reading, timers and fading advance on the physics step, so Time.deltaTime inside is the
    /// fixed timestep.
    /// </summary>
    void FixedUpdate()
    {
        UpdateStep();
    }
    /// <summary>
    /// Set while a continueAfter started by skipping or continuing is pending; it blocks further
    /// skips and continues until cleared.
    /// </summary>
    public bool continueAfterActive;
    public float continueAfterDelay;
    /// <summary>
    /// Resumes reading after the delay only if a scene still sits at currentScene, because the
    /// scene may have finished and been removed during the wait.
    /// </summary>
    IEnumerator continueAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        if (scenes.Count > currentScene)
        {
            scenes[currentScene].reading = true;
            if (continueAfterActive)
            {
                continueAfterActive = false;
                continueAfterDelay = 0;
            }
        }
    }
    /// <summary>
    /// Direction flags set by fade(); each stays on until its end value is reached.
    /// </summary>
    public bool fadeToWhite;
    public bool fadeToBlack;
    /// <summary>
    /// A fade request turns a clear overlay (0) to black and a black one (1) to clear, and an
    /// overlay in between gets no new direction. At 0.01 per call a fade takes 100 steps, and the
    /// final value is also written to the game manager.
    /// </summary>
    public void fade()
    {
        if (fadeBackground)
        {
            if (blackScreenValue == 0)
            {
                fadeToBlack = true;
            }
            if (blackScreenValue == 1)
            {
                fadeToWhite = true;
            }
            fadeBackground = false;
        }
        if (fadeToBlack)
        {
            // Float steps can overshoot 1; the next call clamps the value and ends the fade.
            if (blackScreenValue < 1)
            {
                blackScreenValue += fadingSpeed;
            }
            else if (blackScreenValue >= 1)
            {
                blackScreenValue = 1;
                SingletonObject<ManagesGame>.getInstance().blackScreenValue = 1;
                fadeToBlack = false;
            }

        }
        if (fadeToWhite)
        {
            if (blackScreenValue > 0)
            {
                blackScreenValue -= fadingSpeed;
            }
            else if (blackScreenValue <= 0)
            {
                blackScreenValue = 0;
                SingletonObject<ManagesGame>.getInstance().blackScreenValue = 0;

                fadeToWhite = false;
            }

        }

    }
    public Texture2D blackPixel;
    /// <summary>
    /// Draws the overlay across the whole screen in blackPixelColor, with blackScreenValue as the
    /// alpha; nothing is drawn without a texture.
    /// </summary>
    void drawBlackScreen()
    {
        if (!blackPixel)
            return;
        Color originalGuiColor = GUI.color;
        GUI.depth = 1;
        GUI.color = new Color(blackPixelColor.r, blackPixelColor.g, blackPixelColor.b, blackScreenValue);
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackPixel, ScaleMode.StretchToFill, true, 0);
        GUI.color = originalGuiColor;
    }
    public Color blackPixelColor;
    /// <summary>
    /// Overlay alpha from 0 (clear) to 1 (opaque); skipping only works at those two values.
    /// </summary>
    public float blackScreenValue;
    /// <summary>
    /// When set, Start keeps the inspector value in place of the game manager's.
    /// </summary>
    public bool forceBlackScreenValue;

    /// <summary>
    /// Sets the first matching speaker's font and colour; the scene's end restores the reader's
    /// own. A speaker with no entry leaves the style unchanged.
    /// </summary>
    void useSpeakerSettings(Speakers speaker)
    {
        for (int i = 0; i < settings.speakers.Length; i++)
        {
            if (settings.speakers[i].speaker == speaker)
            {
                SpeakerSettings Speaker = settings.speakers[i];
                settings.TextFont = Speaker.CustomFont;
                settings.mySkin.font = settings.TextFont;
                settings.TextColor = Speaker.CustomColor;
                settings.mySkin.textArea.normal.textColor = settings.TextColor;
                return;
            }
        }
    }
    /// <summary>
    /// Falls back to the colour now in settings, which may already be a scene or speaker colour.
    /// </summary>
    Color getSpeakerColor(Speakers speaker)
    {
        for (int i = 0; i < settings.speakers.Length; i++)
        {
            if (settings.speakers[i].speaker == speaker)
            {
                return settings.speakers[i].CustomColor;
            }
        }
        return settings.TextColor;
    }
    /// <summary>
    /// Falls back to the font now in settings when no entry matches the speaker.
    /// </summary>
    Font getSpeakerFont(Speakers speaker)
    {
        for (int i = 0; i < settings.speakers.Length; i++)
        {
            if (settings.speakers[i].speaker == speaker)
            {
                return settings.speakers[i].CustomFont;
            }
        }
        return settings.TextFont;
    }
    /// <summary>
    /// Runs every OnGUI call because system messages switch the skin to the SYSTEM speaker style.
    /// This puts the reader's own style back, then the scene's. originalFont and originalColor
    /// are the reader's own, kept from Start.
    /// </summary>
    public void resetSceneTextStyle()
    {
        settings.TextFont = originalFont;
        settings.mySkin.font = settings.TextFont;
        settings.TextColor = originalColor;
        settings.mySkin.textArea.normal.textColor = settings.TextColor;
        if (scenes[currentScene].speaker != Speakers.NONE)
        {
            useSpeakerSettings(scenes[currentScene].speaker);
        }
        if (scenes[currentScene].TextFont != null)
        {
            settings.TextFont = scenes[currentScene].TextFont;
            settings.mySkin.font = settings.TextFont;
        }
        if (scenes[currentScene].TextColor != new Color(0, 0, 0, 0))
        {
            settings.TextColor = scenes[currentScene].TextColor;
            settings.mySkin.textArea.normal.textColor = settings.TextColor;
        }

    }

    /// <summary>
    /// Draws, in order, the overlay, the system message, the bottom message, the scene text with
    /// its continue button and loader, and the exit prompt, so later items appear above earlier
    /// ones.
    /// </summary>
    void OnGUI() {
        drawBlackScreen();
        GUI.depth = 0;
        Color originalGuiColor = GUI.color;
        // The system message is drawn in the SYSTEM speaker style a quarter down the screen and is
        // hidden while the exit prompt shows.
        if (systemMessageUptime > 0 && !exitPrompt)
        {
            useSpeakerSettings(Speakers.SYSTEM);
            GUI.skin = settings.mySkin;
            GUI.skin.textArea.fontSize = defaultFontSize;
            GUI.skin.textArea.font = getSpeakerFont(Speakers.SYSTEM);
            GUI.skin.label.fontSize = defaultFontSize;
            GUI.skin.label.font = getSpeakerFont(Speakers.SYSTEM);
            GUI.skin.textArea.alignment = TextAnchor.UpperCenter;
            // The box is the text's size plus half a font size in height and two font sizes in
            // width.
            float height = (defaultFontSize / 2) + GUI.skin.label.CalcSize(new GUIContent(systemMessage)).y;
            float width = defaultFontSize * 2 + GUI.skin.label.CalcSize(new GUIContent(systemMessage)).x;
            // Text wider than 90% of the screen shrinks the shared font by 1 per GUI call, so it
            // fits after a few calls; '*!' grows it back.
            if (width > Screen.width - (Screen.width / 10))
            {
                defaultFontSize -= 1;
            }
            float messageBackgroundAlpha = 0.6f;
            // In the last 0.2 s the background, shadow and text alpha equal the remaining uptime,
            // so the message fades out.
            if (systemMessageUptime < 0.2f)
                messageBackgroundAlpha = systemMessageUptime;
            GUI.color = new Color(0f, 0f, 0f, messageBackgroundAlpha);
            GUI.DrawTexture(new Rect(0, (Screen.height / 4) - 10, Screen.width, height + 20), blackPixel);
            Color actualShadow = settings.shadow;
            if (systemMessageUptime < 0.2f)
                actualShadow.a = systemMessageUptime;
            else
                actualShadow.a = 0.8f;
            GUI.color = actualShadow;
            // The shadow is the same text drawn 3 pixels right and down before the text itself.
            GUI.TextArea(new Rect((Screen.width / 2 - width / 2) + 3, (Screen.height / 4) + 3, width, height), systemMessage);
            Color messageTextColor = getSpeakerColor(Speakers.SYSTEM);
            if (systemMessageUptime < 0.2f)
                messageTextColor.a = systemMessageUptime;
            GUI.color = messageTextColor;
            GUI.TextArea(new Rect((Screen.width / 2 - width / 2), Screen.height / 4, width, height), systemMessage);
            // Clearing focus keeps the text area from taking keyboard focus.
            GUI.FocusControl(string.Empty);
            GUI.color = originalGuiColor;
        }
        // The bottom message uses the SYSTEM_2 style, is left-aligned and sits at four fifths of
        // the screen height.
        if (bottomMessageUptime > 0 && !exitPrompt)
        {
            useSpeakerSettings(Speakers.SYSTEM_2);
            GUI.skin = settings.mySkin;
            GUI.skin.textArea.fontSize = defaultFontSize;
            GUI.skin.textArea.font = getSpeakerFont(Speakers.SYSTEM_2);
            GUI.skin.label.fontSize = defaultFontSize;
            GUI.skin.label.font = getSpeakerFont(Speakers.SYSTEM_2);
            GUI.skin.textArea.alignment = TextAnchor.UpperLeft;
            float height = (defaultFontSize / 2) + GUI.skin.label.CalcSize(new GUIContent(bottomMessage)).y;
            float width = defaultFontSize * 2 + GUI.skin.label.CalcSize(new GUIContent(bottomMessage)).x;
            if (width > Screen.width - (Screen.width / 10))
            {
                defaultFontSize -= 1;
            }
            float messageBackgroundAlpha = 0.6f;
            if (bottomMessageUptime < 0.2f)
                messageBackgroundAlpha = bottomMessageUptime;
            GUI.color = new Color(0f, 0f, 0f, messageBackgroundAlpha);
            GUI.DrawTexture(new Rect(0, (Screen.height - Screen.height / 5) - 10, Screen.width, height + 20), blackPixel);
            Color actualShadow = settings.shadow;
            if (bottomMessageUptime < 0.2f)
                actualShadow.a = bottomMessageUptime;
            else
                actualShadow.a = 0.8f;
            GUI.color = actualShadow;
            GUI.TextArea(new Rect((Screen.width / 2 - width / 2) + 3, (Screen.height - Screen.height / 5) + 3, width, height), bottomMessage);
            Color messageTextColor = getSpeakerColor(Speakers.SYSTEM_2);
            if (bottomMessageUptime < 0.2f)
                messageTextColor.a = bottomMessageUptime;
            GUI.color = messageTextColor;
            GUI.TextArea(new Rect((Screen.width / 2 - width / 2), Screen.height - Screen.height / 5, width, height), bottomMessage);
            GUI.FocusControl(string.Empty);
            GUI.color = originalGuiColor;
        }
        // The scene text is hidden while the menu is open, even though its state is kept.
        if (scenes.Count > 0 && !SingletonObject<ManagesGame>.getInstance().menuIsOpen)
        {
            // Undoes the SYSTEM styles the messages above put on the shared skin before the scene
            // text is drawn.
            resetSceneTextStyle();
            // With strength 10 and step 0.3, passes 0–6 and 8 draw shadow offset by 0.3·i with
            // alpha 1 − 0.1·i, pass 7 draws the text at alpha 0.4, and pass 9 draws it solid; with
            // drawTwice, pass 8 is also solid text.
            for (int i = 0; i < settings.shadowStrength; i++)
            {
                GUI.skin = settings.mySkin;
                GUI.skin.textArea.fontSize = defaultFontSize;
                GUI.skin.textArea.font = GUI.skin.font;
                GUI.skin.label.fontSize = defaultFontSize;
                GUI.skin.label.font = GUI.skin.font;
                GUI.skin.textArea.alignment = currentAlignment;
                float height = (defaultFontSize / 2) + GUI.skin.label.CalcSize(new GUIContent(text)).y;
                float width = defaultFontSize * 2 + GUI.skin.label.CalcSize(new GUIContent(text)).x;
                if (width > Screen.width - (Screen.width / 10))
                {
                    defaultFontSize -= 1;
                }
                // Text taller than three quarters of the screen is dropped in full, so pages must
                // be split with '*!'.
                if (height > Screen.height - (Screen.height / 4))
                {
                    text = string.Empty;
                }
                float OffsetX = 0;
                float OffsetY = 0;


                if (scenes.Count > 0 && settings.showShadow && !scenes[currentScene].removeShadow)
                {

                    if (i == settings.shadowStrength - 1)
                    {
                        OffsetX = 0;
                        OffsetY = 0;
                        GUI.color = settings.mySkin.textArea.normal.textColor;
                    }
                    else if (scenes[currentScene].drawTwice && i == settings.shadowStrength - 2)
                    {
                        OffsetX = 0;
                        OffsetY = 0;
                        GUI.color = settings.mySkin.textArea.normal.textColor;
                    }
                    else if (i == settings.shadowStrength - 3)
                    {
                        OffsetX = 0;
                        OffsetY = 0;
                        Color passColor = settings.mySkin.textArea.normal.textColor;
                        passColor.a = 0.4f;
                        GUI.color = passColor;
                    }
                    else
                    {
                        OffsetX = settings.shadowStepLength * i;
                        OffsetY = settings.shadowStepLength * i;
                        Color passColor = settings.shadow;
                        passColor.a = Mathf.Clamp((1f - (0.1f * i)), 0, 1);
                        GUI.color = passColor;
                    }
                }
                else
                {
                    // Without a shadow, the text is drawn once and the loop counter is pushed to
                    // the end.
                    OffsetX = 0;
                    OffsetY = 0;
                    GUI.color = settings.mySkin.textArea.normal.textColor;
                    i = settings.shadowStrength;
                }
                GUI.TextArea(new Rect((Screen.width / 2 - width / 2) + OffsetX, (Screen.height / 4) + OffsetY, width, height), text);
                GUI.FocusControl(string.Empty);
                GUI.color = originalGuiColor;
            }
            // Button positions and sizes are fractions of the screen; the last DrawTexture
            // argument is the image aspect ratio used by ScaleToFit.
            int buttonPosX = Screen.width - (Screen.width / 12);
            int buttonPosY = Screen.height - (Screen.height / 8);
            int buttonSizeWidth = Screen.width / 20;
            int buttonSizeHeigth = Screen.height / 10;
            float buttonScale = 1.2963f;
            Texture2D Button = settings.A_Button;
            Texture2D Buttonpressed = settings.A_Button_Pressed;

            // Keyboard players, or anyone forced to keyboard, see the wider Space button in place
            // of the gamepad button.
            if (!SingletonObject<ManagesInput>.getInstance().usesJoystick || SingletonObject<ManagesInput>.getInstance().forceKeyboard)
            {
                buttonPosX = Screen.width - (Screen.width / 10);
                buttonPosY = Screen.height - (Screen.height / 8);
                Button = settings.Space_Button;
                Buttonpressed = settings.Space_Button_Pressed;
                buttonSizeWidth = Screen.width / 12;
                buttonSizeHeigth = Screen.height / 10;
                buttonScale = 2.22222f;
            }
            // The continue button appears only during a wait for input and shows its pressed image
            // while "Accept" is held.
            if ((scenes[currentScene].waitUntilContinue) && Input.GetButton("Accept"))
            {
                GUI.DrawTexture(new Rect(buttonPosX, buttonPosY, buttonSizeWidth, buttonSizeHeigth), Buttonpressed, ScaleMode.ScaleToFit, true, buttonScale);


            }
            else if ((scenes[currentScene].waitUntilContinue))
            {
                GUI.DrawTexture(new Rect(buttonPosX, buttonPosY, buttonSizeWidth, buttonSizeHeigth), Button, ScaleMode.ScaleToFit, true, buttonScale);

            }
            if (loaderVisible)
            {
                float loaderSizeX = settings.loaderWidthScale * Screen.width / 26f;
                float loaderSizeY = settings.loaderHeightScale * Screen.height / 14f;
                // The loader is centred two thirds down the screen at a size scaled from the
                // screen.
                GUI.DrawTexture(new Rect((Screen.width / 2) - loaderSizeX / 2, Screen.height - (Screen.height / 3), loaderSizeX, loaderSizeY), settings.Loader[loaderPointer], ScaleMode.StretchToFill, true, 0);

            }

        }
        // The exit image takes half the screen in each direction and is centred, so its offsets
        // come to a quarter of the width and height.
        int buttonsizefactor = 2;
        float promptWidth = Screen.width / buttonsizefactor;
        float promptHeight = Screen.height / buttonsizefactor;
        float offsetX = (Screen.width / buttonsizefactor) - promptWidth / 2;
        float offsetY = (Screen.height / buttonsizefactor) - promptHeight / 2;
        float buttonAspectRatio = 2.215f;
        // The prompt first covers the whole screen in opaque black, then draws the exit image on
        // top.
        if (exitPrompt)
        {
            GUI.color = new Color(0, 0, 0, 1);
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackPixel, ScaleMode.StretchToFill, true, 0);
            GUI.color = originalGuiColor;
            GUI.DrawTexture(new Rect(offsetX, offsetY, promptWidth, promptHeight), settings.ExitGame, ScaleMode.ScaleToFit, true, buttonAspectRatio);
            GUI.color = originalGuiColor;
        }

    }
    /// <summary>
    /// With loaderDelay 2, the frame advances on every second call, and the index wraps from the
    /// last frame back to 0.
    /// </summary>
    void updateLoader()
    {
        loaderCounter++;
        if (loaderCounter % settings.loaderDelay == 0)
        {
            if (loaderPointer == settings.Loader.Length - 1)
                loaderPointer = 0;
            else
                loaderPointer++;

            loaderCounter = 0;
        }
    }

    /// <summary>
    /// Only the "TextArea Left" element is handled: it replaces the buffer and speed and resets the
    /// counter, keeping the pointer and shown text.
    /// </summary>
    void addTextToGUI(string guiElement, string text, float speed)
    {
        if (guiElement == "TextArea Left")
        {
            currentTextSpeed = speed;
            textBuffer = text;
            textCounter = 0;
        }
    }
    
}
