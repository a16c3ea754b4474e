/*
 * Steers a Rigidbody on the brain's object toward a fixed point on the horizontal plane. Each
 * Update adds acceleration toward the target to the velocity, caps horizontal speed, and lowers
 * that cap inside the stopping distance. Once within the arrive distance, it marks itself for
 * removal so its owner exits and drops it.
 */
using UnityEngine;

namespace GalraTix {
    public class GoalMoveToPosition : Goal
    {
        private Vector3 m_position;
        private float m_speed;
        private float m_acceleration;        
        private float m_arriveDist;
        private float m_stoppingDist;
        private bool m_canFly;
        private float m_inAirAcceleration;

        public GoalMoveToPosition(Vector3 position, 
                                  float speed,
                                  float acceleration,                                 
                                  float arriveDist = 0.1f, float stoppingDist = 0f,
                                  bool canFly = false, float inAirAcceleration = 1f)
        {
            m_position = position;
            m_speed = speed;
            m_acceleration = acceleration;            
            m_arriveDist = arriveDist;
            m_stoppingDist = stoppingDist;
            m_canFly = canFly;
            m_inAirAcceleration = inAirAcceleration;
            m_type = eGoalType.MOVE_TO_POSITION;
        }
        
        public override void OnEnter(Brain brain)
        {
            base.OnEnter(brain);                   
        }

        public override void Update()
        {
            base.Update();
            Vector3 toVector = m_position - m_gameObject.transform.position;
            toVector.y = 0f;

            float dist = toVector.magnitude;
            // The owner removes the goal at the start of its next pass, so no force is applied
            // after arrival.
            if (dist < m_arriveDist)
            {
                MarkToRemove();
                return;
            }
            bool is_grounded = true;
            if (m_canFly || is_grounded)
            {
                float speed = m_speed;
                float acceleration = is_grounded ? m_acceleration : m_inAirAcceleration;
                // With the default stopping distance of 0 this branch never runs, so there is no
                // division by zero. Otherwise the cap scales linearly: a stopping distance of 2
                // and a distance of 0.5 give a factor of 0.25.
                if (dist < m_stoppingDist)
                {
                    float speedDampFactor = dist / m_stoppingDist;
                    speed *= speedDampFactor;
                }

                Vector3 normal = toVector.normalized;
                // Requires a Rigidbody on the brain's object. The added force and the cap are
                // horizontal, so falling and jumping keep their vertical speed.
                m_gameObject.GetComponent<Rigidbody>().velocity += normal * acceleration * Time.deltaTime;                
                Vector3 flatVelocity = m_gameObject.GetComponent<Rigidbody>().velocity;
                flatVelocity.y = 0f;
                // Below the cap, velocity is left untouched. Above it, the horizontal part is set
                // to length speed in its current direction, which may still point away from the
                // target.
                if (flatVelocity.sqrMagnitude > speed * speed)
                {
                    m_gameObject.GetComponent<Rigidbody>().velocity = flatVelocity.normalized * speed + Vector3.up * m_gameObject.GetComponent<Rigidbody>().velocity.y;
                }
            }
        }

        public override void OnExit()
        {
            base.OnExit();
        }
        
    }
}
