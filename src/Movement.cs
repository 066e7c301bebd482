/*
 * Moves an object by setting its Rigidbody2D velocity directly: Move scales a direction by Speed.
 * Each frame the object faces its horizontal motion, and an optional Animator's IsMoving flag
 * follows the velocity.
 */
using UnityEngine;

namespace StrongerTogether
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class Movement : MonoBehaviour
    {
        [SerializeField] 
        private float defaultSpeed = 4;
        [SerializeField]
        private float speedBoostAddition = 4;
        [SerializeField]
        private AudioCue footstepCue;
        
        private Animator animator;
        private Rigidbody2D rb;

        public float Speed { get; private set; }

        private void Awake()
        {
            // The Animator is optional, and when it is absent the moving flag is simply skipped.
            TryGetComponent(out animator);
            rb = GetComponent<Rigidbody2D>();
            
            Speed = defaultSpeed;
        }

        private void Update()
        {
            if(animator != null) animator.SetBool("IsMoving", rb.velocity.magnitude > 0);
            
            // Look towards facing direction
            if (rb.velocity.x > 0) transform.rotation = Quaternion.identity;
            else if (rb.velocity.x < 0) transform.rotation = Quaternion.Euler(0, 180, 0);
        }

        public void Move(Vector2 direction)
        {
            // The direction is not normalised here, so callers pass a unit vector or zero. At
            // Speed 4 a unit vector gives 4 units per second.
            rb.velocity = direction * Speed;
        }

        public void AddSpeedBoost()
        {
            // Boosts stack: two calls on the defaults raise Speed from 4 to 12.
            Speed += speedBoostAddition;
        }

        public void PlayFootstepCue()
        {
            AudioManager.PlayCue(footstepCue, transform.position);
        }
    }
}
