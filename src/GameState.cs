/// <summary>
/// Game state base that grabs GameController.Instance after the base OnEnter runs.
/// </summary>
public abstract class GameState : State
{
    protected GameController gameController;

    protected GameState() { }

    protected override void OnEnter()
    {
        base.OnEnter();
        gameController = GameController.Instance;
    }
}
