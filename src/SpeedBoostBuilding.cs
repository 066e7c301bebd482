/*
 * Building any unit can use once: on completion it gives that unit's Movement a speed boost and
 * destroys itself.
 */
using UnityEngine;

namespace StrongerTogether {
    public class SpeedBoostBuilding : Interactable
    {
        private void Awake()
        {
            OnComplete += (aiUnit) =>
            {
                aiUnit.GetComponent<Movement>().AddSpeedBoost();

                Destroy(this.gameObject);
            };
        }

        public override bool CanInteract(ColonyUnitAI aiUnit)
        {
            return true;
        }
    }
}
