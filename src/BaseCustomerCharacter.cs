/*
 * Base for customer characters, restored from CustomerData. Init caches the scene singletons,
 * builds or rebuilds the body, places the character and links data and character both ways. A
 * customer without body data gets a generated body, whose description is saved back so later loads
 * rebuild the same look. Each update copies position and facing into the data until Leave hands
 * the character to the scene manager and drops the data.
 */
using UnityEngine;
using UnityEngine.Events;
using ObleDor.Data;

public abstract class BaseCustomerCharacter : Character
{
    [SerializeField]
    protected string[] bodyOptions;

    protected CustomerData customerData;
    protected PlayerCharacter playerCharacter;
    protected GameController gameController;
    protected GameSceneManager gameSceneManager;
    protected GameProperties gameProperties;

    /// <summary>
    /// True only while the customer's current curve ball is CodeWhite.
    /// </summary>
    public bool Slipped => null != customerData ? CustomerCurveBallType.CodeWhite == customerData.currentCurveBall : false;

    public override string ID => customerData == null ? null : customerData.id;

    public override string CharacterName => ID;

    public CustomerData CustomerData => customerData;

    /// <summary>
    /// customerData must not be null, since it is read immediately.
    /// </summary>
    public virtual void Init(CustomerData customerData)
    {
        this.customerData = customerData;
        gameController = Singleton<GameController>.Instance;
        gameSceneManager = Singleton<GameSceneManager>.Instance;
        gameProperties = GameProperties.Instance;

        ClearIgnoredObstacles();

        // A generated body's data is stored on the customer; the next Init takes the else branch
        // and rebuilds that body.
        if (null == customerData.bodyData)
        {
            CreateBody();

            customerData.bodyData = characterBody.Body.GenerateBodyData();
        }
        else
        {

            characterBody.CreateBody(customerData.bodyData);
        }

        Teleport(customerData.position);
        cachedTransform.forward = customerData.forward;
        customerData.customerCharacter = this;

        playerCharacter = gameSceneManager.PlayerCharacter;
    }

    protected virtual void CreateBody()
    {
        // Criminals cycle through skins by a counter kept in the game profile. After index 3 is
        // used, the counter wraps to 0.
        if (customerData.isCriminal)
        {
            int bodyIdx = gameController.GameProfile.criminalSkinIdx;
            characterBody.CreateBody(bodyOptions, bodyIdx);
            gameController.GameProfile.criminalSkinIdx = (bodyIdx + 1) % 4;
        }
        else
        {
            characterBody.CreateBody(bodyOptions);
        }
    }

    /// <summary>
    /// Only None and AssetProtection count as unlocked.
    /// </summary>
    protected static bool IsCurveballUnlocked(CustomerCurveBallType type)
    {
        return CustomerCurveBallType.None == type || CustomerCurveBallType.AssetProtection == type;
    }

    /// <summary>
    /// Stops copying once Leave has cleared the data.
    /// </summary>
    protected override void OnUpdate()
    {
        if (null == customerData)
        {
            return;
        }

        customerData.position = cachedTransform.position;
        customerData.forward = cachedTransform.forward;
    }

    public void Leave()
    {
        gameSceneManager.CustomerLeave(this);
        customerData = null;
    }
}
