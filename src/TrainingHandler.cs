/*
 * Links a trainer character to a trainee character. DoTraining stores the trainee's handler, saves
 * the trainee's id, and gives the trainee a link back to this handler. Each frame the trainer then
 * follows the trainee while far away and cancels the follow once close. When the trainee calls
 * FinishTask, its trainer clears its training state, and the trainee gains experience if it is an
 * associate. The trainee id is kept on the associate's data, or on the game profile when the
 * trainer is the player.
 */
using UnityEngine;
using ObleDor.Data;

public class TrainingHandler : MonoBehaviour
{
    private Character character;
    private PlayerCharacter playerCharacter;
    private AssociateCharacter associateCharacter;
    private TrainingHandler trainee;
    private TrainingHandler trainer;
    /// <summary>
    /// Compared against a squared distance, so the real stop range is 1.5 units (1.5 × 1.5 = 2.25).
    /// </summary>
    private const float TrainingStopDistance = 2.25f;
    
    private void Awake()
    {
        character = GetComponent<Character>();
        // At most one of these casts succeeds, and it decides which record DoTraining and
        // FinishedTraining update.
        playerCharacter = character as PlayerCharacter;
        associateCharacter = character as AssociateCharacter;
    }

    private void Update()
    {
        if (null != trainee)
        {
            float distance = MathUtil.DistanceSq( trainee.character.CachedTransform.position, character.CachedTransform.position );
            // Follow starts only when not already following, and a close trainer cancels only an
            // active follow, so frames between those changes do nothing.
            if (distance >= TrainingStopDistance && !character.FollowingCharacter)
            {
                character.Follow( trainee.character, false );
            }
            else if (distance < TrainingStopDistance && character.FollowingCharacter)
            {
                character.CancelInteraction();
            }
        }
    }

    public void DoTraining(AssociateCharacter associate)
    {
        trainee = associate.TrainingHandler;
        
        if (null != associateCharacter)
        {
            associateCharacter.AssociateData.traineeId = associate.AssociateData.guid;
        }
        else if( null != playerCharacter)
        {
            Singleton<GameController>.Instance.GameProfile.traineeId = associate.AssociateData.guid;
        }
        
        trainee.trainer = this;
    }

    protected void FinishedTraining()
    {
        character.CancelInteraction();
        
        if (null != associateCharacter)
        {
            associateCharacter.AssociateData.traineeId = null;
        }
        else if( null != playerCharacter)
        {
            Singleton<GameController>.Instance.GameProfile.traineeId = null;
            Singleton<GameSceneManager>.Instance.FinishedAction();
        }
        
        trainee = null;
    }

    /// <summary>
    /// Called by the trainee to alert their trainer that they successfully completed their desired skill to train. 
    /// </summary>
    /// <param name="skill">The skill that should be given XP</param>
    /// <param name="xp">The amount of XP that should be assigned.</param>
    public void FinishTask(SkillType skill, int xp = 1)
    {
        if (null != trainer)
        {
            trainer.FinishedTraining();
            // Experience goes to this handler's own character, the trainee, and only when a
            // trainer was linked.
            ForceAdvancement( skill, xp );
        }
        
        trainer = null;
    }

    public void ForceAdvancement(SkillType skill, int xp = 1)
    {
        if (null != associateCharacter)
        {
            bool skillLevelUp = associateCharacter.AssociateData.AddXp( skill, xp );
            if (skillLevelUp)
            {
                associateCharacter.SkillLevelUp();
            }

            AssociateSkillXpEvent.Send( associateCharacter.AssociateData, skill, skillLevelUp );
        }
    }
}
