/*
 * Each test builds a fresh Game in a control mode ("keyboard", "double" or "single") and platform,
 * then feeds Frame strings of keys, touches, mouse, hits and waits. It asserts on player position,
 * turret yaw, health, the health bar, cash and what is left of dead units. Several events can
 * share one Frame string, separated by spaces. Cash is read before acting and compared relative to
 * that value, since Constants.currentCash is static and may carry over between tests.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The controls, damage, death and health bar through the example's scene, frame by frame, then
// the rules they rest on.
public class GameTests
{
    /// <summary>
    /// First throws when no unit has the name, so a misspelled name fails the test instead of
    /// yielding null.
    /// </summary>
    static GameObject Unit(Game game, string name) => game.units.First(u => u.name == name);
    /// <summary>
    /// Unity's eulerAngles.y lies in [0, 360), so a right turn reads in (0, 180] and a left turn
    /// reads above 180.
    /// </summary>
    static float TurretYaw(Game game) => game.turret.transform.localRotation.eulerAngles.y;

    [Fact]
    public void KeyboardDrivesTurnsAndFires()
    {
        Game game = new Game("keyboard", RuntimePlatform.Android);
        // The player starts at z = -5, so one frame of UpArrow must already move it forward.
        game.Frame("UpArrow");
        float moved = game.player.transform.position.z;
        Assert.True(moved > -5f);
        // Two frames without input must leave z exactly where it was, so the tank does not coast.
        game.Frame("");
        game.Frame("");
        Assert.Equal(moved, game.player.transform.position.z);
        game.Frame("A");
        Assert.True(TurretYaw(game) > 180f);
        // The camera position is saved before firing so the final assert can see that firing moved
        // it.
        Vector3 camera = game.camera.transform.position;
        game.Frame("Space");
        // Exactly three active objects in Engine.objects must carry a RocketController once Space
        // is pressed.
        Assert.Equal(3, Engine.objects.Count(o => o.activeInHierarchy && o.GetComponent<RocketController>() != null));
        Assert.NotEqual(camera, game.camera.transform.position);
    }

    [Fact]
    public void TwoSticksDriveAndTurnTheTurret()
    {
        Game game = new Game("double", RuntimePlatform.Android);
        game.Frame("touch:1:Moved:100:190");
        Assert.True(game.player.transform.position.z > -5f);
        // With finger 1 at (100, 110) the player's velocity must be exactly zero.
        game.Frame("touch:1:Moved:100:110");
        Assert.Equal(Vector3.zero, game.player.rigidbody.velocity);
        // Finger 2 at (760, 100) turns the turret right, into (0.1, 180] degrees.
        game.Frame("touch:2:Moved:760:100");
        Assert.InRange(TurretYaw(game), 0.1f, 180f);
    }

    [Fact]
    public void OneStickDrivesAndASecondFingerAims()
    {
        Game game = new Game("single", RuntimePlatform.Android);
        game.Frame("touch:1:Began:100:100");
        // Dragging finger 1 by 80 pixels up from where it began drives forward and must also start
        // the TankMove sound.
        game.Frame("touch:1:Moved:100:180");
        Assert.True(game.player.transform.position.z > -5f);
        Assert.True(game.sounds.TankMove.isPlaying);
        // Finger 1 lifts and finger 2 lands in the same frame; dragging finger 2 by 50 pixels
        // right then turns the turret right.
        game.Frame("touch:1:Ended:100:180 touch:2:Began:400:240");
        game.Frame("touch:2:Moved:450:240");
        Assert.InRange(TurretYaw(game), 0.1f, 180f);
    }

    [Fact]
    public void DamageLowersHealthAndCallsHelp()
    {
        Game game = new Game("keyboard", RuntimePlatform.Android);
        // 60 damage from full health leaves 40, which the slider shows as 40 / 100 = 0.4. The hit
        // also sends Enemy2 to the player's position.
        game.Frame("hit:Enemy1:60");
        HealthController health = Unit(game, "Enemy1").GetComponent<HealthController>();
        Assert.Equal(40f, health.health);
        Assert.Equal(0.4f, health.HealthBarSlider.GetComponent<UISlider>().value);
        Assert.True(game.sounds.HitExplosion.isPlaying);
        Assert.Equal(game.player.transform.position, Unit(game, "Enemy2").GetComponent<NavMeshAgent>().destination);
    }

    [Fact]
    public void DeathPaysBlackensAndDestroys()
    {
        Game game = new Game("keyboard", RuntimePlatform.Android);
        GameObject enemy = Unit(game, "Enemy2");
        int cash = Constants.currentCash;
        game.Frame("hit:Enemy2:100");
        // Cash must not change on the killing frame itself; the 700 arrive only after 0.25
        // seconds.
        Assert.Equal(cash, Constants.currentCash);
        game.Frame("wait:0.25");
        Assert.Equal(cash + 700, Constants.currentCash);
        Assert.Equal("", enemy.tag);
        Assert.Null(enemy.transform.FindChild("AIController"));
        Assert.Null(enemy.GetComponent<NavMeshAgent>());
        Assert.Equal(Color.black, enemy.GetComponent<Renderer>().materials[0].color);
        Assert.False(enemy.transform.FindChild("Rocket").gameObject.activeSelf);
        // 5.1 seconds later the dead enemy must be gone from Engine.objects.
        game.Frame("wait:5.1");
        Assert.DoesNotContain(enemy, Engine.objects);

        // A dead SAM keeps its controller, collider and cannon, but all three end disabled.
        GameObject sam = Unit(game, "SAM");
        game.Frame("hit:SAM:100 wait:0.25");
        Assert.False(sam.GetComponent<Tank3DSAMController>().enabled);
        Assert.False(sam.GetComponent<BoxCollider>().enabled);
        Assert.False(sam.GetComponent<Tank3DSAMCannon>().enabled);
    }

    [Fact]
    public void HealthBarShowsOverEnemiesAheadOnly()
    {
        Game game = new Game("keyboard", RuntimePlatform.Android);
        GameObject enemy = Unit(game, "Enemy1");
        GameObject bar = enemy.GetComponent<HealthController>().HealthBarSlider;
        game.Frame("");
        Assert.True(bar.activeSelf);
        Assert.InRange(bar.transform.localPosition.x, 0f, 400f);
        // Moving the enemy to z = -30, behind the player's start at -5, must hide its bar.
        enemy.transform.position = new Vector3(0f, 0f, -30f);
        game.Frame("");
        Assert.False(bar.activeSelf);
    }

    [Fact]
    public void ShieldAndHitsAfterDeathAreIgnored()
    {
        Game game = new Game("keyboard", RuntimePlatform.Android);
        HealthController health = Unit(game, "Enemy1").GetComponent<HealthController>();
        // With the shield on, a 30 damage hit leaves health at 100.
        health.IsShieldActive = true;
        game.Frame("hit:Enemy1:30");
        Assert.Equal(100f, health.health);
        health.IsShieldActive = false;
        int cash = Constants.currentCash;
        game.Frame("hit:Enemy1:100 wait:0.25");
        // A second kill must not lower health below 0 or pay again, so cash rises by 700 once, not
        // 1400.
        game.Frame("hit:Enemy1:100 wait:0.25");
        Assert.Equal(0f, health.health);
        Assert.Equal(cash + 700, Constants.currentCash);
    }

    [Fact]
    public void HelpGoesToTheOtherBatch()
    {
        Game game = new Game("keyboard", RuntimePlatform.Android);
        AIController caller = Unit(game, "Enemy1").GetComponentInChildren<AIController>();
        // Enemy1 asks batch 2 for help and Enemy2 is put in batch 2, so the hit must send Enemy2
        // to the player.
        caller.helperIsDifferentBatch = true;
        caller.batchIdForHelp = 2;
        GameObject helper = Unit(game, "Enemy2");
        helper.GetComponentInChildren<AIController>().batchId = 2;
        game.Frame("hit:Enemy1:60");
        Assert.Equal(game.player.transform.position, helper.GetComponent<NavMeshAgent>().destination);
    }

    [Fact]
    public void DriveInvertsWhileTheTurretFacesBackward()
    {
        Game game = new Game("single", RuntimePlatform.Android);
        // With the turret facing 180 degrees, dragging up drives toward lower z and dragging down
        // gives positive z velocity.
        game.turret.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        game.Frame("touch:1:Began:100:100");
        game.Frame("touch:1:Moved:100:180");
        Assert.True(game.player.transform.position.z < -5f);
        game.Frame("touch:1:Moved:100:20");
        Assert.True(game.player.rigidbody.velocity.z > 0f);
    }

    [Fact]
    public void TutorialFlagsBlockTheirAxes()
    {
        Game game = new Game("single", RuntimePlatform.Android);
        // These flags are static, so the finally block clears them to keep them from reaching
        // later tests.
        Tank3DGamePlayTutorial.HaltMovement = true;
        Tank3DGamePlayTutorial.HaltRightRotation = true;
        try
        {
            game.Frame("touch:1:Began:100:100");
            game.Frame("touch:1:Moved:100:180 touch:2:Began:400:240");
            game.Frame("touch:1:Moved:100:180 touch:2:Moved:450:240");
            // Despite both drags, the player stays at z = -5 and the turret at yaw 0.
            Assert.Equal(-5f, game.player.transform.position.z);
            Assert.Equal(0f, TurretYaw(game));
        }
        finally
        {
            Tank3DGamePlayTutorial.HaltMovement = false;
            Tank3DGamePlayTutorial.HaltRightRotation = false;
        }
    }

    [Fact]
    public void OnlyTheAimingFingerOrTheEditorsMouseAims()
    {
        Game game = new Game("single", RuntimePlatform.Android);
        // A drag by finger 3 must not aim; yaw stays 0.
        game.Frame("touch:3:Began:100:100");
        game.Frame("touch:3:Moved:150:100");
        Assert.Equal(0f, TurretYaw(game));

        // On WindowsEditor a drag with the mouse held down aims the turret right.
        game = new Game("single", RuntimePlatform.WindowsEditor);
        game.Frame("mouse:400:240:down");
        game.Frame("mouse:450:240:down");
        Assert.InRange(TurretYaw(game), 0.1f, 180f);
    }
}
