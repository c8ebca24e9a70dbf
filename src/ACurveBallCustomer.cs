/*
 * Base for curve balls tied to one customer. Begin tags the customer with this curve-ball type and
 * refreshes its indicator and curve-ball state. Success and Fail report the result to
 * GameController, passing whether to play a celebration. Both end in CleanUp, which resets the tag
 * to None, stops any following and tells the CurveBallController the curve ball has finished.
 */
using UnityEngine;

public abstract class ACurveBallCustomer : ACurveBall
{
    [SerializeField] protected bool playCelebrationOnFinish = true;

    public abstract float Score { get; }
    public abstract float Penalty { get; }
    public abstract CustomerCurveBallType CurveBallType { get; }

    public virtual void Begin(Customer customer)
    {
        customer.CustomerData.currentCurveBall = CurveBallType;
        customer.CheckIndicator();
        customer.CheckCurveBallState();

        // Only customers that can be annoyed get their annoy timer restarted.
        if (customer.CustomerData.CanBeAnnoyed)
        {
            customer.CustomerData.annoyTime = GameProperties.Instance.customerAnnoyTime;
        }

        Debug.Log("Started CustomerCurveBall: " + CurveBallType.ToString(), customer);
    }

    public void Success(Customer customer)
    {
        GameController.Instance.FinishedTask(CurveBallType, true, playCelebrationOnFinish);
        CleanUp(customer);
    }

    public void Fail(Customer customer)
    {
        GameController.Instance.FinishedTask(CurveBallType, false, playCelebrationOnFinish);
        CleanUp(customer);
    }

    protected virtual void CleanUp(Customer customer)
    {
        customer.CustomerData.currentCurveBall = CustomerCurveBallType.None;
        customer.CheckIndicator();

        if (customer.FollowingCharacter)
        {
            customer.StopFollowingPlayer();
        }

        curveBallController.FinishedCustomerCurveBall();
    }
}
