/*
 * Offers the conversation indicator once the character reaches its spot, and withdraws it when the
 * state is left.
 */
using UnityEngine;

public class ConverseAtPositionTimeAIState: PositionTimeAIState {
	[SerializeField]
	protected AIConverse converse = null;

	protected override void OnReachedDestination() {
		base.OnReachedDestination();
		this.converse.GetIndicator();
	}
	public override void ExitState() {
		base.ExitState();
		this.converse.ReturnIndicator();
    }
}
