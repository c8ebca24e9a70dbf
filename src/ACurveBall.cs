/*
 * Base for curve-ball components: exposes the serialized CurveBallController and caches singletons
 * in two steps. Init caches the game controller, its profile and the properties. SceneLoaded
 * caches the scene manager, so gameSceneManager stays null in subclasses until SceneLoaded has
 * run.
 */
using UnityEngine;

public abstract class ACurveBall : MonoBehaviour
{
    [SerializeField] protected CurveBallController curveBallController;

    protected GameController gameController;
    protected GameSceneManager gameSceneManager;
    protected GameProfile gameProfile;
    protected GameProperties gameProperties;

    public CurveBallController CurveBallController { get { return curveBallController; } }

    public abstract float Chance { get; }

    public virtual bool BlocksLunch
    {
        get
        {
            return false;
        }
    }

    public virtual void Init()
    {
        gameController = GameController.Instance;
        gameProfile = gameController.GameProfile;
        gameProperties = GameProperties.Instance;
    }

    public virtual void SceneLoaded()
    {
        gameSceneManager = GameSceneManager.Instance;
    }
}
