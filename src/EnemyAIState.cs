/*
 * Names five states an enemy AI can be in, patrol through death.
 */
namespace StrongerTogether {
    public enum EnemyAIState
    {
        Patrol,
        Chase,
        Attack,
        Flee,
        Death,
    }
}
