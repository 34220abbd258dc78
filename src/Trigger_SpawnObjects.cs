/*
This script is used to spawn objects using a trigger.
*/
using UnityEngine;

/// <summary>
/// Spawns each configured object relative to origin, optionally capped by how many tagged objects
/// exist.
/// </summary>
public class Trigger_SpawnObjects : MonoBehaviour {
	/// <summary>
	/// This class holds all information about spawns.
	/// </summary>
	[System.Serializable]
	public class Spawn
	{
		// the object to spawn
		public GameObject spawn;
		
		// the spawned object's rotation in X-axis
		public float rotationX;
		
		// the spawned object's rotation in Y-axis
		public float rotationY;
		
		// the spawned object's rotation in Z-axis
		public float rotationZ;
		
		// the spawning position's offset in X-axis
		public float offsetX;
		
		// the spawning position's offset in Y-axis
		public float offsetY;

		// the spawning position's offset in Z-axis
		public float offsetZ;
		
		// the minimum random offset in X-axis
		public int randomXMin;
		
		// the maximum random offset in X-axis
		public int randomXMax;

		// the minimum random offset in Y-axis
		public int randomYMin;
		
		// the maximum random offset in Y-axis
		public int randomYMax;

		// the minimum random offset in Z-axis
		public int randomZMin;
		
		// the maximum random offset in Z-axis
		public int randomZMax;
		
		// adjust the spawn's scale
		public bool adjustScale;
		
		// adjust the spawn's scale by a random value between 0.0 and the specified scale
		public bool adjustRandomScale;
		
		// the additional scale each spawn will receive
		public float scale;
	}
	
	// the spawning point and rotation
	public Transform origin;
	
	// the tag to search for
	public string tagSearch = string.Empty;
	
	// the maximum amount of objects with the found tag
	public int maximumTagCount;
	
	/// <summary>
	/// In case the maximum tag count has been reached, show a
	/// dissolve particle effect at the spawn point
	/// </summary>
	public ParticleSystem disabledParticles;
	
	/// <summary>
	/// The strength of the particle effect, in case the specified
	/// maximum amount of objects has been reached
	/// </summary>
	public int particlesStrength;
	
	// a list of spawn objects to spawn
	public Spawn[] spawns;
	
	/// <summary>
	/// Spawn all specified objects to the spawning target.
	/// </summary>
	private void spawn() {
		foreach (Spawn spawn in this.spawns)
		{
			// Random.Range with ints excludes the maximum, so min 0 and max 3 yields 0, 1 or 2;
			// equal bounds give no offset.
			GameObject newObject = (GameObject) Instantiate(
				spawn.spawn, 
				new Vector3(
					origin.position.x + spawn.offsetX 
									  + Random.Range(spawn.randomXMin, spawn.randomXMax),
					origin.position.y + spawn.offsetY 
					                  + Random.Range(spawn.randomYMin, spawn.randomYMax),
					origin.position.z + spawn.offsetZ 
					                  + Random.Range(spawn.randomZMin, spawn.randomZMax)
				),
				Quaternion.Euler(spawn.rotationX, spawn.rotationY, spawn.rotationZ)
			);
				
			// adjustRandomScale takes precedence over adjustScale when both are set.
			if (spawn.adjustScale && ! spawn.adjustRandomScale)
			{
				// Scale is added to the prefab's scale, so 0.5 on a scale of 1 gives 1.5 on every
				// axis.
				newObject.transform.localScale += new Vector3(
					spawn.scale, spawn.scale, spawn.scale
				);
			}
			else if (spawn.adjustRandomScale)
			{
				// Random offset between 0 and scale, applied equally on all three axes.
				float scale = Random.Range(0f, spawn.scale);
				newObject.transform.localScale += new Vector3(
					scale, scale, scale
				);
			}
		}
	} 
	
	/// <summary>
	/// Activates the spawn process. In case a tag is specified, it
	/// checks if the maximum amount of objects with said tag is reached.
	/// </summary>
	public void run() {
		// The cap applies only with a positive count and a non-empty tag; otherwise every run
		// spawns.
		if (this.maximumTagCount > 0 && this.tagSearch != string.Empty)
		{
			GameObject[] findObjects = GameObject.FindGameObjectsWithTag(this.tagSearch);
			// Counts existing objects before spawning, so one batch can push the total past the
			// maximum. For example, with a cap of 5 and 4 found, a batch of three still spawns.
			if (findObjects.Length < this.maximumTagCount)
			{
				this.spawn();
			}
			else if (this.disabledParticles != null)
			{
				// At the limit the particle feedback is optional; with no particle system nothing
				// happens.
				this.disabledParticles.Emit(this.particlesStrength);
			}
		}
		else
		{
			this.spawn();
		}
	}
}
