/*
 * Opens and closes the store map and turns its buttons into scene changes. Open activates the
 * object and subscribes once to the tutorial-opened event, so a tutorial hides the map at once. It
 * also enables only the section buttons that match the managing department. Close plays the
 * turn-off animation and deactivates after closeDelay. A Go button changes scene, or only closes
 * the map when that section is already loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using ObleDor.Data;

/// <summary>
/// Game Map with options to go to sections
/// </summary>
[RequireComponent(typeof(Animator))]
public class MapUI : MonoBehaviour
{
    [SerializeField] private Button backRoomButton = null;
    [SerializeField] private Button groceryButton = null;
    [SerializeField] private Button lawnGardenButton = null;
    [SerializeField] private Button electronicsButton = null;
    [SerializeField] private Button apparelButton = null;
    /// <summary>
    /// Real-time seconds from the turn-off trigger to deactivation, which gives the close animation
    /// time to play.
    /// </summary>
    [SerializeField] private float closeDelay = 0.51f;
    
    private Animator animator = null;
    private bool opened = false;
    private bool initted = false;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// This flag stops repeated Opens from adding the listener more than once.
    /// </summary>
    private void Init()
    {
        if (initted)
        {
            return;
        }

        GameSceneManager.Instance.EventManager.AddListener("tutOpened", ForceClose);

        initted = true;
    }
    
    #region Clean Up

    private void OnDestroy()
    {
        if (GameSceneManager.IsActive)
        {
            GameSceneManager.Instance.EventManager.RemoveListener("tutOpened", ForceClose);
        }
    }

    #endregion

    #region Public Methods

    public void Open()
    {
        gameObject.SetActive(true);
        Init();
        var managingDept = GameController.Instance.GameProfile.managingDepartment;
        // The back room button is not touched here, so it keeps whatever state the scene gives it.
        groceryButton.interactable = managingDept == Department.GroceryDryGoods;
        lawnGardenButton.interactable = managingDept == Department.LawnGarden;

        // The electronics and apparel buttons are optional and may be left unassigned.
        if (null != electronicsButton)
        {
            electronicsButton.interactable = managingDept == Department.Electronics;
        }

        if (null != apparelButton)
        {
            apparelButton.interactable = managingDept == Department.Apparel;
        }

        animator.Rebind();
        opened = true;
    }

    public void Close()
    {
        // Stops a second Close from starting another delayed deactivation.
        if (!opened)
        {
            return;
        }
        
        animator.SetTrigger(AnimUtil.TurnOffHash);
        opened = false;
        StartCoroutine(CoroutineUtil.InvokeRealtime(ForceClose, closeDelay));
    }

    #endregion

    #region Internal Methods & Event Handlers

    private void ForceClose()
    {
        gameObject.SetActive(false);
        opened = false;
    }

    public void GoToBackStock()
    {
        GoToScene(GameScene.BackRoom);
    }

    public void GoToGrocery()
    {
        GoToScene(GameScene.GroceryDryGoods);
    }

    public void GoToElectronics()
    {
        GoToScene(GameScene.Electronics);
    }

    public void GoToLawnGarden()
    {
        GoToScene(GameScene.LawnGarden);
    }

    public void GoToApparel()
    {
        GoToScene(GameScene.Apparel);
    }

    private void GoToScene(GameScene storeSection)
    {
        // Ignores clicks while the map is closed or closing, because Close clears opened before
        // the animation ends.
        if (!opened)
            return;

        var controller = GameController.Instance;
        var sceneMgr = GameSceneManager.Instance;
        if (controller.CurrentSceneInfo.gameScene != storeSection)
        {
            sceneMgr.ChangeScene(storeSection);
        }
        else
        {
            Close();
        }
    }

    #endregion
}
