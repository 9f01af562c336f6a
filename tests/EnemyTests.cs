/*
 * Tests the enemy's patrol, sight, shooting, search and animation, and the waypoint gizmo, by
 * playing a Scene frame by frame through the engine and checking enemy fields and object
 * positions. xUnit makes a new class instance per test, so each test builds its own Scene, and the
 * Scene constructor empties the global object list. Static engine state such as Time.time still
 * carries over, which is why the tests sit in one class and run one at a time. Most tests first
 * play one 0.05-second frame so that Start has run.
 */
using UnityEngine;
using Xunit;

// One class: its tests share the engine's global scene, one at a time.
public class EnemyTests  {
	Scene scene = new Scene();
	EnemyScript enemy => scene.enemy;

	/// <summary>
	/// The number of the waypoint nearest the enemy, used as a rough measure of where the patrol
	/// is.
	/// </summary>
	int ClosestWaypoint ()  {
		return scene.waypoints.MinBy(w => Vector3.Distance(w.transform.position, enemy.transform.position)).waypointNumber;
	}

	[Fact]
	public void PatrolsFromTheClosestWaypointInNumberOrderAndWraps ()  {
		var visited = new List<int>();
		for (int i = 0; i < 400; i++)  {
			scene.Play(0.05f);
			// Records each change of the nearest waypoint once; the enemy starts at (8, -3), 3.6
			// from waypoint 1 at (10, 0) and 8.5 from waypoint 0, so the list should read 1, 2, 3,
			// 0, 1 over the 20 seconds.
			if (visited.LastOrDefault(-1) != ClosestWaypoint())
				visited.Add(ClosestWaypoint());
		}
		Assert.Equal(new[] { 1, 2, 3, 0, 1 }, visited.Take(5));
	}

	[Fact]
	public void SeesThePlayerInFrontAndAttacks ()  {
		scene.Play(0.05f);
		scene.PlacePlayer(10);
		scene.Play(0.05f);
		Assert.Equal(2, enemy.state);
	}

	[Fact]
	public void SightIsRefusedOutOfRangeOutOfAngleAndBehindAColliderButNotABullet ()  {
		scene.Play(0.05f);
		scene.PlacePlayer(31);
		Assert.False(enemy.CanSeeTarget());
		// Ten units to the side is 90 degrees off the enemy's forward.
		scene.player.position = enemy.transform.position + enemy.transform.right * 10;
		Assert.False(enemy.CanSeeTarget());
		scene.PlacePlayer(10);
		// A new object joins the global list untagged, so Linecast sees its sphere between enemy
		// and player.
		var wall = new GameObject();
		wall.AddComponent<SphereCollider>();
		wall.transform.position = enemy.transform.position + enemy.transform.forward * 5;
		Assert.False(enemy.CanSeeTarget());
		wall.tag = "Bullet";
		Assert.True(enemy.CanSeeTarget());
	}

	[Fact]
	public void ShootsAtThePlayerOncePerReloadTimeStandingStill ()  {
		scene.Play(0.05f);
		scene.PlacePlayer(15);
		// With the first frame this makes three seconds after the player appears.
		scene.Play(2.95f);
		var bullet = GameObject.FindWithTag("Bullet");
		Assert.Equal(1, scene.Bullets);
		Assert.True(Vector3.Angle(bullet.rigidbody.velocity, scene.player.position - bullet.transform.position) < 5);
		Vector3 standing = enemy.transform.position;
		scene.Play(0.05f);
		Assert.Equal(standing, enemy.transform.position);
		scene.Play(2);
		Assert.Equal(2, scene.Bullets);
	}

	[Fact]
	public void SearchesWhereItLostThePlayerThenPatrolsFromTheClosestWaypoint ()  {
		scene.Play(0.05f);
		scene.PlacePlayer(10);
		scene.Play(0.05f);
		scene.player.position = new Vector3(100, 0, 100);
		float distance = Vector3.Distance(enemy.transform.position, enemy.lastVisibleTargetPosition);
		scene.Play(1);
		Assert.Equal(1, enemy.state);
		Assert.True(Vector3.Distance(enemy.transform.position, enemy.lastVisibleTargetPosition) < distance - 3);
		// After 4.9 seconds the test expects the enemy still searching and, after 5.1, patrolling
		// again.
		scene.Play(3.9f);
		Assert.Equal(1, enemy.state);
		scene.Play(0.2f);
		Assert.Equal(0, enemy.state);
		Assert.Equal(ClosestWaypoint(), enemy.actualWaypoint);
	}

	[Fact]
	public void AnimatesIdleOrRunFromSpeedAndShootsOnce ()  {
		scene.Play(0.05f);
		Assert.True(enemy.animation.IsPlaying("run"));
		enemy.GetComponent<EnemyAnimation>().SetSpeed(1);
		Assert.True(enemy.animation.IsPlaying("idle"));
		Assert.Equal(WrapMode.Once, enemy.animation["shoot"].wrapMode);
	}

	[Fact]
	public void WaypointDrawsAGreenWireSphereOfRadiusTwo ()  {
		var output = new StringWriter();
		Console.SetOut(output);
		scene.waypoints[0].OnDrawGizmos();
		// Relies on the stub's Gizmos printing each wire sphere to the console.
		Assert.Contains($"center {scene.waypoints[0].transform.position}, radius 2, color {Color.green}", output.ToString());
	}
}
