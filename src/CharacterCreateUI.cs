/*
 * Builds a randomized character from one of two body-option sets and lets the player pick gender
 * and step through each part. Library options are loaded in OnInit, and one frame later a random
 * gender is chosen and the first body is generated. Every change goes through Generate. Generate
 * fills the shared Body instance, rebuilds the on-screen character, and stores the resulting body
 * data on the main menu scene manager for StartNewGame to use. The five index fields always refer
 * to currentOptions, so the indices are rerolled whenever currentOptions changes.
 */
using System.Collections;
using ObleDor.Data;
using UnityEngine;

public class CharacterCreateUI : BaseMainMenuUI {

	[SerializeField]
	private CharacterBody character;

	[SerializeField]
	private Animator maleButtonAnimator;

	[SerializeField]
	private Animator femaleButtonAnimator;

#region Data
	/// <summary>
	/// Filled in OnInit from the library's singleton instance; maleOptions and femaleOptions are
	/// looked up by the two serialized option names below.
	/// </summary>
	private BodyPartLibrary bodyPartLibrary;
	private BodyPartLibrary.BodyOptions maleOptions;
	private BodyPartLibrary.BodyOptions femaleOptions;
	private BodyPartLibrary.BodyOptions currentOptions;


	[SerializeField]
	private string maleBodyOptionName = "employeeMale";

	[SerializeField]
	private string femaleBodyOptionName = "employeeFemale";

	private bool isMale;

	/// <summary>
	/// Indices into the matching arrays of currentOptions. Each must stay within its array's
	/// length, because Generate indexes the arrays directly.
	/// </summary>
	private int head;
	private int top;
	private int bottom;
	private int hair;
	private int skinMaterial;

	private static readonly int ActiveStateHash = Animator.StringToHash("ActiveState");
	private static readonly int IsOnHash = Animator.StringToHash("IsOn");

	/// <summary>
	/// A single Body reused by every Generate call; its fields are overwritten before each
	/// CreateBody.
	/// </summary>
	private Body body = new Body();
#endregion

#region BaseView
	protected override void OnInit () {
		base.OnInit ();
		bodyPartLibrary = Library<BodyPartLibrary>.Instance;
		maleOptions = bodyPartLibrary.GetBodyOptions(maleBodyOptionName);
		femaleOptions = bodyPartLibrary.GetBodyOptions(femaleBodyOptionName);

		StateController.StartCoroutine(NextFrame());
	}

	/// <summary>
	/// Waits one frame before picking gender and generating, so the first body appears only after
	/// init has returned. Random.value &lt; 0.5 gives even odds for each option set.
	/// </summary>
	IEnumerator NextFrame() {
		yield return null;
		isMale = Random.value < 0.5f;
		currentOptions = isMale ? maleOptions : femaleOptions;
		SetToggles();
		GenerateRandom();
	}

	protected override void OnEnter () {
		base.OnEnter ();
		SetToggles();
	}

	/// <summary>
	/// Sets IsOn and ActiveState on both button animators so exactly one of them reads true,
	/// according to isMale.
	/// </summary>
	protected void SetToggles() {
		maleButtonAnimator.SetBool(IsOnHash, isMale);
		femaleButtonAnimator.SetBool(IsOnHash, !isMale);
		maleButtonAnimator.SetBool(ActiveStateHash, isMale);
		femaleButtonAnimator.SetBool(ActiveStateHash, !isMale);
	}

#endregion

#region Methods

	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, so each index falls in 0..Length-1.
	/// Each options array must be non-empty, or Generate indexes past its end.
	/// </summary>
	public void GenerateRandom() {
		head = Random.Range(0, currentOptions.heads.Length);
		top = Random.Range(0, currentOptions.tops.Length);
		bottom = Random.Range(0, currentOptions.bottoms.Length);
		hair = Random.Range(0, currentOptions.hairs.Length);
		skinMaterial = Random.Range(0, currentOptions.skinMaterials.Length);
		Generate();
	}

	/// <summary>
	/// Copies the selected parts and the option set's shared avatar, animator controller and audio
	/// into body, then rebuilds the character and publishes its data. It runs on every selection
	/// change, so BodyData always matches what is shown.
	/// </summary>
	private void Generate() {
		body.head = currentOptions.heads[head];
		body.top = currentOptions.tops[top];
		body.bottom = currentOptions.bottoms[bottom];
		body.hair = currentOptions.hairs[hair];
		body.skinMaterial = currentOptions.skinMaterials[skinMaterial];
		body.avatar = currentOptions.avatar;
		body.animatorController = currentOptions.animatorController;
		body.characterAudio = currentOptions.characterAudio;

		character.CreateBody(body);
		MainMenuSceneManager.Instance.BodyData = body.GenerateBodyData();
	}

#endregion

#region Events
	public void OnConfirm() {
		MainMenuSceneManager.Instance.StartNewGame();
	}

	public void OnCancel() {
		TransitionToState(MainMenuState);
	}

	/// <summary>
	/// Switching sets currentOptions and rerolls all indices before Generate runs, so old indices
	/// never reach the new arrays. Clicking the already-selected gender changes nothing except the
	/// ActiveState flags on the two buttons.
	/// </summary>
	public void OnMale() {
		if(isMale == false) {
			isMale = true;
			currentOptions = maleOptions;
			SetToggles();
			GenerateRandom();
		}

		femaleButtonAnimator.SetBool(ActiveStateHash, false);
		maleButtonAnimator.SetBool(ActiveStateHash, true);
	}

	public void OnFemale() {
		if(isMale == true) {
			isMale = false;
			currentOptions = femaleOptions;
			SetToggles();
			GenerateRandom();
		}
		maleButtonAnimator.SetBool(ActiveStateHash, false);
		femaleButtonAnimator.SetBool(ActiveStateHash, true);
	}

	/// <summary>
	/// Steps an index by one and wraps at both ends. For a length of 4: 3 going up gives (3+1)%4 =
	/// 0, and 0 going down gives -1, which becomes 3. The array must be non-empty.
	/// </summary>
	private int ArrayOp<T>(T[] array, int current, bool increment) {
		if(increment) {
			current = (current + 1) % array.Length;
		} else {
			current--;
			if(current < 0) {
				current = array.Length - 1;
			}
		}
		return current;
	}

	public void OnLeftHair() {
		hair = ArrayOp(currentOptions.hairs, hair, false);
		Generate();
	}

	public void OnRightHair() {
		hair = ArrayOp(currentOptions.hairs, hair, true);
		Generate();
	}

	public void OnLeftHead() {
		head = ArrayOp(currentOptions.heads, head, false);
		Generate();
	}

	public void OnRightHead() {
		head = ArrayOp(currentOptions.heads, head, true);
		Generate();
	}

	public void OnLeftTop() {
		top = ArrayOp(currentOptions.tops, top, false);
		Generate();
	}

	public void OnRightTop() {
		top = ArrayOp(currentOptions.tops, top, true);
		Generate();
	}

	public void OnLeftBottom() {
		bottom = ArrayOp(currentOptions.bottoms, bottom, false);
		Generate();
	}

	public void OnRightBottom() {
		bottom = ArrayOp(currentOptions.bottoms, bottom, true);
		Generate();
	}

	/// <summary>
	/// idx is stored as given, so it must be a valid index into currentOptions.skinMaterials for
	/// Generate to succeed.
	/// </summary>
	public void OnSkinSelected(int idx) {
		skinMaterial = idx;
		Generate();
	}

	public void OnLeftSkin() {
		skinMaterial = ArrayOp(currentOptions.skinMaterials, skinMaterial, false);
		Generate();
	}

	public void OnRightSkin() {
		skinMaterial = ArrayOp(currentOptions.skinMaterials, skinMaterial, true);
		Generate();
	}

	public void OnRandom() {
		GenerateRandom();
	}
#endregion
}
