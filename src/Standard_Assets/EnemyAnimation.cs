using UnityEngine;
using System;

[System.Serializable]
public class EnemyAnimation : MonoBehaviour  {

	
	// Use this for initialization
	public virtual void  Start ()  {
		// Set everything up
		animation.wrapMode = WrapMode.Loop;
			// "shoot" plays a single pass instead of looping, while idle, walk and run keep
			// looping.
			animation["shoot"].wrapMode = WrapMode.Once;
			
		// All animations should loop
		
		// Except our action which should blend on top and be only once
		
		// Put idle and walk into lower layers (The default layer is always 0)
		// This will do two things
		// - Since shoot which is on the top layer to animations that are
		// active and shoot gets evaluated after idle and walk
		//   it will overshoot and fully dominate
		// - Because of the overshoot walk and idle will not receive any weights
		// and will not be evaluated
		
		// This is crucial to performance!
		animation["idle"].layer = -1;
		animation["walk"].layer = -1;
		animation["run"].layer = -1;
		
		// Stop animations that are already playing (ie. idle)
		// in case they are already playing
		animation.Stop();
	}
	
	// Method that is called by the EnemyScript to set movement speed
	public virtual void  SetSpeed ( float speed  )  {
		// Speeds up to minimumRunSpeed show idle and anything above shows run. With the default of
		// 1, a patrol speed of 2 already plays run.
		if (speed <= minimumRunSpeed)
			{
				animation.CrossFade("idle");
			}
		else if (speed > minimumRunSpeed)
			{
				animation.CrossFade("run");
			}
	}
	
	public float  minimumRunSpeed  = 1.0f;
	
}
