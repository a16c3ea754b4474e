/*
 * Runs a list of goals for one game object, and each goal can own sub-goals that run the same way.
 * Every frame Brain.Update walks its list. Goals flagged for removal get OnExit and are dropped,
 * enabled goals not yet entered get OnEnter and are marked active, and active goals get Update.
 * Goal.Update repeats this loop for its sub-goals and passes along the Brain it was entered with,
 * so a goal must be entered before its sub-goals can be. Events travel down the same tree and
 * reach only enabled, active goals.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GalraTix {
    [AddComponentMenu("GalraTix/Ai/Brain")]
    public class Brain : MonoBehaviour {

        /// <summary>
        /// Goals are kept in insertion order, which is the order the update loop visits them;
        /// lookups by type return the first match.
        /// </summary>
        private List<Goal> m_goals = new List<Goal>();

        void Awake() {        
        }

    	// Use this for initialization
    	void Start() {        
        }

        // Update is called once per frame
        void Update() {
            // A goal added with AddGoal is entered on the first pass that sees it and gets its
            // first Update one frame later.
            for (int goalIndex = 0; goalIndex < m_goals.Count; goalIndex++)
            {
                if (m_goals[goalIndex].m_remove)
                {
                    m_goals[goalIndex].OnExit();
                    m_goals.RemoveAt(goalIndex);
                    // Steps back after RemoveAt so the goal that shifted into this slot is not
                    // skipped; for example, removing index 1 of three goals moves the old index 2
                    // to 1, and the next iteration visits it.
                    goalIndex--;
                }
                else
                {
                    // Disabled goals stay in the list but are neither entered nor updated; they
                    // are still removed if marked.
                    if (m_goals[goalIndex].m_enabled)
                    {
                        if (m_goals[goalIndex].m_active == false)
                        {
                            m_goals[goalIndex].OnEnter(this);
                            m_goals[goalIndex].Active(true);
                        }
                        else
                        {
                            m_goals[goalIndex].Update();
                        }
                    }
                }
            }
        }

        void OnDestroy(){            

        }

        /// <summary>
        /// Every existing goal gets OnExit before the list is replaced; the new goal is entered on
        /// the next Update.
        /// </summary>
        public void SetGoal(Goal goal)
        {
            ClearGoals();
            AddGoal(goal);
        }

        public void SetGoalAndActivate(Goal goal)
        {
            ClearGoals();
            AddGoalAndActivate(goal);
        }

        public void AddGoal(Goal goal)
        {            
            m_goals.Add(goal);
        }

        /// <summary>
        /// Enters the goal at once, so the next Update pass calls its Update instead of entering it
        /// again. The enabled flag is not checked.
        /// </summary>
        public void AddGoalAndActivate(Goal goal)
        {
            m_goals.Add(goal);
            goal.OnEnter(this);
            goal.Active(true);
        }
        /// <summary>
        /// Calls OnExit whether or not the goal is in the list; List.Remove drops only the first
        /// occurrence.
        /// </summary>
        public void RemoveGoal(Goal goal)
        {
            goal.OnExit();
            m_goals.Remove(goal);
        }

        /// <summary>
        /// Calls OnExit on every goal, entered or not, which also clears each goal's sub-goals,
        /// then empties the list.
        /// </summary>
        public void ClearGoals()
        {
            for (int goalIndex = 0; goalIndex < m_goals.Count; goalIndex++)
            {
                m_goals[goalIndex].OnExit();
            }
            m_goals.Clear();
        }

        public bool HasGoal(Goal goal)
        {
            return m_goals.Contains(goal);
        }

        /// <summary>
        /// Stops at the first goal of that type, whatever its enabled, active or remove flags are.
        /// </summary>
        public bool HasGoal(eGoalType goalType)
        {
            bool has = false;
            for (int goalIndex = 0; goalIndex < m_goals.Count; goalIndex++)
            {
                if (m_goals[goalIndex].m_type == goalType)
                {
                    has = true;
                    break;
                }
            }
            return has;
        }

        /// <summary>
        /// True when a goal of that type is enabled and has been entered.
        /// </summary>
        public bool IsGoalActive(eGoalType goalType)
        {
            for (int goalIndex = 0; goalIndex < m_goals.Count; goalIndex++)
            {
                if (m_goals[goalIndex].m_type == goalType && m_goals[goalIndex].m_enabled && m_goals[goalIndex].m_active)
                {
                    return true;
                }                
            }
            return false;
        }

        /// <summary>
        /// Returns the first goal of the type in list order, or null when none match; a goal
        /// already marked for removal can still be returned until the next Update drops it.
        /// </summary>
        public Goal GetGoalByType(eGoalType goalType)
        {
            for (int goalIndex = 0; goalIndex < m_goals.Count; goalIndex++)
            {
                if (m_goals[goalIndex].m_type == goalType)
                {
                    return m_goals[goalIndex];
                }
            }
            return null;
        }

        public bool HasGoals()
        {
            return m_goals.Count > 0;
        }

        /// <summary>
        /// Goals that are disabled or not yet entered miss the event; each goal that receives it
        /// forwards it to its own enabled, active sub-goals.
        /// </summary>
        protected void SendEventToGoals(AIGenericEvent ev)
        {
            for (int goalIndex = 0; goalIndex < m_goals.Count; goalIndex++)
            {
                if (m_goals[goalIndex].m_enabled && m_goals[goalIndex].m_active)
                {
                    m_goals[goalIndex].OnEvent(ev);
                }
            }
        }               

        public virtual void OnEvent(AIGenericEvent ev)
        {
            SendEventToGoals(ev);
        }
        
    }


    /// <summary>
    /// Base unit of behaviour, run by a Brain or by a parent Goal. m_active is set once OnEnter has
    /// run, m_enabled decides whether the owner enters and updates it, and m_remove asks the owner
    /// to call OnExit and drop it on its next loop pass.
    /// </summary>
    public class Goal
    {
        public bool m_active;
        public bool m_enabled = true;
        public bool m_remove;
        public eGoalType m_type;
        protected Brain m_brain;
        protected GameObject m_gameObject;
        protected List<Goal> m_subGoals = new List<Goal>();

        /// <summary>
        /// Stores the brain and its game object for Update and for sub-goals; m_gameObject is null
        /// until this runs, so overrides call it first.
        /// </summary>
        public virtual void OnEnter(Brain brain)
        {
            m_brain = brain;
            m_gameObject = brain.gameObject;
        }

        /// <summary>
        /// Same loop as Brain.Update, applied to sub-goals; overrides call it before their own
        /// logic, so sub-goals act first each frame.
        /// </summary>
        public virtual void Update() {
            for (int goalIndex = 0; goalIndex < m_subGoals.Count; goalIndex++)
            {
                if (m_subGoals[goalIndex].m_remove)
                {
                    m_subGoals[goalIndex].OnExit();
                    m_subGoals.RemoveAt(goalIndex);
                    goalIndex--;
                }
                else
                {
                    if (m_subGoals[goalIndex].m_enabled)
                    {
                        if (m_subGoals[goalIndex].m_active == false)
                        {
                            m_subGoals[goalIndex].OnEnter(m_brain);
                            m_subGoals[goalIndex].Active(true);
                        }
                        else
                        {
                            m_subGoals[goalIndex].Update();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exits and drops all sub-goals, recursing through their own OnExit; m_active is left as
        /// it was.
        /// </summary>
        public virtual void OnExit()
        {
            ClearSubGoals();
        }
        

        /// <summary>
        /// Only sets the flag; unlike Enable, it runs no hooks.
        /// </summary>
        public void Active(bool active)
        {
            if (m_active != active)
            {
                m_active = active;
            }
        }

        /// <summary>
        /// Calls OnEnable or OnDisable only when the value changes, so repeated calls with the same
        /// value do nothing.
        /// </summary>
        public void Enable(bool enable)
        {
            if (m_enabled != enable)
            {
                m_enabled = enable;
                if (m_enabled == true)
                {
                    OnEnable();
                }
                else
                {
                    OnDisable();
                }
            }
        }

        /// <summary>
        /// Removal is deferred: the owner calls OnExit and removes the goal at the start of its
        /// next loop pass, so this can be called from inside Update.
        /// </summary>
        public void MarkToRemove()
        {
            m_remove = true;
        }

        public void AddSubGoal(Goal goal)
        {
            m_subGoals.Add(goal);
        }
        /// <summary>
        /// Passes this goal's m_brain, which is set only once this goal has been entered; before
        /// that, the sub-goal's OnEnter would receive null.
        /// </summary>
        public void AddSubGoalAndActivate(Goal goal)
        {
            m_subGoals.Add(goal);
            goal.OnEnter(m_brain);
            goal.Active(true);
        }
        public void SetSubGoal(Goal goal)
        {
            ClearSubGoals();
            AddSubGoal(goal);
        }
        public void SetSubGoalAndActivate(Goal goal)
        {
            ClearSubGoals();
            AddSubGoalAndActivate(goal);
        }

        public void RemoveSubGoal(Goal goal)
        {
            goal.OnExit();
            m_subGoals.Remove(goal);
        }

        public void ClearSubGoals()
        {
            for (int goalIndex = 0; goalIndex < m_subGoals.Count; goalIndex++)
            {
                m_subGoals[goalIndex].OnExit();
            }
            m_subGoals.Clear();
        }

        public bool HasSubGoal(Goal goal)
        {
            return m_subGoals.Contains(goal);
        }

        protected virtual void OnEnable()
        {

        }

        protected virtual void OnDisable()
        {

        }
        

        /// <summary>
        /// Forwards only to enabled, active sub-goals, so an event travels depth first through the
        /// tree.
        /// </summary>
        public virtual void OnEvent(AIGenericEvent ev)
        {
            for (int goalIndex = 0; goalIndex < m_subGoals.Count; goalIndex++)
            {
                if (m_subGoals[goalIndex].m_enabled && m_subGoals[goalIndex].m_active)
                {
                    m_subGoals[goalIndex].OnEvent(ev);
                }
            }
        }
        
    }

}
