/*
 * Holds a waypoint's patrol number and draws the waypoint in the editor as a green wire sphere of
 * radius 2.
 */
using UnityEngine;

[System.Serializable]
public class WaypointScript : MonoBehaviour  {

	
	public virtual void OnDrawGizmos ()  {
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, 2);
	}
	
	public virtual int getWaypointNumber ()  {
		return waypointNumber;
	}
	
	public  int waypointNumber;
}
