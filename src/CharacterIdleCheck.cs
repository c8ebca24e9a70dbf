/*
 * Watches for a character that stops moving. Every checkRate seconds it compares the current
 * position with the position at the previous check. If the squared distance is within
 * flagDistanceSq, Character.CheckIdle runs and a counter grows; after allowableError such checks
 * in a row, CheckIdleError runs and the counter resets. Any larger move resets the counter.
 */
using UnityEngine;

[RequireComponent(typeof(Character))]
public class CharacterIdleCheck : MonoBehaviour
{
    [SerializeField]
    private float checkRate = 1f;
    [SerializeField]
    private float flagDistanceSq = 1f;
    [SerializeField]
    private int allowableError = 5;

    private Transform cachedTransform;
    private Character character;
    private float nextCheck;
    private Vector3 previousPosition = Vector3.zero;
    private int errorCount;

    private void Awake()
    {
        cachedTransform = transform;
        character = GetComponent<Character>();
    }

    private void OnEnable()
    {
        ResetCheck();
        errorCount = 0;
    }

    private void Update()
    {
        if (Time.time >= nextCheck)
        {
            // The comparison uses squared distance, so the default of 1 flags a move of up to 1
            // unit. With checkRate 1 and allowableError 5, the idle error fires after about five
            // still seconds.
            if (MathUtil.DistanceSq(cachedTransform.position, previousPosition) <= flagDistanceSq)
            {
                character.CheckIdle();
                errorCount += 1;
                if(allowableError == errorCount)
                {
                    character.CheckIdleError();
                    errorCount = 0;
                }
            }
            else
            {
                errorCount = 0;
            }
            
            ResetCheck();
        }
    }

    public void ResetCheck()
    {
        // Public so other code can restart the interval and take a fresh reference position, for
        // example after teleporting the character.
        nextCheck = Time.time + checkRate;
        previousPosition = cachedTransform.position;
    }
}
