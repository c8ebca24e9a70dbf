using UnityEngine;

/// <summary>
/// the role of an AIState is to make decisions.
/// it is given its controller and character, and uses the controller's memory.
/// </summary>
public class AIState : MonoBehaviour {
	protected AIController controller = null;
	protected Character character = null;
	/// <summary>
	/// The same instance as the controller's memory, so every state sees the others' writes.
	/// </summary>
	protected AIMemory memory = null;
	public AIController Controller { get { return controller; } }
	public Character Character { get { return character; } }
	/// <summary>
	/// Compared exactly against names passed to ChangeState and names saved in memory.
	/// </summary>
	[SerializeField]
	protected string stateName = string.Empty;
	public string StateName { get { return stateName; } }

	/// the memory is coming from the AI controller.
	public AIMemory Memory { get { return memory; } }

	/// Initializes the state with controller and character.
	public virtual void Init(AIController controller, Character character) {
		this.controller = controller;
		this.character = character;
		// The controller's memory must already be set. AIController.Init assigns it before
		// initialising states.
		memory = controller.Memory;
	}
	/// <summary>
	/// This is a callback from the controller when it exits the current state.
	/// </summary>
	public virtual void ExitState() {}

	/// <summary>
	/// Called after this state has become current.
	/// </summary>
	public virtual void EnterState() {}
}
