using UnityEngine;
using ObleDor.Data;

/// <summary>
/// Queuing display of sales earned for associate. Note this queue belongs to associates
/// </summary>
public class AssociateScoreQueue : BaseScoreQueue
{
    [SerializeField] private UIWorldAnchor anchor = null;
    [SerializeField] private PlayerScoreItem skillUpPrefab = null;
    
    private string associateId = string.Empty;

    /// <summary>
    /// Follows the associate with the anchor's existing offset; this should be called once per
    /// queue so the listener is not added twice.
    /// </summary>
    public void Setup(AssociateCharacter associateCharacter)
    {
        anchor.SetTarget(associateCharacter.transform, anchor.TargetOffset);
        associateId = associateCharacter.ID;
        GameSceneManager.Instance.EventManager.AddListener<AssociateSkillXpEvent>(OnSkillXpEvent);
    }

    #region Clean Up

    private void OnDestroy()
    {
        if (GameSceneManager.IsActive)
        {
            GameSceneManager.Instance.EventManager.RemoveListener<AssociateSkillXpEvent>(OnSkillXpEvent);
        }
    }

    #endregion

    /// <summary>
    /// Skill XP events fire for every associate; this queue reacts only to its own id's level ups.
    /// </summary>
    private void OnSkillXpEvent(AssociateSkillXpEvent ev)
    {
        if (associateId == ev.associate.guid && ev.levelup)
        {
            Enqueue(skillUpPrefab, 1f, ScoreType.Invalid);
        }
    }

    public void SkillUp()
    {
        Enqueue(skillUpPrefab, 1f, ScoreType.Invalid);
    }
    
    [ContextMenu("Test")]
    public void Test()
    {
        Enqueue(skillUpPrefab, 1f, ScoreType.Invalid);
    }
}
