/*
 * Drives an AI controller to attack a target. Each Update it aims at a point half a unit below the
 * target, rechecks line of sight every half second, and fires after a delay that depends on
 * difficulty. When the target is far away it walks toward the waypoint nearest the target. The
 * goal marks itself for removal when the target is gone, or when the target stays out of sight
 * until m_notInRangeTimer runs out.
 */
using UnityEngine;

public class GoalAttack : GalraTix.Goal
{
    private AIController m_AIController;
    private GameObject m_target;
    private float m_attackTimer;
    /// <summary>
    /// Offset added to the target position to get the aim point.
    /// </summary>
    private Vector3 m_height = new Vector3(0, -0.5f, 0);
    private float m_fireDelay;
    private float m_notInRangeTimer = 10;
    private float m_getCloseTime = 5;
    private bool m_testRayToObject;
    private float m_testRayToObjectTimer;

    public GoalAttack(AIController controller, GameObject target)
    {
        m_AIController = controller;
        m_target = target;
        m_type = GalraTix.eGoalType.ATTACK;
    }

    public override void OnEnter(GalraTix.Brain brain)
    {
        base.OnEnter(brain);
        m_AIController.Stay();
        m_notInRangeTimer = Random.Range(10f, 14f);
        m_attackTimer = 0;
        m_getCloseTime = Random.Range(10f, 20f);

        // The first shot waits longer on easier settings, for example 1–5 s on EASY against 0.5–2
        // s on HARD.
        switch (m_AIController.difficulty)
        {
            case AIController.AiDifficulty.EASY:
                m_fireDelay = Random.Range(1f, 5f);
                break;
            case AIController.AiDifficulty.NORMAL:
                m_fireDelay = Random.Range(0.75f, 4);
                break;
            case AIController.AiDifficulty.HARD:
                m_fireDelay = Random.Range(0.5f, 2);
                break;
        }
    }

    public override void Update()
    {
        base.Update();
         
        if (m_target == null)
        {
            MarkToRemove();
            return;
        }

        m_attackTimer += Time.deltaTime;

        float distance = (m_target.transform.position - m_gameObject.transform.position).magnitude;
        // The AI only repositions when it is more than 10 units away and not already moving. This
        // happens once attack time passes m_getCloseTime, or once the target has been unseen long
        // enough for the countdown to drop below 5.
        if (distance > 10 && !m_AIController.IsMoving())
        {
            if (m_attackTimer > m_getCloseTime || m_notInRangeTimer < 5)
            {
                // Pushes the next chance to move 10–15 s later, so at attack time 12 the next move
                // comes at 22–27.
                m_getCloseTime = m_attackTimer + Random.Range(10f, 15f);
                var waypoint = m_AIController.GetClosestWaypointToPos(m_target.transform.position);
                m_AIController.MoveTo(waypoint.transform.position);
            }
        }

        m_AIController.SetLookAt(m_target.transform.position + m_height);

        // The raycast runs only every 0.5 s, and its cached result is used in the frames between
        // tests.
        if (m_testRayToObjectTimer > 0)
        {
            m_testRayToObjectTimer -= Time.deltaTime;
        }
        else
        {
            m_testRayToObjectTimer = 0.5f;
            m_testRayToObject = m_AIController.TestRayToObject(m_target);
        }

        // While the target is not visible, the AI neither fires nor resets the countdown, and the
        // goal ends once the countdown reaches zero.
        if (!m_testRayToObject)
        {
            if (m_notInRangeTimer > 0)
            {
                m_notInRangeTimer -= Time.deltaTime;
            }
            else
            {
                MarkToRemove();
            }
            return;
        }

        if(m_AIController.IsLookingAtPoint(m_target.transform.position + m_height))
        {
            if (m_fireDelay > 0)
            {
                m_fireDelay -= Time.deltaTime;
            }
            else
            {
                m_AIController.Fire();
                // After the first delay, further shots follow 0.01–0.1 s apart for as long as the
                // AI stays on target.
                m_fireDelay = Random.Range(0.01f, 0.1f);
            }
        }

        // This line is reached only with line of sight, so seeing the target restarts the
        // out-of-sight countdown.
        m_notInRangeTimer = Random.Range(10f, 14f);
    }

    public override void OnExit()
    {
        base.OnExit();
        m_AIController.CancelLookAt();
        m_AIController.Stay();
    }

    public override void OnEvent(GalraTix.AIGenericEvent ev)
    {
        if (ev.eventName == "OnTargetReached")
        {
            m_AIController.Stay();
        }
    }
}
