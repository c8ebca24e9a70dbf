using UnityEngine;


/// <summary>
/// Holds the shared memory and switches states by name. The current state's name is written to
/// memory so a saved memory resumes in that state.
/// </summary>
public class AIController: MonoBehaviour {
	[SerializeField]
	private AIState[] states = null;

	[SerializeField]
	private Character character = null;
	[SerializeField]
	private string defaultState = null;

	public const string MemoryStateName = "currentState";

	AIState currentState = null;
	AIMemory memory = null;
	public AIMemory Memory { get { return memory; }}

	public void Init(AIMemory memory) {
		// A null memory starts fresh, which leads to the default state.
		this.memory = memory == null ? new AIMemory() : memory;

		// Every state is initialised before any is entered, so each already holds the controller
		// and memory.
		foreach (AIState state in states) {
			state.Init(this, character);
		}

		// need to grab the current state from the memory
		string memoryState = this.memory.GetValue<string>(MemoryStateName);
		// A missing or empty saved name falls back to defaultState.
		if (string.IsNullOrEmpty(memoryState)) {
			memoryState = defaultState;
		}
		ChangeState(memoryState);
	}
	/// with this controller you should search for state by name. this changes new states from being hard coded or requiring now knowledge.
	bool GetState(string stateName, out AIState retState) {
		foreach (AIState s in states) {
			if (s.StateName == stateName) {
				retState = s;
				return true;
			}
		}
		retState = null;
		return false;
	}

	public void ChangeState(string stateName) {
		AIState newState = null;
		// An unknown name is ignored and the current state stays.
		if (GetState(stateName, out newState)) {
			ChangeState(newState);
		}
	}
	public void ChangeState(AIState targetState) {
		// Asking for the current state again does nothing, so Exit and Enter run only on a real
		// change.
		if (currentState != targetState) {
			if (null != currentState) {
				currentState.ExitState();
				Debug.Log("Exited state: " + currentState.name, currentState);
			}
			currentState = targetState;
			targetState.EnterState();
			Debug.Log("Entered state: " + currentState.name, currentState);
			memory.SetValue(MemoryStateName, currentState.StateName);
		}
	}

}
