/*
 * Records the name of the last Ground-tagged object this body collided with; leaving the ground
 * does not clear it.
 */
using UnityEngine;

public class PlayerGroundCheck : MonoBehaviour
{
    private string currentGround;
    public string CurrentGround { get { return currentGround; } }


    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Ground"))
        {
            currentGround = collision.gameObject.name;
        }
    }
}
