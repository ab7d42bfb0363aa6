/*
 * Shows a bonus sprite chosen by a 1-based bonus index and restarts the PointFX animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBonusPoints : MonoBehaviour
{
    public Sprite[] bonusSprites;
    public Animator bonusFX;
    public Image bonusImage;

    private void Awake()
    {
        bonusFX = GetComponent<Animator>();
        bonusImage = GetComponent<Image>();
    }

    public void PlayFX(int bonusIndex)
    {
        // The index is made 0-based and capped at the last sprite. With 4 sprites, bonus 7 becomes
        // 6, which is then capped to 3.
        bonusIndex -= 1;
        if (bonusIndex >= bonusSprites.Length - 1)
            bonusIndex = bonusSprites.Length-1;

        bonusImage.sprite = bonusSprites[bonusIndex];
        // Playing on layer 0 at normalized time 0 restarts the clip even when it is already
        // running.
        bonusFX.Play("PointFX", 0, 0f);
    }
}
