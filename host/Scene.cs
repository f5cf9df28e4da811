// The host's stand-in for the game's one Unity scene: it builds the objects, tags, child names and
// serialized field values that the menu scripts look up (GameManager with its menu Animator,
// GUIManager with every panel and UI field, DataManager, FormationManager, SoundManager,
// JoyStickManager, InputController, Achievements, the touch buttons), as the Unity player would
// load them from the game's scene file, which does not come with the scripts. The match prefabs come
// from MatchScene.
using System;
using System.Collections.Generic;
using System.Reflection;
using Managers;
using Others;
using UnityEngine;
using UnityEngine.UI;
using static Managers.GUIManager;

namespace Host
{
    /// <summary>
    /// Build creates every object afresh on each call, and ToggleGroups is the only state it keeps
    /// between calls; Set is public so other code can also fill private serialized fields by name.
    /// </summary>
    public static class Scene
    {
        /// <summary>
        /// Toggles that belong to a group: clicking one turns it on and the others of its group off,
        /// as a Unity ToggleGroup does. Other toggles flip when clicked.
        /// </summary>
        public static readonly List<List<Toggle>> ToggleGroups = new List<List<Toggle>>();

        /// <summary>
        /// Build first lays out the UI under one root named Canvas, keeping the returned components
        /// in UI info objects. It then creates the manager objects inactive and hands them those
        /// info objects and their settings. Only its final loop activates them, so nothing a
        /// manager does on waking runs before all of its fields are filled.
        /// </summary>
        public static void Build()
        {
            // Tactics and TeamManagement only append to the static list, so without this clear a
            // second Build would keep groups of toggles from the previous build.
            ToggleGroups.Clear();
            Transform canvas = new GameObject("Canvas").transform;

            // Panels are active when the scene loads, so GUIManager's Awake finds them by tag; the
            // GameManager's Load state then hides the ones it does not show.
            Transform background = Panel("MenuBackground", canvas);
            Label("Title", background, "Soccer");
            Label("Text", Panel("LoadPanel", canvas), "Loading...");
            Transform loadMatch = Panel("LoadMatch", canvas);
            Label("LoadingText", loadMatch, "Loading match...");
            // Only the loading line is visible at first, because the start prompt's object is
            // switched off as soon as it is made.
            Label("StartText", loadMatch, "Press any key to start").gameObject.SetActive(false);

            Transform start = Panel("StartMenu", canvas);
            Label("Title", start, "Main Menu");
            Button("Play", start, "Play");
            Button("Settings", start, "Settings");

            Transform settings = Panel("SettingsMenu", canvas);
            SettingsInfo settingsUI = new SettingsInfo();
            // Each group is a node named after the setting, holding three buttons named by their
            // captions (Easy, Normal, Hard), each with a hidden Checkmark child.
            settingsUI.difficultyToggles = CustomGroup("Difficulty", settings, "Easy", "Normal", "Hard");
            settingsUI.halfLengthToggles = CustomGroup("HalfLength", settings, "Short", "Normal", "Long");
            settingsUI.soundToggle = Toggle("SoundToggle", settings, "Sound");

            Transform sides = Panel("SelectSidesMenu", canvas);
            SelectSidesGUI sidesUI = new SelectSidesGUI();
            // Each player's group holds three buttons named from the prefix, for example
            // PlayerOneHome, PlayerOneNone and PlayerOneAway, captioned Home, - and Away.
            sidesUI.playerOneToggleGroup = SideGroup("PlayerOne", sides);
            sidesUI.playerTwoToggleGroup = SideGroup("PlayerTwo", sides);
            // The notification is a plain node rather than a Panel, so it carries no tag, and it
            // starts hidden.
            Transform notification = Node("Notification", sides);
            Label("Text", notification, "Choose a side, then press Submit");
            notification.gameObject.SetActive(false);

            Transform teams = Panel("SelectTeamsMenu", canvas);
            Transform kits = Panel("SelectKitsMenu", canvas);
            Transform info = Panel("MatchKickOffInfo", canvas);
            PrematchUI prematch = new PrematchUI();
            // These labels start with empty text.
            prematch.difficultyText = Label("Difficulty", info);
            prematch.halfLengthText = Label("HalfLength", info);
            prematch.homeTeamInfoUI = MatchInfoSide("Home", info);
            prematch.awayTeamInfoUI = MatchInfoSide("Away", info);

            Transform gameOn = Panel("GameOnMenu", canvas);
            GameOnUI hud = new GameOnUI();
            hud.homeTeamLogo = Image("HomeLogo", gameOn);
            hud.homeTeam = Label("HomeTeam", gameOn);
            hud.score = Label("Score", gameOn, "0-0");
            hud.awayTeam = Label("AwayTeam", gameOn);
            hud.awayTeamLogo = Image("AwayLogo", gameOn);
            hud.time = Label("Time", gameOn, "0:00");
            hud.additionalTime = Label("AdditionalTime", gameOn);

            Transform paused = Panel("GamePaused", canvas);
            PauseMenuUI pause = new PauseMenuUI();
            pause.pauseMenuBasicGUI.pauseMenuTimeText = Label("Time", paused);
            pause.pauseMenuBasicGUI.pauseMenuScoreText = Label("Score", paused);
            pause.pauseMenuBasicGUI.homeTeamPauseMenuUI = new PauseMenuTeamInfo { logo = Image("HomeLogo", paused), name = Label("HomeName", paused) };
            pause.pauseMenuBasicGUI.awayTeamPauseMenuUI = new PauseMenuTeamInfo { logo = Image("AwayLogo", paused), name = Label("AwayName", paused) };
            pause.pauseMenuTeamStats = new PauseMenuTeamStats { homeTeamStats = Stats("HomeStats", paused), awayTeamStats = Stats("AwayStats", paused) };
            pause.pauseMenuButton.resumeButton = Button("ResumeButton", paused, "Resume");
            pause.pauseMenuButton.teamManagementButton = Button("TeamManagementButton", paused, "Team Management");
            pause.pauseMenuButton.forfeitButton = Button("ForfeitButton", paused, "Forfeit");

            // The squads, formations and tactics sit in the team management panel inside the pause
            // panel.
            Transform management = Panel("TeamManagementMenu", paused);
            TeamManagementUI teamManagement = new TeamManagementUI();
            teamManagement.homeTeamUI = TeamManagement("Home", management);
            teamManagement.awayTeamUI = TeamManagement("Away", management);

            // The debug root is a separate top-level object, outside Canvas.
            Transform debug = new GameObject("TeamsDebugInfo").transform;
            TeamDebugInfo debugInfo = new TeamDebugInfo { homeTeamDebugInfoText = Label("Home", debug), awayTeamDebugInfoText = Label("Away", debug) };

            // The on-screen touch buttons that ControlBall finds by name.
            Transform touch = new GameObject("TouchControls").transform;
            // Each node is named exactly Pass, Shoot or Sprint under TouchControls and gets its
            // own TouchDetection.
            foreach (string button in new[] { "Pass", "Shoot", "Sprint" })
                Node(button, touch).gameObject.AddComponent<TouchDetection>();

            // This label is created directly under Canvas and handed to Achievements, as a
            // GameObject, further down.
            Text achievementMessage = Label("AchievementText", canvas);

            // The managers are built inactive, filled, then woken together, so their Awake sees
            // the serialized values as it would in Unity.
            List<GameObject> managers = new List<GameObject>();

            // Because Manager returns a component on an inactive object, the values set from here
            // on are in place before the object is first activated.
            DataManager data = Manager<DataManager>("DataManager", managers);
            data.UseRandomData = true;
            // Set is used for these ranges because they are reached by field name through
            // reflection, while UseRandomData above is assigned directly.
            Set(data, "countriesRange", new DataManager.Range { min = 3, max = 6 });
            Set(data, "competitionsRange", new DataManager.Range { min = 2, max = 4 });
            Set(data, "teamsRange", new DataManager.Range { min = 4, max = 6 });   // ids 0..4, the five logos and kits

            FormationManager formations = Manager<FormationManager>("FormationManager", managers);
            // The formation list comes from MatchScene and is stored in the manager's formations
            // field by name.
            Set(formations, "formations", MatchScene.Formations());

            SoundManager sound = Manager<SoundManager>("SoundManager", managers);
            // Resources.Load returns null when no asset exists at the path, so a missing sound
            // leaves its clip field null instead of failing here.
            sound.buttonClickAudioClip = Resources.Load<AudioClip>("Sounds/ButtonClick");
            sound.ballBounceAudioClip = Resources.Load<AudioClip>("Sounds/BallBounce");
            sound.ballKickAudioClip = Resources.Load<AudioClip>("Sounds/BallKick");
            sound.gameSoundAudioClip = Resources.Load<AudioClip>("Sounds/GameSound");
            sound.goalCelebrateAudioClip = Resources.Load<AudioClip>("Sounds/GoalCelebrate");
            sound.stadiumAtmosphereAudioClip = Resources.Load<AudioClip>("Sounds/StadiumAtmosphere");
            sound.soundVolume = 1f;

            Manager<JoyStickManager>("JoyStickManager", managers);
            Manager<InputController>("InputController", managers);

            GUIManager gui = Manager<GUIManager>("GUIManager", managers);
            gui.GameOnGUI = hud;
            gui.PauseMenuGUI = pause;
            gui.PauseMenuTeamManagementGUI = teamManagement;
            gui.PrematchGUI = prematch;
            // Both sides' team-selection widgets are built under the same SelectTeamsMenu panel,
            // each in its own node named Home or Away.
            gui.HomeTeamSelectTeamUI = SelectTeam("Home", teams);
            gui.AwaySelectTeamTeamUI = SelectTeam("Away", teams);
            gui.SelectSidesUI = sidesUI;
            gui.SettingUI = settingsUI;
            gui.HomeTeamKitUI = Kit("Home", kits);
            gui.AwayTeamKitUI = Kit("Away", kits);
            gui.TeamsDebugInfo = debugInfo;

            GameManager game = Manager<GameManager>("GameManager", managers);
            game.Stadium = MatchScene.StadiumPrefab();
            game.PlayerPrefab = MatchScene.PlayerPrefab();
            game.LoadWaitTime = 2;
            game.MatchParameters = MatchScene.Parameters();
            game.AiUpdateFrequencies = MatchScene.AiFrequencies();
            // The menu controller has two states, Menu and ShowNotification, and ShowNotification
            // carries a ShowNotification behaviour. The parameter showNotification leads from Menu
            // to ShowNotification, and selectTeams leads back to Menu.
            RuntimeAnimatorController menu = new RuntimeAnimatorController();
            menu.AddState("Menu");
            menu.AddState("ShowNotification", 1f, new ShowNotification());
            menu.AddTransition("Menu", "ShowNotification", "showNotification");
            menu.AddTransition("ShowNotification", "Menu", "selectTeams");
            // The Animator is added while the GameManager object is still inactive, so it exists
            // before GameManager first wakes.
            game.gameObject.AddComponent<Animator>().runtimeAnimatorController = menu;

            Achievements achievements = Manager<Achievements>("Achievements", managers);
            // NewBehaviourScript is added to the same object as Achievements.
            achievements.newBehaviour = achievements.gameObject.AddComponent<NewBehaviourScript>();
            achievements.textScore = hud.score.gameObject;
            achievements.gamePause = paused.gameObject;
            achievements.text = achievementMessage.gameObject;

            // The objects are activated in the order they were added to the list: DataManager,
            // FormationManager, SoundManager, JoyStickManager, InputController, GUIManager,
            // GameManager and then Achievements.
            foreach (GameObject manager in managers)
                manager.SetActive(true);
        }

        /// <summary>
        /// Sets a serialized field, public or private, as the scene file would.
        /// </summary>
        public static void Set(object target, string field, object value)
        {
            // GetField with NonPublic does not return private fields declared on a base class, so
            // the loop climbs the base types. For example, a private field declared only on a
            // parent class is not found on the runtime type and is then found one step up. The
            // first match wins, so a field on the derived type hides a base field of the same
            // name.
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (info != null)
                {
                    // SetValue throws if value cannot be assigned to the field's type, so the
                    // value passed must already have that exact type or a compatible one.
                    info.SetValue(target, value);
                    return;
                }
            }
            // This is reached only when no type in the chain declares the name, so a misspelt
            // field name fails loudly instead of being skipped.
            throw new MissingFieldException(target.GetType().Name, field);
        }

        static T Manager<T>(string name, List<GameObject> managers) where T : Component
        {
            // The object is switched off before the component is added, so the component does not
            // wake yet; the caller activates it later from the list.
            GameObject go = new GameObject(name);
            go.SetActive(false);
            managers.Add(go);
            return go.AddComponent<T>();
        }

        static Transform Node(string name, Transform parent)
        {
            GameObject go = new GameObject(name);
            // With worldPositionStays false, the new child keeps its local position, rotation and
            // scale under the parent.
            go.transform.SetParent(parent, false);
            return go.transform;
        }

        static Transform Panel(string tag, Transform parent)
        {
            Transform panel = Node(tag, parent);
            // The tag is the same string as the name, so lookups by tag and by name both find the
            // panel.
            panel.gameObject.tag = tag;
            return panel;
        }

        static Text Label(string name, Transform parent, string text = "")
        {
            // Every Label is its own child node, and its text is empty unless a caption is passed.
            Text label = Node(name, parent).gameObject.AddComponent<Text>();
            label.text = text;
            return label;
        }

        static Image Image(string name, Transform parent)
        {
            return Node(name, parent).gameObject.AddComponent<Image>();
        }

        static Button Button(string name, Transform parent, string label)
        {
            Button button = Node(name, parent).gameObject.AddComponent<Button>();
            // The caption sits in a child named Text under the button.
            Label("Text", button.transform, label);
            return button;
        }

        static Toggle Toggle(string name, Transform parent, string label, string id = null)
        {
            Toggle toggle = Node(name, parent).gameObject.AddComponent<Toggle>();
            Label("Label", toggle.transform, label);
            // An ID child is made only when an id is given; TeamManagement reads that child back
            // with Find.
            if (id != null)
                Label("ID", toggle.transform, id);
            return toggle;
        }

        static Image Checkmark(Transform parent)
        {
            Image checkmark = Image("Checkmark", parent);
            // Each checkmark starts inactive, so no option looks selected when the menus first
            // appear.
            checkmark.gameObject.SetActive(false);
            return checkmark;
        }

        static CustomToggle Custom(string name, Transform parent, string label)
        {
            CustomToggle toggle = new CustomToggle { button = Button(name, parent, label) };
            // The checkmark is created as a child of the toggle's own button.
            toggle.cherkmark = Checkmark(toggle.button.transform);
            return toggle;
        }

        static CustomTogglesGroup CustomGroup(string name, Transform parent, string below, string normal, string above)
        {
            Transform group = Node(name, parent);
            // These groups are made of buttons, not Toggle components, so unlike Tactics they are
            // not added to ToggleGroups.
            return new CustomTogglesGroup { belowNormal = Custom(below, group, below), normal = Custom(normal, group, normal), aboveNormal = Custom(above, group, above) };
        }

        static SelectSidesCustomToggleGroups SideGroup(string player, Transform parent)
        {
            Transform group = Node(player, parent);
            return new SelectSidesCustomToggleGroups
            {
                homeSideSelectCustomToggle = Custom(player + "Home", group, "Home"),
                noSideSelectCustomToggle = Custom(player + "None", group, "-"),
                awaySideSelectCustomToggle = Custom(player + "Away", group, "Away")
            };
        }

        static SelectTeamObject SelectTeam(string side, Transform parent)
        {
            Transform root = Node(side, parent);
            // SelectTeam, Kit, MatchInfoSide and Stats all follow one pattern: a node named for
            // the side, holding one child per widget, each child named after its field.
            return new SelectTeamObject { emblem = Image("Emblem", root), country = Label("Country", root), competition = Label("Competition", root), team = Label("Team", root) };
        }

        static TeamKitObject Kit(string side, Transform parent)
        {
            Transform root = Node(side, parent);
            return new TeamKitObject { team = Label("Team", root), kit = Label("Kit", root), image = Image("Image", root) };
        }

        static TeamMatchInfoObject MatchInfoSide(string side, Transform parent)
        {
            Transform root = Node(side, parent);
            return new TeamMatchInfoObject { logo = Image("Logo", root), name = Label("Name", root), positions = Label("Positions", root), teamLineUp = Label("LineUp", root) };
        }

        static TeamStats Stats(string name, Transform parent)
        {
            Transform root = Node(name, parent);
            return new TeamStats { possession = Label("Possession", root), shots = Label("Shots", root), cornerKicks = Label("CornerKicks", root), throwIns = Label("ThrowIns", root) };
        }

        static TeamTeamManagementInfo TeamManagement(string side, Transform parent)
        {
            Transform root = Node(side, parent);
            TeamTeamManagementInfo ui = new TeamTeamManagementInfo();

            ui.formationTeamManagementInfo = new FormationTeamManagementUI { formation = Image("Formation", root), formationName = Label("FormationName", root) };
            List<Toggle> formationGroup = new List<Toggle>();
            // One toggle is made for each name in the Formation enum, named side plus formation
            // name, and each toggle's caption and ID are both that formation's name.
            foreach (string formation in Enum.GetNames(typeof(Others.Enums.Formation)))
            {
                Toggle toggle = Toggle(side + formation, root, formation, formation);
                formationGroup.Add(toggle);
                // Find("ID") always succeeds here, because the Toggle call above was given an id
                // and therefore created the ID child.
                ui.formationTeamManagementInfo.formations.Add(new FormationTeamManagement { formationToggle = toggle, id = toggle.transform.Find("ID").GetComponent<Text>() });
            }
            // All formation toggles of one side form a single group, so turning on one formation
            // turns off the side's other formations.
            ToggleGroups.Add(formationGroup);

            // Child names join the prefix and the option, for example HomeAttackslow or
            // AwayDefencehigh.
            ui.tacticsManagementInfo.attackingToggles = Tactics(side + "Attack", root, "slow", "normal", "fast");
            ui.tacticsManagementInfo.defendingToggles = Tactics(side + "Defence", root, "deep", "normal", "high");

            ui.squadTeamManagementInfo = new SquadTeamManagementInfo { swapButton = Button(side + "SwapButton", root, "Swap") };
            // The swap button is built but hidden.
            ui.squadTeamManagementInfo.swapButton.gameObject.SetActive(false);
            // The rows are numbered from 1, for example HomeFirstEleven1 to HomeFirstEleven11, and
            // each row's Source label holds FirstEleven.
            for (int i = 1; i <= 11; i++)
                ui.squadTeamManagementInfo.firstEleven.Add(SquadRow(side + "FirstEleven" + i, root, "FirstEleven"));
            // A squad holds at most 21 players, so at most 10 substitutes.
            for (int i = 1; i <= 10; i++)
                ui.squadTeamManagementInfo.substitutes.Add(SquadRow(side + "Substitute" + i, root, "Substitutes"));

            // The blocker, drawn last, covers the team's controls above (formation, tactics, swap
            // button and squad rows): while it is shown, clicks on them reach nothing.
            ui.clickBlocker = Node(side + "ClickBlocker", root).gameObject;
            return ui;
        }

        /// <summary>
        /// The three toggles go directly under parent, with no node of their own, and each toggle's
        /// ID equals its caption.
        /// </summary>
        static TacticsToggles Tactics(string name, Transform parent, string below, string normal, string above)
        {
            TacticsToggles toggles = new TacticsToggles
            {
                belowNormalToggle = Toggle(name + below, parent, below, below),
                normalToggle = Toggle(name + normal, parent, normal, normal),
                aboveNormalToggle = Toggle(name + above, parent, above, above)
            };
            // The three options are registered as one group, so exactly one tactic per line can be
            // turned on by a click.
            ToggleGroups.Add(new List<Toggle> { toggles.belowNormalToggle, toggles.normalToggle, toggles.aboveNormalToggle });
            return toggles;
        }

        /// <summary>
        /// A squad row: a toggle (the player toggles GUIManager keeps for a swap) with the
        /// checkmark GameManager's row selection shows, and the player's details. A row no player
        /// fills shows nothing, its energy bar empty.
        /// </summary>
        static TeamManagementPlayerInfo SquadRow(string name, Transform parent, string source)
        {
            Transform row = Node(name, parent);
            // The row's Toggle is added without a Label child; the row's text lives in the Source
            // label and in the details below.
            row.gameObject.AddComponent<Toggle>();
            Label("Source", row, source);
            // The returned checkmark is not kept: it is found again by its child name, Checkmark.
            Checkmark(row);
            TeamManagementPlayerInfo info = new TeamManagementPlayerInfo
            {
                id = Label("ID", row),
                card = Image("Card", row),
                position = Image("Position", row),
                number = Label("Number", row),
                name = Label("Name", row),
                rating = Label("Rating", row),
                energy = Image("Energy", row)
            };
            // The energy bar is set to empty here, so a row with no player shows no energy.
            info.energy.fillAmount = 0f;
            return info;
        }
    }
}
