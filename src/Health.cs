/*
 * Tracks a sprite's hit points between zero and initialHealth and reports each change through
 * optional callbacks. Damage clamps, notifies listeners, flashes the sprite red for a moment and
 * raises OnDeath on reaching zero.
 */
using System;
using System.Collections;
using UnityEngine;

namespace StrongerTogether
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class Health : MonoBehaviour
    {
        [SerializeField] int initialHealth = 10;
        private const float FLASH_RED_TIME = 0.15f;

        private SpriteRenderer spriteRenderer;

        public Action<int> OnHeal { get; set; }
        public Action<int> OnDamage { get; set; }
        public Action OnDeath { get; set; }
        public int CurrentHealth { get; private set; }

        private void Awake()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
            CurrentHealth = initialHealth;
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.F))
            {
                // Pressing F deals initialHealth - 1, so from full health of 10 it leaves 1.
                Damage(initialHealth - 1);
            }
        }

        public void Heal(int amount)
        {
            CurrentHealth = Mathf.Clamp(CurrentHealth + amount, 0, initialHealth);
            // Listeners get the requested amount, not the applied one: at 9 of 10, Heal(5) reports
            // 5 but adds 1.
            OnHeal?.Invoke(amount);
        }

        public void Damage(int amount)
        {
            CurrentHealth = Mathf.Clamp(CurrentHealth - amount, 0, initialHealth);
            OnDamage?.Invoke(amount);
            StartCoroutine("FlashRed");
            // Runs on every Damage call that ends at zero, so hits after death raise OnDeath
            // again.
            if (CurrentHealth == 0) OnDeath?.Invoke();
        }

        private IEnumerator FlashRed()
        {
            spriteRenderer.color = Color.red;
            yield return new WaitForSeconds(FLASH_RED_TIME);
            // Sets the color to white rather than restoring the color it had before.
            spriteRenderer.color = Color.white;
            yield return null;
        }
    }
}
