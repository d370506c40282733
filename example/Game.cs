/*
 * Reads the control mode and an optional RuntimePlatform from the arguments and builds a fixed
 * scene of a player tank, two enemy tanks and a SAM site. Each input line then goes through Frame
 * and Report. Frame resets the static Input state, fills it from the line's tokens, queues hits
 * for Engine.Frame to run between Start and Update, and adds empty frames for any waits. Report
 * then prints the scene as it stands after the last of those frames.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start, doing Unity's part: builds the scene in code as a Unity scene would hold it, then runs
/// one frame per line of standard input and prints what each line left.
/// </summary>
public class Game
{
    /// <summary>
    /// Each frame adds this to Time.time, so a line with wait:0.1 runs 1 + 5 frames and moves t by
    /// 0.12.
    /// </summary>
    public const float frameTime = 0.02f;
    public GameObject camera, player, turret;
    public GameObject[] units;
    public Tank3DSoundManager sounds;

    static int Main(string[] args)
    {
        // An unknown or missing mode prints the usage and exits with code 1 before any scene is
        // built.
        if (args.Length == 0 || !new[] { "keyboard", "double", "single" }.Contains(args[0]))
        {
            Console.Error.WriteLine("usage: keyboard|double|single [PLATFORM] < frames.txt");
            return 1;
        }
        // An unknown platform name makes Enum.Parse throw here, outside any catch; with no second
        // argument the platform is Android.
        Game game = new Game(args[0], args.Length > 1 ? Enum.Parse<RuntimePlatform>(args[1]) : RuntimePlatform.Android);
        string line;
        // Runs until end of input; the report is printed once per line, after the line's wait
        // frames too.
        while ((line = Console.ReadLine()) != null)
        {
            game.Frame(line);
            Console.WriteLine(game.Report());
        }
        return 0;
    }

    public Game(string control, RuntimePlatform platform)
    {
        // Must come first: every GameObject constructor adds itself to Engine.objects, and Reset
        // clears that list along with the clock and last-frame input.
        Engine.Reset();
        // The joystick centres set below, (100, 100) and (700, 100), sit inside this 800 by 480
        // screen.
        Screen.width = 800;
        Screen.height = 480;
        Application.platform = platform;
        camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.localPosition = new Vector3(0f, 4f, -15f);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraEffects>();
        // The three sources share one object, and Report reads their isPlaying flags.
        sounds = new GameObject("Sounds").AddComponent<Tank3DSoundManager>();
        sounds.TankFire = sounds.gameObject.AddComponent<AudioSource>();
        sounds.HitExplosion = sounds.gameObject.AddComponent<AudioSource>();
        sounds.TankMove = sounds.gameObject.AddComponent<AudioSource>();
        // Prefabs stay inactive, out of the scene's loop.
        GameObject explosion = new GameObject("Explosion");
        explosion.AddComponent<ParticleSystem>();
        explosion.SetActive(false);
        GameObject rocket = new GameObject("Rocket");
        // The prefab carries a Rigidbody so the copy that Instantiate makes has one for
        // fireRocket's AddForce.
        rocket.AddComponent<RocketController>();
        rocket.AddComponent<Rigidbody>();
        rocket.SetActive(false);

        player = Tank("Player", "PlayerTank", new Vector3(0f, 0f, -5f), rocket, explosion);
        // Kept so Report can print the turret's local angles.
        turret = player.GetComponent<TankController>().TankTurret;
        player.GetComponent<HealthController>().healthBar = new GameObject("Player Filler").AddComponent<FillerBar>();
        Child(player, "Exhaust").AddComponent<ParticleSystem>();
        GameObject enemy1 = Tank("Enemy1", "EnemyTank", new Vector3(-5f, 0f, 30f), rocket, explosion);
        // Found through the hull's "AIController" child, which Tank adds only for enemy tanks.
        AIController caller = enemy1.GetComponentInChildren<AIController>();
        caller.canCallForHelp = true;
        caller.minHealthForHelp = 50f;
        GameObject enemy2 = Tank("Enemy2", "EnemyTank", new Vector3(5f, 0f, 30f), rocket, explosion);
        enemy2.GetComponentInChildren<AIController>().canGoForHelp = true;
        // The SAM site has no Rigidbody, so the frame loop never moves it.
        GameObject sam = Unit("SAM", "SAM", new Vector3(0f, 0f, 40f), explosion);
        sam.AddComponent<BoxCollider>();
        sam.AddComponent<Tank3DSAMController>();
        sam.AddComponent<Tank3DSAMCannon>();
        // This order sets the order of units in each report and the units a hit token can name.
        units = new[] { player, enemy1, enemy2, sam };

        // The sticks come before the controller, so they read the touches first in each frame.
        TankController tank = player.GetComponent<TankController>();
        // Any mode besides keyboard and double reaches the single-stick branch, since Main lets
        // only these three through.
        if (control == "keyboard")
        {
            new GameObject("Controls").AddComponent<KeyBoardController>().Tank = tank;
        }
        else if (control == "double")
        {
            UMJDemo_Joystick drive = new GameObject("Drive Stick").AddComponent<UMJDemo_Joystick>();
            // A touch counts for a stick only within its radius of this centre, so drive touches
            // go near the left corner and aim touches near the right.
            drive.center = new Vector3(100f, 100f, 0f);
            UMJDemo_Joystick aim = new GameObject("Turret Stick").AddComponent<UMJDemo_Joystick>();
            aim.center = new Vector3(700f, 100f, 0f);
            DoubleJoyStickController sticks = new GameObject("Controls").AddComponent<DoubleJoyStickController>();
            sticks.Tank = tank;
            sticks.TankControlJoyStick = drive;
            sticks.TurretControlJoyStick = aim;
        }
        else
        {
            CNJoystick stick = new GameObject("Stick").AddComponent<CNJoystick>();
            stick.center = new Vector3(100f, 100f, 0f);
            SingleJoyStickController single = new GameObject("Controls").AddComponent<SingleJoyStickController>();
            single.Tank = tank;
            single.TankBody = player;
            single.joystick = stick;
        }
    }

    // A unit: its tag, and its health with a bar slider and an explosion.
    GameObject Unit(string name, string tag, Vector3 position, GameObject explosion)
    {
        GameObject unit = new GameObject(name);
        unit.tag = tag;
        unit.transform.localPosition = position;
        HealthController health = unit.AddComponent<HealthController>();
        health.HealthBarSlider = new GameObject(name + " Bar");
        health.HealthBarSlider.AddComponent<UISlider>();
        health.explosionParticle = explosion;
        // An empty list; Tank replaces it with the hull's renderer.
        health.toBlackenOnDeath = new Renderer[0];
        return unit;
    }

    // A tank: a hull with a body and a renderer, a turret with a collider and a gun; an enemy also
    // has its agent, its AI child and a rocket.
    GameObject Tank(string name, string tag, Vector3 position, GameObject rocket, GameObject explosion)
    {
        GameObject hull = Unit(name, tag, position, explosion);
        hull.AddComponent<Rigidbody>();
        TankController tank = hull.AddComponent<TankController>();
        // The turret carries the collider; the gun is a child of the turret, so it turns with it.
        tank.TankTurret = Child(hull, "Turret");
        tank.TankTurret.AddComponent<BoxCollider>();
        tank.rocketPrefab = rocket;
        HealthController health = hull.GetComponent<HealthController>();
        health.turret = tank.TankTurret;
        health.gun = Child(tank.TankTurret, "Gun");
        Renderer renderer = hull.AddComponent<Renderer>();
        renderer.materials = new[] { new Material() };
        health.toBlackenOnDeath = new[] { renderer };
        if (tag == "EnemyTank")
        {
            hull.AddComponent<NavMeshAgent>();
            // Every enemy gets batch 1, so both enemies are in the same batch.
            Child(hull, "AIController").AddComponent<AIController>().batchId = 1;
            Child(hull, "Rocket").AddComponent<RocketController>();
            health.killGoldValue = 5;
        }
        return hull;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        // The child keeps a zero local position, so it sits at its parent's position and follows
        // it.
        child.transform.parent = parent.transform;
        return child;
    }

    // One line: what it holds in one frame, then as many empty frames as its waits ask for.
    public void Frame(string line)
    {
        // Keys, touches and the button last only for the line that lists them; the mouse position
        // is not reset and carries over to later lines.
        Input.keys.Clear();
        Input.touches.Clear();
        Input.mouseButton = false;
        // Hits are queued rather than applied, so Engine.Frame runs them after Start and before
        // Update.
        Action hits = () => { };
        float wait = 0f;
        foreach (string token in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] part = token.Split(':');
            try
            {
                // IsDefined stops a number such as "7" from passing as a KeyCode; such a token
                // falls through to the other branches and ends up as unknown.
                if (Enum.TryParse(token, out KeyCode key) && Enum.IsDefined(key))
                {
                    Input.keys.Add(key);
                }
                else if (part[0] == "touch")
                {
                    // Format touch:finger:phase:x:y, for example touch:0:Began:120:100, a touch 20
                    // pixels right of the drive stick's centre.
                    Input.touches.Add(new Touch { fingerId = int.Parse(part[1]), phase = Enum.Parse<TouchPhase>(part[2]), position = new Vector2(Number(part[3]), Number(part[4])) });
                }
                else if (part[0] == "mouse")
                {
                    Input.mousePosition = new Vector3(Number(part[1]), Number(part[2]), 0f);
                    // Format mouse:x:y with an optional :down; without it the button counts as up
                    // this frame.
                    Input.mouseButton = part.Length > 3 && part[3] == "down";
                }
                else if (part[0] == "hit")
                {
                    // As a rocket's hit would: after Start, before Update.
                    HealthController health = units.First(u => u.name == part[1]).GetComponent<HealthController>();
                    float damage = Number(part[2]);
                    hits += () => health.getHitWithDamage(damage);
                }
                else if (part[0] == "wait")
                {
                    // Several waits on one line add up.
                    wait += Number(part[1]);
                }
                else
                {
                    // Sends unrecognised tokens to the same catch as tokens with missing or
                    // unparsable parts.
                    throw new FormatException();
                }
            }
            catch (Exception)
            {
                // A bad token is skipped and the rest of the line still applies.
                Console.Error.WriteLine("unknown token: " + token);
            }
        }
        Engine.Frame(frameTime, hits);
        // Each empty frame clears keys and touches, so a key held on this line is released in the
        // first of them. Rounding makes wait:0.1 give 5 frames.
        for (int i = 0; i < Math.Round(wait / frameTime); i++)
        {
            Frame("");
        }
    }

    static float Number(string text)
    {
        // Parsing ignores the local culture, so "0.5" always means a half; bad text throws into
        // Frame's catch.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    public string Report()
    {
        // Inactive prefabs are left out, but each enemy's active "Rocket" child counts, so the
        // scene starts at rockets=2 before anything is fired.
        int rockets = Engine.objects.Count(o => o.activeInHierarchy && o.GetComponent<RocketController>() != null);
        // Each name carries a leading space, so no sound gives "sounds=[ ]" and one gives
        // "sounds=[ TankFire ]".
        string playing = (sounds.TankFire.isPlaying ? " TankFire" : "") + (sounds.HitExplosion.isPlaying ? " HitExplosion" : "") + (sounds.TankMove.isPlaying ? " TankMove" : "");
        string report = string.Format(CultureInfo.InvariantCulture, "t={0:0.00} player={1} hull={2:0.0} turret={3} camera={4} rockets={5} cash={6} coin={7} sounds=[{8} ]",
            Time.time, player.transform.position, player.transform.localRotation.eulerAngles.y, turret.transform.localRotation.eulerAngles,
            camera.transform.position, rockets, Constants.currentCash, Constants.currentCoin, playing);
        // A destroyed unit leaves Engine.objects and drops out of the report; the same check hides
        // a destroyed bar.
        foreach (GameObject unit in units.Where(u => Engine.objects.Contains(u)))
        {
            HealthController health = unit.GetComponent<HealthController>();
            GameObject bar = health.HealthBarSlider;
            report += string.Format(CultureInfo.InvariantCulture, " | {0} tag={1} health={2}", unit.name, unit.tag, health.health);
            if (Engine.objects.Contains(bar))
            {
                report += " bar=" + bar.transform.localPosition + (bar.activeSelf ? " shown" : " hidden");
            }
            // Only enemy tanks have an agent, so only they report a destination.
            NavMeshAgent agent = unit.GetComponent<NavMeshAgent>();
            if (agent != null)
            {
                report += " destination=" + agent.destination;
            }
        }
        return report;
    }
}
