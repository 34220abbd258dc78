/*
 * Spawns the prefabs listed in spawns near this object. It runs only while the menu is closed and,
 * when onlyWhenPlayerIsInAir is set, only while the player is not grounded. Every 0.1 seconds,
 * each Spawn entry advances its counter and fires either at random or once its interval has
 * passed. Firing instantiates the prefab with its offset, random jitter and rotation, can enlarge
 * it, and counts it in existingSpawns against maximumSpawns.
 */
using UnityEngine;

public class ObjectGenerator : MonoBehaviour {

	public int existingSpawns;
	public bool onlyWhenPlayerIsInAir;
	public Spawn[] spawns;
	public GameObject lastSpawn;

	private float timeOver = 0;
	private int randomness = 0;
	private float updateTime = 0.1f;
	public int maxRandomValue = 100;
	public int maximumSpawns = 50;
	public bool allowSpawns = true;

	void Start () {
	
	}

	void FixedUpdate () {

		if(SingletonObject<ManagesGame>.getInstance().menuIsOpen) {
			return;
		}

		if(onlyWhenPlayerIsInAir) {
			if(SingletonObject<ManagesPlayer>.getInstance().playerGroundCheck.checkGrounded()) {
				return;
			}
		}

		timeOver += 1f * Time.deltaTime;
		if (timeOver >= updateTime) {
			UpdateStep ();
			timeOver = 0;
		}
	}

	public void  UpdateStep () {
		foreach(Spawn spawningObject in spawns) {
			// The fixed 0.1 matches updateTime, so interval is measured in seconds.
			spawningObject.currentInterval += 0.1f;

			// A random entry fires when possibility is at least this roll; with a maxRandomValue
			// of 100 and a possibility of 5, rolls 0 to 5 fire, so about 6 in 100 steps.
			randomness = Random.Range(0,maxRandomValue);

			if(spawningObject.spawnImmediately) {
				spawningObject.currentInterval = spawningObject.interval;
				spawningObject.spawnImmediately = false;
			}

			if((spawningObject.random && spawningObject.possibility >= randomness) || (spawningObject.fixedInterval && spawningObject.currentInterval > spawningObject.interval)) {
			   
					// A maximumSpawns of 0 means no limit.
					if(existingSpawns < maximumSpawns || maximumSpawns == 0) {
						if(allowSpawns) {

							lastSpawn = Instantiate(spawningObject.spawn,new Vector3(transform.position.x + spawningObject.offsetX + Random.Range(spawningObject.randomXMin,spawningObject.randomXMax) ,transform.position.y + spawningObject.offsetY + Random.Range(spawningObject.randomYMin,spawningObject.randomYMax),transform.position.z + spawningObject.offsetZ + Random.Range(spawningObject.randomZMin,spawningObject.randomZMax)),Quaternion.Euler(spawningObject.rotationX,spawningObject.rotationY,spawningObject.rotationZ)) as GameObject;

							if(spawningObject.adjustScale && ! spawningObject.adjustRandomScale) {
								// Adds scale to each axis instead of multiplying, so a scale of 1
								// turns a unit cube into a 2-unit cube.
								lastSpawn.transform.localScale = lastSpawn.transform.localScale + new Vector3(spawningObject.scale,spawningObject.scale,spawningObject.scale);
							}
							else if(spawningObject.adjustRandomScale) {
								float randomScale = Random.Range(0,spawningObject.scale);
								lastSpawn.transform.localScale = lastSpawn.transform.localScale + new Vector3(randomScale,randomScale,randomScale);
							}

							existingSpawns ++;
						}
					}
				
				// The counter resets whenever the entry fires, even if the limit or allowSpawns
				// blocked the spawn.
				spawningObject.currentInterval = 0f;
			}
		}
	}

	[System.Serializable]
	public class Spawn {
		
		public GameObject spawn;

		public float rotationX;
		public float rotationY;
		public float rotationZ;

		public float offsetX;
		public float offsetY;
		public float offsetZ;

		/// <summary>
		/// These integer bounds select the integer Random.Range, so the jitter is a whole number
		/// and the max is excluded.
		/// </summary>
		public int randomXMin;
		public int randomXMax;
		public int randomYMin;
		public int randomYMax;
		public int randomZMin;
		public int randomZMax;

		public bool adjustScale;
		public bool adjustRandomScale;
		public float scale;

		public bool random;
		public bool fixedInterval;

		
		public float currentInterval = 0;

		
		public bool spawnImmediately;
		[Range(0,10)]
		public int possibility = 5;
		public float interval = 5;
		
	}
}
