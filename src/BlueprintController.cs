using UnityEngine;

namespace StrongerTogether
{
    /// <summary>
    /// A placed building plan that consumes its material from storage when a unit takes it, and
    /// becomes the real building once its progress completes.
    /// </summary>
    public class BlueprintController : Interactable
    {
        [SerializeField] 
        private GameObject building;
        [SerializeField] 
        private string displayName;
        [SerializeField]
        private bool isVictoryBlueprint;

        [SerializeField] 
        private AudioCue victoryCue;
        
        public ItemStack material;
        public string DisplayName => displayName;
        public Sprite Icon => GetComponent<SpriteRenderer>().sprite;
        public ItemStack Material => material;

        private Storage storage;
        private bool isPaid;

        private void Awake()
        {
            // On completion the building is spawned at the plan's position and the plan removes
            // itself; the victory cue plays at the camera so it is heard wherever the view is.
            OnComplete += (_) => {
                if (isVictoryBlueprint)
                {
                    AudioManager.PlayCue(victoryCue, Camera.main.transform.position);
                }
                
                Instantiate(building, transform.position, Quaternion.identity);
                Destroy(gameObject);
            };
        }

        private void Start()
        {
            storage = GameObject.FindGameObjectWithTag("Storage").GetComponent<Storage>();
            colonyManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<ColonyManager>();
        }

        /// <summary>
        /// The material is taken from storage here, at the moment a unit first pulls this task, so
        /// two units cannot both spend the same stock on one plan, and a plan returned by a unit
        /// that died is not paid for again.
        /// </summary>
        public override bool CanInteract(ColonyUnitAI aiUnit)
        {
            if (storage == null) return false;
            if (isPaid) return true;

            bool hasMaterial = storage.HasItem(material.item, material.count);

            if (hasMaterial) storage.RemoveItem(material.item, material.count);
            isPaid = hasMaterial;

            return hasMaterial;
        }
        
        /// <summary>
        /// Destroys the plan only while it is still in the backlog and unpaid, so a plan a unit has
        /// already pulled and paid for is left alone.
        /// </summary>
        public void AttemptDestroySelf()
        {
            // Required to remove frozen blueprints
            foreach(Interactable interactable in colonyManager.BacklogInteractable)
            {
                if (interactable == this && !isPaid)
                {
                    colonyManager.RemoveInteractable(this);
                    Destroy(gameObject);
                    return;
                }
            }
        }
    }
}
