using Jalmeria.Storm;
using Jalmeria.Village;
using UnityEngine;
using UnityEngine.Events;

namespace Jalmeria
{
    /// <summary>
    /// In a scenario level, storm are specified at each turn
    /// </summary>
    public class ScenarioLevel : Level
    {
        public AbstractStorm[] stormByTurn;

        public UnityEvent[] eventByTurn;

        /// <summary>
        /// Return the storm linked with the current turn
        /// </summary>
        /// <returns>The current storm. Null if there is no storm linked with the current turn</returns>
        public override AbstractStorm GetStorm()
        {
            // Turns past the array end have no storm; turn must not be negative.
            return turn >= stormByTurn.Length ? null : stormByTurn[turn];
        }

        /// <summary>
        /// Do an event specified in eventByTurn[turn]
        /// </summary>
        public override void PerformNewTurnEvent()
        {
            if (turn < eventByTurn.Length)
            {
                // The listener is added and never removed, so invoking this event again would
                // finish the turn twice.
                eventByTurn[turn].AddListener(Village.Village.Instance.FinishNewTurnProcess);
                eventByTurn[turn].Invoke();
            }
            else
            {
                Village.Village.Instance.FinishNewTurnProcess();
            }
        }
    }
}
