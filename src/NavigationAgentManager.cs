/*
 * Plans routes for the registered NavigationAgents one agent per frame in turn, bending the routes
 * around other agents. Agents add themselves to a static list, shared by all instances, when they
 * are enabled. Each plan samples the agent's position onto the NavMesh, computes a path and trims
 * duplicate corners. It then either treats an agent standing at a short straight destination as a
 * blocker and sends it aside, or scans the first few segments and shifts corners sideways around
 * agents found near them. The side chosen for each obstacle is stored on the planning agent so the
 * obstacle can reuse it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class NavigationAgentManager : MonoBehaviour
{
    /// <summary>
    /// Quarter turns about the up axis, used to build sideways headings and offsets.
    /// </summary>
    public static readonly Quaternion rightAngle = Quaternion.AngleAxis(90, Vector3.up);

    public static readonly Quaternion leftAngle = Quaternion.AngleAxis(-90, Vector3.up);

    /// <summary>
    /// Shared by every manager instance; the order of this list decides the planning turn.
    /// </summary>
    private static List<NavigationAgent> agentList = new List<NavigationAgent>();

    public static void RegisterAgent(NavigationAgent agent)
    {
        if (false == agentList.Contains(agent))
        {
            agentList.Add(agent);
        }
    }

    public static void UnregisterAgent(NavigationAgent agent)
    {
        if (agentList.Contains(agent))
        {
            agentList.Remove(agent);
        }
    }

    /// <summary>
    /// Round-robin cursor into agentList; with N agents, each agent is replanned once every N
    /// frames.
    /// </summary>
    private int agentIndex = 0;

    private NavMeshPath path;

    private List<Vector3> pathCorners = new List<Vector3>();

    private void Awake()
    {
        // A single NavMeshPath is reused by every calculation.
        path = new NavMeshPath();
    }

    private void Update()
    {
        if (0 == agentList.Count)
        {
            return;
        }

        // Wraps the cursor back to the start, which also covers the list shrinking after agents
        // unregister.
        if (agentIndex >= agentList.Count)
        {
            agentIndex = 0;
        }

        // A null result empties the agent's route.
        agentList[agentIndex].SetPath(GeneratePath(agentList[agentIndex]));
        agentIndex++;
    }

    private List<Vector3> GeneratePath(NavigationAgent currentAgent)
    {
        // Sides stored during this agent's previous planning pass are discarded before replanning.
        currentAgent.ClearObstacles();

        if (false == currentAgent.HasDestination)
        {
            return null;
        }

        // Calculate path
        NavMeshHit navMeshHit;
        // The path starts from the nearest NavMesh point within 100 units of the agent.
        NavMesh.SamplePosition(currentAgent.CachedTransform.position, out navMeshHit, 100f, NavMesh.AllAreas);
        NavMesh.CalculatePath(navMeshHit.position, currentAgent.Destination, NavMesh.AllAreas, path);

        // pathCorners is reused and returned; SetPath copies its contents into the agent's own
        // list.
        pathCorners.Clear();
        pathCorners.AddRange(path.corners);

        // Remove duplicates
        while ((1 < pathCorners.Count) && ((pathCorners[1] - pathCorners[0]).sqrMagnitude < 0.01f))
        {
            // Drops leading corners that are closer than 0.1 units (squared 0.01) to the next one,
            // always keeping at least one corner.
            pathCorners.RemoveAt(0);
        }

        // Fewer than two corners leaves nothing to walk, so the agent gets an empty route.
        if (2 > pathCorners.Count)
        {
            return null;
        }

        // Find agents in the way
        bool checkAgents = false;

        // Blocking checks run only when at least one other agent exists.
        if (1 < agentList.Count)
        {
            checkAgents = true;
            NavigationAgent blocker = null;

            // Only a single straight segment can produce a blocker.
            if (2 == pathCorners.Count)
            {
                Vector3 end = pathCorners[1];
                Vector3 covered = end - pathCorners[0];

                // A destination within stoppingDistance needs no checks at all.
                if (covered.sqrMagnitude < currentAgent.SquareStoppingDistance)
                {
                    checkAgents = false;
                }
                else if (  covered.sqrMagnitude < 3f)
                {
                    // Below about 1.73 units (squared 3), the first non-ignored agent whose body,
                    // or whose equipment, is within about 0.71 units (squared 0.5) of the end
                    // becomes the blocker, and the scan ends there.
                    foreach (NavigationAgent agent in agentList)
                    {
                        if (agent == currentAgent)
                        {
                            continue;
                        }

                        if (currentAgent.IgnoredObstacles.Contains(agent))
                        {
                            continue;
                        }

                        // An agent counts if its position is near the end, or, when it has
                        // equipment, if the equipment is.
                        if ((agent.CachedTransform.position - end).sqrMagnitude >= 0.5f)
                        {
                            if (null == agent.Equipment)
                            {
                                continue;
                            }

                            if ((agent.Equipment.position - end).sqrMagnitude >= 0.5f)
                            {
                                continue;
                            }
                        }

                        blocker = agent;
                        checkAgents = false;
                        break;
                    }
                }
            }

            // The setter discards this value when the agent has ignoreBlock set.
            currentAgent.Blocker = blocker;

            if ((null == currentAgent.Blocker) && checkAgents)
            {
                // Calculate blockage in each path
                float distance = 9f;

                // The value 9 is a budget in squared units that each segment's squared length uses
                // up; it is also the squared search radius for obstacles, which is 3 units.
                // Example: segments of 2 and 3 units use up 4 and then 9, so the scan stops after
                // the second segment.
                for (int i = 0; i < pathCorners.Count - 1; i++)
                {
                    Vector3 pathStart = pathCorners[i];
                    Vector3 pathEnd = pathCorners[i + 1];

                    Vector3 direction = pathEnd - pathStart;

                    // Only the first segment and segments longer than one unit are examined.
                    if (direction.sqrMagnitude > 1f || i == 0)
                    {
                        // Pad the path a little so even short corners can get evaluated (in the case of distanceFree being close to 0)
                        pathEnd = pathEnd + (direction.normalized * 1.0f);

                        NavigationAgent obstacle = GetObstacle(currentAgent, pathStart, pathEnd, distance);

                        if (null != obstacle)
                        {
                            Vector3 newPos = GetOffsetPoint(currentAgent, obstacle, pathStart, pathEnd);

                            // The offset point is kept only if it is more than about 0.32 units
                            // (squared 0.1) from both ends of the segment.
                            if ((newPos - pathStart).sqrMagnitude > 0.1f)
                            {
                                if ((newPos - pathEnd).sqrMagnitude > 0.1f)
                                {
                                    // An inner corner is moved to the offset point; on the last
                                    // segment the offset point is inserted before the destination,
                                    // so the destination itself is kept.
                                    if (i < pathCorners.Count - 2)
                                        pathCorners[i + 1] = newPos;
                                    else
                                        pathCorners.Insert(i + 1, newPos);
                                }
                            }
                        }
                    }

                    // This uses the corner as moved or inserted, so after an insertion the next
                    // iteration scans onward from the new point.
                    distance -= (pathCorners[i + 1] - pathCorners[i]).sqrMagnitude;

                    if (0f >= distance)
                    {
                        break;
                    }
                }
            }
            else if (null != blocker)
            {
                // Calculate where the blocker should go
                Vector3 agentPosition = currentAgent.CachedTransform.position;
                Vector3 blockerPosition = blocker.CachedTransform.position;

                // The blocker is sent to a NavMesh point one unit beyond itself, on the line from
                // the planning agent; if no point is found within 100 units, it is sent to the
                // planning agent's position.
                if (NavMesh.SamplePosition(blockerPosition + (blockerPosition - agentPosition).normalized, out navMeshHit, 100f, NavMesh.AllAreas))
                {
                    blocker.SetDestination(navMeshHit.position);
                }
                else
                {
                    blocker.SetDestination(agentPosition);
                }
            }
        }

        // This is reached when no other agent exists, when the destination is within the stopping
        // distance, or when a blocker was found.
        if (false == checkAgents)
        {
            currentAgent.Blocker = null;
        }

        // The returned list is the manager's reused buffer.
        return pathCorners;
    }

    private NavigationAgent GetObstacle(NavigationAgent currentAgent, Vector3 pathStart, Vector3 pathEnd, float maxDistance)
    {
        NavigationAgent closestAgent = null;
        // The best squared distance starts at maxDistance, so only agents within the square root
        // of maxDistance of pathStart qualify, and each new candidate must be nearer than the
        // previous best.
        float distance = maxDistance;

        Vector3 pathDirection = (pathEnd - pathStart).normalized;

        foreach (NavigationAgent otherAgent in agentList)
        {
            if (currentAgent == otherAgent)
            {
                continue;
            }

            if (currentAgent.IgnoredObstacles.Contains(otherAgent))
            {
                continue;
            }

            // Distance is measured from whichever of the agent's body or equipment is nearer to
            // pathStart.
            Vector3 anchorPosition = otherAgent.CachedTransform.position;
            float sqrMagnitude = (anchorPosition - pathStart).sqrMagnitude;

            if (null != otherAgent.Equipment)
            {
                Vector3 equipmentPosition = otherAgent.Equipment.position;
                float sqrEquipmentMagnitude = (equipmentPosition - pathStart).sqrMagnitude;

                if (sqrEquipmentMagnitude < sqrMagnitude)
                {
                    anchorPosition = equipmentPosition;
                    sqrMagnitude = sqrEquipmentMagnitude;
                }
            }

            // Is in path
            if ((sqrMagnitude < distance) && BetweenPoints(anchorPosition, pathStart, pathEnd))
            {
                // Is in range
                Vector3 lr = (pathStart + (pathDirection * Vector3.Dot((anchorPosition - pathStart), pathDirection))) - anchorPosition;
                // lr runs from the anchor to its projection on the segment's line, so its length
                // is the sideways gap; a gap under one unit counts as being in the way.
                float lrm = lr.magnitude;

                if (1f > lrm)
                {
                    closestAgent = otherAgent;
                    distance = sqrMagnitude;
                }
            }
        }

        return closestAgent;
    }

    private bool BetweenPoints(Vector3 point, Vector3 lineStart, Vector3 lineEnd)
    {
        // Uses squared lengths with the law of cosines, so the point passes when its foot on the
        // line falls between the two ends. Example: with ends at (0,0) and (2,0), the point (3,0)
        // gives 4, 9 and 1, and since 1 + 4 < 9 it fails. The point (1,5) gives 4, 26 and 26, and
        // passes the last check because 26 + 4 ≥ 26.
        float sqrLine = (lineEnd - lineStart).sqrMagnitude;
        float sqrStart = (point - lineStart).sqrMagnitude;
        float sqrEnd = (point - lineEnd).sqrMagnitude;

        if (sqrLine > sqrStart && sqrLine > sqrEnd)
        {
            return true;
        }

        if (sqrStart > sqrEnd)
        {
            return sqrEnd + sqrLine >= sqrStart;
        }

        return sqrStart + sqrLine >= sqrEnd;
    }

    private Vector3 GetOffsetPoint(NavigationAgent currentAgent, NavigationAgent obstacle, Vector3 pathStart, Vector3 pathEnd)
    {
        Vector3 direction = pathEnd - pathStart;
        // The segment direction is turned 90 degrees about the up axis and normalised; the two
        // candidates start one unit to either side of the obstacle.
        Vector3 right90 = rightAngle * direction;
        right90.Normalize();

        Vector3 potentialNewPath1 = obstacle.CachedTransform.position + right90;
        Vector3 potentialNewPath2 = obstacle.CachedTransform.position - right90;

        // With equipment, one candidate is moved to the equipment's offset on the same side; which
        // one is decided by comparing the two cross distances between the body and equipment
        // candidates.
        if (null != obstacle.Equipment)
        {
            Vector3 equipmentPosition = obstacle.Equipment.position;

            Vector3 potentialEquipmentPath1 = equipmentPosition + right90;
            Vector3 potentialEquipmentPath2 = equipmentPosition - right90;

            if ((potentialNewPath1 - potentialEquipmentPath2).sqrMagnitude > (potentialEquipmentPath1 - potentialNewPath2).sqrMagnitude)
            {
                potentialNewPath2 = potentialEquipmentPath2;
            }
            else
            {
                potentialNewPath1 = potentialEquipmentPath1;
            }
        }

        // Both candidates take the height of the segment start.
        potentialNewPath1.y = pathStart.y;
        potentialNewPath2.y = potentialNewPath1.y;

        // The default side is the candidate that needs the smaller turn away from the segment
        // direction.
        bool shiftedRight = Vector3.Angle(direction, potentialNewPath1 - pathStart) < Vector3.Angle(direction, potentialNewPath2 - pathStart);

        // Sample positions to desired locations
        NavMeshHit navMeshHit;

        // If this first sample fails, the candidates are used unsampled and the default side
        // stands.
        if (NavMesh.SamplePosition(potentialNewPath1, out navMeshHit, 100f, NavMesh.AllAreas))
        {
            float distance1 = navMeshHit.distance;
            potentialNewPath1 = navMeshHit.position;

            if (NavMesh.SamplePosition(potentialNewPath2, out navMeshHit, 100f, NavMesh.AllAreas))
            {
                float distance2 = navMeshHit.distance;
                potentialNewPath2 = navMeshHit.position;

                // The default can change only when both candidates reach the NavMesh. Then the
                // side the obstacle stored for this agent wins; failing that, the candidate that
                // moved less when sampled is chosen, provided the two differ by more than 0.01.
                if (obstacle.HasObstacle(currentAgent))
                {
                    shiftedRight = obstacle.ShiftedRight(currentAgent);
                }
                else if (Mathf.Abs(distance1 - distance2) > 0.01f)
                {
                    shiftedRight = distance1 < distance2;
                }
            }
        }

        // Stored so that when the obstacle later plans around this agent, it picks up this side
        // through HasObstacle and ShiftedRight.
        currentAgent.AddObstacle(obstacle, shiftedRight);

        if (shiftedRight)
        {
            return potentialNewPath1;
        }

        return potentialNewPath2;
    }
}
