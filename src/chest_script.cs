/*
 * A chest that opens when the player stands inside its trigger and presses E or joystick button 3.
 * Opening plays a sound, swaps to the open sprite and activates the reward that Start hid.
 */
using UnityEngine;

public class chest_script : MonoBehaviour
{
    // Ses dosyaları için
    [SerializeField] public AudioClip openChestSound;
    public Sprite closedChest;
    public Sprite openChest;
    
    public GameObject reward;
    
    private bool isOpened = false;
    /// <summary>
    /// Set and cleared by Player-tagged trigger enter and exit events; Update reads it every frame.
    /// </summary>
    private bool playerNearby = false;

    private void Start() {
        GetComponent<SpriteRenderer>().sprite = closedChest;
        if(reward != null){
            reward.SetActive(false);
        }
    }

    private void Update() {
        if (playerNearby)
        {
            if (Input.GetKeyDown(KeyCode.E) || Input.GetKeyDown("joystick button 3"))
            {
                // This guard makes the key open the chest once; OpenChest itself does not check
                // isOpened when called from elsewhere.
                if (!isOpened)
                {
                    OpenChest();
                }
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            playerNearby = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            playerNearby = false;
        }
    }

    public void OpenChest()
    {
        // Ses dosyasını çala
        SoundEffectManager.instance.PlaySoundEffect(openChestSound, transform, 0.5f);
        isOpened = true;
        GetComponent<SpriteRenderer>().sprite = openChest;
        if (reward != null)
        {
            reward.SetActive(true);
        }        
    }
}
