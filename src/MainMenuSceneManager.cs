/*
 * Holds the main menu's choices, body data and a department that starts as GroceryDryGoods, and
 * passes them to GameController when a new game starts. On start it reports loading finished
 * before entering the start state.
 */
using UnityEngine;

using ObleDor.Data;

public class MainMenuSceneManager : BaseSceneManager<MainMenuSceneManager> {
    [SerializeField] private MainMenuUI mainMenuUI;

    private BodyData bodyData = null;
    private Department selectedDepartment = Department.GroceryDryGoods;

    public BodyData BodyData { get => bodyData; set => bodyData = value; }
    public Department SelectedDepartment { get => selectedDepartment; set => selectedDepartment = value; }

    protected override void OnStart() {
        FinishedLoading();
        stateController.LoadStartState();
    }

    public void StartNewGame() {
        // bodyData may still be null if nothing set it.
        GameController.Instance.StartNewGame(bodyData, selectedDepartment, false);
    }
}
