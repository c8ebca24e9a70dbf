using UnityEngine;
using ObleDor.Audio;
using ObleDor.Data;

/// <summary>
/// Pause Popup containing options such as resume, exit, settings, and help.
/// </summary>
[RequireComponent(typeof(Animator))]
public class PauseUI : MonoBehaviour
{
    [SerializeField] private AudioAsset openSfx = null;
    [SerializeField] private AudioAsset closeSfx = null;
    [SerializeField] private Animator targetAnimator = null;
    [SerializeField] private float closeDelay = 0.75f;

    private GameSceneManager gameSceneManager = null;

    #region Unity Methods

    private void OnValidate()
    {
        if (null == targetAnimator)
            targetAnimator = GetComponent<Animator>();
    }

    private void Start()
    {
        if (null == targetAnimator)
            targetAnimator = GetComponent<Animator>();
        
        gameSceneManager = GameSceneManager.Instance;
    }

    #endregion
    
    #region Public Methods

    /// <summary>
    /// Rebind restarts the open animation from the beginning each time the popup opens.
    /// </summary>
    public void Open()
    {
        gameObject.SetActive(true);
        AudioManager.PlayAudio(openSfx);
        targetAnimator.Rebind();
    }

    /// <summary>
    /// Hide is scheduled with Invoke, which follows Time.timeScale, so if the game is paused with
    /// timeScale 0 the popup may stay active.
    /// </summary>
    public void Close()
    {
        Invoke(nameof(Hide), closeDelay);
        targetAnimator.SetTrigger(AnimUtil.TurnOffHash);
        AudioManager.PlayAudio(closeSfx);
    }
    
    /// <summary>
    /// Used for Buttons: Resume
    /// </summary>
    public void OnResume()
    {
        gameSceneManager.ResumeGame();
    }
    

    /// <summary>
    /// Used for Buttons: Main Menu Exit
    /// </summary>
    public void OnMainMenu()
    {
        Time.timeScale = 1;
        GameController.Instance.GoToMainMenu();
    }

    /// <summary>
    /// Used for Buttons: Settings
    /// </summary>
    public void OnSettings()
    {
        gameSceneManager.SettingsPopup.Open();
    }

    /// <summary>
    /// Used for Buttons: Help
    /// </summary>
    public void OnHelp()
    {
        gameSceneManager.HelpPopup.Open();
    }

    #endregion

    private void Hide()
    {
        gameObject.SetActive(false);
    }
}
