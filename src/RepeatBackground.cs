using UnityEngine;


/// <summary>
/// Moves the background one imageWidth toward the camera whenever the camera gets that far away, so
/// the image seems endless.
/// </summary>
public class RepeatBackground : MonoBehaviour
{
    private Transform cameraTransform;
    private float startPositionX;

    public float imageWidth;

    private void Start()
    {
        // Kameranın referansını alıyoruz
        cameraTransform = Camera.main.transform;

        // Arka plan görselinin başlangıçtaki X pozisyonunu alıyoruz
        startPositionX = transform.position.x;

    }

    /// <summary>
    /// LateUpdate runs after the camera has moved this frame.
    /// </summary>
    private void LateUpdate()
    {
        // Kameranın X pozisyonuna göre yeni arka plan görselinin pozisyonunu hesaplıyoruz
        float distanceFromStart = cameraTransform.position.x - startPositionX;

        // Kameranın başlangıçtan 'imageWidth' kadar uzaklaştığında görseli yeniden konumlandırıyoruz
        if (Mathf.Abs(distanceFromStart) >= imageWidth)
        {
            // Sağa ya da sola doğru kaymalı
            float offset = distanceFromStart > 0 ? imageWidth : -imageWidth;
            
            // Görseli sağa ya da sola doğru taşıyoruz
            transform.position = new Vector3(startPositionX + offset, transform.position.y, transform.position.z);
            // The new position becomes the reference, so the next jump needs another full width of
            // camera travel.
            startPositionX = transform.position.x;  // Yeni başlangıç pozisyonunu güncelliyoruz
        }
    }
}
