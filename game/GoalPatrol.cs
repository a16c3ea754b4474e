/*
 * Makes an AI controller wander between random waypoints. It moves to one, and when
 * OnTargetReached arrives it stands for 1 to 30 seconds, glancing at other waypoints, then picks a
 * new destination. A positive m_waitTimer marks the waiting phase: OnEvent starts it and Update
 * ends it.
 */
using UnityEngine;

public class GoalPatrol : GalraTix.Goal
{
    private AIController m_AIController;
    private GalraTix.AiWaypoint [] m_arrWaypoints;
    private GalraTix.AiWaypoint m_currentWaypoint;
    private float m_waitTimer = 0;
    private float m_lookAtTimer;
    private GalraTix.AiWaypoint m_lookAtWaypoint;

    public GoalPatrol(AIController controller)
    {
        m_AIController = controller;
        m_arrWaypoints = controller.GetWaypoints();
        m_type = GalraTix.eGoalType.PATROL;
    }

    public override void OnEnter(GalraTix.Brain brain)
    {
        base.OnEnter(brain);
        m_AIController.CancelLookAt();
        m_currentWaypoint = m_AIController.GetRandomWaypoint(10.0f);
        m_AIController.MoveTo(m_currentWaypoint.transform.position);
        m_waitTimer = 0;
        m_lookAtTimer = 0;
        m_lookAtWaypoint = null;
    }

    public override void Update()
    {
        base.Update();
        // Update only acts while waiting, because the walk itself finishes through
        // OnTargetReached.
        if (m_waitTimer > 0)
        {
            m_waitTimer -= Time.deltaTime;

            if(m_lookAtWaypoint != null)
            {
                m_AIController.SetLookAt(m_lookAtWaypoint.transform.position);
            }

            // The glance target changes every 2–6 s, but only while more than 5 s of waiting
            // remain, so the last five seconds keep the same look point.
            if (m_lookAtTimer > 0 && m_waitTimer > 5)
            {
                m_lookAtTimer -= Time.deltaTime;
                if(m_lookAtTimer <= 0)
                {
                    m_lookAtTimer = Random.Range(2f, 6f);
                    m_lookAtWaypoint = m_AIController.GetRandomWaypoint(20.0f);
                }
            }

            // The wait ran out this frame, so the AI stops looking and heads to a new waypoint.
            if (m_waitTimer <= 0)
            {
                m_AIController.CancelLookAt();
                m_currentWaypoint = m_AIController.GetRandomWaypoint(10.0f);
                m_AIController.MoveTo(m_currentWaypoint.transform.position);
            }
        }
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    public override void OnEvent(GalraTix.AIGenericEvent ev)
    {
        if(ev.eventName == "OnTargetReached")
        {
            m_AIController.Stay();
            m_waitTimer = Random.Range(1.0f, 30.0f);
            m_lookAtTimer = Random.Range(2f, 6f);
            m_lookAtWaypoint = m_AIController.GetRandomWaypoint(20.0f);
        }
        else if(ev.eventName == "OnFireRemote")
        {
            var v = ev.dataVector;
            // A remote shot only draws attention while the AI is waiting and glancing at a
            // waypoint. Clearing m_lookAtWaypoint stops Update from turning the AI back toward
            // that waypoint on the next frame.
            if(m_waitTimer > 0 && m_lookAtWaypoint != null)
            {
                m_lookAtWaypoint = null;
                m_lookAtTimer = Random.Range(2f, 6f);
                m_AIController.SetLookAt(v);
            }

        }
    }



}
