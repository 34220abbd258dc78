using UnityEngine;


/// <summary>
/// Applies the level change first, then optionally learns or unlearns. If both flags are set,
/// unlearn runs last and wins.
/// </summary>
public class Trigger_ChangeAbility : MonoBehaviour {

	/// <summary>
	/// The ability.
	/// </summary>
	public Abilities ability;
	
	/// <summary>
	/// The type.
	/// </summary>
	public AbilityLevelType type;
	
	/// <summary>
	/// The value.
	/// </summary>
	public int value;
	
	/// <summary>
	/// The learn.
	/// </summary>
	public bool learn;
	
	/// <summary>
	/// The unlearn.
	/// </summary>
	public bool unlearn;
	
	
	
	public void run(){
		SingletonObject<ManagesAbilities>.getInstance().changeAbilityLevel(ability, type, value);
		if(learn){
			SingletonObject<ManagesAbilities>.getInstance().learn(ability);
		}
		if(unlearn){
			SingletonObject<ManagesAbilities>.getInstance().unlearn(ability);
		}
	}
}
