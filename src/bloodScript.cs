/*
 * Picks a random blood sprite that matches the player's facing direction, then destroys this
 * effect 0.1 s later.
 */
using UnityEngine;

public class bloodScript : MonoBehaviour
{
    public Sprite[] bloodSprite;
    GameObject player;
    int face_direction;

    void Awake()
    {
        player = GameObject.FindGameObjectWithTag("Player");
    }
    private void Start()
    {

        if (player != null)
        {
            HeroKnight playerScript = player.GetComponent<HeroKnight>();
            if (playerScript != null)
            {
                // Karakterin face_direction değişkenine erişim
                face_direction = playerScript.m_facingDirection;

                if (face_direction == 1)
                {
                    // Random.Range with int bounds leaves out the maximum, so facing right picks
                    // indices 4 to 7 and facing left picks 0 to 3; the array needs at least eight
                    // sprites.
                    GetComponent<SpriteRenderer>().sprite = bloodSprite[Random.Range(4, 8)];
                }
                else
                {
                    GetComponent<SpriteRenderer>().sprite = bloodSprite[Random.Range(0, 4)];
                }
            }
        }
        Destroy(gameObject, 0.1f);

    }
}
