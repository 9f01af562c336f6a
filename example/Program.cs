// Does the editor's part: builds the scene in code, draws the gizmos once and plays about 30 seconds of it.
using UnityEngine;

var scene = new Scene();
foreach (var waypoint in scene.waypoints)
	waypoint.OnDrawGizmos();
scene.Play(10);
scene.PlacePlayer(15);
scene.Play(6);
scene.player.position = new Vector3(100, 0, 100);
scene.Play(14);
MonoBehaviour.print("Bullets fired: " + scene.Bullets);

public class Scene  {
	public WaypointScript[] waypoints;
	public Transform player;
	public EnemyScript enemy;

	public Scene ()  {
		// GameObject.all is static, so every new Scene (one per test) must drop the objects left
		// by the one before.
		GameObject.all.Clear();
		// Waypoints 0 to 3 at the corners of a square, made out of number order.
		waypoints = new[] { Waypoint(2, 10, 10), Waypoint(0, 0, 0), Waypoint(3, 0, 10), Waypoint(1, 10, 0) };
		// The sphere collider is what lets Physics.Linecast hit the player.
		player = Made("Player", 100, 100).AddComponent<SphereCollider>().transform;
		var bullet = Made("Bullet", 0, 0);
		bullet.AddComponent<Rigidbody>();
		GameObject.all.Remove(bullet); // a prefab, no part of the scene
		// Standing at (8, -3), about 3.6 from waypoint 1 at (10, 0) and 8.5 from waypoint 0.
		var enemyObject = Made("Untagged", 8, -3);
		enemyObject.AddComponent<CharacterController>();
		enemyObject.AddComponent<Animation>();
		enemyObject.AddComponent<EnemyAnimation>();
		enemy = enemyObject.AddComponent<EnemyScript>();
		enemy.bullet = bullet;
	}

	static GameObject Made (string tag, float x, float z)  {
		var made = new GameObject { tag = tag };
		made.transform.position = new Vector3(x, 0, z);
		return made;
	}

	static WaypointScript Waypoint (int number, float x, float z)  {
		var script = Made("Waypoint1", x, z).AddComponent<WaypointScript>();
		script.waypointNumber = number;
		return script;
	}

	public void PlacePlayer (float ahead)  {
		// The player lands straight ahead of the enemy, 'ahead' units along its facing.
		player.position = enemy.transform.position + enemy.transform.forward * ahead;
	}

	public void Play (float seconds)  {
		// One frame per 0.05 s, rounded: Play(2.95f) runs 59 frames.
		for (int i = 0; i < Math.Round(seconds * 20); i++)
			MonoBehaviour.Frame(0.05f);
	}

	public int Bullets => GameObject.FindGameObjectsWithTag("Bullet").Length;
}
