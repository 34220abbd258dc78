/*
 * A serializable record that pairs one behaviour with its condition and its contact.
 */
using System;

[Serializable]
public class AI_Settings {
	public AI_Behavior behavior;
	public AI_Condition condition;
	public AI_Contact contact;
}
