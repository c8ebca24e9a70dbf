/*
 * Lets the player cycle through GameSettings.AvailableDepartments. Each step writes the chosen
 * department to the main menu scene manager and shows its display name from GameProperties. The
 * starting selection is set one frame after init.
 */
using System.Collections;
using ObleDor.Data;
using TMPro;
using UnityEngine;

public class DepartmentSelectUI : BaseMainMenuUI {

	[SerializeField]
	private TextMeshProUGUI departmentDisplay;

	private int selectedDepartmentIndex;

	private const Department DefaultDepartment = Department.GroceryDryGoods;

	#region BaseView
	protected override void OnInit () {
		base.OnInit ();

		StateController.StartCoroutine(NextFrame());
	}

	/// <summary>
	/// IndexOf returns -1 when the default department is not in the list. SetDepartment still uses
	/// the default directly, and the step handlers then recover. Going left treats -1 like 0 and
	/// wraps to the last entry, and going right gives (-1+1)%Count = 0.
	/// </summary>
	IEnumerator NextFrame() {
		yield return null;
		selectedDepartmentIndex = GameSettings.AvailableDepartments.IndexOf(DefaultDepartment);
		SetDepartment(DefaultDepartment);
	}
	#endregion

	public void OnConfirm() {
		MainMenuSceneManager.Instance.StartNewGame();
	}

	public void OnCancel() {
		TransitionToState(CharacterCreatorState);
	}

	/// <summary>
	/// Wraps from the first entry to the last, so with 3 departments, index 0 goes to 2.
	/// </summary>
	public void OnLeftDepartment() {
		if(selectedDepartmentIndex <= 0) {
			selectedDepartmentIndex = GameSettings.AvailableDepartments.Count - 1;
		} else {
			selectedDepartmentIndex--;
		}
		SetDepartment(selectedDepartmentIndex);
	}

	public void OnRightDepartment() {
		selectedDepartmentIndex = (selectedDepartmentIndex + 1) % GameSettings.AvailableDepartments.Count;
		SetDepartment(selectedDepartmentIndex);
	}

	private void SetDepartment(int i) {
		SetDepartment(GameSettings.AvailableDepartments[i]);
	}

	private void SetDepartment(Department department) {
		MainMenuSceneManager.Instance.SelectedDepartment = department;
		departmentDisplay.text = GameProperties.Instance.departmentProperties[department].displayName;
	}
}
