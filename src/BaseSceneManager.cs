/*
 * Base for scene singletons. Init only calls Overlord.Validate and is sealed against subclass
 * overrides. Start waits frame by frame until GameController is active, caches it, then calls
 * OnStart, so FinishedLoading works only after that.
 */
using System.Collections;
using UnityEngine;
using ObleDor.Data;

public abstract class BaseSceneManager<T> : Singleton<T> where T : MonoBehaviour
{
    [SerializeField]
    protected StateController stateController;
    protected GameController gameController;

    protected sealed override void Init()
    {
        Overlord.Validate();
    }

    private IEnumerator Start()
    {
        while( !Singleton<GameController>.IsActive )
        {
            yield return null;
        }

        gameController = Singleton<GameController>.Instance;
        OnStart();
    }

    protected virtual void OnStart()
    {
            
    }
    
    protected void FinishedLoading()
    {
        gameController.FinishedLoading();
    }
}
