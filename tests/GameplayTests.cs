/*
 * Checks the gameplay scene end to end: each test rebuilds the game through Host.Run, clicks
 * Start, then drives frames with Park.Command and reads the printed screen and the live scene.
 * Host seeds Random with 1, so generated positions and piece counts are fixed, such as the chaser
 * near (19.2, 0.2, 19.2) and the counts in Pieces. All game state is static, which is why every
 * test begins with Host.Run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameplayTests {
    static Transform Player => GameManager.GM.player.transform;
    /// <summary>
    /// In scene order the moving guard comes first and the static one last, as the spawn test
    /// asserts.
    /// </summary>
    static Transform Chaser => Host.All<EnemyController>().First().transform;
    static Transform Guard => Host.All<EnemyController>().Last().transform;
    const string Pieces = "park: 100 Grass, 44 SideWalk, 22 House, 4 Bound";

    [Fact]
    public void TheParkIsGeneratedUnderTheWorldGenerator() {
        Assert.Contains(Pieces + ", 10 Obstacle", Host.Run("click Start"));
    }

    [Fact]
    public void AChaserAStaticGuardAndAnEggAreSpawned() {
        string screen = Host.Run("click Start");
        Assert.Equal(new[] { false, true }, Host.All<EnemyController>().Select(e => e.isStaticEnemy));
        Assert.True(Vector3.Distance(Chaser.position, new Vector3(19.2f, 0.2f, 19.2f)) < 0.5f);
        Assert.Contains("Guard (8.00, 0.20, 8.00)", screen);
        Assert.Single(Host.All<CollectableScript>());
    }

    [Fact]
    public void EggsGoOnlyWhereNoObstacleStands() {
        Host.Run("click Start", "wait 1");
        GameManager gm = GameManager.GM;
        // CanSpawn is true at an obstacle's own position, and the check below expects it false
        // just above each egg.
        Assert.True(gm.CanSpawn(Engine.scene.First(g => g.layer == 3).transform.position));
        for (int i = 0; i < 50; i++)
        {
            gm.SpawnCollectable();
        }
        // Skip(1) leaves out the egg spawned with the scene, so only the 50 added here are
        // checked.
        Assert.All(Host.All<CollectableScript>().Skip(1), egg => Assert.False(gm.CanSpawn(egg.transform.position + new Vector3(0, 0.7f, 0))));
    }

    [Fact]
    public void WWalksForwardAndDOrATurn() {
        // 50 frames of W, 1 s at 0.02 s a frame, move the player 5 units along z. Then 25 frames
        // of D turn it to face +x, and 25 frames of A turn it back.
        Assert.Contains("Player (0.00, 0.00, 5.00)", Host.Run("click Start", "hold W 50"));
        Park.Command("hold D 25");
        Assert.True(Player.forward.x > 0.99f);
        Park.Command("hold A 25");
        Assert.True(Player.forward.z > 0.99f);
    }

    [Fact]
    public void SpeedNeverDropsUnderTwoWhileThePlayerCanMove() {
        Host.Run("click Start");
        var player = Player.GetComponent<PlayerControler>();
        player.speed = 0.5f;
        Park.Command("wait 1");
        // A speed set below 2 is back at 2 after one frame while the player can move.
        Assert.Equal(2, player.speed);
    }

    [Fact]
    public void TheCameraFollowsThePlayerAtItsOffset() {
        Host.Run("click Start", "hold W 50", "wait 60");
        Assert.True(Vector3.Distance(GameManager.GM.cam.transform.position, Player.position + new Vector3(0, 8, -6)) < 0.1f);
    }

    [Fact]
    public void GrabbingAnEggScoresAndSpawnsTheNext() {
        Host.Run("click Start");
        var egg = Host.All<CollectableScript>().Single().gameObject;
        Vector3 at = egg.transform.position;
        Player.position = new Vector3(at.x, 0, at.z);
        string screen = Park.Command("wait 1");
        // The egg text and the score share the canvas, so they print on one line once the egg
        // text's alpha is raised. 50 frames later only the score is left.
        Assert.Contains("Egg grabbed!  Score: 0001", screen);
        Assert.Contains($"Particles {at}", screen);
        Assert.DoesNotContain(egg, Engine.scene);
        Assert.Single(Host.All<CollectableScript>());
        Assert.EndsWith("\nScore: 0001", Park.Command("wait 50"));
    }

    [Fact]
    public void GuardsChaseFaceSeeAndShootThePlayer() {
        Host.Run("click Start");
        // This spot is 3 units from the static guard at (8, 0.2, 8), inside its sight trigger of
        // radius 5.
        Player.position = new Vector3(8, 0, 5);
        float far = Vector3.Distance(Chaser.position, Player.position);
        Assert.Contains("Guard (8.00, 0.20, 8.00) light on red", Park.Command("wait 60"));
        Assert.True(Vector3.Distance(Chaser.position, Player.position) < far - 5);
        Assert.True(Vector3.Distance(Guard.forward, (Player.position - Guard.position).normalized) < 0.1f);
        // The bullet's velocity is 35 units a second along the line from the guard to the player.
        Assert.Equal((Player.position - Guard.position).normalized * 35, Host.All<Rigidbody>().First().velocity);
        Player.position = new Vector3(-20, 0, -20);
        // After 160 frames (3.2 s) with the player far away, the light is white and no bullet is
        // left.
        Assert.Contains("Guard (8.00, 0.20, 8.00) light on white", Park.Command("wait 160"));
        Assert.Empty(Host.All<BulletScript>());
    }

    [Fact]
    public void ABulletThatHitsThePlayerSlowsIt() {
        Host.Run("click Start");
        Player.position = new Vector3(8, 0, 5);
        Guard.rotation = Quaternion.LookRotation(Player.position - Guard.position);
        Assert.Contains("speed 4 rotationSpeed 160", Park.Command("wait 60"));
        var player = Player.GetComponent<PlayerControler>();
        (player.speed, player.rotationSpeed, player.canMove) = (0, 10, false);
        Assert.Contains("speed 0 rotationSpeed 10", Park.Command("wait 160"));
    }

    [Fact]
    public void ACaughtPlayerStopsAndTheLostSceneOpensTwoSecondsLater() {
        Host.Run("click Start");
        Player.position = Chaser.position;
        Park.Command("wait 1");
        Assert.False(Player.GetComponent<PlayerControler>().canMove);
        Assert.Equal(0, PlayerPrefs.GetInt("LastScore", -1));
        // The catch happens in the first frame. 95 more frames (1.9 s) still show Gameplay, and 10
        // more pass the 2 s mark.
        Assert.StartsWith("[Gameplay", Park.Command("wait 95"));
        Assert.StartsWith("[LostScene", Park.Command("wait 10"));
    }

    [Fact]
    public void DebugBoxesSpawnAnEggAndRegenerateThePark() {
        // A tick sets its flag for one frame. checkSpawn adds a second egg, and regenerate swaps
        // every Grass clone for new ones with the same counts.
        Host.Run("click Start", "tick checkSpawn");
        Assert.Equal(2, Host.All<CollectableScript>().Count());
        var old = Engine.scene.Where(g => g.name == "Grass(Clone)").ToList();
        Assert.Contains(Pieces, Park.Command("tick regenerate"));
        Assert.Empty(old.Intersect(Engine.scene));
    }
}
