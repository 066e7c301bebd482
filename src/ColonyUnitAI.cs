/*
 * Drives a worker unit. Whenever it has no task, or its task is complete, it stops and pulls the
 * next task it is allowed to do from the ColonyManager backlog. It walks toward the target until
 * within reachDistance, then works on it at most once every interactionRate seconds, toggling the
 * attack animation. When the unit dies, its held task goes back to the backlog.
 */
using UnityEngine;

namespace StrongerTogether
{
    [RequireComponent(typeof(Movement))]
    [RequireComponent(typeof(Health))]
    [RequireComponent(typeof(Animator))]
    public class ColonyUnitAI : MonoBehaviour
    {
        [SerializeField] 
        private float reachDistance = 0.3f;
        [SerializeField]
        private float interactionRate = 1f;

        public Interactable TargetInteractable { get; private set; }
        
        private ColonyManager gameManager;
        private Animator animator;
        private Movement movement;
        private Health health;
        private float interactionTimestamp;

        private void Awake()
        {
            gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<ColonyManager>();
            animator = GetComponent<Animator>();
            movement = GetComponent<Movement>();
            health = GetComponent<Health>();
            
            health.OnDeath += 
            () => { 
                // Handing the task back lets another unit pull it later, since pulling had removed
                // it from the backlog.
                if (TargetInteractable != null) gameManager.AddInteractable(TargetInteractable);
                Destroy(gameObject);
            };
        }

        private void Update()
        {
            // Idle can assign a new target, which is why the check below is a separate if, so the
            // unit acts on a fresh task in the same frame.
            if (TargetInteractable == null)
            {
                Idle();
            }
            else if (TargetInteractable.IsComplete())
            {
                    Idle();
            }

            if (TargetInteractable != null)
            {
                if ((TargetInteractable.transform.position - transform.position).magnitude > reachDistance)
                {
                    MoveToTarget();
                }
                else
                {
                    InteractWithTarget();
                }
            }
        }

        public void ForceEndTask()
        {
            // Only the reference is cleared; the task is not put back in the backlog, and the next
            // Update's Idle pulls another one.
            TargetInteractable = null;
        }

        public void OnTaskComplete(int xp)
        {
            gameManager.AddXP(xp);
        }
        
        private void Idle()
        {
            movement.Move(Vector2.zero);
            
            // The pulled task has left the backlog, so it belongs to this unit until it completes
            // or the unit dies. The call can return null when nothing is eligible.
            TargetInteractable = gameManager.PullBacklogInteractable(this);
            
            animator.SetBool("IsAttacking", false);
        }

        private void MoveToTarget()
        {
            movement.Move((TargetInteractable.transform.position - transform.position).normalized);
        }

        private void InteractWithTarget()
        {
            movement.Move(Vector2.zero);
            
            // With interactionRate 1, hits land at most once a second, so a task with the default
            // targetProgress of 10 takes about ten seconds of contact.
            if (Time.time - interactionTimestamp >= interactionRate)
            {
                interactionTimestamp = Time.time;
                TargetInteractable.Interact(this);
            }
            
            animator.SetBool("IsAttacking", true);
        }
    }
}
