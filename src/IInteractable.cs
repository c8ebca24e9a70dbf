/*
 * Exposes walk and look points, a stopping distance, a name and an area test.
 */
using UnityEngine;

public interface IInteractable
{
    Transform WalkTransform { get; }
    float StoppingDistance { get; }

    Transform LookTransform { get; }
    string Name { get; }

    bool WithinArea(Vector3 pos);
}
