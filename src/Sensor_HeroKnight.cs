/*
 * Counts the colliders that overlap this trigger and reports contact while the count is above
 * zero, unless Disable has started a timer that is still running.
 */
using UnityEngine;

public class Sensor_HeroKnight : MonoBehaviour
{

    private int m_ColCount = 0;

    private float m_DisableTimer;

    private void OnEnable()
    {
        m_ColCount = 0;
    }

    public bool State()
    {
        // After Disable(0.2f), State returns false for about 0.2 s even while something is
        // touching; the timer keeps falling below zero, which has no effect.
        if (m_DisableTimer > 0)
            return false;
        return m_ColCount > 0;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        m_ColCount++;
    }

    void OnTriggerExit2D(Collider2D other)
    {
        m_ColCount--;
    }

    void Update()
    {
        m_DisableTimer -= Time.deltaTime;
    }

    public void Disable(float duration)
    {
        m_DisableTimer = duration;
    }
}
