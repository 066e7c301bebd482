/*
 * Item pickup that any unit may interact with. On completion it adds its stack to the
 * Storage-tagged inventory, plays its cue at its own position and destroys itself, so it gives its
 * items once.
 */
using UnityEngine;
using UnityEngine.UIElements;

namespace StrongerTogether
{
    public class ResourcePickup : Interactable
    {
        [SerializeField] private ItemStack pickup;
        [SerializeField] private AudioCue pickUpCue;

        private void Awake()
        {
            OnComplete += (_) =>
            {
                GameObject.FindGameObjectWithTag("Storage").GetComponent<Storage>().AddItem(pickup.item, pickup.count);
                AudioManager.PlayCue(pickUpCue, transform.position);

                Destroy(gameObject);
            };
        }

        public override bool CanInteract(ColonyUnitAI aiUnit)
        {
            return true;
        }
    }
}
