/*
 * Drives an enemy that patrols tagged waypoints in order, chases and shoots a visible target, then
 * searches its last known position for a while after losing sight. Start builds the waypoint array
 * and picks the nearest waypoint, and each Update first decides the state from CanSeeTarget and
 * then acts on it. MoveTowards turns and walks the character and reports its speed to SetSpeed,
 * which picks idle or run.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EnemyScript : MonoBehaviour  {

	// Use this for initialization
	public virtual void  Start ()  {
		buildWaypointList();
		actualWaypoint = FindClosestWaypoint(transform.position);
		curWayPoint = waypoints[actualWaypoint].transform.position;
		if (target == null && GameObject.FindWithTag("Player"))
			{
				target = GameObject.FindWithTag("Player").transform;
			}
		state = 0;
		visionRange = 30;
		visionAngle = 80;
		speed = 3;
		rotationSpeed = 5;
		maxSearchTime = 5;
		shootTime = Time.time;
		reloadTime = 2;
		
	}
	
	// Update is called once per frame
	public virtual void  Update ()  {
		// Visibility is checked once per frame and shared by both switches below.
		bool canSee = CanSeeTarget();
		
		// This switch only changes state: 0 patrols, 1 searches, 2 attacks.
		switch(state)
		{
			case 0: // idle
			if(canSee)
				state = 2;
			break;
			
			case 1: // search
			if(searchTime > 0)
			{
				if(canSee)
					state = 2;
				searchTime = searchTime - Time.deltaTime;
			}
			else
			{
				state = 0;
				actualWaypoint = FindClosestWaypoint(transform.position);
				curWayPoint = waypoints[actualWaypoint].transform.position;
			}
			break;
			
			// Losing sight starts a search lasting maxSearchTime seconds at a faster speed of 4.
			case 2: //attack
			if(!canSee)
			{
				state = 1;
				speed = 4;
				searchTime = maxSearchTime;
			}
			break;
		}		
		
		switch(state)
		{
			case 0:
				print("Patroulliere zu Wegpunkt " + actualWaypoint);
				speed = 2;
				visionRange = 30f;
				CheckWaypointDistance();
				MoveTowards(curWayPoint);
			break;
			
			case 1:
				print("Suche noch " + searchTime + " Sekunden.");
				MoveTowards(lastVisibleTargetPosition);
			break;
			
			case 2:
				print("Angriff!");
				visionRange = 50f;
				lastVisibleTargetPosition = target.position;
				MoveTowards(lastVisibleTargetPosition);
				// A coroutine starts every frame in attack, but AttackTarget fires only once
				// reloadTime has passed since shootTime, so the others end at once.
				StartCoroutine(AttackTarget());
			break;
		}
	}
	
	public virtual void buildWaypointList (){
		GameObject[] terrainWaypoints = GameObject.FindGameObjectsWithTag("Waypoint1");
		// The array is indexed by each waypoint's own number, so the numbers must run from 0 to
		// count minus one without gaps or duplicates.
		waypoints = new GameObject[terrainWaypoints.Length];
		foreach (GameObject waypoint in terrainWaypoints){
		int number = waypoint.GetComponent<WaypointScript>().getWaypointNumber();
		waypoints[number] = waypoint;
		}
	}
	
	public virtual int FindClosestWaypoint ( Vector3 pos  ){
		GameObject closestWaypoint = null;
		// Only waypoints closer than 100000 units can be chosen, and the returned number is also
		// the waypoint's array index.
		float minDistance = 100000;
		foreach (GameObject waypoint in waypoints){
			float currentDistance = Vector3.Distance(waypoint.transform.position, pos);
			if (currentDistance < minDistance){
				minDistance = currentDistance;
				closestWaypoint = waypoint;
			}
		}
		return closestWaypoint.GetComponent<WaypointScript>().getWaypointNumber();
	}
	
	public virtual void  CheckWaypointDistance (){
			// Within 2 units the next waypoint is taken, wrapping around: with 4 waypoints, index
			// 3 goes back to 0.
			if (Vector3.Distance(transform.position, curWayPoint) < 2){
				actualWaypoint++;
				if (actualWaypoint > waypoints.Length - 1)
					actualWaypoint = 0;
				curWayPoint = waypoints[actualWaypoint].transform.position;
			}
	}
	
	
	public virtual bool  CanSeeTarget ()  {
			
		
		Vector3 relativePos = target.transform.position - transform.position;
		
		// Check its within the range
		float distance = Vector3.Distance(transform.position, target.position);
		if (distance > visionRange)
			return false;
			
		// Compare the angles
		float angle = Vector3.Angle(relativePos, transform.forward);
		if (Mathf.Abs(angle) > visionAngle)
			return false;
			
		// A linecast hit on anything but the target blocks sight, except objects tagged Bullet,
		// and no hit at all also returns false.
		RaycastHit hit = new RaycastHit();
		if (Physics.Linecast(transform.position, target.position, out hit))
		{
			// If we hit the player with out linecast return true 
			if(hit.transform != target)
		{
				if(hit.transform.tag != "Bullet")
					return false;
		}
		}
		else
		{
			return false;
		}
		
		return true;
	}
	
	
	public virtual void  MoveTowards ( Vector3 position  )  {
		Vector3 dir = position - transform.position;
		// Flattening the direction keeps the turn horizontal.
		dir.y = 0;
		SendMessage("SetSpeed", 0.0f);
		// Each frame turns by rotationSpeed times deltaTime of the remaining angle, for example 5
		// × 0.02 = 0.1, then walks along the new forward axis rather than straight at the
		// position.
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dir), rotationSpeed * Time.deltaTime);
		dir = transform.TransformDirection(Vector3.forward);
		GetComponent<CharacterController>().SimpleMove(dir * speed);
		SendMessage("SetSpeed", speed, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual IEnumerator AttackTarget ()  {
		if (Time.time > shootTime + reloadTime)
		{
			shootTime = Time.time;
			float speedTmp = speed;
			speed = 0;
			// Movement stops while shooting: the bullet spawns 0.35 seconds into the animation,
			// and the old speed returns when the animation ends.
			animation.CrossFade("shoot", 0.3f);
			yield return new WaitForSeconds(0.35f);
			
			Vector3 shootPosition = transform.position + transform.up/4 + transform.forward + transform.right/4;
			
			Vector3 shootDirection = target.position - shootPosition;
			shootDirection.y = 0;
			shootDirection.Normalize();
			GameObject shoot = (GameObject)Instantiate(bullet, shootPosition, transform.rotation);
			shoot.rigidbody.AddForce(shootDirection * 1500);
			yield return new WaitForSeconds(animation["shoot"].length - 0.35f);
			speed = speedTmp;
		}
		
	}
	public int state;
	public Transform target;
	GameObject[] waypoints;
	public int actualWaypoint;
	public Vector3 curWayPoint;
	public float visionRange;
	public float visionAngle;
	public float rotationSpeed;
	public float speed;
	public Vector3 lastVisibleTargetPosition;
	public float searchTime;
	public float maxSearchTime;
	public  GameObject bullet;
	public float shootTime;
	public float reloadTime;
}
