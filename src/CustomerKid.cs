/*
 * Runs a child customer that follows the Customer named by its parentId and leaves when that
 * parent leaves. It takes the parent's skin tone when the parent's data and skin index are found.
 * While standing still, it may randomly start a floss animation. If no parent customer is found,
 * it schedules its own departure shortly after Init.
 */
using UnityEngine;

public class CustomerKid : BaseCustomerCharacter
{
    [SerializeField]
    private float flossChance = 0.01f;
    [SerializeField]
    private float flossIdleTime;

    /// <summary>
    /// The animator parameter name is hashed once and shared by all instances.
    /// </summary>
    private static readonly int FlossAnim = Animator.StringToHash("Floss");

    private Customer parent;

    private float nextFlossCheck;
    private bool flossing;

    public Customer Parent { get { return parent; } }

    public override void Init(CustomerData customerData)
    {
        base.Init(customerData);

        parent = gameSceneManager.GetCustomer(customerData.parentId) as Customer;

        gameObject.name = "Kid-" + customerData.id;

        if (null != parent)
        {
            Follow(parent, false);
            // The kid leaves through the parent's onLeave callback, and each agent ignores the
            // other as an obstacle so the two do not block each other while following.
            parent.onLeave += OnLeave;
            AddIgnoredObstacle(parent.Agent, true);
            parent.AddIgnoredObstacle(agent, true);
        }
        else
        {
            // OnLeave is called by name after 0.1 s, so a kid without a parent leaves almost at
            // once.
            Invoke("OnLeave", 0.1f);
        }

        nextFlossCheck = Time.time + flossIdleTime;
    }

    protected override void CreateBody()
    {
        CustomerData parentData = null;
        if (gameController.GameProfile.GetCustomerData(customerData.parentId, out parentData))
        {
            int skinIdx = ObleDor.Data.Library<BodyPartLibrary>.Instance.GetSkinIndex(parentData.bodyData);
            // A skin index of -1 means the parent's skin was not found, so the kid gets a
            // generated body without a forced skin.
            if (-1 != skinIdx)
            {
                characterBody.CreateBody(bodyOptions, skinIdx);
            }
            else
            {
                characterBody.CreateBody(bodyOptions);
            }
        }
        else
        {
            characterBody.CreateBody(bodyOptions);
        }
    }

    protected override void OnUpdate()
    {
        if (null == customerData)
        {
            return;
        }

        base.OnUpdate();

        if (Moving)
        {
            // Any movement pushes the next floss check back and stops a floss that is playing.
            nextFlossCheck = Time.time + flossIdleTime;
            if (flossing)
            {
                flossing = false;
                Animator.SetBool(FlossAnim, false);
            }
        }
        else
        {
            if (!flossing && Time.time >= nextFlossCheck)
            {
                // Each check after flossIdleTime of standing still has a flossChance chance of
                // success. For example, 0.01 gives a 1% chance, and a failed roll waits another
                // flossIdleTime. A started floss lasts until the kid moves.
                if (Random.value <= flossChance)
                {
                    flossing = true;
                    Animator.SetBool(FlossAnim, true);
                }
                else
                {
                    nextFlossCheck = Time.time + flossIdleTime;
                }
            }
        }
    }

    private void OnLeave()
    {
        ReturnIndicator();
        Leave();
    }
}
