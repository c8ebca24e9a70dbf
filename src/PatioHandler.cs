/*
 * Controls the patio plant delivery and decides whether the player or an associate may be chosen
 * for it. Init caches the game controller and scene manager, and must run before the validation
 * and refresh methods, which read those fields. RefreshState shows the delivery when plants are
 * needed and keeps a stock-plants indicator present only while stocking is possible. ActivateBoxes
 * shows the delivery with a given fraction of its boxes.
 */
using UnityEngine;
using ObleDor.Data;

public class PatioHandler : MonoBehaviour, IValidateSelectAssociate {
    [SerializeField] private InteractableObject interactionPoint;
    public InteractableObject InteractionPoint {
        get {
            return interactionPoint;
        }
    }

    [SerializeField] private Vector3 indicatorOffset;
    [SerializeField] private GameObject deliveryRoot;
    [SerializeField] private GameObjectGroupActivate boxesGroup;

    private GameController gameController;
    private GameSceneManager gameSceneManager;
    private Indicator indicator;

    public const string StockPlantsIndicatorType = "stockPlants";

    public void Init() {
        gameController = Singleton<GameController>.Instance;
        gameSceneManager = Singleton<GameSceneManager>.Instance;
        RefreshState();
    }

    /// <summary>
    /// Associates on Register are always refused; those on Watering are refused only while watering
    /// is about to be due.
    /// </summary>
    public bool ValidateAssociate(AssociateCharacter associate) {
        if(associate.CurrentAssigment == DailyAssignment.Register) {
            return false;
        }
        if(associate.CurrentAssigment == DailyAssignment.Watering) {
            if(IsWateringLate()) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Same rules as ValidateAssociate, applied to the player's assignment from the profile.
    /// </summary>
    public bool ValidatePlayer() {
        var assign = gameController.GameProfile.playerAssignment;
        if(assign == DailyAssignment.Register) {
            return false;
        }
        if(assign == DailyAssignment.Watering) {
            if(IsWateringLate()) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True when the next scheduled wateringTime lies in [Time, Time + 5): at Time 100, 100 through
    /// 104 count as late, while 99 and 105 do not. Returns false when there is no next schedule.
    /// </summary>
    private bool IsWateringLate() {
        WateringScheduledData nextSchedule;
        if(gameController.GameProfile.GetNextWateringSchedule(out nextSchedule)) {
            return nextSchedule.wateringTime >= GameTime.Time && (nextSchedule.wateringTime < (GameTime.Time + 5));
        }
        return false;
    }

    public void RefreshState() {
        bool needed = gameController.GameProfile.stockPlantsNeeded;
        // Stocking requires plants to be needed and nobody already working stock picks.
        bool canStock = needed && !gameSceneManager.IsSomeoneWorkingStockPicks();

        deliveryRoot.SetActive(needed);
        // Every refresh resets the box group to fully active, even when the delivery root is
        // hidden.
        boxesGroup.ActivateGameObjects(1f);

        // The indicator is created or returned only on a change, so it never stacks across
        // refreshes; tapping it calls the scene manager's OpenAssignStockPlants.
        if(canStock && null==indicator) {
            indicator = gameSceneManager.IndicatorLayer.GetIndicator(StockPlantsIndicatorType, transform, indicatorOffset, gameSceneManager.OpenAssignStockPlants);
        }else if(!canStock && null!=indicator) {
            indicator.Return();
            indicator = null;
        }
    }

    public void ActivateBoxes(float percent) {
        deliveryRoot.SetActive(true);
        boxesGroup.ActivateGameObjects(percent);
    }
}
