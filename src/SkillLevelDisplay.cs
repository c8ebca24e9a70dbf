/*
 * Shows a skill level as stars by turning on the first level stars and the first displayCount
 * minus level empty slots; level 1 with displayCount 3 shows one star and two empties.
 */
using UnityEngine;

public class SkillLevelDisplay : MonoBehaviour
{
    [SerializeField] private GameObject[] stars;
    [SerializeField] private GameObject[] empties;
    [SerializeField] private int displayCount = 3;

    public void Set(int level)
    {
        var i = 0;
        if(stars != null)
        {
            for(i = 0; i < stars.Length; i++)
            {
                stars[i].SetActive(i < level);
            }
        }

        if(empties != null)
        {
            var offset = displayCount - level;

            for(i = 0; i < empties.Length; i++)
            {
                empties[i].SetActive(i < offset);
            }
        }
    }
}
