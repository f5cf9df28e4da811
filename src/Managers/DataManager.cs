/*
 * Builds and holds the game's league data, and reads and writes the game settings. When random
 * data is on, Awake fills Countries with a generated tree: countries hold competitions,
 * competitions hold teams, and teams hold kits and players. Each level draws its size from a
 * min/max range and numbers its children from 0. Settings go to Saves/settings.binary through
 * BinaryFormatter; loading resolves types through SettingsBinder and falls back to fixed defaults
 * on any failure. Awake also publishes the component through the static Instance, so other code
 * should read Instance only after this Awake has run.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using Others;
using Others.Enums;
namespace Managers
{
    public class DataManager : MonoBehaviour
    {
        #region Serialize Fields
        /// <summary>
        /// When false, Awake generates nothing and Countries holds only the entries set in the
        /// Inspector.
        /// </summary>
        [SerializeField]
        private bool useRandomData = true;
        [SerializeField]
        private List<string> kits = new List<string>();
        /// <summary>
        /// Bounds for how many countries Awake generates. Like the other two ranges, min is
        /// inclusive and max exclusive, because the values go to Unity's integer Random.Range.
        /// </summary>
        [SerializeField]
        private Range countriesRange;
        [SerializeField]
        private Range competitionsRange;
        [SerializeField]
        private Range teamsRange;
        /// <summary>
        /// Generated countries are appended to whatever the Inspector put here; nothing in this
        /// class clears the list first.
        /// </summary>
        [SerializeField]
        private List<Country> countries = new List<Country>();
        #endregion

        /// <summary>
        /// Assigned in Awake, so if more than one DataManager wakes, Instance returns whichever ran
        /// last.
        /// </summary>
        private static DataManager instance;

        #region Properties
        public static DataManager Instance { get => instance; set => instance = value; }
        public List<Country> Countries { get => countries; set => countries = value; }
        public bool UseRandomData { get => useRandomData; set => useRandomData = value; }
        #endregion

        #region constructor
        private void Awake()
        {
            instance = this;

            // Generating in Awake fills Countries before the Start of any scene object that reads
            // it, since Unity runs every Awake in a loaded scene before any Start.
            if (UseRandomData)
            {
                GenerateRandomData(countriesRange, competitionsRange, teamsRange);
            }
        }
        #endregion
        #region methods
        /// <summary>
        /// Reads settings back from Saves/settings.binary. Any exception ends in the catch, such as
        /// a missing file or folder, truncated data, a failed cast or a type name rejected by
        /// SettingsBinder. Callers therefore always get a Settings and never see an error.
        /// </summary>
        public Settings GetGameSettings()
        {
            try
            {
                BinaryFormatter _formatter = new BinaryFormatter();
                _formatter.Binder = new SettingsBinder();
                // The stream is closed on leaving the try, also when Deserialize throws.
                using FileStream _fileStream = File.Open("Saves/settings.binary", FileMode.Open);
                return (Settings)_formatter.Deserialize(_fileStream);
            }
            catch
            {
                // Values returned when nothing readable is saved: both flags on, 3, and normal
                // difficulty.
                return new Settings(true, true, 3, Difficulty.normal);
            }
        }

        /// <summary>
        /// Overwrites any earlier file, since File.Create truncates an existing one. The Saves
        /// folder is made first because File.Create does not create missing directories.
        /// </summary>
        public void SaveGameSettings(Settings settings)
        {
            if (!Directory.Exists("Saves"))
            {
                Directory.CreateDirectory("Saves");
            }

            // No binder is set on this side, because a binder only steers type lookup during
            // Deserialize.
            BinaryFormatter _formatter = new BinaryFormatter();
            FileStream _fileStream = File.Create("Saves/settings.binary");

            _formatter.Serialize(_fileStream, settings);
            _fileStream.Close();
        }

        /// <summary>
        /// Appends between countriesRange.min and countriesRange.max - 1 countries with ids from 0
        /// upward, and each country builds its own competitions and teams from the other two
        /// ranges. For example, min 2 and max 5 gives 2, 3 or 4 countries. A second call adds
        /// another set whose ids start again at 0.
        /// </summary>
        public void GenerateRandomData(Range countriesRange, Range competitionsRange, Range teamsRange)
        {
            int _limit = UnityEngine.Random.Range(countriesRange.min, countriesRange.max);
            for (int _counter = 0; _counter < _limit; _counter++)
            {
                Countries.Add(new Country(_counter, competitionsRange, teamsRange));
            }
        }

        /// <summary>
        /// Restricts deserialization to types found by full name in the assembly that defines
        /// Settings; assemblyName is ignored. A name that is not found there throws
        /// SerializationException, which GetGameSettings turns into the default settings.
        /// </summary>
        private sealed class SettingsBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type _type = typeof(Settings).Assembly.GetType(typeName);
                if (_type == null)
                {
                    throw new SerializationException(typeName);
                }
                return _type;
            }
        }


        /// <summary>
        /// Min is inclusive and max exclusive, as read by every generator in this file.
        /// </summary>
        [Serializable]
        public struct Range
        {
            public int min;
            public int max;
        }


        [Serializable]
        public class Country
        {
            public string name;
            public int id;
            public List<Competition> competitions = new List<Competition>();

            public Country(int id, Range competitionsRange, Range teamsRange)
            {
                this.id = id;
                // Names are 5 to 9 characters long, because the upper bound 10 is excluded.
                name = Utilities.RandomString(UnityEngine.Random.Range(5, 10), false);
                // The count is one draw from the range.
                int _limit = UnityEngine.Random.Range(competitionsRange.min, competitionsRange.max);
                for (int _count = 0; _count < _limit; _count++)
                {
                    // Competition ids restart at 0 in every country, so an id is unique only
                    // within its country.
                    competitions.Add(new Competition(_count, teamsRange));
                }

            }
        }

        [Serializable]
        public class Competition
        {
            public string name;
            public int id;
            public List<Team> teams = new List<Team>();
            public Competition(int id, Range teamsRange)
            {
                this.id = id;
                name = Utilities.RandomString(UnityEngine.Random.Range(5, 10), false);
                // As in Country, the count is one draw from the range.
                int _limit = UnityEngine.Random.Range(teamsRange.min, teamsRange.max);
                for (int _count = 0; _count < _limit; _count++)
                {
                    // Team ids restart at 0 in every competition. In each competition only teams 0
                    // to 4 get a logo and a kit folder picked by their own id.
                    teams.Add(new Team(_count));
                }
            }
        }

        [Serializable]
        public class Team
        {
            public string name;
            public string shortName;
            public string logo;
            public int id;
            public List<Kit> kits = new List<Kit>();
            public List<Player> players = new List<Player>();

            /// <summary>
            /// Set by the RandomlySelect methods in the constructor; calling one of those methods
            /// again redraws that choice.
            /// </summary>
            public Attack attack;
            public Defence defence;
            public Formation formation;

            public Team(int id)
            {
                this.id = id;
                name = Utilities.RandomString(UnityEngine.Random.Range(5, 10), false);
                // Random.Range(3, 4) can only return 3, so shortName is always the first three
                // characters. The name is at least 5 long, so Substring stays in bounds.
                shortName = name.Substring(0, UnityEngine.Random.Range(3, 4));

                // Only ids 0 to 4 get a logo path, the colours of their kits. Any other id leaves
                // logo null.
                switch (id)
                {
                    case 0:
                        logo = "Logos/BlackTeam";
                        break;
                    case 1:
                        logo = "Logos/BlueTeam";
                        break;
                    case 2:
                        logo = "Logos/GreenTeam";
                        break;
                    case 3:
                        logo = "Logos/RedTeam";
                        break;
                    case 4:
                        logo = "Logos/WhiteTeam";
                        break;
                }



                // Each of these calls sets its own fields and reads none set by the others, so
                // their order does not change the result.
                RandomlySelectAttack();
                RandomlySelectDefence();
                RandomlySelectFormation();
                RandomlySelectKits(id);

                // The squad size is one draw from 16..21 (22 is excluded). Players get ids 0
                // upward.
                int _limit = UnityEngine.Random.Range(16, 22);
                for (int _counter = 0; _counter < _limit; _counter++)
                {
                    players.Add(new Player(_counter));
                }
            }


            /// <summary>
            /// Each of the three styles has a one-in-three chance, since the upper bound 3 is
            /// excluded.
            /// </summary>
            public void RandomlySelectAttack()
            {
                switch (UnityEngine.Random.Range(0, 3))
                {
                    case 0:
                        attack = Attack.fast;
                        break;
                    case 1:
                        attack = Attack.normal;
                        break;
                    case 2:
                        attack = Attack.slow;
                        break;
                }
            }
            public void RandomlySelectDefence()
            {
                switch (UnityEngine.Random.Range(0, 3))
                {
                    case 0:
                        defence = Defence.deep;
                        break;
                    case 1:
                        defence = Defence.normal;
                        break;
                    case 2:
                        defence = Defence.high;
                        break;
                }
            }

            public void RandomlySelectFormation()
            {
                // Four formations, one chance in four each.
                switch (UnityEngine.Random.Range(0, 4))
                {
                    case 0:
                        formation = Formation.FourFourTwo;
                        break;
                    case 1:
                        formation = Formation.FourOneTwoOneTwo;
                        break;
                    case 2:
                        formation = Formation.FourThreeThree;
                        break;
                    case 3:
                        formation = Formation.FourTwoThreeOne;
                        break;
                }
            }

            /// <summary>
            /// Builds a home kit and an away kit for this id's folder. A case that appends a folder
            /// name leaves the loop through the break after the switch. The default case only swaps
            /// id for a random 0..4 draw and goes round again without touching _kitRoot, so the
            /// path gains exactly one folder. Example: id 7 may roll 2 and yields
            /// Kits/GreenTeam/Home and Kits/GreenTeam/Away.
            /// </summary>
            public void RandomlySelectKits(int id)
            {
                Kit _kit = new Kit();
                string _kitRoot = "Kits";

                // Ids without a folder are replaced by a random 0..4 and tried again; every roll has
                // a folder.
                while (true)
                {
                    switch (id)
                    {
                        case 0:
                            _kitRoot += "/BlackTeam";
                            break;
                        case 1:
                            _kitRoot += "/BlueTeam";
                            break;
                        case 2:
                            _kitRoot += "/GreenTeam";
                            break;
                        case 3:
                            _kitRoot += "/RedTeam";
                            break;
                        case 4:
                            _kitRoot += "/WhiteTeam";
                            break;
                        default:
                            id = UnityEngine.Random.Range(0, 5);
                            continue;
                    }

                    break;
                }




                // The same _kit variable is reused, but Kit is a struct, so each Add stores a
                // copy. The list therefore ends with a home entry and an away entry, not two away
                // entries. Image, goalKeeper and fieldPlayer are not set here and stay null.
                for (int _counter = 0; _counter < 2; _counter++)
                {
                    switch (_counter)
                    {
                        case 0:
                            _kit.kit = Others.Enums.Kit.home;
                            _kit.kitRoot = _kitRoot + "/Home";
                            break;
                        case 1:
                            _kit.kit = Others.Enums.Kit.away;
                            _kit.kitRoot = _kitRoot + "/Away";
                            break;
                    }

                    kits.Add(_kit);
                }
            }

        }

        /// <summary>
        /// A value type: copies are independent, which RandomlySelectKits relies on when it adds
        /// one variable twice.
        /// </summary>
        [Serializable]
        public struct Kit
        {
            public Others.Enums.Kit kit;
            public string kitRoot;
            public string Image;
            public string goalKeeper;
            public string fieldPlayer;
        }


        [Serializable]
        public class Player
        {
            public string name;
            public string surname;
            public string jearsyname;
            public int id;
            public int kitNumber;

            public Boot boot;
            public Hair hair;
            public KitTuck kitTuck;
            public Role role;
            public Skin skin;
            public Socks socks;
            public Position position;
            public PreferredFoot foot;
            public float acceleration;
            public float accuracy;
            public float energy;
            public float power;
            public float rating;
            public float speed;
            public float stamina;
            public float tackling;

            private Entities.Player player;

            /// <summary>
            /// Draws the six skill stats from 0.5 to 1.0 and starts energy full at 1. kitNumber,
            /// position and role keep their defaults.
            /// </summary>
            public Player(int id)
            {
                name = Utilities.RandomString(UnityEngine.Random.Range(5, 10), false);
                surname = Utilities.RandomString(UnityEngine.Random.Range(5, 10), false);
                jearsyname = name;
                acceleration = UnityEngine.Random.Range(0.5f, 1.0f);
                accuracy = UnityEngine.Random.Range(0.5f, 1.0f);
                energy = 1;
                this.id = id;
                power = UnityEngine.Random.Range(0.5f, 1.0f);
                speed = UnityEngine.Random.Range(0.5f, 1.0f);
                stamina = UnityEngine.Random.Range(0.5f, 1.0f);
                tackling = UnityEngine.Random.Range(0.5f, 1.0f);


                RandomlySelectBoot();
                RandomlySelectHair();
                RandomlySelectKitTuck();
                RandomlySelectSkin();
                RandomlySocksType();
                RandomlySelectFoot();

                // Rating is the mean of the six stats, scaled by 100 and rounded, so it lies
                // between 50 and 100. Example: stats that sum to 4.5 give 100 * 4.5 / 6 = 75.
                // Energy plays no part.
                rating = Mathf.RoundToInt(100 * (acceleration + accuracy + power + speed + stamina + tackling) / 6);
            }

            /// <summary>
            /// Copies identity, stats, kit number and position only. Boot, hair, kitTuck, role,
            /// skin, socks and foot are not copied and keep their enum defaults.
            /// </summary>
            public Player(Player plyr)
            {
                name = plyr.name;
                surname = plyr.surname;
                jearsyname = plyr.jearsyname;
                acceleration = plyr.acceleration;
                accuracy = plyr.accuracy;
                energy = plyr.energy;
                kitNumber = plyr.kitNumber;
                id = plyr.id;
                rating = plyr.rating;
                power = plyr.power;
                position = plyr.position;
                speed = plyr.speed;
                stamina = plyr.stamina;
                tackling = plyr.tackling;
            }


            /// <summary>
            /// Takes the same set of fields from a live Entities.Player, reading the name from
            /// _name and the position from defaultPosition. The appearance fields stay at their
            /// defaults here too.
            /// </summary>
            public Player(Entities.Player plyr)
            {
                name = plyr._name;
                surname = plyr.surname;
                jearsyname = plyr.jearsyname;
                acceleration = plyr.acceleration;
                accuracy = plyr.accuracy;
                energy = plyr.energy;
                kitNumber = plyr.kitNumber;
                id = plyr.id;
                rating = plyr.rating;
                power = plyr.power;
                position = plyr.defaultPosition;
                speed = plyr.speed;
                stamina = plyr.stamina;
                tackling = plyr.tackling;
            }


            public void RandomlySelectBoot()
            {
                switch (UnityEngine.Random.Range(0, 3))
                {
                    case 0:
                        boot = Boot.yellow;
                        break;
                    case 1:
                        boot = Boot.blue;
                        break;
                    case 2:
                        boot = Boot.red;
                        break;
                }
            }
            public void RandomlySelectHair()
            {
                switch (UnityEngine.Random.Range(0, 3))
                {
                    case 0:
                        hair = Hair.longHair;
                        break;
                    case 1:
                        hair = Hair.none;
                        break;
                    case 2:
                        hair = Hair.shortHair;
                        break;
                }
            }
            public void RandomlySelectKitTuck()
            {
                // Only two tuck styles exist here, so the upper bound is 2.
                switch (UnityEngine.Random.Range(0, 2))
                {
                    case 0:
                        kitTuck = KitTuck.tucked;
                        break;
                    case 1:
                        kitTuck = KitTuck.untucked;
                        break;
                }
            }
            public void RandomlySelectSkin()
            {
                switch (UnityEngine.Random.Range(0, 3))
                {
                    case 0:
                        skin = Skin.dark;
                        break;
                    case 1:
                        skin = Skin.light;
                        break;
                    case 2:
                        skin = Skin.white;
                        break;
                }
            }
            public void RandomlySocksType()
            {
                switch (UnityEngine.Random.Range(0, 3))
                {
                    case 0:
                        socks = Socks.normalSocks;
                        break;
                    case 1:
                        socks = Socks.shortSocks;
                        break;
                    case 2:
                        socks = Socks.longSocks;
                        break;
                }
            }
            public void RandomlySelectFoot()
            {
                switch (UnityEngine.Random.Range(0, 3))
                {
                    case 0:
                        foot = PreferredFoot.left;
                        break;
                    case 1:
                        foot = PreferredFoot.right;
                        break;
                    case 2:
                        foot = PreferredFoot.left;
                        break;
                }
            }
        }
        #endregion
    }
}
