using UnityEngine;

public class TransformCarControllerAI : MonoBehaviour
{
	Vector3 carPosition;
	Quaternion carRotation;
	public float MaxSpeed;
	public float MaxSteer;
	public Vector3 StartPosition;
	public int lane;
	public int ChangingLane;
	float lastPos;

	// Use this for initialization
	public void Start()
	{
		FixLanes ();
        carPosition = new Vector3();

		StartPosition = transform.position;
		// The integer Random.Range excludes its max, so the first decision comes after 20 to 39
		// seconds.
		int time = UnityEngine.Random.Range (20, 40);
		Invoke("DecideLaneChanging", time);
	}

	void DecideLaneChanging(){
		int newLane = UnityEngine.Random.Range(0,2);
		// Edge lanes can only move inward: lane 1 goes right (+1) and lane 4 goes left (-1).
		if (lane == 1) {
			ChangingLane = 1;
		} else if (lane == 4) {
			ChangingLane = -1;
		} else {
			if(newLane == 1)
			{
				ChangingLane = 1;
			}else{
				ChangingLane = -1;
			}
		}
		// Each call schedules the next one, so decisions keep repeating.
		Invoke("DecideLaneChanging", UnityEngine.Random.Range (20, 40));
	}

	void FixLanes(){
		// Lane is re-read only while not changing lane. An x outside every band keeps the previous
		// lane.
		if (ChangingLane == 0) {
			if(transform.position.x > Constants.Lane1Min && transform.position.x < Constants.Lane1Max){
				lane = 1;
			}else if(transform.position.x > Constants.Lane2Min && transform.position.x < Constants.Lane2Max){
				lane = 2;
			}else if(transform.position.x > Constants.Lane3Min && transform.position.x < Constants.Lane3Max){
				lane = 3;
			}else if(transform.position.x > Constants.Lane4Min && transform.position.x < Constants.Lane4Max){
				lane = 4;
			}
		}
	}


	// The car drives itself each frame: no steering, no brake, so at MaxSpeed.
	void Update()
	{
		Move (0, 0);
	}

	public void Move(float steerInput, float accelBrakeInput)
	{	
		//Move Forwards
        CalculateSpeed(accelBrakeInput);
		//Transform
		TransformCar();
	}

	//This one calculates our Speed!
	public void CalculateSpeed(float accelBrakeInp){
		// An input of -1 gives zero forward speed, 0 gives MaxSpeed, and 1 gives twice MaxSpeed.
		carPosition.z = transform.position.z + (accelBrakeInp + 1) * Time.deltaTime * MaxSpeed;
		if (ChangingLane == 0) {
			if (lane == 1) {
				carPosition.x = Constants.Lane1;
			} else if (lane == 2) {
				carPosition.x = Constants.Lane2;
			} else if (lane == 3) {
				carPosition.x = Constants.Lane3;
			} else {
				carPosition.x = Constants.Lane4;
			}	
		} else if (ChangingLane == -1) {
				if (lane == 2) {
					if (carPosition.x >= Constants.Lane1) {
						// Moves 0.01 units per call, e.g. lane 2 to lane 1 is 5.05 units, about
						// 505 calls.
						carPosition.x -= 0.01f;
					} else {
						ChangingLane = 0;
					}
				} else if (lane == 3) {
					if (carPosition.x >= Constants.Lane2) {
						carPosition.x -= 0.01f;
					} else {
						ChangingLane = 0;
					}
				} else if (lane == 4) {
					if (carPosition.x >= Constants.Lane3) {
						carPosition.x -= 0.01f;
					} else {
						ChangingLane = 0;
					}
				}
		} else if (ChangingLane == 1) {
			if (lane == 1) {
				if (carPosition.x <= Constants.Lane2) {
					carPosition.x += 0.01f;
				} else {
					ChangingLane = 0;
				}
			} else if (lane == 2) {
				if (carPosition.x <= Constants.Lane3) {
					carPosition.x += 0.01f;
				} else {
					ChangingLane = 0;
				}
			} else if (lane == 3) {
				if (carPosition.x <= Constants.Lane4) {
					carPosition.x += 0.01f;
				} else {
					ChangingLane = 0;
				}
			}
		}
		// The change ends just past the target centre, e.g. x near -7.26, which is inside the
		// target band, so lane updates here.
		FixLanes ();
		carRotation.x = 0;
		carRotation.y = 0;
		carRotation.z = 0;
		carRotation.w = 1;
	}//end of calc speed

	//This one calculates our Steering!
	public void CalculateSteering(float steerInp)
	{
		carPosition.x = transform.position.x + steerInp * Time.deltaTime* MaxSteer;
	}//end of calc steeriong

	public void TransformCar()
	{
		transform.position = carPosition;
		transform.rotation = carRotation;
	}

	void OnCollisionEnter(Collision coll){
		if (coll.collider.name.Contains ("Car")) {
			Debug.Log(coll.collider.name);
			// Reverses an in-progress lane change back to the lane it left; a car that is not changing
			// lane stays at 0.
			lane += ChangingLane;
			ChangingLane = 0 - ChangingLane;
		}
		// Hitting the player forces an immediate new lane decision, which replaces the scheduled one.
		if(coll.collider.tag.Contains("Player")){
			CancelInvoke("DecideLaneChanging");
			DecideLaneChanging ();
		}
	}
}
