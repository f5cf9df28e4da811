/*
 * Reads the on-screen match score every frame, keeps lifetime counts of goals, wins and play days
 * in PlayerPrefs, and unlocks tiered Google Play Games achievements from those counts. Start
 * activates Play Games, starts sign-in and loads the saved counts. Update then splits the score
 * text into home and away numbers, credits goals and a win to the side that newBehaviour's
 * awayBool or homeBool selects, and advances the day count when a match starts on a later date. It
 * finishes by checking every tier. A tier reports its own achievement and each lower one at 100
 * and writes a message to the text label; a later tier firing in the same frame overwrites an
 * earlier message.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Achievements : MonoBehaviour
{
    /// <summary>
    /// Raw text of textScore, read on every frame. The split below expects one or two home digits,
    /// a dash, then the away digits, as in "7-0" or "12-4".
    /// </summary>
    public string totalScoreString;
    public string homeScoreString;
    public string awayScoreString;
    public string date;

    /// <summary>
    /// Both sides' scores, parsed again from totalScoreString on every frame.
    /// </summary>
    public int homeScoreInt;
    public int awayScoreInt;
    /// <summary>
    /// goal is the lifetime goal count stored under "Goal". goal2 is the current score of the
    /// selected side, and goal3 is the highest such score already counted; goal3 is kept only in
    /// memory and starts at 0 on each new instance.
    /// </summary>
    public int goal;
    public int goal2;
    public int goal3;
    /// <summary>
    /// Lifetime counters stored under "Win" and "Day".
    /// </summary>
    public int win;
    public int day;
    /// <summary>
    /// dateInt is today's date as a yyyyMMdd integer, taken once in Start. dateInt2 is the date on
    /// which day last advanced, stored under "DateInt2". Year digits lead, then month, then day, so
    /// comparing these integers with &gt; follows calendar order.
    /// </summary>
    public int dateInt;
    public int dateInt2;

    /// <summary>
    /// textScore supplies the score text, gamePause's active state gates the win checks, and text
    /// is the label that shows the latest achievement message.
    /// </summary>
    public GameObject textScore;
    public GameObject gamePause;
    public GameObject text;

    public NewBehaviourScript newBehaviour;

    /// <summary>
    /// One-shot guards: 1 to 5 cover the goal tiers, 6 to 10 the win tiers, and 11 to 14 the day
    /// tiers for 2 to 5 days. They are not saved, so a tier fires once per instance and fires again
    /// after a reload if its count still qualifies.
    /// </summary>
    public bool achievement1bool;
    public bool achievement2bool;
    public bool achievement3bool;
    public bool achievement4bool;
    public bool achievement5bool;
    public bool achievement6bool;
    public bool achievement7bool;
    public bool achievement8bool;
    public bool achievement9bool;
    public bool achievement10bool;
    public bool achievement11bool;
    public bool achievement12bool;
    public bool achievement13bool;
    public bool achievement14bool;

    /// <summary>
    /// achievementBool guards the 1-day tier. This class only ever sets winBool to true, so here it
    /// lets win rise once per instance.
    /// </summary>
    public bool achievementBool;
    public bool winBool;

    /// <summary>
    /// a is the home score's length, c is the index where the away digits start, and b is the away
    /// length. All three are recomputed on every frame, so these initial values only matter before
    /// the first Update.
    /// </summary>
    public int a = 1;
    public int b = 1;
    public int c = 2;

    // Start is called before the first frame update
    void Start()
    {
        // A default client configuration; it must reach InitializeInstance before Activate is
        // called.
        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder().Build();

        //Google GameService 초기화.
        //GameService 사용 전에 반드시 호출해 주자.
        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);

        //Google GameService 활성화
        GooglePlayGames.PlayGamesPlatform.Activate();

        // Activate routes Unity's Social API to Play Games, so this sign-in and every later
        // Social.ReportProgress go through it. Update neither waits for nor checks the sign-in
        // result.
        Social.localUser.Authenticate((bool success) =>
        {/*일부로 빈 함수로 만듦*/ });

        // PlayerPrefs.GetInt returns 0 for a missing key, so on a first run goal, win, day and
        // dateInt2 all start at 0.
        goal = PlayerPrefs.GetInt("Goal");
        win = PlayerPrefs.GetInt("Win");
        day = PlayerPrefs.GetInt("Day");

        // Taken only here, so a session that runs past midnight keeps the earlier date until the
        // component starts again.
        dateInt = Convert.ToInt32(DateTime.Now.ToString("yyyyMMdd"));
        dateInt2 = PlayerPrefs.GetInt("DateInt2");
    }

    // Update is called once per frame
    void Update()
    {
        // The parse below needs at least three characters, with digits on both sides of the dash.
        // Shorter text makes Substring throw ArgumentOutOfRangeException and non-digits make
        // Convert.ToInt32 throw FormatException; either one ends this Update before any counting
        // happens.
        totalScoreString = textScore.GetComponent<Text>().text;

        // A dash at index 2 means the home score has two digits, so a becomes 2; otherwise the
        // dash sits at index 1 and a is 1.
        if (totalScoreString.Substring(2, 1) == "-")
        {
            a = 2;
        }
        else
        {
            a = 1;
        }

        // With a = 2, "12-4" gives home "12"; with a = 1, "7-0" gives home "7".
        homeScoreString = totalScoreString.Substring(0, a);
        homeScoreInt = Convert.ToInt32(homeScoreString);

        // The same test sets c, the index just past the dash: 3 after a two-digit home score, 2
        // after a one-digit one.
        if (totalScoreString.Substring(2, 1) == "-")
        {
            c = 3;
        }
        else
        {
            c = 2;
        }

        // The away length b is the rest of the text after the dash. For example, "3-1" gives home
        // "3" and away Substring(2,1) = "1". "10-3" gives home "10" and away Substring(3,1) = "3".
        b = totalScoreString.Length - c;

        awayScoreString = totalScoreString.Substring(c, b);

        awayScoreInt = Convert.ToInt32(awayScoreString);

        // awayBool is checked before homeBool, and goal2 changes only while second is above 0.
        // Otherwise it keeps its previous value.
        if (newBehaviour.awayBool == true && newBehaviour.second > 0)
        {
            goal2 = awayScoreInt;
        }
        else if (newBehaviour.homeBool == true && newBehaviour.second > 0)
        {
            goal2 = homeScoreInt;
        }
        
        // A goal is counted when the tracked score rises above the last counted one. With goal3 at
        // 2 and the score turning 3, goal3 becomes 3 and goal goes up by 1. PlayerPrefs.Save
        // writes the new total to disk at once rather than only on quit.
        if (newBehaviour.awayBool == true && goal2 > goal3 && newBehaviour.second > 0)
        {
            goal3 = goal2;
            goal++;
            PlayerPrefs.SetInt("Goal", goal);
            PlayerPrefs.Save();
        }
        else if (newBehaviour.homeBool == true && goal2 > goal3 && newBehaviour.second > 0)
        {
            goal3 = goal2;
            goal++;
            PlayerPrefs.SetInt("Goal", goal);
            PlayerPrefs.Save();
        }

        // The goal tiers split the total into the ranges [1,5), [5,15), [15,25), [25,50) and 50
        // and up, so at most one goal tier matches in a frame. They test goal on every frame, not
        // only when it changes: with 30 goals saved, the [25,50) tier fires on the first frame
        // where a side is selected and second is above 0.
        if (newBehaviour.awayBool == true && goal >= 1 && goal < 5 && newBehaviour.second > 0 && achievement1bool != true)
        {
            achievement1bool = true;
            // A progress of 100 marks the achievement complete.
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_1", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            text.GetComponent<Text>().text = "1 goal";
        }
        else if (newBehaviour.homeBool == true && goal >= 1 && goal < 5 && newBehaviour.second > 0 && achievement1bool != true)
        {
            achievement1bool = true;
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_1", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            text.GetComponent<Text>().text = "1 goal";
        }

        if (newBehaviour.awayBool == true && goal >= 5 && goal < 15 && newBehaviour.second > 0 && achievement2bool != true)
        {
            achievement2bool = true;
            // Each tier also reports every lower tier, so a player whose saved total lands
            // straight in a higher range still gets all of the earlier achievements.
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_1", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_5", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            text.GetComponent<Text>().text = "5 goal";
        }
        else if (newBehaviour.homeBool == true && goal >= 5 && goal < 15 && newBehaviour.second > 0 && achievement2bool != true)
        {
            achievement2bool = true;
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_1", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_5", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            text.GetComponent<Text>().text = "5 goal";
        }

        if (newBehaviour.awayBool == true && goal >= 15 && goal < 25 && newBehaviour.second > 0 && achievement3bool != true)
        {
            achievement3bool = true;
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_1", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_5", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_15", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            text.GetComponent<Text>().text = "15 goal";
        }
        else if (newBehaviour.homeBool == true && goal >= 15 && goal < 25 && newBehaviour.second > 0 && achievement3bool != true)
        {
            achievement3bool = true;
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_1", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_5", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_15", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            text.GetComponent<Text>().text = "15 goal";
        }

        if (newBehaviour.awayBool == true && goal >= 25 && goal < 50 && newBehaviour.second > 0 && achievement4bool != true)
        {
            achievement4bool = true;
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_1", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_5", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_15", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_25", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            text.GetComponent<Text>().text = "25 goal";
        }
        else if (newBehaviour.homeBool == true && goal >= 25 && goal < 50 && newBehaviour.second > 0 && achievement4bool != true)
        {
            achievement4bool = true;
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_1", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_5", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_15", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_25", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            text.GetComponent<Text>().text = "25 goal";
        }

        // The top goal tier has no upper bound, so it matches every total from 50 upward.
        if (newBehaviour.awayBool == true && goal >= 50 && newBehaviour.second > 0 && achievement5bool != true)
        {
            achievement5bool = true;
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_1", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_5", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_15", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_25", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_50", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            text.GetComponent<Text>().text = "50 goal";
        }
        else if (newBehaviour.homeBool == true && goal >= 50 && newBehaviour.second > 0 && achievement5bool != true)
        {
            achievement5bool = true;
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_1", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_5", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_15", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_25", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GOAL_50", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            text.GetComponent<Text>().text = "50 goal";
        }

        // A win is counted once gamePause is active and second is past 70, but only if the
        // selected side leads; a draw or a loss adds nothing. These conditions stay true on later
        // frames while the pause object is shown, and winBool stops them from adding more.
        if (gamePause.activeSelf == true && newBehaviour.second > 70 && newBehaviour.awayBool == true && awayScoreInt > homeScoreInt && winBool != true)
        {
            winBool = true;

            win++;
            PlayerPrefs.SetInt("Win", win);
            PlayerPrefs.Save();
        }
        else if (gamePause.activeSelf == true && newBehaviour.second > 70 && newBehaviour.homeBool == true && homeScoreInt > awayScoreInt && winBool != true)
        {
            winBool = true;

            win++;
            PlayerPrefs.SetInt("Win", win);
            PlayerPrefs.Save();
        }

        // The win tiers run after the increment above in the same frame, so they see the freshly
        // saved count. A stored win of 0 becomes 1, and the 1-win tier fires in that frame. Tiers
        // 1 and 2 need the exact count; the others use the ranges [3,5), [5,10) and 10 and up.
        if (gamePause.activeSelf == true && newBehaviour.second > 70 && newBehaviour.awayBool == true && awayScoreInt > homeScoreInt && win == 1 && achievement6bool != true)
        {
            achievement6bool = true;
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_1", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            text.GetComponent<Text>().text = "1 win";
        }
        else if (gamePause.activeSelf == true && newBehaviour.second > 70 && newBehaviour.homeBool == true && homeScoreInt > awayScoreInt && win == 1 && achievement6bool != true)
        {
            achievement6bool = true;
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_1", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            text.GetComponent<Text>().text = "1 win";
        }

        if (gamePause.activeSelf == true && newBehaviour.second > 70 && newBehaviour.awayBool == true && awayScoreInt > homeScoreInt && win == 2 && achievement7bool != true)
        {
            achievement7bool = true;
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_1", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_2", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            text.GetComponent<Text>().text = "2 win";
        }
        else if (gamePause.activeSelf == true && newBehaviour.second > 70 && newBehaviour.homeBool == true && homeScoreInt > awayScoreInt && win == 2 && achievement7bool != true)
        {
            achievement7bool = true;
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_1", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_2", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            text.GetComponent<Text>().text = "2 win";
        }

        if (gamePause.activeSelf == true && newBehaviour.second > 70 && newBehaviour.awayBool == true && awayScoreInt > homeScoreInt && win >= 3 && win < 5 && achievement8bool != true)
        {
            achievement8bool = true;
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_1", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_2", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_3", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            text.GetComponent<Text>().text = "3 win";
        }
        else if (gamePause.activeSelf == true && newBehaviour.second > 70 && newBehaviour.homeBool == true && homeScoreInt > awayScoreInt && win >= 3 && win < 5 && achievement8bool != true)
        {
            achievement8bool = true;
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_1", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_2", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_3", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            text.GetComponent<Text>().text = "3 win";
        }

        if (gamePause.activeSelf == true && newBehaviour.second > 70 && newBehaviour.awayBool == true && awayScoreInt > homeScoreInt && win >= 5 && win < 10 && achievement9bool != true)
        {
            achievement9bool = true;
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_1", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_2", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_3", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_5", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            text.GetComponent<Text>().text = "5 win";
        }
        else if (gamePause.activeSelf == true && newBehaviour.second > 70 && newBehaviour.homeBool == true && homeScoreInt > awayScoreInt && win >= 5 && win < 10 && achievement9bool != true)
        {
            achievement9bool = true;
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_1", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_2", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_3", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_5", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            text.GetComponent<Text>().text = "5 win";
        }

        // This tier has no upper bound, so it matches every count from 10 upward.
        if (gamePause.activeSelf == true && newBehaviour.second > 70 && newBehaviour.awayBool == true && awayScoreInt > homeScoreInt && win >= 10 && achievement10bool != true)
        {
            achievement10bool = true;
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_1", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_2", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_3", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_5", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_10", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            text.GetComponent<Text>().text = "10 win";
        }
        else if (gamePause.activeSelf == true && newBehaviour.second > 70 && newBehaviour.homeBool == true && homeScoreInt > awayScoreInt && win >= 10 && achievement10bool != true)
        {
            achievement10bool = true;
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_1", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_2", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_3", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_5", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_WIN_10", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            text.GetComponent<Text>().text = "10 win";
        }

        // The first match start ever moves day from 0 to 1 and records the current date in
        // dateInt2.
        if (day == 0 && newBehaviour.matchStartPressed == true)
        {
            day++;

            dateInt2 = Convert.ToInt32(DateTime.Now.ToString("yyyyMMdd"));
            PlayerPrefs.SetInt("DateInt2", dateInt2);
            PlayerPrefs.Save();

            PlayerPrefs.SetInt("Day", day);
            PlayerPrefs.Save();
        }

        // This check runs after the one above, so on a first run dateInt2 already equals dateInt
        // and day stays at 1 rather than reaching 2. On an instance started on a later date than
        // the stored dateInt2, the first match start adds one day and stores the current date,
        // which stops this check from firing again in that instance. As a result, day counts
        // distinct dates with a match start, not consecutive ones.
        if (dateInt > dateInt2 && newBehaviour.matchStartPressed == true)
        {
            day++;

            dateInt2 = Convert.ToInt32(DateTime.Now.ToString("yyyyMMdd"));
            PlayerPrefs.SetInt("DateInt2", dateInt2);
            PlayerPrefs.Save();

            PlayerPrefs.SetInt("Day", day);
            PlayerPrefs.Save();
        }

        // The day tiers match the exact counts 1 to 4 and then 5 and up. Unlike the goal and win
        // tiers, they need no match state, so they can fire on the first frame after Start from
        // the saved count.
        if (day == 1 && achievementBool != true)
        {
            achievementBool = true;
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_DAY_1", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            // The message appends the current date's yyyyMMdd digits directly after the text.
            text.GetComponent<Text>().text = "1 Day" + DateTime.Now.ToString("yyyyMMdd");
        }

        if (day == 2 && achievement11bool != true)
        {
            achievement11bool = true;
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_DAY_1", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_DAY_2", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            text.GetComponent<Text>().text = "2 Day";
        }

        if (day == 3 && achievement12bool != true)
        {
            achievement12bool = true;
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_DAY_1", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_DAY_2", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_DAY_3", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            text.GetComponent<Text>().text = "3 Day";
        }

        if (day == 4 && achievement13bool != true)
        {
            achievement13bool = true;
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_DAY_1", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_DAY_2", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_DAY_3", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_DAY_4", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            text.GetComponent<Text>().text = "4 Day";
        }

        // The last day tier matches every count from 5 upward.
        if (day >= 5 && achievement14bool != true)
        {
            achievement14bool = true;
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_DAY_1", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_DAY_2", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_DAY_3", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_DAY_4", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_DAY_5", 100f, (bool success) =>
            {/*일부로 빈 함수로 만듦*/ });

            text.GetComponent<Text>().text = "5 Day";
        }
    }
}
