/*
 * Moves and turns a transform along a route of corner points on each physics step;
 * NavigationAgentManager supplies the routes. SetDestination marks the agent as waiting, and the
 * manager later plans a route and passes it in through SetPath, which clears that flag.
 * FixedUpdate calls CalculateRemainingMovement to pick the next corner, the remaining distance and
 * a wanted heading, then rotates and accelerates toward them. Near the end of the route the
 * heading blends toward an optional look target, or turns sideways to it when equipment is set.
 * The manager reads and writes the obstacle, ignored-obstacle and blocker state here while it
 * plans.
 */
using System.Collections.Generic;
using UnityEngine;

public class NavigationAgent : MonoBehaviour
{
    public float speed = 1.5f;

    [SerializeField] private float angularSpeed = 720f;

    [SerializeField] private float acceleration = 8f;

    private const float faceTargetRange = 2f;

    public float stoppingDistance = 0f;

    public bool ignoreBlock = false;

    /// <summary>
    /// Null means no destination; Destination then reports the current position instead.
    /// </summary>
    private Vector3? destination = null;

    /// <summary>
    /// Index 0 is the last corner reached, or the route start when the route is new, and index 1 is
    /// the corner being approached; a single remaining point is approached itself.
    /// </summary>
    private List<Vector3> path = new List<Vector3>();

    private Vector3 targetPosition = Vector3.zero;

    private Vector3 targetDirection = Vector3.zero;

    private Transform lookTarget = null;

    private Transform equipment = null;

    /// <summary>
    /// Route length still to travel minus stoppingDistance, floored at zero and recomputed each
    /// step.
    /// </summary>
    private float remainingDistance = 0f;

    private float remainingRotation = 0f;

    private float currentLinearSpeed = 0f;

    private float currentAngularSpeed = 0f;

    /// <summary>
    /// Stays true from SetDestination until the next SetPath, so Moving reports true before any
    /// route arrives.
    /// </summary>
    private bool waitingForPath = false;

    /// <summary>
    /// Headings turned 90 degrees either side of the look direction; they are used when equipment
    /// is set so the agent ends up side-on to the look target.
    /// </summary>
    private Vector3 targetDirectionLeft;

    private Vector3 targetDirectionRight;

    /// <summary>
    /// Holds the side chosen for going around each obstacle during the current planning pass; the
    /// first value stored for an obstacle is kept.
    /// </summary>
    private Dictionary<NavigationAgent, bool> obstacleOffsets = new Dictionary<NavigationAgent, bool>();

    private List<NavigationAgent> ignoredObstacles = new List<NavigationAgent>();

    private NavigationAgent blocker;

    public bool HasDestination
    {
        get
        {
            return destination.HasValue;
        }
    }

    public Vector3 Destination
    {
        get
        {
            if (false == destination.HasValue)
            {
                return transform.position;
            }

            return destination.Value;
        }
    }

    public Transform Equipment
    {
        get
        {
            return equipment;
        }
    }

    public float StoppingDistance
    {
        get
        {
            return stoppingDistance;
        }
    }

    public float SquareStoppingDistance
    {
        get
        {
            return stoppingDistance * stoppingDistance;
        }
    }

    public float RemainingDistance
    {
        get
        {
            return remainingDistance;
        }
    }

    public float RemainingRotation
    {
        get
        {
            return remainingRotation;
        }
    }

    public NavigationAgent Blocker
    {
        get
        {
            return blocker;
        }
        set
        {
            // With ignoreBlock set, any assigned blocker is dropped, so a blocker can never halt
            // this agent.
            blocker = ignoreBlock ? null : value;
        }
    }

    public List<NavigationAgent> IgnoredObstacles
    {
        get
        {
            return ignoredObstacles;
        }
    }

    public bool Moving
    {
        get
        {
            if (false == enabled)
            {
                return false;
            }

            if (waitingForPath)
            {
                return true;
            }

            // The 0.1 thresholds keep tiny leftover turns and distances from counting as movement.
            if (0.1f < remainingRotation)
            {
                return true;
            }

            if (0.1f < remainingDistance)
            {
                return true;
            }

            return false;
        }
    }

    private Transform cachedTransform;

    public Transform CachedTransform
    {
        get
        {
            return cachedTransform;
        }
    }

    private void Awake()
    {
        cachedTransform = transform;
    }

    private void OnEnable()
    {
        // Only enabled agents are in the manager's list, so disabling an agent stops its
        // replanning.
        NavigationAgentManager.RegisterAgent(this);
    }

    private void OnDisable()
    {
        NavigationAgentManager.UnregisterAgent(this);
    }

    private void OnDestroy()
    {
        // A second unregister after OnDisable does nothing, because UnregisterAgent checks
        // membership first.
        NavigationAgentManager.UnregisterAgent(this);
    }

    private void FixedUpdate()
    {
        CalculateRemainingMovement();

        // This is the angle from the current forward to the wanted heading about the up axis, as
        // returned by MathUtil.AngleSigned; its absolute value is the rotation still to do.
        float angle = MathUtil.AngleSigned(cachedTransform.forward, targetDirection, Vector3.up);
        remainingRotation = Mathf.Abs(angle);

        if (0.1f < remainingRotation)
        {
            // Without a route, the agent turns in place at up to 360 degrees per second.
            if (0 == path.Count)
            {
                angle = Mathf.MoveTowardsAngle(0f, angle, 360f * Time.fixedDeltaTime);
            }
            else
            {
                // While travelling, the turn is smoothed over about 0.25 seconds and capped at
                // angularSpeed; currentAngularSpeed carries the damping velocity between steps.
                float angle2 = Mathf.SmoothDampAngle(0f, angle, ref currentAngularSpeed, 0.25f, angularSpeed, Time.fixedDeltaTime);

                if (null != lookTarget)
                {
                    // Near the end of the route, the turn is pulled toward the full angle at a
                    // rate that grows as the agent closes in. Mathf.Lerp clamps its factor, so 1.5
                    // units left allows 180 degrees per second, 1 unit or less allows 360, and 2
                    // or more allows zero, which leaves the smoothed turn unchanged.
                    angle = Mathf.MoveTowardsAngle(angle2, angle, Mathf.Lerp(0f, 360f, faceTargetRange - remainingDistance) * Time.fixedDeltaTime);
                }
                else
                {
                    angle = angle2;
                }
            }

            cachedTransform.Rotate(angle * Vector3.up);
        }

        // Current speed is part of the check so the agent keeps decelerating after the remaining
        // distance reaches zero.
        if (0f < remainingDistance || 0f < currentLinearSpeed)
        {
            // Speed eases out over the last 1/acceleration units. With acceleration 8 and speed
            // 1.5, 0.0625 units left gives a target of 0.5 × 1.5 = 0.75. A blocker forces the
            // target to zero.
            float targetSpeed = null != blocker ? 0f : Mathf.Min(1f, remainingDistance * acceleration) * speed;
            // Speed changes by at most acceleration units per second, per second.
            currentLinearSpeed = Mathf.MoveTowards(currentLinearSpeed, targetSpeed, acceleration * Time.fixedDeltaTime);
            // The agent moves straight toward the current corner; when that corner equals its
            // position, the normalized vector is zero and the agent does not move.
            transform.position += (targetPosition - transform.position).normalized * currentLinearSpeed * Time.fixedDeltaTime;
        }
    }

    private void CalculateRemainingMovement()
    {
        // These defaults keep the agent in place and facing forward when there is no route.
        targetPosition = cachedTransform.position;
        targetDirection = cachedTransform.forward;

        if (0 < path.Count)
        {
            // When only one point is left, that point is the target.
            targetPosition = 1 < path.Count ? path[1] : path[0];

            Vector3 agentPosition = cachedTransform.position;
            // Height is flattened to the target's so that slopes neither tilt the heading nor add
            // to the distance to the next corner.
            agentPosition.y = targetPosition.y;
            targetDirection = targetPosition - agentPosition;

            float distanceToPoint = targetDirection.magnitude;
            remainingDistance = distanceToPoint;

            // Adds the segments beyond the current target. Example: 2 units to path[1], then 3
            // units from path[1] to path[2], with stoppingDistance 1, gives 2 + 3 − 1 = 4.
            for (int i = 1; i < path.Count - 1; i++)
            {
                remainingDistance += (path[i + 1] - path[i]).magnitude;
            }

            remainingDistance -= stoppingDistance;

            if (0f >= remainingDistance)
            {
                remainingDistance = 0;
            }

            // Coming within 0.05 of the target drops the oldest point, so the reached corner
            // becomes index 0 and the next corner becomes the target on the following step.
            if (distanceToPoint < 0.05f)
            {
                path.RemoveAt(0);
            }
        }
        else
        {
            remainingDistance = 0f;
        }

        // Within faceTargetRange of the end, the heading blends toward the look target.
        // Vector3.Lerp clamps its factor, so the agent fully faces the target at 1 unit left and
        // the heading is unchanged at 2 or more.
        if (null != lookTarget && faceTargetRange > remainingDistance)
        {
            Vector3 direction = lookTarget.position - cachedTransform.position;

            if (null != equipment)
            {
                // With no destination, the side headings are recomputed from the current position
                // on each step; with a destination, UpdateTargetDirections computed them from the
                // destination.
                if (false == destination.HasValue)
                {
                    Vector3 lookTargetDirection = lookTarget.position - cachedTransform.position;
                    targetDirectionLeft = NavigationAgentManager.leftAngle * lookTargetDirection;
                    targetDirectionRight = NavigationAgentManager.rightAngle * lookTargetDirection;
                }

                // The sign of the equipment's angle from the look direction decides which sideways
                // heading is used.
                float angle = MathUtil.AngleSigned(direction, equipment.position - cachedTransform.position, Vector3.up);
                direction = 0f < angle ? targetDirectionRight : targetDirectionLeft;
            }

            targetDirection = Vector3.Lerp(targetDirection, direction, faceTargetRange - remainingDistance);
        }
    }

    public void SetDestination(Vector3 newDestination)
    {
        destination = newDestination;
        // No route is computed here; the manager fills it in on a later frame through SetPath.
        waitingForPath = true;

        UpdateTargetDirections();
    }

    public void ClearDestination()
    {
        destination = null;
        // Passing null empties the route, sets the remaining distance to zero and ends any wait
        // for a path.
        SetPath(null);
    }

    public void SetLookTarget(Transform target)
    {
        lookTarget = target;
        UpdateTargetDirections();
    }

    /// <summary>
    /// This needs a destination, a look target and equipment; otherwise the previous side headings
    /// stay as they were.
    /// </summary>
    private void UpdateTargetDirections()
    {
        if (destination.HasValue && (null != lookTarget) && (null != equipment))
        {
            Vector3 direction = lookTarget.position - destination.Value;
            targetDirectionLeft = NavigationAgentManager.leftAngle * direction;
            targetDirectionRight = NavigationAgentManager.rightAngle * direction;
        }
    }

    public void ClearLookTarget()
    {
        lookTarget = null;
    }

    public void SetEquipment(Transform equipment)
    {
        this.equipment = equipment;
        UpdateTargetDirections();
    }

    public void SetPath(IEnumerable<Vector3> newPath)
    {
        // Replaces the whole route and refreshes the derived values at once, so Moving and
        // RemainingDistance are current before the next physics step.
        path.Clear();

        if (null != newPath)
        {
            path.AddRange(newPath);
        }

        CalculateRemainingMovement();
        waitingForPath = false;
    }

    public void Warp(Vector3 position)
    {
        // Clears the route and look target first, so the next physics step does not pull the agent
        // back toward an old path.
        ClearDestination();
        ClearLookTarget();

        cachedTransform.position = position;
    }

    public void AddObstacle(NavigationAgent obstacle, bool shiftedRight)
    {
        // Keeps the first side stored for an obstacle; later calls for the same obstacle have no
        // effect until ClearObstacles runs.
        if (false == obstacleOffsets.ContainsKey(obstacle))
        {
            obstacleOffsets.Add(obstacle, shiftedRight);
        }
    }

    public void ClearObstacles()
    {
        obstacleOffsets.Clear();
    }

    public bool HasObstacle(NavigationAgent obstacle)
    {
        return obstacleOffsets.ContainsKey(obstacle);
    }

    public bool ShiftedRight(NavigationAgent obstacle)
    {
        // An obstacle with nothing stored defaults to shifting right.
        if (obstacleOffsets.ContainsKey(obstacle))
        {
            return obstacleOffsets[obstacle];
        }

        return true;
    }

    public void AddIgnoredObstacle(NavigationAgent obstacle)
    {
        // Duplicates are skipped, so a single RemoveIgnoredObstacle call removes the agent
        // completely.
        if (false == ignoredObstacles.Contains(obstacle))
        {
            ignoredObstacles.Add(obstacle);
        }
    }

    public void RemoveIgnoredObstacle(NavigationAgent obstacle)
    {
        ignoredObstacles.Remove(obstacle);
    }

    public void ClearIgnoredObstacle()
    {
        ignoredObstacles.Clear();
    }
}
