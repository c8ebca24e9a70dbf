/*
 * Base for panels that share a SelectAssociateUI reference and a skill and daily task.
 */
using UnityEngine;

public class AssociateBasePanel : MonoBehaviour
{
    [SerializeField] protected SelectAssociateUI selectAssociateUI;

    protected SkillType skill;
    protected DailyTaskType task;
}
