/*
 * Grants the hero a one-time damage bonus when this object becomes enabled, shows a "+N" message,
 * then hides the message and destroys itself 2 seconds later.
 */
using UnityEngine;

public class boar_ring : MonoBehaviour
{
    public HeroKnight playerDamage;       
    public GameObject playerObject;

    private bool onetime = false;
    [SerializeField] public int addingDamageValues = 5;
    public GameObject playertext;

    string text;

    void Awake() {
        if (playerObject != null)
        {
            playerDamage = playerObject.GetComponent<HeroKnight>();
        }
        // The label is built once here, so changing addingDamageValues after Awake changes the
        // bonus but not the shown number.
        text = addingDamageValues.ToString();
    }
    private void OnEnable()
    {
        if (gameObject.activeSelf && !onetime)
        {
            if(!onetime){
                playerDamage.damage = playerDamage.damage + addingDamageValues;
                onetime = true;
            }
            if(playertext != null){
                playertext.GetComponent<TextMesh>().text = "+" + text + " Saldırı hasarı";
                playertext.SetActive(true);
            }
            Invoke("DestroyObject", 2f);
        }
    }
    public void DestroyObject()
    {
        if(playertext != null){
            playertext.SetActive(false);
        }
        Destroy(gameObject);
    }
}
