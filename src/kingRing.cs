/*
 * Raises the hero's damage by addingDamageValues once, in the first Update after Start, then
 * destroys itself after one second.
 */
using UnityEngine;

public class kingRing : MonoBehaviour
{
    public HeroKnight playerDamage;       
    public GameObject playerObject;     

    private bool onetime = false;
    [SerializeField] public int addingDamageValues = 10;


    void Start() {
        if (playerObject != null)
        {
            // Replaces any inspector-assigned HeroKnight when playerObject is set; otherwise the
            // serialized field must already hold one.
            playerDamage = playerObject.GetComponent<HeroKnight>();
        }
    }
    void Update()
    {
        if (gameObject.activeSelf && !onetime)
        {
            if(!onetime){
                playerDamage.damage = playerDamage.damage + addingDamageValues;
                onetime = true;
            }
            Invoke("DestroyObject", 1f);
        }
    }
    public void DestroyObject()
    {
        Destroy(gameObject);
    }
}
