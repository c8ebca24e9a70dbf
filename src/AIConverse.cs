/*
 * Puts a conversation indicator over a character. When the indicator's action fires, the player
 * character walks to that character and then the subclass's OnConverse runs. Subclasses decide
 * through CanConverse whether talking is allowed.
 */
using UnityEngine;

using ObleDor;
using ObleDor.Data;

public abstract class AIConverse : MonoBehaviour {
	[SerializeField]
	protected string indicatorType = null;
	[SerializeField]
	protected Character character = null;

	protected Indicator indicator = null;

	public void GetIndicator() {
		// Holding an indicator already blocks a second request, so repeated calls keep just one.
		if ((null == indicator) && this.CanConverse()) {
			indicator = GameSceneManager.Instance.IndicatorLayer.GetIndicator(indicatorType, character.transform, character.IndicatorOffset, WalkToAndConverse);
		}
	}

	public void ReturnIndicator() {
		if (null != indicator) {
			indicator.Return();
			indicator = null;
		}
	}

	protected void WalkToAndConverse() {
		GameSceneManager.Instance.PlayerCharacter.Move(character, OnConverse);
	}

	protected abstract void OnConverse();

	protected abstract bool CanConverse();
}
