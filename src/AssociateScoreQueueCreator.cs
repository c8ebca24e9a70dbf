using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A UI Game Object that makes an Associate Score Queue per associate
/// </summary>
/// <seealso cref="UnityEngine.MonoBehaviour" />
public class AssociateScoreQueueCreator : MonoBehaviour
{
    [SerializeField] private AssociateScoreQueue prefab = null;

    private AssociateScoreQueue Create()
    {
        // SetParent with false keeps the prefab's local layout under this UI object.
        var ret = Instantiate(prefab);
        ret.transform.SetParent(transform, false);
        return ret;
    }

    /// <summary>
    /// Makes a queue only for associates that have AssociateData.
    /// </summary>
    public void SetupAssociates(List<AssociateCharacter> associates)
    {
        foreach (var associate in associates)
        {
            if (null != associate.AssociateData)
            {
                var queue = Create();
                queue.Setup(associate);
            }
        }
    }
}
