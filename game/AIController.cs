using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A bot beside its Brain: it patrols the scene's waypoints, attacks a Player-tagged object once it
/// sees it, and patrols again when the Brain has no goal left. The goals move, turn and fire it
/// through the members below.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(GalraTix.Brain))]
public class AIController : MonoBehaviour
{
    public enum AiDifficulty
    {
        EASY,
        NORMAL,
        HARD
    }

    public AiDifficulty difficulty = AiDifficulty.NORMAL;
    public float speed = 3f;
    public float acceleration = 10f;
    /// <summary>
    /// Degrees a second.
    /// </summary>
    public float turnSpeed = 180f;

    private GalraTix.Brain m_brain;
    private GalraTix.AiWaypoint[] m_waypoints;
    private GalraTix.GoalMoveToPosition m_moveGoal;
    private bool m_lookAt;
    private Vector3 m_lookAtPoint;
    private float m_sightTimer;

    void Awake()
    {
        m_brain = GetComponent<GalraTix.Brain>();
    }

    void Start()
    {
        m_waypoints = FindObjectsOfType<GalraTix.AiWaypoint>();
        m_brain.SetGoal(new GoalPatrol(this));
    }

    void Update()
    {
        // The move goal removes itself on arrival.
        if (m_moveGoal != null && m_moveGoal.m_remove)
        {
            m_moveGoal = null;
            m_brain.OnEvent(new GalraTix.AIGenericEvent("OnTargetReached"));
        }

        // Looks for the player twice a second while not attacking.
        if (!m_brain.HasGoal(GalraTix.eGoalType.ATTACK))
        {
            m_sightTimer -= Time.deltaTime;
            if (m_sightTimer <= 0f)
            {
                m_sightTimer = 0.5f;
                GameObject target = GameObject.FindWithTag("Player");
                if (target != null && TestRayToObject(target))
                {
                    m_moveGoal = null;
                    m_brain.SetGoal(new GoalAttack(this, target));
                }
            }
        }

        if (!m_brain.HasGoals())
        {
            m_brain.SetGoal(new GoalPatrol(this));
        }

        if (m_lookAt)
        {
            Vector3 toPoint = m_lookAtPoint - transform.position;
            float yaw = transform.eulerAngles.y;
            float diff = GalraTix.UtilsMath.SmallestDiffBetweenAngles(yaw, Mathf.Atan2(toPoint.x, toPoint.z) * Mathf.Rad2Deg);
            float step = turnSpeed * Time.deltaTime;
            transform.eulerAngles = new Vector3(0f, yaw + GalraTix.UtilsMath.ClampValue(diff, -step, step), 0f);
        }
    }

    /// <summary>
    /// Walks to the point through a GoalMoveToPosition in the Brain; the Brain's goals get
    /// OnTargetReached on arrival.
    /// </summary>
    public void MoveTo(Vector3 point)
    {
        if (m_moveGoal != null)
        {
            m_moveGoal.MarkToRemove();
        }
        m_moveGoal = new GalraTix.GoalMoveToPosition(point, speed, acceleration, 0.5f, 1f);
        m_brain.AddGoal(m_moveGoal);
    }

    public bool IsMoving()
    {
        return m_moveGoal != null;
    }

    /// <summary>
    /// Stops where it is. The move goal is only marked, as this may run while the Brain walks its
    /// goals.
    /// </summary>
    public void Stay()
    {
        if (m_moveGoal != null)
        {
            m_moveGoal.MarkToRemove();
            m_moveGoal = null;
        }
        GetComponent<Rigidbody>().velocity = Vector3.zero;
    }

    public void SetLookAt(Vector3 point)
    {
        m_lookAt = true;
        m_lookAtPoint = point;
    }

    public void CancelLookAt()
    {
        m_lookAt = false;
    }

    /// <summary>
    /// Whether the bot faces the point, on the ground plane, within 5 degrees.
    /// </summary>
    public bool IsLookingAtPoint(Vector3 point)
    {
        Vector3 forward = transform.forward;
        Vector3 toPoint = point - transform.position;
        forward.y = 0f;
        toPoint.y = 0f;
        return Mathf.Abs(GalraTix.UtilsMath.AngleDiff(forward, toPoint, Vector3.up)) < 5f;
    }

    /// <summary>
    /// Whether a ray from the bot reaches that object before anything else.
    /// </summary>
    public bool TestRayToObject(GameObject obj)
    {
        RaycastHit hit;
        return Physics.Raycast(transform.position, obj.transform.position - transform.position, out hit) && hit.transform.root == obj.transform.root;
    }

    /// <summary>
    /// Shoots a damaging Bullet the way the bot faces, with the bot as its shooter.
    /// </summary>
    public void Fire()
    {
        GameObject bulletObject = new GameObject("Bullet");
        bulletObject.transform.position = transform.position;
        bulletObject.transform.rotation = transform.rotation;
        Bullet bullet = bulletObject.AddComponent<Bullet>();
        bullet.shooterName = transform.root.name;
        bullet.doDamage = true;
    }

    public GalraTix.AiWaypoint[] GetWaypoints()
    {
        return m_waypoints;
    }

    /// <summary>
    /// A random waypoint at least minDistance away, or any waypoint when none is that far.
    /// </summary>
    public GalraTix.AiWaypoint GetRandomWaypoint(float minDistance)
    {
        List<GalraTix.AiWaypoint> farWaypoints = new List<GalraTix.AiWaypoint>();
        foreach (GalraTix.AiWaypoint waypoint in m_waypoints)
        {
            if (Vector3.Distance(waypoint.transform.position, transform.position) >= minDistance)
            {
                farWaypoints.Add(waypoint);
            }
        }
        if (farWaypoints.Count == 0)
        {
            farWaypoints.AddRange(m_waypoints);
        }
        return farWaypoints.Count > 0 ? farWaypoints[Random.Range(0, farWaypoints.Count)] : null;
    }

    public GalraTix.AiWaypoint GetClosestWaypointToPos(Vector3 position)
    {
        GalraTix.AiWaypoint closest = null;
        float closestDistance = float.MaxValue;
        foreach (GalraTix.AiWaypoint waypoint in m_waypoints)
        {
            float distance = Vector3.Distance(waypoint.transform.position, position);
            if (distance < closestDistance)
            {
                closest = waypoint;
                closestDistance = distance;
            }
        }
        return closest;
    }
}
