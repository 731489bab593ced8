/*
 * Switches a room between dark and lit each time the player enters its trigger. Each entry starts
 * a fade of a black sprite's alpha, sets the global light to 0 or 0.7, and switches the camera's
 * background music to track 1 or 0. isDark records which way the next entry goes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class RoomLightController : MonoBehaviour
{
    public SpriteRenderer targetSprite;
    public Light2D globalLight;
    private bool isDark;

    public GameObject cameraObject; // Müzik kontrolörüne sahip olan cameraObject
    

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            if (!isDark)
            {
                StartCoroutine(FadeOut());
                globalLight.intensity = 0f;
                isDark = true;
                cameraObject.GetComponent<BackgroundMusicController>().ChangeMusic(1); // İkinci zone'da müzik değiştir
            }
            else
            {
                StartCoroutine(FadeIn());
                globalLight.intensity = 0.7f;
                isDark = false;
                cameraObject.GetComponent<BackgroundMusicController>().ChangeMusic(0); // Başlangıç müziğine geri dön
            }
        }
    }

    IEnumerator FadeOut()
    {
        // Alpha falls by 25 every 0.05 s: 255, 230, down to 5. That is eleven steps over about
        // 0.55 s, and the value never reaches exactly 0.
        int alpha = 255;
        while (alpha >= 0)
        {
            targetSprite.color = new Color32(0, 0, 0, (byte)(alpha));
            yield return new WaitForSeconds(.05f);
            alpha -= 25;
        }        
    }

    IEnumerator FadeIn()
    {
        int alpha = 0;
        // Alpha rises 0, 25, up to 250, also in eleven steps, and ends at 250 rather than 255.
        while (alpha <= 255)
        {
            targetSprite.color = new Color32(0, 0, 0, (byte)(alpha));
            yield return new WaitForSeconds(.05f);
            alpha += 25;
        }
    }
}
