/*
 * Moves a brain's object along a graph of AiWaypoint nodes. Each waypoint becomes a
 * GoalMoveToPosition sub-goal that does the steering, while this goal checks horizontal arrival
 * itself. On arrival it can trigger a jump, waits the waypoint's WaitTimer, then picks a random
 * next waypoint. When a waypoint has no next one, the goal marks itself for removal.
 */
using UnityEngine;

namespace GalraTix {
    public class GoalMoveOnPath : Goal
    {
        private AiWaypoint m_startWaypoint;
        private float m_speed;
        private float m_acceleration;    
        private float m_arriveDist;
        private float m_stoppingDist;

        private AiWaypoint m_waypoint;
        private float m_waitTimer;

        public GoalMoveOnPath(GameObject startWaypoint,
                              float speed,
                              float acceleration,                              
                              float arriveDist = 0.1f, float stoppingDist = 0)
        {            
            // The start object must carry an AiWaypoint; it is looked up once here and first used
            // in OnEnter.
            m_startWaypoint = startWaypoint.GetComponent<AiWaypoint>();
            m_speed = speed;
            m_acceleration = acceleration;
            m_arriveDist = arriveDist;
            m_stoppingDist = stoppingDist;
            m_type = eGoalType.MOVE_ON_PATH;
        }

        public override void OnEnter(Brain brain)
        {
            base.OnEnter(brain);
            SetWaypoint(m_startWaypoint);
        }

        public override void Update()
        {
            base.Update();

            if (m_waitTimer > 0f)
            {
                m_waitTimer -= Time.deltaTime;
                if (m_waitTimer <= 0f)
                {                    
                    AiWaypoint nextWaypoint = m_waypoint.GetRandomNext();
                    if (nextWaypoint == null)
                    {
                        MarkToRemove();
                        return;
                    }
                    SetWaypoint(nextWaypoint);                    
                }
            }
            else
            {
                // Arrival is checked only while not waiting, and the y component is dropped so
                // height difference does not count.
                Vector3 toVector = m_waypoint.transform.position - m_gameObject.transform.position;
                toVector.y = 0f;

                float dist = toVector.magnitude;
                if (dist < m_arriveDist)
                {
                    m_waitTimer = m_waypoint.WaitTimer;

                    if (m_waypoint.Jump)
                    {
                        // Calls any Jump method on the components of the moving object.
                        m_gameObject.SendMessage("Jump");
                    }                    

                    if (m_waitTimer <= 0f)
                    {
                        AiWaypoint nextWaypoint = m_waypoint.GetRandomNext();                        
                        if (nextWaypoint == null)
                        {
                            MarkToRemove();
                            return;
                        }
                        SetWaypoint(nextWaypoint);
                    } else {
                        // Drops the move sub-goal so no steering happens during the wait; with
                        // WaitTimer 2, the object goes unsteered for about two seconds before the
                        // next waypoint is set.
                        ClearSubGoals();
                    }
                }
            }
        }

        public override void OnExit()
        {
            base.OnExit();
        }
        
        void SetWaypoint(AiWaypoint waypoint)
        {
            m_waypoint = waypoint;
            // An arrive distance of 0 means the sub-goal never marks itself done, since a distance
            // is never below 0; this goal decides arrival and replaces the sub-goal.
            SetSubGoalAndActivate(new GoalMoveToPosition(m_waypoint.transform.position, m_speed, m_acceleration, 0f, m_stoppingDist));
        }
        
    }
}
