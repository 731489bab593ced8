/*
 * Toggles the background music on each Player entry into this trigger: the first entry switches to
 * track 2, the next back to track 0, and so on.
 */
using UnityEngine;

public class forestEntrance : MonoBehaviour
{
    bool isEnter = false;
    public GameObject cameraObject;
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            if (!isEnter){
                isEnter = true;
                cameraObject.GetComponent<BackgroundMusicController>().ChangeMusic(2);
            }     
            else{
                isEnter = false;
                cameraObject.GetComponent<BackgroundMusicController>().ChangeMusic(0); // Orijinal müzik
            }
        }

    }
}
