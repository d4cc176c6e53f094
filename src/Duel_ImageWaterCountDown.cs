/*
 * Animates a water image by cycling its sprites over time, and can move it from below its anchor
 * up to the avatar's height over a given duration. Stop cancels that movement.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Duel_ImageWaterCountDown : MonoBehaviour
{ 
    public Sprite[] sprites; 
    public float speed;
    private Image image;
    public GameObject imageAvatar;
    
    void Start()
    {
        image = GetComponent<Image>();
    }
    // Update is called once per frame
    void Update()
    { 
        // With speed 10 at Time.time 2.35 and 4 sprites, (int)23.5 = 23 and 23 % 4 = 3, so the
        // fourth sprite shows.
        var index = (int)(Time.time * speed) % sprites.Length;
        image.sprite = sprites[index];
    }  
    public void Play(float time) {
        // Kills any running move first, so a new Play starts from the reset position.
        Stop();
        RectTransform rectTransform = transform.GetComponent<RectTransform>();
        // Sets the anchored y to minus the image's own height, placing it one full height below
        // its anchor.
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x,- transform.GetComponent<RectTransform>().sizeDelta.y);

        float avatarPosY = imageAvatar.GetComponent<RectTransform>().position.y;
        // Keeps the current x and z in world space and takes only the avatar's world y.
        Vector3 targetPos = new Vector3(transform.position.x, avatarPosY, transform.position.z);
        transform.DOMove(targetPos, time);
    }
    public void Stop() {
        if (transform != null)
        {
            transform.DOKill();
        }
    }
}
