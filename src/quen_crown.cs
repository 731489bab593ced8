/*
 * Grants the hero a one-time speed bonus of addingSpeedValues when this object becomes enabled,
 * shows a "+N" message, and after 3 seconds hides it and destroys itself.
 */
using UnityEngine;

public class quen_crown : MonoBehaviour
{
    public HeroKnight playerSpeed;       
    public GameObject playerObject;     
    [SerializeField] public float addingSpeedValues = 20f;

    private bool onetime = false;    
    public GameObject playertext;

    string text;

    void Awake() {
        if (playerObject != null)
        {
            playerSpeed = playerObject.GetComponent<HeroKnight>();
        }
        // Built once in Awake, so the message shows the value set at that time.
        text = addingSpeedValues.ToString();
    }
    /// <summary>
    /// Awake runs before this on first enable, so playerSpeed is already resolved here.
    /// </summary>
    private void OnEnable()
    {
        if (gameObject.activeSelf && !onetime)
        {
            if(!onetime){
                playerSpeed.m_speed = playerSpeed.m_speed + addingSpeedValues;
                onetime = true;
            }
            if(playertext != null){
                playertext.GetComponent<TextMesh>().text = "+" + text + " Karakter hızı";
                playertext.SetActive(true);
            }
            Invoke("DestroyObject", 3f);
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
