/*
 * Publishes an associate skill XP event (which associate, which skill, and whether it was a
 * level-up) through the game scene's event manager. One static instance is reused and its fields
 * are overwritten on each Send. Nothing is sent while the scene manager is inactive.
 */
using ObleDor.Data;

public class AssociateSkillXpEvent
{
    public AssociateData associate;
    public SkillType skillType;
    public bool levelup;

    private static readonly AssociateSkillXpEvent ev = new AssociateSkillXpEvent();

    private AssociateSkillXpEvent()
    {
    }

    public static void Send(AssociateData associate, SkillType skillType, bool levelup)
    {
        ev.associate = associate;
        ev.skillType = skillType;
        ev.levelup = levelup;
        if (Singleton<GameSceneManager>.IsActive)
        {
            Singleton<GameSceneManager>.Instance.EventManager.SendEvent(ev);
        }
    }
}
