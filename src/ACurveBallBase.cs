/// <summary>
/// Adds begin, fail and penalize steps, a penalty timer and a working flag to curve balls; Finished
/// reports completion to the shared CurveBallController.
/// </summary>
public abstract class ACurveBallBase : ACurveBall
{
    public abstract void Begin();
    public abstract void Fail();
    public abstract int PenaltyTimer { get; }

    public abstract void Penalize();

    public virtual bool CanDoCurveball()
    {
        return true;
    }

    public virtual bool HasPenaltyTimer { get { return true; } }
    public bool PlayerWorking { get; set; }

    public void Finished()
    {
        curveBallController.FinishedCurveBall();
    }

    public virtual void OnTimeUpdate()
    {

    }
}
