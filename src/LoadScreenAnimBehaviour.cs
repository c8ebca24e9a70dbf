/*
 * Animator state callback for the loading screen: each flag, set per state in the inspector,
 * forwards entry into that state to the LoadingScreen on the animator's object, in the order
 * fade-in complete, fade-out start, close.
 */
using UnityEngine;

public class LoadScreenAnimBehaviour : StateMachineBehaviour
{
    [SerializeField] private bool isFadeInFinished = false;
    [SerializeField] private bool isFadeOutStart = false;
    [SerializeField] private bool isFadeOutFinished = false;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        var animatable = animator.gameObject.GetComponent<LoadingScreen>();
        if (null != animatable)
        {
            if (isFadeInFinished)
                animatable.OnFadeInComplete();

            if (isFadeOutStart)
                animatable.OnFadeOutStart();

            if (isFadeOutFinished)
                animatable.Close();
        }
    }
}
