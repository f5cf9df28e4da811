// The host's stand-in for the scene and prefab data of the match: what the Unity editor stored for the
// stadium, the player and the formation prefabs and for GameManager's serialized match parameters.
//
// Geometry (metres = units): the pitch is 68 wide (x, touch lines at x = -34 and +34) and 105 long (z,
// goal lines at z = -52.5 and +52.5), ground at y = 0, centre spot at the origin, the camera on the +x
// side. A team and everything under it (goal, goal-line trigger, kick-off position, hot spots,
// formation) is laid out in the team's own frame: it defends the goal at local z = -52.5 and attacks
// +z. The away team is unturned (defends world -z, attacks +z); the home team is turned 180 degrees
// (defends world +z, attacks -z); Team.transform.Rotate(0, 180, 0) at half time changes ends.
using System.Collections.Generic;
using UnityEngine;
using Entities;
using Managers;
using Others;
using Range = Others.Utilities.Range;
using Role = Others.Enums.Role;
using FormationName = Others.Enums.Formation;
using static Host.Scene;

namespace Host
{
    public static class MatchScene
    {
        public const float HalfWidth = 34f, HalfLength = 52.5f, GoalWidth = 7.32f, GoalHeight = 2.44f;
        public const float BallRadius = 0.11f, PlayerHeight = 1.8f, PlayerRadius = 0.35f;

        // ---------------------------------------------------------------- parameters

        public static MatchParameters Parameters()
        {
            var p = new MatchParameters
            {
                ballArriveVelocity = 8,             // speed a pass arrives with (units/s)
                ballKeeperRange = 2,                // keeper catches within this
                ballKickForce = 30,                 // max kick speed = power (0.5..1) * this
                ballRangeForKeeperChaseDown = 14,   // ball this near the own goal: keeper may come out
                shortPassDistanceRange = 20,        // farther passes are lofted long balls
                ballTendGoalDistance = 35,          // keeper tends goal while the ball is this near
                keeperInterposeDist = 2,
                keeperTendGoalSpeed = 3,
                longBallVelocityScaleFactor = 2f,   // long ball flies at 2 * ballArriveVelocity
                maxDistanceFromHomePosition = 15,   // hot spots a supporter considers
                maxShootDistance = 25,
                minPassDistance = 5,
                playerContainDistance = 6,
                playerMoveFastSpeed = 8f,
                playerMoveNormalSpeed = 5f,
                playerSeperationDistance = 2,
                randomShotProbability = 0.1f,
                shotArriveVelocityMultiplier = 1.5f,
                ballControlDist = 0.7f,             // ball kept this far in front while dribbling
                ballTackleDistance = 1.5f,
                canPassWaitTimeRange = R(0.5f, 2f),
                slidingTackleDistanceRange = R(1.5f, 3f),
                standingTackleDistanceRange = R(0.5f, 1.5f),
                lookAheadDistances = S(4f, 6.25f, 9f),        // squared look-ahead of collision avoidance
                collisionAvoidanceForces = S(2f, 3f, 4f),
                formationDifficultyMoveSpeeds = S(3f, 4f, 5f),
                minSafetyDistancesSq = S(9f, 16f, 25f),       // squared: 3, 4, 5 units
            };

            // Bands are distances out from the team's own goal along its forward (Team.CalculateFormationZValues).
            var t = new FormationTacticsParameters();
            t.attackingParameters.fastParameters = F(R(20, 55), R(35, 80), R(50, 95));
            t.attackingParameters.normalParameters = F(R(18, 50), R(30, 75), R(45, 92));
            t.attackingParameters.slowParameters = F(R(15, 45), R(28, 70), R(40, 88));
            t.defendingParameters.deepParameters = F(R(8, 35), R(18, 50), R(30, 65));
            t.defendingParameters.normalParameters = F(R(10, 42), R(22, 58), R(35, 75));
            t.defendingParameters.highParameters = F(R(14, 50), R(28, 65), R(40, 85));
            // Attacking: midfield line = ball + a (toward goal attacked), attackers = midfield + b ahead,
            // defenders = midfield + c back. Defending: attackers = ball + a back toward the own goal,
            // midfield = attackers + b back, defenders = midfield + c back.
            t.formationTacticsComponentDistances = new FormationTacticsComponentsDistanceParameters
            {
                fastAttackingComponentParameters = D(5, 20, 20),
                normalAttackingComponentParameters = D(0, 17, 22),
                slowAttackingComponentParameters = D(-5, 15, 25),
                highDefendingComponentParameters = D(2, 12, 12),
                normalDefendingComponentParameters = D(5, 15, 15),
                deepDefendingComponentParameters = D(8, 15, 15),
            };
            p.formationTacticsParameters = t;
            return p;
        }

        public static AIUpdateFrequency AiFrequencies()
        {
            // Seconds between Custom() ticks of every Player and Team (their CustomUpdate coroutines).
            return new AIUpdateFrequency { easyAIupdateFrequency = 0.25f, normalAIupdateFrequency = 0.15f, hardAIupdateFrequency = 0.1f };
        }

        static Range R(float min, float max) => new Range { min = min, max = max };
        static DifficultyParameters S(float easy, float normal, float hard) => new DifficultyParameters { easy = easy, normal = normal, hard = hard };
        static FormationParameters F(Range defenders, Range midfielders, Range attackers) =>
            new FormationParameters { defendingPlayersRoot = defenders, midfieldersPlayersRoot = midfielders, attackingPlayersRoot = attackers };
        static FormationComponentsDistanceParameters D(float ballAndAttackers, float attackersAndMidfielders, float midfieldersAndDefenders) =>
            new FormationComponentsDistanceParameters { ballAndAttackersDistance = ballAndAttackers, attackersAndMidfieldersDistance = attackersAndMidfielders, midfieldersAndDefendersDistance = midfieldersAndDefenders };

        // ---------------------------------------------------------------- formations

        // One slot of a formation: role, kick-off spot (team frame), line of its in-game anchor
        // (0 in inGameRoot, 1 defenders, 2 midfielders, 3 attackers) and the anchor's offset in that root.
        struct Slot
        {
            public Role role; public float kx, kz; public int line; public float ax, az;
            public Slot(Role role, float kx, float kz, int line, float ax, float az) { this.role = role; this.kx = kx; this.kz = kz; this.line = line; this.ax = ax; this.az = az; }
        }

        // The keeper and the back four are the same in all four formations. The last slot takes the
        // kick-off (from the team's KickOffPosition); slot 6 takes corners.
        static readonly Slot[] Back =
        {
            new Slot(Role.gk, 0, -50, 0, 0, -50),
            new Slot(Role.rb, 20, -30, 1, 22, 2),
            new Slot(Role.rcb, 7, -34, 1, 8, 0),
            new Slot(Role.lcb, -7, -34, 1, -8, 0),
            new Slot(Role.lb, -20, -30, 1, -22, 2),
        };

        static Slot[] Front(FormationName f)
        {
            switch (f)
            {
                case FormationName.FourFourTwo: return new[] {
                    new Slot(Role.rm, 22, -14, 2, 22, 0), new Slot(Role.rcm, 7, -14, 2, 8, 0),
                    new Slot(Role.lcm, -7, -14, 2, -8, 0), new Slot(Role.lm, -22, -14, 2, -22, 0),
                    new Slot(Role.rs, 10, -3, 3, 8, 0), new Slot(Role.ls, -3, -10, 3, -8, 0) };
                case FormationName.FourThreeThree: return new[] {
                    new Slot(Role.rcm, 12, -14, 2, 14, 0), new Slot(Role.cm, 0, -15, 2, 0, -3),
                    new Slot(Role.lcm, -12, -14, 2, -14, 0), new Slot(Role.rw, 22, -12, 3, 22, -2),
                    new Slot(Role.lw, -22, -12, 3, -22, -2), new Slot(Role.st, 0, -10, 3, 0, 0) };
                case FormationName.FourTwoThreeOne: return new[] {
                    new Slot(Role.rdm, 8, -22, 2, 9, -6), new Slot(Role.ldm, -8, -22, 2, -9, -6),
                    new Slot(Role.ram, 20, -12, 2, 22, 6), new Slot(Role.lam, -20, -12, 2, -22, 6),
                    new Slot(Role.cam, 0, -16, 2, 0, 8), new Slot(Role.st, 0, -10, 3, 0, 0) };
                default: return new[] { // FourOneTwoOneTwo, the diamond
                    new Slot(Role.cdm, 0, -24, 2, 0, -7), new Slot(Role.rcm, 12, -16, 2, 14, 0),
                    new Slot(Role.lcm, -12, -16, 2, -14, 0), new Slot(Role.cam, 0, -14, 2, 0, 8),
                    new Slot(Role.rs, 9, -5, 3, 7, 0), new Slot(Role.ls, -4, -10, 3, -7, 0) };
            }
        }

        // Corner layouts by player index (team frame; the attacked goal line is z = +52.5). The
        // corner is always taken from the attacked line's x = -34 end (the trigger's spots), and
        // slot 4 stands 15 from it: TakeSetPiece's random receiver is looked for 5 to 20 away.
        static readonly float[,] AttackingCorner =
        {
            { 0, -42 }, { 15, 2 }, { 3, 46 }, { -3, 47 }, { -22, 44 }, { 0, 30 },
            { 20, 40 }, { -8, 44 }, { 8, 41 }, { -1, 42 }, { 6, 48 },
        };
        static readonly float[,] DefendingCorner =
        {
            { 0, -51.5f }, { 4, -51 }, { -4, -51 }, { 2, -46 }, { -3, -45 }, { 8, -47 },
            { -9, -47 }, { 0, -40 }, { 12, -42 }, { -12, -42 }, { 0, -25 },
        };

        static readonly string[] AlternateNames = { "4-1-2-1-2", "4-2-3-1", "4-4-2", "4-3-3" };

        public static List<Formation> Formations()
        {
            var list = new List<Formation>();
            foreach (FormationName f in System.Enum.GetValues(typeof(FormationName)))
                list.Add(NewFormation(f));
            return list;
        }

        static Formation NewFormation(FormationName name)
        {
            GameObject go = EngineHost.NewPrefab("Formation" + name);
            Transform root = go.transform;
            Transform kickOff = Child(root, "KickOff", 0, 0, 0);
            Transform inGame = Child(root, "InGame", 0, 0, 0);
            Transform[] lines =
            {
                inGame,
                Child(inGame, "Defenders", 0, 0, -36),
                Child(inGame, "Midfielders", 0, 0, -18),
                Child(inGame, "Attackers", 0, 0, -2),
            };
            Transform corners = Child(root, "CornerKick", 0, 0, 0);
            Transform attacking = Child(corners, "Attacking", 0, 0, 0);
            Transform defending = Child(corners, "Defending", 0, 0, 0);

            var slots = new List<Slot>(Back);
            slots.AddRange(Front(name));
            for (int i = 0; i < slots.Count; i++)
            {
                Slot s = slots[i];
                string role = s.role.ToString().ToLower();
                Child(kickOff, role, s.kx, 0, s.kz);
                Child(lines[s.line], role, s.ax, 0, s.az);
                Child(attacking, role, AttackingCorner[i, 0], 0, AttackingCorner[i, 1]);
                Child(defending, role, DefendingCorner[i, 0], 0, DefendingCorner[i, 1]);
            }

            Formation formation = go.AddComponent<Formation>();
            formation.name = name;
            formation.alternateName = AlternateNames[(int)name];
            formation.formationSprite = Resources.Load<Sprite>("Formations/" + name);
            formation.kickOffRoot = kickOff;
            formation.inGameRoot = inGame;
            formation.defendersRootRegionsRoot = lines[1];
            formation.midfieldersRootRegionsRoot = lines[2];
            formation.attackersRoot = lines[3];
            formation.cornerKickRoot = corners;
            return formation;
        }

        // ---------------------------------------------------------------- player

        public static Player PlayerPrefab()
        {
            GameObject go = EngineHost.NewPrefab("Player");
            Transform root = go.transform;

            // Renderers of the body (one object each, as Player.Init switches them on and off).
            Transform model = Child(root, "Model", 0, 0, 0);
            Renderer Part(string name, float y) => Child(model, name, 0, y, 0).gameObject.AddComponent<MeshRenderer>();
            Renderer boots = Part("Boots", 0.05f), gloves = Part("Gloves", 1.0f);
            Renderer tucked = Part("ShirtTucked", 1.3f), untucked = Part("ShirtUntucked", 1.25f);
            Renderer longHair = Part("LongHair", 1.7f), shortHair = Part("ShortHair", 1.75f), skin = Part("Skin", 1.6f);
            Renderer socksLong = Part("SocksLong", 0.35f), socksNormal = Part("SocksNormal", 0.3f), socksShort = Part("SocksShort", 0.2f);

            Transform arrow = Child(root, "Arrow", 0, 0.05f, 0);
            arrow.gameObject.AddComponent<MeshRenderer>();
            Transform iconRoot = Child(root, "UserControlledIconRoot", 0, PlayerHeight + 0.5f, 0);
            Renderer icon = Child(iconRoot, "Icon", 0, 0, 0).gameObject.AddComponent<MeshRenderer>();
            Transform debugRoot = Child(root, "DebugInfoRoot", 0, PlayerHeight + 0.9f, 0);
            TextMesh debugText = Child(debugRoot, "DebugInfo", 0, 0, 0).gameObject.AddComponent<TextMesh>();

            // Moved by SteeringBehavioursController through MovePosition/MoveRotation: kinematic, so it
            // neither falls nor is pushed, yet meets the (dynamic) ball in OnCollisionEnter.
            Rigidbody body = go.AddComponent<Rigidbody>();
            body.isKinematic = true;
            body.useGravity = false;
            body.mass = 75f;
            CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
            capsule.center = new Vector3(0, PlayerHeight / 2f, 0);
            capsule.height = PlayerHeight;
            capsule.radius = PlayerRadius;

            Animator animator = go.AddComponent<Animator>();
            animator.runtimeAnimatorController = PlayerAnimatorController();

            go.AddComponent<SteeringBehaviours>();
            SteeringBehavioursController steering = go.AddComponent<SteeringBehavioursController>();
            Set(steering, "arriveWeight", 1f);
            Set(steering, "avoidCollisionsWeight", 1f);
            Set(steering, "avoidWeight", 1f);
            Set(steering, "steeringForce", 10f);       // not read by the behaviours (Seek ignores it)
            Set(steering, "pursuitWeight", 1f);
            Set(steering, "seekWeight", 1f);
            Set(steering, "seperationWeight", 1f);
            Set(steering, "seperationDistance", 2f);
            Set(steering, "collisionAvoidanceForce", 3f);
            Set(steering, "lookAheadSq", 6.25f);
            Set(steering, "slowingRadius", 1f);        // Arrive slows down within this distance of its target

            Player player = go.AddComponent<Player>();
            AnimationController anim = go.AddComponent<AnimationController>();
            Set(anim, "owner", player);

            player.animator = animator;
            player.bootsMesh = boots;
            player.gloves = gloves;
            player.jeasryTuckedMesh = tucked;
            player.jeasryUnTuckedMesh = untucked;
            player.longHairMesh = longHair;
            player.shotHairMesh = shortHair;
            player.skinMesh = skin;
            player.socksLongMesh = socksLong;
            player.socksNormalMesh = socksNormal;
            player.socksShortMesh = socksShort;
            player.arrow = arrow;
            Set(player, "debugInfo", debugText);
            Set(player, "debugInfoRoot", debugRoot);
            Set(player, "userControlledIcon", icon);
            Set(player, "userControlledIconRoot", iconRoot);
            return player;
        }

        // The states the Stumble state asks for by name: the fall (Stumble or Roll, on its trigger) ends on
        // exit in Idle, getting up, whose middle hands control back. Standing and running (Locomotion) is the
        // default state, so a fall is never taken as over before it starts. The exit that Stumble.Exit and
        // Tackle set outside a fall is consumed in Idle or Locomotion, or it would cut the next fall short.
        // Floats velocity/speed/direction and bool alert are plain parameters.
        static RuntimeAnimatorController PlayerAnimatorController()
        {
            var c = new RuntimeAnimatorController();
            c.AddState("Locomotion", 1f);
            c.AddState("Stumble", 2.5f);     // Stumble waits 2 s in it, then sets exit
            c.AddState("Roll", 3.5f);        // Stumble waits 3 s in it, then sets exit
            c.AddState("Idle", 1f);
            c.AddTransition("Any", "Stumble", "stumble");
            c.AddTransition("Any", "Roll", "roll");
            foreach (string s in new[] { "Stumble", "Roll" })
            {
                c.AddTransition(s, "Idle", "exit");
                c.AddTransition(s, "Idle", null);
            }
            c.AddTransition("Idle", "Locomotion", null);
            c.AddTransition("Idle", "Locomotion", "exit");
            c.AddTransition("Locomotion", "Locomotion", "exit");
            return c;
        }

        // ---------------------------------------------------------------- stadium

        public static GameObject StadiumPrefab()
        {
            GameObject go = EngineHost.NewPrefab("Stadium");
            Transform root = go.transform;

            Transform ground = Child(root, "Ground", 0, 0, 0);
            ground.gameObject.layer = LayerMask.NameToLayer("Ground");
            BoxCollider groundBox = ground.gameObject.AddComponent<BoxCollider>();
            groundBox.center = new Vector3(0, -0.5f, 0);
            groundBox.size = new Vector3(400f, 1f, 400f);   // well past the lines: balls kicked out roll on it

            Transform points = Child(root, "PitchPoints", 0, 0, 0);
            var pitchPoints = new Stadium.Points
            {
                centerSpot = Child(points, "CenterSpot", 0, 0, 0),
                topLeft = Child(points, "TopLeft", -HalfWidth, 0, HalfLength),
                topRight = Child(points, "TopRight", HalfWidth, 0, HalfLength),
                bottomLeft = Child(points, "BottomLeft", -HalfWidth, 0, -HalfLength),
                bottomRight = Child(points, "BottomRight", HalfWidth, 0, -HalfLength),
            };

            // The ball's pivot is at its bottom (the scripts set Ball.Position at y = 0, and Ball's friction
            // ray starts one radius above the pivot and reaches 0.05 below the sphere).
            Transform ballT = Child(root, "Ball", 0, 0, 0);
            GameObject ballGo = ballT.gameObject;
            ballGo.tag = "Ball";
            Rigidbody ballBody = ballGo.AddComponent<Rigidbody>();
            ballBody.mass = 0.43f;
            ballBody.useGravity = true;
            ballBody.isKinematic = false;
            SphereCollider ballSphere = ballGo.AddComponent<SphereCollider>();
            ballSphere.radius = BallRadius;
            ballSphere.center = new Vector3(0, BallRadius, 0);
            Transform ballMesh = Child(ballT, "Mesh", 0, BallRadius, 0);
            ballMesh.gameObject.AddComponent<MeshRenderer>();
            Ball ball = ballGo.AddComponent<Ball>();
            ball.ballMesh = ballMesh.gameObject;
            ball.topTargetPosition = Child(ballT, "TopTarget", 0, 2f, 0);
            ball.middleTargetPosition = Child(ballT, "MiddleTarget", 0, 1f, 0);
            Set(ball, "friction", -5f);

            // Broadcast camera beyond the +x touch line, looking across the pitch (stick right = +z).
            Transform camT = Child(root, "Main Camera", 45f, 25f, 0);
            camT.gameObject.tag = "MainCamera";
            camT.gameObject.AddComponent<Camera>();
            CameraController cam = camT.gameObject.AddComponent<CameraController>();
            cam.distance = 45f;
            cam.height = 25f;
            cam.cameraFollowSpeed = 2f;
            cam.maxDisplacementInX = 10f;
            cam.maxDisplacementInZ = 35f;
            cam.autoFollowTarget = true;
            cam.minXpos = 30f;
            cam.maxXPos = 60f;
            cam.minZpos = -35f;
            cam.maxZPos = 35f;

            // Touch lines: the trigger faces into the pitch (the throw-in taker takes its rotation).
            NewThrowInTrigger(root, "ThrowInTriggerRight", +1);
            NewThrowInTrigger(root, "ThrowInTriggerLeft", -1);

            Team away = NewTeam(root, "AwayTeam", 0f);
            Team home = NewTeam(root, "HomeTeam", 180f);

            Stadium stadium = go.AddComponent<Stadium>();
            stadium.UseExternalMatchSettings = true;
            stadium.HalfLength = 3;
            stadium.AdditionalTimeRange = R(1, 5);
            stadium.Difficulty = Others.Enums.Difficulty.normal;
            stadium.MatchType = Others.Enums.MatchType.normalTimeOnly;
            stadium.AwayTeam = away;
            stadium.HomeTeam = home;
            stadium.PitchPoints = pitchPoints;
            return go;
        }

        static void NewThrowInTrigger(Transform parent, string name, int side)
        {
            // Starts 0.15 past the line, 6 deep; rotated so its forward points to the pitch (-side x).
            Transform t = Child(parent, name, side * (HalfWidth + 3.15f), 0, 0);
            t.localRotation = Quaternion.Euler(0, side > 0 ? -90f : 90f, 0);
            BoxCollider box = t.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.center = new Vector3(0, 10f, 0);
            box.size = new Vector3(2 * HalfLength, 20f, 6f);    // local x runs along the touch line
            t.gameObject.AddComponent<ThrowInTrigger>();
        }

        static Team NewTeam(Transform parent, string name, float yaw)
        {
            Transform t = Child(parent, name, 0, 0, 0);
            t.localRotation = Quaternion.Euler(0, yaw, 0);
            GameObject go = t.gameObject;

            // The goal on the own goal line, forward into the pitch. Its trigger reaches 0.6 in front
            // of the line, so a ball going in meets it before the goal-line trigger 0.1 behind the line.
            Transform goalT = Child(t, "Goal", 0, 0, -HalfLength);
            BoxCollider goalBox = goalT.gameObject.AddComponent<BoxCollider>();
            goalBox.isTrigger = true;
            goalBox.center = new Vector3(0, GoalHeight / 2f, -0.7f);
            goalBox.size = new Vector3(GoalWidth, GoalHeight, 2.6f);
            Goal goal = goalT.gameObject.AddComponent<Goal>();

            // Goal line, full width and beyond the corners: goal kick or corner.
            Transform lineT = Child(t, "GoalLineTrigger", 0, 0, -HalfLength);
            BoxCollider lineBox = lineT.gameObject.AddComponent<BoxCollider>();
            lineBox.isTrigger = true;
            lineBox.center = new Vector3(0, 10f, -5.1f);
            lineBox.size = new Vector3(2 * HalfWidth + 20f, 20f, 10f);
            GoalKickCornerKickTrigger line = lineT.gameObject.AddComponent<GoalKickCornerKickTrigger>();
            line.cornerKickSpot = Child(lineT, "CornerKickSpot", HalfWidth - 0.5f, 0, 0.5f);
            line.cornerKickTackerSpot = Child(lineT, "CornerKickTakerSpot", HalfWidth + 0.5f, 0, -0.5f);
            line.goalKickSpot = Child(lineT, "GoalKickSpot", 0, 0, 5.5f);
            line.keeperSpot = Child(lineT, "KeeperSpot", 0, 0, 2f);

            // The kick-off taker stands just over the halfway line facing his own half, so the ball
            // and his team mates are in front of him (KickBall looks for a pass ahead first).
            Transform kickOff = Child(t, "KickOffPosition", 0, 0, 0.6f);
            kickOff.localRotation = Quaternion.Euler(0, 180f, 0);

            // Support spots for FindSupportSpotForAttackingPlayer: a grid over the pitch.
            Transform hotSpots = Child(t, "HotSpotsRoot", 0, 0, 0);
            int n = 0;
            foreach (float z in new[] { -35f, -20f, -5f, 10f, 25f, 38f })
                foreach (float x in new[] { -26f, -13f, 0f, 13f, 26f })
                    Child(hotSpots, "HotSpot" + n++, x, 0, z);

            Transform formationRoot = Child(t, "FormationRoot", 0, 0, 0);

            Team team = go.AddComponent<Team>();
            Set(team, "goal", goal);
            Set(team, "formationRoot", formationRoot);
            Set(team, "hotSpotsRoot", hotSpots);
            Set(team, "kickOffPosition", kickOff);
            Set(goal, "owner", team);
            line.owner = team;
            return team;
        }

        // ---------------------------------------------------------------- helpers

        // A new child, parented before any component is added, so nothing in a prefab wakes.
        static Transform Child(Transform parent, string name, float x, float y, float z)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, z);
            return go.transform;
        }
    }
}
