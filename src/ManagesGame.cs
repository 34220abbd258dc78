/*
 * Runs the game-wide manager as a singleton. Each frame it polls function keys, drives a
 * text-based pause menu, keeps the window out of a zero-sized fullscreen state, and handles
 * first-person and self-destruct input. Opening the menu freezes physics, particles, animators,
 * audio and player control, and records what it froze so closing undoes exactly that. Menu screens
 * are data: MenuSection and MenuEntry arrays set in the inspector are rendered into one Text
 * component and navigated by index. Progress and settings live in public fields, are copied into
 * SaveGame and SavedSettings, and are written with BinaryFormatter to files in the working
 * directory; loading copies them back by matching names at equal indexes and then loads the saved
 * scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine.UI;
using Steamworks;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.SceneManagement;

public class ManagesGame : SingletonObject<ManagesGame> 
{
    /// <summary>
    /// Text reader that reset finds by the textGenerator tag. While it is null the menu cannot be
    /// opened, system and bottom messages are dropped, and the debug, self-destruct and
    /// first-person input at the end of scanFunctionKeys is skipped.
    /// </summary>
    public TextFileReader textGenerator;

    public Levels currentLevel;
    public string currentLevelAsString;

    public Single blackScreenValue;

    /// <summary>
    /// When true, addSteamAchievement returns without unlocking anything.
    /// </summary>
    public Boolean isDemoActive = false;
    /// <summary>
    /// Lets the menu open while the player cannot move or use abilities; otherwise scanFunctionKeys
    /// requires both.
    /// </summary>
    public Boolean textSceneIsActive = false;

    /// <summary>
    /// Position, rotation and camera angles written into every save and restored by loadSaveGame;
    /// the code here only stores and restores them.
    /// </summary>
    public Vector3 rememberedLocation;
    public Quaternion rememberedRotation;
    public Vector2 rememberedCameraRotation;
    /// <summary>
    /// activateMenu forces this to true while the menu is open, and deactivateMenu puts back the
    /// value it had, kept in menuAIHostility.
    /// </summary>
    public Boolean noHostileAI = false;

    // Used for loading games in the background
    public AsyncOperation asyncLoadedScene = null;

    /// <summary>
    /// Text shown in the menu's log area, saved and restored with the game. scanFunctionKeys reads
    /// its Length when scroll input arrives, so it must not be null while the menu is open.
    /// </summary>
    [HideInInspector]
    public String lastTextLog;
    /// <summary>
    /// Scroll offset of the log, kept by scanFunctionKeys between -(lastTextLog.Length -
    /// textLogDisplayLength) and 0. For a 1000-character log and length 450 that range is -550 to
    /// 0, moved in steps of 100.
    /// </summary>
    public Int32 textLogDisplayOffset = 0;
    /// <summary>
    /// Number of log characters shown; a log no longer than this does not scroll.
    /// </summary>
    public Int32 textLogDisplayLength = 450;

    /// <summary>
    /// Saved and restored with the game alongside the log.
    /// </summary>
    [HideInInspector]
    public String currentObjective;

    public Boolean playOneShotLevel = false;

    /// <summary>
    /// Rigidbodies that activateMenu switched to kinematic. deactivateMenu switches only these
    /// back, so bodies that were already kinematic stay that way.
    /// </summary>
    private List<Rigidbody> nonKinematicRigidbodies = new List<Rigidbody>();
    /// <summary>
    /// Particle systems that were playing when the menu opened; only these are resumed on close.
    /// </summary>
    private List<ParticleSystem> playingParticleSystems = new List<ParticleSystem>();
    /// <summary>
    /// Each animator's speed before the menu set it to 0. Animators missing from this map are given
    /// speed 1 on close.
    /// </summary>
    private Dictionary<Animator, Single> animatorSpeeds = new Dictionary<Animator, Single>();

    /// <summary>
    /// Scene reflection intensity saved when the reflections setting is switched off, so switching
    /// it back on restores that level's value rather than a constant.
    /// </summary>
    public float originalLevelReflectionIntensity;
    public Boolean pauseSceneReinitiation;
    /// <summary>
    /// Width/height pairs from Screen.resolutions, filled once by applyResolution and sorted by
    /// width ascending. gameSettings.currentResolutionIndex points into this list.
    /// </summary>
    public List<KeyValuePair<Int32, Int32>> resolutionTypes  = new List<KeyValuePair<Int32, Int32>>();
    /// <summary>
    /// Seconds left before OnUpdate restores fullscreen after the zero-size check switched to
    /// windowed.
    /// </summary>
    Single resetFullScreenCounter = 0;
    /// <summary>
    /// Set together with the counter when that check fires; cleared once fullscreen is reapplied.
    /// </summary>
    Boolean resetFullScreen = false;

    // Settings Menu
    public Boolean menuIsOpen = false;
    /// <summary>
    /// When true at close, deactivateMenu does not hide the menu object again. Both activateMenu
    /// and deactivateMenu reset it to false.
    /// </summary>
    public Boolean menuIsHidden = false;

    /// <summary>
    /// Becomes true only after the open button has been seen released once, so the press that
    /// opened the menu cannot close it straight away.
    /// </summary>
    private Boolean canCloseMenu = false;

    /// <summary>
    /// Counts down from 1 second after the menu closes; the menu cannot reopen until it reaches
    /// exactly 0.
    /// </summary>
    private Single menuReOpenDelay;
    private Single hideMenuDelay;
    /// <summary>
    /// Repeat delays for cursor/slider input and for confirm/back presses. scanFunctionKeys counts
    /// each one down and clamps it at 0, and accepts the matching input only while the delay equals
    /// 0.
    /// </summary>
    private Single menuCursorDelay;
    private Single menuChangeEntryDelay;
    /// <summary>
    /// Delay between log scroll steps, set to 0.05 seconds after each step.
    /// </summary>
    private Single scrollTextLogDelay;
    /// <summary>
    /// Value of noHostileAI before the menu opened.
    /// </summary>
    private Boolean menuAIHostility;
    /// <summary>
    /// Receive the music and ambient mixer values when settings are saved with the menu open, so
    /// gameSettings keeps its earlier stored music and ambient values.
    /// </summary>
    private Single originalMusicVolume;
    private Single originalAmbientVolume;
    /// <summary>
    /// Set only when activateMenu paused that source, so deactivateMenu resumes only sources it
    /// paused itself.
    /// </summary>
    private Boolean musicWasPlaying = false;
    private Boolean ambientWasPlaying = false;
    private Single originalZoom;
    /// <summary>
    /// Follow distance and safety of the third-person camera, saved on entering first person. On
    /// exit they are restored, and the camera's defaults are used when either is 0.
    /// </summary>
    private Single originalZoomBeforeFirstPerson;
    private Single originalSafetyBeforeFirstPerson;
    /// <summary>
    /// Keyboard and controller help panels; while the menu is open, OnUpdate shows whichever one
    /// matches the current input device.
    /// </summary>
    private GameObject key_controls;
    private GameObject joy_controls;
    /// <summary>
    /// Holds the Text component the menu is rendered into. Rendering and cursor placement both need
    /// it to exist.
    /// </summary>
    private GameObject settings_container;
    /// <summary>
    /// Log panel and its title, hidden for sections that have hideLog set.
    /// </summary>
    private GameObject lastTextCanvas;
    private GameObject lastTextCanvasTitle;
    public SettingsTextTemplates settingsTextTemplates;

    /// <summary>
    /// All menu screens, configured in the inspector. currentMenuSection indexes this array, and
    /// changeMenuSection finds screens by their type.
    /// </summary>
    public MenuSection[] menuSections;

    /// <summary>
    /// One menu screen. type identifies it; parentMenu is where back leads, and NONE means no back
    /// icon; hideLog hides the log panel and the scroll icons; entries are drawn one per line in
    /// order.
    /// </summary>
    [Serializable]
    public class MenuSection
    {
        public String description;         
        public MenuType type;
        public MenuType parentMenu;
        public Boolean hideLog;
        public MenuEntry[] entries;
    }

    /// <summary>
    /// One menu line. action decides what confirming it does, and menuName is the screen OPEN_MENU
    /// goes to. isSetting picks the value shown and changed; isSlider entries change with
    /// left/right instead of confirm. savegameSlot is the file suffix for save and load entries;
    /// protectedSavegame refuses saving and labels loading "(Backup)"; autoSaveGame labels load
    /// entries as an autosave channel.
    /// </summary>
    [Serializable]
    public class MenuEntry
    {
        public String name;
        public MenuAction action;
        public MenuType menuName;
        public Setting isSetting;
        public Boolean isSlider;
        public Int32 savegameSlot;
        public Boolean protectedSavegame;
        public Boolean autoSaveGame;

        public MenuEntry(String Name)
        {
            name = Name;
        }
    }

    

    [Serializable]
    public class SettingsTextTemplates
    {
        public TextAsset settings_title_game;
        public TextAsset settings_title_graphics;
        public TextAsset settings_title_sound;

        public TextAsset settings_title_game_joy;
        public TextAsset settings_title_graphics_joy;
        public TextAsset settings_title_sound_joy;

        public TextAsset settings_title_resolution;
        public TextAsset settings_title_resolution_joy;

        public TextAsset settings_title_savegame;
        public TextAsset settings_title_savegame_joy;

        public TextAsset settings_game_keys;
        public TextAsset settings_game_joy;

        public TextAsset settings_graphics_keys;
        public TextAsset settings_graphics_joy;

        public TextAsset settings_sound_keys;
        public TextAsset settings_sound_joy;

        public TextAsset settings_resolution_keys;
        public TextAsset settings_resolution_joy;

        public TextAsset settings_savegame_keys;
        public TextAsset settings_savegame_joy;
    }

    public enum MenuAction { OPEN_MENU, CHANGE_SETTING, CLOSE_MENU, EXIT_GAME, LOAD_GAME, SAVE_GAME, CONFIRM_SAVEGAME, CONFIRM_LOADGAME, RETURN_TO_MENU }
    /// <summary>
    /// MenuType values identify screens; NONE as a target closes the menu once closing is allowed.
    /// </summary>
    public enum MenuType { NONE, ROOT, GAME, SOUND, GRAPHICS, RESOLUTION, LOAD_GAME, CONTROLS, SETTINGS_ROOT, EXIT_GAME, CURRENT, SAVE_GAME, CONFIRM_SAVEGAME, CONFIRM_LOADGAME, CONFIRM_RETURN_TO_MENU }
    public enum Setting { NONE, FULLSCREEN, RESOLUTION, CAMERA_SPEED_X, CAMERA_ADJUSTMENT_SPEED, CAMERA_INVERT_Y, CAMERA_INVERT_X, CAMERA_AUTOMATIC_ROTATION, SOUND_VOLUME_MAIN, SOUND_VOLUME_MUSIC, SOUND_VOLUME_AMBIENT, SOUND_VOLUME_SOUND_FX, GRAPHICS_QUALITY, GRAPHICS_VIEW_DISTANCE, GRAPHICS_BLOOM, GRAPHICS_ANTI_ALIASING, GRAPHICS_REFLECTIONS, CAMERA_SPEED_Y }
    /// <summary>
    /// Five-step scale shared by the graphics quality and view distance settings. For quality,
    /// LOWEST..HIGHEST map to Unity quality levels 1..5.
    /// </summary>
    public enum QualitySettingsType { LOWEST, LOW, MEDIUM, HIGH, HIGHEST };

    MenuType currentSettingsMenu = MenuType.ROOT;

    /// <summary>
    /// Index into menuSections of the screen shown, and index of the highlighted entry within it;
    /// deactivateMenu resets both to 0.
    /// </summary>
    private Int32 currentMenuSection = 0;
    private Int32 currentMenuEntry = 0;

    /// <summary>
    /// Slot picked on the save or load screen; the confirm screens act on it and show it in their
    /// text.
    /// </summary>
    public Int32 lastChosenSaveGameSlot;

    [HideInInspector]
    public Boolean forceMenuOff = false;

    /// <summary>
    /// While true, the self-destruct input is ignored; reset clears it.
    /// </summary>
    [HideInInspector]
    public Boolean selfDestructLock = false;

    /// <summary>
    /// Set when activateMenu took away movement or ability use, so deactivateMenu gives back only
    /// what it took.
    /// </summary>
    private Boolean menuMoveToggle = false;
    private Boolean menuAbilitiesToggle = false;

    /// <summary>
    /// True once resolutionTypes has been filled. It stays false while Screen.resolutions is empty,
    /// so the list is retried on later calls.
    /// </summary>
    public Boolean loadedResolutions = false;
  
    

    // UI Buttons
    private GameObject UICursor;

    /// <summary>
    /// Help icons under the menu. updateUIButtons finds each by tag on first use, hides all of
    /// them, then shows those that fit the input device and the highlighted entry.
    /// </summary>
    private GameObject menu_buttons_change;
    private GameObject menu_buttons_confirm_cancel;
    private GameObject menu_buttons_back;

    private GameObject menu_buttons_left_stick_horizontal;
    private GameObject menu_buttons_left_stick_vertical;
    private GameObject menu_buttons_right_stick_vertical;
    private GameObject menu_buttons_mouse_vertical;
    private GameObject menu_buttons_mouse_scroll;

    private GameObject menu_buttons_change_keyboard;
    private GameObject menu_buttons_change_scroll;
    private GameObject menu_buttons_back_keyboard;

    // Save/Load Game
    public Int32 currentSaveGameSlot = 1;
    /// <summary>
    /// File name prefix: slot N is stored as this prefix plus N, for example savegame-1, and its
    /// backup as savegame-1-backup. Files are opened by relative path, so they live in the process
    /// working directory.
    /// </summary>
    public String savegamefile = "savegame-";
    /// <summary>
    /// In-memory save data. writeSaveGame fills it and readSaveGame replaces it; after a write its
    /// arrays are the live arrays of this class, not copies.
    /// </summary>
    public SaveGame savegame;

    /// <summary>
    /// Settings file name; it follows the same relative-path rule as the savegames.
    /// </summary>
    private String savedSettingsFile = "game.settings";
    /// <summary>
    /// Settings container. saveSettings fills it from the live settings objects, and readSettings
    /// replaces it from file.
    /// </summary>
    public SavedSettings savedSettings;

    /// <summary>
    /// Named entries for level, switch, list, memory and counter state. Each is found by a linear
    /// search on its name in the arrays below, and loadSaveGame copies them by index.
    /// </summary>
    [Serializable]
    public class LevelStatus
    {
        public Levels level;
        public Boolean finished;

        public LevelStatus(Levels level)
        {
            this.level = level;
        }
    }

    [Serializable]
    public class SwitchStatus
    {
        public Switches name;
        public Boolean active;

        public SwitchStatus(Switches Switch)
        {
            name = Switch;
        }
    }

    [Serializable]
    public class ListedStatus
    {
        public String name;
       
        public ListedStatus(String name)
        {
            this.name = name;
        }
    }

    [Serializable]
    public class MemoryStatus
    {
        public Memories name;
        public Boolean active;

        public MemoryStatus(Memories memory)
        {
            name = memory;
        }
    }

    [Serializable]
    public class PersistentVarStore
    {
        public PersistentVariables name;
        public Int32 counter;

        public PersistentVarStore(PersistentVariables persistentVariable)
        {
            name = persistentVariable;
        }
    }

    /// <summary>
    /// Live progress state, set up in the inspector with one entry per name. Setters ignore a name
    /// that is not present, and getters read it as false or 0. Save files store these same arrays,
    /// so entry order matters when loading.
    /// </summary>
    public LevelStatus[] levelsFinished;
    public SwitchStatus[] switches;
    public PersistentVarStore[] persistentVariables;
    public MemoryStatus[] memoryPieces;
    /// <summary>
    /// Free-form string flags, where presence means set. setListEntry keeps out duplicates.
    /// </summary>
    public List<ListedStatus> listedStatus = new List<ListedStatus>();

    /// <summary>
    /// Graphics, sound, resolution and global memory state written to the settings file, not to
    /// savegames.
    /// </summary>
    [Serializable]
    public class GameSettings
    {
        // GRAPHICS
        public Boolean showGroundHitMarker = true;
        public QualitySettingsType currentQualityType = QualitySettingsType.HIGHEST;
        public Boolean isFullScreen = true;
        /// <summary>
        /// Copied from the post-processing manager before each save and after each load, so that
        /// manager's current flags are what gets stored.
        /// </summary>
        public ManagesPostProcessing.PostProcessings notAllowedProcessings;

        // Reflections via Reflection Probe
        public Boolean reflectionsDisabled = false;

        public String currentLanguage = "german";

        // SOUND
        public Single storedVolume;
        /// <summary>
        /// These and storedVolume are the mixer levels read back by saveSettings and pushed to the
        /// mixer by loadSettings, each paired with one exposed parameter.
        /// </summary>
        public Single storedMusicVolume;
        public Single storedAmbientVolume;
        public Single storedFXVolume;

        /// <summary>
        /// Pixel size last applied. A 0 in either makes applyResolution fall back to the widest
        /// resolution.
        /// </summary>
        public Int32 resolutionX;
        public Int32 resolutionY;
        /// <summary>
        /// Index into resolutionTypes, pulled back to the last entry when it is out of range.
        /// </summary>
        public Int32 currentResolutionIndex;

        /// <summary>
        /// Memory pieces found across all savegames. synchronizeGlobalMemoryPieces only ever
        /// switches entries on, and checkForMemoryAchievement counts them.
        /// </summary>
        public MemoryStatus[] globalMemoryStatus;
    }

    /// <summary>
    /// Camera and view-distance preferences stored in the settings file, plus first-person lock
    /// state used at runtime.
    /// </summary>
    [Serializable]
    public class CameraSettings
    {
        /// <summary>
        /// isFirstPerson tracks the current mode; firstPersonOff turns the first-person input off
        /// entirely.
        /// </summary>
        public Boolean isFirstPerson = false;
        public Boolean firstPersonOff = false;
        /// <summary>
        /// Nesting counter driven by lockFirstPerson; first person can be entered or left only
        /// while it is 0.
        /// </summary>
        public Int32 firstPersonLock = 0;

        public Int32 cameraDistanceFix = 0;
        /// <summary>
        /// While true, changeViewDistance does nothing; reset clears it.
        /// </summary>
        public Boolean cameraDistanceFixed = false;

        /// <summary>
        /// Camera axis speeds. The menu changes them in steps of 0.5, from 0.5 up to the maximum
        /// values below.
        /// </summary>
        public Single verticalAdjustment = 1f;
        public Single horizontalAdjustment = 1.5f;

        /// <summary>
        /// Automatic camera rotation toggle and its speed. The menu changes the speed in 0.5 steps
        /// between 1.0 and maxAdditionalMovementRotationSpeed.
        /// </summary>
        public Boolean additionalMovementRotation = true;
        public Single additionalMovementRotationSpeed = 3f;

        /// <summary>
        /// Upper bounds for the sliders. resetDefaultValues overwrites them on every settings load,
        /// so values from the file are not kept.
        /// </summary>
        public Single maxAdditionalMovementRotationSpeed = 3f;
        public Single maxVerticalAdjustment = 8f;
        public Single maxHorizontalAdjustment = 8f;

        /// <summary>
        /// Either 1 or -1; the menu flips the sign and shows 1 as ON. Entering and leaving first
        /// person also flips Y, so those two flips cancel out.
        /// </summary>
        public Single cameraInvertValueY = 1f;
        public Single cameraInvertValueX = 1f;

        /// <summary>
        /// Follow distance; reset sets it to the camera manager's default.
        /// </summary>
        public Single followDistance = 7.5f;

        // ViewDistance
        public Int32 farClipLimit = 9000;
        /// <summary>
        /// Far-clip distance for each view-distance step; farClipLimit holds the one currently
        /// chosen.
        /// </summary>
        public Int32 maxFarClipLimit = 9000;
        public Int32 highFarClipLimit = 3000;
        public Int32 medFarClipLimit = 2000;
        public Int32 lowFarClipLimit = 1000;
        public Int32 minFarClipLimit = 500;
        public QualitySettingsType viewDistance = QualitySettingsType.HIGHEST;

        /// <summary>
        /// Sets viewDistance and copies the matching limit into farClipLimit; with the defaults,
        /// MEDIUM gives 2000. Nothing changes, not even viewDistance, while cameraDistanceFixed is
        /// set.
        /// </summary>
        public void changeViewDistance(QualitySettingsType targetDistance)
        {
            if (cameraDistanceFixed) return; // Lock it if level designers want it

            viewDistance = targetDistance;

            if (viewDistance == QualitySettingsType.LOWEST) farClipLimit = minFarClipLimit;
            if (viewDistance == QualitySettingsType.LOW) farClipLimit = lowFarClipLimit;
            if (viewDistance == QualitySettingsType.MEDIUM) farClipLimit = medFarClipLimit;
            if (viewDistance == QualitySettingsType.HIGH) farClipLimit = highFarClipLimit;
            if (viewDistance == QualitySettingsType.HIGHEST) farClipLimit = maxFarClipLimit;
        }
		
		/// <summary>
		/// Restores the clip limits and slider maxima to constants; the rotation-speed maximum
		/// becomes 4 here, while its field starts at 3. farClipLimit, viewDistance and the current
		/// speeds are untouched, so a loaded speed can sit above a new maximum until the player
		/// lowers it.
		/// </summary>
		public void resetDefaultValues()
		{
			maxFarClipLimit = 9000;
			highFarClipLimit = 3000;
			medFarClipLimit = 2000;
			lowFarClipLimit = 1000;
			minFarClipLimit = 500;
			maxVerticalAdjustment = 8f;
			maxHorizontalAdjustment = 8f;
			maxAdditionalMovementRotationSpeed = 4f;
		}
		
		/// <summary>
		/// Counts nested locks: each true adds one and each false removes one, never going below 0.
		/// Lock, lock, unlock leaves 1, so first person stays blocked.
		/// </summary>
		public void lockFirstPerson(Boolean doLock)
		{
			if (doLock) firstPersonLock++;
			else
			{
				firstPersonLock--;
				if (firstPersonLock < 0) firstPersonLock = 0;
			}
		}
		
		/// <summary>
		/// Drops every lock at once, whatever the count.
		/// </summary>
		public void unlockFirstPerson()
		{
			firstPersonLock = 0;
		}
    }

    [Serializable]
    public class ControlSettings
    {
        public Single sensitivity = 1f;
    }

    /// <summary>
    /// Live settings objects. loadSettings replaces them with the ones read from file, and
    /// saveSettings stores these references back.
    /// </summary>
    public GameSettings gameSettings;
    public CameraSettings cameraSettings;
    public ControlSettings controlSettings;

    /// <summary>
    /// Small helpers reached through the utilityFunctions field.
    /// </summary>
    [Serializable]
    public class UtilityFunctions
    {
        /// <summary>
        /// Switches emission on or off. The EmissionModule returned by ps.emission writes straight
        /// through to the system, so setting enabled on the local variable is enough.
        /// </summary>
        public void particleEmission(ParticleSystem ps, Boolean newVal)
        {
            ParticleSystem.EmissionModule em = ps.emission;
            em.enabled = newVal;
        }

        /// <summary>
        /// Starts loading a scene in the background and holds it before activation. The operation
        /// is stored in asyncLoadedScene, and the scene only switches once allowSceneActivation is
        /// set to true on it.
        /// </summary>
        public void loadAsyncScene(String sceneName)
        {
            SingletonObject<ManagesGame>.getInstance().asyncLoadedScene = SceneManager.LoadSceneAsync(sceneName);
            SingletonObject<ManagesGame>.getInstance().asyncLoadedScene.allowSceneActivation = false;
        }
    }

    public UtilityFunctions utilityFunctions = new UtilityFunctions();

    /// <summary>
    /// Everything written to one savegame file. A fresh instance has levelName "none" and null
    /// arrays, which is what getSaveGame returns for a missing file.
    /// </summary>
    [Serializable]
    public class SaveGame
    {
        public String levelName = "none";

        public List<ListedStatus> listedStatus = new List<ListedStatus>();

        // Basically the same as the ones above only these will be saved to the actual game save file
        public LevelStatus[] levelStatus;   
        public SwitchStatus[] switches;
        public PersistentVarStore[] persistentVariables;
        public MemoryStatus[] memoryPieces;

        // Abilities
        public ManagesAbilities.Dash dashSettings;
        /// <summary>
        /// Ability state; loadSaveGame copies back only learned and level for dash and multi-jump.
        /// </summary>
        public ManagesAbilities.MultiJump jumpSettings;
        public ManagesAbilities.DownWardsJump downWardsSettings;
        public String lastTextLog;
        public String currentObjective;

        /// <summary>
        /// Stored through the serializable wrappers below. These are null when absent from a file,
        /// and loadSaveGame skips null ones.
        /// </summary>
        public SerializableVector3 rememberedLocation;
        public SerializableQuaternion rememberedRotation;

        public SerializableVector2 rememberedCameraRotation;
    }

    /// <summary>
    /// Root object of the settings file.
    /// </summary>
    [Serializable]
    public class SavedSettings
    {
        public GameSettings gameSettings;
        public CameraSettings cameraSettings;
        public ControlSettings controlSettings;
    }

    /// <summary>
    /// Holds the vector as three plain floats so the saved object graph has only primitive fields;
    /// deserializeContent rebuilds the Unity value.
    /// </summary>
    [Serializable]
    public class SerializableVector3
    {
        float x;
        float y;
        float z;

        public SerializableVector3(Vector3 feed)
        {
            x = feed.x;
            y = feed.y;
            z = feed.z;
        }

        public Vector3 deserializeContent()
        {
            return new Vector3(x, y, z);
        }
    }

    /// <summary>
    /// Fields are kept in w, x, y, z order, but deserializeContent passes them to the Quaternion
    /// constructor as x, y, z, w, the order that constructor takes.
    /// </summary>
    [Serializable]
    public class SerializableQuaternion
    {
        float w;
        float x;
        float y;
        float z;

        public SerializableQuaternion(Quaternion feed)
        {
            w = feed.w;
            x = feed.x;
            y = feed.y;
            z = feed.z;
        }

        public Quaternion deserializeContent()
        {
            return new Quaternion(x, y, z, w);
        }
    }

    /// <summary>
    /// Two-float wrapper used for the remembered camera rotation.
    /// </summary>
    [Serializable]
    public class SerializableVector2
    {
        float x;
        float y;

        public SerializableVector2(Vector2 feed)
        {
            x = feed.x;
            y = feed.y;
        }

        public Vector2 deserializeContent()
        {
            return new Vector2(x, y);
        }
    }


    /// <summary>
    /// Each frame, input is processed first, then the fullscreen timer, then the zero-size check,
    /// and then, while the menu is open, the help panels are looked up. The lookups end the frame
    /// early until the key/joy panels and the settings container exist, so the device switch at the
    /// end only runs once they are found.
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();
        scanFunctionKeys();

        // The counter runs down by frame time. With the 0.5 set below, fullscreen is reapplied on
        // the first frame after half a second has passed.
        if (resetFullScreenCounter > 0f) resetFullScreenCounter -= Time.deltaTime;

        if (resetFullScreen && resetFullScreenCounter <= 0f)
        {
            gameSettings.isFullScreen = true;
            applyResolution();
            resetFullScreen = false;
            resetFullScreenCounter = 0f;
        }

        // Dirty Workaround for "fullscreen crash"
        if (Screen.currentResolution.width == 0 || Screen.currentResolution.height == 0 || Screen.width == 0 || Screen.height == 0 || Screen.currentResolution.refreshRate == 0)
        {
            // Any zero screen size or refresh rate while fullscreen switches to windowed at once
            // and arms the timer above. A zero size seen while already windowed is left alone.
            if (gameSettings.isFullScreen) 
            {
                gameSettings.isFullScreen = false;
                applyResolution();
                resetFullScreen = true;
                resetFullScreenCounter = 0.5f;
            }
        }

        if (menuIsOpen)
        {
            // Panels are found by tag; the return leaves the rest of this block to a later frame.
            if ((key_controls == null) || (joy_controls == null))
            {
                key_controls = GameObject.FindGameObjectWithTag("menu_controls_keys");
                joy_controls = GameObject.FindGameObjectWithTag("menu_controls_joy");
                return;
            }

            if (lastTextCanvas == null) lastTextCanvas = GameObject.FindGameObjectWithTag("lastTextCanvas");
            if (lastTextCanvasTitle == null) lastTextCanvasTitle = GameObject.FindGameObjectWithTag("lastTextCanvasTitle");
            if (menu_buttons_change == null) menu_buttons_change = GameObject.FindGameObjectWithTag("menu_buttons_change");
            if (menu_buttons_confirm_cancel == null) menu_buttons_confirm_cancel = GameObject.FindGameObjectWithTag("menu_buttons_confirm_cancel");
            if (menu_buttons_back == null) menu_buttons_back = GameObject.FindGameObjectWithTag("menu_buttons_back");

            if (settings_container == null)
            {
                settings_container = GameObject.FindGameObjectWithTag("menu_settings_container");
                return;
            }

            // Exactly one of the two help panels is visible, matching the active input device.
            if (SingletonObject<ManagesInput>.getInstance().useKeyboardInput() == false)
            {
                key_controls.SetActive(false);
                joy_controls.SetActive(true);
            }
            else
            {
                key_controls.SetActive(true);
                joy_controls.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Pauses the game under the menu. Each thing is recorded before it is changed, so
    /// deactivateMenu can undo exactly this set; objects created while the menu is open are not in
    /// the lists.
    /// </summary>
    public void activateMenu()
    {
        // Store the current AI flag, then force non-hostile AI while the menu is open.
        menuAIHostility = noHostileAI;
        noHostileAI = true;

        // Sources are paused rather than stopped, so playback resumes at the same point.
        if (SingletonObject<ManagesSound>.getInstance().musicSource.isPlaying)
        {
            SingletonObject<ManagesSound>.getInstance().musicSource.Pause();
            musicWasPlaying = true;
        }

        if (SingletonObject<ManagesSound>.getInstance().ambientSource.isPlaying)
        {
            SingletonObject<ManagesSound>.getInstance().ambientSource.Pause();
            ambientWasPlaying = true;
        }

        SingletonObject<ManagesSound>.getInstance().playSound(Sounds.ACTIVATE, 0.6f);
        
        // The list is rebuilt on each open. Only active, non-kinematic bodies are frozen and
        // listed, so closing never makes an already kinematic body dynamic.
        nonKinematicRigidbodies.Clear();

        Rigidbody[] allObjects = FindObjectsOfType(typeof(Rigidbody)) as Rigidbody[];

        foreach (Rigidbody rb in allObjects)
        {
            if (rb.isKinematic == false && rb.gameObject.active)
            {
                nonKinematicRigidbodies.Add(rb);
                rb.isKinematic = true;
            }
        }

        // Only systems that are playing are paused and listed.
        playingParticleSystems.Clear();

        ParticleSystem[] allParticles = FindObjectsOfType(typeof(ParticleSystem)) as ParticleSystem[];

        foreach (ParticleSystem p in allParticles)
        {
            if (p.isPlaying)
            {
                p.Pause();
                playingParticleSystems.Add(p); 
            }
        }

        // Every animator is recorded and frozen whatever its speed, including ones already at 0,
        // so closing restores 0 to those.
        animatorSpeeds.Clear();

        Animator[] allAnimators = FindObjectsOfType(typeof(Animator)) as Animator[];

        foreach (Animator a in allAnimators)
        {
            animatorSpeeds[a] = a.speed;
            a.speed = 0f;
        }

        // The menu UI is the first child of the object tagged mainMenu; that object must exist or
        // this line throws.
        GameObject.FindGameObjectWithTag("mainMenu").transform.GetChild(0).gameObject.SetActive(true);

        if (lastTextCanvas == null) lastTextCanvas = GameObject.FindGameObjectWithTag("lastTextCanvas");
        if (lastTextCanvasTitle == null) lastTextCanvasTitle = GameObject.FindGameObjectWithTag("lastTextCanvasTitle");

        menuIsHidden = false;

        // Only movement and abilities the player currently has are taken, and the toggles remember
        // which.
        if (SingletonObject<ManagesPlayer>.getInstance().playerValues.canMove)
        {
            SingletonObject<ManagesPlayer>.getInstance().canMove(false);
            menuMoveToggle = true;
        }

        if (SingletonObject<ManagesPlayer>.getInstance().playerValues.canUseAbilities)
        {
            SingletonObject<ManagesPlayer>.getInstance().canUseAbilities(false);
            menuAbilitiesToggle = true;
        }

        // Clears axis state so the button that opened the menu is not read again as menu input.
        Input.ResetInputAxes();

        updateSettingsMenu();

        // The entry reset comes after rendering, so the cursor is placed again below at entry 0.
        // currentMenuSection keeps whatever deactivateMenu left, which is 0.
        currentMenuEntry = 0;

        updateUICursor();

        // The menu counts as open from here; canCloseMenu stays false until the open button is
        // released.
        canCloseMenu = false;
        menuIsOpen = true;
    }

    /// <summary>
    /// Undoes activateMenu and saves settings. The indexes are reset even when the menu is not
    /// open, so calling this on a closed menu, as reset does, still returns navigation to the first
    /// screen and entry.
    /// </summary>
    public void deactivateMenu()
    {
        currentMenuEntry = 0;
        currentMenuSection = 0;

        if (menuIsOpen == false) return;

        // A hidden menu is already off screen, so it is not hidden again.
        if (menuIsHidden == false)
        {
            GameObject.FindGameObjectWithTag("mainMenu").transform.GetChild(0).gameObject.SetActive(false);
        }

        menuIsHidden = false;
        // The resolution chosen in the menu is applied when the menu closes.
        applyResolution();

        if (menuMoveToggle) SingletonObject<ManagesPlayer>.getInstance().canMove(true);
        menuMoveToggle = false;

        if (menuAbilitiesToggle) SingletonObject<ManagesPlayer>.getInstance().canUseAbilities(true);
        menuAbilitiesToggle = false;

        canCloseMenu = false;
        menuIsOpen = false;
        // Blocks reopening for one second; scanFunctionKeys counts this down.
        menuReOpenDelay = 1f;

        // Null checks skip objects destroyed while the menu was open.
        foreach (Rigidbody rb in nonKinematicRigidbodies)
        {
            if (rb != null) rb.isKinematic = false;
        }

        foreach (ParticleSystem p in playingParticleSystems)
        {
            if (p != null) p.Play();
        }

        // Animators are looked up again instead of taken from the dictionary. Ones added while
        // paused get speed 1, and destroyed ones are simply absent.
        Animator[] allAnimators = FindObjectsOfType(typeof(Animator)) as Animator[];

        foreach (Animator a in allAnimators)
        {
            if (a != null)
            {
                a.speed = animatorSpeeds.ContainsKey(a) ? animatorSpeeds[a] : 1f;
            }
        }

        noHostileAI = menuAIHostility;

        if (musicWasPlaying)
        {
            SingletonObject<ManagesSound>.getInstance().musicSource.Play();
            musicWasPlaying = false;
        }

        if (ambientWasPlaying)
        {
            SingletonObject<ManagesSound>.getInstance().ambientSource.Play();
            ambientWasPlaying = false;
        }

        SingletonObject<ManagesInput>.getInstance().toggleMouseStateForLinux();

        // Writes settings, subject to the one-second limit in saveSettings. menuIsOpen is already
        // false here, so the mixer's music and ambient values go into gameSettings.
        saveSettings();
    }

    /// <summary>
    /// Redraws the current screen, cursor and help icons. Nothing is drawn until an object tagged
    /// menu_settings_container exists.
    /// </summary>
    public void updateSettingsMenu()
    {
        SingletonObject<ManagesInput>.getInstance().toggleMouseStateForLinux();

        if (settings_container == null)
        {
            settings_container = GameObject.FindGameObjectWithTag("menu_settings_container");
        }
        

        if (settings_container != null)
        {
            replaceSettingsContainer(getCurrentMenu());
            updateUICursor();
            updateUIButtons();
        }
    }

    /// <summary>
    /// Rebuilds the menu text from every section whose type matches, and each entry adds one line
    /// ending in a newline. Save and load entries first add slot info (empty label, autosave label
    /// or saveGameInfo) and then their name, so the name follows the info on the same line. Setting
    /// entries show their name, " : " and the current value.
    /// </summary>
    public void replaceSettingsContainer(MenuType menuType)
    {
        Text settings_container_text = settings_container.GetComponent<Text>();

        settings_container_text.text = String.Empty;

        foreach (MenuSection section in menuSections)
        {
            if (section.type == menuType)
            {
                // Sections with hideLog hide the log panel and others show it; the title object is
                // expected to exist whenever the canvas does.
                if (section.hideLog == true && lastTextCanvas != null)
                {
                    lastTextCanvas.SetActive(false);
                    lastTextCanvasTitle.SetActive(false);
                }
                else if (lastTextCanvas != null)
                {
                    lastTextCanvas.SetActive(true);   
                    lastTextCanvasTitle.SetActive(true);   
                }                   

                foreach (MenuEntry entry in section.entries)
                {
                    // Confirm entries name the slot in question, for example "... Savegame Slot
                    // 3".
                    if (entry.action == MenuAction.CONFIRM_SAVEGAME)
                    {
                        settings_container_text.text += entry.name + " Savegame Slot " + lastChosenSaveGameSlot + "\n";
                    }
                    else if (entry.action == MenuAction.CONFIRM_LOADGAME)
                    {
                        settings_container_text.text += entry.name + " Loading Slot " + lastChosenSaveGameSlot + "\n";
                    }
                    else
                    {
                        // Protected and autosave slots get no info prefix on the save screen, only
                        // their name.
                        if (entry.action == MenuAction.SAVE_GAME && entry.protectedSavegame == false && entry.autoSaveGame == false)
                        {
                            if (saveGameExists(entry.savegameSlot))
                            {
                                settings_container_text.text += saveGameInfo(entry.savegameSlot);
                            }
                            else
                            {
                                settings_container_text.text += "Empty Slot";
                            }
                        }

                        // Load entries get a "(Backup)" prefix for protected slots, then an
                        // autosave label or slot info, then " (current)" when the slot is the one
                        // autosaves go to.
                        if (entry.action == MenuAction.LOAD_GAME)
                        {
                            if (entry.protectedSavegame) settings_container_text.text += "(Backup) ";

                            if (entry.autoSaveGame)
                            {
                                if (saveGameExists(entry.savegameSlot))
                                {
                                    settings_container_text.text += "Autosave Channel " + entry.savegameSlot;
                                }
                                else
                                {
                                    settings_container_text.text += "Empty Autosave Channel " + entry.savegameSlot;
                                }
                            }
                            else
                            {
                                if (saveGameExists(entry.savegameSlot))
                                {
                                    settings_container_text.text += saveGameInfo(entry.savegameSlot);
                                }
                                else
                                {
                                    settings_container_text.text += "Empty Slot";
                                }
                            }

                            if (entry.savegameSlot == currentSaveGameSlot)
                            {
                                settings_container_text.text += " (current)";
                            }
                        }

                        if (entry.action == MenuAction.CHANGE_SETTING)
                        {
                            settings_container_text.text += entry.name + " : ";

                            if (entry.isSetting == Setting.FULLSCREEN)
                            {
                                settings_container_text.text += (gameSettings.isFullScreen) ? "ON" : "OFF";
                            }

                            // A stale index is pulled back before reading; index 7 with 5
                            // resolutions becomes 4. The value is shown as width "x" height.
                            if (entry.isSetting == Setting.RESOLUTION && resolutionTypes.Count > 0)
                            {
                                if (gameSettings.currentResolutionIndex >= resolutionTypes.Count)
                                {
                                    gameSettings.currentResolutionIndex = resolutionTypes.Count - 1;
                                }

                                KeyValuePair<Int32, Int32> currentResolutionType = resolutionTypes.GetRange(gameSettings.currentResolutionIndex, 1)[0];
                                settings_container_text.text += currentResolutionType.Key + "x" + currentResolutionType.Value;
                            }
                            else if (entry.isSetting == Setting.RESOLUTION)
                            {
                                // With no resolution list the row shows no value, and a system
                                // message is raised instead.
                                showSystemMessage("Error: Game couldn't get a list of supported resolutions.", 3.0f);
                            }

                            if (entry.isSetting == Setting.CAMERA_ADJUSTMENT_SPEED)
                            {
                                settings_container_text.text += cameraSettings.additionalMovementRotationSpeed;
                            }

                            if (entry.isSetting == Setting.CAMERA_AUTOMATIC_ROTATION)
                            {
                                settings_container_text.text += (cameraSettings.additionalMovementRotation) ? "ON" : "OFF";
                            }

                            // For both invert options, 1 is shown as ON; the stored value is the
                            // multiplier, not a flag.
                            if (entry.isSetting == Setting.CAMERA_INVERT_Y)
                            {
                                settings_container_text.text += (cameraSettings.cameraInvertValueY == 1f) ? "ON" : "OFF";
                            }

                            if (entry.isSetting == Setting.CAMERA_INVERT_X)
                            {
                                settings_container_text.text += (cameraSettings.cameraInvertValueX == 1f) ? "ON" : "OFF";
                            }

                            if (entry.isSetting == Setting.CAMERA_SPEED_X)
                            {
                                settings_container_text.text += cameraSettings.horizontalAdjustment;
                            }

                            if (entry.isSetting == Setting.CAMERA_SPEED_Y)
                            {
                                settings_container_text.text += cameraSettings.verticalAdjustment;
                            }

                            // Post-processing rows read the post-processing manager's allowed
                            // state, not gameSettings.
                            if (entry.isSetting == Setting.GRAPHICS_ANTI_ALIASING)
                            {
                                settings_container_text.text += (SingletonObject<ManagesPostProcessing>.getInstance().IsProcessingAllowed(PostProcessingTypes.ANTI_ALIASING)) ? "ON" : "OFF";
                            }

                            if (entry.isSetting == Setting.GRAPHICS_BLOOM)
                            {
                                settings_container_text.text += (SingletonObject<ManagesPostProcessing>.getInstance().IsProcessingAllowed(PostProcessingTypes.BLOOM)) ? "ON" : "OFF";
                            }

                            if (entry.isSetting == Setting.GRAPHICS_REFLECTIONS)
                            {
                                // Reflections read ON when they are not disabled.
                                settings_container_text.text += (gameSettings.reflectionsDisabled) ? "OFF" : "ON";
                            }

                            // Enum names are printed as they are, for example MEDIUM.
                            if (entry.isSetting == Setting.GRAPHICS_QUALITY)
                            {
                                settings_container_text.text += gameSettings.currentQualityType;
                            }

                            if (entry.isSetting == Setting.GRAPHICS_VIEW_DISTANCE)
                            {
                                settings_container_text.text += cameraSettings.viewDistance;
                            }

                            // Volumes come from the sound manager as a readable number, followed
                            // by %.
                            if (entry.isSetting == Setting.SOUND_VOLUME_AMBIENT)
                            {
                                settings_container_text.text += SingletonObject<ManagesSound>.getInstance().getHumanReadableVolume(AudioSources.AMBIENT) + "%";
                            }

                            if (entry.isSetting == Setting.SOUND_VOLUME_MAIN)
                            {
                                settings_container_text.text += SingletonObject<ManagesSound>.getInstance().getHumanReadableVolume(AudioSources.MAIN) + "%";
                            }

                            if (entry.isSetting == Setting.SOUND_VOLUME_MUSIC)
                            {
                                settings_container_text.text += SingletonObject<ManagesSound>.getInstance().getHumanReadableVolume(AudioSources.MUSIC) + "%";
                            }

                            if (entry.isSetting == Setting.SOUND_VOLUME_SOUND_FX)
                            {
                                settings_container_text.text += SingletonObject<ManagesSound>.getInstance().getHumanReadableVolume(AudioSources.FX) + "%";
                            }

                            settings_container_text.text += "\n";
                        }
                        else
                        {
                            settings_container_text.text += entry.name + "\n";
                        }
                    }
                }

                // Confirm screens append the target slot's info and a question below the entries.
                if (section.type == MenuType.CONFIRM_SAVEGAME)
                {
                    settings_container_text.text += "\n" + saveGameInfo(lastChosenSaveGameSlot) + "\n";
                    settings_container_text.text += "\nDo you want to overwrite\nthis savegame?";
                }

                if (section.type == MenuType.CONFIRM_LOADGAME)
                {
                    settings_container_text.text += "\n" + saveGameInfo(lastChosenSaveGameSlot) + "\n";
                    settings_container_text.text += "\nLoading a slot overwrites\nyour current auto save.\nA backup will be created.";
                }
            }            
        }
    }

    /// <summary>
    /// Builds the resolution list once, picks the entry at currentResolutionIndex and applies it at
    /// 60 Hz with the current fullscreen flag. With no stored size or an out-of-range index it uses
    /// the last, widest entry: with three entries and index 5 it uses index 2 and stores that size
    /// back into gameSettings.
    /// </summary>
    public void applyResolution()
    {
        if (!loadedResolutions)
        {
            // The list is built only while loadedResolutions is false. An empty result returns
            // before the flag is set, so the next call tries again.
            Resolution[] allResolutions = Screen.resolutions;

            if (Screen.resolutions.Length == 0) return; // Someone is playing on a Virtual Console We can't get resolutions here :(

            foreach (Resolution r in allResolutions)
            {
                // Entries with zero width or height are skipped.
                if (r.width > 0 && r.height > 0)
                {
                    resolutionTypes.Add(new KeyValuePair<Int32, Int32>(r.width, r.height));
                }
            }

            // Sorted by width only; List.Sort does not keep the order of entries with equal width.
            resolutionTypes.Sort((x, y) => x.Key.CompareTo(y.Key));

            loadedResolutions = true;
        }

        if (resolutionTypes.Count == 0) return; // Someone is playing on a Virutal Console We can't get resolutions here :(

        // Falls back to the widest entry when no size was stored or the index is past the end.
        if (gameSettings.resolutionX == 0 || gameSettings.resolutionY == 0 || gameSettings.currentResolutionIndex >= resolutionTypes.Count)
        {
            gameSettings.currentResolutionIndex = resolutionTypes.Count - 1;
        }

        // GetRange(i, 1)[0] reads the single entry at index i.
        KeyValuePair<Int32, Int32> currentResolutionType = resolutionTypes.GetRange(gameSettings.currentResolutionIndex, 1)[0];

        gameSettings.resolutionX = currentResolutionType.Key;
        gameSettings.resolutionY = currentResolutionType.Value;

        Screen.SetResolution(gameSettings.resolutionX, gameSettings.resolutionY, gameSettings.isFullScreen, 60);
        SingletonObject<ManagesInput>.getInstance().toggleMouseStateForLinux();
    }

    /// <summary>
    /// Moves the arrow to the highlighted line: y = 210.8 minus the entry index times one line
    /// height, where a line is font size times vertical scale times 1.375. With font size 20 and
    /// scale 1, entry 2 sits at 210.8 - 2 * 27.5 = 155.8. settings_container must already be set.
    /// </summary>
    public void updateUICursor()
    {
        if (UICursor == null)
        {
            UICursor = GameObject.FindGameObjectWithTag("menu_ui_arrow");
        }

        if (UICursor != null)
        {
            Vector3 tmpUICursorPosition = UICursor.transform.localPosition;
            tmpUICursorPosition.y = 210.8f - (currentMenuEntry * ((settings_container.GetComponent<Text>().fontSize * settings_container.transform.localScale.y) * 1.375f));
            UICursor.transform.localPosition = tmpUICursorPosition;
        }
    }

    /// <summary>
    /// Highlighted entry of the current screen; this throws if the screen has no entries.
    /// </summary>
    public MenuEntry getCurrentMenuEntry()
    {
        return (menuSections[currentMenuSection].entries[currentMenuEntry]);
    }

    public MenuType getCurrentMenu()
    {
        return (menuSections[currentMenuSection].type);
    }

    public MenuType getParentMenu()
    {
        return (menuSections[currentMenuSection].parentMenu);
    }

    /// <summary>
    /// Switches to the screen of the given type and highlights its first entry. In the
    /// settings_start scene, saving, loading and returning to the menu are refused with a message
    /// and nothing changes. Target NONE closes the menu once canCloseMenu is set. If no section has
    /// the target type the current section stays; if several do, the last one wins.
    /// </summary>
    public void changeMenuSection(MenuType targetMenu)
    {
        if (targetMenu == MenuType.SAVE_GAME)
        {
            if (SceneManager.GetActiveScene().name == "settings_start")
            {
                showSystemMessage("Cannot save game in the hub.", 2.0f);
                return;
            }
        }

        if (targetMenu == MenuType.LOAD_GAME)
        {
            if (SceneManager.GetActiveScene().name == "settings_start")
            {
                showSystemMessage("You have to choose an autosave channel first.", 2.0f);
                return;
            }
        }

        if (targetMenu == MenuType.CONFIRM_RETURN_TO_MENU)
        {
            if (SceneManager.GetActiveScene().name == "settings_start")
            {
                showSystemMessage("You're already there. Nothing to do.", 2.0f);
                return;
            }
        }
        
        if (targetMenu == MenuType.NONE && canCloseMenu)
        {
            deactivateMenu();
        }

        for (Int32 i = 0; i < menuSections.Length; i++)
        {
            if (menuSections[i].type == targetMenu) currentMenuSection = i;
        }

        currentMenuEntry = 0;
        updateSettingsMenu();
    }

    /// <summary>
    /// Moves the highlight by direction. With a controller it wraps around; with keyboard and mouse
    /// it stops at the ends. On a 4-entry screen, index 3 plus 1 becomes 0 with a controller and
    /// stays 3 with the keyboard.
    /// </summary>
    public void changeMenuEntry(Int32 direction)
    {
        currentMenuEntry += direction;

        if (SingletonObject<ManagesInput>.getInstance().useKeyboardInput() == false)
        {
            if (currentMenuEntry >= menuSections[currentMenuSection].entries.Length) currentMenuEntry = 0;
            if (currentMenuEntry < 0) currentMenuEntry = menuSections[currentMenuSection].entries.Length - 1;
        }
        else
        {
            currentMenuEntry = Mathf.Clamp(currentMenuEntry, 0, menuSections[currentMenuSection].entries.Length - 1);
        }
    }

    /// <summary>
    /// All help icons are hidden first. Then the vertical-move icon for the device is shown, the
    /// scroll icon unless the log is hidden, a change icon for sliders or toggles, and the back
    /// icon when the screen has a parent. Every tagged object must exist, since they are used
    /// without null checks.
    /// </summary>
    public void updateUIButtons()
    {
        if (menu_buttons_change == null) menu_buttons_change = GameObject.FindGameObjectWithTag("menu_buttons_change");
        if (menu_buttons_change_scroll == null) menu_buttons_change_scroll = GameObject.FindGameObjectWithTag("menu_buttons_change_scroll");
        if (menu_buttons_change_keyboard == null) menu_buttons_change_keyboard = GameObject.FindGameObjectWithTag("menu_buttons_change_keyboard");
        if (menu_buttons_mouse_scroll == null) menu_buttons_mouse_scroll = GameObject.FindGameObjectWithTag("menu_buttons_scroll");
        if (menu_buttons_mouse_vertical == null) menu_buttons_mouse_vertical = GameObject.FindGameObjectWithTag("menu_buttons_mouse_vertical");
        if (menu_buttons_left_stick_vertical == null) menu_buttons_left_stick_vertical = GameObject.FindGameObjectWithTag("menu_buttons_left_stick_vertical");
        if (menu_buttons_left_stick_horizontal == null) menu_buttons_left_stick_horizontal = GameObject.FindGameObjectWithTag("menu_buttons_left_stick_horizontal");
        if (menu_buttons_right_stick_vertical == null) menu_buttons_right_stick_vertical = GameObject.FindGameObjectWithTag("menu_buttons_right_stick_vertical");
        if (menu_buttons_confirm_cancel == null) menu_buttons_confirm_cancel = GameObject.FindGameObjectWithTag("menu_buttons_confirm_cancel");
        if (menu_buttons_back == null) menu_buttons_back = GameObject.FindGameObjectWithTag("menu_buttons_back");
        if (menu_buttons_back_keyboard == null) menu_buttons_back_keyboard = GameObject.FindGameObjectWithTag("menu_buttons_back_keyboard");

        menu_buttons_change.SetActive(false);
        menu_buttons_confirm_cancel.SetActive(false);
        menu_buttons_back.SetActive(false);
        menu_buttons_back_keyboard.SetActive(false);

        menu_buttons_left_stick_horizontal.SetActive(false);
        menu_buttons_left_stick_vertical.SetActive(false);
        menu_buttons_right_stick_vertical.SetActive(false);

        menu_buttons_mouse_vertical.SetActive(false);
        menu_buttons_mouse_scroll.SetActive(false);
        menu_buttons_change_scroll.SetActive(false);

        menu_buttons_change_keyboard.SetActive(false);
        menu_buttons_change_scroll.SetActive(false);

        if (SingletonObject<ManagesInput>.getInstance().useKeyboardInput())
        {
            menu_buttons_mouse_vertical.SetActive(true);
            if (menuSections[currentMenuSection].hideLog == false)
            {
                menu_buttons_mouse_scroll.SetActive(true);
            }
        }
        else
        {
            menu_buttons_left_stick_vertical.SetActive(true);
            if (menuSections[currentMenuSection].hideLog == false)
            {
                menu_buttons_right_stick_vertical.SetActive(true);
            }
        }

        if (getCurrentMenuEntry().isSlider)
        {
            if (SingletonObject<ManagesInput>.getInstance().useKeyboardInput())
            {
                menu_buttons_change_scroll.SetActive(true);
            }
            else
            {
                menu_buttons_left_stick_horizontal.SetActive(true);
            }
        }
        else if (getCurrentMenuEntry().action == MenuAction.CHANGE_SETTING)
        {
            if (SingletonObject<ManagesInput>.getInstance().useKeyboardInput())
            {
                menu_buttons_change_keyboard.SetActive(true);
            }
            else
            {
                menu_buttons_change.SetActive(true);
            }
        }

        if (getParentMenu() != MenuType.NONE)
        {
            // Back
            if (SingletonObject<ManagesInput>.getInstance().useKeyboardInput())
            {
                menu_buttons_back_keyboard.SetActive(true);
            }
            else
            {
                menu_buttons_back.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Called every frame from OnUpdate. In order it handles opening the menu, arming canCloseMenu
    /// and counting down the repeat delays. It then handles menu input (back, log scroll, cursor,
    /// confirm, left/right changes), and finally debug break, self-destruct and first person
    /// outside text scenes. A system message or exit prompt on screen stops everything after the
    /// delay countdown for that frame.
    /// </summary>
    public void scanFunctionKeys()
    {
        // Opening needs a clear screen (blackScreenValue 0), the open button, a closed menu whose
        // reopen delay has run out, a living player, and either full player control or an active
        // text scene.
        if (textGenerator != null && textGenerator.blackScreenValue == 0f)
        {
            if (SingletonObject<ManagesInput>.getInstance().getInput(InputCases.SHOW_CONTROLS) > 0f && menuIsOpen == false && menuReOpenDelay == 0f && (SingletonObject<ManagesPlayer>.getInstance().playerAliveStatus.hasDied() == false))
            {
                if ((SingletonObject<ManagesPlayer>.getInstance().playerValues.canMove && SingletonObject<ManagesPlayer>.getInstance().playerValues.canUseAbilities) || (textSceneIsActive == true))
                {
                    activateMenu();
                    return;
                }
            }
        }

        // The open button must be seen released once before it can close the menu.
        if (menuIsOpen && SingletonObject<ManagesInput>.getInstance().getInput(InputCases.SHOW_CONTROLS) == 0f && !canCloseMenu)
        {
            canCloseMenu = true;
        }

        // Each delay counts down by frame time and is clamped to exactly 0, because the input
        // below is accepted only when a delay equals 0.
        if (menuReOpenDelay > 0f) menuReOpenDelay -= Time.deltaTime;
        else menuReOpenDelay = 0f;

        if (scrollTextLogDelay > 0f) scrollTextLogDelay -= Time.deltaTime;
        else scrollTextLogDelay = 0f;

        if (menuCursorDelay > 0f) menuCursorDelay -= Time.deltaTime;
        else menuCursorDelay = 0f;

        if (menuChangeEntryDelay > 0f) menuChangeEntryDelay -= Time.deltaTime;
        else menuChangeEntryDelay = 0f;

        if (hideMenuDelay > 0f) hideMenuDelay -= Time.deltaTime;
        else hideMenuDelay = 0f;

        if (textGenerator != null)
        {
            // While a system message or exit prompt shows, menu and gameplay input are ignored;
            // the delays above still run.
            if (textGenerator.systemMessageUptime > 0.0f || textGenerator.exitPrompt) return;
        }

        if (menuIsOpen)
        {
            // Back is the open button (after the change delay), B or dash. On the root screen it
            // closes the menu; elsewhere it goes to the parent screen.
            if ((menuChangeEntryDelay == 0f && SingletonObject<ManagesInput>.getInstance().getInput(InputCases.SHOW_CONTROLS) > 0f) || SingletonObject<ManagesInput>.getInstance().getInput(InputCases.B_BUTTON) > 0f || SingletonObject<ManagesInput>.getInstance().getInput(InputCases.DASH) > 0f)
            {
                if (menuSections[currentMenuSection].type == MenuType.ROOT && canCloseMenu)
                {
                    deactivateMenu();
                }
                else
                {
                    changeMenuSection(menuSections[currentMenuSection].parentMenu);
                }

                Input.ResetInputAxes();
                menuChangeEntryDelay = 0.2f;
            }

            // Log scrolling: the condition reads as (keyboard and scroll wheel) or analog Y beyond
            // 0.4. Positive input adds 100 to the offset and negative input subtracts 100, and the
            // result is clamped to the range described at textLogDisplayOffset.
            if (scrollTextLogDelay == 0f)
            {
                if (SingletonObject<ManagesInput>.getInstance().useKeyboardInput() && Mathf.Abs(SingletonObject<ManagesInput>.getInstance().getInput(InputCases.MOUSE_SCROLLWHEEL)) > 0f || Mathf.Abs(SingletonObject<ManagesInput>.getInstance().getInput(InputCases.ANALOG_Y)) > 0.4f)
                {
                    if (lastTextLog.Length > textLogDisplayLength)
                    {
                        if (SingletonObject<ManagesInput>.getInstance().getInput(InputCases.MOUSE_SCROLLWHEEL) > 0f || SingletonObject<ManagesInput>.getInstance().getInput(InputCases.ANALOG_Y) > 0f)
                        {
                            textLogDisplayOffset += 100;
                        }
                        else
                        {
                            textLogDisplayOffset -= 100;
                        }

                        textLogDisplayOffset = Mathf.Clamp(textLogDisplayOffset, -lastTextLog.Length + textLogDisplayLength, 0);
                        scrollTextLogDelay = 0.05f;
                    }
                }
            }

            if (menuCursorDelay == 0f)
            {
                // Cursor input is the stick beyond 0.4, or mouse Y beyond 0.1 with keyboard input.
                // Positive up/down or negative mouse Y moves to the previous entry, and anything
                // else to the next. The repeat delay is 0.1 s on keyboard and 0.2 s on controller.
                if ((SingletonObject<ManagesInput>.getInstance().useKeyboardInput() && Mathf.Abs(SingletonObject<ManagesInput>.getInstance().getInput(InputCases.MOUSE_Y)) > 0.1f) || Mathf.Abs(SingletonObject<ManagesInput>.getInstance().getInput(InputCases.MOVE_UP_DOWN)) > 0.4f)
                {
                    if (SingletonObject<ManagesInput>.getInstance().getInput(InputCases.MOVE_UP_DOWN) > 0f || SingletonObject<ManagesInput>.getInstance().getInput(InputCases.MOUSE_Y) < 0f)
                    {
                        changeMenuEntry(-1);
                    }
                    else
                    {
                        changeMenuEntry(1);
                    }

                    updateUICursor();
                    updateUIButtons();

                    if (SingletonObject<ManagesInput>.getInstance().useKeyboardInput())
                    {
                        menuCursorDelay = 0.1f;
                    }
                    else
                    {
                        menuCursorDelay = 0.2f;
                    }
                }
            }

            // Confirm is the jump button, once the change delay is 0; the effect depends on the
            // highlighted entry's action.
            if (menuChangeEntryDelay == 0f && SingletonObject<ManagesInput>.getInstance().getInput(InputCases.JUMP) > 0f)
            {
                if (getCurrentMenuEntry().action == MenuAction.OPEN_MENU)
                {
                    changeMenuSection(getCurrentMenuEntry().menuName);
                }
                else if (getCurrentMenuEntry().action == MenuAction.CLOSE_MENU)
                {
                    changeMenuSection(menuSections[currentMenuSection].parentMenu);
                }
                else if (getCurrentMenuEntry().action == MenuAction.EXIT_GAME)
                {
                    Application.Quit();
                }
                else if (getCurrentMenuEntry().action == MenuAction.RETURN_TO_MENU)
                {
                    // Return to menu autosaves first, then loads the hub scene.
                    writeSaveGame(false, String.Empty);
                    SceneManager.LoadScene("settings_start");
                }
                else if (getCurrentMenuEntry().action == MenuAction.LOAD_GAME)
                {
                    // Load goes on to the confirm screen only when the slot file exists.
                    if (saveGameExists(getCurrentMenuEntry().savegameSlot))
                    {
                        lastChosenSaveGameSlot = getCurrentMenuEntry().savegameSlot;
                        changeMenuSection(MenuType.CONFIRM_LOADGAME);
                    }
                }
                else if (getCurrentMenuEntry().action == MenuAction.CONFIRM_LOADGAME)
                {
                    // Confirm load reads the current autosave first. Unless slot 10 itself is
                    // loaded, the present state is written to slot 10 before loading. When slot 10
                    // is the one loaded, the autosave read here is written into slot 10
                    // afterwards, so slot 10 then holds that earlier autosave.
                    SaveGame currentAutoSaveGame = getSaveGame(currentSaveGameSlot);

                    if (lastChosenSaveGameSlot != 10)
                    {
                        writeSaveGame(true, savegamefile + 10);
                    }

                    loadSaveGame(lastChosenSaveGameSlot);

                    if (lastChosenSaveGameSlot == 10)
                    {
                        writeCustomSaveGameBinary(currentAutoSaveGame, savegamefile + 10);
                    }
                }
                else if (getCurrentMenuEntry().action == MenuAction.SAVE_GAME)
                {
                    // Save writes an empty, unprotected slot at once and closes the menu. An
                    // occupied slot goes to the overwrite confirm screen, and protected slots are
                    // refused with a message.
                    if (getCurrentMenuEntry().protectedSavegame == false)
                    {
                        if (!saveGameExists(getCurrentMenuEntry().savegameSlot))
                        {
                            // This literal prefix must match savegamefile, which saveGameExists
                            // and getSaveGame use to find the file.
                            String saveGameName = "savegame-" + getCurrentMenuEntry().savegameSlot;
                            writeSaveGame(true, saveGameName);
                            showSystemMessage("Created Savegame: " + saveGameInfo(getCurrentMenuEntry().savegameSlot), 2.0f);
                            deactivateMenu();
                        }
                        else
                        {
                            lastChosenSaveGameSlot = getCurrentMenuEntry().savegameSlot;
                            changeMenuSection(MenuType.CONFIRM_SAVEGAME);
                        }
                    }
                    else
                    {
                        showSystemMessage("You cannot overwrite this savegame.", 2.0f);
                    }

                    updateSettingsMenu();
                }
                else if (getCurrentMenuEntry().action == MenuAction.CONFIRM_SAVEGAME)
                {
                    // A confirmed overwrite writes the current state into the chosen slot with no
                    // backup step, since overwriteSaveGameName is true.
                    String saveGameName = "savegame-" + lastChosenSaveGameSlot;

                    writeSaveGame(true, saveGameName);
                    showSystemMessage("Created Savegame: " + saveGameInfo(lastChosenSaveGameSlot), 2.0f);
                    deactivateMenu();
                }
                else if (getCurrentMenuEntry().action == MenuAction.CHANGE_SETTING && !getCurrentMenuEntry().isSlider)
                {
                    // Toggle settings: each confirm flips one value, then the screen is redrawn.
                    if (getCurrentMenuEntry().isSetting == Setting.CAMERA_AUTOMATIC_ROTATION)
                    {
                        if (cameraSettings.additionalMovementRotation) cameraSettings.additionalMovementRotation = false;
                        else cameraSettings.additionalMovementRotation = true;
                    }

                    // Fullscreen is applied at once through applyResolution.
                    if (getCurrentMenuEntry().isSetting == Setting.FULLSCREEN)
                    {
                        if (gameSettings.isFullScreen) gameSettings.isFullScreen = false;
                        else gameSettings.isFullScreen = true;

                        applyResolution();
                    }

                    // Multiplying by -1 flips the value between 1 and -1.
                    if (getCurrentMenuEntry().isSetting == Setting.CAMERA_INVERT_Y)
                    {
                        cameraSettings.cameraInvertValueY *= -1f;
                    }

                    if (getCurrentMenuEntry().isSetting == Setting.CAMERA_INVERT_X)
                    {
                        cameraSettings.cameraInvertValueX *= -1f;
                    }

                    // For anti-aliasing and bloom, the manager's notAllowedProcessings flag and
                    // the effect itself are set together, so the choice is stored with the
                    // settings.
                    if (getCurrentMenuEntry().isSetting == Setting.GRAPHICS_ANTI_ALIASING)
                    {
                        if (SingletonObject<ManagesPostProcessing>.getInstance().IsProcessingAllowed(PostProcessingTypes.ANTI_ALIASING))
                        {
                            SingletonObject<ManagesPostProcessing>.getInstance().notAllowedProcessings.ANTI_ALIASING = true;
                            SingletonObject<ManagesPostProcessing>.getInstance().setPostProcessing(PostProcessingTypes.ANTI_ALIASING, false);
                        }
                        else
                        {
                            SingletonObject<ManagesPostProcessing>.getInstance().notAllowedProcessings.ANTI_ALIASING = false;
                            SingletonObject<ManagesPostProcessing>.getInstance().setPostProcessing(PostProcessingTypes.ANTI_ALIASING, true);
                        }
                    }

                    if (getCurrentMenuEntry().isSetting == Setting.GRAPHICS_BLOOM)
                    {
                        if (SingletonObject<ManagesPostProcessing>.getInstance().IsProcessingAllowed(PostProcessingTypes.BLOOM))
                        {
                            SingletonObject<ManagesPostProcessing>.getInstance().notAllowedProcessings.BLOOM = true;
                            SingletonObject<ManagesPostProcessing>.getInstance().setPostProcessing(PostProcessingTypes.BLOOM, false);
                        }
                        else
                        {
                            SingletonObject<ManagesPostProcessing>.getInstance().notAllowedProcessings.BLOOM = false;
                            SingletonObject<ManagesPostProcessing>.getInstance().setPostProcessing(PostProcessingTypes.BLOOM, true);
                        }
                    }

                    if (getCurrentMenuEntry().isSetting == Setting.GRAPHICS_REFLECTIONS)
                    {
                        // Switching reflections off saves the scene's intensity first, and
                        // switching them on restores that value. While the option is off, reset
                        // sets the intensity to 0 again on scene start.
                        if (gameSettings.reflectionsDisabled == false)
                        {
                            originalLevelReflectionIntensity = RenderSettings.reflectionIntensity;
                            RenderSettings.reflectionIntensity = 0f;
                            gameSettings.reflectionsDisabled = true;
                        }
                        else
                        {
                            RenderSettings.reflectionIntensity = originalLevelReflectionIntensity;
                            gameSettings.reflectionsDisabled = false;
                        }
                    }

                    updateSettingsMenu();
                }

                // Every confirm press, even one with no effect, resets the axes and sets a repeat
                // delay of 0.1 s on keyboard or 0.2 s on controller.
                Input.ResetInputAxes();

                if (SingletonObject<ManagesInput>.getInstance().useKeyboardInput())
                {
                    menuChangeEntryDelay = 0.1f;
                }
                else
                {
                    menuChangeEntryDelay = 0.2f;
                }
            }

            if (menuCursorDelay == 0f)
            {
                // Left/right and scroll change sliders. The change value is horizontal input minus
                // scroll, so right input at 1 gives +1 and raises the value, while a scroll
                // reading of +0.1 alone gives -0.1 and lowers it.
                if ((SingletonObject<ManagesInput>.getInstance().useKeyboardInput() && Mathf.Abs(SingletonObject<ManagesInput>.getInstance().getInput(InputCases.MOVE_LEFT_RIGHT)) > 0f) || Mathf.Abs(SingletonObject<ManagesInput>.getInstance().getInput(InputCases.MOUSE_SCROLLWHEEL)) > 0f || Mathf.Abs(SingletonObject<ManagesInput>.getInstance().getInput(InputCases.MOVE_LEFT_RIGHT)) > 0.4f)
                {
                    Single tmpValueToggle = SingletonObject<ManagesInput>.getInstance().getInput(InputCases.MOVE_LEFT_RIGHT) - SingletonObject<ManagesInput>.getInstance().getInput(InputCases.MOUSE_SCROLLWHEEL);

                    if (getCurrentMenuEntry().action == MenuAction.CHANGE_SETTING && getCurrentMenuEntry().isSlider == true)
                    {
                        if (getCurrentMenuEntry().isSetting == Setting.CAMERA_ADJUSTMENT_SPEED)
                        {
                            // Steps of 0.5, checked before each step: with a maximum of 4, 3.5
                            // rises to 4.0 and stops. On the way down it stops at 1.0.
                            if (tmpValueToggle > 0f)
                            {
                                if (cameraSettings.additionalMovementRotationSpeed < cameraSettings.maxAdditionalMovementRotationSpeed)
                                    cameraSettings.additionalMovementRotationSpeed += 0.5f;
                            }
                            else
                            {
                                if (cameraSettings.additionalMovementRotationSpeed > 1.0f)
                                    cameraSettings.additionalMovementRotationSpeed -= 0.5f;
                            }
                        }

                        if (getCurrentMenuEntry().isSetting == Setting.CAMERA_SPEED_X)
                        {
                            if (tmpValueToggle > 0f)
                            {
                                if (cameraSettings.horizontalAdjustment < cameraSettings.maxHorizontalAdjustment)
                                    cameraSettings.horizontalAdjustment += 0.5f;
                            }
                            else
                            {
                                // Axis speeds move by 0.5 and stop at 0.5 on the way down.
                                if (cameraSettings.horizontalAdjustment > 0.5f)
                                    cameraSettings.horizontalAdjustment -= 0.5f;
                            }
                        }

                        if (getCurrentMenuEntry().isSetting == Setting.CAMERA_SPEED_Y)
                        {
                            if (tmpValueToggle > 0f)
                            {
                                if (cameraSettings.verticalAdjustment < cameraSettings.maxVerticalAdjustment)
                                    cameraSettings.verticalAdjustment += 0.5f;
                            }
                            else
                            {
                                if (cameraSettings.verticalAdjustment > 0.5f)
                                    cameraSettings.verticalAdjustment -= 0.5f;
                            }
                        }

                        // Quality moves one step and sets the matching Unity level, LOWEST=1
                        // through HIGHEST=5; at either end nothing changes.
                        if (getCurrentMenuEntry().isSetting == Setting.GRAPHICS_QUALITY)
                        {
                            if (tmpValueToggle > 0f)
                            {
                                if (gameSettings.currentQualityType == QualitySettingsType.LOWEST)
                                {
                                    gameSettings.currentQualityType = QualitySettingsType.LOW;
                                    QualitySettings.SetQualityLevel(2, true);
                                }
                                else if (gameSettings.currentQualityType == QualitySettingsType.LOW)
                                {
                                    gameSettings.currentQualityType = QualitySettingsType.MEDIUM;
                                    QualitySettings.SetQualityLevel(3, true);
                                }
                                else if (gameSettings.currentQualityType == QualitySettingsType.MEDIUM)
                                {
                                    gameSettings.currentQualityType = QualitySettingsType.HIGH;
                                    QualitySettings.SetQualityLevel(4, true);
                                }
                                else if (gameSettings.currentQualityType == QualitySettingsType.HIGH)
                                {
                                    gameSettings.currentQualityType = QualitySettingsType.HIGHEST;
                                    QualitySettings.SetQualityLevel(5, true);
                                }

                                SingletonObject<ManagesInput>.getInstance().toggleMouseStateForLinux();
                            }
                            else
                            {
                                if (gameSettings.currentQualityType == QualitySettingsType.HIGHEST)
                                {
                                    gameSettings.currentQualityType = QualitySettingsType.HIGH;
                                    QualitySettings.SetQualityLevel(4, true);
                                }
                                else if (gameSettings.currentQualityType == QualitySettingsType.HIGH)
                                {
                                    gameSettings.currentQualityType = QualitySettingsType.MEDIUM;
                                    QualitySettings.SetQualityLevel(3, true);
                                }
                                else if (gameSettings.currentQualityType == QualitySettingsType.MEDIUM)
                                {
                                    gameSettings.currentQualityType = QualitySettingsType.LOW;
                                    QualitySettings.SetQualityLevel(2, true);
                                }
                                else if (gameSettings.currentQualityType == QualitySettingsType.LOW)
                                {
                                    gameSettings.currentQualityType = QualitySettingsType.LOWEST;
                                    QualitySettings.SetQualityLevel(1, true);
                                }

                                SingletonObject<ManagesInput>.getInstance().toggleMouseStateForLinux();
                            }
                        }

                        // View distance moves one step through changeViewDistance, which also
                        // updates the far-clip limit and does nothing while cameraDistanceFixed is
                        // set.
                        if (getCurrentMenuEntry().isSetting == Setting.GRAPHICS_VIEW_DISTANCE)
                        {
                            if (tmpValueToggle > 0f)
                            {
                                if (cameraSettings.viewDistance == QualitySettingsType.LOWEST)
                                {
                                    cameraSettings.changeViewDistance(QualitySettingsType.LOW);
                                }
                                else if (cameraSettings.viewDistance == QualitySettingsType.LOW)
                                {
                                    cameraSettings.changeViewDistance(QualitySettingsType.MEDIUM);
                                }
                                else if (cameraSettings.viewDistance == QualitySettingsType.MEDIUM)
                                {
                                    cameraSettings.changeViewDistance(QualitySettingsType.HIGH);
                                }
                                else if (cameraSettings.viewDistance == QualitySettingsType.HIGH)
                                {
                                    cameraSettings.changeViewDistance(QualitySettingsType.HIGHEST);
                                }
                            }
                            else
                            {
                                if (cameraSettings.viewDistance == QualitySettingsType.HIGHEST)
                                {
                                    cameraSettings.changeViewDistance(QualitySettingsType.HIGH);
                                }
                                else if (cameraSettings.viewDistance == QualitySettingsType.HIGH)
                                {
                                    cameraSettings.changeViewDistance(QualitySettingsType.MEDIUM);
                                }
                                else if (cameraSettings.viewDistance == QualitySettingsType.MEDIUM)
                                {
                                    cameraSettings.changeViewDistance(QualitySettingsType.LOW);
                                }
                                else if (cameraSettings.viewDistance == QualitySettingsType.LOW)
                                {
                                    cameraSettings.changeViewDistance(QualitySettingsType.LOWEST);
                                }
                            }
                        }

                        // Resolution wraps around: past the last entry goes to 0, and below 0 goes
                        // to the last. The new size is applied at once. With no resolutions a
                        // message shows, and the method returns before the redraw and delay below.
                        if (getCurrentMenuEntry().isSetting == Setting.RESOLUTION)
                        {
                            if (tmpValueToggle > 0f)
                            {
                                if (resolutionTypes.Count == 0)
                                {
                                    showSystemMessage("Error: Game couldn't get a list of supported resolutions.", 3.0f);
                                    return;
                                }

                                if (gameSettings.currentResolutionIndex >= resolutionTypes.Count - 1)
                                {
                                    gameSettings.currentResolutionIndex = 0;
                                }
                                else
                                {
                                    gameSettings.currentResolutionIndex += 1;
                                }
                            }
                            else
                            {
                                if (resolutionTypes.Count == 0)
                                {
                                    showSystemMessage("Error: Game couldn't get a list of supported resolutions.", 3.0f);
                                    return;
                                }

                                if (gameSettings.currentResolutionIndex == 0)
                                {
                                    gameSettings.currentResolutionIndex = resolutionTypes.Count - 1;
                                }
                                else
                                {
                                    gameSettings.currentResolutionIndex -= 1;
                                }
                            }

                            applyResolution();
                        }

                        // Volumes change by plus or minus 5 through the sound manager.
                        if (getCurrentMenuEntry().isSetting == Setting.SOUND_VOLUME_MAIN)
                        {
                            if (tmpValueToggle > 0f)
                            {
                                SingletonObject<ManagesSound>.getInstance().changeMixerVolumeLevel(AudioSources.MAIN, 5f);
                            }
                            else
                            {
                                SingletonObject<ManagesSound>.getInstance().changeMixerVolumeLevel(AudioSources.MAIN, -5f);
                            }
                        }

                        if (getCurrentMenuEntry().isSetting == Setting.SOUND_VOLUME_MUSIC)
                        {
                            if (tmpValueToggle > 0f)
                            {
                                SingletonObject<ManagesSound>.getInstance().changeMixerVolumeLevel(AudioSources.MUSIC, 5f);
                            }
                            else
                            {
                                SingletonObject<ManagesSound>.getInstance().changeMixerVolumeLevel(AudioSources.MUSIC, -5f);
                            }
                        }

                        if (getCurrentMenuEntry().isSetting == Setting.SOUND_VOLUME_AMBIENT)
                        {
                            if (tmpValueToggle > 0f)
                            {
                                SingletonObject<ManagesSound>.getInstance().changeMixerVolumeLevel(AudioSources.AMBIENT, 5f);
                            }
                            else
                            {
                                SingletonObject<ManagesSound>.getInstance().changeMixerVolumeLevel(AudioSources.AMBIENT, -5f);
                            }
                        }

                        if (getCurrentMenuEntry().isSetting == Setting.SOUND_VOLUME_SOUND_FX)
                        {
                            if (tmpValueToggle > 0f)
                            {
                                SingletonObject<ManagesSound>.getInstance().changeMixerVolumeLevel(AudioSources.FX, 5f);
                            }
                            else
                            {
                                SingletonObject<ManagesSound>.getInstance().changeMixerVolumeLevel(AudioSources.FX, -5f);
                            }
                        }
                    }

                    // Any left/right input triggers a redraw, an axis reset and a repeat delay,
                    // even on entries that are not sliders.
                    updateSettingsMenu();

                    Input.ResetInputAxes();

                    if (SingletonObject<ManagesInput>.getInstance().useKeyboardInput())
                    {
                        menuCursorDelay = 0.1f;
                    }
                    else
                    {
                        menuCursorDelay = 0.2f;
                    }
                }
            }
        }

        // The gameplay keys below work only with a text reader present and no text scenes queued.
        if (textGenerator == null || textGenerator.scenes.Count > 0) return;

        if (SingletonObject<ManagesInput>.getInstance().getInput(InputCases.DEBUG_BREAK) > 0f)
        {
            Debug.Break();
        }

        // Self-destruct kills the player only when it is not locked, the menu is closed, the
        // player is alive and can move, and the camera is looking at the player's normal follow
        // target.
        if (selfDestructLock == false && menuIsOpen == false && SingletonObject<ManagesInput>.getInstance().getInput(InputCases.SELF_DESTRUCT) > 0f && SingletonObject<ManagesPlayer>.getInstance().playerAliveStatus.hasDied() == false && SingletonObject<ManagesCamera>.getInstance().look.target == SingletonObject<ManagesPlayer>.getInstance().cameraFollow.transform && SingletonObject<ManagesPlayer>.getInstance().playerValues.canMove)
        {
            SingletonObject<ManagesPlayer>.getInstance().playerAliveStatus.die();
        }
        
        // First person is held, not toggled: it is entered while the button is down and left on
        // the first frame the button reads 0. Both require a closed menu, first person allowed and
        // no lock.
        if (menuIsOpen == false && cameraSettings.firstPersonOff == false && cameraSettings.firstPersonLock == 0)
        {
            if (SingletonObject<ManagesInput>.getInstance().getInput(InputCases.FIRST_PERSON) > 0f)
            {
                // Entering needs third-person mode and a grounded player who can move; movement is
                // then taken away.
                if (cameraSettings.isFirstPerson == false && SingletonObject<ManagesPlayer>.getInstance().playerGroundCheck.checkGrounded() && SingletonObject<ManagesPlayer>.getInstance().playerValues.canMove)
                {
                    SingletonObject<ManagesPlayer>.getInstance().canMove(false);
                    cameraSettings.isFirstPerson = true;

                    // The player turns to face the camera with only its yaw kept, then turns 180
                    // degrees so it faces away from where the camera is.
                    SingletonObject<ManagesPlayer>.getInstance().player.transform.LookAt(SingletonObject<ManagesCamera>.getInstance().cameraMove.transform);

                    Vector3 tmpPlayerRotation = SingletonObject<ManagesPlayer>.getInstance().player.transform.rotation.eulerAngles;
                    tmpPlayerRotation.x = 0f;
                    tmpPlayerRotation.z = 0f;

                    tmpPlayerRotation.y -= 180f;
                    SingletonObject<ManagesPlayer>.getInstance().player.transform.rotation = Quaternion.Euler(tmpPlayerRotation);

                    // The first-person mover starts at the mirror of the orbit camera's angles:
                    // horizontal minus 180, vertical negated.
                    SingletonObject<ManagesCamera>.getInstance().firstPersonMover.controllerSettings.followingSettings.followHorizontalAngle = SingletonObject<ManagesCamera>.getInstance().cameraMove.controllerSettings.followingSettings.followHorizontalAngle - 180f;
                    SingletonObject<ManagesCamera>.getInstance().firstPersonMover.controllerSettings.followingSettings.followVerticalAngle = -SingletonObject<ManagesCamera>.getInstance().cameraMove.controllerSettings.followingSettings.followVerticalAngle;

                    // The orbit camera follows the first-person anchor at distance 0 and safety
                    // 0.1; its previous distance and safety are saved for the way back.
                    SingletonObject<ManagesCamera>.getInstance().cameraMove.controllerSettings.followingSettings.toFollow = SingletonObject<ManagesCamera>.getInstance().firstPersonPosition.transform;
                    originalZoomBeforeFirstPerson = SingletonObject<ManagesCamera>.getInstance().cameraMove.controllerSettings.followingSettings.followDistance;
                    originalSafetyBeforeFirstPerson = SingletonObject<ManagesCamera>.getInstance().cameraMove.controllerSettings.followingSettings.followSafety;
                    SingletonObject<ManagesCamera>.getInstance().cameraMove.controllerSettings.followingSettings.followDistance = 0f;
                    SingletonObject<ManagesCamera>.getInstance().cameraMove.controllerSettings.followingSettings.followSafety = 0.1f;

                    SingletonObject<ManagesCamera>.getInstance().look.target = SingletonObject<ManagesCamera>.getInstance().firstPersonController.transform;

                    // Horizontal look is limited to 80 degrees either side of the starting angle;
                    // a start of 10 gives -70 to 90.
                    SingletonObject<ManagesCamera>.getInstance().firstPersonControl.maxHorizontalAngle = SingletonObject<ManagesCamera>.getInstance().firstPersonMover.controllerSettings.followingSettings.followHorizontalAngle + 80f;
                    SingletonObject<ManagesCamera>.getInstance().firstPersonControl.minHorizontalAngle = SingletonObject<ManagesCamera>.getInstance().firstPersonMover.controllerSettings.followingSettings.followHorizontalAngle - 80f;

                    // Y inversion is flipped while in first person and flipped back on exit.
                    cameraSettings.cameraInvertValueY *= -1f;
                }
            }
            else
            {
                // Leaving restores distance and safety, using the camera manager's defaults where
                // a saved value is 0. It then points look and follow back at the player, clears
                // the angle limits and gives movement back.
                if (cameraSettings.isFirstPerson)
                {
                    SingletonObject<ManagesCamera>.getInstance().cameraMove.controllerSettings.followingSettings.followDistance = (originalZoomBeforeFirstPerson != 0f) ? originalZoomBeforeFirstPerson : SingletonObject<ManagesCamera>.getInstance().defaultFollowDistance;
                    SingletonObject<ManagesCamera>.getInstance().cameraMove.controllerSettings.followingSettings.followSafety = (originalSafetyBeforeFirstPerson != 0f) ? originalSafetyBeforeFirstPerson : SingletonObject<ManagesCamera>.getInstance().defaultFollowSafety;
                    SingletonObject<ManagesCamera>.getInstance().look.target = SingletonObject<ManagesCamera>.getInstance().cameraFollow.transform;
                    SingletonObject<ManagesCamera>.getInstance().cameraMove.controllerSettings.followingSettings.toFollow = SingletonObject<ManagesCamera>.getInstance().cameraFollow.transform;

                    SingletonObject<ManagesCamera>.getInstance().firstPersonControl.maxHorizontalAngle = 0f;
                    SingletonObject<ManagesCamera>.getInstance().firstPersonControl.minHorizontalAngle = 0f;

                    cameraSettings.isFirstPerson = false;
                    cameraSettings.cameraInvertValueY *= -1f;
                    SingletonObject<ManagesPlayer>.getInstance().canMove(true);
                }
            }
        }
    }

    /// <summary>
    /// Shows a message only when none is showing; a second message during another's uptime is
    /// dropped, not queued. While a message shows, scanFunctionKeys ignores menu and gameplay
    /// input.
    /// </summary>
    public void showSystemMessage(String text, Single uptime = 0.6f)
    {
        if (textGenerator != null)
        {
            if (textGenerator.systemMessageUptime == 0.0f)
            {
                textGenerator.systemMessageUptime = uptime;
                textGenerator.systemMessage = text;
            }
        }
    }

    /// <summary>
    /// Same rule for the bottom message line, which does not block input here.
    /// </summary>
    public void showBottomMessage(String text, Single uptime = 0.6f)
    {
        if (textGenerator != null)
        {
            if (textGenerator.bottomMessageUptime == 0.0f)
            {
                textGenerator.bottomMessageUptime = uptime;
                textGenerator.bottomMessage = text;
            }
        }
    }

    /// <summary>
    /// Sets every entry with that name; a name not in the array is ignored.
    /// </summary>
    public void setSwitch(Switches Switch, Boolean Value)
    {
        for (Int32 x = 0; x < switches.Length; x++)
        {
            if (switches[x].name == Switch)
            {
                switches[x].active = Value;
            }
        }
    }

    /// <summary>
    /// The first match wins; an unknown name reads as false.
    /// </summary>
    public Boolean getSwitch(Switches Switch)
    {
        for (Int32 x = 0; x < switches.Length; x++)
        {
            if (switches[x].name == Switch)
            {
                return switches[x].active;
            }
        }

        return false;
    }

    /// <summary>
    /// Unlocks and stores an achievement through the Steam API. Nothing happens in demo mode, in
    /// the demo hub scene, or before the Steam manager has initialized.
    /// </summary>
    public void addSteamAchievement(String achievement)
    {
        String activeSceneName = SceneManager.GetActiveScene().name;

        if (isDemoActive || activeSceneName == "settings_start_demo") return;

        if (SteamManager.Initialized)
        {
            SteamUserStats.SetAchievement(achievement);
            SteamUserStats.StoreStats();
        }
    }

    /// <summary>
    /// Builds the global list from the current memory names when it is missing or empty. It then
    /// marks active every global entry whose piece is active in the current game. Global entries
    /// are never switched off here, so pieces found in other savegames stay counted.
    /// </summary>
    public void synchronizeGlobalMemoryPieces()
    {
        if (gameSettings.globalMemoryStatus == null || gameSettings.globalMemoryStatus.Length == 0)
        {
            gameSettings.globalMemoryStatus = memoryPieces.Select(memory => new MemoryStatus(memory.name)).ToArray();
        }

        foreach (MemoryStatus memory in memoryPieces)
        {
            foreach (MemoryStatus globalMemory in gameSettings.globalMemoryStatus)
            {
                if (globalMemory.name == memory.name && memory.active)
                {
                    globalMemory.active = true;
                }
            }
        }
    }

    /// <summary>
    /// Counts the global memory pieces and unlocks every threshold reached; 12 found unlocks the 1,
    /// 5 and 10 achievements. The "all" achievement compares the count with the global list's
    /// length, so an empty list counts as all found.
    /// </summary>
    public void checkForMemoryAchievement()
    {
        Int32 memoriesFound = 0;
        synchronizeGlobalMemoryPieces();

        foreach (MemoryStatus memory in gameSettings.globalMemoryStatus)
        {
            if (memory.active) memoriesFound++;         
        }

        if (memoriesFound > 0) addSteamAchievement("FIND_A_MEMORY");
        if (memoriesFound >= 5) addSteamAchievement("FIND_FIVE_MEMORY");
        if (memoriesFound >= 10) addSteamAchievement("FIND_TEN_MEMORY");
        if (memoriesFound >= 15) addSteamAchievement("FIND_FIFTEEN_MEMORY");
        if (memoriesFound >= 20) addSteamAchievement("FIND_TWENTY_MEMORY");
        if (memoriesFound == gameSettings.globalMemoryStatus.Length) addSteamAchievement("FIND_ALL_MEMORY");
    }

    /// <summary>
    /// Memory pieces of the current game, separate from the global list in the settings.
    /// </summary>
    public void setMemory(Memories Memory, Boolean Value)
    {
        for (Int32 x = 0; x < memoryPieces.Length; x++)
        {
            if (memoryPieces[x].name == Memory)
            {
                memoryPieces[x].active = Value;
            }
        }
    }

    public Boolean getMemory(Memories Memory)
    {
        for (Int32 x = 0; x < memoryPieces.Length; x++)
        {
            if (memoryPieces[x].name == Memory)
            {
                return memoryPieces[x].active;
            }
        }

        return false;
    }

    /// <summary>
    /// Reads the global list, which must not be null; synchronizeGlobalMemoryPieces guarantees
    /// that.
    /// </summary>
    public Boolean getMemoryGlobal(Memories Memory)
    {
        for (Int32 x = 0; x < gameSettings.globalMemoryStatus.Length; x++)
        {
            if (gameSettings.globalMemoryStatus[x].name == Memory)
            {
                return gameSettings.globalMemoryStatus[x].active;
            }
        }

        return false;
    }

    /// <summary>
    /// Adds the name once; an empty name, or one already listed, changes nothing.
    /// </summary>
    public void setListEntry(String entryName)
    {
        if (entryName == String.Empty) return;
        ListedStatus lsEntry = listedStatus.Find(delegate(ListedStatus i) { return i.name == entryName; });
        if (lsEntry == null) listedStatus.Add(new ListedStatus(entryName));
    }

    /// <summary>
    /// Removes the single entry with that name, if present.
    /// </summary>
    public void removeListEntry(String entryName)
    {
        if (entryName == String.Empty) return;
        ListedStatus lsEntry = listedStatus.Find(delegate(ListedStatus i) { return i.name == entryName; });
        if (lsEntry != null) listedStatus.Remove(lsEntry);
    }

    /// <summary>
    /// Presence test; an empty name reads as false.
    /// </summary>
    public bool getListEntry(String entryName)
    {
        if (entryName == String.Empty) return false;
        ListedStatus lsEntry = listedStatus.Find(delegate(ListedStatus i) { return i.name == entryName; });
        if (lsEntry != null) return true;

        return false;
    }

    /// <summary>
    /// Overwrites the counter of every entry with that name.
    /// </summary>
    public void setPersistentStoreVariable(PersistentVariables store, Int32 Value)
    {
        for (Int32 x = 0; x < persistentVariables.Length; x++)
        {
            if (persistentVariables[x].name == store)
            {
                persistentVariables[x].counter = Value;
            }
        }
    }

    /// <summary>
    /// Adds Value, which may be negative, to the counter, with no bounds applied.
    /// </summary>
    public void modifyPersistentStoreVariable(PersistentVariables store, Int32 Value)
    {
        for (Int32 x = 0; x < persistentVariables.Length; x++)
        {
            if (persistentVariables[x].name == store)
            {
                persistentVariables[x].counter += Value;
            }
        }
    }

    /// <summary>
    /// Returns the first matching counter, or 0 for a name not in the array.
    /// </summary>
    public Int32 getPersistentStoreVariable(PersistentVariables store)
    {
        for (Int32 x = 0; x < persistentVariables.Length; x++)
        {
            if (persistentVariables[x].name == store)
            {
                return persistentVariables[x].counter;
            }
        }

        return 0;
    }

    public void setLevelStatus(Levels level, Boolean value)
    {
        for (Int32 x = 0; x < levelsFinished.Length; x++)
        {
            if (levelsFinished[x].level == level)
            {
                levelsFinished[x].finished = value;
            }
        }
    }

    /// <summary>
    /// Returns the first matching flag, or false for a level not in the array.
    /// </summary>
    public Boolean getLevelStatus(Levels level)
    {
        for (Int32 x = 0; x < levelsFinished.Length; x++)
        {
            if (levelsFinished[x].level == level)
            {
                return levelsFinished[x].finished;
            }
        }

        return false;
    }

    /// <summary>
    /// Maps internal scene names to display names for savegame lines. A name with no mapping is
    /// returned unchanged, so a save from an unlisted scene shows its scene name.
    /// </summary>
    public String translateInternalLevelName(String original)
    {
        String tmpLevelName = original;

        if (original == "Level.6.OnTheRun") tmpLevelName = "Zeus Bridge";

        // Chapter 1 Levels
        if (original == "chapter_1_training_1") tmpLevelName = "Testing Lab";
        if (original == "chapter_1_training_2") tmpLevelName = "I.M. Mainboard";

        if (original == "chapter_1_playground_1") tmpLevelName = "Testing Lab Playground";

        // Chapter 2 Levels
        if (original == "hub_kronos") tmpLevelName = "Just Escaped";
        if (original == "c_4_kronos") tmpLevelName = "Kronos";
        if (original == "icevalley") tmpLevelName = "Kronos Bridge";
        if (original == "Level.4.DataGate") tmpLevelName = "Kronos Gate";

        if (original == "chapter_1_end" || original == "c_4_between" || original == "c_4_bootup" || original == "Bootup" || original == "c_3_fight_eunomia_after") tmpLevelName = "In Between";

        if (original == "hyperion_hub" || original == "homeworld_dark" || original == "homeworld_normal_a" || original == "homeworld_normal_b" || original == "homeworld_normal_c" || original == "homeworld_normal_d" || original == "homeworld_normal_e" || original == "homeworld_normal_f" || original == "homeworld_arnold" || original == "homeworld_company" || original == "homeworld_ice" || original == "homeworld_room" || original == "homeworld_university") tmpLevelName = "Hyperion";

        if (original == "c_3_eunomia_core") tmpLevelName = "Eunomia Backdoor";
        if (original == "c_3_fight_eunomia") tmpLevelName = "Eunomia Core";
        if (original == "c_3_hariana") tmpLevelName = "Ariana";
        if (original == "c_3_hyperion_destroyed") tmpLevelName = "Destroyed Hyperion";
        if (original == "c_3_im_server") tmpLevelName = "I.M. Server";
        if (original == "c_4_dataswamp") tmpLevelName = "Wilson";
        if (original == "c_4_upload") tmpLevelName = "The Exit";
        if (original == "credits") tmpLevelName = "Credits";

        if (original == "c_4_wilson" || original == "c_4_kronos_jump" || original == "c_4_wilson_escape") tmpLevelName = "Escaping Wilson";

        return tmpLevelName;
    }

    /// <summary>
    /// Write limits: settings are written at most once per second of real time. A savegame write
    /// within a second of the last one is skipped when the current slot already holds the active
    /// scene.
    /// </summary>
    private Single lastSettingsSaveDelay = 1f;

    private Single lastSettingsSavedTimeStamp = 0f;
    private Single lastSaveGameTimeStamp = 0f;

    private Single lastSaveGameDelay = 1f;

    /// <summary>
    /// Replaces savedSettings from the settings file, with SaveFileBinder set as the formatter's
    /// binder. It leaves savedSettings untouched if the file is missing, and read or format errors
    /// are not caught here.
    /// </summary>
    public void readSettings()
    {
        if (File.Exists(savedSettingsFile))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveFileBinder();
            using (Stream stream = File.OpenRead(savedSettingsFile))
            {
                savedSettings = (SavedSettings)bf.Deserialize(stream);
            }
        }
    }

    /// <summary>
    /// Replaces savegame from the slot file, or leaves the previous object in place when the file
    /// is missing.
    /// </summary>
    public void readSaveGame(Int32 slot)
    {
        if (File.Exists(savegamefile + slot))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveFileBinder();
            using (Stream stream = File.OpenRead(savegamefile + slot))
            {
                savegame = (SaveGame)bf.Deserialize(stream);
            }
        }
    }

    /// <summary>
    /// Reads a slot without touching savegame. A missing file gives a fresh SaveGame with levelName
    /// "none" and null arrays.
    /// </summary>
    public SaveGame getSaveGame(Int32 slot)
    {
        SaveGame tmpSaveGame = new SaveGame();

        if (File.Exists(savegamefile + slot))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveFileBinder();
            using (Stream stream = File.OpenRead(savegamefile + slot))
            {
                tmpSaveGame = (SaveGame)bf.Deserialize(stream);
            }
        }

        return tmpSaveGame;
    }

    public Boolean saveGameExists(Int32 slot)
    {
        if (File.Exists(savegamefile + slot))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds one text line: display level name, file write time in the system's date format, and
    /// the count of active memory pieces in that save. The file must exist, since a missing one has
    /// null memoryPieces; the callers here check saveGameExists or use a slot already checked.
    /// </summary>
    public String saveGameInfo(Int32 slot)
    {
        SaveGame loadSaveGame = getSaveGame(slot);

        Int32 memoriesFound = 0;

        foreach(MemoryStatus memory in loadSaveGame.memoryPieces) {
            if (memory.active) memoriesFound++;
        }

        return translateInternalLevelName(loadSaveGame.levelName) + " : " + File.GetLastWriteTime(savegamefile + slot) + " : " + memoriesFound + " Memory Fragments found";
    }

    /// <summary>
    /// Reads the settings file and makes its objects the live ones, then applies the quality level,
    /// mixer levels and post-processing flags. Without a file, only quality level 5 is set and the
    /// defaults stay.
    /// </summary>
    public void loadSettings()
    {
        if (File.Exists(savedSettingsFile))
        {
            readSettings();

            // Slider maxima and clip limits are reset to code constants before use, so those
            // fields in the file are not used.
            savedSettings.cameraSettings.resetDefaultValues();

            gameSettings = savedSettings.gameSettings;
            cameraSettings = savedSettings.cameraSettings;
            controlSettings = savedSettings.controlSettings;

            // Quality type LOWEST..HIGHEST maps to Unity levels 1..5, the same mapping the menu
            // uses.
            if (gameSettings.currentQualityType == QualitySettingsType.LOWEST) QualitySettings.SetQualityLevel(1, true);
            if (gameSettings.currentQualityType == QualitySettingsType.LOW) QualitySettings.SetQualityLevel(2, true);
            if (gameSettings.currentQualityType == QualitySettingsType.MEDIUM) QualitySettings.SetQualityLevel(3, true);
            if (gameSettings.currentQualityType == QualitySettingsType.HIGH) QualitySettings.SetQualityLevel(4, true);
            if (gameSettings.currentQualityType == QualitySettingsType.HIGHEST) QualitySettings.SetQualityLevel(5, true);

            if (cameraSettings.highFarClipLimit == 0)
            {
                cameraSettings.resetDefaultValues();
                cameraSettings.changeViewDistance(QualitySettingsType.HIGHEST);
            }

            SingletonObject<ManagesInput>.getInstance().toggleMouseStateForLinux();

            // Settings files last written before a fixed cutoff get a notice, and music or ambient
            // volumes stored at -30 are set to 0.
            if (File.GetLastWriteTimeUtc(savedSettingsFile) < new DateTime(2017, 2, 19))
            {
                showSystemMessage("There have been issues with early versions of the menu.\n Please check the sound, graphics and camera settings and change them if necessary.", 5.0f);

                if (gameSettings.storedMusicVolume == -30f) gameSettings.storedMusicVolume = 0;
                if (gameSettings.storedAmbientVolume == -30f) gameSettings.storedAmbientVolume = 0;
            }

            // Each stored level goes to the exposed mixer parameter that saveSettings reads it
            // from: storedVolume to "MyExposedParam 2", music to "MyExposedParam", ambient to
            // "MyExposedParam 1", FX to "MyExposedParam 3".
            SingletonObject<ManagesSound>.getInstance().mainMix.SetFloat("MyExposedParam 2", gameSettings.storedVolume);
            SingletonObject<ManagesSound>.getInstance().mainMix.SetFloat("MyExposedParam", gameSettings.storedMusicVolume);
            SingletonObject<ManagesSound>.getInstance().mainMix.SetFloat("MyExposedParam 1", gameSettings.storedAmbientVolume);
            SingletonObject<ManagesSound>.getInstance().mainMix.SetFloat("MyExposedParam 3", gameSettings.storedFXVolume);

            // The post-processing manager's flags overwrite the loaded ones, so the file's
            // notAllowedProcessings is not applied here.
            gameSettings.notAllowedProcessings = SingletonObject<ManagesPostProcessing>.getInstance().notAllowedProcessings;
        }
        else
        {
            QualitySettings.SetQualityLevel(5, true);
            SingletonObject<ManagesInput>.getInstance().toggleMouseStateForLinux();
        }
    }

    /// <summary>
    /// Restores progress from a slot, then loads the saved scene. A slot of 3 or less becomes the
    /// current autosave slot. Higher slots are loaded without changing it, so later autosaves still
    /// go to the previous slot.
    /// </summary>
    public void loadSaveGame(Int32 slot)
    {
        if (slot <= 3)
        {
            currentSaveGameSlot = slot;
        }

        // If the file is missing, savegame keeps its previous contents, and those are restored
        // instead.
        readSaveGame(slot);

        // Each array is copied index by index, and only where the names at that index match; the
        // loop stops at the shorter array by setting i to the end. A save with 5 switches and a
        // live array of 8 updates indexes 0 to 4 where the names agree and leaves 5 to 7 as they
        // are.
        if (savegame.levelStatus != null)
        {
            for (Int32 i = 0; i < levelsFinished.Length; i++)
            {
                if (i >= savegame.levelStatus.Length)
                {
                    i = levelsFinished.Length;
                }
                else
                {
                    if (levelsFinished[i].level == savegame.levelStatus[i].level)
                    {
                        levelsFinished[i].finished = savegame.levelStatus[i].finished;
                    }
                }
            }
        }

        if (savegame.switches != null)
        {
            for (Int32 i = 0; i < switches.Length; i++)
            {
                if (i >= savegame.switches.Length)
                {
                    i = switches.Length;
                }
                else
                {
                    if (switches[i].name == savegame.switches[i].name)
                    {
                        switches[i].active = savegame.switches[i].active;
                    }
                }
            }
        }

        if (savegame.persistentVariables != null)
        {
            for (Int32 i = 0; i < persistentVariables.Length; i++)
            {
                if (i >= savegame.persistentVariables.Length)
                {
                    i = persistentVariables.Length;
                }
                else
                {
                    if (persistentVariables[i].name == savegame.persistentVariables[i].name)
                    {
                        persistentVariables[i].counter = savegame.persistentVariables[i].counter;
                    }
                }
            }
        }

        if (savegame.memoryPieces != null)
        {
            for (Int32 i = 0; i < memoryPieces.Length; i++)
            {
                if (i >= savegame.memoryPieces.Length)
                {
                    i = memoryPieces.Length;
                }
                else
                {
                    if (memoryPieces[i].name == savegame.memoryPieces[i].name)
                    {
                        memoryPieces[i].active = savegame.memoryPieces[i].active;
                    }
                }
            }
        }

        // List flags are replaced wholesale, and the live field then shares the saved list object.
        if (savegame.listedStatus != null)
        {
            listedStatus = savegame.listedStatus;
        }

        if (savegame.lastTextLog != null)
        {
            lastTextLog = savegame.lastTextLog;
        }

        if (savegame.currentObjective != null)
        {
            currentObjective = savegame.currentObjective;
        }

        if (savegame.rememberedLocation != null)
        {
            rememberedLocation = savegame.rememberedLocation.deserializeContent();
        }

        if (savegame.rememberedRotation != null)
        {
            rememberedRotation = savegame.rememberedRotation.deserializeContent();
        }

        if (savegame.rememberedCameraRotation != null)
        {
            rememberedCameraRotation = savegame.rememberedCameraRotation.deserializeContent();
        }

        // Only learned and level are copied for dash and multi-jump; the ability manager then
        // recomputes from them.
        if (savegame.dashSettings != null)
        {
            SingletonObject<ManagesAbilities>.getInstance().dashSettings.learned = savegame.dashSettings.learned;
            SingletonObject<ManagesAbilities>.getInstance().dashSettings.level = savegame.dashSettings.level;
        }

        if (savegame.jumpSettings != null)
        {
            SingletonObject<ManagesAbilities>.getInstance().multiJumpSettings.learned = savegame.jumpSettings.learned;
            SingletonObject<ManagesAbilities>.getInstance().multiJumpSettings.level = savegame.jumpSettings.level;
        }

        SingletonObject<ManagesAbilities>.getInstance().UpdateAbilitySettings();

        // The scene change takes effect after this frame, so callers can still write files
        // afterwards, as the confirm-load path does.
        SceneManager.LoadScene(savegame.levelName);
    }

    /// <summary>
    /// Copies the live settings into savedSettings, reads the mixer levels into them and writes the
    /// file. With the menu open, music and ambient are read into scratch fields instead, so the
    /// stored values stay as they were. A call within one second of the last write does nothing.
    /// </summary>
    public void saveSettings()
    {
        if ((lastSettingsSavedTimeStamp + lastSettingsSaveDelay) > Time.realtimeSinceStartup) return;

        lastSettingsSavedTimeStamp = Time.realtimeSinceStartup;

        savedSettings.gameSettings = this.gameSettings;
        savedSettings.cameraSettings = this.cameraSettings;
        savedSettings.controlSettings = this.controlSettings;

        if (menuIsOpen)
        {
            SingletonObject<ManagesSound>.getInstance().mainMix.GetFloat("MyExposedParam", out originalMusicVolume);
            SingletonObject<ManagesSound>.getInstance().mainMix.GetFloat("MyExposedParam 1", out originalAmbientVolume);
        }
        else
        {
            SingletonObject<ManagesSound>.getInstance().mainMix.GetFloat("MyExposedParam", out gameSettings.storedMusicVolume);
            SingletonObject<ManagesSound>.getInstance().mainMix.GetFloat("MyExposedParam 1", out gameSettings.storedAmbientVolume);
        }

        SingletonObject<ManagesSound>.getInstance().mainMix.GetFloat("MyExposedParam 2", out gameSettings.storedVolume);
        SingletonObject<ManagesSound>.getInstance().mainMix.GetFloat("MyExposedParam 3", out gameSettings.storedFXVolume);

        gameSettings.notAllowedProcessings = SingletonObject<ManagesPostProcessing>.getInstance().notAllowedProcessings;

        FileAttributes fa = FileAttributes.Normal;

        if (File.Exists(savedSettingsFile))
        {
            fa = File.GetAttributes(savedSettingsFile);
        }

        // A read-only settings file is left alone, and nothing is written.
        if ((fa & FileAttributes.ReadOnly) == 0)
        {
            BinaryFormatter bf = new BinaryFormatter();
            using (Stream stream = File.OpenWrite(savedSettingsFile))
            {
                bf.Serialize(stream, savedSettings);
            }
        }
    }

    /// <summary>
    /// With default arguments this is the autosave. It is skipped in the hub, credits, demo and
    /// "none" scenes. Otherwise it first writes the previous in-memory save to the slot's "-backup"
    /// file, then fills savegame from live state and writes the slot file. With
    /// overwriteSaveGameName true, no backup is made and newSaveGameName is the file name, for
    /// example savegame-2.
    /// </summary>
    public void writeSaveGame(Boolean overwriteSaveGameName = false, String newSaveGameName = "")
    {
        String tmpActiveSceneName = SceneManager.GetActiveScene().name;

        if (tmpActiveSceneName == "settings_start" || tmpActiveSceneName == "credits" || tmpActiveSceneName == "settings_start_demo" || tmpActiveSceneName == "none" || tmpActiveSceneName == "chapter_1_demo_end") return;

        // Within one second of the last write, a write is skipped if the current slot's file
        // already names the active scene; this check reads that file each time.
        if ((lastSaveGameTimeStamp + lastSaveGameDelay) > Time.realtimeSinceStartup && getSaveGame(currentSaveGameSlot).levelName == tmpActiveSceneName) return;

        lastSaveGameTimeStamp = Time.realtimeSinceStartup;

        if (overwriteSaveGameName == false)
        {
            writeSaveGameBinary(savegamefile + currentSaveGameSlot + "-backup");
        }

        savegame.levelName = tmpActiveSceneName;

        // Arrays and the list are assigned, not copied, so savegame shares them with the live
        // state until the next readSaveGame.
        savegame.levelStatus = levelsFinished;
        savegame.persistentVariables = persistentVariables;
        savegame.jumpSettings = SingletonObject<ManagesAbilities>.getInstance().multiJumpSettings;
        savegame.dashSettings = SingletonObject<ManagesAbilities>.getInstance().dashSettings;
        savegame.switches = switches;
        savegame.memoryPieces = memoryPieces;
        savegame.listedStatus = listedStatus;
        savegame.lastTextLog = lastTextLog;
        savegame.currentObjective = currentObjective;

        // Unity vectors are stored through the serializable wrappers.
        savegame.rememberedLocation = new SerializableVector3(rememberedLocation);
        savegame.rememberedRotation = new SerializableQuaternion(rememberedRotation);

        savegame.rememberedCameraRotation = new SerializableVector2(rememberedCameraRotation);

        if (overwriteSaveGameName == false)
        {
            writeSaveGameBinary(savegamefile + currentSaveGameSlot.ToString());
        }
        else
        {
            writeSaveGameBinary(newSaveGameName);
        }
    }

    /// <summary>
    /// Serializes savegame to the given file unless that file exists and is read-only.
    /// </summary>
    public void writeSaveGameBinary(String filename)
    {
        FileAttributes fa = FileAttributes.Normal;

        if (File.Exists(filename))
        {
            fa = File.GetAttributes(filename);
        }

        if ((fa & FileAttributes.ReadOnly) == 0)
        {
            BinaryFormatter bf = new BinaryFormatter();
            using (Stream stream = File.OpenWrite(filename))
            {
                bf.Serialize(stream, savegame);
            }
        }
    }

    /// <summary>
    /// Same as writeSaveGameBinary, but for a given SaveGame object; the confirm-load path uses it
    /// to put an earlier autosave into slot 10.
    /// </summary>
    public void writeCustomSaveGameBinary(SaveGame customSavegame, String filename)
    {
        FileAttributes fa = FileAttributes.Normal;

        if (File.Exists(filename))
        {
            fa = File.GetAttributes(filename);
        }

        if ((fa & FileAttributes.ReadOnly) == 0)
        {
            BinaryFormatter bf = new BinaryFormatter();
            using (Stream stream = File.OpenWrite(filename))
            {
                bf.Serialize(stream, customSavegame);
            }
        }
    }

    /// <summary>
    /// Start-of-scene sequence: find the text reader, reapply disabled reflections, autosave the
    /// new scene, reload settings, close the menu, apply the resolution, check memory achievements,
    /// then clear the locks. The scene must have an object tagged textGenerator with a
    /// TextFileReader, or the first line throws.
    /// </summary>
    public void reset()
    {
        textGenerator = GameObject.FindGameObjectWithTag("textGenerator").GetComponent<TextFileReader>();

        if (gameSettings.reflectionsDisabled)
        {
            RenderSettings.reflectionIntensity = 0f;
        }

        writeSaveGame(false, String.Empty);
        loadSettings();
        deactivateMenu();
        applyResolution();
        checkForMemoryAchievement();

        selfDestructLock = false;
        cameraSettings.firstPersonLock = 0;
        cameraSettings.cameraDistanceFixed = false;
        cameraSettings.followDistance = SingletonObject<ManagesCamera>.getInstance().defaultFollowDistance;

        gameSettings.notAllowedProcessings = SingletonObject<ManagesPostProcessing>.getInstance().notAllowedProcessings;
    }
}
