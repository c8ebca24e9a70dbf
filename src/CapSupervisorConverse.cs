/*
 * Runs the one-time conversation with the cap supervisor. When the player reaches the supervisor,
 * the profile is marked so the indicator is not offered again. Then either a no-bins message is
 * shown, or the camera tours the cap bins nearest first before handing follow back to the player.
 * The scene manager and popup are looked up only inside OnConverse, so DoCapBins and DoNoBins from
 * the context menu rely on a conversation having run first.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using ObleDor;
using ObleDor.Data;

public class CapSupervisorConverse : AIConverse {
    private GameSceneManager gameSceneManager = null;
    private CapSupervisorPopup popup = null;
    /// <summary>
    /// Holds the clean-up callback while no popup exists, so that ContinuePopup can still run it.
    /// </summary>
    private System.Action pendingCleanUp = null;
	
    private GameProperties gameProperties = null;

    [SerializeField]
    private float cameraEaseSpeed = 15f;
    [SerializeField]
    private float capBinDelay = 1f;

    /// <summary>
    /// Buffer handed to GetCapBins and then sorted in place for the tour.
    /// </summary>
    private List<BackStockSection> capBins = new List<BackStockSection>(10);

    override protected void OnConverse() {
        if (null == gameProperties) {
            gameProperties = GameProperties.Instance;
        }

        GameProfile profile = GameController.Instance.GameProfile;

        if (null == gameSceneManager) {
            gameSceneManager = GameSceneManager.Instance;
            popup = gameSceneManager.CapSupervisorPopup;
        }

        profile.conversedWithCapSupervisor = true;
        ReturnIndicator();

        // Whether bins exist is read from the progress maximum; for example, a max of 0 takes the
        // no-bins path.
        bool hasBins = profile.capBinsProgress.max > 0;
        if (hasBins) {
            DoCapBins();
        } else {
            DoNoBins();
        }
	}

    [ContextMenu("Do Cap Bins")]
    public void DoCapBins() {
        gameSceneManager.GetCapBins(capBins);


        // Orders bins by squared distance from the player to each bin's walk point, so the tour
        // starts at the nearest one. Squaring keeps the order without a square root.
        capBins.Sort(SortByDistance);
        StartCoroutine(FollowCapBins());
    }

    [ContextMenu("Do No Bins")]
    public void DoNoBins() {
        DisplayPopup(gameProperties.capSupervisorNoCapBinsText);
        StartCoroutine(ContinueDelay());
    }

    public IEnumerator ContinueDelay() {
        yield return new WaitForSecondsRealtime(capBinDelay);
        ContinuePopup();
    }

	protected override bool CanConverse() {
		return !GameController.Instance.GameProfile.conversedWithCapSupervisor;
	}


    private int SortByDistance(BackStockSection a, BackStockSection b) {
        Vector3 player = gameSceneManager.PlayerCharacter.transform.position;
        float distA = Dist(a);
        float distB = Dist(b);
        return distA.CompareTo(distB);
    }

    private float Dist(BackStockSection a) {
        return MathUtil.DistanceSq(gameSceneManager.PlayerCharacter.transform.position, a.InteractableObject.WalkTransform.position);
    }

    /// <summary>
    /// slowly follow the cap bins
    /// take away player control
    /// </summary>
    /// <returns></returns>
    public IEnumerator FollowCapBins() {
		// this doesn't stop the player from moving.
        gameSceneManager.CameraControls.ForceFollowPaused = true;
        gameSceneManager.CameraControls.SetCameraEaseSpeed(cameraEaseSpeed);

        // FinishFollow is the popup's clean-up, so the forced camera pause lasts until the popup
        // finishes rather than until this coroutine ends.
        DisplayPopup(gameProperties.capSupervisorBinsToCapText, FinishFollow);

        foreach (BackStockSection bin in capBins) {
	
            gameSceneManager.Player.TempFollowTarget(bin.InteractableObject.WalkTransform);

			bin.CheckScanIndicator();

			// Realtime waits ignore Time.timeScale, so the tour keeps its pace when the time scale
			// changes.
			yield return new WaitForSecondsRealtime(capBinDelay);
        }

        // After the last bin the popup is continued, and one more delay passes before player
        // follow and camera speed are restored.
        ContinuePopup();
        yield return new WaitForSecondsRealtime(capBinDelay);

        gameSceneManager.Player.FollowTarget();
        gameSceneManager.CameraControls.ResetCameraEaseSpeed();
    }
    private void FinishFollow() {
        gameSceneManager.CameraControls.ForceFollowPaused = false;
    }

    private void DisplayPopup(string text, System.Action cleanUp = null) {
        // Without a popup, the text is not shown and the clean-up runs when the popup would continue.
        if (null != popup) {
            popup.Open(text, cleanUp);
        } else {
            pendingCleanUp = cleanUp;
        }
    }

    private void ContinuePopup() {
        if (null != popup) {
            popup.Continue();
        } else if (null != pendingCleanUp) {
            // The callback is cleared before it runs, so a later ContinuePopup cannot run it
            // twice.
            System.Action cleanUp = pendingCleanUp;
            pendingCleanUp = null;
            cleanUp();
        }
	}
}
